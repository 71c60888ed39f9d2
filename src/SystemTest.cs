/*
 * Debug panel that sends the typed content and faction id to the server with the systemtest
 * command and logs the reply dump.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

public class SystemTest : BaseUI
{
    public UIInput mContent;
    public UIInput mFaction_id;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Runs the BaseUI setup first, then Initialize, each time the panel is enabled.
        Initialize();
    }

    public void OnClick()
    {
        ISFSObject obj = new SFSObject();
        obj.PutUtfString("content", mContent.value);
        // int.Parse throws on an empty or non-numeric faction id, so no request is sent in that
        // case.
        obj.PutInt("faction_id", int.Parse(mFaction_id.value));
        NetworkManager.Instance.SendRequest(obj, "systemtest", false, CallTest);
    }

    void CallTest(ISFSObject dt)
    {
        // The whole reply is dumped to the log before sync_error is read.
        Debug.Log(dt.GetDump());
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
           
        }
    }
}
