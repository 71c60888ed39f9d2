/*
 * Drives the main page's event, mission, gift, shop, VIP and recharge screens by clicks on a
 * logged-in GameRun. Each server command's answer is scripted in the host server's Replies table,
 * and every request is read back from its Requests log. The order is always: set the reply, click,
 * step frames, then check labels, toasts and GlobalData.userInfo. The path helpers all prefix the
 * UI root R, so the paths given to them are relative to it. Open runs its hook before logging in
 * so that a test can change the scripted load reply.
 */
using System;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Events, missions, gifts, shop, VIP and recharge, run from the main page by clicks.
public class EventAndShopTests
{
	/// <summary>
	/// Every path helper below prepends this root; Event and Tabs build on each other, so Tabs +
	/// "auction" reaches the auction tab under the event page's centre.
	/// </summary>
	const string R = "Main Camera/UI Root/";
	const string Event = "Panel_contents/EventPage/Centre/";
	const string Tabs = Event + "boxs/activity/scrollview/UIGrid/";

	/// <summary>
	/// Single quotes become double quotes so the JSON can be written inside C# strings without
	/// escapes; as a result no scripted value can hold an apostrophe.
	/// </summary>
	static ISFSObject J(string json) => GameServer.Server.FromJson(json.Replace('\'', '"'));
	/// <summary>
	/// Overwrites any earlier reply for the same command, so the reply in the table when the
	/// request arrives is the one used. This is why each Reply comes before the click that sends
	/// its command.
	/// </summary>
	static void Reply(GameRun run, string cmd, string json) => run.Host.Server.Replies[cmd] = J(json);
	/// <summary>
	/// Parameters of the newest request for the command; LINQ's Last throws if the command was
	/// never sent, which fails the test at that line.
	/// </summary>
	static ISFSObject Last(GameRun run, string cmd) => run.Host.Server.Requests.Last(r => r.Command == cmd).Params;
	/// <summary>
	/// Counts every request of the command since the run began, so the expected counts include
	/// earlier successful sends, not just the latest click.
	/// </summary>
	static int Sent(GameRun run, string cmd) => run.Host.Server.Requests.Count(r => r.Command == cmd);
	static string Text(string path) => GameRun.Text(R + path);
	/// <summary>
	/// GameObject.Find only finds active objects, so this reads false both for a missing object and
	/// for a hidden one.
	/// </summary>
	static bool On(string path) => GameObject.Find(R + path) != null;
	/// <summary>
	/// Throws if the object is hidden or absent, because Find then returns null.
	/// </summary>
	static string Sprite(string path) => GameObject.Find(R + path).GetComponent<UISprite>().spriteName;
	static string L(string key) => Helper.GetLocalizationValue(key);
	/// <summary>
	/// Looks the page up by its tag in BaseUI.cachedtagUITable; each call here comes after the page
	/// has been opened (or after login for the main page).
	/// </summary>
	static T Page<T>(string tag) where T : Component => ((BaseUI)BaseUI.cachedtagUITable[tag]).GetComponent<T>();

	/// <summary>
	/// Fails at once if the host finds no clickable object at the path. The frame steps then let
	/// the scripted reply arrive and the page redraw; a count of 0 leaves stepping to the caller.
	/// </summary>
	static void Click(GameRun run, string path, int frames = 2)
	{
		Assert.True(run.Host.Click(R + path));
		Engine.Step(frames);
	}

	static void Click(GameObject button, int frames = 2)
	{
		UICamera.Click(button);
		Engine.Step(frames);
	}

	/// <summary>
	/// The hook runs on the fresh run before LogIn, while the load reply can still be edited. After
	/// login the main page button with the given index is clicked: 14 opens the gift page and 15
	/// the event page.
	/// </summary>
	static GameRun Open(int mainButton, Action<GameRun> beforeLogIn = null)
	{
		GameRun run = new GameRun();
		beforeLogIn?.Invoke(run);
		run.LogIn();
		Click(Page<MainPageUI>(Tags.mainPage).buttons[mainButton]);
		return run;
	}

	// The newest tip toast's text (toasts hang under the main camera).
	static string Toast() => Camera.main.GetComponentsInChildren<UIToast>().Last().msgLabel.text;

