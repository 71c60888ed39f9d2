/*
 * Drives the session after login: Start, or WP8Start after a 0.2 second wait, calls Init, which
 * sends the load request. HandleLoad then fills GlobalData from the response, caches tagged UI
 * pages, opens the main page and tears down the login screen. Only after that does startUpdate let
 * Update run, regenerating wheat and shiqi each frame from the player's level settings and, every
 * 50th frame, checking whether the daily reset point has passed. When it has, ResetSomeVaule asks
 * the server and HandleResetValue applies the reset locally once the server confirms.
 */
using UnityEngine;
using System.Collections;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using System.Linq;

public class GameController : BaseMono {
	/// <summary>
	/// At 60 frames per second the reset check runs about every 0.83 seconds.
	/// </summary>
	private const int frameCount = 50;
	public float plus_wheat_timer = 0;
	public float plus_shiqi_timer = 0;
	/// <summary>
	/// Stays false until HandleLoad finishes, so Update never reads GlobalData.userInfo before the
	/// load response has replaced it.
	/// </summary>
	private bool startUpdate = false;
	public Texture mTexture;
	public GameObject mOnLoGin;

	public IEnumerator WP8Start()
	{
		yield return new WaitForSeconds(0.2f);
		Init ();
	}

	void Init(){
		CrashlLog.Init ();

		StstemAudio.SetMusic (StstemAudio.Music.main);
		NetworkManager.Instance.SendRequest(null,Comands.load,true,HandleLoad);
		// Set false again here so a repeated Init pauses the timers until the new load response is
		// handled.
		startUpdate = false;
	}
    int index = 0;
	void Start () {
		Resources.UnloadUnusedAssets ();
		Debug.Log ("HandleLoad:" + index);
		System.GC.Collect ();
        
		Init ();

		// A stored push registration string is forwarded once at startup; null and empty values
		// are both skipped.
		if (Config.androidBaiduMsg != null && Config.androidBaiduMsg != string.Empty) {
			SendBaiduPushMsg(Config.androidBaiduMsg);
		}
	}
	// Update is called once per frame
	void Update () {
		if (startUpdate) {
			PlusWheatAndShiqiFixedTime ();
			if(Time.frameCount % frameCount == 0){
				ResetSomeVaule();
			}
		}
	}
	//按等级配置的时间间隔增加体力和时气点
	private void PlusWheatAndShiqiFixedTime(){
		UserInfo userinfo = GlobalData.userInfo;
		// LevelList is keyed by the level number as a string, e.g. level 7 reads entry "7".
		Level mLevel = (Level)GlobalData.LevelList[userinfo.level.ToString()];
		bool mIsChange = false;
		if (mLevel.plus_wheat_time > 0 && userinfo.wheat_count < mLevel.max_wheat_count) {
			// On the frame the interval is reached the timer resets to zero without adding that
			// frame's deltaTime, so each point takes the interval plus about one frame; with
			// plus_wheat_time 300 the count rises once the timer first reaches 300.
			if (plus_wheat_timer >= mLevel.plus_wheat_time) {
				plus_wheat_timer = 0;
				userinfo.wheat_count++;
				mIsChange = true;
			}else{
				plus_wheat_timer += Time.deltaTime;
			}
		}else{
			// At the cap, or with no interval configured, the timer is held at zero, so
			// regeneration restarts from zero when the count drops below the cap again.
			plus_wheat_timer = 0;
		}
		if (mLevel.plus_shiqi_time > 0 && userinfo.shiqi_count < mLevel.max_shiqi_count) {
			if (plus_shiqi_timer >= mLevel.plus_shiqi_time) {
				plus_shiqi_timer = 0;
				userinfo.shiqi_count++;
				mIsChange = true;
			}else{
				plus_shiqi_timer += Time.deltaTime;
			}
		}else{
			plus_shiqi_timer = 0;
		}
		if (mIsChange) {
			// Views are refreshed only when a count changed and only while visible; the player
			// info page also receives both timers.
			if(UIManager.Instance.userinfoUI.gameObject.activeInHierarchy){
				UIManager.Instance.userinfoUI.UpdateWheatAndShiqi(userinfo,mLevel);
			}
			PlayerInfoPage mPage = (PlayerInfoPage)BaseUI.tagToUITable[Tags.playerInfoPage];
			if(mPage && mPage.gameObject.activeInHierarchy){
				mPage.UpdateWheatAndShiqi(userinfo,mLevel,plus_wheat_timer,plus_shiqi_timer);
			}
		}
	}

