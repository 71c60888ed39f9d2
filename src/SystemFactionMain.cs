/*
 * Faction system-message chat panel built on ChatData. Instance finds the first SystemFactionMain
 * in the scene on first use and caches it. Initialize sets row height, limits, spacing and message
 * type before InitAllObj.
 */
using UnityEngine;

public class SystemFactionMain : ChatData
{
    private static SystemFactionMain s_instance = null;

    public static SystemFactionMain Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(SystemFactionMain)) as SystemFactionMain;
            }
            return s_instance;
        }
    }

    public void Initialize()
    {
        height = 58;
        max = 50;
        line = 460;

        mType = MsgType.eGangSystem;
        // index is taken from the current ListObj count, so it depends on what the list already
        // holds when Initialize runs.
        index = ListObj.Count;
        cmd = Comands.chatmsg;
        LineSpacing = 25;
        InitAllObj();
    }
}
