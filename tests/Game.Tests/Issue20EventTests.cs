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

	[Fact]
	public void EnvoyWorshipShowsTheEnvoySendsTheBattlesAndTakesTheirReply()
	{
		using (GameRun run = OpenEvents())
		{
			const string Worship = Page + "worship/";
			int now = Helper.GetCurrentTime();
			string state = "\"sync_error\":0,\"end\":0,\"envoy_type\":1,\"envoy_lv\":1,\"silver_count\":1000,\"last_moment\":" + (now + 7200) + ",\"envoytime\":" + (now + 600) + ",\"playertop\":[{\"level\":9,\"silver_count\":120,\"user_name\":\"Rival\",\"begintime\":" + now + "}]";
			Reply(run, "getworship", "{" + state + ",\"surSilver\":800,\"mSilver\":50}");
			Assert.True(run.Host.Click(Tabs + "worship"));
			Engine.Step(10);
			Assert.Equal(Helper.GetLocalizationValue("envoy_name_1") + "携1000银锭前来朝拜", GameRun.Text(Worship + "1/worship/label"));
			Assert.Equal("800", GameRun.Text(Worship + "1/worship/envoy/envoy_sliver1/numb"));
			Assert.Equal("Rival", GameRun.Text(Worship + "1/rank/rank/player/1_player/name"));
			Assert.Matches("^(00:09:..|00:10:00)$", GameRun.Text(Worship + "1/worship/envoy/envoy_sliver2/numb"));

			// Attacking the envoy goes through the battle (ControlFight); its reply, handed back when the battle ends,
			// redraws the envoy and the player's silver.
			Assert.True(run.Host.Click(Worship + "1/worship/Button_player"));
			Engine.Step(1);
			Assert.Equal((int)ControlFight.BattleType.WgPve, run.Host.Server.Requests.Last(r => r.Command == "worshipbattle").Params.GetInt("attack_type"));
			ControlFight.mControlFight.mData = GameServer.Server.FromJson("{" + state + ",\"surSilver\":600,\"mSilver\":250,\"mAtkTimes\":1,\"userinfo\":{\"user_name\":\"Tester\",\"level\":5,\"silver_count\":12200}}");
			ControlFight.mControlFight.mDel(1);
			Assert.Equal("600", GameRun.Text(Worship + "1/worship/envoy/envoy_sliver1/numb"));
			Assert.Equal("250", GameRun.Text(Worship + "1/rank/your_sliver/numb"));
			Assert.Equal(12200, GlobalData.userInfo.silver_count);

			// The players who worship: one may be attacked in turn.
			Reply(run, "getworshiptop", "{\"sync_error\":0,\"end\":0,\"mSilver\":250,\"mTop\":2,\"playerList\":[{\"level\":12,\"user_name\":\"Lord\",\"top\":1,\"silver_count\":900,\"begintime\":" + now + ",\"user_id\":77,\"0\":1}]}");
			Assert.True(run.Host.Click(Worship + "1/worship/Button_envoy"));
			Engine.Step(10);
			Assert.True(GameObject.Find(Worship + "2").activeSelf);
			Assert.Equal("Lord", GameRun.Text(Worship + "2/rank/players/scrollview/uigrid/1/name/name"));
			Assert.Equal("第2名", GameRun.Text(Worship + "2/rank/your/rank/numb"));
			Assert.True(run.Host.Click(Worship + "2/rank/players/scrollview/uigrid/1/Button"));
			Engine.Step(1);
			Sfs2X.Entities.Data.ISFSObject attack = run.Host.Server.Requests.Last(r => r.Command == "worshipbattle").Params;
			Assert.Equal((int)ControlFight.BattleType.WgPvp, attack.GetInt("attack_type"));
			Assert.Equal(77, attack.GetInt("enemy_uid"));

			// The event is over: the final ranking, without a rank for the player.
			Reply(run, "getworship", "{\"sync_error\":0,\"end\":1,\"mTop\":0,\"next\":\"12-21\",\"playertop\":[]}");
			Assert.True(run.Host.Click(Tabs + "worship"));
			Engine.Step(2);
			Assert.True(GameObject.Find(Worship + "rank_list").activeSelf);
			Assert.Equal(Helper.GetLocalizationValue("ycls_no_rank"), GameRun.Text(Worship + "rank_list/rank/explain/your_rank/numb"));
			Assert.Equal("12-21", GameRun.Text(Worship + "rank_list/rank/explain/your_time/time"));
		}
	}

	// The wine is served 12:00-14:00 and 18:00-20:00 local time: the clock is set by the time zone.
	static void LocalHour(int hour)
	{
		int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
		if (offset > 14)
		{
			offset -= 24;
		}
		Environment.SetEnvironmentVariable("TZ", offset == 0 ? "Etc/UTC" : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
		TimeZoneInfo.ClearCachedData();
	}

	[Fact]
	public void WineIsServedInsideItsHoursOnly()
	{
		string tz = Environment.GetEnvironmentVariable("TZ");
		try
		{
			using (GameRun run = OpenEvents())
			{
				const string Wine = Page + "duel_wine/";
				LocalHour(3);
				Assert.True(run.Host.Click(Tabs + "doujiu"));
				Engine.Step(2);
				Assert.False(GameObject.Find(Wine + "Start").activeSelf);
				run.Host.Click(Wine + "start");
				Engine.Step(2);
				Assert.Equal(0, Sent(run, "doujiu"));

				LocalHour(13);
				Engine.Step(2);
				Assert.True(GameObject.Find(Wine + "Start").activeSelf);
				Reply(run, "doujiu", "{\"sync_error\":3}");
				Assert.True(run.Host.Click(Wine + "start"));
				Engine.Step(2);
				Assert.Equal(Helper.GetLocalizationValue("wheat_or_shiqi_is_full"), Issue20EventShopTests.Toast());

				int now = Helper.GetCurrentTime();
				Reply(run, "doujiu", "{\"sync_error\":0,\"wheat\":90,\"shiqi\":45,\"dtime\":" + now + "}");
				Assert.True(run.Host.Click(Wine + "start"));
				Engine.Step(2);
				Assert.Equal(90, GlobalData.userInfo.wheat_count);
				Assert.Equal(45, GlobalData.userInfo.shiqi_count);
				Assert.Equal(Helper.GetLocalizationValue("hero_bag_9") + Helper.GetLocalizationValue("hero_bag_10"), Issue20EventShopTests.Toast());
				// Once a day in the noon hours: the cup is closed again.
				Assert.False(GameObject.Find(Wine + "Start").activeSelf);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}

	static void ISFSObjectAssert(Sfs2X.Entities.Data.ISFSObject sent)
	{
		Assert.Equal(2, sent.GetInt("id"));
		Assert.False(sent.GetBool("iscrazy"));
	}
}
