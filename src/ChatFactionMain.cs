using UnityEngine;

/// <summary>
/// Guild chat channel. Instance finds the scene object on first use and caches it.
/// </summary>
public class ChatFactionMain : ChatData
{
	private static ChatFactionMain s_instance = null;

	public static ChatFactionMain Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(ChatFactionMain)) as ChatFactionMain;
			}
			return s_instance;
		}
	}

	public void Initialize()
	{
		height = 58;
		max = 50;
		line = 460;

		mType = MsgType.eGang;
		index = ListObj.Count;
		cmd = Comands.chatmsg;
		LineSpacing = 25;
		InitAllObj();
	}
}
