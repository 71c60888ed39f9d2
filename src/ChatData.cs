using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Chat channels; the value is Chat.type and the "type" sent with a message.
/// </summary>
public enum MsgType
{
	eWorld = 1,        // 世界
	eGang = 2,         // 公会
	eGangSystem = 3,   // 公会系统
}

/// <summary>
/// Base of a chat channel: keeps the last max messages and draws each as one row (a MultiLabel
/// layer) under mParent, newest at the bottom. Subclasses set the layout values and call
/// InitAllObj. Messages reach a channel through AddMsg; AddChat routes a list by Chat.type
/// (NetworkManager.InputChatData calls it).
/// </summary>
public class ChatData : MonoBehaviour
{
	// Rows hang here; with none set, messages are only kept.
	public Transform mParent;
	// Smallest height of a row.
	public int height;
	// Messages kept; the oldest goes first.
	public int max;
	// Row width at which the text wraps; 0 until the channel is set up.
	public int line;
	public MsgType mType;
	// First kept message that has no row yet.
	public int index;
	public List<GameObject> ListObj = new List<GameObject>();
	// Command a message is sent with.
	public string cmd;
	// Step between wrapped lines and gap between rows.
	public int LineSpacing;
	// Number of the last message received; sent back so the server answers only newer ones.
	public int ServerIndex;

	protected List<Chat> ChatList = new List<Chat>();
	private float nextY;

	/// <summary>
	/// Draws the kept messages that have no row yet, from index on.
	/// </summary>
	public void InitAllObj()
	{
		if (mParent == null || line <= 0)
		{
			return;
		}
		if (index < 0 || index > ChatList.Count)
		{
			index = ListObj.Count;
		}
		for (int i = index; i < ChatList.Count; i++)
		{
			AddObj(ChatList[i]);
		}
		index = ChatList.Count;
	}

	/// <summary>
	/// The channel draws into parent from now on; the rows already drawn move there.
	/// </summary>
	public void ShowIn(Transform parent)
	{
		mParent = parent;
		foreach (GameObject obj in ListObj)
		{
			obj.transform.parent = parent;
		}
		Reposition();
	}

	/// <summary>
	/// Hands each message to the channel its type names; a message of a channel the scene does
	/// not hold is dropped.
	/// </summary>
	public static void AddChat(List<Chat> list)
	{
		foreach (Chat chat in list)
		{
			ChatData channel = null;
			if (chat.type == (int)MsgType.eWorld)
			{
				channel = ChatMain.Instance;
			}
			else if (chat.type == (int)MsgType.eGang)
			{
				channel = ChatFactionMain.Instance;
			}
			else if (chat.type == (int)MsgType.eGangSystem)
			{
				channel = SystemFactionMain.Instance;
			}
			if (channel != null)
			{
				channel.AddMsg(chat);
			}
		}
	}

	public void AddMsg(Chat chat)
	{
		if (chat.index > ServerIndex)
		{
			ServerIndex = chat.index;
		}
		ChatList.Add(chat);
		// Over max the oldest message and its row go, and the rows move up into its place.
		while (max > 0 && ChatList.Count > max)
		{
			ChatList.RemoveAt(0);
			if (ListObj.Count > 0)
			{
				Destroy(ListObj[0]);
				ListObj.RemoveAt(0);
			}
			if (index > 0)
			{
				index--;
			}
			Reposition();
		}
		InitAllObj();
	}

	/// <summary>
	/// Sends the player's message on this channel; the reply carries the newer messages.
	/// </summary>
	public void SendMsg(string text)
	{
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("type", (int)mType);
		dt.PutUtfString("msg", text);
		dt.PutInt("index", ServerIndex);
		NetworkManager.Instance.SendRequest(dt, cmd, false, HandleMsgList);
	}

	protected void HandleMsgList(ISFSObject dt)
	{
		if (dt.GetInt("sync_error") != 0 || !dt.ContainsKey("msglist"))
		{
			return;
		}
		List<Chat> list = new List<Chat>();
		Helper.UpdateList<Chat>(dt, "msglist", list);
		NetworkManager.InputChatData(list);
	}

	private void AddObj(Chat chat)
	{
		int fontSize = (int)UITextPool.TYPETTF.eTTF_SM_SIZE;
		string content = string.Empty;
		// System lines have no speaker; a speaker's name is a link to their profile (userdata: their id).
		if (mType != MsgType.eGangSystem && !string.IsNullOrEmpty(chat.user_name))
		{
			content += MultiLabel.ToXmlLinkBtn("255,204,0", chat.user_id.ToString(), 0, System.Security.SecurityElement.Escape(chat.user_name) + ":", fontSize);
		}
		content += MultiLabel.ToXmlText(System.Security.SecurityElement.Escape(chat.msg ?? string.Empty), "255,255,255", fontSize);
		UILayer layer = MultiLabel.Create(MultiLabel.ToXml(content), line, LineSpacing, null, OnNameAction);
		layer.transform.parent = mParent;
		layer.transform.localScale = Vector3.one;
		layer.transform.localPosition = new Vector3(0f, nextY, 0f);
		nextY -= RowHeight(layer);
		ListObj.Add(layer.gameObject);
	}

	// A speaker's name clicked: the chat window that shows this channel opens their profile.
	private void OnNameAction()
	{
		MultiLabel.ItemInfo info = UIButton.current.Data as MultiLabel.ItemInfo;
		ChatWindow window = NGUITools.FindInParents<ChatWindow>(mParent.gameObject);
		if (info != null && window != null)
		{
			window.LookPlayer(int.Parse(info.userData));
		}
	}

	private float RowHeight(UILayer layer)
	{
		return Mathf.Max(height, layer.Size.y) + LineSpacing;
	}

	private void Reposition()
	{
		nextY = 0f;
		foreach (GameObject obj in ListObj)
		{
			obj.transform.localPosition = new Vector3(0f, nextY, 0f);
			nextY -= RowHeight(obj.GetComponent<UILayer>());
		}
	}
}
