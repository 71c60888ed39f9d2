/*
 * Drives the guild pages through a GameRun in which the sample player logs in at level 25. Each
 * fact sets the server's canned reply for a command with Give before the click that sends it. It
 * then taps buttons or UI paths, runs frames, and checks the request sent, the toast or tip box,
 * the page tag and GlobalData. Replies are kept per command until replaced, so one Give answers
 * every later request of that command. OpenMyGuild and OpenMembers build on OpenGuild, which taps
 * the main page's guild button. Each run is disposed by its using block, which stops the server
 * and resets the engine.
 */
using System;
using System.Linq;
using GameServer;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// The guild pages.
public class GuildTests
{
	/// <summary>
	/// Prefix for the scene paths given to Host.Click and GameRun.Text; Go and several facts append
	/// a page's path under it.
	/// </summary>
	const string Root = "Main Camera/UI Root/";

	// The guild opens at level 25: the sample player logs in at that level.
	static GameRun InGame()
	{
		GameRun run = new GameRun();
		// This edits the canned load reply, not GlobalData, so it has to happen before LogIn for
		// the logged-in player to be level 25.
		run.Host.Server.Replies["load"].GetSFSObject("userinfo").PutInt("level", 25);
		return run.LogIn();
	}

	// The server's reply to cmd (JSON written with ' for ").
	static void Give(GameRun run, string cmd, string json)
	{
		// Replies is keyed by command, so this replaces any earlier reply for cmd. The quote swap
		// also turns any apostrophe inside a value into a double quote.
		run.Host.Server.Replies[cmd] = Server.FromJson(json.Replace('\'', '"'));
	}

	/// <summary>
	/// Clicks without running frames; the facts use it where they check what the click itself
	/// changed, such as a validation toast, a label or a toggle.
	/// </summary>
	static void Click(GameObject button)
	{
		// Goes through UICamera.Click rather than Host.Click, so it takes the GameObject itself
		// and needs no scene path.
		UICamera.Click(button);
	}

	static void Tap(GameRun run, GameObject button)
	{
		// Running frames after the click gives a request sent by the click time to get its canned
		// reply and have it handled.
		UICamera.Click(button);
		Frames(run);
	}

	// Clicks the object at a path under the UI root and runs a few frames.
	static void Go(GameRun run, string path)
	{
		// The assertion fails when Host.Click reports false for the path, so a renamed or moved
		// object shows up here rather than as a later mismatch.
		Assert.True(run.Host.Click(Root + path));
		Frames(run);
	}

	static string Label(Transform t, string path)
	{
		return t.Find(path).GetComponent<UILabel>().text;
	}

	static ISFSObject LastSent(GameRun run, string cmd)
	{
		// The most recent request for cmd, or null when none was sent; the facts assert null to
		// show that a client-side check stopped the request.
		ReceivedRequest r = run.Host.Server.Requests.LastOrDefault(q => q.Command == cmd);
		return r == null ? null : r.Params;
	}

	static string Toast()
	{
		// Includes inactive toasts and reads the last one found; with no toast at all the result
		// is null.
		UIToast[] toasts = Camera.main.GetComponentsInChildren<UIToast>(true);
		return toasts.Length == 0 ? null : toasts[toasts.Length - 1].msgLabel.text;
	}

	static void Frames(GameRun run, int n = 10)
	{
		// The condition never holds, so RunUntil always runs its full limit of n and its result is
		// ignored.
		run.Host.RunUntil(() => false, n);
	}

	static T Page<T>(string tag) where T : BaseUI
	{
		// Returns the page instance cached under its tag, so the test reads and clicks the same
		// object the UI shows.
		return (T)BaseUI.cachedtagUITable[tag];
	}

	// The bottom of the main page opens the guild page (level 25 and up).
	static FactionPageUI OpenGuild(GameRun run)
	{
		// buttons[18] is the main page's guild entry; Tap lets the factionList or getFaction reply
		// be handled before the page tag is checked.
		Tap(run, Page<MainPageUI>(Tags.mainPage).buttons[18]);
		Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		return Page<FactionPageUI>(Tags.factionPage);
	}

	/// <summary>
	/// Guild 7 with 4 of 20 members and join requirements of level 20 and 100 silver. OpenMyGuild
	/// and the battle list splice extra fields into it by replacing its single closing brace.
	/// </summary>
	const string Wolves = "{'id':7,'faction_name':'Wolves','faction_level':3,'faction_rank':1,'faction_member_num':4,"
		+ "'faction_max_num':20,'faction_store_silver':500,'join_faction_require_level':20,'join_faction_require_silver':100,"
		+ "'position_1_name':'Boss','faction_announcement':'Hi'}";

