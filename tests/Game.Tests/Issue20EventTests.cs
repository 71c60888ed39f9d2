using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 20: the events page (hero auction, lucky wheel, slot machine, envoy worship, wine), opened from the main page.
public class Issue20EventTests
{
	const string Page = "Main Camera/UI Root/eventPage/Centre/";
	const string Tabs = Page + "boxs/activity/scrollview/UIGrid/";

	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json);
	}

	static int Sent(GameRun run, string cmd)
	{
		return run.Host.Server.Requests.Count(r => r.Command == cmd);
	}

	static GameRun OpenEvents(Action<GameRun> beforeLogIn = null)
	{
		GameRun run = new GameRun();
		if (beforeLogIn != null)
		{
			beforeLogIn(run);
		}
		run.LogIn();
		UICamera.Click(GameObject.Find("Main Camera/UI Root/mainPage").GetComponent<MainPageUI>().buttons[15]);
		Engine.Step(2);
		Assert.Equal(Tags.eventPage, BaseUI.GetLastPageTag());
		return run;
	}

	[Fact]
	public void HeroAuctionShowsTheBidAndRaisesItUnlessGoldIsShort()
	{
		using (GameRun run = OpenEvents())
		{
			int now = Helper.GetCurrentTime();
			Reply(run, "getauction", "{\"sync_error\":0,\"top10\":0,\"hero_id\":1,\"maxgold\":500,\"mygold\":100,\"user_name\":\"Rival\",\"endtime\":" + (now + 3600) + "}");
			Assert.True(run.Host.Click(Tabs + "auction"));
			Engine.Step(2);
			Assert.Equal("Rival", GameRun.Text(Page + "sale/hero/Card/Child/0/name"));
			Assert.Equal("500", GameRun.Text(Page + "sale/hero/Card/Child/1/numb"));
			Assert.Equal(((CsvData)GlobalData.csvTable["1"]).name, GameRun.Text(Page + "sale/hero/Card/card_top/name_2"));
			Assert.Matches("^(00:59:..|01:00:00)$", GameRun.Text(Page + "sale/hero/Card/Child/time/time"));

			Reply(run, "auction", "{\"sync_error\":0,\"maxgold\":600,\"mygold\":200,\"user_name\":\"Tester\"}");
			Assert.True(run.Host.Click(Page + "sale/sale/gold_100"));
			Engine.Step(2);
			Assert.Equal(100, run.Host.Server.Requests.Last(r => r.Command == "auction").Params.GetInt("increment"));
			Assert.Equal(200, GlobalData.userInfo.gold_count);
			Assert.Equal("600", GameRun.Text(Page + "sale/hero/Card/Child/1/numb"));
			Assert.Equal("Tester", GameRun.Text(Page + "sale/hero/Card/Child/0/name"));

			// 500 gold with 200 in hand: refused before any request.
			Assert.True(run.Host.Click(Page + "sale/sale/gold_500"));
			Engine.Step(2);
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_28"), Issue20EventShopTests.Toast());
			Assert.Equal(1, Sent(run, "auction"));

			// The auction is over: the server's error 2 shows its tip and bids are refused.
			Reply(run, "getauction", "{\"sync_error\":2}");
			Assert.True(run.Host.Click(Tabs + "auction"));
			Engine.Step(2);
			Assert.Equal(Helper.GetLocalizationValue("event_auction_3"), Issue20EventShopTests.Toast());
			Assert.True(run.Host.Click(Page + "sale/sale/gold_10"));
			Assert.Equal(1, Sent(run, "auction"));
		}
	}

	[Fact]
	public void LuckyWheelSpinsForGoldAndResets()
	{
		using (GameRun run = OpenEvents())
		{
			Reply(run, "get_birth", "{\"sync_error\":0,\"birthobj\":{\"birth_id\":1,\"times\":1,\"free_times\":0,\"item_1\":3}}");
			Assert.True(run.Host.Click(Tabs + "brith"));
			Engine.Step(2);
			Assert.Equal("20", GameRun.Text(Page + "birthbox/buttons/1/label_2"));
			Assert.Equal("400", GameRun.Text(Page + "birthbox/buttons/2/label_2"));
			Assert.True(GameObject.Find(Page + "birthbox/turnplate/boxs/box_4/frame").activeSelf);
			Assert.Equal("item_2", GameObject.Find(Page + "birthbox/turnplate/boxs/box_2/item/portrait").GetComponent<UISprite>().spriteName);

			// A spin: the prize reaches the bag, the wheel turns and then asks for its new state.
			Reply(run, "birth", "{\"sync_error\":0,\"item\":1,\"itemid\":2,\"type\":1,\"itemobj\":{\"id\":7301,\"item_id\":2,\"num\":1},\"userinfo\":{\"user_name\":\"Tester\",\"level\":5,\"gold_count\":280}}");
			Assert.True(run.Host.Click(Page + "birthbox/buttons/1/button"));
			Assert.True(run.Host.RunUntil(() => Sent(run, "get_birth") == 2, 1000));
			Engine.Step(2);
			Assert.Equal(280, GlobalData.userInfo.gold_count);
			Assert.Equal(1, Helper.GetUserBagById(7301).num);

			// Reset: a free spin again.
			Reply(run, "reset_birth", "{\"sync_error\":0,\"birthobj\":{\"birth_id\":1,\"times\":0,\"free_times\":1},\"userinfo\":{\"user_name\":\"Tester\",\"level\":5,\"gold_count\":180}}");
			Assert.True(run.Host.Click(Page + "birthbox/buttons/2/2"));
			Engine.Step(2);
			Assert.Equal(180, GlobalData.userInfo.gold_count);
			Assert.Equal("0", GameRun.Text(Page + "birthbox/buttons/1/label_2"));
			Assert.Equal("500", GameRun.Text(Page + "birthbox/buttons/2/label_2"));

			Reply(run, "birth", "{\"sync_error\":3}");
			Assert.True(run.Host.Click(Page + "birthbox/buttons/1/button"));
			Engine.Step(2);
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_28"), Issue20EventShopTests.Toast());
			Assert.Equal(180, GlobalData.userInfo.gold_count);
		}
	}

	[Fact]
	public void SlotMachineSpendsAKeyAndShowsThePrizeWhenTheReelStops()
	{
		using (GameRun run = OpenEvents(r => r.Host.Server.Replies["load"].GetSFSArray("userbag").AddSFSObject(GameServer.Server.FromJson("{\"id\":409,\"item_id\":2,\"num\":2,\"state\":0}"))))
		{
			const string Slot = Page + "itemturntable/";
			Assert.True(GameObject.Find(Page + "itemturntable").activeSelf);
			Assert.Equal("2", GameRun.Text(Slot + "center/content_2/Button/bronze_key/Label_1"));
			Assert.Equal("0", GameRun.Text(Slot + "center/content_1/Button/bronze_key/Label_1"));
			Assert.Equal("item_21", GameObject.Find(Slot + "center/content_2/scrollview/uigrid/5").GetComponent<UISprite>().spriteName);

			// Reel 1 without its key: the tip box, no request.
			Assert.True(run.Host.Click(Slot + "center/content_1/Button"));
			Assert.Equal(0, Sent(run, "slotmachine"));
			Assert.Equal(Helper.GetLocalizationValue("need_keys"), SmallUI.Instance.messageLabel.text);

			Reply(run, "slotmachine", "{\"sync_error\":0,\"resultindex\":3,\"newitem\":{\"id\":7401,\"item_id\":4,\"num\":2,\"name\":\"Morale Drum\"},\"userinfo\":{\"user_name\":\"Tester\",\"level\":5,\"gold_count\":300}}");
			Assert.True(run.Host.Click(Slot + "center/content_2/Button"));
			Assert.True(run.Host.RunUntil(() => GameObject.Find(Slot + "Item").activeSelf, 600));
			ISFSObjectAssert(run.Host.Server.Requests.Last(r => r.Command == "slotmachine").Params);
			Assert.Equal(1, Helper.GetUserBagById(409).num);
			Assert.Equal(2, Helper.GetUserBagById(7401).num);
			Assert.EndsWith("Morale Drum*2", GameRun.Text(Slot + "information/labels/1"));
			Assert.Equal("1", GameRun.Text(Slot + "center/content_2/Button/bronze_key/Label_1"));
			Assert.Equal(105f, GameObject.Find(Slot + "center/content_2/scrollview/uigrid/4").transform.localPosition.y);

			// Out of keys on the server's side: its tip, and the reels take clicks again.
			Reply(run, "slotmachine", "{\"sync_error\":2}");
			Assert.True(run.Host.Click(Slot + "center/content_2/Button"));
			Engine.Step(2);
			Assert.Equal(Helper.GetLocalizationValue("need_keys"), Issue20EventShopTests.Toast());
			Assert.True(run.Host.Click(Slot + "center/content_2/Button"));
			Assert.Equal(3, Sent(run, "slotmachine"));
		}
	}

	static void ISFSObjectAssert(Sfs2X.Entities.Data.ISFSObject sent)
	{
		Assert.Equal(2, sent.GetInt("id"));
		Assert.False(sent.GetBool("iscrazy"));
	}
}
