using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// The login screen: connects, gets the server list and the tables (ResUpdate), then logs in with the account typed in
/// or registers a new or trial account. Without a character the CreateCharacter page opens; with one, the main scene loads.
/// </summary>
public class LoginRegisterController : NetOnLogin
{
	public const string MAIN_SCENE = "Main";
	public static LoginRegisterController Instance;

	public ResUpdate mResUpdate;
	public UIInput mName;
	public UIInput mPwd;
	public GameObject mLoginBtn;
	public GameObject mRegisterBtn;
	public GameObject mTryBtn;
	public GameObject mCreateCharacter;
	public UILabel mServerName;

	public string sdkname = string.Empty;
	public string sdkpwd = string.Empty;

	void Awake()
	{
		Instance = this;
		SystemConfig.LoadSysCfg();
		InitSdk.Instance.InitData(GameObject.Find(XMCallbackMessage.GAME_OBJECT_NAME));
		mName.value = PlayerPrefs.GetString("user_name", string.Empty);
		mPwd.value = PlayerPrefs.GetString("user_pwd", string.Empty);
	}

	void Start()
	{
		UIEventListener.Get(mLoginBtn).onClick = OnClickLogin;
		UIEventListener.Get(mRegisterBtn).onClick = OnClickRegister;
		UIEventListener.Get(mTryBtn).onClick = OnClickTry;
		ConnectToServer();
	}

	public void SaveUserInfo(string userName, string userPwd, int serverId, string serverName)
	{
		PlayerPrefs.SetString("user_name", userName);
		PlayerPrefs.SetString("user_pwd", userPwd);
		PlayerPrefs.SetInt("server_id", serverId);
		PlayerPrefs.SetString("server_name", serverName);
		PlayerPrefs.Save();
	}

	// The server list comes as CSV (header row = ServerInfo fields); the last server used is chosen again, else the first.
	public override void ServerListCallback(ISFSObject dt)
	{
		int lastId = PlayerPrefs.GetInt("server_id", 0);
		foreach (ServerInfo server in Helper.CsvReadRows<ServerInfo>(dt.GetUtfString("assetslist")))
		{
			if (GlobalData.curServer == null || server.id == lastId)
			{
				GlobalData.curServer = server;
			}
		}
		mServerName.text = GlobalData.curServer != null ? GlobalData.curServer.name : string.Empty;
		StartCoroutine(mResUpdate.Init(dt.GetUtfString("assetslist"), dt.GetUtfString("baglist"), dt.GetUtfString("url")));
	}

	void OnClickLogin(GameObject sender)
	{
		if (!ResUpdate.IsInit || mName.value == string.Empty || mPwd.value == string.Empty)
		{
			return;
		}
		Login(mName.value, mPwd.value);
	}

	void Login(string userName, string userPwd)
	{
		SaveUserInfo(userName, userPwd, GlobalData.curServer.id, GlobalData.curServer.name);
		ISFSObject data = new SFSObject();
		data.PutInt("version", Config.version);
		data.PutInt("serverid", GlobalData.curServer.id);
		data.PutInt("type", (int)GetType());
		data.PutInt("channel_id", SystemConfig.ChannelID);
		Send(userName, Helper.md5(userPwd), Config.zone, data, 1);
	}

	void OnClickRegister(GameObject sender)
	{
		if (mName.value == string.Empty || mPwd.value == string.Empty)
		{
			return;
		}
		ISFSObject data = new SFSObject();
		data.PutUtfString("user_name", mName.value);
		data.PutUtfString("user_pwd", mPwd.value);
		data.PutInt("version", Config.version);
		Send(Config.registerPresetName, Config.presetPwd, Config.zone, data);
	}

	// A trial account: the register request without a name; the server answers with the account it made.
	void OnClickTry(GameObject sender)
	{
		ISFSObject data = new SFSObject();
		data.PutInt("version", Config.version);
		Send(Config.registerPresetName, Config.presetPwd, Config.zone, data);
	}

	// type_reg 2 and 3 are refusals (name taken, invalid); any other code is a new account, logged in at once.
	public override void RegisterCallback(ISFSObject dt)
	{
		int typeReg = dt.GetInt("type_reg");
		if (typeReg == 2 || typeReg == 3)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_register_" + typeReg, null, null, null, 1, null);
			return;
		}
		mName.value = dt.GetUtfString("user_name");
		mPwd.value = dt.GetUtfString("user_pwd");
		Login(mName.value, mPwd.value);
	}

	public override void TryCallback(ISFSObject dt)
	{
		mName.value = dt.GetUtfString("user_name");
		mPwd.value = dt.GetUtfString("user_pwd");
		Login(mName.value, mPwd.value);
	}

	// sync_error 1 and 2 from the login codes 11 and 12: wrong account or password.
	public override void OnLoginCallback(ISFSObject dt)
	{
		if (dt.GetInt("sync_error") == 0)
		{
			Login(dt.GetUtfString("user_name"), dt.GetUtfString("user_pwd"));
		}
		else
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_login_" + dt.GetInt("sync_error"), null, null, null, 1, null);
		}
	}

	public override void MaintainCallback(ISFSObject dt)
	{
		SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_maintain", null, null, null, 1, null);
	}

	public override void ErrorCallback(ISFSObject dt)
	{
		SmallUI.Instance.PopUpTipBox("Tip_box_title_1", dt.GetUtfString("errorMsg"), null, null, null, 1, null);
	}

	// LOGIN: sync_error 0 enters the game, 2 means the account has no character yet.
	public override void StartGameCallback(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		if (sync_error == 0)
		{
			LoadSceneAsync(MAIN_SCENE);
		}
		else if (sync_error == 2)
		{
			mCreateCharacter.SetActive(true);
		}
		else
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_login_" + sync_error, null, null, null, 1, null);
		}
	}
}
