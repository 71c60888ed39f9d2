using System.Linq;
using UnityEngine;
using Xunit;

// Issue 20: events, missions, gifts, shop, VIP and recharge, run from the main page by clicks.
public class Issue20EventShopTests
{
	const string Root = "Main Camera/UI Root/";

	static GameRun Start()
	{
		return new GameRun().LogIn();
	}

	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json);
	}

	static bool Sent(GameRun run, string cmd)
	{
		return run.Host.Server.Requests.Any(r => r.Command == cmd);
	}

	static void ClickMain(GameRun run, int button)
	{
		UICamera.Click(GameObject.Find(Root + Tags.mainPage).GetComponent<MainPageUI>().buttons[button]);
		Engine.Step(5);
	}

	// The newest tip toast's text (toasts hang under the main camera), or null.
	internal static string Toast()
	{
		UIToast toast = Camera.main.GetComponentsInChildren<UIToast>().LastOrDefault();
		return toast == null ? null : toast.msgLabel.text;
	}

	[Fact]
	public void ShopShowsOffersTabsAndBuysThroughTheQuantityBoxUnlessGoldIsShort()
	{
		using (GameRun run = Start())
		{
			Reply(run, "preferential_item", "{\"sync_error\":0,\"gold_count\":300,\"silver_count\":12000,\"new_time\":0,\"preferitem\":[{\"id\":3,\"end_time\":\"2026/12/20\",\"discount_9\":10,\"discount_8\":20,\"discount_7\":30,\"discount\":9,\"num\":15}]}");
			ClickMain(run, 12);
			Assert.Equal(Tags.shop, BaseUI.GetLastPageTag());
			ShopScene shop = GameObject.Find(Root + Tags.shop).GetComponent<ShopScene>();
			Assert.Equal("Refining Stone", GameRun.Text(Root + "shop/uigrid0/0/item_1/name"));
			Assert.Equal("2026-12-20", GameRun.Text(Root + "shop/uigrid0/0/time"));
			Assert.Equal(0.385f, shop.uigrid[0].transform.Find("0/discount/ProgressBar").GetComponent<UISlider>().value, 3);

			// Consumables tab: the table's items for sale of those kinds, in ui_order.
			Assert.True(run.Host.Click(Root + "shop/2"));
			Engine.Step(3);
			Assert.True(shop.TabGame[2].activeSelf);
			Assert.False(shop.TabGame[0].activeSelf);
			Assert.Equal("Wheat Bag", GameRun.Text(Root + "shop/uigrid2/0/item_1/name"));
			Assert.Equal("Skill Book", GameRun.Text(Root + "shop/uigrid2/1/item_1/name"));
			Assert.EndsWith("0/5", GameRun.Text(Root + "shop/uigrid2/0/buy_time"));

			// Buy two wheat bags (10 gold each) through the quantity box.
			Reply(run, "buyitem", "{\"sync_error\":0}");
			int bagged = Helper.GetUserBagByItemId(1).num;
			Assert.True(run.Host.Click(Root + "shop/uigrid2/0/Button"));
			Engine.Step(2);
			Assert.Equal(Tags.buyInput, BaseUI.GetLastPageTag());
			BuyInputScene box = GameObject.Find(Root + Tags.buyInput).GetComponent<BuyInputScene>();
			UICamera.Click(box.buttons[2]);
			Assert.Equal("20", box.labels[2].text);
			UICamera.Click(box.buttons[3]);
			Engine.Step(5);
			Assert.Equal(2, run.Host.Server.Requests.Last(r => r.Command == "buyitem").Params.GetInt("num"));
			Assert.Equal(Tags.shop, BaseUI.GetLastPageTag());
			Assert.Equal(280, GlobalData.userInfo.gold_count);
			Assert.Equal("280", shop.gold.text);
			Assert.Equal(bagged + 2, Helper.GetUserBagByItemId(1).num);
			Assert.EndsWith("2/5", GameRun.Text(Root + "shop/uigrid2/0/buy_time"));

			// Not enough gold: the box refuses with its tip and sends nothing.
			GlobalData.userInfo.gold_count = 5;
			int sent = run.Host.Server.Requests.Count;
			Assert.True(run.Host.Click(Root + "shop/uigrid2/0/Button"));
			UICamera.Click(box.buttons[3]);
			Engine.Step(2);
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_28"), Toast());
			Assert.Equal(sent, run.Host.Server.Requests.Count);
			Assert.Equal(Tags.buyInput, BaseUI.GetLastPageTag());
		}
	}
}

