/*
 * Drives the logged-in game's main page through clicks, swipes and frame steps, and checks the
 * client's global data and on-screen labels afterwards. Before each action, a test registers the
 * server reply for the command that action sends. The helpers build scene paths from the UI root,
 * step frames, and read back tips, toasts and the last request sent for a command. Each test wraps
 * its GameRun in using, so the run is disposed even when an assertion fails. Re-registering a
 * command overwrites its dictionary entry, so a test can switch one command from success to
 * refusal partway through.
 */
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// The main page's buildings, gifts and badge, rob fragments, cottage skills, profile, bottom bar, tutorial.
public class MainPageTests
{
	/// <summary>
	/// Paths are joined by plain concatenation, so each prefix keeps its trailing slash. Detail is
	/// the detail panel the tests read for whichever building page is current. Res1 is the
	/// collectable resource icon on grid page 2.
	/// </summary>
	const string Ui = "Main Camera/UI Root/";
	const string Page = Ui + "Panel_contents/MainPage/";
	const string Detail = Page + "buildings/build_1/";
	const string Res1 = Page + "buildings/scrollview/uigrid/2/res_1";
	const string Silver = Ui + "Panel_UI/UserInfoUI/silver/Label";

	/// <summary>
	/// Looks up the cached main page by its tag; the cast throws if that entry holds another UI
	/// type.
	/// </summary>
	static MainPageUI MainPage()
	{
		return (MainPageUI)BaseUI.cachedtagUITable[Tags.mainPage];
	}

