/*
 * Drives the main screen: a horizontally dragged strip whose page 1 holds the function buttons and
 * whose later pages each show one building, plus a check-in turntable, silver collection and
 * building upgrades. Page changes arrive from the grid's centering callback, set curPageIndex and
 * go through UpdatePageByIndex. That method either shows the button page or fills a building page
 * through UpdateSzBuilding and UpdateBuildingProperties. Most actions send a server request and
 * finish in a Handle callback that updates GlobalData and often calls Initialize(false) to redraw
 * the current page. Collected silver reaches the resource display over up to 100 Update frames
 * through the plus fields, and OnDisable flushes whatever is left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class MainPageUI : UinfoBattleFunctionsUI
{
	/// <summary>
	/// Scroll view holding the "uigrid" whose children are the pages; its position reset is
	/// deferred to Update through isResetBuildingPos.
	/// </summary>
	public UIScrollView buildingDragablePanel;
	/// <summary>
	/// Building textures indexed by build type minus one, so page 2 uses index 0; owned and unowned
	/// pages both take their texture from here.
	/// </summary>
	public Texture[] noBuildSz;
	/// <summary>
	/// Indexed like noBuildSz; the _normal arrays are used when the player owns the page's
	/// building, the _disable arrays when not.
	/// </summary>
	public Material[] buildingMaterials_normal;

	public Material[] buildingMaterials_disable;

	public Material[] buildingBackMats_normal;
	public Material[] buildingBackMats_disable;

	/// <summary>
	/// Template cloned collectEffectCount times per collection by CollectResource.
	/// </summary>
	public GameObject collectEffectPrefab;

	/// <summary>
	/// Set by Initialize and consumed by the next Update, so the panel reset happens after the page
	/// has been rebuilt.
	/// </summary>
	bool isResetBuildingPos = false;
	/// <summary>
	/// The last effect spawned by CollectResource; CollectEffectFinished reads the cottage from its
	/// CollectEffectData.
	/// </summary>
	GameObject callBackObj;

	Vector3 wheatIconPos = new Vector3(-275f,390f,0);
	Vector3 shiqiIconPos = new Vector3(-165f,390f,0);
	/// <summary>
	/// Local position that every collect effect flies to.
	/// </summary>
	Vector3 silverIconPos = new Vector3(115f,435f,0);

	/// <summary>
	/// Effects spawned per collection; the first and last start at once, the ones between start
	/// after 0.1 s.
	/// </summary>
	int collectEffectCount = 10;

	/// <summary>
	/// Popup shown after the free VIP bag is granted.
	/// </summary>
	public Transform TipBox;
	//
	private GameObject buttonsObj;
	private GameObject contentsObj;
	private GameObject szDetailObj;
	
	protected override void Awake()
	{	
		base.Awake();
		// The page-1 button group, its content group, and the single detail panel reused by every
		// building page.
		buttonsObj = thisTrans.Find("buttons").gameObject;
		contentsObj = thisTrans.Find("Contents").gameObject;
		szDetailObj = thisTrans.Find("buildings/build_1").gameObject;

	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		base.Initialize();


		// Buttons 0 to 4 get their click handlers cleared; UpdateSzBuilding uses buttons[n-2]'s
		// parent as the container for page n.
		for(int i=0;i<5;i++)
		{
			UIEventListener.Get(buttons[i]).onClick = null;
		}
		// Buttons 6 to 10 all route to OnCollectResAction, which reads the trailing digit of the
		// clicked button's name.
		UIEventListener.Get(buttons[5]).onClick += OnClickPubAction;
		UIEventListener.Get(buttons[6]).onClick += OnCollectResAction;
		UIEventListener.Get(buttons[7]).onClick += OnCollectResAction;
		UIEventListener.Get(buttons[8]).onClick += OnCollectResAction;
		UIEventListener.Get(buttons[9]).onClick += OnCollectResAction;
		UIEventListener.Get(buttons[10]).onClick += OnCollectResAction;

		UIEventListener.Get(buttons[11]).onClick += OnTuJianAction;
		UIEventListener.Get(buttons[12]).onClick += OnShopAction;
		UIEventListener.Get(buttons[13]).onClick += OnMsgAction;
		UIEventListener.Get(buttons[14]).onClick += OnGiftAction;
		UIEventListener.Get(buttons[15]).onClick += OnEventAction;
		UIEventListener.Get(buttons[16]).onClick += OnGetVipBagAction;
		UIEventListener.Get(buttons[17]).onClick += OnChatUi;
		UIEventListener.Get(buttons[18]).onClick += OnFactionAction;
		UIEventListener.Get(buttons[19]).onClick += OnCdkey;

		UIEventListener.Get(buttons[20]).onClick += OnOpenTimingGift;


		UIEventListener.Get(buttons[22]).onClick += OnCheckIn;
		
		// Page changes come from the grid's centering callback, which hands over the centered
		// child.
		UICenterOnChild centerOnChild = buildingDragablePanel.transform.Find("uigrid").GetComponent<UICenterOnChild>();
		centerOnChild.OnDragDel = OnDragFinishAction;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		isResetBuildingPos = false;
		// Flushes any silver still being counted up in Update, so the whole collected amount
		// reaches the resource display before the page hides.
		UpdateResourceRightNow();
		this.isRefresh = false;

		UICenterOnChild centerOnChild = buildingDragablePanel.transform.Find("uigrid").GetComponent<UICenterOnChild>();
		// Detached so drag finishes while disabled do not change curPageIndex.
		centerOnChild.OnDragDel = null;
	}
	
	public void OnClickMain()
	{
		// Hides the announcement and lets it continue to its sign-in step.
		mGame_Announcement.gameObject.SetActive(false);
		mGame_Announcement.GoToSignInAction();
	}
	
	public GameAnnouncement mGame_Announcement;
	/// <summary>
	/// Click handler for buttons[22]; the parameterless overload below sends the same request for
	/// callers that have no sender.
	/// </summary>
	void OnCheckIn(GameObject sender)
	{
		NetworkManager.Instance.SendRequest( new SFSObject(),Comands.check,true,HandleCheckIn );
	}
	public void OnCheckIn()
	{
		NetworkManager.Instance.SendRequest( new SFSObject(),Comands.check,true,HandleCheckIn );
	}
	string str;
	/// <summary>
	/// sync_error 0 means a reward was drawn: the reward is merged into GlobalData, and the wheel
	/// is drawn and spun to slot "item". Code 2 draws the wheel without spinning; code 20 only
	/// wires the close handler. Any other code does nothing beyond hiding the result label.
	/// </summary>
	void HandleCheckIn(ISFSObject dt){
		int a = dt.GetInt("sync_error");
		Debug.Log ("sync_error!!!!!!"+a);
		transform.Find("TdTurntable/centre/label").gameObject.SetActive(false);
		if (a==0) {
			int index = dt.GetInt("item");
			int id = dt.GetInt("itemid");
			int type = dt.GetInt ("type");
			ISFSObject obj = dt.GetSFSObject ("itemobj");
			
			// The reward name is kept in the str field for RotaEnd, which shows it once the spin
			// stops.
			str = ((Item)GlobalData.ItemList[id.ToString()]).name;
			GlobalData.userInfo.last_sign_in_time = dt.GetInt("lastsignintime");
			if (obj!=null) {
				// type 0 is a hero and 2 an equipment; anything else is a bag item merged by id,
				// where an existing stack copies the new data and otherwise the item is appended.
				if (type==0) {
					UserHero hero = new UserHero (obj);
					GlobalData.UserHeroList.Add(hero);
				} else if (type==2) {
					UserEquipment userEquip = new UserEquipment(obj);
					GlobalData.userEquipmentList.Add(userEquip);
				} else {
					UserBag userBag = new UserBag(obj);
					
					UserBag userBag2 = null;
					foreach(UserBag ub in GlobalData.userBagList)
					{
						if(ub.id==userBag.id)
						{
							
							userBag2 = ub;
							ub.CopyFrom(userBag);
							break;
						}
					}
					if(userBag2==null)
					{
						GlobalData.userBagList.Add(userBag);
					}
				}
			}


			showTurnplay (dt);

			// The spin reads mTP, which showTurnplay has just assigned, so showTurnplay must run
			// first.
			StartCoroutine (StartRota (index));
		} else if (a==2) {
			showTurnplay (dt);

			UIEventListener.Get (transform.Find("TdTurntable").gameObject).onClick = OnClickClose;
		} else if (a==20) {
			UIEventListener.Get (transform.Find("TdTurntable").gameObject).onClick = OnClickClose;
		}
	}

	/// <summary>
	/// Lays out the four wheel slots: each starts in its normal variant, then the first "times"
	/// entries of obj's item_1 to item_4 (0-based slot numbers) switch their slot to the greyed "g"
	/// variant. Example: times 2, item_1 = 3 and item_2 = 0 grey slots 4 and 1. Icons from
	/// itemidList then go onto whichever variant is active.
	/// </summary>
	void showTurnplay(ISFSObject dt){
		transform.Find ("TdTurntable").gameObject.SetActive(true);
		int[] ids = dt.GetIntArray ("itemidList");
		Transform items = transform.Find ("TdTurntable/centre/Turntable/items/");

		mTP = transform.Find ("TdTurntable/centre/Turntable").gameObject;
		transform.Find ("TdTurntable/centre/label").gameObject.SetActive(false);
		items.transform.Find ("item_1").gameObject.SetActive (true);
		items.transform.Find ("item_2").gameObject.SetActive (true);
		items.transform.Find ("item_3").gameObject.SetActive (true);
		items.transform.Find ("item_4").gameObject.SetActive (true);
		items.transform.Find ("item_1g").gameObject.SetActive (false);
		items.transform.Find ("item_2g").gameObject.SetActive (false);
		items.transform.Find ("item_3g").gameObject.SetActive (false);
		items.transform.Find ("item_4g").gameObject.SetActive (false);
		ISFSObject obj = dt.GetSFSObject ("obj");

		int[] str = new int[4]{obj.GetInt("item_1"),obj.GetInt("item_2"),obj.GetInt("item_3"),obj.GetInt("item_4")};
		for(int i=0;i<obj.GetInt("times");i++){
			items.transform.Find ("item_" + (str [i]+1) + "g").GetComponent<Transform> ().gameObject.SetActive (true);
			items.transform.Find ("item_" + (str [i]+1)).GetComponent<Transform> ().gameObject.SetActive (false);
		}
		for(int i=0;i<4;i++){
			// activeInHierarchy gives the right answer here because TdTurntable was activated at
			// the top.
			if(items.transform.Find ("item_" + (i+1)).gameObject.activeInHierarchy){
				items.transform.Find ("item_" + (i+1)).GetComponent<UISprite> ().spriteName = ((Item)GlobalData.ItemList[ids[i].ToString()]).icon;
			}else{
				items.transform.Find ("item_" + (i+1)+"g").GetComponent<UISprite> ().spriteName = ((Item)GlobalData.ItemList[ids[i].ToString()]).icon;
			}

		}
	}

	/// <summary>
	/// Hides the clicked object, which is the whole turntable.
	/// </summary>
	void OnClickClose(GameObject sender){
		sender.SetActive(false);
	}


	/// <summary>
	/// Target wheel angle for a slot: the four slots are a quarter turn apart, giving 0, 270 and
	/// 180 degrees for indices 0 to 2 and 90 for any other index.
	/// </summary>
	public int GetRota(int index){
		if (index == 0) {
			return 0;
		}else if(index == 1){
			return 270;
		}else if(index == 2){
			return 180;
		}else{
			return 90;
		}
	}

	/// <summary>
	/// Resets the wheel and spins it at -30 degrees per fixed step for 0.5 s through RotaAni, then
	/// drops mRota to -20, which is RotaAni's signal to hand over to MoveRota.
	/// </summary>
	public IEnumerator StartRota(int index){

		mTP.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		
		float time = Time.time;
		mRota = -30;
		StartCoroutine(RotaAni(index));
		yield return CommAnimation.WaitForSeconds(0.5f);
		mRota = -20;
		

	}


	/// <summary>
	/// Adds mRota to the angle each fixed step until StartRota sets it to -20, then waits for
	/// MoveRota to settle the wheel and shows the result with RotaEnd.
	/// </summary>
	IEnumerator RotaAni(int index){
		int z = 0;
		int _z = GetRota (index);
	
		while (true) {
			if(mRota == -20){
				yield return StartCoroutine(MoveRota(index));
				break;
			}
			z += mRota;
			mTP.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, z));
			yield return CommAnimation.WaitForFixedUpdate();
		}
		RotaEnd();
	}

	/// <summary>
	/// Keeps turning by mRota (-20) per step until the floored z angle lies within 20 degrees of
	/// the target, then snaps to it. Example: index 1 gives target 270, so it stops anywhere from
	/// 250 to 290. localEulerAngles.z stays within 0 to 360, so for target 0 only 0 to 20 matches.
	/// </summary>
	public IEnumerator MoveRota(int index){
		int _z = GetRota (index);
		int z = Mathf.FloorToInt(mTP.transform.localEulerAngles.z);
		while (true) {
			int zz = Mathf.FloorToInt(mTP.transform.localEulerAngles.z);
			if(_z + mRota <= zz && zz <= _z - mRota){
				mTP.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, _z));
				break;
			}
			z += mRota;
			mTP.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, z));
			yield return CommAnimation.WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Degrees added per fixed step: -30 while spinning fast, then -20 once StartRota switches it.
	/// That switch ends RotaAni's loop and also sets MoveRota's step and stop window.
	/// </summary>
	int mRota = -20;
	/// <summary>
	/// The rotating wheel; assigned by showTurnplay before any spin.
	/// </summary>
	public GameObject mTP;
	/// <summary>
	/// Shows the reward name saved by HandleCheckIn and lets a click close the turntable.
	/// </summary>
	public void RotaEnd(){
		transform.Find ("TdTurntable/centre/label").gameObject.SetActive (true);
		transform.Find ("TdTurntable/centre/label/name").GetComponent<UILabel> ().text = "【"+str+"】";
		UIEventListener.Get (transform.Find("TdTurntable").gameObject).onClick = OnClickClose;
	}

	/// <summary>
	/// Ends the silver count-up at once by passing the remaining frames' amounts in one call.
	/// Example: with step 2, last 52 and 40 frames left, it passes 39*2+52 = 130.
	/// </summary>
	void UpdateResourceRightNow()
	{
		DestroyCollectEffects();
		if(realPlusCount>0)
		{
			int plusValue = (realPlusCount-1)*plusResStep+lastPlusNum;
			realPlusCount = 0;
			Helper.SetResourceCount(plusResName,plusValue);
			base.Initialize();
		}
		
		if(UIManager.Instance!=null)
		{
			UIManager.Instance.userinfoUI.StopAllResEffect();
		}
	}
	/// <summary>
	/// Destroys every spawned effect still alive and empties the list.
	/// </summary>
	private void DestroyCollectEffects()
	{
		foreach(GameObject go in collectEffects)
		{
			if(go!=null)
			{
				Destroy(go);
			}
		}
		collectEffects.Clear();
	}
	
	bool startPlusRes = false;
	/// <summary>
	/// Count-up state set by HandleCollectResource: plusTotalResNum is split into realPlusCount
	/// portions of plusResStep each. The final portion is lastPlusNum, so the portions add up to
	/// the total.
	/// </summary>
	int plusTotalResNum = 0;
	int realPlusCount = 0;
	int plusResStep = 0;
	int lastPlusNum = 0;
	
	protected override void Update()
	{
		base.Update();
		
		// isInitialize is true only from Initialize until this next Update; that is the window in
		// which OnDragFinishAction ignores a callback.
		isInitialize = false;
		// Deferred reset of the scroll view to its origin, requested by Initialize.
		if(isResetBuildingPos)
		{
			isResetBuildingPos = false;
			buildingDragablePanel.ResetPosition();
			buildingDragablePanel.transform.localPosition = Vector3.zero;
			buildingDragablePanel.panel.clipOffset = Vector2.zero;
		}
		
		// Passes one portion per frame to the resource display: plusResStep each frame, and
		// lastPlusNum on the final frame when realPlusCount is 1. Example: 250 silver runs 100
		// frames, 99 of 2 and a last one of 52.
		if(realPlusCount>0)
		{
			UIManager.Instance.userinfoUI.changeResList.Clear();
			UIManager.Instance.userinfoUI.changeResList.Add(plusResName);
			if(realPlusCount==1)
			{
				Helper.SetResourceCount(plusResName,lastPlusNum);
			}
			else
			{
				Helper.SetResourceCount(plusResName,plusResStep);
			}
			base.Initialize();
			realPlusCount--;
		}
		else
		{
			// A still-set plusResName means a count-up has just ended: stop its effect, clear the
			// name so this runs only once, and refresh the message flags and currency counts.
			if(!string.IsNullOrEmpty(plusResName))
			{
				UIManager.Instance.userinfoUI.StopResEffect(plusResName);
				plusResName = string.Empty;
				
				ISFSObject dt = SFSObject.NewInstance();
				NetworkManager.Instance.SendRequest(dt,"hasnewmsg", false, HandleHasNewMsg);
			}
		}
	}

	
	List<GameObject> collectEffects = new List<GameObject>();
	string plusResName = string.Empty;
	/// <summary>
	/// Upper bound on count-up frames; amounts of 100 or less run one frame per unit.
	/// </summary>
	int plusCount = 100;
	
	/// <summary>
	/// 1 is the button page; any page n of 2 or more shows build order n-1, whose container is
	/// buttons[n-2]'s parent.
	/// </summary>
	public int curPageIndex = 1;
	
	protected override void RefreshUI ()
	{
		base.RefreshUI ();
		// Recomputes the detail panel for the current page's cottage, including the production
		// catch-up done in UpdateBuildingProperties.
		UpdateBuildingProperties(GetCurrentUserCottage(),szDetailObj.transform.Find("resource"));
	}
	
	bool isInitialize = false;

	

	/// <summary>
	/// Hides the base Initialize. With isReset true it returns to page 1; false keeps the current
	/// page, which is how the server handlers redraw after a change. The message dot stays hidden
	/// until HandleHasNewMsg answers.
	/// </summary>
	public new void Initialize(bool isReset = true)
	{
		base.Initialize ();
		isResetBuildingPos = isReset;
		
		if(isReset)
		{
			curPageIndex = 1;
		}
		
		UpdatePageByIndex();
		// Set after UpdatePageByIndex so that a drag-finish callback arriving before the next
		// Update is skipped.
		isInitialize = true;
		buttons[13].transform.Find("Sprite").gameObject.SetActive(false);
		ISFSObject dt = SFSObject.NewInstance();
		NetworkManager.Instance.SendRequest(dt,"hasnewmsg", false, HandleHasNewMsg);
		IniteffectAni ();
	}

	//首页对应ui的动画
	void IniteffectAni(){
		// Shows the gift badge with the count from Helper.IsLevelGif when that count is positive
		// and hides it otherwise; the sign-in check is only logged.
		int levelGifts = Helper.IsLevelGif ();
		Debug.Log ("IsLevelGif:"+levelGifts);
		bool CheckIn = Helper.IsSignInGif ();
		Debug.Log ("isbool:"+CheckIn);
		Transform ListViewTrans = buttons [14].transform.parent.Find ("Ani/button_gift");

		if (levelGifts > 0) {
			UILabel label = ListViewTrans.Find ("Label").GetComponent<UILabel> ();
			ListViewTrans.gameObject.SetActive (true);
			label.text = levelGifts+"";
		} else {
			ListViewTrans.gameObject.SetActive (false);
		}
	}
	//是否有新消息
	void HandleHasNewMsg(ISFSObject dt)
	{
		// Stores the three message flags and the current silver and gold counts, then refreshes
		// the dot and the base display.
		GlobalData.userInfo.has_new_msg = dt.GetInt("has_new_msg");
		GlobalData.userInfo.has_new_msg_2 = dt.GetInt("has_new_msg_2");
		GlobalData.userInfo.has_new_msg_3 = dt.GetInt("has_new_msg_3");
		GlobalData.userInfo.silver_count = dt.GetInt("silvercount");
		GlobalData.userInfo.gold_count = dt.GetInt ("goldcount");
		SetHasNewMsg(GlobalData.userInfo);
		base.Initialize();
	}
	/// <summary>
	/// The dot on buttons[13] shows when any of the three flags equals exactly 1.
	/// </summary>
	public void SetHasNewMsg(UserInfo userInfo)
	{
		if(userInfo.has_new_msg==1 || userInfo.has_new_msg_2==1 || userInfo.has_new_msg_3==1)
		{
			buttons[13].transform.Find("Sprite").gameObject.SetActive(true);
		}
		else
		{
			buttons[13].transform.Find("Sprite").gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Hides all three groups and moves the grid back to x = 0 before showing either page 1's
	/// groups or a building page, so only one layout is visible.
	/// </summary>
	private void UpdatePageByIndex()
	{
		buttonsObj.SetActive(false);
		contentsObj.SetActive(false);
		szDetailObj.SetActive(false);

		
		int gridXPos = 0;
		Transform tmpTrans = buildingDragablePanel.transform.Find("uigrid");
		tmpTrans.localPosition = new Vector3(gridXPos,tmpTrans.localPosition.y,tmpTrans.localPosition.z);
		
		if(curPageIndex==1)
		{
			buttonsObj.SetActive(true);
			contentsObj.SetActive(true);
			
			UpdateBattleHeroSpace();
			
			UserInfo tmpUserInfo = GlobalData.userInfo;
			// The free VIP bag button needs a VIP level above 0 and the bag not yet taken (flag
			// 0).
			if(tmpUserInfo.vip_lv>0 && tmpUserInfo.free_special_bag_is_get==0 )
			{
				buttons[16].gameObject.SetActive(true);
			}
			else
			{
				buttons[16].gameObject.SetActive(false);
			}

			// Only the value 1 shows the timing gift; HandleTimingGift stores 2 when the server
			// refuses.
			if(tmpUserInfo.timinggift_is_get == 1)
			{
				buttons[20].gameObject.SetActive(true);
			}
			else
			{
				buttons[20].gameObject.SetActive(false);
			}
			if(NewGuideMain.Instance.IsGuideEnd)
			{
				buttons[22].gameObject.SetActive(true);
			}
			else
			{
				buttons[22].gameObject.SetActive(false);
			}




			
			var normalTrans = buttons[18].transform.Find("normal").gameObject;
			var disableTrans = buttons[18].transform.Find("disable").gameObject;
			// Level 25 matches the gate in OnFactionAction; below it the button shows its disabled
			// art, but clicks still reach OnFactionAction, which shows a toast.
			bool isOpen = GlobalData.userInfo.level >= 25;
			normalTrans.SetActive(isOpen);
			disableTrans.SetActive(!isOpen);
			isRefresh = false;
		}
		else
		{	
			UpdateSzBuilding();
		}
	}
	
	/// <summary>
	/// Fills the shared detail panel for page curPageIndex. Example: page 3 gives szIndex 1,
	/// buildType 2, buttons[1]'s parent as container and array index 1. An owned building uses the
	/// player's cottage; otherwise the static building for that order supplies the fragment and
	/// info data.
	/// </summary>
	private void UpdateSzBuilding()
	{
		int szIndex = curPageIndex-2;
		Transform tmpContainerTrans = buttons[szIndex].transform.parent;
		int buildType = szIndex+1;
		
		UserCottage uc = Helper.GetUserCottageByBuildOrder(buildType);
		Building building = null;
		if(uc!=null)
		{
			building = uc.building;
		}
		else
		{
			building = Helper.GetBuildingByBuildOrder(buildType);
		}
		
		// Textures are found by the container's own name, and by that name plus the suffixes guang
		// and guang2.
		UITexture buildingTexture = tmpContainerTrans.Find(tmpContainerTrans.name).GetComponent<UITexture>();
		UITexture backTexture = tmpContainerTrans.Find("Background").GetComponent<UITexture>();
		UITexture backLightTexture = 
			tmpContainerTrans.Find(tmpContainerTrans.name+"guang").GetComponent<UITexture>();
		
		UITexture backLightTexture2 = 
			tmpContainerTrans.Find(tmpContainerTrans.name+"guang2").GetComponent<UITexture>();
		

		
		szDetailObj.SetActive(true);
		Transform szButtonsTrans = szDetailObj.transform.Find("bottons");
		// Every fragment button opens fragment robbing; UpdateFrag stores on each button which
		// fragment it stands for.
		foreach(Transform tmpT in szButtonsTrans)
		{
			UIEventListener.Get(tmpT.gameObject).onClick = OnOpenFragmentRobAction;
		}
		
		Transform buiidingInformation; 
		buiidingInformation = szDetailObj.transform.Find("Button_explain");
		
		UIButton ex_Button = buiidingInformation.GetComponent<UIButton>();
		ex_Button.Data = building;
		UIEventListener.Get(buiidingInformation.gameObject).onClick = OnBuildingInfoAction;

		UpdateFragments(building,szButtonsTrans);
		UpdateBuildingProperties(uc,szDetailObj.transform.Find("resource"));
		
		if(uc!=null)
		{
			if(backLightTexture!=null)
			{
				// The building's R, G and B are 0 to 255 values scaled to Unity's 0 to 1 color
				// range.
				backLightTexture.color = 
					new Color(building.R*1.0f/255.0f,building.G*1.0f/255.0f
					          ,building.B*1.0f/255.0f);
			}
			
			backLightTexture2.gameObject.SetActive(true);
			
			buildingTexture.material = buildingMaterials_normal[buildType-1];
			buildingTexture.mainTexture = noBuildSz[buildType-1];
			
			backTexture.material = buildingBackMats_normal[buildType-1];

			string pic_name = string.Empty;
			// The glow texture path depends on the cottage level.
			BaseUI.UpdateBuild("Build/guang/fazhenlv"+uc.level,backLightTexture2,new Vector3(512, 512, 1.0f));
			
			Transform skillTrans = szDetailObj.transform.Find("Button_skill");
			skillTrans.Find("normal").gameObject.SetActive(true);
			skillTrans.Find("disable").gameObject.SetActive(false);
			skillTrans.GetComponent<BoxCollider>().enabled = true;
			skillTrans.GetComponent<UIButton>().Data = uc;
			UIEventListener.Get(skillTrans.gameObject).onClick = OnChangeSkillAction;
			
			// isRefresh is set only on owned building pages; page 1 and unowned pages clear it.
			isRefresh = true;
		}
		else
		{
			backLightTexture2.gameObject.SetActive(false);
			if(backLightTexture!=null)
			{
				backLightTexture.color = new Color(1.0f,1.0f,1.0f);
			}
			isRefresh = false;
			buildingTexture.material = buildingMaterials_disable[buildType-1];
			buildingTexture.mainTexture = noBuildSz[buildType-1];
			backTexture.material = buildingBackMats_disable[buildType-1];
			
			Transform skillTrans = szDetailObj.transform.Find("Button_skill");
			skillTrans.Find("normal").gameObject.SetActive(false);
			skillTrans.Find("disable").gameObject.SetActive(true);
			skillTrans.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	/// <summary>
	/// Maps a resource name to its sprite; any other name keeps the current sprite but is still
	/// resized.
	/// </summary>
	void SetResIcon(string res_name,UISprite icon)
	{
		if(res_name=="Silver")
		{
			icon.spriteName = "money_8";
		}
		else if(res_name=="Wheat")
		{
			icon.spriteName = "shanzhai_32";
		}
		else if(res_name == "Morale")
		{
			icon.spriteName = "shanzhai_36";
		}
		icon.MakePixelPerfect();
	}
	

	protected override void OnAddHeroAction(GameObject sender)
	{	
		// Replaces this page with the lineup page for the player's current lineup.
		base.OnAddHeroAction(sender);
		
		// 关闭页面
		BaseUI.CloseCurrentPage(false,Config.IsDestroy);
		
		// 打开佣兵界面
		HeroBagLineUpUI heroBagLineUpUI = (HeroBagLineUpUI)BaseUI.OpenPage(Tags.heroBagLineUpUI,true);
		heroBagLineUpUI.Initialize(null,1,GlobalData.userInfo.cur_line_up);
	}
	
	protected override void OnHeroInfoAction(GameObject sender)
	{
		base.OnHeroInfoAction(sender);
		UIButton uiButton =  sender.GetComponent<UIButton>();
		// The button's Data holds the user hero id.
		int userHeroId = (int)uiButton.Data;
		
		// 打开英雄阵容界面
		this.gameObject.SetActive(false);
		HeroLineUpUI heroLineUpUI = (HeroLineUpUI)BaseUI.OpenPage(Tags.heroLineUpUI,true);
		heroLineUpUI.selectedHero = Helper.GetUserHeroById(userHeroId,GlobalData.UserHeroList);
		heroLineUpUI.Initialize();
	}
	
	private void OnClickPubAction(GameObject sender)
	{
		// Skips the request when the hire page is already the last opened page.
		if(BaseUI.GetLastPageTag()==Tags.hirePage)
			return;
		
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("grade",4);
		NetworkManager.Instance.SendRequest(dt,Comands.hire, true, HandleSyncFreeDhireCount);
	}

	void HandleSyncFreeDhireCount(ISFSObject dt)
	{
		// On success it stores the VIP level and the free recruit value "f" before opening the
		// hire page; other codes do nothing.
		int syncError = dt.GetInt("sync_error");
		if(syncError==0)
		{
			int vip_lv = dt.GetInt("viplv");
			int free_hire_time = dt.GetInt("f");
			
			GlobalData.userInfo.vip_lv = vip_lv;
			GlobalData.userInfo.free_recruit_is_get = free_hire_time;
			
			BaseUI tmpUI = BaseUI.OpenFunctionPage(Tags.hirePage);
			tmpUI.Initialize();

		}
	}
	
	private void OnCollectResAction(GameObject sender)
	{
		int collectType = 0;
		// The collect type is the last character of the button name read as a number, so the name
		// must end in a single digit. Example: a name ending in 3 gives 3.
		collectType = int.Parse(sender.transform.name.Substring(sender.transform.name.Length-1));
		
		UserCottage uc = GetCurrentUserCottage();
		if(uc!=null)
		{
			int curTime = Helper.GetCurrentTime();
			int resStartTime = uc.res_1_start_time;
			// Whole production periods since res_1_start_time are credited at rate each, capped at
			// storeNum, and the start time moves forward only by those whole periods. Example:
			// start 1000, now 1750 and period 300 give 2 periods and a new start of 1600, so the
			// 150 s already into the current period are kept.
			if(curTime-resStartTime>=uc.building.produce_resource_1_time)
			{
				// The five cottage skill levels feed capacity and rate; the argument 1 selects
				// resource slot 1.
				int[] cottageLvArray = new int[]{uc.cottage_skill_1,uc.cottage_skill_2,uc.cottage_skill_3,uc.cottage_skill_4,uc.cottage_skill_5};
				Building buildData = uc.building;
				int storeNum = Helper.GetCottageResStoreNum(cottageLvArray,1,buildData);
				int rate = Helper.GetCottageResProduceRate(cottageLvArray,1,buildData);
				
				int diffTime = (curTime-resStartTime)/uc.building.produce_resource_1_time;
				
				int resNum1 = diffTime*rate;
				uc.res_1_start_time = curTime-(curTime-resStartTime-diffTime*uc.building.produce_resource_1_time);
				uc.res_1_num = Mathf.Clamp(uc.res_1_num+resNum1,0,storeNum);
			}
			
			// Nothing is spawned or sent when no silver is stored.
			if(uc.res_1_num>0)
			{
				CollectResource(collectType,uc);
			}
		}
	}

	/// <summary>
	/// Spawns collectEffectCount effects at random points within 200 units under the scroll view's
	/// parent, each tweening to silverIconPos in 0.5 s. Only the last effect carries the cottage
	/// and the onFinished callback. It has no delay, so CollectEffectFinished runs at 0.5 s while
	/// the delayed middle effects are still moving.
	/// </summary>
	void CollectResource(int type, UserCottage cur_uc)
	{
		for(int i=0;i<collectEffectCount;i++)
		{
			GameObject effect = Instantiate(collectEffectPrefab) as GameObject;
			effect.transform.parent = buildingDragablePanel.transform.parent;
			effect.transform.localScale = Vector3.one;
			Vector3 randomPos = Random.insideUnitCircle*200.0f;
			effect.transform.localPosition = randomPos;
			effect.SetActive(true);
			
			collectEffects.Add(effect);
			
			
			Transform iconTrans = effect.transform.Find("Sprite");
			UISprite iconSprite = iconTrans.GetComponent<UISprite>();
			
			Vector3 targetPos = Vector3.zero;
			iconSprite.spriteName = "money_2";
			targetPos = silverIconPos;
			iconSprite.MakePixelPerfect();
			
			TweenPosition tweenPos = TweenPosition.Begin(effect,0.5f,targetPos);
			tweenPos.method = UITweener.Method.EaseIn;
			// callWhenFinished names a message sent to the effect itself; the collection callback
			// is added separately below, for the last effect only.
			tweenPos.callWhenFinished = "CollectEffectFinished";
			tweenPos.eventReceiver = effect;
			
			if(i==collectEffectCount-1)
			{
				CollectEffectData cData = effect.GetComponent<CollectEffectData>();
				cData.cur_uc = cur_uc;
				EventDelegate.Add(tweenPos.onFinished,CollectEffectFinished);
				callBackObj = effect;
			}
			
			if(i!=0 && i!=collectEffectCount-1)
			{
				tweenPos.delay = 0.1f;
			}
		}
	}
	
	/// <summary>
	/// Moves the stored silver into the cottage's running total and bumps the collect count
	/// locally, then asks the server to collect; HandleCollectResource then overwrites both with
	/// server values.
	/// </summary>
	void CollectEffectFinished()
	{
		CollectEffectData cData = callBackObj.GetComponent<CollectEffectData>();
		UserCottage cur_uc = cData.cur_uc;
		
		GlobalData.userInfo.collect_sz_res_count++;

		cur_uc.res_1_total_num += cur_uc.res_1_num;
		cur_uc.res_1_num = 0;
		
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("id",cur_uc.id);
		NetworkManager.Instance.SendRequest(dt,Comands.collectBuildingRes, true, HandleCollectResource);
		
	}
	
	void HandleCollectResource(ISFSObject dt)
	{
		// Codes 2 and 3 show a toast and stop. Otherwise it starts the silver count-up for
		// "resnum", syncs the cottage's total and redraws while keeping the page.
		int syncError = dt.GetInt("sync_error");
		if(syncError==2)
		{
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_17"));
			return;
		}
		if(syncError==3)
		{
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_18"));
			return;
		}
		
		int cc = dt.GetInt("cc");
		GlobalData.userInfo.collect_sz_res_count = cc;
		
		plusTotalResNum = dt.GetInt("resnum");
		plusResName = "Silver";

		// realPlusCount is the smaller of the total and plusCount. Example: 250 gives 100 frames,
		// a step of 250/100 = 2 and a last portion of 250-99*2 = 52; 30 gives 30 frames of 1.
		if(plusTotalResNum<=plusCount)
		{
			realPlusCount = plusTotalResNum;
		}
		else
		{
			realPlusCount = plusCount;
		}
		
		
		plusResStep = plusTotalResNum/realPlusCount;
		
		lastPlusNum = plusTotalResNum - (realPlusCount-1)*plusResStep;
		
		int szId = dt.GetInt("szid");
		UserCottage uc = Helper.GetUserCottageById(szId);
		if(uc!=null)
		{
			int total = dt.GetInt("totalnum");
			uc.res_1_total_num = total;
		}

		NewGuideMain.Instance.gameObject.GetComponent<PlunderGuide>().ResDel();
		// false keeps the current building page.
		Initialize(false);
	}

	private void OnTuJianAction(GameObject sender)
	{
		// Each of these navigation handlers closes the current page before opening its target.
		BaseUI.CloseCurrentPage(false,Config.IsDestroy);
		BaseUI tmpUI = BaseUI.OpenPage(Tags.tuJianPage,true);
		tmpUI.Initialize();
	}
	
	private void OnShopAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(false,Config.IsDestroy);
		ShopScene tmpUI = (ShopScene)BaseUI.OpenPage(Tags.shop,true);
		tmpUI.Initialize(true,0);
	}

	private void OnMsgAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(false,Config.IsDestroy);
		BaseUI.OpenPage(Tags.uiMsgPage,true);
	}
	
	private void OnGiftAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(false,Config.IsDestroy);
		BaseUI tmpUI = BaseUI.OpenPage(Tags.giftPage,true);
		tmpUI.Initialize();
	}
	
	private void OnEventAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(false,Config.IsDestroy);
		EventPage tmpUI = (EventPage)BaseUI.OpenPage(Tags.eventPage,true);
		tmpUI.Initialize();
	}

	void OnChatUi(GameObject sender)
	{
		// Chat opens over this page without closing it.
		ChatWindow tmpUI = (ChatWindow)BaseUI.OpenPage(Tags.chatwindow,false);
	}

	
	void OnGetVipBagAction(GameObject sender)
	{
		// The request is sent only when Helper.isfull is false.
		if (!Helper.isfull ()) {
			NetworkManager.Instance.SendRequest (SFSObject.NewInstance(), Comands.getfreeitem, true, HandleGetFreeSpecialBag);
		}
	}
	
	void OnCloseTipBoxAction(GameObject sender)
	{
		// Closing the tip box also rebuilds this page from page 1, which hides the now-taken VIP
		// bag button.
		TipBox.gameObject.SetActive(false);
		Initialize(true);
	}
	
	void HandleGetFreeSpecialBag(ISFSObject dt)
	{
		// On success it marks the free bag as taken, fills the TipBox and merges each returned
		// item into the bag list; codes 2 and 3 show toasts.
		int syncError = dt.GetInt("sync_error");
		
		Debug.Log("sync_error!!!!!!"+syncError);
		if(syncError==0)
		{
			GlobalData.userInfo.free_special_bag_is_get = 1;
			TipBox.gameObject.SetActive(true);
			UIEventListener.Get(TipBox.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = OnCloseTipBoxAction;
			Transform itemsTrans = TipBox.Find("tequan/item").GetComponent<Transform>();
			UserInfo user_tmp = GlobalData.userInfo;
			Transform Text = TipBox.Find("info").GetComponent<Transform>();
			
			// The trial line shows only while a trial VIP level above the real one has not yet
			// expired.
			if(user_tmp.experience_vip_lv>user_tmp.vip_lv && user_tmp.experience_vip_time>Helper.GetCurrentTime())
			{
				Text.Find("Child").GetComponent<UILabel>().text = "您当前处于"+"VIP"+user_tmp.experience_vip_lv+"试用状态";
				Text.gameObject.SetActive(true);
			}
			else
			{
				Text.gameObject.SetActive(false);
			}
			
			// All slots are hidden first; UpdateBagItem then fills slot i, found by the name i,
			// for the i-th returned item.
			foreach(Transform tr in itemsTrans)
			{
				tr.gameObject.SetActive(false);
			}
			
			
			ISFSArray userBagItemArr = dt.GetSFSArray("items");
			
			for(int i=0;i<userBagItemArr.Size();i++)
			{
				ISFSObject itemObj = userBagItemArr.GetSFSObject(i);
				UserBag userBag = new UserBag(itemObj);
				
				int overNum = 0;
				UserBag userBag2 = null;
				foreach(UserBag ub in GlobalData.userBagList)
				{
					if(ub.id==userBag.id)
					{
						// overNum is the gain: the new count minus the held count for an existing
						// stack, or the full count for a new one. Example: 3 held and 5 returned
						// gives 2.
						overNum = userBag.num - ub.num;
						userBag2 = ub;
						ub.CopyFrom(userBag);
						break;
					}
				}
				if(userBag2==null)
				{
					GlobalData.userBagList.Add(userBag);
					overNum = userBag.num;
				}
				UpdateBagItem(itemsTrans.Find(""+i).GetComponent<Transform>(),userBag.item,overNum,false);
			}
			
		}
		else if(syncError==2)
		{
			UIToast.Create(Helper.GetLocalizationValue("vip_4"));
		}
		else if(syncError==3)
		{
			UIToast.Create(Helper.GetLocalizationValue( "mission_page_11"));
		}
	}
	
	private void OnDragFinishAction(GameObject obj)
	{
		// The centered child's name is its page number. A callback in the window right after
		// Initialize is dropped and the flag cleared.
		if(!isInitialize)
		{
			int index = int.Parse(obj.name);
			OnDragFinishAction(index);
		}
		else
		{
			isInitialize = false;
		}
	}
	
	public void OnDragFinishAction(int index)
	{
		// Rebuilds only when the page actually changes.
		if(curPageIndex==index) return;
		curPageIndex=index;
		
		UpdatePageByIndex();
	}
	
	private void UpdateFragments(Building building,Transform fragsParent)
	{
		// Binds fragment i of the building's four upgrade items to child i of fragsParent; a
		// fragment the player lacks gets a placeholder bag entry carrying only the item.
		int frag1_id = building.plus_exp_cost_item_1;
		int frag2_id = building.plus_exp_cost_item_2;
		int frag3_id = building.plus_exp_cost_item_3;
		int frag4_id = building.plus_exp_cost_item_4;
		
		int[] items = new int[4]{frag1_id,frag2_id,frag3_id,frag4_id};
		
		for(int i=0;i<items.Length;i++)
		{
			UserBag ub = Helper.GetUserBagByItemId(items[i]);
			if(ub==null)
			{
				ub = new UserBag();
				ub.item = ((Item)GlobalData.ItemList[items[i].ToString()]);
			}
			UpdateFrag(fragsParent.GetChild(i),fragsParent,ub,building);
		}
	}
	
	private void UpdateFrag(Transform fragTrans,Transform fragsParent,UserBag ub,Building b)
	{
		// Stores [item id, building] on the button for OnOpenFragmentRobAction and shows the
		// disabled variant when the player holds none. The icon name comes from the building type
		// and the slot's 1-based position. Example: type 2 and the third child give chip_baihu_3.
		UIButton uiButton = fragTrans.GetComponent<UIButton>();
		
		System.Collections.ArrayList alist = new System.Collections.ArrayList();
		alist.Add(ub.item.id);
		alist.Add(b);
		uiButton.Data = alist;
		
		Transform normalSprite = fragTrans.Find("normal");
		Transform disableSprite = fragTrans.Find("disable");
		
		normalSprite.gameObject.SetActive(false);
		disableSprite.gameObject.SetActive(false);
		
		Transform curShowTrans = null;
		if(ub.num<=0)
		{
			disableSprite.gameObject.SetActive(true);
			curShowTrans = disableSprite;
		}
		else
		{
			normalSprite.gameObject.SetActive(true);
			curShowTrans = normalSprite;
		}
		
		UISprite iconSprite = curShowTrans.Find("Sprite _qian").GetComponent<UISprite>();
		UILabel numLabel = curShowTrans.Find("Label").GetComponent<UILabel>();
		UISprite tip_back = curShowTrans.Find ("label_back").GetComponent<UISprite> ();

		string pic_name = "chip_";
		if (b.type==1) {
			pic_name+="qinglong_";
		} else if (b.type == 2) {
			pic_name+="baihu_";
		} else if (b.type == 3) {
			pic_name+="zhuque_";
		} else if (b.type == 4) {
			pic_name+="xuanwu_";
		} else if (b.type == 5) {
			pic_name+="juyi_";
		}
		// The slot position is found by matching the child's name.
		for (int i=0;i<fragsParent.childCount;i++) {

			if(fragTrans.name == fragsParent.GetChild(i).name)
			{
				pic_name+=(i+1);
			}
		}
		iconSprite.spriteName = pic_name;

		// Counts above the item's max stack show that maximum followed by "...".
		if (ub.num > ub.item.max_diejia_num) {
			numLabel.text = ub.item.max_diejia_num.ToString()+"...";
		} else {
			numLabel.text = ub.num.ToString();
		}
	}

	/// <summary>
	/// Another name-to-sprite mapping; unknown names give an empty string.
	/// </summary>
	string GetResIcon(string resName){
		string res = string.Empty;
		if (resName == "Wheat") {
			res = "shanzhai_11";
		} else if (resName == "Silver") {
			res = "battle_14";
		} else if (resName == "Morale") {
			res = "shanzhai_12";
		}
		return res;
	}
	
	/// <summary>
	/// Saved by OnOpenFragmentRobAction for HandleAttackItem, whose callback receives only the
	/// response.
	/// </summary>
	int mfrag_id;
	Building m_cur_uc;
	private void OnOpenFragmentRobAction(GameObject sender)
	{
		// Fragment robbing needs player level 5.
		if(GlobalData.userInfo.level >= 5)
		{
			UIButton uiButton = sender.GetComponent<UIButton>();
			System.Collections.ArrayList alist = (System.Collections.ArrayList)uiButton.Data;
			int fragId = (int)alist[0];
			Building cur_uc = (Building)alist[1];
			
			mfrag_id = fragId;
			m_cur_uc = cur_uc;
			ISFSObject dt = SFSObject.NewInstance();
			// The server gets the fragment's location from SzRobFragsUI.GetLocation plus the
			// building type, not the item id.
			dt.PutInt("frag_id",SzRobFragsUI.GetLocation(cur_uc,fragId));
			dt.PutInt("type",cur_uc.type);
			NetworkManager.Instance.SendRequest(dt,Comands.loadRobFrag, true, HandleAttackItem);
		}
		else
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2",
			                             "Tip_box_message_level_no",
			                             null,
			                             null,null,1);
		}
	}
	
	void HandleAttackItem(ISFSObject dt)
	{
		// On success it closes this page without destroying it and opens the rob page with the
		// response and the saved fragment and building; other codes do nothing.
		int syncError = dt.GetInt("sync_error");
		if(syncError==0)
		{
			BaseUI.CloseCurrentPage(false,false);
			SzRobFragsUI robFragsUI = (SzRobFragsUI)BaseUI.OpenPage(Tags.robFragsPage,true);
			robFragsUI.Initialize(dt,mfrag_id,m_cur_uc,null);
		}
	}

	private void OnBuildingInfoAction(GameObject sender)
	{
		InfoUI tmpUI = (InfoUI)BaseUI.OpenPage(Tags.szInfoUI,true);
	}

	
	private void OnChangeSkillAction(GameObject sender)
	{
		// Data is the cottage set in UpdateSzBuilding, which exists only on owned building pages
		// because the button's collider is off otherwise.
		UIButton ui = sender.GetComponent<UIButton>();
		UserCottage cur_uc = (UserCottage)ui.Data;
		SzSkillUI tmpUI = (SzSkillUI)BaseUI.OpenPage(Tags.szSkillUI,true);
		tmpUI.Initialize(cur_uc,true);
	}
	
	private bool CheckCanPlusSzExp(UserCottage uc)
	{
		// True only when the player holds at least one of each of the building's four fragments;
		// isOk is ANDed over all four, so one empty stack fails the check.
		bool isOk = true;
		Building b = uc.building;
		int frag1_id = b.plus_exp_cost_item_1;
		int frag2_id = b.plus_exp_cost_item_2;
		int frag3_id = b.plus_exp_cost_item_3;
		int frag4_id = b.plus_exp_cost_item_4;

		
		int[] items = new int[4]{frag1_id,frag2_id,frag3_id,frag4_id};
		
		for(int i=0;i<items.Length;i++)
		{
			UserBag ub = Helper.GetUserBagByItemId(items[i]);
			if(ub==null)
			{
				ub = new UserBag();
				ub.item = ((Item)GlobalData.ItemList[items[i].ToString()]);
			}
			
			isOk&=(ub.num>0);
		}

		return isOk;
	}
	private void PlusSzExp(UserCottage uc)
	{

		// Must run only after CheckCanPlusSzExp returned true, because each of the four bag
		// entries is looked up and decremented by one. The first fragment's effect becomes the
		// experience, but only above level 0, so at level 0 the local change is just the spent
		// fragments. At most one level-up per call. Example: exp 80, effect 50 and a next level
		// needing 100 give level+1 with exp 30.
		Item plusItem = null;

		Building b = uc.building;
		int frag1_id = b.plus_exp_cost_item_1;
		int frag2_id = b.plus_exp_cost_item_2;
		int frag3_id = b.plus_exp_cost_item_3;
		int frag4_id = b.plus_exp_cost_item_4;



		int[] items = new int[4]{frag1_id,frag2_id,frag3_id,frag4_id};

		for(int i=0;i<items.Length;i++)
		{
			UserBag ub = Helper.GetUserBagByItemId(items[i]);
			if(plusItem==null)
			{
				plusItem = ub.item;
			}
			ub.num--;
		}

		int exp = 0;
		if(uc.level>0)
		{
			exp = plusItem.effect;
		}
		
		// The next level's data is keyed by type and level+1.
		Building buil = (Building)GlobalData.BuildingList[uc.building.type+"_"+(uc.level+1)];
		if (uc.exp+exp>=buil.upgrade_exp){
			uc.exp = uc.exp+exp - buil.upgrade_exp;
			uc.level++;
		}else{
			uc.exp += exp;
		}
		
		
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("id",b.id);
		// The server is given the building id; its reply in HandleUpgradeBuilding replaces the
		// local cottage.
		NetworkManager.Instance.SendRequest(dt,Comands.upgradeBuilding, true, HandleUpgradeBuilding);
	}
	
	
	void HandleUpgradeBuilding(ISFSObject dt)
	{
		// Re-enables clicks first, since OnUpgradeBuildingAction left them blocked on its success
		// path. Codes 2 and 3 show the same tips as the local max-level and fragment checks. A
		// returned "sz" replaces the current page's cottage, or is added when the building was
		// just activated.
		CanNotClick (false);
		int syncError = dt.GetInt("sync_error");
		NewGuideMain.Instance.GetComponent<BuildingGuide> ().BuildActivation ();

		if(syncError==2)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2",
			                             "Tip_box_message_15",
			                             null,
			                             null,null,1);
			return;
		}
		else if(syncError==3)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2",
			                             "Tip_box_message_16",
			                             null,
			                             null,null,1);
			return;
		}
		
		if(dt.ContainsKey("sz"))
		{
			ISFSObject uc_temp = dt.GetSFSObject("sz");
			
			
			UserCottage cur_uc = GetCurrentUserCottage();
			UserCottage uc = new UserCottage(uc_temp);
			if(cur_uc==null)
			{
				GlobalData.UserCottageList.Add(uc);
			}
			else
			{
				GlobalData.UserCottageList.Remove(cur_uc);
				GlobalData.UserCottageList.Add(uc);
			}
		}
		Initialize(false);
	}
	
	private UserCottage GetCurrentUserCottage()
	{
		
		// The build order is curPageIndex-1; on page 1 that is 0.
		int szIndex = curPageIndex-2;
		int buildType = szIndex+1;
		
		return Helper.GetUserCottageByBuildOrder(buildType);
	}
	
	private void UpdateBuildingProperties(UserCottage uc,Transform pTrans)
	{
		// Fills the detail panel for uc: level and progress, stored silver, capacity, protection
		// percentage and production rate, or "?" placeholders with an activate label when uc is
		// null. It also credits any whole production periods and asks the server to confirm them.
		int szIndex = curPageIndex-2;
		Transform tmpContainerTrans = buttons[szIndex].transform.parent;

		Transform res_1 = tmpContainerTrans.Find("res_1");
		res_1.gameObject.SetActive(false);

		UISlider levelProgress = szDetailObj.transform.Find("Progress Bar").GetComponent<UISlider>();
		UILabel levelLabel = levelProgress.transform.Find("Label").GetComponent<UILabel>();
		UILabel hureNumLabel = pTrans.Find("1/numb").GetComponent<UILabel>();
		UILabel resNumLabel = pTrans.Find("2/numb").GetComponent<UILabel>();
		UILabel fanghulvLabel = pTrans.Find("3/numb").GetComponent<UILabel>();
		UILabel csxLabel = pTrans.Find("4/numb").GetComponent<UILabel>();
		UILabel buttonLabel = pTrans.Find("button/Label").GetComponent<UILabel>();
		if(uc!=null)
		{
			// Progress is exp over the next level's upgrade_exp; at maxLevel the bar is full and
			// the label is a fixed 5.
			if(uc.level<UserCottage.maxLevel)
			{
				levelLabel.text = uc.level.ToString();
				Building buildData = (Building)GlobalData.BuildingList[uc.type+"_"+(uc.level+1)];
				levelProgress.value = uc.exp*1.0f/(buildData.upgrade_exp*1.0f);
			}
			else
			{
				levelProgress.value = 1f;
				levelLabel.text = 5.ToString();
			}
			
			hureNumLabel.text = uc.res_1_num.ToString();
			
			int[] cottageLvArray = new int[]{uc.cottage_skill_1,uc.cottage_skill_2,uc.cottage_skill_3,uc.cottage_skill_4,uc.cottage_skill_5};
			Building buildData2 = uc.building;
			int storeNum = Helper.GetCottageResStoreNum(cottageLvArray,1,buildData2);
			resNumLabel.text = storeNum.ToString();
			fanghulvLabel.text = (Mathf.RoundToInt(Helper.GetCottageFinalProtectFactor(cottageLvArray,buildData2)*100))+"%";
			
			int rate = Helper.GetCottageResProduceRate(cottageLvArray,1,buildData2);
			// The rate text uses the period in whole minutes. Example: rate 120 and a 600 s period
			// read as 120, Silver, /10, minute.
			csxLabel.text = rate+Helper.GetLocalizationValue("Silver")+"/"+buildData2.produce_resource_1_time/60+Helper.GetLocalizationValue("minute");

			buttonLabel.text = Helper.GetLocalizationValue("upgrade_building");
			
			UISprite res_1_icon = res_1.Find("icon").GetComponent<UISprite>();
			SetResIcon(buildData2.produce_resource_1,res_1_icon);

			if(uc.res_1_num>0)
			{
				res_1.gameObject.SetActive(true);
				
			}
			
			// 生产时间达到
			if(uc.res_1_num<storeNum)
			{
				// Runs only below capacity, using the same whole-period arithmetic as
				// OnCollectResAction.
				int curTime = Helper.GetCurrentTime();
				int resStartTime = uc.res_1_start_time;
				if(curTime-resStartTime>=uc.building.produce_resource_1_time)
				{
					int diffTime = (curTime-resStartTime)/uc.building.produce_resource_1_time;
					int resNum1 = diffTime*rate;
					uc.res_1_start_time = curTime-(curTime-resStartTime-diffTime*uc.building.produce_resource_1_time);
					uc.res_1_num = Mathf.Clamp(uc.res_1_num+resNum1,0,storeNum);
					
					
					// Unlike OnCollectResAction, this catch-up is sent to the server;
					// HandleProduceRes then overwrites the local start time and amount.
					ISFSObject dt = SFSObject.NewInstance();
					dt.PutInt("szid",uc.id);
					NetworkManager.Instance.SendRequest(dt,Comands.produceRes, true, HandleProduceRes);
				}
			}
			
		}
		else
		{
			levelProgress.value = 0f;
			levelLabel.text = 0.ToString();
			
			hureNumLabel.text = "?";
			resNumLabel.text = "?";
			fanghulvLabel.text = "?";
			csxLabel.text = "?" + Helper.GetLocalizationValue("Silver") + "/?" + Helper.GetLocalizationValue("minute");
			buttonLabel.text = Helper.GetLocalizationValue("activate");
			
			
		}
		// The button is rewired on every call and serves both upgrade and activation.
		UIEventListener.Get(buttonLabel.transform.parent.gameObject).onClick = OnUpgradeBuildingAction;
	}
	
	void HandleProduceRes(ISFSObject dt)
	{
		// Code 2 means storage is full and 3 that a period has not passed; otherwise the server's
		// start time and amount replace the local ones and the page is redrawn.
		int syncError = dt.GetInt("sync_error");
		if(syncError==2)
		{
			UIToast.Create(Helper.GetLocalizationValue("sz_storage_full"));
			return;
		}
		if(syncError==3)
		{
			UIToast.Create(Helper.GetLocalizationValue("sz_produce_time_no_arrive"));
			return;
		}
		
		
		int szId = dt.GetInt("szid");
		int startTime = dt.GetInt("starttime");
		int resNum = dt.GetInt("resnum");
		
		UserCottage uc = Helper.GetUserCottageById(szId);
		if(uc!=null)
		{
			uc.res_1_start_time = startTime;
			uc.res_1_num = resNum;
			Initialize(false);
		}
	}

	private void OnUpgradeBuildingAction(GameObject sender)
	{
		// Blocks clicks first; every refusal re-enables them, while the PlusSzExp path leaves them
		// blocked until HandleUpgradeBuilding. An unowned building gets a temporary cottage
		// holding the static data for the same build order, so the fragment checks can run.
		CanNotClick(true);
		UserCottage uc = GetCurrentUserCottage();
		if(uc == null){
			uc = new UserCottage();
			uc.building = Helper.GetBuildingByBuildOrder(curPageIndex-1);
		}

		// Checks run in order: player level 5, cottage below maxLevel, then all four fragments.
		if (GlobalData.userInfo.level>=5) {
			if(uc.level<UserCottage.maxLevel)
			{
				
				if(CheckCanPlusSzExp(uc))
				{
					PlusSzExp(uc);
				}
				else
				{
					SmallUI.Instance.PopUpTipBox("Tip_box_title_2",
					                             "Tip_box_message_16",
					                             				null,
					                             				null,null,1);
					CanNotClick(false);
				}
				
			}
			else
			{
				SmallUI.Instance.PopUpTipBox("Tip_box_title_2",
				                             "Tip_box_message_15",
				                             null,
				                             null,null,1);
				CanNotClick(false);
			}
		} else {
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2",
			                             "Tip_box_message_level_no",
			                             null,
			                             null,null,1);
			CanNotClick(false);
		}
	}

	void OnCdkey(GameObject sender)
	{
		Cdkey tmpUI = (Cdkey)BaseUI.OpenPage(Tags.cdkey,false);
		tmpUI.Initialize();
	}
	
	void OnFactionAction(GameObject sender)
	{
		
		// Same level 25 gate as the faction art in UpdatePageByIndex.
		if(GlobalData.userInfo.level>=25)
		{
			FactionPageUI tmpUI = (FactionPageUI)BaseUI.OpenFunctionPage(Tags.factionPage);
			tmpUI.Initialize();
		}
		else
		{
			UIToast.Create(string.Format(Helper.GetLocalizationValue("Sz_open_level"),25));
		}
	}
	public KeepTimeGiftPage mKeepTimeGiftPage;
	void OnOpenTimingGift(GameObject sender)
	{
		NetworkManager.Instance.SendRequest(SFSObject.NewInstance(),Comands.opentiminggift,true,HandleTimingGift);
	}

	void HandleTimingGift(ISFSObject dt)
	{
		// Success fills the gift page from the response; code 2 stores 2, which hides the button
		// at the next page-1 redraw.
		int syncError = dt.GetInt("sync_error");
		
		Debug.Log("sync_error!!!!!!"+syncError);
		if(syncError==0)
		{
			mKeepTimeGiftPage.Initialize(dt);
		}
		else if(syncError == 2)
		{
			GlobalData.userInfo.timinggift_is_get = 2;
			
		}
	}
}