	[Fact]
	public void ShopShowsOffersAndTabsAndBuysThroughTheQuantityBoxUnlessGoldIsShort()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// Three discount tiers and 15 buyers; the next test sends the same offer with only two
			// tiers and expects the same bar fill.
			Reply(run, "preferential_item", "{'sync_error':0,'gold_count':300,'silver_count':12000,'preferitem':[{'id':3,'end_time':'2026/12/20','discount_9':10,'discount_8':20,'discount_7':30,'discount':9,'num':15}]}");
			Click(Page<MainPageUI>(Tags.mainPage).buttons[12]);
			ShopScene shop = Page<ShopScene>(Tags.shop);
			Assert.Equal(Tags.shop, BaseUI.GetLastPageTag());
			Assert.Equal("Refining Stone", Text("Panel_contents/Shop/uigrid0/0/item_1/name"));
			Assert.Equal(0.385f, GameObject.Find(R + "Panel_contents/Shop/uigrid0/0/discount/ProgressBar").GetComponent<UISlider>().value, 3);

			// The shop tab (stones) and the consumables tab: the table's items for sale of those kinds, in ui_order.
			Click(run, "Panel_contents/Shop/1");
			Assert.Equal("Refining Stone", Text("Panel_contents/Shop/uigrid1/0/item_1/name"));
			Click(run, "Panel_contents/Shop/2");
			Assert.True(shop.TabGame[2].activeSelf && !shop.TabGame[0].activeSelf);
			Assert.Equal("Wheat Bag", Text("Panel_contents/Shop/uigrid2/0/item_1/name"));

			// Two wheat bags (10 gold each) through the quantity box.
			Reply(run, "buyitem", "{'sync_error':0}");
			// The bag count is taken before buying, so the check below holds whatever amount the
			// login gave.
			int bagged = Helper.GetUserBagByItemId(1).num;
			Click(run, "Panel_contents/Shop/uigrid2/0/Button");
			BuyInputScene box = Page<BuyInputScene>(Tags.buyInput);
			// Zero frames, since raising the quantity needs no reply. At 10 gold a bag, quantity 2
			// makes the price label 20.
			Click(box.buttons[2], 0);
			Assert.Equal("20", box.labels[2].text);
			Click(box.buttons[3]);
			Assert.Equal(2, Last(run, "buyitem").GetInt("num"));
			Assert.Equal(Tags.shop, BaseUI.GetLastPageTag());
			// 300 gold from the offer reply, minus 2 × 10, gives 280.
			Assert.Equal(280, GlobalData.userInfo.gold_count);
			Assert.Equal(bagged + 2, Helper.GetUserBagByItemId(1).num);
			Assert.EndsWith("2/5", Text("Panel_contents/Shop/uigrid2/0/buy_time"));