	/// <summary>
	/// Single quotes become double quotes, so tests can write JSON inside C# strings without
	/// escaping.
	/// </summary>
	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json.Replace('\'', '"'));
	}

	/// <summary>
	/// The condition never holds, so RunUntil stops only at its frame limit and exactly n frames
	/// run.
	/// </summary>
	static void Frames(GameRun run, int n)
	{
		run.Host.RunUntil(() => false, n);
	}

	static string Tip()
	{
		return GameRun.Text("SmallUI/TipBox/message");
	}

	static string Toast()
	{
		// Passing true includes inactive toasts. The newest toast is taken to be the last
		// component found, and null is returned when there is none.
		UIToast[] all = Camera.main.GetComponentsInChildren<UIToast>(true);
		return all.Length == 0 ? null : all[all.Length - 1].msgLabel.text;
	}

	static ISFSObject Sent(GameRun run, string cmd)
	{
		// Last throws InvalidOperationException if no request with that command was sent, so a
		// missing request fails the test here.
		return run.Host.Server.Requests.Last(r => r.Command == cmd).Params;
	}

	static bool Shown(string path)
	{
		// GameObject.Find returns only active objects, so a panel that is hidden counts as not
		// shown.
		return GameObject.Find(path) != null;
	}

	static string L(string key)
	{
		return Helper.GetLocalizationValue(key);
	}

	/// <summary>
	/// Adds an initialised bag entry to the global list and returns it, so a test can later check
	/// the num that server replies write into it.
	/// </summary>
	static UserBag Bag(int id, int item, int num)
	{
		UserBag ub = new UserBag();
		ub.id = id;
		ub.item_id = item;
		ub.num = num;
		ub.InitData();
		GlobalData.userBagList.Add(ub);
		return ub;
	}

	// Drags the building view by whole page widths, as a finger swipes.
	static void Swipe(GameRun run, int fromPage, int pages)
	{
		// The drag is 200 units left per page. For example, Swipe(run, 1, 1) moves from page 1 to
		// page 2, and Swipe(run, 2, 2) moves from page 2 to page 4. The three frames after release
		// let the view settle before curPageIndex is read.
		GameObject from = GameObject.Find(Page + "buildings/scrollview/uigrid/" + fromPage);
		UICamera.Press(from, true);
		UICamera.Drag(from, new Vector2(-200f * pages, 0f));
		UICamera.Press(from, false);
		Frames(run, 3);
	}

	[Fact]
	public void BuildingProducesCollectsAndSwipes()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// This is registered before the swipe that brings up building 301's page. Its resnum
			// of 250 is what that page then shows as the resource count.
			Reply(run, "produceRes", "{'sync_error':0,'szid':301,'starttime':" + Helper.GetCurrentTime() + ",'resnum':250}");
			Frames(run, 2);
			Swipe(run, 1, 1);
			Assert.Equal(2, MainPage().curPageIndex);
			Assert.Equal("2", GameRun.Text(Detail + "Progress Bar/Label"));
			Assert.Equal("250", GameRun.Text(Detail + "resource/1/numb"));
			Assert.True(Shown(Res1));

			// Collect: the coins fly, then the reply's silver counts up on the bar.
			Reply(run, "collectBuildingRes", "{'sync_error':0,'cc':3,'resnum':250,'szid':301,'totalnum':250}");
			Reply(run, "hasnewmsg", "{'silvercount':12250,'goldcount':300}");
			Assert.True(run.Host.Click(Res1));
			// The player starts with 12000 silver. Seeing a value above 12000 but still below
			// 12250 proves the bar counts up over several frames rather than jumping to the
			// reply's total.
			Assert.True(run.Host.RunUntil(() => GlobalData.userInfo.silver_count > 12000, 300));
			Assert.True(GlobalData.userInfo.silver_count < 12250);
			Assert.True(run.Host.RunUntil(() => GlobalData.userInfo.silver_count == 12250, 300));
			Frames(run, 5);
			Assert.Equal("12250", GameRun.Text(Silver));
			// The reply's cc becomes collect_sz_res_count, and its totalnum becomes the building's
			// running total.
			Assert.Equal(3, GlobalData.userInfo.collect_sz_res_count);
			Assert.Equal(250, Helper.GetUserCottageById(301).res_1_total_num);

			// The server refuses a collect: the toast says why.
			Reply(run, "collectBuildingRes", "{'sync_error':2}");
			// Giving the building 10 uncollected resources makes the icon show again, so a second
			// collect can be clicked; the refusal must leave silver untouched.
			Helper.GetUserCottageById(301).res_1_num = 10;
			Assert.True(run.Host.RunUntil(() => Shown(Res1), 200));
			Assert.True(run.Host.Click(Res1));
			Assert.True(run.Host.RunUntil(() => Toast() == L("Tip_box_message_17"), 60));
			Assert.Equal(12250, GlobalData.userInfo.silver_count);

			// The storage is full: the toast says so.
			Reply(run, "produceRes", "{'sync_error':2}");
			// Clearing building 302's start time makes its page ask for production once shown, so
			// the swipe sends produceRes and gets the refusal.
			Helper.GetUserCottageById(302).res_1_start_time = 0;
			Swipe(run, 2, 1);
			Assert.Equal(3, MainPage().curPageIndex);
			Assert.Equal(L("sz_storage_full"), Toast());
		}
	}

	[Fact]
	public void BuildingUpgradesWithFourFragments()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Frames(run, 2);
			Swipe(run, 1, 1);
			string upgrade = Detail + "resource/button";
			// The sample player lacks fragments 2 and 4.
			Assert.True(run.Host.Click(upgrade));
			Assert.Equal(L("Tip_box_message_16"), Tip());
			GlobalData.userInfo.level = 4;
			Assert.True(run.Host.Click(upgrade));
			Assert.Equal(L("Tip_box_message_level_no"), Tip());
			GlobalData.userInfo.level = 5;

			// Two each of items 2 and 4 complete the set. After the upgrade item 2 is down to 1,
			// so one of it is spent.
			Bag(412, 2, 2);
			Bag(414, 4, 2);
			// The reply's sz object replaces building 301's data, and its level 3 is what the
			// progress label then shows.
			Reply(run, "upgradeBuilding", "{'sync_error':0,'sz':{'id':301,'type':1,'level':3,'res_1_start_time':" + Helper.GetCurrentTime() + "}}");
			Assert.True(run.Host.Click(upgrade));
			Frames(run, 5);
			Assert.Equal(1, Helper.GetUserBagByItemId(2).num);
			Assert.Equal(3, Helper.GetUserCottageById(301).level);
			Assert.Equal("3", GameRun.Text(Detail + "Progress Bar/Label"));

			// The server refuses a building at its top level.
			Reply(run, "upgradeBuilding", "{'sync_error':2}");
			Assert.True(run.Host.Click(upgrade));
			Frames(run, 5);
			Assert.Equal(L("Tip_box_message_15"), Tip());

			// A building not yet built shows "activate"; the fragments activate it at level 1.
			Swipe(run, 2, 2);
			Assert.Equal(4, MainPage().curPageIndex);
			Assert.Equal(L("activate"), GameRun.Text(Detail + "resource/button/Label"));
			Assert.Equal("?", GameRun.Text(Detail + "resource/1/numb"));
			// Gives one each of items 2 to 4 for the activation.
			for (int item = 2; item <= 4; item++)
			{
				Helper.GetUserBagByItemId(item).num = 1;
			}
			Reply(run, "upgradeBuilding", "{'sync_error':0,'sz':{'id':303,'type':3,'level':1,'res_1_start_time':" + Helper.GetCurrentTime() + "}}");
			Assert.True(run.Host.Click(upgrade));
			Frames(run, 5);
			// The request carries the id 11, while the reply's building 303 is stored under build
			// order 3, which the page then shows at level 1 with the normal upgrade label.
			Assert.Equal(11, Sent(run, "upgradeBuilding").GetInt("id"));
			Assert.Equal(303, Helper.GetUserCottageByBuildOrder(3).id);
			Assert.Equal("1", GameRun.Text(Detail + "Progress Bar/Label"));
			Assert.Equal(L("upgrade_building"), GameRun.Text(Detail + "resource/button/Label"));
		}
	}

	[Fact]
	public void SignInWheelSpinsToThePrize()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Assert.True(Shown(Page + "buttons22"));
			Assert.False(Shown(Page + "TdTurntable"));
			// Registered before the announcement is closed, since closing it goes on to the
			// sign-in, which sends check.
			Reply(run, "check", "{'sync_error':0,'item':2,'itemid':3,'type':1,'lastsignintime':777,'itemidList':[1,2,3,4],"
				+ "'obj':{'times':1},"
				+ "'itemobj':{'id':402,'item_id':3,'num':3}}");
			// After load the announcement shows; closing it goes on to the sign-in.
			Assert.True(Shown(Page + "mGame_Announcement"));
			Assert.Equal("Welcome", GameRun.Text(Page + "mGame_Announcement/box/scrollview/uigrid/0/title"));
			Assert.True(run.Host.Click(Page + "mGame_Announcement/Button_close"));
			Assert.False(Shown(Page + "mGame_Announcement"));
			string wheel = Page + "TdTurntable/centre/";
			// Waits up to 300 frames for the spin to finish and the prize name to be filled in.
			Assert.True(run.Host.RunUntil(() => Shown(wheel + "label/name") && GameRun.Text(wheel + "label/name") != string.Empty, 300));
			Assert.True(Shown(wheel + "label"));
			// The name comes from the item list entry for the reply's itemid 3, in 【】 brackets.
			// The wheel's final angle is compared to one decimal place.
			Assert.Equal("【" + ((Item)GlobalData.ItemList["3"]).name + "】", GameRun.Text(wheel + "label/name"));
			Assert.Equal(180f, GameObject.Find(wheel + "Turntable").transform.localEulerAngles.z, 1);
			Assert.Equal(777, GlobalData.userInfo.last_sign_in_time);
			// The reply's itemobj sets the bag count for item 3.
			Assert.Equal(3, Helper.GetUserBagByItemId(3).num);
			// The prize already taken shows grey.
			Assert.True(Shown(wheel + "Turntable/items/item_1g"));
			Assert.Equal(((Item)GlobalData.ItemList["2"]).icon, GameObject.Find(wheel + "Turntable/items/item_2").GetComponent<UISprite>().spriteName);
			run.Host.Click(Page + "TdTurntable");
			Assert.False(Shown(Page + "TdTurntable"));

			// Already signed in today: the wheel shows without spinning.
			Reply(run, "check", "{'sync_error':2,'itemidList':[1,2,3,4],'obj':{'item_2':2,'times':2}}");
			Assert.True(run.Host.Click(Page + "buttons22"));
			Frames(run, 3);
			Assert.True(Shown(Page + "TdTurntable"));
			Assert.False(Shown(wheel + "label"));
			Assert.True(Shown(wheel + "Turntable/items/item_3g"));
		}
	}

	[Fact]
	public void VipFreeBagTimedGiftsAndMessageBadge()
	{
		using (GameRun run = new GameRun())
		{
			// The load reply's userinfo is edited before LogIn, so login reads VIP level 2 and a
			// timed-gift state of 1.
			ISFSObject user = run.Host.Server.Replies["load"].GetSFSObject("userinfo");
			user.PutInt("vip_lv", 2);
			user.PutInt("timinggift_is_get", 1);
			// Registered before login so the page's first hasnewmsg sets the message badge and the
			// bar's silver.
			Reply(run, "hasnewmsg", "{'has_new_msg_2':1,'silvercount':12500,'goldcount':310}");
			run.LogIn();
			Frames(run, 3);
			// The badge and the bar follow the hasnewmsg reply.
			Assert.True(Shown(Page + "buttons13/Sprite"));
			Assert.Equal("12500", GameRun.Text(Silver));

			// VIP free bag: the tip box lists what came.
			Assert.True(Shown(Page + "buttons16"));
			Assert.False(Shown(Page + "TipBox"));
			Assert.False(Shown(Page + "mKeepTimeGiftPage"));
			// A refused free bag shows the vip_4 toast and leaves free_special_bag_is_get at 0.
			Reply(run, "getfreeitem", "{'sync_error':2}");
			Assert.True(run.Host.Click(Page + "buttons16"));
			Frames(run, 3);
			Assert.Equal(L("vip_4"), Toast());
			Assert.Equal(0, GlobalData.userInfo.free_special_bag_is_get);
			// Each entry in items lands in the bag by item_id.
			Reply(run, "getfreeitem", "{'sync_error':0,'items':[{'id':401,'item_id':1,'num':8},{'id':420,'item_id':2,'num':1}]}");
			Assert.True(run.Host.Click(Page + "buttons16"));
			Frames(run, 3);
			Assert.Equal(1, GlobalData.userInfo.free_special_bag_is_get);
			Assert.True(Shown(Page + "TipBox"));
			Assert.Equal(8, Helper.GetUserBagByItemId(1).num);
			Assert.Equal(1, Helper.GetUserBagByItemId(2).num);
			Assert.True(run.Host.Click(Page + "TipBox/lijilingqu"));
			Frames(run, 3);
			Assert.False(Shown(Page + "TipBox"));
			// Once the bag has been taken, closing the tip box also hides the free bag button.
			Assert.False(Shown(Page + "buttons16"));

			// Timed gifts: the first has come due, the second still counts down; claiming the first.
			int now = Helper.GetCurrentTime();
			// With open_time 700 seconds ago, the first gift is claimable, and the second gift's
			// countdown reads somewhere between 8 and 9 minutes.
			Reply(run, "opentiminggift", "{'sync_error':0,'giftobj':{'open_time':" + (now - 700) + ",'item_1_is_get':0}}");
			Assert.True(run.Host.Click(Page + "buttons20"));
			Frames(run, 3);
			string gifts = Page + "mKeepTimeGiftPage/uigrid/";
			Assert.True(Shown(Page + "mKeepTimeGiftPage"));
			Assert.True(Shown(gifts + "1/buttons/button_nor"));
			Assert.True(run.Host.RunUntil(() => GameRun.Text(gifts + "2/buttons/time/time").StartsWith("00:08:"), 200));
			Reply(run, "gettiminggift", "{'sync_error':0,'itemobj':{'id':401,'item_id':1,'num':9}}");
			Assert.True(run.Host.Click(gifts + "1/buttons/button_nor"));
			Frames(run, 3);
			// The claim request carries the gift's index 1, and the clicked gift's button turns
			// grey.
			Assert.Equal(1, Sent(run, "gettiminggift").GetInt("id"));
			Assert.True(Shown(gifts + "1/buttons/button_gray"));
			Assert.Equal(9, Helper.GetUserBagByItemId(1).num);
			Assert.Equal(L("message_attack_6"), Toast());

			// The server says the timed gifts are over, and the VIP bag was taken already.
			Reply(run, "opentiminggift", "{'sync_error':2}");
			Assert.True(run.Host.Click(Page + "buttons20"));
			Frames(run, 3);
			Assert.Equal(2, GlobalData.userInfo.timinggift_is_get);
			MainPage().Initialize(true);
			Assert.False(Shown(Page + "buttons20"));
		}
	}

	[Fact]
	public void RobFragmentListsRivalsAndAttacks()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Frames(run, 2);
			Swipe(run, 1, 1);
			string frag3 = Detail + "bottons/frag_3";
			// Fragment 3 shows its count of 2 and its sprite; fragment 2, which the player lacks,
			// shows disabled.
			Assert.Equal("2", GameRun.Text(frag3 + "/normal/Label"));
			Assert.Equal("chip_qinglong_3", GameObject.Find(frag3 + "/normal/Sprite _qian").GetComponent<UISprite>().spriteName);
			Assert.True(Shown(Detail + "bottons/frag_2/disable"));
			// Below level 5 the tip shows instead.
			GlobalData.userInfo.level = 4;
			Assert.True(run.Host.Click(frag3));
			Assert.Equal(L("Tip_box_message_level_no"), Tip());
			GlobalData.userInfo.level = 5;

			// Only one rival is listed, so row 1 must not exist, and the rank label shows the
			// rival's attack_top of 12.
			Reply(run, "loadRobFrag", "{'sync_error':0,'time':0,'item_list':[{'id':9,'user_name':'Rival','level':7,'attack_top':12,'is_dummy':0}],"
				+ "'hero_list':[{'id':901,'user_id':9,'hero_id':2,'level':3}]}");
			Assert.True(run.Host.Click(frag3));
			Frames(run, 3);
			ISFSObject sent = Sent(run, "loadRobFrag");
			Assert.Equal(3, sent.GetInt("frag_id"));
			Assert.Equal(Tags.robFragsPage, BaseUI.GetLastPageTag());
			string rob = Ui + "Panel_contents/RobFragsPage/uigrid/";
			Assert.Equal("Rival", GameRun.Text(rob + "0/title/name"));
			Assert.Equal("12", GameRun.Text(rob + "0/rank"));
			Assert.False(Shown(rob + "1"));

			// The attack goes through the battle with the fragment's slot and the rival; here the server refuses it.
			Reply(run, Comands.Battle, "{'sync_error':10}");
			Frames(run, 20);
			Assert.True(run.Host.Click(rob + "0/Button"));
			Frames(run, 2);
			sent = Sent(run, Comands.Battle);
			// The battle request carries the LdPvp type, the fragment id 3, and the rival's id 9
			// from item_list.
			Assert.Equal((int)ControlFight.BattleType.LdPvp, sent.GetInt("attack_type"));
			Assert.Equal(3, sent.GetInt("frag_id"));
			Assert.Equal(9, sent.GetInt("enemy_uid"));
			Assert.Equal(L("Tip_box_message_28"), Tip());

			// Without morale no battle is asked for: the shortage page takes over; closed, the list is back.
			GlobalData.userInfo.shiqi_count = 1;
			Frames(run, 20);
			Assert.True(run.Host.Click(rob + "0/Button"));
			Frames(run, 2);
			Assert.Single(run.Host.Server.Requests, r => r.Command == Comands.Battle);
			Assert.Equal(Tags.lackOfFoodUI, BaseUI.GetLastPageTag());
			// Button 1 of the shortage page closes it and returns to the rival list.
			UICamera.Click(((LackOfFoodUI)BaseUI.cachedtagUITable[Tags.lackOfFoodUI]).mBtn[1]);
			Frames(run, 2);
			Assert.Equal(Tags.robFragsPage, BaseUI.GetLastPageTag());

			// Back to the building the fragment belongs to.
			Assert.True(run.Host.Click(Ui + "Panel_contents/RobFragsPage/mbtnBack"));
			Frames(run, 2);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			// Back returns to the main page at page 2, the building whose fragment was shown.
			Assert.Equal(2, MainPage().curPageIndex);
		}
	}

	[Fact]
	public void CottageSkillsLockAndReroll()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Frames(run, 2);
			Swipe(run, 1, 1);
			Assert.True(run.Host.Click(Detail + "Button_skill"));
			Frames(run, 2);
			Assert.Equal(Tags.szSkillUI, BaseUI.GetLastPageTag());
			string ui = Ui + "Panel_contents/SzSkillUI/";
			Assert.Equal(((CottageSkill)GlobalData.CottageSkillList["1"]).name, GameRun.Text(ui + "skill_1/skill_name/Label"));
			// The second skill's label is the localised format string filled with 2.
			Assert.Equal(string.Format(L("shanzhai_skill_label_1"), 2), GameRun.Text(ui + "skill_2/Label_2"));

			// Locking slot 1 spends the building's lock item (item 2).
			UserBag lockItem = Bag(430, 2, 3);
			// The first click is refused and shows tip 20. The second click's reply locks slot 1
			// and sets the bag's count.
			Reply(run, "lockUnlockSzSkill", "{'sync_error':2}");
			Assert.True(run.Host.Click(ui + "skill_1"));
			Frames(run, 2);
			Assert.Equal(L("Tip_box_message_20"), Tip());
			Reply(run, "lockUnlockSzSkill", "{'sync_error':0,'bag':{'id':430,'num':2,'temp_num':0},"
				+ "'cottage':{'id':301,'is_skill_1_lock':1}}");
			Assert.True(run.Host.Click(ui + "skill_1"));
			Frames(run, 2);
			ISFSObject sent = Sent(run, "lockUnlockSzSkill");
			Assert.Equal(1, sent.GetInt("skill_index"));
			Assert.Equal(430, sent.GetInt("bag_id"));
			Assert.Equal(2, lockItem.num);
			Assert.True(Shown(ui + "skill_1/lock_small"));

			// Reroll: 100 silver and one item 3; the result panel shows the new skill.
			Reply(run, "switchBuildingSkill", "{'sync_error':0,'index':1,'skill_id':3,'userbag':[{'id':402,'item_id':3,'num':1}]}");
			Assert.True(run.Host.Click(ui + "buttons1"));
			Frames(run, 2);
			Assert.Equal(11900, GlobalData.userInfo.silver_count);
			Assert.Equal(3, Helper.GetUserCottageById(301).cottage_skill_1);
			Assert.True(Shown(ui + "szSkillChange"));
			Assert.Equal(((CottageSkill)GlobalData.CottageSkillList["3"]).name, GameRun.Text(ui + "switchSzSkillResults0/skill_name/Label"));

			// Without silver, or when the server refuses, nothing changes.
			GlobalData.userInfo.silver_count = 50;
			Assert.True(run.Host.Click(ui + "buttons1"));
			Assert.Equal(L("Tip_box_message_27"), Toast());
			GlobalData.userInfo.silver_count = 5000;
			// A refusal shows tip 22 and leaves the rerolled skill at 3.
			Reply(run, "switchBuildingSkill", "{'sync_error':2}");
			Assert.True(run.Host.Click(ui + "buttons1"));
			Frames(run, 2);
			Assert.Equal(L("Tip_box_message_22"), Tip());
			Assert.Equal(3, Helper.GetUserCottageById(301).cottage_skill_1);
			// buttons0 leaves the skill page, and the main page is still on page 2.
			Assert.True(run.Host.Click(ui + "buttons0"));
			Frames(run, 2);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			Assert.Equal(2, MainPage().curPageIndex);
		}
	}

	[Fact]
	public void OwnProfileOpensFromTheBarAndReturns()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// The two buildings' totals, 40 and 60, add up to the 100 that label 21 shows.
			Helper.GetUserCottageById(301).res_1_total_num = 40;
			Helper.GetUserCottageById(302).res_1_total_num = 60;
			Assert.True(run.Host.Click(Ui + "Panel_UI/UserInfoUI/Background"));
			Frames(run, 2);
			Assert.Equal(Tags.playerInfoPage, BaseUI.GetLastPageTag());
			string p = Ui + "Panel_contents/PlayerInfoPage/labels";
			Assert.Equal("Tester", GameRun.Text(p + "0"));
			// The label shows exp 120 against the requirement read from level list entry 6.
			Assert.Equal("120/" + ((Level)GlobalData.LevelList["6"]).require_exp, GameRun.Text(p + "3"));
			Assert.Equal("12000", GameRun.Text(p + "4"));
			Assert.Equal("2", GameRun.Text(p + "20"));
			Assert.Equal("100", GameRun.Text(p + "21"));
			Assert.Equal(L("no_activate"), GameRun.Text(p + "25"));
			Assert.True(run.Host.Click(Ui + "Panel_contents/PlayerInfoPage/Button_back"));
			Frames(run, 2);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void BottomBarNavigatesAndScrollsNotices()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			string bar = Ui + "Panel_UI/Functions/", grid = bar + "Functions/ScrollView/UIGrid/button_";
			// Each page tag pairs with the button at the same index, and button 1 comes last to
			// end back on the main page.
			string[] pages = { Tags.heroBagPage, Tags.pvpUI, Tags.pveUI, Tags.friendsPage, Tags.missionPage, Tags.mainPage };
			int[] buttons = { 2, 3, 4, 5, 6, 1 };
			for (int i = 0; i < pages.Length; i++)
			{
				Assert.True(run.Host.Click(grid + buttons[i]));
				Frames(run, 3);
				Assert.Equal(pages[i], BaseUI.GetLastPageTag());
			}
			// The main page's own button brings a building page back to page 1.
			Swipe(run, 1, 1);
			Assert.Equal(2, MainPage().curPageIndex);
			Assert.True(run.Host.Click(grid + 1));
			Assert.Equal(1, MainPage().curPageIndex);

			// The notice table's messages cross the ticker three times each, in the table's order, then leave the list.
			UILabel ticker = UIManager.Instance.functionsUI.transform.Find("Notice/panel_label/Label").GetComponent<UILabel>();
			Assert.Equal(L("notice_msg_1"), ticker.text);
			Assert.True(run.Host.RunUntil(() => ticker.text == L("notice_msg_2"), 5000));
			Assert.True(run.Host.RunUntil(() => GlobalData.noticeMsgList.Count == 0, 5000));
			Assert.Equal(string.Empty, ticker.text);
		}
	}
}
