/*
 * Drives a load test against a game server: each simulated client is a TestManager held in
 * TestLinkTable, and button handlers fan the same request out to every client. The register
 * command rebuilds the table with Conut new clients and registers them. Other commands send one
 * request type, or a random one, to every existing client. FixedUpdate pumps each client's events
 * and timeouts every physics step, re-sends the last command on a timer while looping, and writes
 * a one-line summary once every client has ended or the wait window has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

public class TestNet : MonoBehaviour {

    /// <summary>
    /// Reference point for currentTimeMillis, which returns whole milliseconds elapsed since this
    /// UTC instant.
    /// </summary>
    private static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <returns>Milliseconds</returns>
    public static long currentTimeMillis() {
        return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }
    public string LoginUrl = "127.0.0.1";
    public string ServerUrl = "127.0.0.1";
	public int RunConut;
	/// <summary>
	/// Number of clients that Init creates; OnChange keeps it at 1 or more.
	/// </summary>
	public int Conut = 50;
	/// <summary>
	/// Set by DeletePlayer to the number of clients that are both logged in and ended, and reported
	/// in the summary.
	/// </summary>
	private int MaxConut;
	public bool IsLoop = true;
	private float mTimeLoop;
	private float mTime;
	public GameObject mObj;//最后一次用于循环调用的对象
	public bool IsRand;
	public class TestLink
	{
		public string name;
		public TestManager Net;
	}
	/// <summary>
	/// Seconds FixedUpdate waits for all clients to end before summarising anyway; the register
	/// command sets it to 15 and the other commands set it to 6.
	/// </summary>
	private int StartTime = 5;
	private List<TestLink> TestLinkTable = new List<TestLink>();

	#region 单例
	public static int EventIndex = 0;
	private static TestNet instance;
	public static TestNet Instance {
		get	{return instance;}
	}
	/// <summary>
	/// Only the first instance becomes the singleton, but every instance overwrites both URLs with
	/// the loaded config ip.
	/// </summary>
	void Awake( ) {
		if(!instance)
		instance = this;
        SystemConfig.LoadSysCfg();
        LoginUrl = Config.ip;
        ServerUrl = Config.ip;
    }
	#endregion

	/// <summary>
	/// Non-numeric input leaves Conut unchanged; 0 or negative input becomes 1.
	/// </summary>
	public void OnChange ()	{
		string inputNum =_NumInput.value;
		int num;
		if (int.TryParse(inputNum, out num)) {
			if(num < 1)
				Conut = 1;
			else
				Conut = num;
		}
	}
	/// <summary>
	/// Events and timeouts are processed before the summary check so that the End flags read below
	/// are current.
	/// </summary>
	void FixedUpdate( ) {
		for(int i = 0;i < TestLinkTable.Count;i++)
		{
			TestLinkTable[i].Net.smartFox.ProcessEvents();
			TestLinkTable[i].Net.ProcessTimeOut();
		}
		if(IsLog) {
			// Waits while any client has not ended, unless StartTime seconds have passed since the
			// last send; for example, with StartTime 6, the summary is forced 6 seconds after the
			// send even if clients are unfinished.
			for(int i = 0; i < TestLinkTable.Count; i++) {
				if(Time.time - mTime > StartTime)
					break;

				if(!TestLinkTable[i].Net.End)
					return;
			}
			if(TestLinkTable == null||TestLinkTable.Count == 0/*主动断开*/)
				return;//不统计
			IsLog = false;
			DeletePlayer();
			LogEnd("执行结束人数:" + MaxConut + "," + TestLinkTable[0].name);
		}
		// Looping is off after a register command, so registration is never repeated
		// automatically.
		if(IsLoop&&mObj != null&&mObj.name != Comands.register) {
			int conunttime = 5;
			int num;
			// The interval in seconds comes from the input label, defaults to 5 when the text is
			// not a number, and is raised to 1 when it is below 1.
			if(int.TryParse(_uiInput.label.text, out num)) {
				if(num < 1)
					conunttime = 1;
				else
					conunttime = num;
			}
			//循环调用
			if(Time.time - mTimeLoop > conunttime)
				OnClickSend(null);
		}
	}
	/// <summary>
	/// Resets and recounts MaxConut, then hides the activity indicator that the register command
	/// showed.
	/// </summary>
	void DeletePlayer( ) {
		MaxConut = 0;
		for(var i = 0; i < TestLinkTable.Count; i++) {
			if(TestLinkTable[i].Net.OnLoGin && TestLinkTable[i].Net.End)
				MaxConut += 1;
		}
        SmallUI.Instance.IsShowActivity(false);
    }
	#region 输出文本
	public UIInput _uiInput;
	public UIInput _NumInput;
	public UILabel _Log;
	private bool IsLog;
	public void LogEnd(object message) {
		// Clears the label once it passes 350 characters, so it keeps only recent messages.
		if(TestNet.Instance._Log.text.Length > 350)
			TestNet.Instance._Log.text = "Log:";
		TestNet.Instance._Log.text += message;
	}
	#endregion
	void Start( ) {
		// Keeps the updates and network pumping running when the window loses focus.
		Application.runInBackground = true;
	}
	void Init( ) {
		// Each client gets its own TestManager, initialised before it is added, and is labelled
		// "Register" until a sender renames it.
		for(int i = 0; i < Conut; i++) {
			TestLink testLink = new TestLink();
			testLink.name = "Register";
			testLink.Net = new TestManager();
			testLink.Net.Init();
			TestLinkTable.Add(testLink);
		}
	}
	#region 按钮
	/// <summary>
	/// A null obj reuses mObj, the last clicked button; the looping path in FixedUpdate depends on
	/// this.
	/// </summary>
	public void OnClickSend(GameObject obj) {
		mTimeLoop = Time.time;
		if(obj != null)
			mObj = obj;
		string cmd = mObj.name;
		if(cmd == Comands.register) {
			StartTime = 15;
			// Registering discards every existing client and builds a fresh set.
			if(TestLinkTable != null)
				TestLinkTable.Clear();
			Init();
			Register();
			cmd = string.Empty;
            obj.SetActive(false);
            SmallUI.Instance.IsShowActivity(true);
        }
		else {
			StartTime = 6;
			int ran = 0;
			// Random mode ignores the button; Range(2, 8) returns 2 to 7, which selects hire,
			// load, pvplist, buyitem, pve or pvp.
			if(IsRand) {
				cmd = string.Empty;
				ran = UnityEngine.Random.Range(2, 8);
			}
			Debug.Log("cmd:" + cmd);
			// This test is separate from the else-if chain below it, so the login branch can run
			// together with one of the requests that follow.
			if(cmd == Comands.onlogin || ran == 1)
				OnLogin();
			if(cmd == Comands.hire || ran == 2)
				HireSend();
			else if(cmd == Comands.load || ran == 3)
				Load();
			else if(cmd == "pvplist" || ran == 4)
				PVPSendList();
			else if(cmd == Comands.buyitem || ran == 5)
				OnBuyItem();
			else if(cmd == "pve" || ran == 6)
				PveSend();
			else if(cmd == "pvp" || ran == 7)
				PVPSend();
			else
				Debug.LogError("错误的Action");
		}
		// Restarts the summary wait window and arms the summary for FixedUpdate.
		mTime = Time.time;
		IsLog = true;
	}
	public void OnClickBtn(GameObject obj) {
		// The button's name must be an integer: 0 toggles looping and 1 toggles random mode, and
		// the "click" child shows the new state.
		int num = int.Parse(obj.name);
		if(num == 0) {
			var cc = obj.transform.Find("click");
			if(cc.gameObject.activeInHierarchy)
				IsLoop = false;
			else
				IsLoop = true;
			cc.gameObject.SetActive(IsLoop);
		}
		else if(num == 1) {
			var cc = obj.transform.Find("click");
			if(cc.gameObject.activeInHierarchy)
				IsRand = false;
			else
				IsRand = true;
			cc.gameObject.SetActive(IsRand);
		}
	}
	#endregion

	#region Senders

	void OnBuyItem( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			ISFSObject sfsObject = new SFSObject();
			// The item id is 21 to 23 and the quantity is 1 to 98, because the upper bound is
			// exclusive.
			sfsObject.PutInt("item_id", UnityEngine.Random.Range(21, 24));
			sfsObject.PutInt("num", UnityEngine.Random.Range(1, 99));
			TestLinkTable[i].Net.SendRequest(sfsObject, Comands.buyitem, true, null);
		}
	}
	void OnLogin( ) {
		for(int i = 0; i < TestLinkTable.Count; i++) {
			TestLinkTable[i].Net.InitData();
			TestLinkTable[i].Net.AgainLogin();
		}
	}
	void Load( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			TestLinkTable[i].name = Comands.load;
			TestLinkTable[i].Net.SendRequest(null, Comands.load, true, null);
		}
	}
	void Register( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			DateTime startTime = new DateTime(1970, 1, 1);
			TimeSpan span = DateTime.Now.Subtract(startTime);
			double st = span.TotalSeconds;
			// Usernames are "a" plus the current milliseconds plus the index, so clients in one
			// batch stay distinct; for example, 12345 and index 3 give "a123453", which is also
			// used as the password.
			string token = currentTimeMillis() + string.Empty;
			string str = "a" + token + i;
			TestLinkTable[i].Net.username = str;
			TestLinkTable[i].Net.pwd = str;
			TestLinkTable[i].Net.Register();
		}
	}
	void HireSend( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			// Range(1, 3) returns 1 or 2, which splits the clients about evenly between the two
			// hire commands.
			var type = UnityEngine.Random.Range(1, 3);
			if(type == 1) {
				TestLinkTable[i].name = Comands.hire;
				var mark = SFSObject.NewInstance();
				mark.PutInt("grade", 1);
				TestLinkTable[i].Net.SendRequest(mark, Comands.hire, false, null);
			}
			else {
				TestLinkTable[i].name = Comands.dHire;
				var mark = SFSObject.NewInstance();
				mark.PutBool("isfinal", false);
				TestLinkTable[i].Net.SendRequest(mark, Comands.dHire, false, null);
			}
		}
	}
	void PVPSendList( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			// Each client independently picks one of three list requests; the first two send
			// identical payloads and differ only in the label.
			var type = UnityEngine.Random.Range(1, 4);
			if(type == 1) {
				TestLinkTable[i].name = "攻城拔寨列表";
				ISFSObject sfsObject = new SFSObject();
				sfsObject.PutInt("type", 1);
				sfsObject.PutInt("refresh", 1);
				TestLinkTable[i].Net.SendRequest(sfsObject, "load_attack_top", true, null);
			}
			else if(type == 2) {
				TestLinkTable[i].name = "劫富济贫列表";
				ISFSObject sfsObject = new SFSObject();
				sfsObject.PutInt("type", 1);
				sfsObject.PutInt("refresh", 1);
				TestLinkTable[i].Net.SendRequest(sfsObject, "load_attack_top", true, null);
			}
			else {
				TestLinkTable[i].name = "碎片掠夺列表";
				int r1 = UnityEngine.Random.Range(1, 6);
				int r2 = UnityEngine.Random.Range(1, 5);
				ISFSObject sfsObject = new SFSObject();
				sfsObject.PutInt("frag_id", r2);
				sfsObject.PutInt("type", r1);
				TestLinkTable[i].Net.SendRequest(sfsObject, Comands.loadRobFrag, true, null);
			}
		}
	}
	/// <summary>
	/// Sends one of three battle types, chosen per client, all against enemy uid 1; the third adds
	/// random fragment and cottage values.
	/// </summary>
	void PVPSend( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			var type = UnityEngine.Random.Range(1, 4);
			if(type == 1) {
				TestLinkTable[i].name = "攻城拔寨";
				ISFSObject sfsObject = new SFSObject();
				sfsObject.PutInt("attack_type", 1);
				sfsObject.PutInt("enemy_uid", 1);
				TestLinkTable[i].Net.SendRequest(sfsObject, Comands.Battle, true, null);
			}
			else if(type == 2) {
				TestLinkTable[i].name = "劫富济贫";
				ISFSObject sfsObject = new SFSObject();
				sfsObject.PutInt("attack_type", 2);
				sfsObject.PutInt("enemy_uid", 1);
				TestLinkTable[i].Net.SendRequest(sfsObject, Comands.Battle, true, null);
			}
			else {
				int r1 = UnityEngine.Random.Range(1, 6);
				int r2 = UnityEngine.Random.Range(1, 5);
				TestLinkTable[i].name = "碎片掠夺";
				ISFSObject sfsObject = new SFSObject();
				sfsObject.PutInt("frag_id", r2);
				sfsObject.PutInt("cottage_type", r1);
				sfsObject.PutInt("attack_type", 3);
				sfsObject.PutInt("is_dummy", 1);
				sfsObject.PutInt("enemy_uid", 1);
				TestLinkTable[i].Net.SendRequest(sfsObject, Comands.Battle, true, null);
			}
		}
	}
	void TurnSend( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			ISFSObject sfsObject = new SFSObject();
			sfsObject.PutUtfString("pve_uid", "1-1-1");
			// The reply goes to UpdateCompleteCount, which starts PVE for that reply.
			TestLinkTable[i].Net.SendRequest(sfsObject, Comands.Turnplate, true, UpdateCompleteCount);
		}
	}
	/// <summary>
	/// pve
	/// </summary>
	void PveSend( ) {
		for(var i = 0; i < TestLinkTable.Count; i++) {
			ISFSObject sfsObject = new SFSObject();
			sfsObject.PutInt("attack_type", 0);
			sfsObject.PutUtfString("pve_uid", "1_1_2");
			TestLinkTable[i].Net.SendRequest(sfsObject, Comands.Battle, true, null);
		}
	}

	#endregion
	//pve测试
	public void UpdateCompleteCount(ISFSObject dt) {
		// A value of 0 means the step finished and triggers PveSend for every client, not only the
		// one that replied; 4, 5 and 6 are logged as distinct failures.
		var result = dt.GetInt("sync_error");
		Debug.Log(result);
		if(result == 0) {//完成
			Debug.LogError("转盘结束,Pve开始");
			PveSend();
		}
		else {
			if(result == 4)
				Debug.LogError("关卡未解锁");
			else if(result == 5)
				Debug.LogError("已完成");
			else if(result == 6)
				Debug.LogError("粮草不足");
		}
	}
}
/// <summary>
/// Relays the animation-finished callback to the linked DhireResultAnimation; dra must be assigned.
/// </summary>
public class BannerFallUpAnimation : MonoBehaviour {
	public DhireResultAnimation dra;

	public void OnFallUpFinish() {
		dra.OnBannerFallUpFinish();
	}
}
