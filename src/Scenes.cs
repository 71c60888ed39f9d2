using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scenes in their plainest working form: which objects, components, tags, inspector references and array
/// lengths the code needs. Art and the parts the code finds by name are made as blank placeholders by the engine.
/// </summary>
public static class Scenes
{
	// Page tag -> its BaseUI class[:U with the user-info bar][F with the bottom bar][P with the PvP bar]. Each page hangs
	// under the main camera, inactive, tagged and named with its tag.
	static readonly string[] Pages = {
		"mainPage:MainPageUI:UF", "pveUI:PveMainPage:UF", "pveItemUI:PveItemUI:UF", "heroLineUpUI:HeroLineUpUI:F", "heroBagPage:HeroBagUI:F",
		"lackOfFoodUI:LackOfFoodUI", "hirePage:HirePage", "vipPage:VipPage", "viplevelupPage:VipLevelUpPage", "pvpUI:PvpUI:FP",
		"pvpAttackItemUI:PvpAttackItemUI:P", "pvpPlunderItemUI:PvpAttackItemUI:P", "pvpTopUI:PvpRank", "pvpExchangeItemUI:PvpExchangeItemUI",
		"heroDetailPage2:HeroDetailUITwo", "heroDetailPage3:BaseHeroDetail", "equipUI:EquipUI", "equipUI2:EquipUITwo", "equipUI3:BaseEquipUI",
		"eventPage:EventPage", "missionPage:MissionPage:F", "giftPage:GiftPage", "cdkey:Cdkey", "shop:ShopScene", "buyInput:BuyInputScene", "pay:PayScene",
		"factionPage:FactionPageUI", "factionMemberPage:FactionMemberPageUI", "factionTotemPage:FactionTotemPageUI", "factionconversion:FactionExchangeUI",
		"factionchat:ChatWindow", "faction_fight_h:Faction_fight_h", "faction_fight_g:Faction_fight_g", "heroBagFuLingPage:HeroBagFuLingPageUI",
		"szSkillUI:SzSkillUI", "szInfoUI:InfoUI", "robFragsPage:SzRobFragsUI", "receiveItemUI:ReceiveItem", "playerInfoPage:PlayerInfoPage",
		"intensifyByItemUI:IntensifyByItemUI", "heroBagLineUpUI:HeroBagLineUpUI", "adjustLineUpUI:HeroAdjustLineUpUI", "heroBagEquipUI:HeroBagEquipUI",
		"heroBagInheritUI:HeroBagInheritUI", "inheritPage:InheriteUI", "skillUI:SkillUI", "tuJianPage:TuJianPage", "TurnPlateUI:TurnPlate",
		"meetOtherPlayers:MeetOtherPlayers", "uiMsgPage:UIMsgPage", "friendsPage:FriendsPage:F", "chatwindow:ChatWindow", "system_option:SystemOption",
		"levelUp:LevelUpPage", "heroUpgradeResult:HeroUpgradeResultUI", "equipmentUpgradeResult:EquipUpgradeResultUI",
		"dHirePage:DhirePage",
		"zhenRongUI:zhenRongUI",
	};

	// Class.field=length for the array fields that the code indexes (the inspector's array sizes).
	static readonly string[] ArrayLengths = {
		"BaseUI.labels=6", "BaseUI.sprites=2", "BaseUI.buttons=4", "MainPageUI.buttons=23",
		"AddReplaceHero.buttons=13", "BaseEquipUI.labels=5", "BuyInputScene.buttons=4", "BuyInputScene.labels=4", "ChatWindow.buttons=5",
		"DhirePage.m_AniList=4", "EventPage.m_AniList=4", "FactionMemberPageUI.labels=9", "FactionMemberPageUI.buttons=29", "FactionPageUI.labels=12",
		"FactionPageUI.buttons=22", "FactionTotemPageUI.buttons=3", "GiftPage.buttons=6", "HeroBagEquipUI.labels=12", "HeroBagEquipUI.buttons=13",
		"HeroBagIntensifyEquipUI.labels=14", "HeroBagIntensifyEquipUI.buttons=12", "HeroBagIntensifyUI.labels=14", "HeroBagIntensifyUI.buttons=12",
		"HeroBagUI.buttons=9", "HeroLineUpUI.labels=18", "HeroLineUpUI.buttons=8", "InheriteUI.texes=2", "IntensifyByItemUI.buttons=4",
		"MissionPage.buttons=11", "PlayerInfoPage.labels=27", "SkillUI.buttons=1", "SzSkillUI.switchSzSkillResults=3", "UIMsgPage.spoilHeros=4",
		"UIMsgPage.buttons=8", "MainPageUI.noBuildSz=5", "MainPageUI.buildingMaterials_normal=5", "MainPageUI.buildingMaterials_disable=5",
		"MainPageUI.buildingBackMats_normal=5", "MainPageUI.buildingBackMats_disable=5", "UIManager.cardFrames=6", "SzSkillUI.cottageSkills=5",
		"PveMainPage.m_Card=5", "HeroAdjustLineUpUI.buttons=3", "HeroAdjustLineUpUI.heroTransforms=5", "HeroAdjustLineUpUI.lineUpTransforms=2",
		"VictoryNew.m_Label=11", "VictoryNew.m_Btn=3", "Victory_Fanpai.mbtn=2", "Victory_Fanpai.m_Pai=4", "MissionFailNew.TypeObj=3",
		"MissionFailNew.mUItab=2", "MissionFailNew.m_btn=3", "WakeOfDeath.m_Label=3", "WakeOfDeath.Obj=2", "WakeOfDeath.m_Btn=2", "WakeOfDeath.m_Item=3",
		"ArrayCompare.uigrid=2", "ArrayCompare.mIcon=2", "ArrayCompare.mBtn=3", "ArrayCompare.mBack=2", "ArrayCompare.mAttackLabel=3",
		"ArrayCompare.mDefendLabel=3", "ArrayCompare.mDraggablePanel=2", "ControlFight.mAtkLabel=3", "ControlFight.mDefLabel=3",
		"ControlFight.mAtkSprite=1", "ControlFight.mDefSprite=1", "ControlFight.mAtkTexture=2", "ControlFight.mDefTexture=2", "ControlFight.m_label=3",
		"UpdateHeroInfo.HeroUIList=5", "BoundUI.mStars=5", "VictoryStyle.FrameList=3", "VictoryStyle.ContentList=8", "RestrainUI.mSprite=5",
		"PvpAttackItemUI.OnDown=3", "PvpAttackItemUI.OnDownfont=3", "PvpAttackItemUI.OnUp=3", "PvpAttackItemUI.OnUpfont=3", "PvpAttackItemUI.TabGame=3",
		"ShopScene.OnDown=3", "ShopScene.OnDownfont=3", "ShopScene.OnUp=3", "ShopScene.OnUpfont=3", "ShopScene.uigrid=3", "ShopScene.mUIScrollView=3",
		"ShopScene.TabGame=3", "PveItemUI.uigrid=5", "PveItemUI.m_sprite=5", "PveItemUI.mGameObj=5", "PveItemUI.mTexture=3", "PveItemUI.mDraggablePanel=5",
		"YclsPage.mTab=5", "YclsPage.mHeroList=3", "YclsPage.A_F=2", "YclsRankPage.Btn1=2", "YclsRankPage.Btn2=2", "YclsRankPage.Btn3=2",
		"DhireResultAnimation.animatorControllers=2", "LackOfFoodUI.mBtn=2", "FactionMemberPageUI.joinRequireLvToggles=5",
		"FactionMemberPageUI.joinRequireSilverToggles=4", "CreateCharacter.mBtn=3",
		"NewGuideMain.mObjList=3",
		"HeroBagLineUpUI.labels=12",
		"BaseHeroDetail.setskill_lbls=8",
		"TuJianPage.buttons=13",
		"PvpAttackItemUI.mBtnTab=3",
		"YclsPage.mInfo=8",
		"YclsPage.mInfo3=8",
		"YclsRankPage.YclsRankBtn=3",
		"BoundUI.HeroNum=2",
		"HeroUI.mStar=5",
		"ControlFight.mUIAtlas=1",
		"ControlFight.mUIAtlasGray=1",
		"ControlFight.mUIFont=2",
	};