	//每 ？秒 重置固定时间的值（每天凌晨重置）
	void ResetSomeVaule(){
		UserInfo userinfo = GlobalData.userInfo;
		int plus_time = Helper.GetNowadayZeroDate ();
		int curtime = Helper.GetCurrentTime ();
		bool mNeedUpdate = false;
		// Setting the local timestamp before the request goes out keeps the following 50-frame
		// checks from sending it again while the reply is pending.
		if (plus_time > userinfo.last_plus_time) {
			userinfo.last_plus_time = curtime;
			mNeedUpdate = true;
		}
		// Each cottage whose last clear time predates the zero-date value is marked the same way,
		// and one request covers the user and all cottages.
		foreach(UserCottage cottage in GlobalData.UserCottageList){
			if(plus_time > cottage.last_clear_time){
				cottage.last_clear_time = curtime;
				mNeedUpdate = true;
			}
		}
		if (mNeedUpdate) {
			ISFSObject dt = SFSObject.NewInstance ();
			dt.PutInt ("curtime", curtime);
			NetworkManager.Instance.SendRequest (dt, Comands.resetValue, true, HandleResetValue);
		}
	}
	void HandleResetValue(ISFSObject dt){
		int sync_error = dt.GetInt ("sync_error");
		// Nothing is applied unless sync_error is 0.
		if (sync_error == 0) {
			int isu = dt.GetInt ("isu");		//userinfo
			int isb = dt.GetInt ("isb");		//building
			UserInfo mInfo = GlobalData.userInfo;
			int curtime = Helper.GetCurrentTime();
			PlayerInfoPage mPage = (PlayerInfoPage)BaseUI.tagToUITable[Tags.playerInfoPage];
			// isu and isb independently select which part of the reset applies: user counters or
			// cottages.
			if(isu == 1){
				mInfo.last_plus_time = curtime;
				Level mLevel = (Level)GlobalData.LevelList[mInfo.level.ToString()];
				// Wheat and shiqi are refilled straight to the level maximums rather than
				// incremented.
				mInfo.wheat_count = mLevel.max_wheat_count;
				mInfo.shiqi_count = mLevel.max_shiqi_count;
				if(UIManager.Instance.userinfoUI.gameObject.activeInHierarchy){
					UIManager.Instance.userinfoUI.UpdateWheatAndShiqi(mInfo,mLevel);
				}
				if(mPage && mPage.gameObject.activeInHierarchy){
					mPage.UpdateWheatAndShiqi(mInfo,mLevel,plus_wheat_timer,plus_shiqi_timer);
				}
				mInfo.siegecraft_lite_count = 0;
				mInfo.collect_sz_res_count = 0;
				mInfo.steal_friend_res_count = 0;
				mInfo.d_hire_count = 0;
				mInfo.liveness_count = 0;
				
				BaseUI mUI = (BaseUI)BaseUI.cachedtagUITable[Tags.missionPage];
				if (mUI!=null && mUI.gameObject.activeInHierarchy) {
					mUI.Initialize();
				}
				
				mInfo.special_item_1_count = 0;
				mInfo.special_item_2_count = 0;
				mInfo.special_item_3_count = 0;
				mInfo.special_item_4_count = 0;
				mInfo.special_item_5_count = 0;
				mInfo.special_item_6_count = 0;
				
				mInfo.special_item_7_count = 0;
				mInfo.special_item_8_count = 0;
				mInfo.special_item_9_count = 0;
				mInfo.special_item_10_count = 0;
			
				mInfo.free_fragment_is_get = 0;
				mInfo.free_slotmachine_count = 0;
				
				mInfo.free_recruit_is_get = 0;
				mInfo.free_special_bag_is_get = 0;
				
				mInfo.free_revive_count = 0;
				
				List<UserPve> mList = Helper.GetUserPveListByState(2);
				foreach(UserPve mItem in mList){
					// Each PVE entry in state 2 gains one attack, capped at 3: 1 becomes 2, 3
					// stays 3.
					mItem.remain_attack_count = Mathf.Clamp(mItem.remain_attack_count+1,0,3);
				}
				PveItemUI mPveItem = (PveItemUI)BaseUI.tagToUITable[Tags.pveItemUI];
				if(mPveItem){
					mPveItem.UpdatePveData(mList);
				}
			}
			if(isb == 1){
				foreach(UserCottage mItem in GlobalData.UserCottageList){
					mItem.last_clear_time = curtime;
					mItem.res_1_total_num = 0;
					mItem.res_2_total_num = 0;

					// This refresh sits inside the loop, so a visible player page updates once per
					// cottage.
					if(mPage && mPage.gameObject.activeInHierarchy){
						mPage.UpdateBuildingInfo();						
					}		
				}

			}
		}
	}
	void HandleLoad(ISFSObject dt){
		
		// Clearing first means a repeated load rebuilds the cache from the current hierarchy.
		BaseUI.cachedtagUITable.Clear ();
		//从主摄像机节点开始找,把tag有值的BaseUI 平铺存储在一首存储表里  对于一些ＵＩ不常显或是不能同时显示出现的ＵＩ缓存起来　以提高速度
		BaseUI[] array = Camera.main.transform.GetComponentsInChildren<BaseUI>(true);
		foreach (BaseUI item in array) {
						if (item.tag != "Untagged" && !BaseUI.cachedtagUITable.Contains (item.tag)) {
								BaseUI.cachedtagUITable.Add (item.tag, item);
						}
				}
		Debug.Log (dt.GetDump ());

		CrashlLog.sendCrashLog ();
		
		UpdateUserInfo (dt);
		
		UpdateFriendsCount (dt);
		
		
		Helper.UpdateList<UserHero> (dt, "userhero", GlobalData.UserHeroList);
		Helper.UpdateList<UserCottage> (dt, "usercottage", GlobalData.UserCottageList);
		Helper.UpdateList<UserBag> (dt, "userbag", GlobalData.userBagList);
		Helper.UpdateList<UserHire> (dt, "userhire", GlobalData.userHireList);
		
		Helper.UpdateList<UserPve> (dt, "userpve", GlobalData.userPveList);
		Helper.UpdateList<UserPvp> (dt, "userpvp", GlobalData.userPvpList);
		
		
		Helper.UpdateList<UserEquipment> (dt, "userequipment", GlobalData.userEquipmentList);
		
		Helper.UpdateList<UserTujian> (dt, "usertujian", GlobalData.userTujianList);
		
		Helper.UpdateList<UserGift> (dt, "usergift", GlobalData.userGiftList);
		Helper.UpdateList<UserMission> (dt, "usermission", GlobalData.userMissionList);
		
		// The announcement list must be filled here, before mGame_Announcement.Initialize further
		// down sorts and lays it out.
		Helper.UpdateList<Announcement> (dt, "announcement", GlobalData.AnnouncementList);

		Helper.UpdateList<BuyNum> (dt, "userbuynum", GlobalData.BuyNumList);

		if (dt.ContainsKey ("faction")) {
			ISFSObject factionObj = dt.GetSFSObject ("faction");
			GlobalData.myUserFaction = new UserFaction (factionObj);
			
			ISFSArray tlist = dt.GetSFSArray ("tlist");
			int count = tlist.Size ();
			// The totem list is cleared only when the new tlist has entries, so an empty tlist
			// keeps the totems already held; tlist is read only when faction is present.
			if (count > 0) {
				GlobalData.userFactionTotemList.Clear ();
			}
			for (int i = 0; i < count; i++) {
				ISFSObject userFactionTotemObj = tlist.GetSFSObject (i);
				
				UserFactionTotem userFactionTotem = new UserFactionTotem (userFactionTotemObj);
				GlobalData.userFactionTotemList.Add (userFactionTotem);
			}
		} else {
			// Without a faction the reference is nulled while the totem list is left untouched.
			GlobalData.myUserFaction = null;
		}
		

		//chatOnTime
		if (dt.ContainsKey ("intervaltime")) {
			ChatMain.Instance.intervaltime = dt.GetInt ("intervaltime");
		}
		
		if (dt.ContainsKey ("sendProtectTime")) {
			NetworkManager.Instance.sendProtectTime = dt.GetFloat ("sendProtectTime");
		}
		
		List<Chat> list = new List<Chat>();
		Helper.UpdateList<Chat> (dt, "msglist", list);
		Debug.Log ("msglist:" + list);
		NetworkManager.InputChatData (list);
		
		// Unlike chat_index and system_index, index is read without a ContainsKey check.
		ChatMain.Instance.ServerIndex = dt.GetInt ("index");
		
		if(dt.ContainsKey("chat_index")){
			ChatFactionMain.Instance.ServerIndex = dt.GetInt ("chat_index");
		}
		if(dt.ContainsKey("system_index")){
			SystemFactionMain.Instance.ServerIndex = dt.GetInt ("system_index");
		}
		Debug.Log ("ServerIndex:"+ChatMain.Instance.ServerIndex+",chat_index:"+ChatFactionMain.Instance.ServerIndex+",system_index:"+SystemFactionMain.Instance.ServerIndex);
		
		Helper.InitShopList (dt);
		//显示公告，推荐伙伴等
		// The notice table's messages go to the bottom bar's ticker, in the table's order.
		foreach (Notice notice in GlobalData.noticeList.Values.Cast<Notice> ().OrderBy (n => n.id)) {
			GlobalData.noticeMsgList.Add (Helper.GetLocalizationValue (notice.msg_key));
		}
		MainPageUI mMainPage = (MainPageUI)BaseUI.OpenFunctionPage (Tags.mainPage);
		mMainPage.Initialize (true);
		// Runs after the announcement list was filled above, so the freshly loaded entries are the
		// ones laid out.
		mMainPage.mGame_Announcement.Initialize ();
		//新手引导
		NewGuideMain.Instance.ControlEvents ();
		// After the new-player guide has ended the announcement panel is switched on; otherwise
		// its active state is left as the page has it.
		if (NewGuideMain.Instance.IsGuideEnd) {
			BaseUI ui = BaseUI.OpenFunctionPage (Tags.mainPage);
			if(ui != null){
				MainPageUI main_ui = (MainPageUI)ui;
				main_ui.mGame_Announcement.gameObject.SetActive (true);
			}
		}
		//清空资源
			
		DestroyObject (mOnLoGin.gameObject);
		// The login object and its texture are released only once the main page is open, and only
		// then does startUpdate enable Update's timers.
		mOnLoGin = null;
		Resources.UnloadAsset (mTexture);
		startUpdate = true;

		CrashlLog.s_bInit = true;


		// Role data goes to the SDK proxy when SystemConfig.IsSdk is set, otherwise, when a
		// channel entry exists, to the third-party SDK as a hand-built JSON object of five string
		// fields.
		if(SystemConfig.IsSdk)
		{
			XMGameProxy.Instance.SetRoleData(GlobalData.userInfo.id + string.Empty,GlobalData.userInfo.user_name+string.Empty,GlobalData.userInfo.level+string.Empty,GlobalData.curServer.id+string.Empty,GlobalData.curServer.name + string.Empty);
		}
		else if(ChannelIDPool.Instance.GetCurInfo() != null)
		{
			string  _jsonStr =  "{\"id\":\""+ GlobalData.userInfo.id 
				+ "\",\"user_name\":\"" + GlobalData.userInfo.user_name 
					+ "\",\"level\":\"" + GlobalData.userInfo.level 
					+ "\",\"serverId\":\"" + GlobalData.curServer.id 
					+ "\",\"serverName\":\"" + GlobalData.curServer.name + "\"}";

			ThirdSDK.Instance.SubmitExtendData(_jsonStr);
		}	
	}
	