			// Not enough gold: the box refuses with its tip and sends nothing.
			GlobalData.userInfo.gold_count = 5;
			Click(run, "Panel_contents/Shop/uigrid2/0/Button");
			Click(box.buttons[3]);
			Assert.Equal(L("Tip_box_message_28"), Toast());
			Assert.Equal(1, Sent(run, "buyitem"));
		}
	}

	[Fact]
	public void ShopOfferWithTwoTiersFillsItsBar()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// Only two tiers offered (9 at 10 buyers, 8 at 20): 15 buyers lie half-way between them.
			Reply(run, "preferential_item", "{'sync_error':0,'gold_count':300,'silver_count':12000,'preferitem':[{'id':3,'end_time':'2026/12/20','discount_9':10,'discount_8':20,'discount':9,'num':15}]}");
			Click(Page<MainPageUI>(Tags.mainPage).buttons[12]);
			Assert.Equal(0.385f, GameObject.Find(R + "Panel_contents/Shop/uigrid0/0/discount/ProgressBar").GetComponent<UISlider>().value, 3);
		}
	}

	[Fact]
	public void VipPageShowsProgressGivesTheFreeBagAndSellsAVipBag()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			const string Vip = "Panel_contents/VipPage/Centre/";
			const string Bag1 = Vip + "tequan/scrollview/Table/1/";
			// VIP 1 with 300 spent makes the bar read 300 against the next level's 500.
			GlobalData.userInfo.vip_lv = 1;
			GlobalData.userInfo.expendamount = 300;
			Click(run, "Panel_UI/UserInfoUI/vip");
			Assert.Equal(Tags.vipPage, BaseUI.GetLastPageTag());
			Assert.Equal("VIP1", Text(Vip + "boxs/vip/vip"));
			Assert.Equal("300/500", Text(Vip + "boxs/vip/Progress Bar/Label"));
			Assert.Equal("50", Text(Bag1 + "draw/Label"));

			// The free bag: its items go to the bag and the button reads "claimed".
			Reply(run, "getfreeitem", "{'sync_error':0,'items':[{'id':7001,'item_id':2,'num':3}]}");
			Click(run, Vip + "boxs/vip/Button");
			Assert.Equal(3, Helper.GetUserBagById(7001).num);
			Assert.Equal(L("vip_3"), Text(Vip + "boxs/vip/Button/Label"));

			// Gold short: the server's error 5 shows its tip and changes nothing.
			Reply(run, "buyvipbag", "{'sync_error':5}");
			Click(run, Bag1 + "draw");
			Assert.Equal(L("vip_6"), Toast());
			Assert.True(On(Bag1 + "draw"));

			// The VIP 1 bag: the reply's user info redraws the page.
			Reply(run, "buyvipbag", "{'sync_error':0,'baglevel':1,'userinfo':{'user_name':'Tester','level':5,'vip_lv':1,'gold_count':250,'vipbag_1_is_get':1},'items':[],'heros':[],'equips':[]}");
			Click(run, Bag1 + "draw");
			Assert.Equal(1, Last(run, "buyvipbag").GetInt("baglevel"));
			Assert.Equal(250, GlobalData.userInfo.gold_count);
			Assert.True(!On(Bag1 + "draw") && On(Bag1 + "alreadydraw"));
		}
	}

	// Recharge through the channel SDK (ThirdSDK): the billing stand-in answers unpaid and the player sees the fail tip.
	[Fact]
	public void RechargeFromTheVipPageEndsUnpaidWithTheFailTip()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			const string Pay = "Panel_contents/Pay/Centre/boxs/";
			// Clears the recorded SDK calls, so Assert.Empty below counts only the calls from this
			// recharge.
			SdkStandIn.Reset();
			// The channel name sends payment through ThirdSDK, whose StartPayment call is checked
			// below.
			SystemConfig.SDKName = "UC";
			int gold = GlobalData.userInfo.gold_count;
			Click(run, "Panel_UI/UserInfoUI/vip");
			Click(run, "Panel_contents/VipPage/Centre/PayButton");
			Assert.Equal(Tags.pay, BaseUI.GetLastPageTag());
			Assert.Equal("0/100", Text(Pay + "vip/Progress Bar/Label"));
			Assert.Equal("300", Text(Pay + "content/uigrid/1/0_Gold/Label"));

			// An order the server refuses shows its tip and reaches no SDK.
			Reply(run, "payorder", "{'sync_error':2}");
			Click(run, Pay + "content/uigrid/1/Button_top-up");
			Assert.Equal(L("toast_pay_order"), Toast());
			Assert.Empty(SdkStandIn.Calls);

			Reply(run, "payorder", "{'sync_error':0,'order_id':'o2'}");
			Click(run, Pay + "content/uigrid/1/Button_top-up");
			// The tile named 1 sends offer id 2; the SDK then gets 3000 as its first argument.
			Assert.Equal(2, Last(run, "payorder").GetInt("id"));
			Assert.Equal(3000, SdkStandIn.Calls.Single(c => c.Api == "ThirdSDK.StartPayment").Args[0]);
			Assert.Contains("answer.OnPayFail", SdkStandIn.Calls.Select(c => c.Api));
			Assert.Equal(L("pay_scene_2"), Toast());
			// The payment ends unpaid, so the gold read before the recharge is unchanged.
			Assert.Equal(gold, GlobalData.userInfo.gold_count);
		}
	}

	// The VIP level-up popup, opened as the gold draw opens it; closing hands back to its caller.
	[Fact]
	public void VipLevelUpPopupShowsBothLevelsAndClosesBackToItsCaller()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// The page is opened and initialised directly with levels 1 and 2; OnPageClose is set
			// afterwards and is called when the button closes the page.
			VipLevelUpPage page = (VipLevelUpPage)BaseUI.OpenPage(Tags.viplevelupPage, false);
			page.Initialize(1, 2);
			bool closed = false;
			page.OnPageClose = () => closed = true;
			Assert.Equal("VIP1", Text("Panel_contents/ViplevelupPage/vip_ago"));
			Assert.Equal("VIP2", Text("Panel_contents/ViplevelupPage/vip_later"));
			// Only the part of vip_content_2 before the first '-' is expected in the first row.
			Assert.Equal(L("vip_content_2").Split('-')[0], Text("Panel_contents/ViplevelupPage/boxs/uigrid/1/1"));
			Click(run, "Panel_contents/ViplevelupPage/Button", 0);
			Assert.True(closed && !page.gameObject.activeSelf);
		}
	}

	static string Claim(string tile)
	{
		// Reads the claim label from whichever variant is active: normal when the gift can be
		// claimed, otherwise disable.
		return Text(tile + "/others/" + (On(tile + "/others/normal") ? "normal" : "disable") + "/Button_lingqu/Label");
	}

	[Fact]
	public void GiftCentreGivesLevelAndSignInGiftsAndShowsTheFirstRecharge()
	{
		using (GameRun run = Open(14))
		{
			const string Level = "Panel_contents/GiftPage/lvGiftItemParent/";
			const string SignIn = "Panel_contents/GiftPage/signInItemParentView/signInItemParent/";
			GiftPage page = Page<GiftPage>(Tags.giftPage);
			// No recharge yet: the recharge button shows, not the claim button.
			Assert.True(page.firstRechargePage.activeSelf && page.buttons[3].activeSelf && !page.buttons[4].activeSelf);
			// The badge shows one gift waiting; once the level-5 gift is taken the badge
			// disappears.
			Assert.Equal("1", Text("Panel_contents/GiftPage/buttons1/Ani/Label"));

			// Level gifts: level 5 may take the level-5 gift; the level-10 one stays locked.
			Click(page.buttons[1], 0);
			Assert.Equal("10", Text(Level + "7/others/disable/LvDisplay/Lv"));
			// Error 4 brings Tip_box_message_42 and leaves the tile in place.
			Reply(run, "getGiftAward", "{'sync_error':4}");
			Click(run, Level + "6/others/normal/Button_lingqu");
			Assert.Equal(L("Tip_box_message_42"), Toast());
			Assert.True(On(Level + "6"));
			// The nums array carries gold, then silver: 300 and 13000 here, which is why silver
			// reads 13000 afterwards.
			Reply(run, "getGiftAward", "{'sync_error':0,'gift_id':6,'items':[{'id':7101,'item_id':1,'num':2}],'heros':[],'equips':[],'nums':[300,13000,60,25]}");
			Click(run, Level + "6/others/normal/Button_lingqu");
			Assert.Equal(6, Last(run, "getGiftAward").GetInt("id"));
			Assert.Equal(13000, GlobalData.userInfo.silver_count);
			Assert.Equal(1, Helper.GetUserGiftByGiftId(6).is_get);
			// A claimed level gift leaves the list, so its tile no longer exists.
			Assert.False(On(Level + "6"));
			Assert.False(On("Panel_contents/GiftPage/buttons1/Ani"));

			// Sign-in: with no sign-in yet only day 1 may be taken; after it, day 1 reads "taken".
			Click(page.buttons[0], 0);
			Assert.Equal(L("message_attack_1"), Claim(SignIn + "8"));
			Assert.False(On(SignIn + "9/others/normal"));
			// The sign-in time comes from the game's own clock, so it can be compared with the
			// stored value.
			int now = Helper.GetCurrentTime();
			Reply(run, "getGiftAward", "{'sync_error':0,'gift_id':8,'lastsignintime':" + now + ",'lastsigninid':8,'items':[],'heros':[],'equips':[],'nums':[300,13500,60,25]}");
			Click(run, SignIn + "8/others/normal/Button_lingqu");
			Assert.Equal(now, GlobalData.userInfo.last_sign_in_time);
			Assert.Equal(L("mission_page_12"), Claim(SignIn + "8"));
			Assert.False(On(SignIn + "9/others/normal"));

			// Recharged: the first-recharge gift may be taken once.
			Helper.GetUserGiftByGiftId(5).is_get = 0;
			Click(page.buttons[2], 0);
			Reply(run, "getGiftAward", "{'sync_error':0,'gift_id':5,'items':[],'heros':[],'equips':[],'nums':[400,13500,60,25]}");
			Click(page.buttons[4]);
			Assert.Equal(5, Last(run, "getGiftAward").GetInt("id"));
			Assert.Equal(400, GlobalData.userInfo.gold_count);
			// After the claim the button shows its disable child and loses its collider, so it
			// cannot be clicked again.
			Assert.True(page.buttons[4].transform.Find("disable").gameObject.activeSelf);
			Assert.False(page.buttons[4].GetComponent<BoxCollider>().enabled);
		}
	}

	// The newcomer-card tab takes a CD key; the server's reward reaches the bag and is shown.
	[Fact]
	public void CdKeyTabExchangesAKeyAndRefusesABadOne()
	{
		using (GameRun run = Open(14))
		{
			GiftPage page = Page<GiftPage>(Tags.giftPage);
			Click(page.buttons[5], 0);
			Assert.True(page.NoviceCardPage.activeSelf && !page.firstRechargePage.activeSelf);
			// Clicked with an empty input, the key button sends no cdkey request.
			Click(page.mCdkey.buttons[0]);
			Assert.Equal(0, Sent(run, "cdkey"));

			Reply(run, "cdkey", "{'sync_error':5}");
			page.mCdkey.mInput.value = "BAD-KEY";
			Click(page.mCdkey.buttons[0]);
			Assert.Equal(L("Tip_box_message_47"), Toast());

			Reply(run, "cdkey", "{'sync_error':0,'items':[{'id':7201,'item_id':2,'num':4}],'nums':[310,12000,60,25]}");
			// The padding is trimmed before sending; the request carries "NEWCOMER1".
			page.mCdkey.mInput.value = " NEWCOMER1 ";
			Click(page.mCdkey.buttons[0]);
			Assert.Equal("NEWCOMER1", Last(run, "cdkey").GetUtfString("key"));
			Assert.Equal(4, Helper.GetUserBagById(7201).num);
			Assert.Equal(310, GlobalData.userInfo.gold_count);
			// The reward window opens and the nums array sets gold to 310.
			Assert.True(On("Panel_contents/ReceiveItemUI"));
		}
	}

	const string MainMissions = "Panel_contents/MissionPage/mainMissionPage/boxs/adjust1scrollview/uigrid/";
	const string Daily = "Panel_contents/MissionPage/dailyMissionPage/";

	static string Missions(int mainGot)
	{
		// mainGot fills is_get of main mission 1002, so a second list reply can show it taken.
		// Daily mission 1001 is complete at 2/2.
		return "{'sync_error':0,'usermission':[{'id':1001,'mission_id':1,'type':1,'finish_count':2,'total_count':2},{'id':1002,'mission_id':3,'is_get':" + mainGot + ",'type':0,'finish_count':3,'total_count':3}]}";
	}

	[Fact]
	public void MissionsGiveTheirAwardAndLivenessOpensTheChests()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// Liveness starts at 40; the award's fifth nums entry raises it to 60.
			GlobalData.userInfo.liveness_count = 40;
			Reply(run, "missionList", Missions(0));
			Click(run, "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_6");
			MissionPage page = Page<MissionPage>(Tags.missionPage);
			Assert.Equal(L("mission_name_3"), Text(MainMissions + "1002/title/Label"));

			Reply(run, "getMissionAward", "{'sync_error':3}");
			Click(run, MainMissions + "1002/Button");
			Assert.Equal(L("mission_page_11"), Toast());

			// The main mission's award; the list then shows it taken.
			Reply(run, "getMissionAward", "{'sync_error':0,'items':[],'nums':[300,13000,60,25,60]}");
			Reply(run, "missionList", Missions(1));
			// Five frames so that both the award and the refreshed mission list are handled.
			Click(run, MainMissions + "1002/Button", 5);
			Assert.Equal(3, Last(run, "getMissionAward").GetInt("m_id"));
			Assert.Equal(13000, GlobalData.userInfo.silver_count);
			Assert.Equal(60, GlobalData.userInfo.liveness_count);
			Assert.Equal(string.Format(L("hero_bag_1"), 1000), Toast());
			Assert.Equal(L("mission_page_12"), Text(MainMissions + "1002/Button/disable/Label"));

			// Daily tab: the liveness bar and the chests it opens (30 and 60 of 30/60/90).
			Click(page.buttons[0]);
			Assert.Equal("2/2", Text(Daily + "boxs/adjust1scrollview/uigrid/1001/Progress Bar/Label"));
			Assert.Equal("60", Text(Daily + "huoyuedu/Label"));
			// 60 liveness opens the chests up to the 60 one, but not the 90 one.
			Assert.True(On(Daily + "huoyuedu/items/baoxiang_2/open") && !On(Daily + "huoyuedu/items/baoxiang_3/open"));
			Assert.Equal("box_2", Sprite(Daily + "huoyuedu/items/baoxiang_1/open/icon"));

			// The first chest, taken through getGiftAward.
			Click(page.buttons[3], 0);
			Assert.True(On("Panel_contents/MissionPage/liBaoPage/scrollview/uigrid/1/Button/normal"));
			// Error 3 brings the "taken" tip and leaves gift 1 not taken.
			Reply(run, "getGiftAward", "{'sync_error':3}");
			Click(page.buttons[6]);
			Assert.Equal(L("mission_page_12"), Toast());
			Assert.Equal(0, Helper.GetUserGiftByGiftId(1).is_get);
			Reply(run, "getGiftAward", "{'sync_error':0,'gift_id':1,'items':[],'heros':[],'equips':[],'nums':[300,14000,60,25]}");
			Click(page.buttons[6]);
			Assert.Equal(1, Last(run, "getGiftAward").GetInt("id"));
			Assert.Equal(14000, GlobalData.userInfo.silver_count);
			Assert.Equal(1, Helper.GetUserGiftByGiftId(1).is_get);
			Assert.Equal(L("mission_page_12"), Text("Panel_contents/MissionPage/liBaoPage/scrollview/uigrid/1/Button/disable/Label"));
			// After the claim the first chest button's background becomes box_3.
			Assert.Equal("box_3", page.buttons[8].transform.Find("Background").GetComponent<UISprite>().spriteName);
		}
	}

	[Fact]
	public void HeroAuctionShowsTheBidAndRaisesItUnlessGoldIsShort()
	{
		using (GameRun run = Open(15))
		{
			const string Card = Event + "sale/hero/Card/";
			Assert.Equal(Tags.eventPage, BaseUI.GetLastPageTag());
			// The end is one hour ahead. The timer reads 01:00:00, or 00:59:xx if a second passes
			// first, and the pattern allows both.
			Reply(run, "getauction", "{'sync_error':0,'hero_id':1,'maxgold':500,'mygold':100,'user_name':'Rival','endtime':" + (Helper.GetCurrentTime() + 3600) + "}");
			Click(run, Tabs + "auction");
			Assert.Equal("Rival", Text(Card + "Child/0/name"));
			Assert.Equal("500", Text(Card + "Child/1/numb"));
			Assert.Matches("^(00:59:..|01:00:00)$", Text(Card + "Child/time/time"));

			Reply(run, "auction", "{'sync_error':0,'maxgold':600,'mygold':200,'user_name':'Tester'}");
			Click(run, Event + "sale/sale/gold_100");
			// The bid request carries the increment of the clicked button; the reply sets the top
			// bid to 600.
			Assert.Equal(100, Last(run, "auction").GetInt("increment"));
			Assert.Equal(200, GlobalData.userInfo.gold_count);
			Assert.Equal("600", Text(Card + "Child/1/numb"));

			// 500 gold with 200 in hand: refused before any request.
			Click(run, Event + "sale/sale/gold_500");
			Assert.Equal(L("Tip_box_message_28"), Toast());
			Assert.Equal(1, Sent(run, "auction"));

			// The auction is over: the server's error 2 shows its tip and bids are refused.
			Reply(run, "getauction", "{'sync_error':2}");
			Click(run, Tabs + "auction");
			Assert.Equal(L("event_auction_3"), Toast());
			Click(run, Event + "sale/sale/gold_10");
			Assert.Equal(1, Sent(run, "auction"));
		}
	}

	[Fact]
	public void LuckyWheelSpinsForGoldAndResets()
	{
		using (GameRun run = Open(15))
		{
			const string Wheel = Event + "birthbox/";
			Reply(run, "get_birth", "{'sync_error':0,'birthobj':{'birth_id':1,'times':1,'free_times':0,'item_1':3}}");
			Click(run, Tabs + "brith");
			Assert.Equal("20", Text(Wheel + "buttons/1/label_2"));
			Assert.Equal("400", Text(Wheel + "buttons/2/label_2"));
			Assert.Equal("item_2", Sprite(Wheel + "turnplate/boxs/box_2/item/portrait"));

			// A spin: the prize reaches the bag, the wheel turns and then asks for its new state.
			Reply(run, "birth", "{'sync_error':0,'item':1,'type':1,'itemobj':{'id':7301,'item_id':2,'num':1},'userinfo':{'user_name':'Tester','level':5,'gold_count':280}}");
			Reply(run, "get_birth", "{'sync_error':0,'birthobj':{'birth_id':1,'times':3,'free_times':0,'item_1':3,'item_2':4,'item_3':5}}");
			// The wheel first plays its spin and then asks for its new state, so the test waits
			// for the second get_birth before checking gold and bag.
			Click(run, Wheel + "buttons/1/button", 0);
			Assert.True(run.Host.RunUntil(() => Sent(run, "get_birth") == 2, 1000));
			Engine.Step(2);
			Assert.Equal(280, GlobalData.userInfo.gold_count);
			Assert.Equal(1, Helper.GetUserBagById(7301).num);

			// Three draws (birth_times_1, boxes 4-6): the first drawn box holds the bonus, birth_count_1 of item 26; a spin lands on it.
			Transform wheel = ((EventPage)BaseUI.cachedtagUITable[Tags.eventPage]).birthbox, bonus = wheel.Find("turnplate/boxs/box_4/birth");
			Assert.True(bonus.gameObject.activeSelf);
			Assert.Equal(((Item)GlobalData.ItemList["26"]).icon, bonus.Find("portrait").GetComponent<UISprite>().spriteName);
			Assert.Equal("1", bonus.Find("number").GetComponent<UILabel>().text);
			// Prize index 12 gives item 26, and the bag gets an entry with that item id.
			Reply(run, "birth", "{'sync_error':0,'item':12,'type':1,'itemobj':{'id':7302,'item_id':26,'num':1},'userinfo':{'user_name':'Tester','level':5,'gold_count':260}}");
			Click(wheel.Find("buttons/1/button").gameObject, 0);
			Assert.True(run.Host.RunUntil(() => Sent(run, "get_birth") == 3, 1000));
			Engine.Step(2);
			Assert.Equal(260, GlobalData.userInfo.gold_count);
			Assert.Equal(26, Helper.GetUserBagById(7302).item_id);

			// Reset: a free spin again.
			Reply(run, "reset_birth", "{'sync_error':0,'birthobj':{'birth_id':1,'times':0,'free_times':1},'userinfo':{'user_name':'Tester','level':5,'gold_count':180}}");
			Click(run, Wheel + "buttons/2/2");
			Assert.Equal(180, GlobalData.userInfo.gold_count);
			Assert.Equal("0", Text(Wheel + "buttons/1/label_2"));
			Assert.Equal("500", Text(Wheel + "buttons/2/label_2"));

			// Error 3 brings the gold tip, and the gold reply from the reset stands.
			Reply(run, "birth", "{'sync_error':3}");
			Click(run, Wheel + "buttons/1/button");
			Assert.Equal(L("Tip_box_message_28"), Toast());
			Assert.Equal(180, GlobalData.userInfo.gold_count);
		}
	}

	[Fact]
	public void SlotMachineSpendsAKeyAndShowsThePrizeWhenTheReelStops()
	{
		// Adds two of item 2 to the login bag before the load reply is read, so reel 2 shows 2
		// keys.
		using (GameRun run = Open(15, r => r.Host.Server.Replies["load"].GetSFSArray("userbag").AddSFSObject(J("{'id':409,'item_id':2,'num':2,'state':0}"))))
		{
			const string Slot = Event + "itemturntable/";
			const string Reel2 = Slot + "center/content_2/";
			Assert.True(On(Event + "itemturntable"));
			Assert.Equal("2", Text(Reel2 + "Button/bronze_key/Label_1"));

			// Reel 1 without its key: the tip box, no request.
			Click(run, Slot + "center/content_1/Button", 0);
			Assert.Equal(0, Sent(run, "slotmachine"));
			Assert.Equal(L("need_keys"), GameRun.Text("SmallUI/TipBox/message"));

			Reply(run, "slotmachine", "{'sync_error':0,'resultindex':3,'newitem':{'id':7401,'item_id':4,'num':2,'name':'Morale Drum'},'userinfo':{'user_name':'Tester','level':5}}");
			Click(run, Reel2 + "Button", 0);
			// The prize is shown only once the reel stops, so the test runs frames until the item
			// appears.
			Assert.True(run.Host.RunUntil(() => On(Slot + "Item"), 600));
			Assert.Equal(2, Last(run, "slotmachine").GetInt("id"));
			// One key is used: bag entry 409 goes from 2 to 1, and the new item arrives with a
			// count of 2.
			Assert.Equal(1, Helper.GetUserBagById(409).num);
			Assert.Equal(2, Helper.GetUserBagById(7401).num);
			Assert.EndsWith("Morale Drum*2", Text(Slot + "information/labels/1"));
			Assert.Equal("1", Text(Reel2 + "Button/bronze_key/Label_1"));

			// Out of keys on the server's side: its tip; the reels take clicks again.
			Reply(run, "slotmachine", "{'sync_error':2}");
			Click(run, Reel2 + "Button");
			Assert.Equal(L("need_keys"), Toast());
			// A third request is sent, which shows the reels take clicks again after the error.
			Click(run, Reel2 + "Button", 0);
			Assert.Equal(3, Sent(run, "slotmachine"));
		}
	}

	[Fact]
	public void EnvoyWorshipShowsTheEnvoySendsTheBattlesAndTakesTheirReply()
	{
		using (GameRun run = Open(15))
		{
			const string Worship = Event + "worship/";
			int now = Helper.GetCurrentTime();
			// A shared reply body; the envoy time is ten minutes ahead, so the timer reads
			// 00:10:00 or 00:09:xx.
			string state = "'sync_error':0,'end':0,'envoy_type':1,'envoy_lv':1,'silver_count':1000,'envoytime':" + (now + 600) + ",'playertop':[{'level':9,'user_name':'Rival','begintime':" + now + "}]";
			Reply(run, "getworship", "{" + state + ",'surSilver':800,'mSilver':50}");
			Click(run, Tabs + "worship", 10);
			Assert.Equal(L("envoy_name_1") + "携1000银锭前来朝拜", Text(Worship + "1/worship/label"));
			Assert.Equal("800", Text(Worship + "1/worship/envoy/envoy_sliver1/numb"));
			Assert.Matches("^(00:09:..|00:10:00)$", Text(Worship + "1/worship/envoy/envoy_sliver2/numb"));

			// The attack goes through the battle (ControlFight), which hands its reply back when the battle ends.
			Click(run, Worship + "1/worship/Button_player", 1);
			Assert.Equal((int)ControlFight.BattleType.WgPve, Last(run, "worshipbattle").GetInt("attack_type"));
			// The battle's end is played directly: the reply goes in mData and the callback mDel
			// is invoked, so the page takes the new silver values.
			ControlFight.mControlFight.mData = J("{" + state + ",'surSilver':600,'mSilver':250,'userinfo':{'user_name':'Tester','level':5,'silver_count':12200}}");
			ControlFight.mControlFight.mDel(1);
			Assert.Equal("600", Text(Worship + "1/worship/envoy/envoy_sliver1/numb"));
			Assert.Equal("250", Text(Worship + "1/rank/your_sliver/numb"));
			Assert.Equal(12200, GlobalData.userInfo.silver_count);

			// The players who worship: one may be attacked in turn.
			Reply(run, "getworshiptop", "{'sync_error':0,'end':0,'mTop':2,'playerList':[{'level':12,'user_name':'Lord','begintime':" + now + ",'user_id':77,'0':1}]}");
			Click(run, Worship + "1/worship/Button_envoy", 10);
			Assert.True(On(Worship + "2"));
			Assert.Equal("Lord", Text(Worship + "2/rank/players/scrollview/uigrid/1/name/name"));
			Click(run, Worship + "2/rank/players/scrollview/uigrid/1/Button", 1);
			Assert.Equal((int)ControlFight.BattleType.WgPvp, Last(run, "worshipbattle").GetInt("attack_type"));
			Assert.Equal(77, Last(run, "worshipbattle").GetInt("enemy_uid"));

			// The event is over: the final ranking, without a rank for the player.
			Reply(run, "getworship", "{'sync_error':0,'end':1,'mTop':0,'next':'12-21','playertop':[]}");
			Click(run, Tabs + "worship");
			Assert.True(On(Worship + "rank_list"));
			Assert.Equal(L("ycls_no_rank"), Text(Worship + "rank_list/rank/explain/your_rank/numb"));
		}
	}

	// The wine is served 12:00-14:00 and 18:00-20:00 local time: the clock is set through the time zone.
	static void LocalHour(int hour)
	{
		// Hours to add to UTC to reach the wanted local hour, kept in 0..23. Example: UTC hour 20
		// and hour 13 give (-7 % 24 + 24) % 24 = 17.
		int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
		// Folds offsets above 14 into negatives, so 17 becomes -7 and the range is -9..14.
		offset = offset > 14 ? offset - 24 : offset;
		// Etc zone names reverse the sign: -7 gives Etc/GMT+7, which is UTC-7, so the local hour
		// is 13.
		Environment.SetEnvironmentVariable("TZ", offset == 0 ? "Etc/UTC" : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
		// Clears the cached local zone so the next time read uses the new TZ.
		TimeZoneInfo.ClearCachedData();
	}

	[Fact]
	public void WineIsServedInsideItsHoursOnly()
	{
		// The earlier TZ value is saved so the finally block can restore it for later tests.
		string tz = Environment.GetEnvironmentVariable("TZ");
		try
		{
			using (GameRun run = Open(15))
			{
				const string Wine = Event + "duel_wine/";
				// Hour 3 is outside both serving windows, so the cup is closed and a click sends
				// nothing.
				LocalHour(3);
				Click(run, Tabs + "doujiu");
				Assert.False(On(Wine + "Start"));
				Click(run, Wine + "start");
				Assert.Equal(0, Sent(run, "doujiu"));

				LocalHour(13);
				// Frames let the page redraw for the new hour before the cup is checked.
				Engine.Step(2);
				Assert.True(On(Wine + "Start"));
				Reply(run, "doujiu", "{'sync_error':3}");
				Click(run, Wine + "start");
				Assert.Equal(L("wheat_or_shiqi_is_full"), Toast());

				// dtime set to now records today's serving, after which the cup closes again.
				Reply(run, "doujiu", "{'sync_error':0,'wheat':90,'shiqi':45,'dtime':" + Helper.GetCurrentTime() + "}");
				Click(run, Wine + "start");
				Assert.Equal(90, GlobalData.userInfo.wheat_count);
				Assert.Equal(L("hero_bag_9") + L("hero_bag_10"), Toast());
				// Once a day in the noon hours: the cup is closed again.
				Assert.False(On(Wine + "Start"));
				// The back button returns to the main page.
				Click(run, "Panel_contents/EventPage/Button_back");
				Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}
}
