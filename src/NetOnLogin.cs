/*
 * Runs a SmartFox connection and login handshake inside a Unity component. It pumps the client's
 * event queue on every physics step and hands server replies to virtual callbacks that subclasses
 * override. Send builds a LoginRequest and either sends it on the live connection or rebuilds the
 * client through OnReConnect when it is disconnected or on the wrong address. OnConnection then
 * sends either the stored request or a preset handshake. Failed connections are retried through
 * RequestData, which first fetches a server address over HTTP and stores it in SystemConfig.
 * OnLoginError parses the structured error message and routes it by code.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System;
using Sfs2X.Core;
using Sfs2X;
using Sfs2X.Requests;

/// <summary>
/// Subclasses get results only by overriding the virtual callbacks near the end, because every
/// server reply is turned into an ISFSObject and passed to one of them.
/// </summary>
public class NetOnLogin : BaseMono
{

    /// <summary>
    /// The last request built by Send. StartGameRightNow resends it after a successful connection
    /// when a server is already chosen.
    /// </summary>
    protected Sfs2X.Requests.LoginRequest LoginData;
    protected SmartFox smartFox;
    /// <summary>
    /// Time.time when the activity indicator was last shown, plus 0.01. FixedUpdate treats zero as
    /// no pending timer.
    /// </summary>
    private float SendTime = 0;//发包时间
    /// <summary>
    /// Time of the last connect attempt or automatic retry check. It spaces the FixedUpdate retries
    /// 10 seconds apart.
    /// </summary>
    private float mTimeout = 0f;//链接超时。
    /// <summary>
    /// Blocks RequestData() from starting a second handshake. It is cleared by
    /// IsShowActivity(false), by login success or error, and by the connection-lost tip.
    /// </summary>
    protected bool isLogining = false;
    private bool debug = false;
    /// <summary>
    /// Connection target. 0 uses SystemConfig.URL and 1 uses GlobalData.curServer.ip. It is kept so
    /// that retries reconnect to the same target.
    /// </summary>
    protected int mType;
    protected bool is_net = false;
    /// <summary>
    /// Set once the HTTP address fetch succeeds, so later retries reconnect directly without
    /// fetching again.
    /// </summary>
    private bool get_new_ip = false;
    /// <summary>
    /// Counts consecutive failed connection attempts and is reset to zero on success.
    /// </summary>
    private int index = 0;

    void Start()
    {   
        mTimeout = 0;
    }

    void FixedUpdate()
    {
        if (smartFox != null)
        {
            // SmartFox queues its events and dispatches them only here, so every handler below
            // runs on Unity's main thread during FixedUpdate.
            smartFox.ProcessEvents();
        }
        // Hides the indicator once it has been showing for more than 10 seconds, so a reply that
        // never arrives cannot leave it on screen.
        if (SendTime != 0 && Time.time - SendTime > 10f)
        {
            SendTime = 0;
            IsShowActivity(false);
        }
       
        // Until ResUpdate is initialised, this checks every 10 seconds for a live connection. If
        // there is none, it goes through the fetch-or-reconnect path.
        if (!ResUpdate.IsInit && Time.time - mTimeout > 10f)
        {
            mTimeout = Time.time;
            if (smartFox == null || !smartFox.IsConnected)
            {
                RequestData("");
            }            
        }
    }

    public void Send(string userName, string pwd, string Configs, Sfs2X.Entities.Data.ISFSObject data, int type = 0)
    {
        isLogining = true;
        IsShowActivity(true);
        mType = type;
        // Stored before the connection checks so that StartGameRightNow can send it after any
        // reconnect below completes.
        LoginData = new LoginRequest(userName, pwd, Configs, data);
        Debug.Log(type + ":userName" + userName);
        Debug.Log(type + ":smartFox.CurrentIp" + (smartFox != null ? smartFox.CurrentIp : null));
        Debug.Log(type + ":SystemConfig.URL" + SystemConfig.URL);
        if (smartFox != null && GlobalData.curServer != null)
        {
            Debug.Log(type + ":smartFox.CurrentIp" + smartFox.CurrentIp + "Configs:" + GlobalData.curServer.ip);
        }

        // Reconnects when there is no client, the client is not connected, or it is connected to a
        // different address than the type needs. For example, with type 1, a CurrentIp that
        // differs from curServer.ip reconnects. Type 1 with no curServer falls through to the send
        // on the current connection.
        if (smartFox == null || !smartFox.IsConnected)
        {
            Debug.Log("0");
            OnReConnect(type);
        }
        else if (type == 0 && smartFox.CurrentIp != SystemConfig.URL)
        {
            Debug.Log("1");
            OnReConnect(type);
        }
        else if (type == 1 && GlobalData.curServer != null && smartFox.CurrentIp != GlobalData.curServer.ip)
        {
            Debug.Log("2");
            OnReConnect(type);
        }
        else
        {
            Debug.Log("3");
            // Sends a fresh request built from the same arguments rather than LoginData.
            smartFox.Send(new LoginRequest(userName, pwd, Configs, data));
        }
    }

    public void ConnectToServer()
    {
        Debug.Log("SmartFoxConnection.IsInitialized" + SmartFoxConnection.IsInitialized);

        // Builds a new client with event listeners attached before connecting to SystemConfig.URL.
        smartFox = new SmartFox(debug);
        RegisterSFSEvent();

        Debug.Log("smartFox.IsConnected" + smartFox.IsConnected);
        Connect(smartFox,0);
    }

    /// <summary>
    /// Does nothing when the client is already connected. Results arrive later through
    /// OnConnection.
    /// </summary>
    protected void Connect(SmartFox smartFox, int type)
    {
        Debug.Log("smartFox.IsConnected" + smartFox.IsConnected+"type"+ type);
        IsShowActivity(true);
        mType = type;
        if (smartFox != null && !smartFox.IsConnected)
        {
            if (GlobalData.curServer != null)
            {
                Debug.Log("OnReConnect" + GlobalData.curServer.name + ":" + GlobalData.curServer.ip);
            }
            string ip = string.Empty;
            // Any type other than 0 or 1 leaves ip empty.
            if (type == 0)
            {
                ip = SystemConfig.URL;
            }
            else if (type == 1)
            {
                if (GlobalData.curServer != null)
                {
                    ip = GlobalData.curServer.ip;
                }
                else
                {
                    // Type 1 without a chosen server falls back to type 0 and rebuilds the client
                    // again.
                    OnReConnect(0);
                    return;
                }
            }
            Debug.Log("smartFox.Connect_1:" + ip + ";Config.port:" + Config.port);
            // Restarts the 10 second FixedUpdate retry window from this attempt.
            mTimeout = Time.time;
            smartFox.Connect(ip, Config.port);
            Debug.Log("smartFox.Connect_2:" + ip + ";Config.port:" + Config.port);
        }
    }

    /// <summary>
    /// Removes listeners before dropping the old client so its late events cannot reach this
    /// object. A new client is created every time, even when the old one was never connected.
    /// </summary>
    protected void OnReConnect(int type)
    {
        if (smartFox != null)
        {
            UnregisterSFSSceneCallbacks();
            if (smartFox.IsConnected)
            {
                smartFox.Disconnect();
				Debug.Log("reconnect disconnect!");
            }
			smartFox = null;
        }
        smartFox = new SmartFox(debug);
        RegisterSFSEvent();
        Connect(smartFox, type);
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    private void UnregisterSFSSceneCallbacks()
    {
        smartFox.RemoveAllEventListeners();
    }

    private void RegisterSFSEvent()
    {
        smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
    }

    public void OnConnection(BaseEvent evt)
    {
        Debug.Log("OnConnection");

        IsShowActivity(false);
        // The cast expects the event to carry both a "success" and an "errorMessage" entry.
        bool success = (bool)evt.Params["success"];
        string message = (string)evt.Params["errorMessage"];
        Debug.Log("Is_Success" + success);
        if (success)
        {
            is_net = true;
            index = 0;
            // Publishes the working client through SmartFoxConnection so other code can use it.
            SmartFoxConnection.Connection = smartFox;
            if (GlobalData.curServer == null)
            {
                // With no server chosen, this sends the preset handshake. Otherwise it resends the
                // stored LoginData.
                RequestData();
            }
            else
            {
                StartGameRightNow();
            }
        }
        else
        {
            index++;
            // Failures 1 and 2 retry automatically. The third shows the tip box, and index keeps
            // growing until a connection succeeds.
            if (index > 2)
            {
                PopupConnectionLostTip(message);
            }
            else
            {
                RequestData(null);
            }
        }
    }

    private void PopupConnectionLostTip(string errorMessage)
    {
        Debug.Log("errorMessage:" + errorMessage);
        CrashlLog.SaveLog("-[" + errorMessage + "]-", string.Empty);
        IsShowActivity(false);
        isLogining = false;
        // Both tip buttons call RequestData(object), so either choice retries the connection.
        SmallUI.Instance.PopUpTipBox("Tip_box_title_7", Localization.Get("Tip_box_network_1"), null, RequestData, RequestData, 1, null);
    }

    private void RequestData(object obj)
    {
        Debug.Log("RequestData_1");
        if (!get_new_ip)
        {
            // Only the first retry runs the HTTP fetch. Both paths end in OnReConnect with the
            // remembered mType.
            StartCoroutine(DetectNetwork());
        }
        else
        {
            OnReConnect(mType);
        }
        Debug.Log("RequestData_2");
    }
    
    IEnumerator DetectNetwork()
    {
        Debug.Log("DetectNetwork_1");
        WWW w = new WWW("https://login.example/serverip.txt");
        // Suspends the coroutine until the download finishes or fails.
        yield return w;
        if (w.error == null)
        {
            is_net = true;
            get_new_ip = true;
            string url = w.text;
            // Saves only when the fetched text differs. If the download fails, the old URL is kept
            // but a reconnect still happens.
            if (!url.Equals(SystemConfig.URL))
            {
                SystemConfig.URL = w.text;
                SystemConfig.SaveSysCfg();
            }
        }
        Debug.Log("DetectNetwork_2");
        OnReConnect(mType);
        Debug.Log("DetectNetwork_3");
    }

    /// <summary>
    /// Builds the preset handshake carrying version, platform, channel and device id. It is skipped
    /// while a login is already in progress.
    /// </summary>
    private void RequestData()
    { 
        if (!isLogining)
        {
            isLogining = true;
            ISFSObject textObject = new SFSObject();
            textObject.PutInt("version", Config.version);
            textObject.PutInt("type",(int)GetType());
            textObject.PutInt("channel_id",SystemConfig.ChannelID);
            textObject.PutUtfString("device_id", SystemInfo.deviceUniqueIdentifier);
            // Uses the default type 0, so the handshake always targets SystemConfig.URL.
            Send(Config.requestDataName, Config.presetPwd, Config.zone, textObject);
            IsShowActivity(true);
        }
    }

    private void StartGameRightNow()
    {
        if (LoginData != null)
        {
            IsShowActivity(true);
            smartFox.Send(LoginData);
        }
    }


    /// <summary>
    /// Chooses the platform from Application.platform. Every platform other than Android and iPhone
    /// maps to No.
    /// </summary>
    public static MobileType GetType()
    {
        ChannelIDPool.CIDInfo info = ChannelIDPool.Instance.GetCurInfo();
        if (Application.platform == RuntimePlatform.Android)
        {
            return MobileType.Android;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return MobileType.Ios;
        }
        return MobileType.No;
    }

    void OnLogin(BaseEvent evt)
    {
        isLogining = false;
        IsShowActivity(false);
        ISFSObject dataObj = (SFSObject)evt.Params["data"];
        int sync_error = dataObj.GetInt("sync_error");
        // Removes listeners after a successful login, so later events on this client are not
        // handled here.
        UnregisterSFSSceneCallbacks();
        StartGameCallback(dataObj);
    }

    public enum MobileType
    {
        No, Ios, Android,
    }

    #region 游戏初始化第一阶段 charset 为空时
    public virtual void StartGameCallback(ISFSObject dt) { }
    #endregion

    public virtual void RegisterCallback(ISFSObject dt) { }

    public virtual void TryCallback(ISFSObject dt) { }

    public virtual void ServerListCallback(ISFSObject dt) { }

    public virtual void MaintainCallback(ISFSObject dt) { }

    public virtual void OnLoginCallback(ISFSObject dt) { }

    public virtual void UpgradeCallback(ISFSObject dt) { }

    public virtual void ChangePwdCallback(ISFSObject dt) { }

    public virtual void ErrorCallback(ISFSObject dt) { }

    /// <summary>
    /// The server puts structured data in errorMessage. Fields are separated by ';', and the first
    /// field is further split on '^' with the code first. For example, "-1^1^0^n^p" gives typeReg 1
    /// and user_id 0, so RegisterCallback receives type_reg 1 with name n and password p.
    /// </summary>
    public void OnLoginError(BaseEvent evt)
    {
        isLogining = false;
        IsShowActivity(false);
        string errorMessage = (string)evt.Params["errorMessage"];
        short errorCode = (short)evt.Params["errorCode"];
        Debug.Log("errorCode" + errorCode);
        Debug.Log(errorMessage);
        string[] dataList = errorMessage.Split(';');
        string[] arr = dataList[0].Split('^');
        Debug.Log("arr.Length" + arr.Length + "arr[0]" + arr[0]);
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutUtfString("errorMsg", errorMessage);
        if (arr.Length > 0)
        {
            string code = arr[0];
            Debug.Log("code" + code);
            if ("-1".Equals(code))
            {
                int typeReg = int.Parse(arr[1]);
                int user_id = int.Parse(arr[2]);
                Debug.Log(user_id);
                // A positive user id sends the returned credentials to TryCallback. Otherwise
                // RegisterCallback receives the registration type.
                if (user_id > 0)
                {
                    dt.PutInt("user_id", user_id);
                    dt.PutUtfString("user_name", arr[3]);
                    dt.PutUtfString("user_pwd", arr[4]);
                    TryCallback(dt);
                }
                else
                {
                    dt.PutInt("type_reg", typeReg);
                    // Registration types 2 and 3 carry no name or password parts.
                    if (typeReg != 3 && typeReg != 2)
                    {
                        dt.PutUtfString("user_name", arr[3]);
                        dt.PutUtfString("user_pwd", arr[4]);
                    }
                    RegisterCallback(dt);
                }               
            }
            else if ("1".Equals(code))
            {
                MaintainCallback(null);
            }
            else if ("2".Equals(code))
            {
                // Only a first field with exactly two parts reaches UpgradeCallback. Any other
                // length is ignored.
                if (arr.Length == 2)
                {
                    dt.PutInt("Length", arr.Length);
                    dt.PutUtfString("UpgradeUrl", arr[1]);
                    UpgradeCallback(dt);
                }
            }
            else if ("3".Equals(code))
            {
                // Code 3 needs at least five ';' fields. The sixth sets Config.down, and the
                // seventh is the server version.
                string serverlist = dataList[1];
                string verlist = dataList[2];
                string url = dataList[3];
                string language = dataList[4];
                if (dataList.Length > 5)
                {
                    Config.down = dataList[5];
                }
                dt.PutUtfString("assetslist", serverlist);
                dt.PutUtfString("baglist", verlist);
                dt.PutUtfString("url", url);
                dt.PutUtfString("language", language);
                dt.PutClass("arr", arr);
                ServerListCallback(dt);

                if (dataList.Length > 6)
                {
                    Debug.Log("dataList:" + dataList.Length);
                    Config.ServerVersion = int.Parse(dataList[6]);
                    // Only a server version newer than Config.version shows the upgrade tip. The
                    // optional eighth and ninth fields supply its message and the URL passed to
                    // OnUpgrade.
                    if (Config.ServerVersion > Config.version)
                    {
                        string msg = string.Empty;
                        string url1 = string.Empty;
                        if (dataList.Length > 7)
                        {
                            msg = dataList[7];
                        }
                        if (dataList.Length > 8)
                        {
                            url1 = dataList[8];
                        }
                        ISFSObject dt1 = new SFSObject();
                        dt1.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
                        dt1.PutUtfString("message", msg);
                        SmallUI.Instance.PopUpTipBox(dt1, url1, OnUpgrade, null, 3);
                    }
                }
            }
            else if ("4".Equals(code))
            {
                // Codes 4, 11 and 12 all reach OnLoginCallback, with sync_error 0, 1 and 2. Only
                // code 4 carries credentials.
                dt.PutInt("sync_error", 0);
                dt.PutUtfString("user_name", arr[3]);
                dt.PutUtfString("user_pwd", arr[4]);
                OnLoginCallback(dt);
            }
            else if ("11".Equals(code))
            {
                dt.PutInt("sync_error", 1);
                OnLoginCallback(dt);
            }
            else if ("12".Equals(code))
            {
                dt.PutInt("sync_error", 2);
                OnLoginCallback(dt);
            }
            else if ("13".Equals(code))
            {
                // Codes 13 and 15 both go to ChangePwdCallback. Only 15 carries credentials, with
                // sync_error 0.
                dt.PutInt("sync_error", 1);
                ChangePwdCallback(dt);
            }
            else if ("15".Equals(code))
            {
                dt.PutInt("sync_error", 0);
                dt.PutUtfString("user_name", arr[3]);
                dt.PutUtfString("user_pwd", arr[4]);
                ChangePwdCallback(dt);
            }
            else if ("99".Equals(code))
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_4", "Tip_box_message_4", null, null, null, 1, null);
            }
            else if (errorCode == 6)
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_6", null, null, null, 1, null);
            }
            else if (errorCode == 4)
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_4", null, null, null, 1, null);
            }
            else
            {
                ErrorCallback(dt);
            }
        }
        else if (errorCode == 6)           
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_6", null, null, null, 1, null);
        }
        else if (errorCode == 4)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_4", null, null, null, 1, null);
        }
        else
        {
            ErrorCallback(dt);
        }
    }

    /// <summary>
    /// Receives the URL given to the upgrade tip and opens it unless it is empty.
    /// </summary>
    void OnUpgrade(object obj)
    {
        string url = (string)obj;
        if (url != string.Empty)
        {
            Application.OpenURL(url);
        }
    }

    /// <summary>
    /// Showing stamps SendTime for the FixedUpdate timeout. Hiding also clears isLogining, so any
    /// hide lets RequestData() start a new handshake.
    /// </summary>
    private void IsShowActivity(bool Isbool)
    {
        if (Isbool)
        {
            SendTime = Time.time + 0.01f;
        }
        else
        {
            isLogining = false;
        }
        SmallUI.Instance.IsShowActivity(Isbool);
    }
    
    /// <summary>
    /// Sends the logout request over whichever client is current.
    /// </summary>
    void OnLoginOut(ISFSObject dt)
    {
        Helper.SendLoguotRequest(smartFox);
    }
}
