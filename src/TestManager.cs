/*
 * Drives one test client through a SmartFox connection: it connects, registers or logs in
 * depending on mType, then sends extension commands and records StartTime and EndTime text for
 * each step. When there is no live connection, Send and SendRequest rebuild the client and
 * connect, and OnConnection resumes the flow by calling Register or AgainLogin. A successful
 * OnLogin resends mSocketPackage if one is waiting. Requests that have a callback are kept in
 * delegateTable, keyed by the event index written into their data, and OnExtensionResponse uses
 * that index to run and remove the callback.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using System;

public class TestManager {
	public int Index=0;
	public string Cmd=string.Empty;
	public string username;
	public string pwd;

	/// <summary>
	/// mType picks the URL in Connect (LoginUrl for 0, ServerUrl otherwise) and picks which call
	/// OnConnection makes (Register for 0, AgainLogin otherwise).
	/// </summary>
	public int mType=0;//0注册;1登陆

	/// <summary>
	/// Maps an int event index to the SocketPackage sent with it. Entries are added only for
	/// requests that have an onSuccess callback.
	/// </summary>
	private Hashtable delegateTable = new Hashtable();
	public SmartFox smartFox;

	public LoginRequest LoginData;
	public string StartTime=string.Empty;
	public string EndTime=string.Empty;
	/// <summary>
	/// End goes false in InitData and true when a step finishes. Together with OnLoGin it gates
	/// SendRequest.
	/// </summary>
	public bool End=false;

	public bool OnLoGin=false;

    /// <summary>
    /// Takes a fresh Index from the shared TestNet.EventIndex counter and clears the timing fields
    /// before each request.
    /// </summary>
    public void InitData(){
		Index = TestNet.EventIndex;
		TestNet.EventIndex++;
		StartTime = string.Empty;
		EndTime = string.Empty;
		LoginData = null;
		End = false;
	}
	
	/// <summary>
	/// Attaches the event handlers to a new SmartFox client but does not connect. The first Send or
	/// SendRequest starts the connection through OnReConnect.
	/// </summary>
	public void Init()
	{
		ClearDelegateTable ();

		Index = TestNet.EventIndex;
		TestNet.EventIndex++;
		End = false;
		smartFox = new SmartFox(false);
		Debug.Log("Init");
		UnsubscribeDelegates();
		SubscribeDelegates();
	}
	
	private void OnReConnect(object obj)
	{
		OnReConnect ();
    }
	
	/// <summary>
	/// Always discards the current client after removing its listeners and disconnecting it, then
	/// creates a new client and connects it. Results arrive in OnConnection, OnLogin or
	/// OnLoginError.
	/// </summary>
	private void OnReConnect()
	{
		Debug.Log("重新连接:");
		
		if(smartFox!=null)
		{
			UnsubscribeDelegates();
			Debug.Log("reconnect disconnect!"+smartFox.IsConnected);
			if(smartFox.IsConnected)
			{
               smartFox.Disconnect();
			}
			smartFox = null;
		}
		
		smartFox = new SmartFox(false);
		SubscribeDelegates(true);
		Connect(smartFox);
		
	}
	
	private void Connect(SmartFox smartFox)
	{
		Debug.Log("smartFox.IsConnected1"+(!smartFox.IsConnected)+",mType:"+mType);
		Debug.Log (TestNet.Instance.ServerUrl);
		// An existing connection is left alone. The port always comes from Config.port.
		if(smartFox!=null&&!smartFox.IsConnected)
		{
			string Url=string.Empty;
			if(mType==0){
				Url=TestNet.Instance.LoginUrl;
			}
			else{
				Url=TestNet.Instance.ServerUrl;
			}
			smartFox.Connect(Url,Config.port);
		}
	}
	
	private void SubscribeDelegates(bool IsLogin=false)
	{
		smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
		smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
		smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
	}
	
	private void OnDebugMessage(BaseEvent evt)
	{
		string message = (string)evt.Params["message"];
		Debug.Log("[SFS DEBUG] " + message);
	}
	private void OnLogin(BaseEvent evt)
	{
		Debug.Log ("OnLogin");
		SFSObject sfso = (SFSObject)evt.Params["data"];
		int sync_error = sfso.GetInt("sync_error");
		EndTime = "OnLogin_sync_error:"+sync_error+"_"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
		// sync_error 0 means logged in, and 2 makes the client create a character with hero_id 1
		// and the username. Any other value is only logged.
		if (sync_error == 0) {
			OnLoGin=true;
			End=true;
			if(mSocketPackage!=null)
			{
				Debug.Log("mSocketPackage"+mSocketPackage.cmd);
				// Sends the request that SendRequest stored when it found no connection, so it
				// goes out after the reconnect and login.
				SendRequest(mSocketPackage.data,mSocketPackage.cmd,true,mSocketPackage.onSuccess);
				
			}
		} else if ( sync_error == 2) {
			SFSObject createData=new SFSObject();;
			createData.PutInt("hero_id", 1);
			createData.PutUtfString("name", username);
			// Comands.choose skips the OnLoGin/End gate in SendRequest, which lets this request go
			// out before login has finished.
			SendRequest(createData, Comands.choose, true, CreateCallback);
			Debug.LogError ("OnLogin登陆错误：" + sync_error);
			
		} else {
			Debug.LogError("登陆错误：" + sync_error);
		}
	}
	
	/// <summary>
	/// Codes 2 and 3 return early and leave OnLoGin false. Code 0, and any other code, mark the
	/// client as logged in and finish the step.
	/// </summary>
	public void CreateCallback(ISFSObject dt){
		int sync_error = dt.GetInt ("sync_error");
		Debug.Log ("sync_error!!!!!!"+sync_error);
		if (sync_error == 0) {
			Debug.LogError("创建角色成功");
		}
		if (sync_error == 2) {
			Debug.LogError("玩家名已存在");
			return;
		}
		if (sync_error == 3) {
			Debug.LogError("异常错误");
			return;
		}
		OnLoGin=true;
		End=true;
		EndTime = "Create_sync_error:"+sync_error+"_"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
	}

	public void OnLoginError(BaseEvent evt)
	{
		Debug.Log("OnLoginError");
		string ErrorMessage=(string)evt.Params["errorMessage"];
		// Only the first ';'-separated segment is read, split on '^'. Example "-1^0^0": code -1,
		// syncError 0, serverid 0, which counts as a successful registration, switches mType to 1
		// and logs in.
		string[] strArray = ErrorMessage.Split(';');
		string[] arr = strArray[0].Split('^');
		Debug.Log("arr.Length"+arr.Length+"arr[0]:"+arr[0]+",Type:"+mType);

		if (arr.Length > 0) {
			string code = arr[0];
			if ("-1".Equals(code)) {
				int syncError=int.Parse(arr[1]);
				int serverid=int.Parse(arr[2]);
				Debug.Log(serverid);
				// With a positive server id, the fourth and fifth fields are passed to Send as the
				// user name and password of a new login.
				if(serverid>0){
					string t_zone=arr[3];
					string t_ip=arr[4];
					ISFSObject intoData=new SFSObject();
					intoData.PutInt("version", Config.version);
					intoData.PutInt("serverid", 1);
					Send(t_zone,t_ip,Config.zone,intoData);
				}
				else if(syncError==3){
					Debug.Log("注册失败:"+syncError);
				}
				else if(syncError==2){
					Debug.Log("注册失败:"+syncError);
				}
				else{
					mType=1;
					Debug.Log("注册成功");
					EndTime="Register_"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
					AgainLogin();	
				}
				
			}
			else
			{
				EndTime = "Error_Register_"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
			}
		}
	}
	
	//发送登陆请求
	public void AgainLogin(){
		// Logs in with the stored username and pwd passed through Helper.md5. The type comes from
		// NetOnLogin and the channel from SystemConfig.
		mType = 1;
		StartTime ="OnLogin_"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

		ISFSObject intoData=new SFSObject();
		intoData.PutInt("version", Config.version);
		intoData.PutInt("serverid", 1);
		intoData.PutInt ("type", (int)NetOnLogin.GetType ());
		intoData.PutInt ("channel_id", SystemConfig.ChannelID);
		Send(username, Helper.md5(pwd),Config.zone,intoData);
	}
	
	/// <summary>
	/// Registration logs in with the preset account from Config and carries the new name and plain
	/// pwd as login parameters. OnLoginError handles the outcome.
	/// </summary>
	public void Register(){
		Debug.Log (username);
		mType = 0;
		StartTime = "Register_"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
		//注册 
		SFSObject par = new SFSObject ();
		par.PutUtfString ("user_name", username);
		par.PutUtfString ("user_pwd", pwd);
		par.PutInt("version", Config.version);
		Send(Config.registerPresetName, Config.presetPwd, Config.zone,par);
	}
	
	public void Send(string userName,string pwd, string Configs, ISFSObject data)
    {
		Debug.Log ("smartFox"+smartFox);
		if(smartFox!=null)
		{
			Debug.Log ("smartFox.IsConnected"+smartFox.IsConnected);
		}
		
		// With no connection, the request is not sent here. After the reconnect, OnConnection
		// builds it again by calling Register or AgainLogin.
		if(smartFox==null||!smartFox.IsConnected)
		{
			Debug.Log ("1");
           LoginData=new LoginRequest(userName, pwd, Configs, data);
		   OnReConnect(1);
		}
		else
            smartFox.Send(new LoginRequest(userName, pwd, Configs, data));
    }
	
	public void OnConnection(BaseEvent evt)
	{
		bool success = (bool)evt.Params["success"];
		Debug.Log("success" + success+",Type"+mType);
		if (success)
		{
			if(mType==0){
				Register();
			}
			else
			{
				AgainLogin();
			}
		}
		else
		{
			// A failed connection starts another reconnect at once.
			PopupConnectionLostTip();
		}
	}
	
	private void PopupConnectionLostTip()
	{
		Debug.Log("lose");
		OnReConnect(null);
	}
	private void UnsubscribeDelegates()
	{
		smartFox.RemoveAllEventListeners();
	}
	
	public void SendLoguotRequest(bool isdel)
	{
		smartFox.Send(new LeaveRoomRequest());
		smartFox.Send(new LogoutRequest());
	}
	
    SocketPackage mSocketPackage=null;
	/// <summary>
	/// Apart from choose, requests are dropped until login has completed. InitData then sets End
	/// false, so any further non-choose request is also dropped until a response or a lost
	/// connection sets End true again.
	/// </summary>
	public void SendRequest(ISFSObject data, string cmd, bool isShowActivity,OnLoadDataFinish onSuccess)
	{
		if(cmd != Comands.choose){
			if(!OnLoGin)
				return;
			if(!End)
				return;
		}
		InitData();
		if(data==null){
			data=new SFSObject();
		}
        mSocketPackage=null;
		Debug.Log ("cmd"+cmd);
		this.Cmd=cmd;
        StartTime=cmd+"_"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        mSocketPackage=new SocketPackage();
		if(data==null){
			data=new SFSObject();
		}
        mSocketPackage.data=data;
        mSocketPackage.cmd=cmd;
		mSocketPackage.onSuccess= onSuccess;
		// The package stays in mSocketPackage and OnLogin sends it after the reconnect.
		if(smartFox==null||!smartFox.IsConnected)
		{
			Debug.Log ("ReConnect");
			OnReConnect();
			return;
		}
        SendRequest(mSocketPackage);

	}
    public void SendRequest(SocketPackage SocketPackage)
	{
		// Each send takes a new global index and stamps it into the data as "eventindex". The
		// response must echo that index to reach its callback. SendTime is recorded for
		// ProcessTimeOut.
		TestNet.EventIndex++;
        mSocketPackage.data.PutInt("eventindex", TestNet.EventIndex);
        if (SocketPackage.onSuccess!=null)
		{
            mSocketPackage.SendTime=DateTime.Now;//发送时间

            delegateTable[TestNet.EventIndex] =mSocketPackage;

		}
        Debug.Log("SocketPackage.cmd" + SocketPackage.cmd);
		ExtensionRequest request = new ExtensionRequest(SocketPackage.cmd, SocketPackage.data);
		smartFox.Send(request);
	}
	public static void ServerError()
	{
		Debug.LogError("服务器异常");
	}
	private void OnExtensionResponse(BaseEvent evt)
	{
		string cmd = (string)evt.Params["cmd"];
		
        ISFSObject dt = (SFSObject)evt.Params["params"];
        // Clearing mSocketPackage here stops a later OnLogin from sending the answered request
        // again.
        mSocketPackage=null;
		int sync_error = dt.GetInt ("sync_error");
		Debug.Log ("sync_error:"+sync_error);
		EndTime= cmd+"_sync_error:"+sync_error+" _"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
		Debug.Log("cmd:"+cmd+",sync_error:"+sync_error);
		End=true;
		if (dt.ContainsKey("eventindex")) {

			int EventIndex=dt.GetInt("eventindex");
            
			if(delegateTable.ContainsKey(EventIndex))
			{
                SocketPackage temp=(SocketPackage)delegateTable[EventIndex];
                OnLoadDataFinish onSuccess=temp.onSuccess;
				// The callback is skipped when sync_error is 1, but the entry is removed either
				// way.
				if(onSuccess!=null&&sync_error!=1){
					onSuccess.Invoke(dt);
				}
                
				delegateTable.Remove(EventIndex);
			}
			
		}
		Debug.Log ("mSocketPackage:"+mSocketPackage);
	}
	
	private void OnConnectionLost(BaseEvent evt)
	{
		if(mSocketPackage!=null)
            EndTime= "Index:"+Index+"_"+mSocketPackage.cmd+"_"+ DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss");
		else
			EndTime= "Index:"+Index+" _"+ DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss");

		// Before login, a lost connection does not end the step.
		if(OnLoGin)
			End = true;
	}
	
	/// <summary>
	/// Removes only the first entry older than five seconds on each call, without running its
	/// callback. Example: with two entries 6 s old, it takes two calls to clear both.
	/// </summary>
	public void ProcessTimeOut()
	{
		int key = -1;
		SocketPackage value = null;
		lock (delegateTable) {
			foreach (DictionaryEntry de in delegateTable) {
				SocketPackage package=(SocketPackage)de.Value;
				DateTime dtRight = DateTime.Now;
	
				TimeSpan ts=dtRight.Subtract(package.SendTime);
				if(ts.TotalSeconds>5)
				{
					Debug.Log(de.Key);
					value =(SocketPackage) de.Value;
					key=(int)de.Key;
					break;
				}
			}
		}
		if(key!=-1)
		{
		
			lock(delegateTable)
			{
					Debug.Log("Timeout:"+key);
					delegateTable.Remove(key);
					EndTime=("Index"+key+"_"+value.cmd+"_ErrorTimeout:_"+DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss"));
			}
	}
	}
	
	private void ClearDelegateTable()
	{
		delegateTable.Clear();
	}

    /// <summary>
    /// Holds the data, command and callback of one request, plus its send time for timeout checks.
    /// </summary>
    public class SocketPackage
    {
        public ISFSObject data { get; set; }
        public string cmd { get; set; }
        public DateTime SendTime { get; set; }
        public OnLoadDataFinish onSuccess { get; set; }
    }
    public delegate void OnLoadDataFinish(ISFSObject dt);
}
