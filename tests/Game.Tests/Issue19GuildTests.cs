using System;
using System.Linq;
using GameServer;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Issue 19: the guild pages.
public class Issue19GuildTests
{
	const string Root = "Main Camera/UI Root/";

	// The guild opens at level 25; the sample tables stop at level 10, whose row stands in for 25.
	static GameRun InGame()
	{
		GameRun run = new GameRun().LogIn();
		GlobalData.LevelList["25"] = GlobalData.LevelList["10"];
		GlobalData.userInfo.level = 25;
		return run;
	}

	static ISFSObject Reply(string json)
	{
		return Server.FromJson(json);
	}

	static ISFSObject LastSent(GameRun run, string cmd)
	{
		ReceivedRequest r = run.Host.Server.Requests.LastOrDefault(q => q.Command == cmd);
		return r == null ? null : r.Params;
	}

	static string Toast()
	{
		UIToast[] toasts = Camera.main.GetComponentsInChildren<UIToast>(true);
		return toasts.Length == 0 ? null : toasts[toasts.Length - 1].msgLabel.text;
	}

	static void Frames(GameRun run, int n = 10)
	{
		run.Host.RunUntil(() => false, n);
	}

	static T Page<T>(string tag) where T : BaseUI
	{
		return (T)BaseUI.cachedtagUITable[tag];
	}

	// The bottom of the main page opens the guild page (level 25 and up).
	static FactionPageUI OpenGuild(GameRun run)
	{
		UICamera.Click(Page<MainPageUI>(Tags.mainPage).buttons[18]);
		Frames(run);
		Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		return Page<FactionPageUI>(Tags.factionPage);
	}

	const string Wolves = "{\"id\":7,\"faction_name\":\"Wolves\",\"faction_level\":3,\"faction_rank\":1,\"faction_member_num\":4,"
		+ "\"faction_max_num\":20,\"faction_store_silver\":500,\"join_faction_require_level\":20,\"join_faction_require_silver\":100,"
		+ "\"position_1_name\":\"Boss\",\"faction_announcement\":\"Hi\"}";

	[Fact]
	public void WithoutGuildListPagesAndApplyToJoin()
	{
		using (GameRun run = InGame())
		{
			run.Host.Server.Replies[Comands.factionList] = Reply("{\"sync_error\":0,\"page\":1,\"tpage\":2,\"flist\":[" + Wolves + "]}");
			FactionPageUI page = OpenGuild(run);
			Assert.Equal("1/2", page.labels[0].text);
			Assert.Equal("Wolves", page.factionsTransList[0].Find("content/name").GetComponent<UILabel>().text);
			Assert.False(page.factionsTransList[1].gameObject.activeSelf);

			UICamera.Click(page.buttons[8]);
			Frames(run);
			Assert.Equal(2, LastSent(run, Comands.factionList).GetInt("page"));
			UICamera.Click(page.buttons[0]);
			Assert.Equal("shanzhai_dt_3", Toast());

			// Apply: nothing chosen, then the level, silver and cooldown checks before the request.
			UICamera.Click(page.buttons[9]);
			Assert.Equal("hero_bag_2", Toast());
			UICamera.Click(page.buttons[2]);
			Assert.Equal("Boss", page.labels[1].text);
			Assert.Equal("Hi", page.labels[2].text);
			GlobalData.userInfo.silver_count = 50;
			UICamera.Click(page.buttons[9]);
			Assert.Equal("join_faction_requireSilver100", Toast());
			GlobalData.userInfo.silver_count = 1000;
			GlobalData.userInfo.last_leave_faction_time = Helper.GetCurrentTime() - 60;
			UICamera.Click(page.buttons[9]);
			Assert.Equal("leave_faction_3_day_limit", Toast());
			Assert.Null(LastSent(run, Comands.factionMsg));

			GlobalData.userInfo.last_leave_faction_time = 0;
			run.Host.Server.Replies[Comands.factionMsg] = Reply("{\"sync_error\":6}");
			UICamera.Click(page.buttons[9]);
			Frames(run);
			Assert.Equal("has_in_apply", Toast());
			run.Host.Server.Replies[Comands.factionMsg] = Reply("{\"sync_error\":0,\"silver\":900}");
			UICamera.Click(page.buttons[9]);
			Frames(run);
			Assert.Equal(7, LastSent(run, Comands.factionMsg).GetInt("fid"));
			Assert.Equal("uf_msg_apply_join_success100", Toast());
			Assert.Equal(900, GlobalData.userInfo.silver_count);
		}
	}

	// The player is the leader (position 1) of Wolves; the home page asks for the guild.
	static FactionPageUI OpenMyGuild(GameRun run, int targetIsGet = 1)
	{
		GlobalData.userInfo.faction_id = 7;
		GlobalData.userInfo.faction_position = 1;
		run.Host.Server.Replies[Comands.getFaction] = Reply("{\"sync_error\":0,\"faction\":" + Wolves.Replace("}", ",\"target_faction_is_get\":" + targetIsGet
			+ ",\"target_faction_name\":\"Bears\",\"target_faction_attack_time\":" + (Helper.GetCurrentTime() - 3600) + "}") + "}");
		return OpenGuild(run);
	}