public class Issue20VipTests
{
	const string Vip = "Main Camera/UI Root/vipPage/";

	[Fact]
	public void VipPageShowsProgressGivesTheFreeBagAndSellsAVipBag()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			GlobalData.userInfo.vip_lv = 1;
			GlobalData.userInfo.expendamount = 300;
			Assert.True(run.Host.Click("Main Camera/UI Root/UserInfoUI/vip"));
			Engine.Step(2);
			Assert.Equal(Tags.vipPage, BaseUI.GetLastPageTag());
			Assert.Equal("VIP1", GameRun.Text(Vip + "Centre/boxs/vip/vip"));
			Assert.Equal("300/500", GameRun.Text(Vip + "Centre/boxs/vip/Progress Bar/Label"));
			Assert.StartsWith("200", GameRun.Text(Vip + "Centre/boxs/vip/explain"));
			Assert.Equal("50", GameRun.Text(Vip + "Centre/tequan/scrollview/Table/1/draw/Label"));
			Assert.Equal("other_26", GameObject.Find(Vip + "Centre/tequan/scrollview/Table/2/draw/Background").GetComponent<UISprite>().spriteName);

			// The free bag: its items go to the bag and the button reads "claimed".
			run.Host.Server.Replies["getfreeitem"] = GameServer.Server.FromJson("{\"sync_error\":0,\"items\":[{\"id\":7001,\"item_id\":2,\"num\":3}]}");
			Assert.True(run.Host.Click(Vip + "Centre/boxs/vip/Button"));
			Engine.Step(3);
			Assert.True(GameObject.Find(Vip + "VipTipBox").activeSelf);
			Assert.Equal(3, Helper.GetUserBagById(7001).num);
			Assert.Equal(Helper.GetLocalizationValue("vip_3"), GameRun.Text(Vip + "Centre/boxs/vip/Button/Label"));

			// Gold short: the server's error 5 shows its tip and changes nothing.
			run.Host.Server.Replies["buyvipbag"] = GameServer.Server.FromJson("{\"sync_error\":5}");
			Assert.True(run.Host.Click(Vip + "Centre/tequan/scrollview/Table/1/draw"));
			Engine.Step(3);
			Assert.Equal(Helper.GetLocalizationValue("vip_6"), Issue20EventShopTests.Toast());
			Assert.True(GameObject.Find(Vip + "Centre/tequan/scrollview/Table/1/draw").activeSelf);