	// Class.field=name,name… for the array slots that the code tells apart by name (the prefab's object names).
	static readonly string[] ArrayNames = {
		"HeroBagUI.buttons=Button_hero,Button_item,Button_equ,Button_armor,Button_skill",
		"WxSkillHeroSelectionUI.wxSkillTransArr=1,2,3,4,5", "InheriteUI.buttons=Button_return,Card_1,Card_2,Button_chuancheng", "HirePage.cards=1,2,3,4",
		// The battle's result panels' buttons carry their choice (ControlFight.OnEnd, ArrayCompare.OnEnd): replay, go on and
		// compare after a victory; replay, leave and compare after a defeat; give up and revive; the comparison's two tabs
		// and its close.
		"VictoryNew.m_Btn=0,1,2", "MissionFailNew.m_btn=0,3,2", "WakeOfDeath.m_Btn=0,1", "ArrayCompare.mBtn=0,1,2",
		"Victory_Fanpai.mbtn=mbtn0,3", // the card-flip page's close (its own OnClose, by no name) and leave (OnEnd's 3)
	};

	// Class.field or Class/path of the lists that the code fills with the items it makes (named by their index), which
	// hold no item until the code makes it (Engine.Lists).
	static readonly string[] Lists = {
		"PveItemUI.uigrid", "ShopScene.uigrid", "FactionExchangeUI.uigrid", "IntensifyByItemUI.itemGrid", "PvpExchangeItemUI.uigrid",
		"PvpRank.uigrid", "FriendsPage.friendsItemParent", "FriendsPage.findfriendsItemParent", "MeetOtherPlayers.Uigrid", "YclsPage.m5uigrid",
		"YclsRankPage.uigrid", "GameAnnouncement/box/scrollview/uigrid", "PayScene/Centre/boxs/content/uigrid", "VipPage/Centre/tequan/scrollview/Table",
	};

	static Transform contents;

	// A page's object is named as the guides name it, its tag with a capital (MainPage, HeroLineUpUI); the recruitment
	// page keeps its tag, the name DhireResultAnimation tells it by.
	static string PageName(string tag)
	{
		return tag == "dHirePage" ? tag : char.ToUpper(tag[0]) + tag.Substring(1);
	}

	static T At<T>(string tag) where T : Component
	{
		return contents.Find(PageName(tag)).GetComponent<T>();
	}

	public static void Register()
	{
		Engine.Scenes["Login"] = Login;
		Engine.Scenes["Main"] = Main;
		Engine.Scenes["Debug"] = DebugTools;
	}

	static void Login()
	{
		Add<SmallUI>("SmallUI");
		Add<NetworkManager>("NetworkManager");
		Add<XMCallbackMessage>(XMCallbackMessage.GAME_OBJECT_NAME);
		CreateCharacter create = (CreateCharacter)Sized(Add<CreateCharacter>("CreateCharacter"));
		// The hero buttons are named by their index (OnClickHero parses the name).
		for (int i = 0; i < create.mBtn.Length; i++)
		{
			create.mBtn[i].gameObject.name = i.ToString();
			OnClick(create.mBtn[i].gameObject, create, "OnClickHero");
		}
		OnClick(create.ShaiZi.gameObject, create, "RandomName");
		Button(create, "submit", "SubmitPlayerData");
		create.gameObject.SetActive(false);
		LoginRegisterController login = Add<LoginRegisterController>("Login");
		login.mCreateCharacter = create.gameObject;
	}