	//更新userinfo
	private void UpdateUserInfo(ISFSObject dt){
		ISFSObject userObj = dt.GetSFSObject ("userinfo");
		GlobalData.userInfo = new UserInfo (userObj);
	}
	
	//更新好友数量
	private void UpdateFriendsCount(ISFSObject dt){
		int count = dt.GetInt ("friendsCount");
		GlobalData.friendsCount = count;
	}
	
	//更新哈希表
	private void UpdateHashTable<T>(ISFSObject dt, string key, Hashtable hashTable, int keyType) where T : BaseEntity, new(){
		// The object under key is turned into an array; each entry becomes a T through
		// ISFSObjectToBean and is stored under a key chosen by keyType.
		ISFSObject dbObj = dt.GetSFSObject (key);
		ISFSArray dbArr = GlobalData.SFSObjToArr (dbObj);
		
		hashTable.Clear();
		for (int i = 0; i < dbArr.Size(); i++) {
			ISFSObject item =dbArr.GetSFSObject(i);
			T bean = new T();
			bean.ISFSObjectToBean(item);
			string _key = string.Empty;
			if (keyType == 1) {
			    _key = item.GetInt ("id").ToString();
			}
			else if (keyType == 2) {
				// Types 2 to 5 join two integer fields with an underscore, e.g. type 3 and level 5
				// give "3_5"; type 1 uses the id alone.
				_key = item.GetInt ("type") + "_" + item.GetInt ("level");
			}
			else if(keyType == 3){
				_key = item.GetInt ("pve_section_id") + "_" + item.GetInt ("pve_item_id");
			}
			else if(keyType == 4){
				_key = item.GetInt ("grade") + "_" + item.GetInt ("level");
			}
			else if(keyType == 5){
				_key = item.GetInt ("star_level") + "_" + item.GetInt ("level");
			}
			// Hashtable.Add throws if two entries produce the same key.
			hashTable.Add(_key,bean);
		}
	}

	private void SendBaiduPushMsg(string str){
		if (str != null) {
			// Expects five '^'-separated fields: app id, user id, channel id, a numeric code and a
			// request id; fewer than five sends nothing, and extra fields are ignored.
			string[] tmp = str.Split ('^');
			if (tmp.Length >= 5) {
				string appid = tmp[0];
				string user_id = tmp[1];
				string channel_id = tmp[2];
				// int.Parse throws if the fourth field is not an integer, and the request is then
				// not sent.
				int msg_type = int.Parse(tmp[3]);
				string request_id = tmp[4];
				ISFSObject dt = SFSObject.NewInstance ();

				dt.PutUtfString("appid",appid);
				dt.PutUtfString("userid",user_id);
				dt.PutUtfString("channelid",channel_id);
				// The numeric field goes to the server under the name returncode.
				dt.PutInt("returncode",msg_type);
				dt.PutUtfString("requestid",request_id);

				// Sent without a callback, so no reply is handled here.
				NetworkManager.Instance.SendRequest (dt, Comands.apns, false, null);
			}
		}
	}
}