			// The VIP 1 bag: the reply's user info (gold paid, bag flag set) redraws the page.
			run.Host.Server.Replies["buyvipbag"] = GameServer.Server.FromJson("{\"sync_error\":0,\"baglevel\":1,\"userinfo\":{\"user_name\":\"Tester\",\"level\":5,\"vip_lv\":1,\"expendamount\":300,\"gold_count\":250,\"vipbag_1_is_get\":1},\"items\":[],\"heros\":[],\"equips\":[]}");
			Assert.True(run.Host.Click(Vip + "Centre/tequan/scrollview/Table/1/draw"));
			Engine.Step(3);
			Assert.Equal(1, run.Host.Server.Requests.Last(r => r.Command == "buyvipbag").Params.GetInt("baglevel"));
			Assert.Equal(250, GlobalData.userInfo.gold_count);
			Assert.False(GameObject.Find(Vip + "Centre/tequan/scrollview/Table/1/draw").activeSelf);
			Assert.True(GameObject.Find(Vip + "Centre/tequan/scrollview/Table/1/alreadydraw").activeSelf);

		}
	}

	// Recharge through the channel SDK (ThirdSDK): the page orders, the billing stand-in answers unpaid, the player sees the fail tip.
	[Fact]
	public void RechargeFromTheVipPageEndsUnpaidWithTheFailTip()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			SdkStandIn.Reset();
			SystemConfig.SDKName = "UC";
			int gold = GlobalData.userInfo.gold_count;
			Assert.True(run.Host.Click("Main Camera/UI Root/UserInfoUI/vip"));
			Assert.True(run.Host.Click(Vip + "Centre/PayButton"));
			Engine.Step(2);
			Assert.Equal(Tags.pay, BaseUI.GetLastPageTag());
			const string Pay = "Main Camera/UI Root/pay/Centre/boxs/";
			Assert.Equal("0/100", GameRun.Text(Pay + "vip/Progress Bar/Label"));
			Assert.Equal("300", GameRun.Text(Pay + "content/uigrid/1/0_Gold/Label"));
			Assert.Equal("30", GameRun.Text(Pay + "content/uigrid/1/price/Label"));

			// An order the server refuses shows its tip and reaches no SDK.
			run.Host.Server.Replies["payorder"] = GameServer.Server.FromJson("{\"sync_error\":2}");
			Assert.True(run.Host.Click(Pay + "content/uigrid/1/Button_top-up"));
			Engine.Step(3);
			Assert.Equal(Helper.GetLocalizationValue("toast_pay_order"), Issue20EventShopTests.Toast());
			Assert.Empty(SdkStandIn.Calls);

			run.Host.Server.Replies["payorder"] = GameServer.Server.FromJson("{\"sync_error\":0,\"order_id\":\"o2\"}");
			Assert.True(run.Host.Click(Pay + "content/uigrid/1/Button_top-up"));
			Engine.Step(3);
			Assert.Equal(2, run.Host.Server.Requests.Last(r => r.Command == "payorder").Params.GetInt("id"));
			SdkCall start = SdkStandIn.Calls.Single(c => c.Api == "ThirdSDK.StartPayment");
			Assert.Equal(3000, start.Args[0]);
			Assert.Contains("answer.OnPayFail", SdkStandIn.Calls.Select(c => c.Api));
			Assert.Equal(Helper.GetLocalizationValue("pay_scene_2"), Issue20EventShopTests.Toast());
			Assert.Equal(gold, GlobalData.userInfo.gold_count);
			Assert.Equal(0, GlobalData.userInfo.expendamount);
		}
	}

	// The VIP level-up popup, opened over the page as the gold draw opens it; closing hands back to its caller.
	[Fact]
	public void VipLevelUpPopupShowsBothLevelsAndClosesBackToItsCaller()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			VipLevelUpPage page = (VipLevelUpPage)BaseUI.OpenPage(Tags.viplevelupPage, false);
			page.Initialize(1, 2);
			bool closed = false;
			page.OnPageClose = () => closed = true;
			const string Up = "Main Camera/UI Root/viplevelupPage/";
			Assert.Equal("VIP1", GameRun.Text(Up + "vip_ago"));
			Assert.Equal("VIP2", GameRun.Text(Up + "vip_later"));
			Assert.Equal(Helper.GetLocalizationValue("vip_content_2"), GameRun.Text(Up + "boxs/uigrid/1/1"));
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			Assert.True(run.Host.Click(Up + "Button"));
			Assert.True(closed);
			Assert.False(page.gameObject.activeSelf);
		}
	}
}

public class Issue20GiftTests
{
	const string Gift = "Main Camera/UI Root/giftPage/";

	static string Claim(string tile)
	{
		return GameRun.Text(Gift + tile + "/others/" + (GameObject.Find(Gift + tile + "/others/normal").activeSelf ? "normal" : "disable") + "/Button_lingqu/Label");
	}

	[Fact]
	public void GiftCentreGivesLevelAndSignInGiftsAndShowsTheFirstRecharge()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			GiftPage page = GameObject.Find(Gift).GetComponent<GiftPage>();
			UICamera.Click(GameObject.Find("Main Camera/UI Root/mainPage").GetComponent<MainPageUI>().buttons[14]);
			Assert.Equal(Tags.giftPage, BaseUI.GetLastPageTag());
			// First recharge not yet made: the recharge button shows, the claim button does not.
			Assert.True(page.firstRechargePage.activeSelf);
			Assert.True(page.buttons[3].activeSelf);
			Assert.False(page.buttons[4].activeSelf);
			Assert.Equal("1", GameRun.Text(Gift + "buttons1/Ani/Label"));