	// The main camera with the UI root under it, and the scene's tip box and network manager.
	static GameObject UIRoot()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		GameObject root = NewChild(camera, "UI Root");
		root.tag = Tags.mainUIPanel;
		root.AddComponent<UIPanel>();
		// A page that the scene lacks is made by the code under the root when it opens (BaseUI.OpenPage).
		Engine.Lists.Add(root.transform);
		Add<SmallUI>("SmallUI");
		Add<NetworkManager>("NetworkManager");
		return root;
	}

	static void Main()
	{
		GameObject root = UIRoot();
		UIManager manager = Add<UIManager>("UIManager");
		// The bars hang under Panel_UI (the bottom bar as Functions), the pages under Panel_contents, where the guides' paths
		// find them (PageName); BaseUI finds the pages by tag (GameController caches them at load).
		Transform panelUI = NewChild(root, "Panel_UI").transform;
		contents = NewChild(root, "Panel_contents").transform;
		manager.userinfoUI = Page<UserInfoUI>(panelUI, "UserInfoUI", false);
		manager.functionsUI = Page<BottomFunctionsUI>(panelUI, "Functions", true);
		manager.PvpFunctionsUI = Page<PvpUinfoFunctionsUI>(panelUI, "PvpUinfoFunctionsUI", false);
		foreach (string entry in Pages)
		{
			string[] kv = entry.Split(':');
			GameObject go = new GameObject(PageName(kv[0]));
			go.SetActive(false);
			go.tag = kv[0];
			go.transform.parent = contents;
			BaseUI page = (BaseUI)Sized(go.AddComponent(Type.GetType(kv[1])));
			string bars = kv.Length > 2 ? kv[2] : string.Empty;
			page.hasUserInfo = bars.Contains("U");
			page.hasFunctions = bars.Contains("F");
			page.PvpFunctions = bars.Contains("P");
		}
		MainPageBuildings(At<MainPageUI>(Tags.mainPage));
		// The tavern's cards lie under "cards", where the hire guide finds them.
		HirePage hire = At<HirePage>(Tags.hirePage);
		Transform cards = new GameObject("cards").transform;
		cards.parent = hire.transform;
		foreach (Transform card in hire.cards)
		{
			card.parent = cards;
			card.gameObject.AddComponent<BoxCollider>();
		}
		// The cottage skill slots are named by their 1-based index (the tapped slot's last digit).
		Transform[] slots = At<SzSkillUI>(Tags.szSkillUI).cottageSkills;
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].name = "skill_" + (i + 1);
		}
		// The profile's inspector buttons: back and the VIP details.
		PlayerInfoPage profile = At<PlayerInfoPage>(Tags.playerInfoPage);
		GameObject back = profile.transform.Find("Button_back").gameObject;
		EventDelegate.Add(back.AddComponent<UIButton>().onClick, () => profile.OnReturnAction(back));
		GameObject vip = profile.transform.Find("Button_vip").gameObject;
		EventDelegate.Add(vip.AddComponent<UIButton>().onClick, () => profile.OnVIPDetailAction(vip));
		// Buttons take touches through their colliders (the tutorial copies the collider it highlights).
		for (int i = 1; i <= 6; i++)
		{
			manager.functionsUI.transform.Find("Functions/ScrollView/UIGrid/button_" + i).gameObject.AddComponent<BoxCollider>();
		}
		manager.levelUpPage = At<LevelUpPage>(Tags.levelUp);
		HeroPages();
		// The hero pages' buttons that the tutorials highlight take touches through their colliders.
		foreach (string button in new[] { "HeroBagLineUpUI/box/buttons/Button_replace", "HeroLineUpUI/equipTrans0/empty", "HeroLineUpUI/Centre/buttons/Button_qianghua",
			"HeroLineUpUI/Centre/buttons/Button_chuancheng", "IntensifyByItemUI/buttons3", "HeroBagEquipUI/box/buttons/Button_replace", "InheritPage/Centre/Card_2",
			"InheritPage/Centre/Button_chuancheng", "HeroBagInheritUI/box/buttons/Button_replace", "SzSkillUI/buttons1" })
		{
			contents.Find(button).gameObject.AddComponent<BoxCollider>();
		}
		ShopTabs(At<ShopScene>(Tags.shop));
		// The gift page's sign-in tiles lie in a scroll view (GiftPage scrolls it to the day that may be taken).
		GiftPage gifts = At<GiftPage>(Tags.giftPage);
		InScrollView(gifts.signInItemParent, gifts.transform);
		// Its first-recharge claim button (buttons[4]) lies two levels under the gift's box (giftTrans, named after the gift).
		GameObject claim = new GameObject("claim");
		claim.transform.parent = gifts.firstRechargePage.transform.Find("giftTrans");
		gifts.buttons[4].transform.parent = claim.transform;
		MissionChests(At<MissionPage>(Tags.missionPage));
		// The slot machine's reel speeds as the inspector sets them (the code's field values are the script defaults): a
		// reel moves one 105-unit item a frame at 30 fps and slows at once to a third of that, so the ease onto the result
		// closes within a frame.
		EventPage events = At<EventPage>(Tags.eventPage);
		events.speed = 3150f;
		events.slowSpeed = 1050f;
		events.slowDownSpeed = 30f;
		// Its back button, as the shop's (the inspector's only way to OnReturnAction).
		Button(events, "Button_back", "OnReturnAction");
		// The lucky wheel's twelve boxes each hold the frame that marks a drawn box (hidden on the others).
		for (int i = 1; i <= 12; i++)
		{
			events.transform.Find("Centre/birthbox/turnplate/boxs/box_" + i + "/frame");
		}
		SocialPages();
		Pvp();
		Guild();
		Button(manager.userinfoUI, "system", "OnSystem");
		// The settings page: its toggles are named 1 (music) and 2 (sound), as OnClickTab reads them.
		SystemOption option = At<SystemOption>(Tags.system_option);
		option.mUIToggleMusic.name = "1";
		option.mUIToggleEffect.name = "2";
		OnClick(option.mUIToggleMusic.gameObject, option, "OnClickTab");
		OnClick(option.mUIToggleEffect.gameObject, option, "OnClickTab");
		Button(option, "close", "OnClose");
		Button(option, "logout", "OnLogout");
		Button(option, "announcement", "OnAnnouncement");
		Sized(manager);
		manager.highGradeCardEffect.SetActive(false);
		ControlFight fight = Page<ControlFight>(root.transform, "ControlFight", false);
		Add<ChatMain>("ChatMain");
		Add<ChatFactionMain>("ChatFactionMain");
		Add<SystemFactionMain>("SystemFactionMain");
		// The XM SDK answers (pay, sign-in) by a message to this object.
		Add<XMCallbackMessage>(XMCallbackMessage.GAME_OBJECT_NAME);
		GameObject guide = new GameObject("NewGuideMain");
		guide.SetActive(false);
		NewGuideMain guideMain = guide.AddComponent<NewGuideMain>();
		// The tutorial finds the parts it highlights under the UI root.
		guideMain.mMain = root;
		Sized(guideMain);
		// The backdrop that HireGuide leaves over the page when its suspended step ends takes the tap that goes on
		// (ControlEvents redraws the running tutorial's step).
		guideMain.mTran_back.AddComponent<BoxCollider>();
		UIEventListener.Get(guideMain.mTran_back).onClick = go => guideMain.ControlEvents();
		guide.AddComponent<PveGuide>();
		guide.AddComponent<HireGuide>();
		guide.AddComponent<HeroAddGuide>();
		guide.AddComponent<EquipAddGuide>();
		guide.AddComponent<HeroUpgradeGuide>();
		guide.AddComponent<BuildingGuide>();
		guide.AddComponent<PlunderGuide>();
		guide.AddComponent<InheriteGuide>();
		guide.AddComponent<DbattleGuide>();
		guide.SetActive(true);
		SizeAll(root.transform.parent.gameObject);
		Pve(At<PveMainPage>(Tags.pveUI), fight);
		GameObject controller = new GameObject("GameController");
		controller.tag = Tags.gameController;
		controller.AddComponent<GameController>();
	}

	// The main page's swipe: the buildings' scroll view (buildings/scrollview) holds in its grid page 1 (the main
	// buttons, with the tavern's, kuaihuolin) and pages 2-6 (one building each, named by page index); buttons[0-4] sit in
	// their building's container and buttons[6-10] are its collect icon. The line-up's places are hero_1 to hero_15 (by
	// battle order) under Contents/LineUp/LineUpHeros/UIGrid.
	static void MainPageBuildings(MainPageUI page)
	{
		page.buildingDragablePanel.name = "scrollview";
		page.buildingDragablePanel.transform.parent = page.transform.Find("buildings");
		Transform grid = page.buildingDragablePanel.transform.Find("uigrid");
		grid.GetComponent<UIGrid>();
		grid.GetComponent<UICenterOnChild>();
		for (int i = 1; i <= 6; i++)
		{
			GameObject container = new GameObject(i.ToString());
			container.transform.parent = grid;
			container.AddComponent<UIDragScrollView>();
			if (i == 1)
			{
				page.buttons[5].name = "kuaihuolin";
				page.buttons[5].transform.parent = container.transform;
			}
			else
			{
				page.buttons[i - 2].transform.parent = container.transform;
				page.buttons[i + 4].name = "res_1";
				page.buttons[i + 4].transform.parent = container.transform;
			}
		}
		// The page's buttons and the line-up's hero buttons take touches through their colliders.
		foreach (GameObject button in page.buttons)
		{
			button.AddComponent<BoxCollider>();
		}
		for (int i = 0; i < page.heroSpaces.Length; i++)
		{
			Transform space = page.heroSpaces[i];
			space.name = "hero_" + (i + 1);
			space.parent = page.transform.Find("Contents/LineUp/LineUpHeros/UIGrid");
			foreach (string name in new[] { "plus_button", "info_button", "lock_button" })
			{
				space.Find(name).gameObject.AddComponent<BoxCollider>();
			}
		}
		// The announcement shows only when the load finds the tutorials done; its close button (an inspector call) goes
		// on to the sign-in.
		page.mGame_Announcement.gameObject.SetActive(false);
		// The sign-in wheel, the VIP bag's box and the timed gifts are pop-ups, hidden until asked for.
		page.transform.Find("TdTurntable").gameObject.SetActive(false);
		page.TipBox.gameObject.SetActive(false);
		page.mKeepTimeGiftPage.gameObject.SetActive(false);
		GameObject close = page.mGame_Announcement.transform.Find("Button_close").gameObject;
		EventDelegate.Add(close.AddComponent<UIButton>().onClick, page.OnClickMain);
		// The building's upgrade (or activation) button; the four fragment buttons of the building shown.
		page.transform.Find("buildings/build_1/resource/button").gameObject.AddComponent<BoxCollider>();
		Transform frags = page.transform.Find("buildings/build_1/bottons");
		for (int i = 1; i <= 4; i++)
		{
			GameObject frag = new GameObject("frag_" + i);
			frag.transform.parent = frags;
			frag.AddComponent<UIButton>();
			frag.AddComponent<BoxCollider>();
		}
	}

	// The guild pages: list slots and member rows are their own buttons, named as their handlers parse them.
	static void Guild()
	{
		FactionPageUI faction = At<FactionPageUI>(Tags.factionPage);
		for (int i = 0; i < faction.factionsTransList.Length; i++)
		{
			faction.factionsTransList[i].name = (i + 1).ToString();
			faction.buttons[2 + i] = faction.factionsTransList[i].gameObject;
		}
		// The manor's posts, leader to officer (Faction_position_1-4), named by the positions the reply gives.
		for (int i = 1; i <= 4; i++)
		{
			Child(faction.postNameTrans, "NO." + i);
		}
		OnClick(faction.transform.Find("create_page/buy").gameObject, faction, "BuyFactionF");
		Button(faction, "back", "OnClickBack");
		FactionMemberPageUI members = At<FactionMemberPageUI>(Tags.factionMemberPage);
		for (int i = 0; i < 5; i++)
		{
			members.buttons[3 + i] = members.factionMemberTransList[i].gameObject;
			members.buttons[22 + i] = members.applyMemberTransList[i].gameObject;
			members.buttons[16 + i].name = (i + 1).ToString();
		}
		// The join conditions: the value follows an 11-letter (level) or 9-letter (silver) name, one toggle group each.
		int[] levels = { 25, 30, 40, 50, 55 };
		int[] silvers = { 0, 500000, 1000000, 3000000 };
		for (int i = 0; i < levels.Length; i++)
		{
			members.joinRequireLvToggles[i].name = "joinRequire" + levels[i];
			members.joinRequireLvToggles[i].group = 1;
		}
		for (int i = 0; i < silvers.Length; i++)
		{
			members.joinRequireSilverToggles[i].name = "joinMoney" + silvers[i];
			members.joinRequireSilverToggles[i].group = 2;
		}
		// The battle list: five rival slots named 1-5, the tip box's attack and cancel buttons, refresh and back.
		Faction_fight_h battle = At<Faction_fight_h>(Tags.faction_fight_h);
		for (int i = 1; i <= 5; i++)
		{
			OnClick(battle.uigrid.Find(i.ToString()).gameObject, battle, "OnClickTab");
		}
		OnClick(battle.TipBox.transform.Find("AttackButton").gameObject, battle, "OnClickBattle");
		OnClick(battle.TipBox.transform.Find("CancelButton").gameObject, battle, "OnClickBattle");
		Button(battle, "refresh", "OnRefresh");
		Button(battle, "back", "OnClickBack");
		// The totems, named by type, and the sacrifice's chain: each hero's glow ends in OnFaGuangFinish (its trail then
		// flies to the totem), the totem's shake ends in OnDouDongFinish. Both animators wait, off, until the code starts them.
		FactionTotemPageUI totem = At<FactionTotemPageUI>(Tags.factionTotemPage);
		totem.gameObject.AddComponent<FactionTotemPageAnimation>();
		for (int i = 0; i < totem.totemTransArr.Length; i++)
		{
			totem.totemTransArr[i].name = (i + 1).ToString();
			GameObject build = totem.totemTransArr[i].Find("build").gameObject;
			Animator shake = build.AddComponent<Animator>();
			shake.enabled = false;
			shake.Clips[string.Empty] = new AnimationClip { events = new[] { new AnimationEvent { functionName = "OnDouDongFinish", time = 0.5f } } };
			build.AddComponent<FactionTotemPageAnimCallBack>();
		}
		foreach (Transform hero in totem.heroTransArr)
		{
			GameObject glow = hero.Find("tutengjuese").gameObject;
			glow.SetActive(false);
			glow.AddComponent<Animator>().Clips[string.Empty] = new AnimationClip { events = new[] { new AnimationEvent { functionName = "OnFaGuangFinish", time = 0.5f } } };
			glow.AddComponent<FactionTotemPageAnimCallBack>();
		}
		// The hero picker: its two sections (five and four stars) in a table inside a scroll view.
		HeroBagFuLingPageUI picker = At<HeroBagFuLingPageUI>(Tags.heroBagFuLingPage);
		GameObject scroll = new GameObject("scroll");
		scroll.transform.parent = picker.transform;
		scroll.AddComponent<UIScrollView>();
		picker.otherParent.parent = scroll.transform;
		// Each section holds its tiles and a pager (page and count labels, previous and next buttons) that is hidden
		// with eight heroes or fewer; the paging handlers read the section's name two levels up from the button.
		for (int k = 0; k < 2; k++)
		{
			Transform section = picker.otherParent.Find("star_level_" + (k + 1));
			Transform pager = section.Find("pager");
			foreach (Transform tile in k == 0 ? picker.heroTransforms_1 : picker.heroTransforms_2)
			{
				tile.parent = section;
			}
			for (int i = 2 * k; i < 2 * k + 2; i++)
			{
				picker.labels[i].transform.parent = pager;
				picker.buttons[i].transform.parent = pager;
			}
		}
	}

	// The hero pages' scroll views: each grid hangs in a scroll view inside its region.
	static void HeroPages()
	{
		HeroBagUI bag = At<HeroBagUI>(Tags.heroBagPage);
		InScrollView(bag.itemParent, bag.itemRegion.transform);
		InScrollView(bag.otherParent, bag.otherRegion.transform);
		// The skill tab is the skill browser on the bag page itself.
		SkillBrowser((WxSkillHeroSelectionUI)Sized(bag.gameObject.AddComponent<WxSkillHeroSelectionUI>()), bag.skillRegion.transform);
		// The inheritance picker, as the inheritance guide names its parts: the skill's heroes (hero_0…) in
		// box/skill/skill_box/box/uigrid, the replace button in box/buttons.
		HeroBagInheritUI inherit = At<HeroBagInheritUI>(Tags.heroBagInheritUI);
		SkillBrowser(inherit, inherit.transform);
		inherit.skillHeroParent.name = "uigrid";
		inherit.skillHeroParent.parent.parent = inherit.transform.Find("box/skill/skill_box");
		inherit.skillHeroParent.parent.name = "box";
		inherit.heroItemPrefab.AddComponent<BoxCollider>();
		ReplaceButton(inherit, inherit.buttons[2]);
		// The inheritance card's animator: its clip ends with InheritAnimation.EndAnimation (time taken as 1 s).
		InheriteUI inheritPage = At<InheriteUI>(Tags.inheritPage);
		inheritPage.mAnimator = inheritPage.mInheritAnimation.gameObject.AddComponent<Animator>();
		inheritPage.mAnimator.Clips[string.Empty] = Clip("EndAnimation", 1f);
		HeroBagLineUpUI pick = At<HeroBagLineUpUI>(Tags.heroBagLineUpUI);
		StarSections(pick, "hero", pick.otherParent, pick.heroTransforms_1, pick.heroTransforms_2, pick.heroTransforms_3, pick.heroTransforms_4, pick.heroTransforms_5);
		HeroBagEquipUI equips = At<HeroBagEquipUI>(Tags.heroBagEquipUI);
		StarSections(equips, "equip", equips.otherParent, equips.equipTransforms_1, equips.equipTransforms_2, equips.equipTransforms_3, equips.equipTransforms_4, equips.equipTransforms_5);
		// The line-up page's slot buttons are the slots' own parts: add or show each equipment, show the skill.
		HeroLineUpUI lineUp = At<HeroLineUpUI>(Tags.heroLineUpUI);
		lineUp.buttons[0] = lineUp.equipTrans[0].Find("empty").gameObject;
		lineUp.buttons[1] = lineUp.equipTrans[0].Find("not_empty").gameObject;
		lineUp.buttons[2] = lineUp.equipTrans[1].Find("empty").gameObject;
		lineUp.buttons[3] = lineUp.equipTrans[1].Find("not_empty").gameObject;
		lineUp.buttons[4] = lineUp.skillTrans.Find("not_empty").gameObject;
		// The hero's own buttons lie in Centre/buttons: replace, intensify, and inherit (Button_chuancheng, as the
		// inheritance guide names it).
		string[] heroButtons = { "Button_replace", "Button_qianghua", "Button_chuancheng" };
		for (int i = 0; i < heroButtons.Length; i++)
		{
			lineUp.buttons[5 + i].name = heroButtons[i];
			lineUp.buttons[5 + i].transform.parent = lineUp.transform.Find("Centre/buttons");
		}
		// The inheritance page's two cards and its start button lie in its Centre.
		for (int i = 1; i < inheritPage.buttons.Length; i++)
		{
			inheritPage.buttons[i].transform.parent = inheritPage.transform.Find("Centre");
		}
		// The recruitment reel: thirty cards of five stars. Its speeds are inspector values the files do not give; these
		// spin a loop of the reel (4200) in a second and land the drawn card within a few seconds.
		DhirePage dHire = At<DhirePage>("dHirePage");
		dHire.speed = 4200f;
		dHire.slowSpeed = 700f;
		InScrollView(dHire.displayAreaTrans, dHire.transform);
		foreach (Transform reelCard in dHire.heros)
		{
			for (int k = 1; k <= 5; k++)
			{
				reelCard.Find("stars/star_" + k);
			}
		}
		// The handbook: the element toggles (NGUI group 1, named by element) in the region's "nature" part, the star
		// filter's names (inspector strings; taken as these) on its buttons, a recommended line-up column per type.
		TuJianPage tuJian = At<TuJianPage>(Tags.tuJianPage);
		UIToggle[] toggles = { tuJian.goldToggle, tuJian.woodToggle, tuJian.waterToggle, tuJian.fireToggle, tuJian.earthToggle, tuJian.allToggle };
		string[] elements = { "gold", "wood", "water", "fire", "earth", "all" };
		tuJian.starNames = new string[] { "全部", "一星", "二星", "三星", "四星", "五星" };
		for (int i = 0; i < 6; i++)
		{
			toggles[i].name = elements[i];
			toggles[i].group = 1;
			toggles[i].transform.parent = tuJian.tujianRegion.transform.Find("nature");
			tuJian.buttons[(int)UIButtons.AllStarButton + i].transform.Find("Label").GetComponent<UILabel>().text = tuJian.starNames[i];
		}
		tuJian.recommendRegion.transform.Find("uigrid/" + (int)RecommendLineUpType.RaceFirst);
		tuJian.recommendRegion.transform.Find("uigrid/" + (int)RecommendLineUpType.LevelFirst);
		// Each line-up panel of the quick switch: five hero seats and five bases.
		foreach (Transform panel in At<HeroAdjustLineUpUI>(Tags.adjustLineUpUI).lineUpTransforms)
		{
			for (int i = 0; i < 5; i++)
			{
				panel.Find("heros/" + i);
				panel.Find("bases/" + i);
			}
		}
	}

	// A picker of heroes or equipment (kind): a section per star (star_level_1 holds five stars) in the table
	// box/<kind>/<kind>_box/box/uigrid, each with its eight tiles (<kind>_0 to _7) and its pager's two labels; its add or
	// replace button in box/buttons.
	static void StarSections(BaseUI page, string kind, Transform otherParent, params Transform[][] tiles)
	{
		otherParent.name = "uigrid";
		InScrollView(otherParent, page.transform.Find("box/" + kind + "/" + kind + "_box"));
		otherParent.parent.name = "box";
		ReplaceButton(page, page.buttons[11]);
		for (int k = 0; k < tiles.Length; k++)
		{
			Transform section = otherParent.Find("star_level_" + (k + 1));
			for (int i = 0; i < tiles[k].Length; i++)
			{
				tiles[k][i].name = kind + "_" + i;
				tiles[k][i].parent = section;
				tiles[k][i].gameObject.AddComponent<BoxCollider>();
			}
			page.labels[2 * k].transform.parent = section.Find("page");
			page.labels[2 * k + 1].transform.parent = section.Find("page");
		}
	}

	static void ReplaceButton(BaseUI page, GameObject button)
	{
		button.name = "Button_replace";
		button.transform.parent = page.transform.Find("box/buttons");
	}

	// The strip of skill names (centred on the chosen one) and the grid of its heroes, each in a scroll view.
	static void SkillBrowser(WxSkillHeroSelectionUI browser, Transform region)
	{
		InScrollView(browser.skillNameParent, region);
		browser.skillNameParent.gameObject.AddComponent<UICenterOnChild>();
		browser.skillNameItemPrefab.AddComponent<UICenterOnClick>();
		InScrollView(browser.skillHeroParent, region);
	}

	// The grid hangs in a scroll view (with its panel) inside the region.
	static void InScrollView(Transform grid, Transform region)
	{
		GameObject view = new GameObject(grid.name + "View");
		view.transform.parent = region;
		view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollView>();
		grid.parent = view.transform;
	}

	// The shop's tab buttons are named "0" to "2" and hold their tab's sprites; the inspector sends their clicks to OnTab.
	static void ShopTabs(ShopScene shop)
	{
		for (int i = 0; i < 3; i++)
		{
			GameObject tab = new GameObject(i.ToString());
			tab.transform.parent = shop.transform;
			foreach (UISprite s in new UISprite[] { shop.OnDown[i], shop.OnDownfont[i], shop.OnUp[i], shop.OnUpfont[i] })
			{
				s.transform.parent = tab.transform;
			}
			OnClick(tab, shop, "OnTab");
		}
	}

	// The mission page's liveness chests: three on the daily page (matched to gifts 1-3 by position) and the chest shown
	// in the chest page, whose claim button (buttons[6]) is its child "Button".
	static void MissionChests(MissionPage mission)
	{
		Transform chests = mission.dailyMissionPage.transform.Find("huoyuedu/items");
		for (int i = 1; i <= 3; i++)
		{
			new GameObject("baoxiang_" + i).transform.parent = chests;
		}
		GameObject chest = new GameObject("chest");
		chest.transform.parent = mission.liBaoPage.transform.Find("scrollview/uigrid");
		mission.buttons[6].name = "Button";
		mission.buttons[6].transform.parent = chest.transform;
	}

	// The campaign map's three chapter slides (the map centres on them) and the battle screen: the parts its code reaches
	// through the inspector with the clips whose events move the battle on; the result panels start hidden (they wake
	// only when a battle ends).
	static void Pve(PveMainPage map, ControlFight fight)
	{
		map.mUIScrollView = NewChild(map.gameObject, "ScrollView").AddComponent<UIScrollView>();
		GameObject slides = NewChild(map.mUIScrollView.gameObject, "Grid");
		map.mUIGrid = slides.AddComponent<UIGrid>();
		map.mUICenterOnChild = slides.AddComponent<UICenterOnChild>();
		for (int i = 0; i < 3; i++)
		{
			NewChild(slides, i.ToString());
		}
		// The stages' back button; the wheel's meeting page: add as friend ("1") and close.
		MeetOtherPlayers meet = At<MeetOtherPlayers>(Tags.meetOtherPlayers);
		PveItemUI stages = At<PveItemUI>(Tags.pveItemUI);
		Button(stages, "back", "OnClickBack");
		// Each chapter's stage grid lies in its scroll view, as centre/N/uigridN (N from 1), where the guides find the cards.
		for (int i = 0; i < stages.uigrid.Length; i++)
		{
			stages.mDraggablePanel[i].name = (i + 1).ToString();
			stages.mDraggablePanel[i].transform.parent = stages.transform.Find("centre");
			stages.uigrid[i].name = "uigrid" + (i + 1);
			stages.uigrid[i].transform.parent = stages.mDraggablePanel[i].transform;
		}
		// A stage card's defence mark (D/obj), which the defence guide highlights, takes touches through its collider.
		((GameObject)Resources.Load("Prefabs/UI/item/pve_item_1")).transform.Find("D/obj").gameObject.AddComponent<BoxCollider>();
		Button(meet, "1", "OnAdd");
		Button(meet, "0", "OnClose");
		Battle(fight);
	}

	static void Battle(ControlFight fight)
	{
		TileAnimation tile = fight.gameObject.AddComponent<TileAnimation>();
		Sized(tile);
		tile.mAttackUI.IsAttack = true;
		tile.mCamera.SetActive(false);
		fight.mbtn.transform.parent = tile.mCamera.transform;
		AttackAnimation attack = tile.mAttackAnimation;
		attack.mAnimator = attack.gameObject.AddComponent<Animator>();
		foreach (string state in new string[] { "Attack", "Defend", "Draw" })
		{
			attack.mAnimator.Clips[state] = Clip("AttackHpEnd", 0.8f, "Attack4End", 1.2f);
		}
		VictoryStyle style = fight.mVictoryNew.mVictoryStyle;
		style.mAnimator = style.gameObject.AddComponent<Animator>();
		style.mAnimator.Clips["Type=1"] = Clip("PlaySound", 0.1f, "AniPlayEnd1", 1f);
		// The victory's buttons lie in its Main, which its intro hides until the rewards are counted.
		foreach (UIButton button in fight.mVictoryNew.m_Btn)
		{
			button.transform.parent = fight.mVictoryNew.transform.Find("Main");
		}
		Victory_Fanpai flip = fight.mVictoryNew.mVictory_Fanpai;
		flip.mVvictory_shuffle.m_Ani = flip.mVvictory_shuffle.gameObject.AddComponent<Animator>();
		flip.mVvictory_shuffle.m_Ani.Clips["zhandouslidz"] = Clip("GameShow", 0.2f, 0, "GameShow", 0.3f, 1, "GameShow", 0.4f, 2, "GameShow", 0.5f, 3, "Type1AniEnd1", 1f);
		for (int i = 0; i < flip.m_Pai.Length; i++)
		{
			Ani_Fanpai card = flip.m_Pai[i];
			card.mPanel = card.gameObject.AddComponent<UIPanel>();
			card.mBg = NewChild(card.gameObject, "bg").AddComponent<UISprite>();
			card.mFanpai2 = NewChild(card.gameObject, "fanpai2").AddComponent<Fanpai2>();
			card.mFanpai2.m_Ani2 = card.mFanpai2.gameObject.AddComponent<Animator>();
			card.mFanpai2.m_Ani2.Clips["yihuodedz"] = Clip("Type1AniEnd2", 0.6f);
			UIEventListener.Get(card.gameObject).onClick = flip.OnCard;
		}
		foreach (Component panel in new Component[] { fight.mVictoryNew, fight.mMissionFailNew, fight.mWakeOfDeath, fight.mArrayCompare, flip })
		{
			panel.gameObject.SetActive(false);
		}
		SizeAll(fight.gameObject);
		// Each side's row of portraits.
		foreach (BoundUI side in new BoundUI[] { tile.mAttackUI, tile.mDefendUI })
		{
			for (int i = 0; i < side.HeroUIList.Length; i++)
			{
				side.HeroUIList[i].transform.localPosition = new Vector3(100 * i, 0, 0);
			}
		}
		fight.gameObject.SetActive(true);
	}

	// The first commit's test tools as a developer's scene holds them (the host loads it once logged in: --scene Debug).
	static void DebugTools()
	{
		// The bars that a page hides or shows when it opens (awake before the pages).
		UIManager manager = Add<UIManager>("UIManager");
		GameObject root = UIRoot();
		Add<XMCallbackMessage>(XMCallbackMessage.GAME_OBJECT_NAME);
		manager.userinfoUI = Page<UserInfoUI>(root.transform, "UserInfoUI", false);
		manager.functionsUI = Page<BottomFunctionsUI>(root.transform, "BottomFunctionsUI", false);
		manager.PvpFunctionsUI = Page<PvpUinfoFunctionsUI>(root.transform, "PvpUinfoFunctionsUI", false);
		manager.levelUpPage = Page<LevelUpPage>(root.transform, Tags.levelUp, false);
		// The load test: its loop's interval (seconds, read from the input's label) and its client count (applied on
		// submit), and a button per command, named after it.
		TestNet net = (TestNet)Sized(Add<TestNet>("TestNet"));
		net._uiInput.label = NewChild(net._uiInput.gameObject, "Label").AddComponent<UILabel>();
		net._uiInput.value = "5";
		net.Conut = 2;
		net._NumInput.value = "2";
		EventDelegate.Add(net._NumInput.onSubmit, net.OnChange);
		Button(net, Comands.register, "OnClickSend");
		Button(net, Comands.load, "OnClickSend");
		// Its loop resends the last command clicked, never register: none until one is.
		net.mObj = net.transform.Find(Comands.register).gameObject;
		// The system message panel: a tap on it sends its content to the guild.
		SystemTest panel = (SystemTest)Sized(NewChild(root, "SystemTest").AddComponent<SystemTest>());
		panel.mContent.value = "test";
		panel.mFaction_id.value = "1";
		// The SDK's buttons (OnGUI).
		Add<Test>("Test");
		// The hero, stage and chapter tables as TextAssets.
		TestInit init = Add<TestInit>("TestInit");
		string config = Path.Combine(Application.dataPath, "Config");
		init.heros = new TextAsset(File.ReadAllText(Path.Combine(config, "prisalio_hero.txt")));
		init.pve = new TextAsset(File.ReadAllText(Path.Combine(config, "prisalio_pve.txt")));
		init.PvePlot = new TextAsset(File.ReadAllText(Path.Combine(config, "prisalio_pve_principal.txt")));
		Add<ResupdateTest>("ResupdateTest");
		// The battle screen playing TestData's made-up battle, with its round log; hidden until UIBtnTest shows it.
		ControlFight fight = Page<ControlFight>(root.transform, "ControlFight", false);
		fight.IsTest = true;
		fight.IsShowLog = true;
		SizeAll(fight.gameObject);
		Battle(fight);
		fight.gameObject.SetActive(false);
		UIBtnTest toggle = Add<UIBtnTest>("UIBtnTest");
		toggle.go = fight.gameObject;
		OnClick(toggle.gameObject, toggle, "OnClickBtn");
	}

	static GameObject NewChild(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A clip's events: method name, time in seconds and, where the receiver takes one, an int parameter.
	static AnimationClip Clip(params object[] events)
	{
		AnimationClip clip = new AnimationClip();
		for (int i = 0; i < events.Length; i += 2)
		{
			AnimationEvent e = new AnimationEvent { functionName = (string)events[i], time = (float)events[i + 1] };
			if (i + 2 < events.Length && events[i + 2] is int)
			{
				e.intParameter = (int)events[i + 2];
				i++;
			}
			clip.AddEvent(e);
		}
		return clip;
	}

	// The friends page's lists hang in scroll views; each chat window holds a hidden profile popup.
	static void SocialPages()
	{
		FriendsPage friends = At<FriendsPage>(Tags.friendsPage);
		InScrollView(friends.friendsItemParent, friends.friendsParent);
		InScrollView(friends.findfriendsItemParent, friends.friendsearchParent);
		// The delete confirmation and the mailbox's spoils panel start hidden.
		friends.transform.Find("TipBox").gameObject.SetActive(false);
		At<UIMsgPage>(Tags.uiMsgPage).spoilsPage.SetActive(false);
		// Each chat window's profile popup starts hidden; its buttons call its handlers as the prefab's button messages do.
		foreach (string tag in new[] { Tags.chatwindow, Tags.factionchat })
		{
			LookPlayerInfo look = (LookPlayerInfo)Sized(At<ChatWindow>(tag).mLookPlayerInfo);
			look.gameObject.SetActive(false);
			OnClick(look.mBtn[0], look, "OnFaction");
			OnClick(look.mBtn[1], look, "OnFriend");
			Button(look, "Close", "OnClose");
		}
	}

	// Sizes the arrays of every component under root, including those of the placeholders that sizing makes.
	static void SizeAll(GameObject root)
	{
		for (int n = -1; n != root.GetComponentsInChildren<MonoBehaviour>(true).Length; )
		{
			MonoBehaviour[] all = root.GetComponentsInChildren<MonoBehaviour>(true);
			n = all.Length;
			foreach (MonoBehaviour c in all)
			{
				Sized(c);
			}
		}
	}

	// The PvP menu's entries and the list pages' tabs (named by their index: OnTab parses the name); another player's
	// line-up; the expedition page inside the events page.
	static void Pvp()
	{
		zhenRongUI lineUp = At<zhenRongUI>("zhenRongUI");
		OnClick(Child(lineUp.transform, "close"), lineUp, "OnClose");
		GameObject go = new GameObject("ycls");
		go.transform.parent = At<Transform>(Tags.eventPage).Find("Centre");
		YclsPage ycls = (YclsPage)Sized(go.AddComponent<YclsPage>());
		OnClick(Child(ycls.transform, "1/g"), ycls, "OnClickH");
		OnClick(Child(ycls.transform, "1/f"), ycls, "OnClickH");
		OnClick(Child(ycls.transform, "rank"), ycls, "LookRank");
		OnClick(Child(ycls.mTab[4], "close"), ycls, "OnClosePrivilege");
		foreach (Transform stage in ycls.mHeroList)
		{
			OnClick(Child(stage, "button"), ycls, "OnChallenge");
		}
		for (int i = 1; i <= 3; i++)
		{
			OnClick(Child(ycls.mTab[2], "boxs/" + i + "/buttons"), ycls, "ClickBuyStar");
		}
		Sized(ycls.mYclsRank);
		for (int i = 0; i < ycls.mYclsRank.YclsRankBtn.Length; i++)
		{
			ycls.mYclsRank.YclsRankBtn[i].gameObject.name = i.ToString();
			OnClick(ycls.mYclsRank.YclsRankBtn[i].gameObject, ycls, "OnClickBtn");
		}
		PvpUI pvp = At<PvpUI>(Tags.pvpUI);
		OnClick(Child(pvp.transform, "attack"), pvp, "OnClickAttack");
		OnClick(Child(pvp.transform, "Top/jiefujipin"), pvp, "OnClickPlunder");
		OnClick(Child(pvp.transform, "top"), pvp, "OnClickTop");
		foreach (string tag in new string[] { Tags.pvpAttackItemUI, Tags.pvpPlunderItemUI })
		{
			PvpAttackItemUI list = At<PvpAttackItemUI>(tag);
			for (int i = 0; i < list.mBtnTab.Length; i++)
			{
				list.mBtnTab[i].gameObject.name = i.ToString();
			}
		}
	}

	static GameObject Child(Transform parent, string path)
	{
		return parent.Find(path).gameObject;
	}

	// A button that calls the target's method with itself, as the inspector's button messages do.
	static void OnClick(GameObject button, MonoBehaviour target, string method)
	{
		UIEventListener.Get(button).onClick = go => target.SendMessage(method, go);
	}

	// A child button of the target that calls its method.
	static void Button(MonoBehaviour target, string name, string method)
	{
		GameObject button = new GameObject(name);
		button.transform.parent = target.transform;
		OnClick(button, target, method);
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static T Page<T>(Transform parent, string name, bool active) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent;
		T c = go.AddComponent<T>();
		Sized(c);
		go.SetActive(active);
		return c;
	}

	// Gives the component's empty public array fields their lengths from ArrayLengths (the nearest class first; an array
	// not listed stays empty, as the inspector leaves it), then the engine fills the empty slots with blank placeholders.
	static Component Sized(Component c)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (f.FieldType.IsArray && (f.GetValue(c) == null || ((Array)f.GetValue(c)).Length == 0))
				{
					string entry = null;
					for (Type k = c.GetType(); entry == null && k != t.BaseType; k = k.BaseType)
					{
						entry = Array.Find(ArrayLengths, e => e.StartsWith(k.Name + "." + f.Name + "="));
					}
					Type element = f.FieldType.GetElementType();
					Array a = Array.CreateInstance(element, entry == null ? 0 : int.Parse(entry.Split('=')[1]));
					if (typeof(UnityEngine.Object).IsAssignableFrom(element) && !typeof(Component).IsAssignableFrom(element) && element != typeof(GameObject))
					{
						for (int i = 0; i < a.Length; i++)
						{
							a.SetValue(Resources.Load(f.Name + i, element), i);
						}
					}
					f.SetValue(c, a);
				}
			}
		}
		Engine.Fill(c);
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (string entry in ArrayNames)
			{
				string[] kv = entry.Split('=');
				FieldInfo f = kv[0].StartsWith(t.Name + ".") ? t.GetField(kv[0].Substring(t.Name.Length + 1)) : null;
				Array a = f == null ? null : (Array)f.GetValue(c);
				string[] names = kv[1].Split(',');
				for (int i = 0; a != null && i < names.Length && i < a.Length; i++)
				{
					((UnityEngine.Object)a.GetValue(i)).name = names[i];
				}
			}
			foreach (string entry in Lists)
			{
				if (entry.StartsWith(t.Name + "/"))
				{
					Engine.Lists.Add(c.transform.Find(entry.Substring(t.Name.Length + 1)));
				}
				FieldInfo f = entry.StartsWith(t.Name + ".") ? t.GetField(entry.Substring(t.Name.Length + 1)) : null;
				object v = f == null ? null : f.GetValue(c);
				foreach (object list in v is Array ? (Array)v : new object[] { v })
				{
					if (list != null)
					{
						Engine.Lists.Add(list is GameObject ? ((GameObject)list).transform : ((Component)list).transform);
					}
				}
			}
		}
		return c;
	}
}
