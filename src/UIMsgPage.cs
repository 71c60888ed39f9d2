/*
 * Shows the user's messages in three tabs (battle log, friend requests, system messages) and a
 * spoils detail panel for claiming battle rewards. Enabling the page calls Initialize, which asks
 * the server for messages. The reply fills GlobalData.userMsgList and opens the battle log tab,
 * and each tab fills a list of reused item objects through Helper.GetNewItem. Item buttons send
 * put-into-bag or friend-answer requests. The put-into-bag replies merge the returned heroes, bag
 * items, equipment and currency into GlobalData and rebuild the affected list. cur_um holds the
 * message the spoils panel acts on, so OnOpenSpoilsPageAction must set it before
 * OnPutIntoBagAction runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class UIMsgPage : BaseUI
{
	/// <summary>
	/// Tracks which tab is showing. None means no tab is chosen, so the next tab click always
	/// rebuilds its list.
	/// </summary>
	public enum MsgTab : byte
	{
		None,
		BattleLog,
		Friend,
		System
	}
	
	/// <summary>
	/// OnSelectTabAction shows one of the first three pages at a time. spoilsPage is a separate
	/// panel opened over the battle log.
	/// </summary>
	public GameObject battleLogPage;
	public GameObject friendPage;
	public GameObject systemPage;
	public GameObject spoilsPage;

	/// <summary>
	/// Each prefab/parent pair goes to Helper.GetNewItem together with the matching pool list
	/// below.
	/// </summary>
	public GameObject battleLogItemPrefab;
	public Transform battleLogItemParent;
	
	public GameObject friendLogItemPrefab;
	public Transform friendLogItemParent;
	
	public GameObject systemLogItemPrefab;
	public Transform systemLogItemParent;
	
	public Transform target;
	/// <summary>
	/// Hero slots of the spoils panel, filled from hero_1 to hero_4 in that order, so at least four
	/// entries are required.
	/// </summary>
	public Transform[] spoilHeros;
	
	/// <summary>
	/// Filter toggles. When on, the battle log lists only unclaimed wins and the system page lists
	/// only unclaimed claimable messages.
	/// </summary>
	public UIToggle BattleLogCb;
	public UIToggle SystemCb;
	
	/// <summary>
	/// Compared against the clicked tab so that clicking the current tab again skips the rebuild.
	/// OnDisable resets it so the tab is rebuilt after the page reopens.
	/// </summary>
	private MsgTab curTab = MsgTab.None;
	/// <summary>
	/// Message that a pending claim or friend answer applies to.
	/// </summary>
	private UserMsg cur_um;
	/// <summary>
	/// Item transforms kept across rebuilds and handed to Helper.GetNewItem so that rows are
	/// reused.
	/// </summary>
	private List<Transform> battleLogItemList = new List<Transform>();
	private List<Transform> friendLogItemList = new List<Transform>();
	private List<Transform> systemLogItemList = new List<Transform>();

	/// <summary>
	/// The buttons array from BaseUI needs at least eight entries: 0 to 2 are the tabs, 3 is
	/// return, 4 and 5 are claim and close on the spoils panel, and 6 and 7 claim all battle or all
	/// system messages.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		Initialize();
		
		// Handlers are assigned with = rather than added, so enabling the page again replaces them
		// instead of stacking duplicates.
		UIEventListener.Get(buttons[0]).onClick = OnSelectTabAction;
		UIEventListener.Get(buttons[1]).onClick = OnSelectTabAction;
		UIEventListener.Get(buttons[2]).onClick = OnSelectTabAction;
		UIEventListener.Get(buttons[3]).onClick = OnReturnAction;
		
		UIEventListener.Get(buttons[4]).onClick = OnPutIntoBagAction;
		UIEventListener.Get(buttons[5]).onClick = OnReturnToMsgPageAction;
		
		UIEventListener.Get(buttons[6]).onClick = OnAllBattlePutIntoBagAction;
		UIEventListener.Get(buttons[7]).onClick = OnAllSystemPutIntoBagAction;
		
		UIEventListener.Get(BattleLogCb.gameObject).onClick = OnBattleLogAction;
		UIEventListener.Get(SystemCb.gameObject).onClick = OnSystemAction;
	
	}
	
	/// <summary>
	/// Only the battle log rows are hidden here. Friend and system rows stay active until their
	/// page is rebuilt.
	/// </summary>
	protected override void OnDisable() 
	{		
		base.OnDisable();
		
		curTab = MsgTab.None;
		
		foreach (Transform msgTrans in battleLogItemParent)
		{
			msgTrans.gameObject.SetActive(false);
		}
	}
	
	public override void Initialize ()
	{
		base.Initialize ();
		
		// getusermsg is sent with an empty object; the reply goes to HandlegGetUserMsg.
		ISFSObject dataObj = SFSObject.NewInstance();
		NetworkManager.Instance.SendRequest(dataObj, Comands.getusermsg, true, HandlegGetUserMsg);

	}
	
	/// <summary>
	/// Acts only when sync_error is 0; any other code is just logged.
	/// </summary>
	private void HandlegGetUserMsg(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		
		Debug.Log("sync_error!!!!!!" + sync_error);
		
		
		//返回正常 才执行下面操作
		if(sync_error == 0) {
			
			Helper.UpdateList<UserMsg>(dt,"usermsg",GlobalData.userMsgList);
			
            // Simulates a click on the first tab. Because OnDisable reset curTab to None, the
            // first reply after enabling always builds the battle log.
            OnSelectTabAction(buttons[0]);
		}
	}

	
	
	//战斗日志
	private void InitializeBattleLogPage()
	{
		// Every row is hidden first and matching messages reactivate theirs, so rows of messages
		// that no longer match stay hidden.
		foreach (Transform msgTrans in battleLogItemParent)
		{
			msgTrans.gameObject.SetActive(false);
		}
		
		// i counts the rows shown, and each row sits 300 units below the previous one: row 0 at y
		// 0, row 2 at y -600.
		int i = 0;
		foreach (UserMsg um in GlobalData.userMsgList)
		{
			// With the filter on, only type 0 messages that are not yet bagged and have
			// battle_result 0 are shown. With it off, every type 0 message is shown.
			if(BattleLogCb.value) {
				
				if (um.type == 0 && um.is_put_bag == 0 && um.battle_result == 0)
				{
					// The message id string is passed as the item's name. OnOpenSpoilsPageAction
					// later parses it back from the row to find the message.
					Transform msgTrans = Helper.GetNewItem(battleLogItemList, battleLogItemPrefab, battleLogItemParent, target,um.id.ToString());
					
					// StartCoroutine runs the body up to its first yield at once, and
					// UpdateBattleLogItem yields only at its end, so the row is filled before its
					// position is set.
					StartCoroutine(UpdateBattleLogItem(msgTrans, um));
					msgTrans.transform.localPosition = new Vector3(0, -300 * i, 0);
					
					i++;
				}
				
			} else {
				
				if (um.type == 0)
				{
					Transform msgTrans = Helper.GetNewItem(battleLogItemList, battleLogItemPrefab, battleLogItemParent, target,um.id.ToString());
					StartCoroutine(UpdateBattleLogItem(msgTrans, um));
					msgTrans.transform.localPosition = new Vector3(0, -300 * i, 0);
					
					i++;
				}
				
			}
		}
	}

	/// <summary>
	/// Fills one battle row: opponent title, result icon, message text, up to three reward slots,
	/// and the claim button.
	/// </summary>
	private IEnumerator UpdateBattleLogItem(Transform msgTrans, UserMsg um)
	{
		
		msgTrans.gameObject.SetActive(true);
		
		Transform titleTrans = msgTrans.Find("title");
		
		UILabel name_lbl = titleTrans.Find("name").GetComponent<UILabel>();
		name_lbl.text = um.opp_user_name;
		UILabel lv_lbl = titleTrans.Find("lv").GetComponent<UILabel>();
		lv_lbl.text = "Lv:" + um.opp_user_level;
		UILabel attack_top_lbl = titleTrans.Find("ranking_2").GetComponent<UILabel>();
		attack_top_lbl.text = um.opp_user_attack_top.ToString();
		UILabel totalAP_lbl = msgTrans.Find("ap/number").GetComponent<UILabel>();
		totalAP_lbl.text = um.opp_user_attack.ToString();
		
		// Sign for the reward numbers. Result 0 shows them positive and results 1 and 2 negative.
		// Any other result leaves factor at 0, so every reward shows 0.
		int factor = 0;
		
		UISprite battle_result_sprite = msgTrans.Find("icon").GetComponent<UISprite>();
		if (um.battle_result == 0) {
			battle_result_sprite.spriteName = "messgae_1";
			factor = 1;
		} else if (um.battle_result == 1) {
			battle_result_sprite.spriteName = "message_2";
			factor = -1;
		} else if (um.battle_result == 2) {
			battle_result_sprite.spriteName = "message_3";
			factor = -1;
		}
		// Resizes the widget to whichever icon sprite was chosen.
		battle_result_sprite.MakePixelPerfect();
		
		UILabel msg_lbl = msgTrans.Find("label").GetComponent<UILabel>();
		string msg = Helper.GetLocalizationValue(um.msg_key);
        // For uimsg_4 where parm_2 is greater than parm_3, a fixed Chinese sentence naming parm_1
        // replaces the localized template. Short-circuit evaluation means the int.Parse calls run
        // only for uimsg_4.
        if (um.msg_key.Equals("uimsg_4") && int.Parse(um.parm_2)>int.Parse(um.parm_3))
        {
            msg = um.parm_1 + " 在攻城拔寨中成功挑战我们，我方损失大量战功。";
        }
        else
        {
            // Replaces the {0} to {2} placeholders with parm_1 to parm_3. Placeholders the
            // template lacks are simply skipped.
            if (msg.Contains("{0}")) {
                msg = msg.Replace("{0}", um.parm_1);
            }
            if (msg.Contains("{1}")) {
                msg = msg.Replace("{1}", um.parm_2);
            }
            if (msg.Contains("{2}")) {
                msg = msg.Replace("{2}", um.parm_3);
            }
        }
        msg_lbl.text = msg;
		
		//奖励
		int count = 0;
		
		// Zero means no slot has been placed yet. Silver, card and box use it to decide between
		// the first bottom position and a later one.
		Vector3 lastPos = Vector3.zero;
		
		Transform fragTrans = msgTrans.Find("chips");
		Transform exploitsTrans = msgTrans.Find("exploits");
		Transform silverTrans = msgTrans.Find("silver");
		Transform cardTrans = msgTrans.Find("card");
		Transform boxTrans = msgTrans.Find("box");
		
		// All five slots are hidden first because a reused row may still show the previous
		// message's rewards.
		fragTrans.gameObject.SetActive(false);
		exploitsTrans.gameObject.SetActive(false);
		silverTrans.gameObject.SetActive(false);
		cardTrans.gameObject.SetActive(false);
		boxTrans.gameObject.SetActive(false);
		
		//碎片
		if (count < 3 && um.is_captured >= 1) 
		{
			count ++;
			fragTrans.gameObject.SetActive(true);
			fragTrans.localPosition = new Vector3(-64.8f,10,0 );
			lastPos = fragTrans.localPosition;
			// The last three characters of frag_name are read as "type-index". For example, "1-4"
			// gives building_type 1 and frag_index 4. Any other shape makes int.Parse throw.
			string str = um.frag_name.Substring(um.frag_name.Length-3);
			string[] strArr=str.Split(new char[]{'-'});
			int building_type=int.Parse(strArr[0]);
			int frag_index=int.Parse(strArr[1]);
			UISprite buildingName=fragTrans.Find("word_chinese_1").GetComponent<UISprite>();
			UISprite fragName=fragTrans.Find("word_chinese_2").GetComponent<UISprite>();
			UILabel fragNum=fragTrans.Find("number").GetComponent<UILabel>();
			// Only types 1 to 5 and indexes 1 to 4 set a sprite. Other values leave whatever
			// sprite the reused row had.
			if(building_type == 1)
			{
				buildingName.spriteName="chip_qinglong_1";
			}
			else if(building_type == 2)
			{
				buildingName.spriteName="chip_baihu_1";
			}
			else if(building_type == 3)
			{
				buildingName.spriteName="chip_zhuque_1";
			}
			else if(building_type == 4)
			{
				buildingName.spriteName="chip_xuanwu_1";	
			}
			else if(building_type == 5)
			{
				buildingName.spriteName="chip_juyi_1";
			}
			
			if(frag_index == 1)
			{
				fragName.spriteName="word_kuen_small_chinese";
			}
			else if(frag_index == 2)
			{
				fragName.spriteName="word_zhen_small_chinese";
			}
			else if(frag_index == 3)
			{
				fragName.spriteName="word_gen_small_chinese";
			}
			else if(frag_index == 4)
			{
				fragName.spriteName="word_xun_small_chinese";
			}
			
			fragNum.text = (factor*um.is_captured).ToString();
		}
		
		//军需
		if (count < 3 && um.exploits_num > 0) 
		{
			count ++;
			exploitsTrans.gameObject.SetActive(true);
			// Exploits always take the first bottom position, x -390.
			exploitsTrans.localPosition = new Vector3(-390,-206,0 );
			lastPos = exploitsTrans.localPosition;
			UILabel exploits_lbl = exploitsTrans.Find("number").GetComponent<UILabel>();
			exploits_lbl.text = (factor * um.exploits_num).ToString();
		}
		
		//银币
		if (count < 3 && um.silver_num > 0) 
		{
			count ++;
			silverTrans.gameObject.SetActive(true);
			// If a slot was already placed, count picks the position: 2 gives x -242 and 3 gives x
			// -101. Otherwise the first position, x -390, is used. Example: exploits plus silver
			// puts silver at -242. Chips plus exploits plus silver puts silver at -101.
			if (lastPos != Vector3.zero)
			{
				if (count == 2) {
					silverTrans.localPosition = new Vector3(-242,-206,0 );
				} else if (count == 3) {
					silverTrans.localPosition = new Vector3(-101,-206,0 );
				}
			}
			else
			{
				silverTrans.localPosition = new Vector3(-390,-206,0 );
			}
			lastPos = silverTrans.localPosition;
			UILabel silver_lbl = silverTrans.Find("number").GetComponent<UILabel>();
			silver_lbl.text = (factor * um.silver_num).ToString();
		}
		//卡牌
		if (count < 3 && um.hero_num > 0) 
		{
			count ++;
			cardTrans.gameObject.SetActive(true);
			// Same placement rule as silver.
			if (lastPos != Vector3.zero)
			{
				if (count == 2) {
					cardTrans.localPosition = new Vector3(-242,-206,0 );
				} else if (count == 3) {
					cardTrans.localPosition = new Vector3(-101,-206,0 );
				}
			}
			else
			{
				cardTrans.localPosition = new Vector3(-390,-206,0 );
			}
			lastPos = cardTrans.localPosition;
			UILabel silver_lbl = cardTrans.Find("number").GetComponent<UILabel>();
			silver_lbl.text = (factor * um.hero_num).ToString();
			
			
		}
		//宝箱
		if (count < 3 && um.box_num > 0) 
		{
			count ++;
			boxTrans.gameObject.SetActive(true);
			// Same placement rule as silver.
			if (lastPos != Vector3.zero)
			{
				if (count == 2) {
					boxTrans.localPosition = new Vector3(-242,-206,0 );
				} else if (count == 3) {
					boxTrans.localPosition = new Vector3(-101,-206,0 );
				}
			}
			else
			{
				boxTrans.localPosition = new Vector3(-390,-206,0 );
			}
			lastPos = boxTrans.localPosition;
			UILabel silver_lbl = boxTrans.Find("number").GetComponent<UILabel>();
			silver_lbl.text = (factor * um.box_num).ToString();
		}
		
		
		//领取按钮
		GameObject get_btn = msgTrans.Find("succeed/Button").gameObject;
		// Only wins get the claim button. Its label reads mission_page_12 once the message is
		// bagged and "get" before that. Both states open the spoils panel.
		if (um.battle_result == 0)
		{
			get_btn.SetActive(true);
			
			if (um.is_put_bag == 1)
			{
				// UILocalize is disabled so that it does not overwrite the text set on the next
				// line.
				msgTrans.Find("succeed/Button/Label").GetComponent<UILocalize>().enabled = false;
				msgTrans.Find("succeed/Button/Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("mission_page_12");
				Debug.Log("mission_page_12="+Helper.GetLocalizationValue("mission_page_12"));
			}
			else
			{
				msgTrans.Find("succeed/Button/Label").GetComponent<UILocalize>().enabled = false;
				msgTrans.Find("succeed/Button/Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("get");
				Debug.Log("get="+Helper.GetLocalizationValue("get"));
			}
			UIEventListener.Get(get_btn).onClick = OnOpenSpoilsPageAction;
		}
		else
		{
			get_btn.SetActive(false);
		}
		// The single yield comes after all the work, so the whole row is filled in the coroutine's
		// first step.
		yield return null;
	}

	/// <summary>
	/// Fills the spoils panel with the raw silver, exploit and box counts, without the sign factor
	/// used on the row. Hero ids are looked up in csvTable, and `as` yields null for an entry that
	/// is not CsvData.
	/// </summary>
	private void InitializeSpoilsPage(UserMsg um)
	{
		Transform bTrans = spoilsPage.transform.Find("box");
		
		UILabel silver_lbl = bTrans.Find("silver/Label").GetComponent<UILabel>();
		silver_lbl.text = um.silver_num.ToString();
		
		UILabel exploits_lbl = bTrans.Find("zhangong/Label").GetComponent<UILabel>();
		exploits_lbl.text = um.exploits_num.ToString();
		
		UILabel box_lbl = bTrans.Find("box/Label").GetComponent<UILabel>();
		box_lbl.text = um.box_num.ToString();
		CsvData cHero = GlobalData.csvTable[um.hero_1.ToString()] as CsvData;
		CsvData mHero = GlobalData.csvTable[um.hero_2.ToString()] as CsvData;
		CsvData mcHero = GlobalData.csvTable[um.hero_3.ToString()] as CsvData;
		CsvData wjHero = GlobalData.csvTable[um.hero_4.ToString()] as CsvData;
		UpdateSpoilHero(spoilHeros[0], cHero);
		UpdateSpoilHero(spoilHeros[1], mHero);
		UpdateSpoilHero(spoilHeros[2], mcHero);
		UpdateSpoilHero(spoilHeros[3], wjHero);
		
		
		// For a bagged message the claim button is hidden and the close button is centred at x 1.
		// Otherwise both are shown, with close at x 105.
		if (um.is_put_bag == 1)
		{
			buttons[4].gameObject.SetActive(false);
			buttons[5].transform.localPosition = new Vector3(1, -192, 0);
		} 
		else 
		{
			buttons[4].gameObject.SetActive(true);
			buttons[5].transform.localPosition = new Vector3(105, -192, 0);		
		}
	}

	/// <summary>
	/// A null entry hides its hero slot. Otherwise UpdateHeroItems draws it.
	/// </summary>
	private void UpdateSpoilHero(Transform heroTrans, CsvData csv)
	{
		if (csv != null) 
		{
			UpdateHeroItems(heroTrans, csv);
		} 
		else 
		{
			heroTrans.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The sender is the "succeed/Button" child, so parent.parent is the row, whose name is the
	/// message id. The message found here is stored in cur_um for OnPutIntoBagAction.
	/// </summary>
	private void OnOpenSpoilsPageAction(GameObject sender)
	{
		cur_um = Helper.GetUserMsgById(int.Parse(sender.transform.parent.parent.name));
		if (cur_um.battle_result == 0)
		{
			spoilsPage.SetActive(true);
			InitializeSpoilsPage(cur_um);
		}
	}


	/// <summary>
	/// Relies on cur_um from OnOpenSpoilsPageAction. The panel closes and the message is marked
	/// bagged locally before the server replies; HandlePutIntoBag then rebuilds the list.
	/// </summary>
	private void OnPutIntoBagAction(GameObject sender)
	{
		if(!Helper.isfull())
		{
			OnReturnToMsgPageAction(null);
			
			cur_um.is_put_bag = 1;
			
			ISFSObject dataObj = SFSObject.NewInstance();				
			dataObj.PutInt("um_id", cur_um.id);				
			NetworkManager.Instance.SendRequest(dataObj, Comands.putintobag, true, HandlePutIntoBag);
		}
	}
	
	/// <summary>
	/// "type" 0 claims battle messages and 2 claims system messages. HandleAllPutIntoBag reads type
	/// back from the reply to choose which list to rebuild.
	/// </summary>
	private void OnAllBattlePutIntoBagAction(GameObject sender)
	{
		if(!Helper.isfull())
		{
			ISFSObject dataObj = SFSObject.NewInstance();
			dataObj.PutInt("type", 0);				
			NetworkManager.Instance.SendRequest(dataObj, Comands.processing, true, HandleAllPutIntoBag);
		}
	}
	private void OnAllSystemPutIntoBagAction(GameObject sender)
	{
		if(!Helper.isfull())
		{
			ISFSObject dataObj = SFSObject.NewInstance();			
			dataObj.PutInt("type", 2);				
			NetworkManager.Instance.SendRequest(dataObj, Comands.processing, true, HandleAllPutIntoBag);
		}
	}
	
	
	
	/// <summary>
	/// Merges a bulk claim reply. Heroes and equipment are appended, one bag object is inserted or
	/// updated, currency totals are overwritten, and the listed message ids are marked bagged.
	/// </summary>
	private void HandleAllPutIntoBag(ISFSObject dt)
	{
		//英雄
		if (dt.ContainsKey("addheros"))
		{
			ISFSArray heroList = dt.GetSFSArray("addheros");
			for (int i = 0; i < heroList.Size(); i ++)
			{
				ISFSObject heroObj = heroList.GetSFSObject(i);
				UserHero userHero = new UserHero(heroObj);
				GlobalData.UserHeroList.Add(userHero);
			}
		}
		//道具
		if (dt.ContainsKey("additems"))
		{
			ISFSObject bagObj = dt.GetSFSObject("additems");
			UserBag userBag = new UserBag(bagObj);
			// An existing bag entry with the same id is updated in place through CopyFrom.
			// Otherwise the new entry is added.
			UserBag temp = Helper.GetUserBagById(userBag.id);
			if(temp!=null)
			{
				temp.CopyFrom(userBag);
			}
			else
			{
				GlobalData.userBagList.Add(userBag);
			}
		}
		//装备
		if (dt.ContainsKey("addequips"))
		{
			ISFSArray list = dt.GetSFSArray("addequips");
			for (int i = 0; i < list.Size(); i ++)
			{
				ISFSObject obj = list.GetSFSObject(i);
				UserEquipment userEquip = new UserEquipment(obj);
				GlobalData.userEquipmentList.Add(userEquip);
			}
		}
		
		// The server sends absolute totals, which replace the local values rather than adding to
		// them.
		GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
		GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
		GlobalData.userInfo.exploits = dt.GetInt("exploits");
		if (dt.ContainsKey("putintobags")) 
		{
			ISFSArray list = dt.GetSFSArray("putintobags");
			for (int i = 0; i < list.Size(); i ++)
			{
				int id = list.GetInt(i);
				// The first message with a matching id is marked, and the loop breaks. Ids with no
				// local message are ignored.
				foreach (UserMsg um in GlobalData.userMsgList)
				{
					if (um.id == id)
					{
						um.is_put_bag = 1;
						break;
					}
				}
			}
		}	
		UIToast.Create(Helper.GetLocalizationValue("message_attack_6"));
		
		// A type other than 0 or 2 rebuilds no list.
		int type = dt.GetInt("type");
		if (type == 0)
		{
			this.InitializeBattleLogPage();
		}
		else if (type == 2)
		{
			this.InitializeSystemPage();
		}
		// Calls BaseUI's Initialize, not this class's override, so no new getusermsg request is
		// sent.
		base.Initialize();
	}
	
	//收起军报
	private void HandlePutIntoBag(ISFSObject dt)
	{
		
		//道具
		if (dt.ContainsKey("additems"))
		{
			// Here additems is an array, and each entry is inserted or updated by id with the same
			// rule as the bulk reply.
			ISFSArray bagList = dt.GetSFSArray("additems");
			for (int i = 0; i < bagList.Size(); i ++)
			{
				ISFSObject bagObj = bagList.GetSFSObject(i);
				UserBag userBag = new UserBag(bagObj);
				
				UserBag temp = null;
				foreach(UserBag userBag2 in GlobalData.userBagList)
				{
					if(userBag2.id == userBag.id)
					{
						temp=userBag2;
						userBag2.CopyFrom(userBag);
						break;
					}
				}
				
				if(temp==null)
				{
					GlobalData.userBagList.Add(userBag);
				}
			}
		}
		//英雄
		if (dt.ContainsKey("heros"))
		{
			// This reply sends new heroes under "heros", not "addheros".
			ISFSArray heroList = dt.GetSFSArray("heros");
			for (int i = 0; i < heroList.Size(); i ++)
			{
				ISFSObject heroObj = heroList.GetSFSObject(i);
				UserHero userHero = new UserHero(heroObj);
				
				GlobalData.UserHeroList.Add(userHero);
			}
		}
		
		GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
		GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
		GlobalData.userInfo.exploits = dt.GetInt("exploits");
		
		// Rebuilds the list so that the battle filter can hide the newly bagged message.
		this.InitializeBattleLogPage();
		base.Initialize();
	}

	//关闭战报详情
	private void OnReturnToMsgPageAction(GameObject sender)
	{
		spoilsPage.SetActive(false);					
	}

	/// <summary>
	/// Rebuilds the battle list with the toggle's new value, even when another tab is showing.
	/// </summary>
	private void OnBattleLogAction(GameObject sender)
	{
		InitializeBattleLogPage();
	}
	
	private void OnSystemAction(GameObject sender)
	{
		InitializeSystemPage();
	}
	
	
	/// <summary>
	/// Each tab button has big and small background and word sprites. The selected tab shows its
	/// big pair and the other tabs their small pairs. New-message dots are refreshed from the
	/// userInfo flags on every call, and then the clicked tab's dot and flag are cleared.
	/// </summary>
	private void OnSelectTabAction(GameObject sender)
	{	

		GameObject btn1BgSelectLarge = buttons[0].transform.Find("Background_big").gameObject;
		GameObject btn1Label1SelectLarge = buttons[0].transform.Find("Sprite _word_big").gameObject;
		GameObject btn1BgLarge = buttons[0].transform.Find("Background_small").gameObject;
		GameObject btn1Label1Large = buttons[0].transform.Find("Sprite _word_small").gameObject;
		
		GameObject btn2BgSelectLarge = buttons[1].transform.Find("Background_big").gameObject;
		GameObject btn2Label1SelectLarge = buttons[1].transform.Find("Sprite _word_big").gameObject;
		GameObject btn2BgLarge = buttons[1].transform.Find("Background_small").gameObject;
		GameObject btn2Label1Large = buttons[1].transform.Find("Sprite _word_small").gameObject;
		
		GameObject btn3BgSelectLarge = buttons[2].transform.Find("Background_big").gameObject;
		GameObject btn3Label1SelectLarge = buttons[2].transform.Find("Sprite _word_big").gameObject;
		GameObject btn3BgLarge = buttons[2].transform.Find("Background_small").gameObject;
		GameObject btn3Label1Large = buttons[2].transform.Find("Sprite _word_small").gameObject;
		
    	// The "Sprite" child of each tab is its new-message dot.
    	Transform newmsg_1 = buttons[0].transform.Find("Sprite");
		Transform newmsg_2 = buttons[1].transform.Find("Sprite");
		Transform newmsg_3 = buttons[2].transform.Find("Sprite");
    	if (GlobalData.userInfo.has_new_msg == 1)
    	{	
			newmsg_1.gameObject.SetActive(true);
    	}
		else 
		{
			newmsg_1.gameObject.SetActive(false);
    	}
		
		if (GlobalData.userInfo.has_new_msg_2 == 1)
    	{		
			newmsg_2.gameObject.SetActive(true);
    	}
		else 
		{
			newmsg_2.gameObject.SetActive(false);
    	}
        
		
		if (GlobalData.userInfo.has_new_msg_3 == 1)
    	{		
			newmsg_3.gameObject.SetActive(true);
    	}
		else 
		{
			newmsg_3.gameObject.SetActive(false);
    	}
		
		// The sender is compared by reference. Clicking the current tab clears its flag but skips
		// the rebuild.
		if (sender == buttons[0])	//第一个按钮
		{
			newmsg_1.gameObject.SetActive(false);
			GlobalData.userInfo.has_new_msg = 0;
			
			if (curTab != MsgTab.BattleLog)
			{
				curTab = MsgTab.BattleLog;
				
				btn1BgSelectLarge.SetActive(true);
				btn1Label1SelectLarge.SetActive(true);
				btn1BgLarge.SetActive(false);
				btn1Label1Large.SetActive(false);
				
				btn2BgSelectLarge.SetActive(false);
				btn2Label1SelectLarge.SetActive(false);
				btn2BgLarge.SetActive(true);
				btn2Label1Large.SetActive(true);
				
				btn3BgSelectLarge.SetActive(false);
				btn3Label1SelectLarge.SetActive(false);
				btn3BgLarge.SetActive(true);
				btn3Label1Large.SetActive(true);
				
				battleLogPage.SetActive(true);
				friendPage.SetActive(false);
				systemPage.SetActive(false);
				
				InitializeBattleLogPage();
			}
		}
		else if (sender == buttons[1])//第二个按钮
		{
			
			newmsg_2.gameObject.SetActive(false);
			GlobalData.userInfo.has_new_msg_2 = 0;
			
			
			if (curTab != MsgTab.Friend)
			{
				curTab = MsgTab.Friend;
				
				btn1BgSelectLarge.SetActive(false);
				btn1Label1SelectLarge.SetActive(false);
				btn1BgLarge.SetActive(true);
				btn1Label1Large.SetActive(true);
				
				btn2BgSelectLarge.SetActive(true);
				btn2Label1SelectLarge.SetActive(true);
				btn2BgLarge.SetActive(false);
				btn2Label1Large.SetActive(false);
				
				btn3BgSelectLarge.SetActive(false);
				btn3Label1SelectLarge.SetActive(false);
				btn3BgLarge.SetActive(true);
				btn3Label1Large.SetActive(true);
				
				battleLogPage.SetActive(false);
				friendPage.SetActive(true);
				systemPage.SetActive(false);
				
				InitializeFriendPage();
			}
		}
		else if (sender == buttons[2])//第三个按钮
		{
			
			newmsg_3.gameObject.SetActive(false);
			GlobalData.userInfo.has_new_msg_3 = 0;		
			if (curTab != MsgTab.System)
			{
				curTab = MsgTab.System;
				
				btn1BgSelectLarge.SetActive(false);
				btn1Label1SelectLarge.SetActive(false);
				btn1BgLarge.SetActive(true);
				btn1Label1Large.SetActive(true);
				
				btn2BgSelectLarge.SetActive(false);
				btn2Label1SelectLarge.SetActive(false);
				btn2BgLarge.SetActive(true);
				btn2Label1Large.SetActive(true);
				
				btn3BgSelectLarge.SetActive(true);
				btn3Label1SelectLarge.SetActive(true);
				btn3BgLarge.SetActive(false);
				btn3Label1Large.SetActive(false);

				battleLogPage.SetActive(false);
				friendPage.SetActive(false);
				systemPage.SetActive(true);
				
				InitializeSystemPage();
			}
		}
	}

	//系统日志
	private void InitializeSystemPage()
	{
		foreach (Transform msgTrans in systemLogItemParent)
		{
			msgTrans.gameObject.SetActive(false);
		}
		
		int i = 0;
		foreach (UserMsg um in GlobalData.userMsgList)
		{
			if(SystemCb.value) {
				// With the filter on, a message shows if its key is one of these or is_do is 1,
				// and only while it is not bagged. With the filter off, every message of type 2 or
				// 3 shows.
				if (um.msg_key == "uimsg_16" || um.msg_key == "uimsg_17" || um.msg_key == "uimsg_18" || um.msg_key == "uimsg_19" || 
					um.msg_key == "uimsg_27" || um.msg_key == "uimsg_28" || um.msg_key == "uimsg_30" || um.is_do == 1)
				{
					if (um.is_put_bag == 0)
					{
						Transform msgTrans = Helper.GetNewItem(systemLogItemList, systemLogItemPrefab, systemLogItemParent, target,um.id.ToString());
						UpdateSystrmLogItem(msgTrans, um);
						// System rows are spaced 225 units apart.
						msgTrans.transform.localPosition = new Vector3(0, -225 * i, 0);
						
						i++;
					}
				}
				
			} 
			else
			{
				if (um.type == 3 || um.type == 2)
				{
					Transform msgTrans = Helper.GetNewItem(systemLogItemList, systemLogItemPrefab, systemLogItemParent, target,um.id.ToString());
					UpdateSystrmLogItem(msgTrans, um);
					msgTrans.transform.localPosition = new Vector3(0, -225 * i, 0);
					
					i++;
				}	
			}
			
		}
	}
	
	
	/// <summary>
	/// Builds the system row text in one of three ways, then sets the claim button for the bagged
	/// state.
	/// </summary>
	private void UpdateSystrmLogItem(Transform msgTrans, UserMsg um)
	{
		msgTrans.gameObject.SetActive(true);

		UILabel msg_lbl = msgTrans.Find("content/Label").GetComponent<UILabel>();
		string str = Helper.GetLocalizationValue(um.msg_key);
		if (um.msg_key == "uimsg_12" || um.msg_key == "uimsg_13")
		{
			// parm_1 holds "itemId,count". For example, "1001,5" puts item 1001's name followed by
			// " *5" into {0}.
			string [] sArray = um.parm_1.Split(new char[]{','});
			int itemId = int.Parse(sArray[0]);
			int itemNum = int.Parse(sArray[1]);
			Item item = GlobalData.ItemList[itemId.ToString()] as Item;
			
			str = str.Replace("{0}", item.name + " *" + sArray[1]);
			str = str.Replace("{1}", um.parm_2);
			str = str.Replace("{2}", um.parm_3);
		}
		else if(um.msg_key == "uimsg_30")
		{
			// For uimsg_30, parm_1 fills {0} and a reward list is appended after the template. It
			// lists up to five items (id 0 is skipped), then gold and silver.
			str = str.Replace("{0}", um.parm_1);
			string itemStr = string.Empty;
			if(um.item_id_1 != 0)
			{
				itemStr += Helper.GetYclsMsgReward(um.item_id_1,um.item_type_1,um.item_num_1);
			}
			if(um.item_id_2 != 0)
			{
				itemStr += Helper.GetYclsMsgReward(um.item_id_2,um.item_type_2,um.item_num_2);
			}
			if(um.item_id_3 != 0)
			{
				itemStr += Helper.GetYclsMsgReward(um.item_id_3,um.item_type_3,um.item_num_3);
			}
			if(um.item_id_4 != 0)
			{
				itemStr += Helper.GetYclsMsgReward(um.item_id_4,um.item_type_4,um.item_num_4);
			}
			if(um.item_id_5 != 0)
			{
				itemStr += Helper.GetYclsMsgReward(um.item_id_5,um.item_type_5,um.item_num_5);
			}
			if(um.gold_num != 0)
			{
				itemStr += Helper.GetLocalizationValue("Gold")+" "+um.gold_num+",";
			}
			if(um.silver_num != 0)
			{
				itemStr += Helper.GetLocalizationValue("Silver") +" " + um.silver_num+",";
			}
			// Only one trailing comma is removed before the ycls_huode text is appended. Example:
			// gold 50 alone gives "<Gold> 50," which becomes "<Gold> 50" followed by that text.
			if(itemStr.Length>0)
			{
				if(itemStr[itemStr.Length-1]==',')
				{
					itemStr=itemStr.Substring(0,itemStr.Length-1);
				}
				itemStr+=Helper.GetLocalizationValue("ycls_huode");
			}
			
			str+=itemStr;
		}
		else
		{
			if (str.Contains("{0}")) {
				str = str.Replace("{0}", um.parm_1);
			}
			if (str.Contains("{1}")) {
				str = str.Replace("{1}", um.parm_2);
			}
			if (str.Contains("{2}")) {
				str = str.Replace("{2}", um.parm_3);
			}
		}
        msg_lbl.text = str;	
		
		UIButton put_btn = msgTrans.Find("Button_jujue").GetComponent<UIButton>();
		
		
		if (um.is_put_bag == 0)
		{
			
			put_btn.gameObject.SetActive(true);
			
			// The button carries its message in Data, because OnOpenSpoilPageAction reads the
			// message from there.
			put_btn.Data = um;
			UIEventListener.Get(put_btn.gameObject).onClick = OnOpenSpoilPageAction;
			
			ControlFight.mControlFight.SetColor(put_btn.gameObject,true);
			
			put_btn.transform.Find("Label_tianjiahaoyou").GetComponent<UILocalize>().enabled = true;
		}
		else
		{
			put_btn.gameObject.SetActive(true);
			// The handler is cleared because a reused row may still hold one from an unclaimed
			// message.
			UIEventListener.Get(put_btn.gameObject).onClick = null;
			
			// A claimed button stays visible but is recoloured through SetColor with false and
			// relabelled mission_page_12.
			ControlFight.mControlFight.SetColor(put_btn.gameObject,false);
			
			put_btn.transform.Find("Label_tianjiahaoyou").GetComponent<UILocalize>().enabled = false;
			put_btn.transform.Find("Label_tianjiahaoyou").GetComponent<UILabel>().text = Helper.GetLocalizationValue("mission_page_12");
		}	
	}
	
	/// <summary>
	/// Sends putintobag directly and opens no panel. A uimsg_18 message is refused while
	/// Helper.isfull(0) is true. The message is marked bagged locally before the reply arrives.
	/// </summary>
	private void OnOpenSpoilPageAction(GameObject sender)
	{
		UIButton btnTmp = sender.GetComponent<UIButton>();
		UserMsg um = (UserMsg)btnTmp.Data;
		if(Helper.isfull(0) && um.msg_key.Equals("uimsg_18")){
			return;
		}
		cur_um = Helper.GetUserMsgById(um.id);
		cur_um.is_put_bag = 1;
		ISFSObject dataObj = SFSObject.NewInstance();				
		dataObj.PutInt("um_id", um.id);				
		NetworkManager.Instance.SendRequest(dataObj, Comands.putintobag, true, HandlePutIntoBag2);
	}
	
	/// <summary>
	/// Accepts heroes under both "heros" and "addheros", then rebuilds the system list.
	/// </summary>
	private void HandlePutIntoBag2(ISFSObject dt)
	{
		//英雄
		if (dt.ContainsKey("heros"))
		{
			ISFSArray heroList = dt.GetSFSArray("heros");
			for (int i = 0; i < heroList.Size(); i ++)
			{
				ISFSObject heroObj = heroList.GetSFSObject(i);
				UserHero userHero = new UserHero(heroObj);
				
				GlobalData.UserHeroList.Add(userHero);
			}
		}
		//增加英雄
		if (dt.ContainsKey("addheros"))
		{
			ISFSArray heroList = dt.GetSFSArray("addheros");
			for (int i = 0; i < heroList.Size(); i ++)
			{
				ISFSObject heroObj = heroList.GetSFSObject(i);
				UserHero userHero = new UserHero(heroObj);
				
				GlobalData.UserHeroList.Add(userHero);
			}
		}
		//道具
		if (dt.ContainsKey("additems"))
		{
			ISFSArray bagList = dt.GetSFSArray("additems");
			for (int i = 0; i < bagList.Size(); i ++)
			{
				ISFSObject bagObj = bagList.GetSFSObject(i);
				UserBag userBag = new UserBag(bagObj);
				
				UserBag temp = null;
				foreach(UserBag userBag2 in GlobalData.userBagList)
				{
					if(userBag2.id == userBag.id)
					{
						temp=userBag2;
						userBag2.CopyFrom(userBag);
						break;
					}
				}
				
				if(temp==null)
				{
					GlobalData.userBagList.Add(userBag);
				}
			}
		}
		//装备
		if (dt.ContainsKey("addequips"))
		{
			ISFSArray list = dt.GetSFSArray("addequips");
			for (int i = 0; i < list.Size(); i ++)
			{
				ISFSObject obj = list.GetSFSObject(i);
				UserEquipment userEquip = new UserEquipment(obj);
				GlobalData.userEquipmentList.Add(userEquip);
			}
		}
		
		GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
		GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
		GlobalData.userInfo.exploits = dt.GetInt("exploits");
		
		UIToast.Create(Helper.GetLocalizationValue("message_attack_6"));
		this.InitializeSystemPage();
		base.Initialize();
	}
	
	
    //好友
    private void InitializeFriendPage()
    {
		foreach (Transform msgTrans in friendLogItemParent)
		{
			msgTrans.gameObject.SetActive(false);
		}
		
		int i = 0;
        foreach (UserMsg um in GlobalData.userMsgList)        
        {
			if(um.type == 1) {
				
				Transform msgTrans = Helper.GetNewItem(friendLogItemList, friendLogItemPrefab, friendLogItemParent, target,um.id.ToString());
				UpdateFriendLogItem(msgTrans,um);
				msgTrans.transform.localPosition = new Vector3(0,-250 * i,0);
				i++;
			}
        }               
    }

    private void UpdateFriendLogItem(Transform msgTrans, UserMsg um)
    {
		
		msgTrans.gameObject.SetActive(true);
		UILabel name_lbl = msgTrans.Find("name/Label_name1").GetComponent<UILabel>();
		name_lbl.text = um.opp_user_name;
		
		UILabel lv_lbl = msgTrans.Find("name/Label_lv").GetComponent<UILabel>();
		string str = Helper.GetLocalizationValue("lv");
		str = str.Replace("{0}",um.opp_user_level.ToString());
		lv_lbl.text = str;
		
		UILabel attack_top_lbl = msgTrans.Find("name/Label_paiming").GetComponent<UILabel>();
		// UILocalize is disabled so the rank number is not replaced by localized text.
		attack_top_lbl.transform.GetComponent<UILocalize>().enabled = false;
		attack_top_lbl.text = um.opp_user_attack_top.ToString();
		UILabel totalAP_lbl = msgTrans.Find("name/ap/number").GetComponent<UILabel>();
		totalAP_lbl.text = um.opp_user_attack.ToString();
		
		
		
		//隐藏 攻击力
		if(um.opp_user_level == 0)
		{
			msgTrans.Find("name").gameObject.SetActive(false);
		}
		else
		{
			msgTrans.Find("name").gameObject.SetActive(true);
		}
		
        UILabel msg_lbl = msgTrans.Find("content/Label").GetComponent<UILabel>();

		//确认加好友或 拒绝
		string strContent =  Helper.GetLocalizationValue(um.msg_key);
		
		if (strContent.Contains("{0}")) {
			strContent = strContent.Replace("{0}", um.parm_1);
		}
		if (strContent.Contains("{1}")) {
			strContent = strContent.Replace("{1}", um.parm_2);
		}
		if (strContent.Contains("{2}")) {
			strContent = strContent.Replace("{2}", um.parm_3);
		}
		
		msg_lbl.text = strContent;		
        UIButton btn_confirm = msgTrans.Find("buttons/Button_jieshou").GetComponent<UIButton>();
        UIButton btn_reject = msgTrans.Find("buttons/Button_jujue").GetComponent<UIButton>();
        UIButton btn_gotovip = msgTrans.Find("buttons/Button_kaiqhaoyoushanxian").GetComponent<UIButton>();
		UILabel msg = msgTrans.Find("buttons/label").GetComponent<UILabel>();
        //如果是加好友漆器
        if ("uimsg_8".Equals(um.msg_key))
        {
			if (um.is_put_bag == 0)
			{
	            btn_confirm.Data = um;
				UIEventListener.Get(btn_confirm.gameObject).onClick = OnAddFriend;
	            btn_confirm.gameObject.SetActive(true);
				
				
				btn_reject.Data = um;
				UIEventListener.Get(btn_reject.gameObject).onClick = OnNoAddFriend;
				btn_reject.gameObject.SetActive(true);
				msg.gameObject.SetActive(false);
				
				int curVip = GlobalData.userInfo.vip_lv;
				// The VIP row key is the VIP level followed by "_1"; for example, level 3 gives
				// "3_1".
				VipLevel vip_lvl = GlobalData.viplevelList[curVip + "_" + 1] as VipLevel;
				// Uses a strict comparison, so at exactly max_friends_count the accept and reject
				// buttons still show. Above it they are replaced by the VIP button and
				// friend_msg_3 is appended to the text.
				if (GlobalData.friendsCount > vip_lvl.max_friends_count) {
	                msg_lbl.text = strContent + Helper.GetLocalizationValue("friend_msg_3");
	                btn_confirm.gameObject.SetActive(false);
					btn_reject.gameObject.SetActive(false);
	                btn_gotovip.gameObject.SetActive(true);
					UIEventListener.Get(btn_gotovip.gameObject).onClick = OnGoToVipAction;
				}
			}
			else
			{
				btn_confirm.gameObject.SetActive(false);
	            btn_reject.gameObject.SetActive(false);
				msg.text = Helper.GetLocalizationValue("friend_ermsg_13");
				msg.gameObject.SetActive(true);
			}
        }
        else
        {
	        btn_confirm.gameObject.SetActive(false);
	        btn_reject.gameObject.SetActive(false);
	        msg.gameObject.SetActive(false);
        }
    } 

    /// <summary>
    /// parm_2 is parsed as the requester's uid. agree 1 accepts, and the user's own final attack
    /// value is sent along.
    /// </summary>
    void OnAddFriend(GameObject obj)
    {
        UIButton btn = obj.GetComponent<UIButton>();
        UserMsg um = (UserMsg)btn.Data;
        ISFSObject dataObj = new SFSObject();
        dataObj.PutInt("uid", int.Parse(um.parm_2));
        dataObj.PutInt("agree", 1);
        dataObj.PutInt("um_id",um.id);
		dataObj.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(dataObj, Comands.feedbackfriend,true,AddFriendback);
    }

    /// <summary>
    /// Same request as OnAddFriend with agree 0, and its reply goes to the same callback.
    /// </summary>
    void OnNoAddFriend(GameObject obj)
    {
        UIButton btn = obj.GetComponent<UIButton>();
        UserMsg um = (UserMsg)btn.Data;
        ISFSObject dataObj = new SFSObject();
        dataObj.PutInt("uid", int.Parse(um.parm_2));
        dataObj.PutInt("agree", 0);
        dataObj.PutInt("um_id", um.id);
		dataObj.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(dataObj, Comands.feedbackfriend,true,AddFriendback);
    }

    //交好 回复
    public void AddFriendback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_msg_1"));
            int umid = dt.GetInt("um_id");
            cur_um = Helper.GetUserMsgById(umid);
            cur_um.is_put_bag = 1;

            InitializeFriendPage();

        }
        else if (sync_error == 2)
        {            
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_3"));
        }
        else if (sync_error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_4"));
        }        
    }
    
   

	/// <summary>
	/// The current page is closed first so that GetLastPageTag sees the page below it. Returning to
	/// the main page refreshes its new-message markers from the flags the tab clicks cleared. The
	/// previous page is then opened and initialized.
	/// </summary>
	private void OnReturnAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(true);
		if(BaseUI.GetLastPageTag() == Tags.mainPage)
		{
			MainPageUI mainPage = (MainPageUI)BaseUI.OpenPage(Tags.mainPage,true);
			
			mainPage.SetHasNewMsg(GlobalData.userInfo);
		}
		BaseUI lastPage = BaseUI.OpenPreviousPage();
		lastPage.Initialize(); 
	}
	
	
	private void OnGoToVipAction(GameObject sender)
	{
		BaseUI.OpenFunctionPage(Tags.vipPage);
	}
	
	
}