			// Level gifts: level 5 may take the level-5 gift; the level-10 one stays locked.
			UICamera.Click(page.buttons[1]);
			Assert.True(GameObject.Find(Gift + "lvGiftItemParent/6/others/normal").activeSelf);
			Assert.Equal("10", GameRun.Text(Gift + "lvGiftItemParent/7/others/disable/LvDisplay/Lv"));
			run.Host.Server.Replies["getGiftAward"] = GameServer.Server.FromJson("{\"sync_error\":0,\"gift_id\":6,\"items\":[{\"id\":7101,\"item_id\":1,\"num\":2}],\"heros\":[],\"equips\":[],\"nums\":[300,13000,60,25]}");
			Assert.True(run.Host.Click(Gift + "lvGiftItemParent/6/others/normal/Button_lingqu"));
			Engine.Step(3);
			Assert.Equal(6, run.Host.Server.Requests.Last(r => r.Command == "getGiftAward").Params.GetInt("id"));
			Assert.Equal(13000, GlobalData.userInfo.silver_count);
			Assert.Equal(2, Helper.GetUserBagById(7101).num);
			Assert.Equal(1, Helper.GetUserGiftByGiftId(6).is_get);
			Assert.False(GameObject.Find(Gift + "lvGiftItemParent/6").activeSelf);
			Assert.False(GameObject.Find(Gift + "buttons1/Ani").activeSelf);

			// Sign-in: with no sign-in yet only day 1 may be taken; after it, day 1 reads "taken".
			UICamera.Click(page.buttons[0]);
			Assert.Equal(Helper.GetLocalizationValue("message_attack_1"), Claim("ScrollView/signInItemParent/8"));
			Assert.False(GameObject.Find(Gift + "ScrollView/signInItemParent/9/others/normal").activeSelf);
			int now = Helper.GetCurrentTime();
			run.Host.Server.Replies["getGiftAward"] = GameServer.Server.FromJson("{\"sync_error\":0,\"gift_id\":8,\"lastsignintime\":" + now + ",\"lastsigninid\":8,\"items\":[],\"heros\":[],\"equips\":[],\"nums\":[300,13500,60,25]}");
			Assert.True(run.Host.Click(Gift + "ScrollView/signInItemParent/8/others/normal/Button_lingqu"));
			Engine.Step(3);
			Assert.Equal(now, GlobalData.userInfo.last_sign_in_time);
			Assert.Equal(Helper.GetLocalizationValue("mission_page_12"), Claim("ScrollView/signInItemParent/8"));
			Assert.False(GameObject.Find(Gift + "ScrollView/signInItemParent/9/others/normal").activeSelf);
		}
	}

	// The newcomer-card tab takes a CD key; the server's reward reaches the bag and is shown.
	[Fact]
	public void CdKeyTabExchangesAKeyAndRefusesABadOne()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			GiftPage page = GameObject.Find(Gift).GetComponent<GiftPage>();
			UICamera.Click(GameObject.Find("Main Camera/UI Root/mainPage").GetComponent<MainPageUI>().buttons[14]);
			UICamera.Click(page.buttons[5]);
			Assert.True(page.NoviceCardPage.activeSelf);
			Assert.False(page.firstRechargePage.activeSelf);
			int sent = run.Host.Server.Requests.Count;
			UICamera.Click(page.mCdkey.buttons[0]);
			Assert.Equal(sent, run.Host.Server.Requests.Count);

			run.Host.Server.Replies["cdkey"] = GameServer.Server.FromJson("{\"sync_error\":5}");
			page.mCdkey.mInput.value = "BAD-KEY";
			UICamera.Click(page.mCdkey.buttons[0]);
			Engine.Step(3);
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_47"), Issue20EventShopTests.Toast());

			run.Host.Server.Replies["cdkey"] = GameServer.Server.FromJson("{\"sync_error\":0,\"items\":[{\"id\":7201,\"item_id\":2,\"num\":4}],\"nums\":[310,12000,60,25]}");
			page.mCdkey.mInput.value = " NEWCOMER1 ";
			UICamera.Click(page.mCdkey.buttons[0]);
			Engine.Step(3);
			Assert.Equal("NEWCOMER1", run.Host.Server.Requests.Last(r => r.Command == "cdkey").Params.GetUtfString("key"));
			Assert.Equal(4, Helper.GetUserBagById(7201).num);
			Assert.Equal(310, GlobalData.userInfo.gold_count);
			Assert.True(GameObject.Find("Main Camera/UI Root/" + Tags.receiveItemUI).activeSelf);
			Assert.Equal(string.Empty, page.mCdkey.mInput.value);
		}
	}

	[Theory]
	[InlineData(3, "mission_page_12")]
	[InlineData(4, "Tip_box_message_42")]
	[InlineData(6, "mission_page_11")]
	public void GiftAwardRefusedShowsItsTipAndKeepsTheGift(int error, string tip)
	{
		using (GameRun run = new GameRun().LogIn())
		{
			UICamera.Click(GameObject.Find("Main Camera/UI Root/mainPage").GetComponent<MainPageUI>().buttons[14]);
			UICamera.Click(GameObject.Find(Gift).GetComponent<GiftPage>().buttons[1]);
			run.Host.Server.Replies["getGiftAward"] = GameServer.Server.FromJson("{\"sync_error\":" + error + "}");
			Assert.True(run.Host.Click(Gift + "lvGiftItemParent/6/others/normal/Button_lingqu"));
			Engine.Step(3);
			Assert.Equal(Helper.GetLocalizationValue(tip), Issue20EventShopTests.Toast());
			Assert.Equal(0, Helper.GetUserGiftByGiftId(6).is_get);
			Assert.True(GameObject.Find(Gift + "lvGiftItemParent/6").activeSelf);
		}
	}
}

