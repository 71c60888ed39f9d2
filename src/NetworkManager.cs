using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends the game's extension requests through the connection the login screen opened. Each
/// request carries an index ("eventindex") that the server returns, so its reply reaches its own
/// callback; requests without a callback are sent but not tracked.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	public delegate void OnLoadDataFinish(ISFSObject dt);

	public const string LOGIN_SCENE = "Login";
	// Seconds an unanswered request waits before it is dropped (as the test client does).
	private const float TIME_OUT = 5f;

	// Seconds during which a command still awaiting its reply is not sent again (set by the load
	// reply; 0 sends every request).
	public float sendProtectTime = 0f;

	private static NetworkManager instance;
	private static int eventIndex = 0;

	private Hashtable delegateTable = new Hashtable();
	// The client whose events this manager listens to.
	private SmartFox smartFox;

	public static NetworkManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void FixedUpdate()
	{
		if (SmartFoxConnection.Connection != null)
		{
			SmartFoxConnection.Connection.ProcessEvents();
		}
		ProcessTimeOut();
	}

	/// <summary>
	/// Listens to the client NetOnLogin handed on, once per client, from the first request on: the
	/// login screen removes every listener when the login succeeds.
	/// </summary>
	private void SubscribeDelegates()
	{
		SmartFox connection = SmartFoxConnection.Connection;
		if (connection == null || connection == smartFox)
		{
			return;
		}
		smartFox = connection;
		smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
	}

	public void SendRequest(ISFSObject data, string cmd, bool isShowActivity, OnLoadDataFinish onSuccess)
	{
		SubscribeDelegates();
		if (smartFox == null || !smartFox.IsConnected)
		{
			PopupConnectionLostTip();
			return;
		}
		if (IsProtected(cmd, onSuccess))
		{
			Debug.Log("SendRequest protected:" + cmd);
			return;
		}
		if (data == null)
		{
			data = new SFSObject();
		}
		// The index is increased before use, so the one stored matches the one sent.
		eventIndex++;
		data.PutInt("eventindex", eventIndex);
		// Only requests with a callback go into the table, so only they are matched or timed out.
		if (onSuccess != null)
		{
			SocketPackage package = new SocketPackage();
			package.cmd = cmd;
			package.isShowActivity = isShowActivity;
			package.onSuccess = onSuccess;
			package.SendTime = Time.realtimeSinceStartup;
			delegateTable[eventIndex] = package;
			if (isShowActivity)
			{
				IsShowActivity(true);
			}
		}
		Debug.Log("SendRequest cmd:" + cmd + ",eventindex:" + eventIndex);
		smartFox.Send(new ExtensionRequest(cmd, data));
	}

	// A repeat of the same request from the same caller (a double tap) within sendProtectTime is dropped; another
	// caller's request of that command still goes (the user-info bar and the main page both ask hasnewmsg on opening).
	private bool IsProtected(string cmd, OnLoadDataFinish onSuccess)
	{
		if (sendProtectTime <= 0)
		{
			return false;
		}
		foreach (DictionaryEntry de in delegateTable)
		{
			SocketPackage package = (SocketPackage)de.Value;
			if (package.cmd == cmd && package.onSuccess == onSuccess && Time.realtimeSinceStartup - package.SendTime < sendProtectTime)
			{
				return true;
			}
		}
		return false;
	}

	private void OnExtensionResponse(BaseEvent evt)
	{
		// A manager left from an earlier scene still listens; only the current one answers.
		if (Instance != this)
		{
			return;
		}
		string cmd = (string)evt.Params["cmd"];
		ISFSObject dt = (ISFSObject)evt.Params["params"];
		if (dt == null || !dt.ContainsKey("eventindex"))
		{
			return;
		}
		int sync_error = dt.ContainsKey("sync_error") ? dt.GetInt("sync_error") : 0;
		int index = dt.GetInt("eventindex");
		Debug.Log("cmd:" + cmd + ",sync_error:" + sync_error + ",eventindex:" + index);
		if (!delegateTable.ContainsKey(index))
		{
			return;
		}
		SocketPackage package = (SocketPackage)delegateTable[index];
		delegateTable.Remove(index);
		if (package.isShowActivity)
		{
			IsShowActivity(false);
		}
		// Code 1 is the server's general error: it is shown here and the callback is skipped.
		if (sync_error == 1)
		{
			ServerError();
			return;
		}
		package.onSuccess(dt);
	}

	/// <summary>
	/// Drops at most one request per call, the first found older than the timeout.
	/// </summary>
	private void ProcessTimeOut()
	{
		int key = -1;
		SocketPackage value = null;
		foreach (DictionaryEntry de in delegateTable)
		{
			SocketPackage package = (SocketPackage)de.Value;
			if (Time.realtimeSinceStartup - package.SendTime > TIME_OUT)
			{
				key = (int)de.Key;
				value = package;
				break;
			}
		}
		if (key != -1)
		{
			Debug.Log("Timeout:" + key + "_" + value.cmd);
			delegateTable.Remove(key);
			if (value.isShowActivity)
			{
				IsShowActivity(false);
			}
		}
	}

	private void OnConnectionLost(BaseEvent evt)
	{
		if (Instance != this)
		{
			return;
		}
		Debug.Log("OnConnectionLost");
		delegateTable.Clear();
		IsShowActivity(false);
		PopupConnectionLostTip();
	}

	private void PopupConnectionLostTip()
	{
		if (SmallUI.Instance != null)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_7", Localization.Get("Tip_box_network_1"), null, ReloadGame, ReloadGame, 1, null);
		}
	}

	private void IsShowActivity(bool isShow)
	{
		if (SmallUI.Instance != null)
		{
			SmallUI.Instance.IsShowActivity(isShow);
		}
	}

	public static void ServerError()
	{
		Debug.LogError("服务器异常");
		UIToast.Create(Helper.GetLocalizationValue("Tip_box_title_1"));
	}

	/// <summary>
	/// Back to the login scene: the connection is closed and the server choice cleared, so the login
	/// screen asks for the server list again as on first start (NetOnLogin.OnConnection).
	/// </summary>
	public void ReloadGame(object obj)
	{
		if (smartFox != null)
		{
			smartFox.RemoveAllEventListeners();
			if (smartFox.IsConnected)
			{
				smartFox.Disconnect();
			}
			smartFox = null;
		}
		SmartFoxConnection.Connection = null;
		delegateTable.Clear();
		IsShowActivity(false);
		GlobalData.curServer = null;
		Application.LoadLevel(LOGIN_SCENE);
	}

	/// <summary>
	/// Hands chat messages (load and chat replies) to the channel each one names.
	/// </summary>
	public static void InputChatData(List<Chat> list)
	{
		ChatData.AddChat(list);
	}

	public class SocketPackage
	{
		public string cmd;
		public bool isShowActivity;
		public float SendTime;
		public OnLoadDataFinish onSuccess;
	}
}