	[Fact]
	public void WithGuildHomeNoticeAndManorRanks()
	{
		using (GameRun run = InGame())
		{
			FactionPageUI page = OpenMyGuild(run);
			Assert.Equal("Wolves", page.labels[5].text);
			Assert.Equal("Lv.3", page.labels[10].text);
			Assert.Equal("Hi", page.labels[6].text);
			Assert.Equal("Wolves", GlobalData.myUserFaction.faction_name);
			Assert.True(page.noticeInput.GetComponent<BoxCollider>().enabled);

			// The notice: a banned word is masked before it is sent; the server's text is kept.
			UICamera.Click(page.buttons[19]);
			page.noticeInput.value = "no cheat here";
			run.Host.Server.Replies[Comands.updateFactionNotice] = Reply("{\"sync_error\":2}");
			page.noticeInput.Submit();
			Frames(run);
			Assert.Equal("no ***** here", LastSent(run, Comands.updateFactionNotice).GetUtfString("notice"));
			Assert.Equal("has_no_permission", Toast());
			run.Host.Server.Replies[Comands.updateFactionNotice] = Reply("{\"sync_error\":0,\"notice\":\"no ***** here\"}");
			UICamera.Click(page.buttons[19]);
			page.noticeInput.value = "no cheat here";
			page.noticeInput.Submit();
			page.noticeInput.isSelected = false;
			Frames(run);
			Assert.Equal("edit_notice_success", Toast());
			Assert.Equal("no ***** here", page.noticeInput.value);

			// Manor ranks: every post shows vacant until the reply names its holder.
			run.Host.Server.Replies[Comands.getFactionMemberList] = Reply("{\"sync_error\":0,\"plist\":[{\"user_name\":\"Tester\",\"faction_position\":1}]}");
			UICamera.Click(page.buttons[15]);
			Frames(run);
			Assert.True(LastSent(run, Comands.getFactionMemberList).GetBool("ispos"));
			Assert.Equal("Tester", page.postNameTrans.Find("NO.1/label").GetComponent<UILabel>().text);
		}
		// The server has the player in no guild: back to the main page.
		using (GameRun run = InGame())
		{
			GlobalData.userInfo.faction_id = 7;
			run.Host.Server.Replies[Comands.getFaction] = Reply("{\"sync_error\":2,\"fid\":0}");
			UICamera.Click(Page<MainPageUI>(Tags.mainPage).buttons[18]);
			Frames(run);
			Assert.Equal("has_not_faction", Toast());
			Assert.Equal(0, GlobalData.userInfo.faction_id);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
		}
	}

	static string Tip()
	{
		return SmallUI.Instance.tipBox.activeSelf ? SmallUI.Instance.messageLabel.text : null;
	}

	[Fact]
	public void CreateGuildAfterBuyingThePermit()
	{
		using (GameRun run = InGame())
		{
			run.Host.Server.Replies[Comands.factionList] = Reply("{\"sync_error\":0,\"page\":1,\"tpage\":1,\"flist\":[]}");
			FactionPageUI page = OpenGuild(run);
			UICamera.Click(page.buttons[10]);
			Assert.True(page.transform.Find("create_page").gameObject.activeSelf);
			Assert.Equal("0", page.labels[7].text);
			UICamera.Click(page.buttons[18]);
			Assert.Equal("Tip_box_message_45", Tip());
			SmallUI.Instance.tipBox.SetActive(false);

			// The permit (item 44) is bought for gold; the page then counts it.
			run.Host.Server.Replies["buy_item"] = Reply("{\"sync_error\":0,\"userbag\":{\"id\":55,\"item_id\":44,\"num\":1}}");
			run.Host.Click(Root + "factionPage/create_page/buy");
			Frames(run);
			Assert.Equal(44, LastSent(run, "buy_item").GetInt("item_id"));
			Assert.Equal("1", page.labels[7].text);
			Assert.Equal(100, GlobalData.userInfo.gold_count);

			// Gold, name and banned-word checks come before the request.
			UICamera.Click(page.buttons[18]);
			Assert.Equal("create_faction_require_gold", Toast());
			GlobalData.userInfo.gold_count = 500;
			UICamera.Click(page.buttons[18]);
			Assert.Equal("create_faction_require_nam", Toast());
			page.factionNameInput.value = "the admin";
			UICamera.Click(page.buttons[18]);
			Assert.Contains("admin", Tip());
			Assert.Null(LastSent(run, Comands.createFaction));

			page.factionNameInput.value = "Lions";
			run.Host.Server.Replies[Comands.createFaction] = Reply("{\"sync_error\":7}");
			UICamera.Click(page.buttons[18]);
			Frames(run);
			Assert.Equal("has_same_faction_name", Toast());
			run.Host.Server.Replies[Comands.createFaction] = Reply("{\"sync_error\":0,\"bags\":[{\"id\":55,\"num\":0}],"
				+ "\"userinfo\":{\"gold_count\":300,\"faction_id\":9,\"faction_position\":1,\"faction_store_silver\":0}}");
			UICamera.Click(page.buttons[18]);
			Frames(run);
			Assert.Equal("Lions", LastSent(run, Comands.createFaction).GetUtfString("name"));
			Assert.Equal(9, GlobalData.userInfo.faction_id);
			Assert.Equal(300, GlobalData.userInfo.gold_count);
			Assert.Equal(0, Helper.GetUserBagById(55).num);
			Assert.False(page.transform.Find("create_page").gameObject.activeSelf);
			Assert.True(page.transform.Find("homepage").gameObject.activeSelf);
			Assert.NotNull(LastSent(run, Comands.getFaction));
		}
	}
}