public class Issue20MissionTests
{
	const string Page = "Main Camera/UI Root/missionPage/";
	const string Main = Page + "mainMissionPage/boxs/adjust1scrollview/uigrid/";
	const string Daily = Page + "dailyMissionPage/";

	static string Missions(int mainGot)
	{
		return "{\"sync_error\":0,\"usermission\":[{\"id\":1001,\"mission_id\":1,\"is_get\":0,\"type\":1,\"finish_count\":2,\"total_count\":2},{\"id\":1003,\"mission_id\":2,\"is_get\":0,\"type\":1,\"finish_count\":0,\"total_count\":1},{\"id\":1002,\"mission_id\":3,\"is_get\":" + mainGot + ",\"type\":0,\"finish_count\":3,\"total_count\":3}]}";
	}

	[Fact]
	public void MissionsGiveTheirAwardAndLivenessOpensTheChests()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			GlobalData.userInfo.liveness_count = 40;
			run.Host.Server.Replies["missionList"] = GameServer.Server.FromJson(Missions(0));
			Assert.True(run.Host.Click("Main Camera/UI Root/BottomFunctionsUI/Functions/ScrollView/UIGrid/button_6"));
			Engine.Step(3);
			Assert.Equal(Tags.missionPage, BaseUI.GetLastPageTag());
			MissionPage page = GameObject.Find(Page).GetComponent<MissionPage>();
			Assert.Equal(Helper.GetLocalizationValue("mission_name_3"), GameRun.Text(Main + "1002/title/Label"));
			Assert.Equal("3/3", GameRun.Text(Main + "1002/Progress Bar/Label"));
			Assert.Equal(new[] { "1002" }, GameObject.Find(Main.TrimEnd('/')).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

			// The main mission's award: totals and liveness from the reply, then the list again shows it taken.
			run.Host.Server.Replies["getMissionAward"] = GameServer.Server.FromJson("{\"sync_error\":0,\"items\":[],\"nums\":[300,13000,60,25,60]}");
			run.Host.Server.Replies["missionList"] = GameServer.Server.FromJson(Missions(1));
			Assert.True(run.Host.Click(Main + "1002/Button"));
			Engine.Step(5);
			Assert.Equal(3, run.Host.Server.Requests.Last(r => r.Command == "getMissionAward").Params.GetInt("m_id"));
			Assert.Equal(13000, GlobalData.userInfo.silver_count);
			Assert.Equal(60, GlobalData.userInfo.liveness_count);
			Assert.Equal(string.Format(Helper.GetLocalizationValue("hero_bag_1"), 1000), Issue20EventShopTests.Toast());
			Assert.Equal(Helper.GetLocalizationValue("mission_page_12"), GameRun.Text(Main + "1002/Button/disable/Label"));

			// Daily tab: finished and unfinished rows, the liveness bar and the chests it opens (30 and 60 of 30/60/90).
			UICamera.Click(page.buttons[0]);
			Engine.Step(3);
			Assert.True(GameObject.Find(Daily + "boxs/adjust1scrollview/uigrid/1001/Button/normal").activeSelf);
			Assert.True(GameObject.Find(Daily + "boxs/adjust1scrollview/uigrid/1003/Button/disable").activeSelf);
			Assert.Equal("60", GameRun.Text(Daily + "huoyuedu/Label"));
			Assert.True(GameObject.Find(Daily + "huoyuedu/items/baoxiang_2/open").activeSelf);
			Assert.False(GameObject.Find(Daily + "huoyuedu/items/baoxiang_3/open").activeSelf);
			Assert.Equal("box_2", GameObject.Find(Daily + "huoyuedu/items/baoxiang_1/open/icon").GetComponent<UISprite>().spriteName);

			// The first chest: its gift is taken through getGiftAward and the chest reads "taken".
			UICamera.Click(page.buttons[3]);
			Assert.True(page.liBaoPage.activeSelf);
			Assert.True(GameObject.Find(Page + "liBaoPage/scrollview/uigrid/1/Button/normal").activeSelf);
			run.Host.Server.Replies["getGiftAward"] = GameServer.Server.FromJson("{\"sync_error\":0,\"gift_id\":1,\"items\":[],\"heros\":[],\"equips\":[],\"nums\":[300,14000,60,25]}");
			UICamera.Click(page.buttons[6]);
			Engine.Step(3);
			Assert.Equal(1, run.Host.Server.Requests.Last(r => r.Command == "getGiftAward").Params.GetInt("id"));
			Assert.Equal(14000, GlobalData.userInfo.silver_count);
			Assert.Equal(1, Helper.GetUserGiftByGiftId(1).is_get);
			Assert.Equal(Helper.GetLocalizationValue("mission_page_12"), GameRun.Text(Page + "liBaoPage/scrollview/uigrid/1/Button/disable/Label"));
			Assert.Equal("box_3", page.buttons[8].transform.Find("Background").GetComponent<UISprite>().spriteName);
		}
	}

	[Fact]
	public void MissionAndChestAwardsRefusedShowTheirTips()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			GlobalData.userInfo.liveness_count = 40;
			run.Host.Server.Replies["missionList"] = GameServer.Server.FromJson(Missions(0));
			Assert.True(run.Host.Click("Main Camera/UI Root/BottomFunctionsUI/Functions/ScrollView/UIGrid/button_6"));
			Engine.Step(3);
			run.Host.Server.Replies["getMissionAward"] = GameServer.Server.FromJson("{\"sync_error\":3}");
			Assert.True(run.Host.Click(Main + "1002/Button"));
			Engine.Step(3);
			Assert.Equal(Helper.GetLocalizationValue("mission_page_11"), Issue20EventShopTests.Toast());
			Assert.Equal(12000, GlobalData.userInfo.silver_count);

			MissionPage page = GameObject.Find(Page).GetComponent<MissionPage>();
			UICamera.Click(page.buttons[3]);
			run.Host.Server.Replies["getGiftAward"] = GameServer.Server.FromJson("{\"sync_error\":3}");
			UICamera.Click(page.buttons[6]);
			Engine.Step(3);
			Assert.Equal(Helper.GetLocalizationValue("mission_page_12"), Issue20EventShopTests.Toast());
			Assert.Equal(0, Helper.GetUserGiftByGiftId(1).is_get);
		}
	}
}