	[Fact]
	public void WithoutGuildListPagesAndApplyToJoin()
	{
		using (GameRun run = InGame())
		{
			// The main page of a level-25 player: the top level's row fills the bar, the guild entry is open.
			Transform bar = UIManager.Instance.userinfoUI.transform;
			Assert.Equal("25", Label(bar, "lv_lbl"));
			// The label holds only the "/max" part of the wheat count, taken from level 25's row
			// of the level table.
			Assert.Equal("/" + ((Level)GlobalData.LevelList["25"]).max_wheat_count, Label(bar, "wheat/Label_2"));
			Assert.Equal("0/" + ((Level)GlobalData.LevelList["25"]).require_exp, Label(bar, "lv_bar/Label"));
			Assert.True(Page<MainPageUI>(Tags.mainPage).buttons[18].transform.Find("normal").gameObject.activeSelf);
			Give(run, Comands.factionList, "{'sync_error':0,'page':1,'tpage':2,'flist':[" + Wolves + "]}");
			// Only GlobalData is lowered, so the client refuses the click with a toast and, as the
			// next check shows, sends no factionList; the level is restored before the real open.
			GlobalData.userInfo.level = 24;
			Click(Page<MainPageUI>(Tags.mainPage).buttons[18]);
			Assert.Equal("Opens at level 25.", Toast());
			Assert.Null(LastSent(run, Comands.factionList));
			GlobalData.userInfo.level = 25;
			FactionPageUI page = OpenGuild(run);
			// "1/2" is the reply's page 1 of tpage 2.
			Assert.Equal("1/2", page.labels[0].text);
			Assert.Equal("Wolves", Label(page.factionsTransList[0], "content/name"));

			Tap(run, page.buttons[8]);
			// buttons[8] is the next-page button, so the new list request carries page 2.
			Assert.Equal(2, LastSent(run, Comands.factionList).GetInt("page"));
			Click(page.buttons[0]);
			Assert.Equal(Helper.GetLocalizationValue("shanzhai_dt_3"), Toast());

			// Apply: nothing chosen, then the level, silver and cooldown checks before the request.
			Click(page.buttons[9]);
			// Applying with no guild selected is refused with this toast before any other check.
			Assert.Equal(Helper.GetLocalizationValue("hero_bag_2"), Toast());
			Click(page.buttons[2]);
			// Selecting the first row shows that guild's position_1_name.
			Assert.Equal("Boss", page.labels[1].text);
			GlobalData.userInfo.silver_count = 50;
			Click(page.buttons[9]);
			// 50 silver is under Wolves' 100, and the toast ends with the required amount, here
			// 100.
			Assert.Equal(Helper.GetLocalizationValue("join_faction_require") + Helper.GetLocalizationValue("Silver") + 100, Toast());
			GlobalData.userInfo.silver_count = 1000;
			// Having left a guild only 60 seconds ago trips the leave cooldown; the null check
			// below shows that none of the refused applies sent factionMsg.
			GlobalData.userInfo.last_leave_faction_time = Helper.GetCurrentTime() - 60;
			Click(page.buttons[9]);
			Assert.Equal(Helper.GetLocalizationValue("leave_faction_3_day_limit"), Toast());
			Assert.Null(LastSent(run, Comands.factionMsg));

			GlobalData.userInfo.last_leave_faction_time = 0;
			// sync_error 6 is answered with the has_in_apply toast.
			Give(run, Comands.factionMsg, "{'sync_error':6}");
			Tap(run, page.buttons[9]);
			Assert.Equal(Helper.GetLocalizationValue("has_in_apply"), Toast());
			Give(run, Comands.factionMsg, "{'sync_error':0,'silver':900}");
			Tap(run, page.buttons[9]);
			// Worked case: the request carries Wolves' id 7, the toast appends the 100 silver
			// requirement, and the reply's silver of 900 replaces the player's 1000.
			Assert.Equal(7, LastSent(run, Comands.factionMsg).GetInt("fid"));
			Assert.Equal(Helper.GetLocalizationValue("uf_msg_apply_join_success") + 100, Toast());
			Assert.Equal(900, GlobalData.userInfo.silver_count);
			Go(run, "Panel_contents/FactionPage/back");
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());

			// The server has the player in a guild already (2): its user info is taken and the home page opens.
			Give(run, Comands.factionList, "{'sync_error':2,'userinfo':{'id':1,'user_name':'Tester','level':25,'faction_id':7}}");
			// With sync_error 2 the reply's userinfo supplies faction_id 7, and the page opens on
			// its home view instead of the list.
			page = OpenGuild(run);
			Assert.Equal(7, GlobalData.userInfo.faction_id);
			Assert.True(page.transform.Find("homepage").gameObject.activeSelf);
		}
	}

	// The player is the leader (position 1) of Wolves; the home page asks for the guild.
	static FactionPageUI OpenMyGuild(GameRun run, int targetIsGet = 1)
	{
		// Setting the guild id and the leader position in GlobalData sends the guild button down
		// the getFaction path to the home page.
		GlobalData.userInfo.faction_id = 7;
		GlobalData.userInfo.faction_position = 1;
		// The target fields are spliced in before Wolves' closing brace; the attack time is one
		// hour back, and targetIsGet 0 is what BattleFromTheHomePageAttacksThroughControlFight
		// opens with.
		Give(run, Comands.getFaction, "{'sync_error':0,'faction':" + Wolves.Replace("}", ",'target_faction_is_get':" + targetIsGet
			+ ",'target_faction_name':'Bears','target_faction_attack_time':" + (Helper.GetCurrentTime() - 3600) + "}") + "}");
		return OpenGuild(run);
	}

	[Fact]
	public void WithGuildHomeNoticeAndManorRanks()
	{
		using (GameRun run = InGame())
		{
			FactionPageUI page = OpenMyGuild(run);
			// labels[5] holds the guild name on the home page.
			Assert.Equal("Wolves", page.labels[5].text);
			// The notice input's collider is enabled for the leader, so it can be edited.
			Assert.True(page.noticeInput.GetComponent<BoxCollider>().enabled);

			// The notice: a banned word is masked before it is sent; the server's text is kept.
			Click(page.buttons[19]);
			// "cheat" has five letters and goes out as "*****", one star per letter, as the next
			// check shows.
			page.noticeInput.value = "no cheat here";
			Give(run, Comands.updateFactionNotice, "{'sync_error':2}");
			page.noticeInput.Submit();
			Frames(run);
			Assert.Equal("no ***** here", LastSent(run, Comands.updateFactionNotice).GetUtfString("notice"));
			// sync_error 2 on the notice update gives the has_no_permission toast.
			Assert.Equal(Helper.GetLocalizationValue("has_no_permission"), Toast());
			Give(run, Comands.updateFactionNotice, "{'sync_error':0,'notice':'no ***** here'}");
			Click(page.buttons[19]);
			page.noticeInput.value = "no cheat here";
			page.noticeInput.Submit();
			// Deselects the input before the frames run, as leaving the field would, so the value
			// read afterward is the one the reply set.
			page.noticeInput.isSelected = false;
			Frames(run);
			Assert.Equal(Helper.GetLocalizationValue("edit_notice_success"), Toast());
			Assert.Equal("no ***** here", page.noticeInput.value);

			// Manor ranks: every post shows vacant until the reply names its holder.
			Give(run, Comands.getFactionMemberList, "{'sync_error':0,'plist':[{'user_name':'Tester','faction_position':1}]}");
			// buttons[15] asks for the member list with ispos set; of the four post rows only
			// position 1 gets a name from the reply.
			Tap(run, page.buttons[15]);
			Assert.True(LastSent(run, Comands.getFactionMemberList).GetBool("ispos"));
			string vacant = Helper.GetLocalizationValue("faction_pos_no_people");
			// postNameTrans is enumerated as its child transforms, one per post, in order.
			Assert.Equal(new[] { "Tester", vacant, vacant, vacant }, page.postNameTrans.Cast<Transform>().Select(post => Label(post, "label")));
		}
		// The server has the player in no guild: back to the main page.
		using (GameRun run = InGame())
		{
			// GlobalData says guild 7, but the getFaction reply says none: the client clears
			// faction_id and stays on the main page.
			GlobalData.userInfo.faction_id = 7;
			Give(run, Comands.getFaction, "{'sync_error':2,'fid':0}");
			Tap(run, Page<MainPageUI>(Tags.mainPage).buttons[18]);
			Assert.Equal(Helper.GetLocalizationValue("has_not_faction"), Toast());
			Assert.Equal(0, GlobalData.userInfo.faction_id);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
		}
	}

	static string Tip()
	{
		// Reads the tip box's message only while the box is active; facts hide the box again
		// afterward so that the next Tip call reads a new message.
		return GameRun.Small("TipBox").activeSelf ? GameRun.Text("SmallUI/TipBox/message") : null;
	}

	[Fact]
	public void CreateGuildAfterBuyingThePermit()
	{
		using (GameRun run = InGame())
		{
			Give(run, Comands.factionList, "{'sync_error':0,'page':1,'tpage':1,'flist':[]}");
			FactionPageUI page = OpenGuild(run);
			// buttons[10] opens the create page, whose labels[7] counts the permits in the bag, 0
			// here.
			Click(page.buttons[10]);
			Assert.Equal("0", page.labels[7].text);
			// Creating without a permit opens the tip box rather than a toast.
			Click(page.buttons[18]);
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_45"), Tip());
			GameRun.Small("TipBox").SetActive(false);

			// The permit (item 44) is bought for gold; the page then counts it.
			Give(run, "buy_item", "{'sync_error':0,'userbag':{'id':55,'item_id':44,'num':1}}");
			// The reply's userbag entry (id 55, item 44) is what the permit counter then shows as
			// 1.
			Go(run, "Panel_contents/FactionPage/create_page/buy");
			Assert.Equal(44, LastSent(run, "buy_item").GetInt("item_id"));
			Assert.Equal("1", page.labels[7].text);
			Assert.Equal(100, GlobalData.userInfo.gold_count);

			// Gold, name and banned-word checks come before the request.
			Click(page.buttons[18]);
			// The gold left after the purchase is under create_require_gold; at 500 gold the next
			// refusal is the empty name instead.
			Assert.Equal(string.Format(Helper.GetLocalizationValue("create_faction_require_gold"), GlobalData.factionConfig.create_require_gold), Toast());
			GlobalData.userInfo.gold_count = 500;
			Click(page.buttons[18]);
			Assert.Equal(Helper.GetLocalizationValue("create_faction_require_nam"), Toast());
			page.factionNameInput.value = "the admin";
			Click(page.buttons[18]);
			// A name holding a banned word is refused in the tip box, which names the word, and no
			// createFaction is sent.
			Assert.Contains("admin", Tip());
			Assert.Null(LastSent(run, Comands.createFaction));

			page.factionNameInput.value = "Lions";
			// sync_error 7 means the name is taken.
			Give(run, Comands.createFaction, "{'sync_error':7}");
			Tap(run, page.buttons[18]);
			Assert.Equal(Helper.GetLocalizationValue("has_same_faction_name"), Toast());
			// The reply's bag entry sets the permit, id 55, to 0, and its userinfo makes the
			// player leader of guild 9.
			Give(run, Comands.createFaction, "{'sync_error':0,'bags':[{'id':55,'num':0}],"
				+ "'userinfo':{'gold_count':300,'faction_id':9,'faction_position':1,'faction_store_silver':0}}");
			Tap(run, page.buttons[18]);
			Assert.Equal("Lions", LastSent(run, Comands.createFaction).GetUtfString("name"));
			Assert.Equal(9, GlobalData.userInfo.faction_id);
			Assert.Equal(0, Helper.GetUserBagById(55).num);
			Assert.True(page.transform.Find("homepage").gameObject.activeSelf);
		}
	}

	static string Member(int id, string name, int position)
	{
		// One member row for the list reply: level 20, the given position, and has_new_apply set.
		return "{'id':" + id + ",'user_name':'" + name + "','level':20,'faction_position':" + position + ",'has_new_apply':1}";
	}

	// The leader opens the members page from the guild home page; six members make two pages.
	static FactionMemberPageUI OpenMembers(GameRun run)
	{
		FactionPageUI guild = OpenMyGuild(run);
		// The leader plus Bob, Cid, Dan and Eve at position 5 and Fay at 4; page 2 shows only Fay,
		// so a page holds five rows.
		Give(run, Comands.getFactionMemberList, "{'sync_error':0,'mlist':[" + Member(1, "Tester", 1) + "," + Member(21, "Bob", 5)
			+ "," + Member(22, "Cid", 5) + "," + Member(23, "Dan", 5) + "," + Member(24, "Eve", 5) + "," + Member(25, "Fay", 4) + "]}");
		// buttons[11] opens the members page from the guild home page.
		Tap(run, guild.buttons[11]);
		Assert.Equal(Tags.factionMemberPage, BaseUI.GetLastPageTag());
		return Page<FactionMemberPageUI>(Tags.factionMemberPage);
	}

	static string Row(Transform[] rows, int i)
	{
		// Null for a hidden row, so an empty slot on a short page can be asserted.
		return rows[i].gameObject.activeSelf ? Label(rows[i], "content/name") : null;
	}

	[Fact]
	public void MembersListKickRankRequestsAndConditions()
	{
		using (GameRun run = InGame())
		{
			FactionMemberPageUI page = OpenMembers(run);
			// "4/20" comes from Wolves' counts, not from the six rows in the list reply.
			Assert.Equal("4/20", page.labels[3].text);
			Assert.Equal("Bob", Row(page.factionMemberTransList, 1));
			Assert.True(page.sprites[0].gameObject.activeSelf);
			// buttons[2] goes to the second page and buttons[1] back to the first.
			Click(page.buttons[2]);
			Assert.Equal("Fay", Row(page.factionMemberTransList, 0));
			Assert.Null(Row(page.factionMemberTransList, 1));
			Click(page.buttons[1]);

			// Kick Bob: a server refusal, then the kick with the guild's new count.
			Click(page.buttons[9]);
			// Kicking with nobody selected gives this toast; buttons[4] then selects Bob, id 21.
			Assert.Equal(Helper.GetLocalizationValue("hero_bag_20"), Toast());
			Click(page.buttons[4]);
			Give(run, Comands.factionOperation, "{'sync_error':5}");
			Tap(run, page.buttons[9]);
			// sync_error 5 on the kick gives the faction_battle_cannot_kick toast.
			Assert.Equal(Helper.GetLocalizationValue("faction_battle_cannot_kick"), Toast());
			// op_type 1 is the kick: kickn names Bob in the toast, and cf sets the guild's member
			// count to 3.
			Give(run, Comands.factionOperation, "{'sync_error':0,'op_type':1,'kickn':'Bob','cf':{'faction_member_num':3,'faction_store_silver':400}}");
			Tap(run, page.buttons[9]);
			Assert.Equal(21, LastSent(run, Comands.factionOperation).GetInt("tid"));
			Assert.Equal(string.Format(Helper.GetLocalizationValue("be_kick_out_faction"), "Bob"), Toast());
			Assert.Equal(3, GlobalData.myUserFaction.faction_member_num);

			// Change Cid's rank to 3.
			Click(page.buttons[5]);
			Click(page.buttons[10]);
			Assert.True(page.buttons[16].activeSelf);
			Give(run, Comands.factionOperation, "{'sync_error':0,'op_type':2,'tname':'Cid','tpos1':5,'tpos2':3}");
			Tap(run, page.buttons[18]);
			Assert.Equal(3, LastSent(run, Comands.factionOperation).GetInt("newpos"));
			// The toast names the member and both ranks, old (tpos1 5) and new (tpos2 3); the rank
			// list then closes.
			Assert.Equal(string.Format(Helper.GetLocalizationValue("position_plus"), "Cid", Helper.GetFactionPosition(5), Helper.GetFactionPosition(3)), Toast());
			Assert.False(page.changePosListObj.activeSelf);

			// Join requests: agree to Newbie's; the guild is full, then it goes through and the list is asked again.
			Give(run, Comands.factionMsgList, "{'sync_error':0,'mlist':[{'id':301,'user_name':'Newbie','user_lv':12}]}");
			// buttons[8] opens the join requests, asked for with msg_type 1.
			Tap(run, page.buttons[8]);
			Assert.Equal(1, LastSent(run, Comands.factionMsgList).GetInt("msg_type"));
			Assert.Equal("Newbie", Row(page.applyMemberTransList, 0));
			// buttons[22] selects the request row and buttons[27] agrees; sync_error 8 means the
			// guild is full.
			Click(page.buttons[22]);
			Give(run, Comands.factionMsgOperation, "{'sync_error':8}");
			Tap(run, page.buttons[27]);
			Assert.Equal(Helper.GetLocalizationValue("faction_member_full"), Toast());
			int asked = run.Host.Server.Requests.Count(r => r.Command == Comands.factionMsgList);
			Give(run, Comands.factionMsgOperation, "{'sync_error':0}");
			Click(page.buttons[22]);
			Tap(run, page.buttons[27]);
			Assert.Equal(301, LastSent(run, Comands.factionMsgOperation).GetInt("msgid"));
			// Success is followed by one more factionMsgList request, which is why the count
			// before it is kept.
			Assert.Equal(asked + 1, run.Host.Server.Requests.Count(r => r.Command == Comands.factionMsgList));

			// Join conditions: level 30 and 500000 silver, saved on the way back to the members.
			Click(page.joinRequireLvToggles[1].gameObject);
			Click(page.joinRequireSilverToggles[1].gameObject);
			Give(run, Comands.factionJoinCondition, "{'sync_error':0,'newlv':30,'news':500000}");
			Tap(run, page.buttons[0]);
			Assert.Equal(30, LastSent(run, Comands.factionJoinCondition).GetInt("newlv"));
			Assert.Equal(500000, GlobalData.myUserFaction.join_faction_require_silver);
			Tap(run, page.buttons[0]);
			Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void ReturnFromRequestsKeepsConditionsNoToggleShows()
	{
		using (GameRun run = InGame())
		{
			// Wolves asks level 20 and 100 silver, which no toggle offers: back to the members, nothing sent.
			FactionMemberPageUI page = OpenMembers(run);
			// Wolves' 20 and 100 match no toggle, so leaving the requests view shows the members
			// and sends no condition update.
			Give(run, Comands.factionMsgList, "{'sync_error':0,'mlist':[]}");
			Tap(run, page.buttons[8]);
			Tap(run, page.buttons[0]);
			Assert.True(page.memberListObj.activeSelf && !page.applyListObj.activeSelf);
			Assert.Null(LastSent(run, Comands.factionJoinCondition));
		}
	}

	[Fact]
	public void MembersGuildSilverAndLeave()
	{
		using (GameRun run = InGame())
		{
			FactionMemberPageUI page = OpenMembers(run);
			// The silver view's labels[7] shows the player's guild silver, 500 here.
			GlobalData.userInfo.faction_store_silver = 500;
			Click(page.buttons[12]);
			Assert.Equal("500", page.labels[7].text);
			Click(page.buttons[14]);
			// Depositing with an empty input is refused with this toast.
			Assert.Equal(Helper.GetLocalizationValue("input_deposit_silver"), Toast());
			page.depositSilverInput.value = "99999";
			// 99999 is more than the player holds, and withdrawing 600 is more than the 500
			// stored; neither sends accessSilver.
			Click(page.buttons[14]);
			Assert.Equal(Helper.GetLocalizationValue("has_no_so_many_silver"), Toast());
			page.getoutSilverInput.value = "600";
			Click(page.buttons[15]);
			Assert.Equal(Helper.GetLocalizationValue("has_no_so_many_silver"), Toast());
			Assert.Null(LastSent(run, Comands.accessSilver));

			page.depositSilverInput.value = "500";
			// sync_error 4 on the silver request gives the has_not_faction toast.
			Give(run, Comands.accessSilver, "{'sync_error':4}");
			Tap(run, page.buttons[14]);
			Assert.Equal(Helper.GetLocalizationValue("has_not_faction"), Toast());
			// Worked case: the reply sets the player's silver to 11500 and the view's labels[6] to
			// 1000, and the toast shows the 500 deposited.
			Give(run, Comands.accessSilver, "{'sync_error':0,'silver':11500,'ssilver':1000,'fsilver':1000,'num':500,'isdeposit':true}");
			Tap(run, page.buttons[14]);
			Assert.True(LastSent(run, Comands.accessSilver).GetBool("isdeposit"));
			Assert.Equal(string.Format(Helper.GetLocalizationValue("deposit_silver"), 500), Toast());
			Assert.Equal(11500, GlobalData.userInfo.silver_count);
			Assert.Equal("1000", page.labels[6].text);
			// The deposit's canned reply still answers, since Replies keeps it; only the sent
			// isdeposit flag is checked.
			page.getoutSilverInput.value = "200";
			Tap(run, page.buttons[15]);
			Assert.False(LastSent(run, Comands.accessSilver).GetBool("isdeposit"));

			// Leave: asked first; the guild fields are cleared and the player goes to the main page.
			Click(page.buttons[11]);
			Assert.Equal(Helper.GetLocalizationValue("sure_leave_faction"), Tip());
			// The reply's userinfo with faction_id 0 is what clears the player's guild.
			Give(run, Comands.leaveFaction, "{'sync_error':0,'userinfo':{'id':1,'user_name':'Tester','level':25,'silver_count':11500,'faction_id':0}}");
			Tap(run, GameRun.Small("TipBox/sure"));
			Assert.Equal(0, GlobalData.userInfo.faction_id);
			Assert.Equal(Helper.GetLocalizationValue("has_leave_faction"), Toast());
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
		}
	}

	/// <summary>
	/// mplayer is the player's side, one fighter; player is the rival side, Grim and Hal, Hal with
	/// a def_lose.
	/// </summary>
	const string Fighters = "'mplayer':[{'user_id':1,'user_name':'Tester','atk_count':2,'atk_times':0}],"
		+ "'player':[{'user_id':31,'user_name':'Grim','atk_count':2,'atk_times':0},{'user_id':32,'user_name':'Hal','def_lose':1}]";

	[Fact]
	public void BattleListChoosesRivalAndOpensTheBattle()
	{
		using (GameRun run = InGame())
		{
			FactionPageUI guild = OpenMyGuild(run);
			int now = Helper.GetCurrentTime();
			// The player's guild is Wolves with the battle fields spliced in; factionarray lists
			// one rival, Bears, id 8.
			Give(run, Comands.getfactionbattlelist, "{'sync_error':0,'mFaction':" + Wolves.Replace("}", ",'target_faction_attack_times':1,"
				+ "'faction_battle_win_rate':0.6,'target_faction_refresh_time':" + now + "}")
				+ ",'factionarray':[{'id':8,'faction_name':'Bears','faction_level':2,'faction_battle_win_rate':0.3}]}");
			// buttons[16] opens the guild battle list.
			Tap(run, guild.buttons[16]);
			Assert.Equal(Tags.faction_fight_h, BaseUI.GetLastPageTag());
			Faction_fight_h page = Page<Faction_fight_h>(Tags.faction_fight_h);
			Assert.Equal("2", page.free_num.text);
			Assert.Equal("Bears", Label(page.uigrid, "1/content/name"));
			// Win rates as the engine printed them (7 significant digits): 0.6 and 0.3 show as whole percents.
			Assert.Equal("60%", page.atk.text);
			Assert.Equal("30%", Label(page.uigrid, "1/content/defense"));
			// Only one rival was sent, so grid row 2 stays hidden.
			Assert.False(page.uigrid.Find("2").gameObject.activeSelf);
			Give(run, Comands.refreshfactionbattlelist, "{'sync_error':2}");
			Go(run, "Panel_contents/Faction_fight_h/refresh");
			// sync_error 2 on the refresh gives the Tip_box_message_28 toast.
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_28"), Toast());

			// Choose Bears and attack: a refusal, then the battle page with both sides.
			run.Host.Click(Root + "Panel_contents/Faction_fight_h/uigrid/1");
			Assert.Equal("Bears", page.enemyFactionName.text);
			Assert.Equal("60%", page.my_num.text);
			Assert.Equal("30%", page.enemy_num.text);
			Give(run, Comands.targetfaction, "{'sync_error':3}");
			Tap(run, page.TipBox.transform.Find("AttackButton").gameObject);
			// The request carries Bears' id 8; sync_error 3 gives the Tip_box_exchange_item_17
			// toast.
			Assert.Equal(8, LastSent(run, Comands.targetfaction).GetInt("targetfaction_id"));
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_exchange_item_17"), Toast());
			// On success the battle page opens from the Fighters lists, with Grim in row 1 of the
			// rival grid.
			Give(run, Comands.targetfaction, "{'sync_error':0,'userinfo':{'id':1,'user_name':'Tester','level':25,'faction_id':7}," + Fighters + "}");
			Tap(run, page.TipBox.transform.Find("AttackButton").gameObject);
			Assert.Equal(Tags.faction_fight_g, BaseUI.GetLastPageTag());
			Assert.Equal("Grim", GameRun.Text(Root + "Panel_contents/Faction_fight_g/mUIGrid2/1/name"));
			Go(run, "Panel_contents/Faction_fight_g/button_return");
			Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void BattleFromTheHomePageAttacksThroughControlFight()
	{
		using (GameRun run = InGame())
		{
			// targetIsGet 0 makes the home page show the target guild, Bears, and a countdown.
			FactionPageUI guild = OpenMyGuild(run, 0);
			Assert.Equal("Bears", GameRun.Text(Root + "Panel_contents/FactionPage/homepage/fight/object/label"));
			Assert.Equal(Helper.TimeToString(14400), guild.battle_time.text);
			Give(run, Comands.targetfactionplayer, "{'sync_error':0," + Fighters + "}");
			Go(run, "Panel_contents/FactionPage/homepage/fight/button_battle");
			Assert.Equal(Tags.faction_fight_g, BaseUI.GetLastPageTag());
			string g = Root + "Panel_contents/Faction_fight_g/";
			Assert.Equal("1/1", GameRun.Text(g + "content/own_faction/info/fighters/numb"));
			Assert.Equal("1/2", GameRun.Text(g + "content/enemy_faction/info/fighters/numb"));

			// Attack Grim: the battle request goes through ControlFight; the server says the battle has moved on.
			Give(run, Comands.battlefaction, "{'sync_error':23," + Fighters.Replace("'Grim',", "'Grim','msg':'hit once',") + "}");
			Go(run, "Panel_contents/Faction_fight_g/mUIGrid2/1/attackButton");
			ISFSObject sent = LastSent(run, Comands.battlefaction);
			// The guild battle goes out with ControlFight's BzPvp attack type and Grim's user id,
			// 31.
			Assert.Equal((int)ControlFight.BattleType.BzPvp, sent.GetInt("attack_type"));
			Assert.Equal(31, sent.GetInt("enemy_uid"));
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_title_11"), Toast());
			Assert.Equal("hit once", GameRun.Text(g + "mUIGrid2/1/evolve"));

			// The battle is over (20): back to the guild page.
			Give(run, Comands.battlefaction, "{'sync_error':20," + Fighters + "}");
			// Runs 20 frames before the second attack.
			Frames(run, 20);
			Go(run, "Panel_contents/Faction_fight_g/mUIGrid2/1/attackButton");
			// sync_error 20 gives the event_auction_1 toast and returns to the guild page.
			Assert.Equal(Helper.GetLocalizationValue("event_auction_1"), Toast());
			Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void GuildShopExchangesContribution()
	{
		using (GameRun run = InGame())
		{
			// The table's two items priced in contribution: 50 and 100, five of each, guild level 2 and up.
			Item cheap = (Item)GlobalData.ItemList["1"];
			FactionPageUI guild = OpenMyGuild(run);
			// 80 contribution covers the 50 item but not the 100 one, which is why the second
			// row's button is disabled.
			GlobalData.userInfo.faction_contribution = 80;
			Give(run, "exchange_item_list", "{'sync_error':0,'item_list':[{'item_id':1,'type':0,'num':2}]}");
			Tap(run, guild.buttons[13]);
			Assert.Equal(Tags.factionconversion, BaseUI.GetLastPageTag());
			FactionExchangeUI shop = Page<FactionExchangeUI>(Tags.factionconversion);
			// The shop asks for its list with type 3.
			Assert.Equal(3, LastSent(run, "exchange_item_list").GetInt("type"));
			Assert.Equal("80", shop.label_count.text);
			Assert.Equal(cheap.name, Label(shop.uigrid, "0/name"));
			// The reply says 2 of item 1 were taken, so 5 - 2 = 3 are shown as left.
			Assert.Equal("3", Label(shop.uigrid, "0/num"));
			Assert.False(shop.uigrid.Find("1/Button").GetComponent<UIButton>().isEnabled);

			Give(run, "exchange_item_list", "{'sync_error':2}");
			Tap(run, shop.uigrid.Find("0/Button").gameObject);
			// sync_error 2 on the exchange opens the tip box with Tip_box_exchange_item_2.
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_exchange_item_2"), Tip());
			Give(run, "exchange_item_list", "{'sync_error':0,'faction_contribution':30,'type':0,"
				+ "'item_data':{'id':900,'item_id':1,'num':1},'item_list':[{'item_id':1,'type':0,'num':3}]}");
			Tap(run, shop.uigrid.Find("0/Button").gameObject);
			// Worked case: the exchange sends item id 1, the reply drops contribution to 30 and
			// raises the taken count to 3, so 5 - 3 = 2 are shown.
			Assert.Equal(1, LastSent(run, "exchange_item_list").GetInt("id"));
			Assert.Equal("30", shop.label_count.text);
			Assert.Equal("2", Label(shop.uigrid, "0/num"));
			Assert.Equal(1, Helper.GetUserBagById(900).num);
			// 30 contribution is now under the item's 50, so its button is disabled as well.
			Assert.False(shop.uigrid.Find("0/Button").GetComponent<UIButton>().isEnabled);
			Tap(run, shop.buttons[0]);
			Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void TotemsSacrificeHeroWithItsAnimationChain()
	{
		using (GameRun run = InGame())
		{
			FactionPageUI guild = OpenMyGuild(run);
			int now = Helper.GetCurrentTime();
			Give(run, Comands.totemList, "{'sync_error':0,'totems':[{'id':1,'totem_type':1,'totem_level':1,'totem_exp':50,"
				+ "'f_start_time':" + now + ",'totem_name_key':'totem_name_1'},{'id':2,'totem_type':2,'totem_level':1,'f_start_time':" + now + "}]}");
			// buttons[12] opens the totem page; the first totem's 50 exp shows as a quarter-filled
			// slider.
			Tap(run, guild.buttons[12]);
			Assert.Equal(Tags.factionTotemPage, BaseUI.GetLastPageTag());
			FactionTotemPageUI page = Page<FactionTotemPageUI>(Tags.factionTotemPage);
			Transform build = page.totemTransArr[0].Find("build");
			Assert.Equal(0.25f, build.Find("exp").GetComponent<UISlider>().value);
			Click(page.buttons[2]);
			// Sacrificing with no hero chosen gives Tip_box_message_35.
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_35"), Toast());

			// Only four- and five-star heroes can be given: the picker offers the hire page without them.
			Tap(run, page.heroTransArr[0].Find("plus_button").gameObject);
			// With no four- or five-star hero the plus button opens the tip box; the picker's
			// buttons[12] then leads back to the totem page.
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_48"), Tip());
			GameRun.Small("TipBox").SetActive(false);
			Tap(run, Page<HeroBagFuLingPageUI>(Tags.heroBagFuLingPage).buttons[12]);
			Assert.Equal(Tags.factionTotemPage, BaseUI.GetLastPageTag());

			// Hero 104 (in the bag) made five-star is chosen: the picker shows what it gives, then the totem page holds it.
			Helper.GetUserHeroById(104, GlobalData.UserHeroList).hero = (CsvData)GlobalData.csvTable["5"];
			Tap(run, page.heroTransArr[0].Find("plus_button").gameObject);
			Assert.Equal(Tags.heroBagFuLingPage, BaseUI.GetLastPageTag());
			HeroBagFuLingPageUI picker = Page<HeroBagFuLingPageUI>(Tags.heroBagFuLingPage);
			Click(picker.heroTransforms_1[0].gameObject);
			// Selecting the hero shows its +1~+5 range; confirming with buttons[11] brings the
			// page back with "+5".
			Assert.Equal("+1~+5", picker.labels[4].text);
			Tap(run, picker.buttons[11]);
			Assert.Equal(Tags.factionTotemPage, BaseUI.GetLastPageTag());
			Assert.Equal("+5", page.labels[2].text);

			Give(run, Comands.fuling, "{'sync_error':4}");
			Tap(run, page.buttons[2]);
			// sync_error 4 on the sacrifice gives the all_totem_is_max_lv toast.
			Assert.Equal(Helper.GetLocalizationValue("all_totem_is_max_lv"), Toast());
			Give(run, Comands.fuling, "{'sync_error':0,'t_id':1,'totem_id':2,'lv':2,'exp':10,'t_factor':0.02,"
				+ "'pluscontri':5,'ids':[104],'plusexp':160,'ft':" + now + "}");
			// The totem list is replaced before the sacrifice, so the redraw after the animation
			// reads level 2 and exp 10.
			Give(run, Comands.totemList, "{'sync_error':0,'totems':[{'id':1,'totem_type':1,'totem_level':2,'totem_exp':10,'f_start_time':" + now + "}]}");
			int contribution = GlobalData.userInfo.faction_contribution;
			// Click with three frames, not Tap, so the checks land while the animation runs: input
			// is blocked and the hero slot's effect is shown.
			Click(page.buttons[2]);
			Frames(run, 3);
			Assert.Equal(new[] { 104 }, LastSent(run, Comands.fuling).GetIntArray("ids"));
			Assert.True(SmallUI.Instance.cannotClick.activeSelf);
			Assert.True(page.heroTransArr[0].Find("tutengjuese").gameObject.activeSelf);

			// Glow, trail to the totem, shake: then the page is drawn again and the result shown.
			Assert.True(run.Host.RunUntil(() => !SmallUI.Instance.cannotClick.activeSelf, 300));
			Assert.Equal(string.Format(Helper.GetLocalizationValue("totem_plus_lingxi"), Helper.GetLocalizationValue("totem_name_1"), 160)
				+ string.Format(Helper.GetLocalizationValue("totem_plus_contribution"), 5), Toast());
			// The sacrificed hero is removed, contribution rises by the reply's 5, and the guild's
			// totem 1 factor takes t_factor.
			Assert.Null(Helper.GetUserHeroById(104, GlobalData.UserHeroList));
			Assert.Equal(contribution + 5, GlobalData.userInfo.faction_contribution);
			Assert.Equal(0.02f, GlobalData.myUserFaction.totem_1_factor);
			Frames(run);
			Assert.Equal("2", Label(build, "exp/Label"));
			Assert.True(page.heroTransArr[0].Find("plus_button").gameObject.activeSelf);
			// The hero slot is empty again: the plus button is back and the bonus shows "+0".
			Assert.Equal("+0", page.labels[2].text);
			Tap(run, page.buttons[1]);
			Assert.Equal(Tags.factionPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void ExpiredTotemBoostAsksForTheListOnce()
	{
		using (GameRun run = InGame())
		{
			// A boost that ended an hour ago: the page asks for the list again once, not on every reply.
			FactionPageUI guild = OpenMyGuild(run);
			// The boost's start time is 7200 seconds back, so its time is over when the page
			// opens.
			Give(run, Comands.totemList, "{'sync_error':0,'totems':[{'id':1,'totem_type':1,'totem_level':1,'f_start_time':" + (Helper.GetCurrentTime() - 7200) + "}]}");
			Tap(run, guild.buttons[12]);
			Frames(run, 60);
			// Two requests: the one that opened the page and exactly one refresh across the
			// following 60 frames.
			Assert.Equal(2, run.Host.Server.Requests.Count(r => r.Command == Comands.totemList));
		}
	}
}
