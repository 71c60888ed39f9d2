using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// World chat channel. Instance finds the scene object on first use and caches it. Every
/// intervaltime seconds (from the load reply) it asks for the messages of all channels newer than
/// their ServerIndex.
/// </summary>
public class ChatMain : ChatData
{
	private static ChatMain s_instance = null;

	public static ChatMain Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(ChatMain)) as ChatMain;
			}
			return s_instance;
		}
	}

	// Seconds between two fetches; 0 (no load reply yet) fetches nothing.
	public int intervaltime;
	private float timer;

	public void Initialize()
	{
		// Same layout as the guild channels.
		height = 58;
		max = 50;
		line = 460;

		mType = MsgType.eWorld;
		index = ListObj.Count;
		cmd = Comands.chatmsg;
		LineSpacing = 25;
		InitAllObj();
	}

	void Update()
	{
		if (intervaltime <= 0)
		{
			return;
		}
		timer += Time.deltaTime;
		if (timer >= intervaltime)
		{
			timer = 0;
			GetNewMsg();
		}
	}

	/// <summary>
	/// A request without "msg" only fetches; each channel's last number is sent so the reply holds
	/// only newer messages.
	/// </summary>
	private void GetNewMsg()
	{
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("index", ServerIndex);
		if (ChatFactionMain.Instance != null)
		{
			dt.PutInt("chat_index", ChatFactionMain.Instance.ServerIndex);
		}
		if (SystemFactionMain.Instance != null)
		{
			dt.PutInt("system_index", SystemFactionMain.Instance.ServerIndex);
		}
		NetworkManager.Instance.SendRequest(dt, Comands.chatmsg, false, HandleMsgList);
	}
}
