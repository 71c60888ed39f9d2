/*
 * Drives the PvP and expedition screens through the same scenes the host loads. Each test sets
 * canned server replies with Reply before the click that sends the matching request, taps through
 * full UI paths with Click, and then checks three things: the request the game sent (LastRequest),
 * the labels and pages it drew, and the GlobalData fields it updated. Replies stay in the server's
 * table until they are replaced, so a later click on the same command gets the same answer unless
 * a test sets a new one first. Every test starts a fresh GameRun and disposes it.
 */
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// PvP, plunder, the leaderboard and exchange, the expedition, another player's line-up.
public class PvpTests
{
	/// <summary>
	/// Prefix shared by every scene path below; GameRun.Text and GameObject.Find take full paths
	/// from the camera.
	/// </summary>
	const string Root = "Main Camera/UI Root/";
	/// <summary>
	/// One reply serves both the attack list and the plunder list. Its top-level fields feed the
	/// player's own labels: time 3 is the refresh cooldown, and exploits, attack_top, silver_count
	/// and plunder fields are the player's values. Rival and Foe are the two rows.
	/// </summary>
	const string Opponents = "{\"sync_error\":0,\"time\":3,\"exploits\":40,\"attack_top\":15,\"silver_count\":900,\"plunder_top\":7,"
		+ "\"plunder_silver\":250,\"item_list\":[{\"id\":9,\"user_name\":\"Rival\",\"level\":6,\"attack_top\":14,\"attack_count\":0,\"silver_count\":500},"
		+ "{\"id\":8,\"user_name\":\"Foe\",\"level\":4,\"attack_top\":12,\"attack_count\":5,\"silver_count\":300}],"
		+ "\"hero_list\":[{\"id\":901,\"user_id\":9,\"hero_id\":1,\"level\":3}]}";

	/// <summary>
	/// Parses the JSON as written, unlike the quote-swapping helper in the guide tests, so the
	/// strings here use escaped double quotes.
	/// </summary>
	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json);
	}

	/// <summary>
	/// The path is the assert message, so a missing object names itself. The three steps let the
	/// click's request and reply settle before the caller checks anything.
	/// </summary>
	static void Click(GameRun run, string path)
	{
		Assert.True(run.Host.Click(Root + path), path);
		Engine.Step(3);
	}

	// The newest toast's text.
	static string Toast()
	{
		// The last component found is taken as the newest. With no toast present, the index is -1
		// and the test fails here.
		UIToast[] toasts = Camera.main.GetComponentsInChildren<UIToast>();
		return toasts[toasts.Length - 1].msgLabel.text;
	}

	/// <summary>
	/// Enumerable.Last throws when no request with that command was sent, so calling this also
	/// asserts that the request exists.
	/// </summary>
	static ISFSObject LastRequest(GameRun run, string cmd)
	{
		return run.Host.Server.Requests.Last(r => r.Command == cmd).Params;
	}

	/// <summary>
	/// Logs in the sample player and opens the PvP menu from the third button of the function bar's
	/// grid.
	/// </summary>
	static GameRun OpenPvpMenu()
	{
		GameRun run = new GameRun().LogIn();
		// The main page's own requests answered (hasnewmsg redraws its bars) before the player taps.
		Engine.Step(3);
		Click(run, "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_3");
		Assert.Equal(Tags.pvpUI, BaseUI.GetLastPageTag());
		return run;
	}

	[Fact]
	public void PvpMenuListsOpponentsRefreshesAfterCooldownAndAttacks()
	{
		using (GameRun run = OpenPvpMenu())
		{
			// The menu keeps the bottom bar and shows the PvP bar with the morale.
			Assert.True(UIManager.Instance.functionsUI.gameObject.activeSelf);
			Assert.StartsWith(GlobalData.userInfo.shiqi_count + "/", GameRun.Text(Root + "Panel_UI/PvpUinfoFunctionsUI/shuxing/food/Label"));
			Reply(run, "load_attack_top", Opponents);
			Click(run, "Panel_contents/PvpUI/attack");
			Assert.Equal(Tags.pvpAttackItemUI, BaseUI.GetLastPageTag());
			// The attack list's first load asks for a refresh. The plunder list's load in
			// PlunderOpensOnlyFromItsLevel sends no refresh key.
			Assert.Equal(1, LastRequest(run, "load_attack_top").GetInt("refresh"));
			PvpAttackItemUI page = ((BaseUI)BaseUI.cachedtagUITable[Tags.pvpAttackItemUI]).GetComponent<PvpAttackItemUI>();
			// ranking comes from attack_top (15) and user_attack_top from exploits (40). The label
			// names do not match their contents, so go by the reply fields.
			Assert.Equal("15", page.ranking.text);
			Assert.Equal("40", page.user_attack_top.text);
			Assert.Equal(15, GlobalData.userInfo.attack_top);
			Assert.Equal("500", page.mLabel_3.text);
			// Sorted by rank: Foe (12) first; Foe has been attacked the maximum 5 times.
			Assert.Equal("Foe", GameRun.Text(Root + "Panel_contents/PvpAttackItemUI/uigrid/0/title/name"));
			Assert.Equal("Rival", GameRun.Text(Root + "Panel_contents/PvpAttackItemUI/uigrid/1/title/name"));
			Assert.False(GameObject.Find(Root + "Panel_contents/PvpAttackItemUI/uigrid/0/Button").GetComponent<UIButton>().isEnabled);
			Assert.Null(GameObject.Find(Root + "Panel_contents/PvpAttackItemUI/uigrid/2"));
			// The refresh cooldown counts down, then the button comes back.
			Assert.Equal("3", page.mRefreshLabel.text);
			Assert.False(page.mRefresh.isEnabled);
			Assert.True(run.Host.RunUntil(() => page.mRefresh.isEnabled, 400));
			Assert.Equal(Helper.GetLocalizationValue("refresh"), page.mRefreshLabel.text);
			int sent = run.Host.Server.Requests.Count(r => r.Command == "load_attack_top");
			Click(run, "Panel_contents/PvpAttackItemUI/mRefresh");
			// A refresh click sends exactly one more list request.
			Assert.Equal(sent + 1, run.Host.Server.Requests.Count(r => r.Command == "load_attack_top"));

			// Attack Rival: the battle request names the opponent; here the server refuses it (11) with its tip.
			Reply(run, Comands.Battle, "{\"sync_error\":11}");
			Click(run, "Panel_contents/PvpAttackItemUI/uigrid/1/Button");
			ISFSObject battle = LastRequest(run, Comands.Battle);
			Assert.Equal((int)ControlFight.BattleType.Pvp, battle.GetInt("attack_type"));
			// enemy_uid is Rival's id (9) from row 1, because Foe sorted into row 0.
			Assert.Equal(9, battle.GetInt("enemy_uid"));
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_pvp_a3"), GameRun.Text("SmallUI/TipBox/message"));
			Assert.Equal(Tags.pvpAttackItemUI, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void AttackWithoutMoraleOpensLackOfFoodWhoseMoraleItemIsBoughtAndUsed()
	{
		using (GameRun run = OpenPvpMenu())
		{
			Reply(run, "load_attack_top", Opponents);
			Click(run, "Panel_contents/PvpUI/attack");
			// Morale is lowered after the list is loaded. The next attack is then stopped on the
			// client, with no battle request.
			GlobalData.userInfo.shiqi_count = 1;
			Click(run, "Panel_contents/PvpAttackItemUI/uigrid/1/Button");
			Assert.Equal(Tags.lackOfFoodUI, BaseUI.GetLastPageTag());
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == Comands.Battle);
			// The table's morale item (property type 4), the Morale Drum: none in the bag, so it is bought, then used.
			LackOfFoodUI lack = (LackOfFoodUI)BaseUI.cachedtagUITable[Tags.lackOfFoodUI];
			Transform drum = lack.transform.Find("food/scrollview/uigrid/0");
			// The drum's row shows its gain (+50) and its gold price (200), read from the item
			// table.
			Assert.Equal("+50", drum.Find("icons/info/Label").GetComponent<UILabel>().text);
			Assert.Equal("200", drum.Find("icons/gold/Label").GetComponent<UILabel>().text);
			Assert.Equal(Helper.GetLocalizationValue("buy"), lack.btn_name.text);
			Reply(run, Comands.buyitem, "{\"sync_error\":0,\"userbag\":{\"id\":403,\"item_id\":4,\"num\":1,\"state\":1}}");
			// The same first button buys when the bag has none of the item. Once the bought entry
			// is in the bag, it reads as a use.
			UICamera.Click(lack.mBtn[0]);
			Engine.Step(5);
			Assert.Equal(4, LastRequest(run, Comands.buyitem).GetInt("item_id"));
			// After the purchase, the row's count shows the num from the buyitem reply.
			Assert.Equal("1", drum.Find("num").GetComponent<UILabel>().text);
			Reply(run, Comands.useItem, "{\"sync_error\":0,\"shiqi_count\":51}");
			UICamera.Click(lack.mBtn[0]);
			Engine.Step(5);
			Assert.Equal(4, LastRequest(run, Comands.useItem).GetInt("item_id"));
			// The useItem reply sets morale to 51, which is the lowered 1 plus the drum's 50. The
			// bag entry bought above drops to 0 rather than being removed.
			Assert.Equal(51, GlobalData.userInfo.shiqi_count);
			Assert.Equal(0, Helper.GetUserBagById(403).num);
			// Once morale is restored, the shortage page closes back to the attack list.
			Assert.Equal(Tags.pvpAttackItemUI, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void PlunderOpensOnlyFromItsLevel()
	{
		using (GameRun run = new GameRun())
		{
			// Plunder opens at level 5: a level-4 player is turned back.
			run.Host.Server.Replies["load"].GetSFSObject("userinfo").PutInt("level", 4);
			run.LogIn();
			Pvp plunder = (Pvp)GlobalData.PvpList["2"];
			Click(run, "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_3");
			// The plunder button shows its greyed variant below the required level.
			Assert.NotNull(GameObject.Find(Root + "Panel_contents/PvpUI/Top/jiefujipin/Gay"));
			Assert.Null(GameObject.Find(Root + "Panel_contents/PvpUI/Top/jiefujipin/Nor"));
			Click(run, "Panel_contents/PvpUI/Top/jiefujipin");
			Assert.Equal(Tags.pvpUI, BaseUI.GetLastPageTag());
			// The toast fills the localized pattern with the Pvp table's required level for entry
			// "2".
			Assert.Equal(string.Format(Helper.GetLocalizationValue("pvp_nolevel"), plunder.require_player_level), Toast());

			// The level is raised only on the client. The second tap passes the level check
			// without another load.
			GlobalData.userInfo.level = plunder.require_player_level;
			Reply(run, "load_attack_top", Opponents);
			Click(run, "Panel_contents/PvpUI/Top/jiefujipin");
			Assert.Equal(Tags.pvpPlunderItemUI, BaseUI.GetLastPageTag());
			ISFSObject sent = LastRequest(run, "load_attack_top");
			// Plunder reuses the load_attack_top command, marked with type JfPvp.
			Assert.Equal((int)ControlFight.BattleType.JfPvp, sent.GetInt("type"));
			Assert.False(sent.ContainsKey("refresh"));
			PvpAttackItemUI page = ((BaseUI)BaseUI.cachedtagUITable[Tags.pvpPlunderItemUI]).GetComponent<PvpAttackItemUI>();
			// On the plunder page, the same two labels show silver_count (900) and plunder_silver
			// (250) instead of exploits and attack_top.
			Assert.Equal("900", page.user_attack_top.text);
			Assert.Equal("250", page.ranking.text);
			Assert.Equal(250, GlobalData.userInfo.plunder_silver);
			Assert.Equal(7, GlobalData.userInfo.plunder_top);
			// Rows by plunder rank; the notice is the silver band's reward text.
			Assert.Equal(GlobalData.pvpRewardList.Find(p => p.type == 3).reward_str, GameRun.Text(Root + "Panel_contents/PvpPlunderItemUI/uigrid/0/notice"));
		}
	}

	[Fact]
	public void OpponentListErrorsShowLevelToastOrTipBox()
	{
		using (GameRun run = OpenPvpMenu())
		{
			// Error 2 gives the level toast, the unformatted pattern, and no grid is built.
			Reply(run, "load_attack_top", "{\"sync_error\":2}");
			Click(run, "Panel_contents/PvpUI/attack");
			Assert.Equal(Helper.GetLocalizationValue("pvp_nolevel"), Toast());
			Assert.Null(GameObject.Find(Root + "Panel_contents/PvpAttackItemUI/uigrid"));
			// Even with no rows, the list page opened far enough for its refresh button to be
			// clicked. Error 3 on that refresh gives a tip box instead of a toast.
			Reply(run, "load_attack_top", "{\"sync_error\":3}");
			Click(run, "Panel_contents/PvpAttackItemUI/mRefresh");
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_27"), GameRun.Text("SmallUI/TipBox/message"));
			Assert.Null(GameObject.Find(Root + "Panel_contents/PvpAttackItemUI/uigrid"));
		}
	}

	/// <summary>
	/// Opens the attack list with the shared Opponents reply, as a base for the tabs in the next
	/// two tests.
	/// </summary>
	static PvpAttackItemUI OpenOpponentList(GameRun run)
	{
		Reply(run, "load_attack_top", Opponents);
		Click(run, "Panel_contents/PvpUI/attack");
		return ((BaseUI)BaseUI.cachedtagUITable[Tags.pvpAttackItemUI]).GetComponent<PvpAttackItemUI>();
	}

	[Fact]
	public void LeaderboardTabShowsTopPlayersAndOwnRank()
	{
		using (GameRun run = OpenPvpMenu())
		{
			OpenOpponentList(run);
			Reply(run, "load_top", "{\"sync_error\":0,\"attack_top\":12,\"item_list\":[{\"user_name\":\"Ace\",\"exploits\":99},"
				+ "{\"user_name\":\"Duke\",\"exploits\":80},{\"user_name\":\"Earl\",\"exploits\":70},{\"user_name\":\"Tester\",\"exploits\":40}]}");
			// Tab "2" loads the leaderboard with load_top type 0.
			Click(run, "Panel_contents/PvpAttackItemUI/2");
			Assert.Equal(0, LastRequest(run, "load_top").GetInt("type"));
			string rank = "Panel_contents/PvpAttackItemUI/mPvpRank/";
			Assert.Equal("500", GameRun.Text(Root + rank + "hint"));
			// The reply's attack_top (12) replaces the 15 from the list load, both on screen and
			// in GlobalData.
			Assert.Equal("12", GameRun.Text(Root + rank + "user_num"));
			Assert.Equal(12, GlobalData.userInfo.attack_top);
			Assert.Equal("Ace", GameRun.Text(Root + rank + "uigrid/0/name"));
			Assert.Equal("99", GameRun.Text(Root + rank + "uigrid/0/count"));
			// Only the top row is checked for the rank icon. The fourth row shows its rank as the
			// number "4". Four entries build exactly four rows.
			Assert.NotNull(GameObject.Find(Root + rank + "uigrid/0/rank_icon"));
			Assert.Equal("4", GameRun.Text(Root + rank + "uigrid/3/rank"));
			Assert.Null(GameObject.Find(Root + rank + "uigrid/4"));
			Assert.NotNull(GameObject.Find(Root + "Panel_contents/PvpAttackItemUI/TabGame2"));
			Click(run, "Panel_contents/PvpAttackItemUI/mbtnBack");
			Assert.Equal(Tags.pvpUI, BaseUI.GetLastPageTag());
			// Back on the PvP menu, its rank label now shows the updated 12.
			Assert.Equal("12", GameRun.Text(Root + "Panel_contents/PvpUI/attack_top"));
		}
	}

	[Fact]
	public void ExchangeTabListsRedeemsAndClaimsRankReward()
	{
		using (GameRun run = OpenPvpMenu())
		{
			// The table's exploits item, the Refining Stone (5 at most, 20 each), and its rank reward for the top 20, the Hero Token.
			OpenOpponentList(run);
			Reply(run, "exchange_item_list", "{\"sync_error\":0,\"exploits\":40,\"item_list\":[{\"item_id\":3,\"type\":0,\"num\":2}]}");
			// Tab "1" loads the exchange list with type 1. label_count shows the exploits from
			// this reply (40).
			Click(run, "Panel_contents/PvpAttackItemUI/1");
			Assert.Equal(1, LastRequest(run, "exchange_item_list").GetInt("type"));
			string rows = "Panel_contents/PvpAttackItemUI/mPvpExchangeItemUI/uigrid/";
			Assert.Equal("40", GameRun.Text(Root + "Panel_contents/PvpAttackItemUI/mPvpExchangeItemUI/label_count"));
			// Sorted by cost: the rank reward (claimable at rank 15), then the item with 3 of 5 left.
			Assert.NotNull(GameObject.Find(Root + rows + "0/Button/Nor"));
			Assert.Equal(Helper.GetLocalizationValue("gongchengbazhai_convert_2"), GameRun.Text(Root + rows + "0/Condition_2"));
			// The reply's num 2 is read as used: 5 - 2 = 3 left. After the redeem below, num 3
			// gives 2 left.
			Assert.Equal("3/5", GameRun.Text(Root + rows + "1/Condition_2"));

			// The redeem reply also carries the new exploits total (40 - 20 = 20) and the bag
			// entry (id 777) that the game adds.
			Reply(run, "exchange_item_list", "{\"sync_error\":0,\"exploits\":20,\"type\":0,\"item_list\":[{\"item_id\":3,\"type\":0,\"num\":3}],"
				+ "\"item_data\":{\"id\":777,\"item_id\":3,\"num\":1}}");
			Click(run, rows + "1/Button");
			ISFSObject redeem = LastRequest(run, "exchange_item_list");
			// The redeem sends the item's table id 3 as id, with type 1.
			Assert.Equal(3, redeem.GetInt("id"));
			Assert.Equal(1, redeem.GetInt("type"));
			Assert.Equal(20, GlobalData.userInfo.exploits);
			Assert.Equal("2/5", GameRun.Text(Root + rows + "1/Condition_2"));
			Assert.Contains(GlobalData.userBagList, b => b.id == 777);
			Assert.Equal(Helper.GetLocalizationValue("ycls_privilege_succee"), Toast());

			// The claim is refused by the server: its tip box.
			Reply(run, "exchange_item_list", "{\"sync_error\":4}");
			// Row 0 is the rank reward, and its claim sends type 0. The server's error 4 maps to
			// the matching Tip_box_exchange_item key.
			Click(run, rows + "0/Button");
			Assert.Equal(0, LastRequest(run, "exchange_item_list").GetInt("type"));
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_exchange_item_4"), GameRun.Text("SmallUI/TipBox/message"));
		}
	}

	/// <summary>
	/// Path of the expedition panel inside the events page.
	/// </summary>
	const string Ycls = "Panel_contents/EventPage/Centre/ycls/";

	// The events page, then its expedition entry; the Ycls reply has the player at 5 stars, no mode chosen yet.
	static YclsPage OpenExpedition(GameRun run)
	{
		ISFSObject reply = GameServer.Server.FromJson("{\"sync_error\":0,\"rank\":4,\"time\":120,\"ycls\":{\"ycls_type\":3,\"ycls_star\":5}}");
		// The load reply's userinfo is reused with one attack spent, so the count label reads
		// "1/2".
		ISFSObject user = run.Host.Server.Replies["load"].GetSFSObject("userinfo");
		user.PutInt("ycls_attack_count", 1);
		reply.PutSFSObject("userinfo", user);
		run.Host.Server.Replies[Comands.Ycls] = reply;
		// The main page's buttons15 opens the events page, and the grid's ycls entry opens the
		// expedition.
		Click(run, "Panel_contents/MainPage/buttons15");
		Click(run, "Panel_contents/EventPage/Centre/boxs/activity/scrollview/UIGrid/ycls");
		return GameObject.Find(Root + "Panel_contents/EventPage/Centre/ycls").GetComponent<YclsPage>();
	}

	[Fact]
	public void ExpeditionChoosesAttackBuysPrivilegeAndChallenges()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			YclsPage page = OpenExpedition(run);
			Assert.Equal("5/99", page.mStar.text);
			Assert.Equal("1/2", page.mNum.text);
			Assert.Equal("4", page.mRank.text);
			Assert.Equal(Helper.TimeToString(120), page.mTime.text);
			Assert.True(page.mTab[0].gameObject.activeSelf);
			// Before a mode is chosen, only the first tab is shown, with the quick-challenge text.
			Assert.Equal(Helper.GetLocalizationValue("ycls_kstz"), GameRun.Text(Root + Ycls + "1/g/normal/Label/numb"));

			// Attack mode at stage 2, whose privilege offer is 1, 2 and 3.
			Reply(run, Comands.YclsBuff, "{\"sync_error\":0,\"ycls\":{\"ycls_type\":0,\"ycls_attack_id\":2,\"ycls_attack_max_id\":1,\"ycls_star\":5,"
				+ "\"battle_num\":3,\"ycls_privilege_2\":0.1,\"ycls_current_privilege_0\":1,\"ycls_current_privilege_1\":2,\"ycls_current_privilege_2\":3}}");
			// "1/g" chooses attack (YclsBuff type 0). The reply puts the player at attack stage 2.
			Click(run, Ycls + "1/g");
			Assert.Equal(0, LastRequest(run, Comands.YclsBuff).GetInt("type"));
			Assert.True(page.mTab[1].gameObject.activeSelf);
			Assert.Equal("3", GameRun.Text(Root + Ycls + "mHeroList0/star/numb"));
			Assert.Equal("1", GameRun.Text(Root + Ycls + "mHeroList2/star/numb"));
			Assert.Equal("3vs3", GameRun.Text(Root + Ycls + "mHeroList2/vs"));
			// ycls_privilege_2 of 0.1 is shown as "10%" in the third info label.
			Assert.Equal("10%", page.mInfo[2].text);
			Assert.True(page.mTab[2].gameObject.activeSelf);
			// Privilege box 3 shows its disabled state.
			Assert.NotNull(GameObject.Find(Root + Ycls + "mTab2/boxs/3/buttons/disable"));

			// The other mode is refused; a privilege above the stars only toasts.
			Click(run, Ycls + "1/f");
			// This toast text is a literal string, not a localization key. While in an attack
			// stage, "1/f" is refused without a request.
			Assert.Equal("当前正处于攻击关卡中。", Toast());
			Click(run, Ycls + "mTab2/boxs/3/buttons");
			// A locked privilege only toasts: no exchange_item_list request is sent.
			Assert.Equal(Helper.GetLocalizationValue("ycls_privilege_failure"), Toast());
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == "exchange_item_list");

			Reply(run, "exchange_item_list", "{\"sync_error\":0,\"user_star\":2,\"effect_type\":1,\"effect\":0.05}");
			// Buying privilege 1 sends exchange_item_list with type 4. The reply's user_star (2)
			// replaces the 5 stars, and its effect 0.05 shows as "5%" in the second info label.
			Click(run, Ycls + "mTab2/boxs/1/buttons");
			ISFSObject buy = LastRequest(run, "exchange_item_list");
			Assert.Equal(1, buy.GetInt("id"));
			Assert.Equal(4, buy.GetInt("type"));
			Assert.Equal(2, GlobalData.ycls.ycls_star);
			Assert.Equal("2/99", page.mStar.text);
			Assert.Equal("5%", page.mInfo[1].text);
			// A successful purchase closes the privilege tab.
			Assert.False(page.mTab[2].gameObject.activeSelf);

			// The stage's easiest battle goes to YclsBattle.
			Click(run, Ycls + "mHeroList2/button");
			ISFSObject battle = LastRequest(run, Comands.YclsBattle);
			// The third slot's button sends YclsBattle with type 0 and difficulty 0.
			Assert.Equal(0, battle.GetInt("type"));
			Assert.Equal(0, battle.GetInt("difficulty"));
		}
	}

	[Fact]
	public void ExpeditionErrorsShowTheirTipBoxes()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			YclsPage page = OpenExpedition(run);
			// Error 15 on choosing a mode shows its tip box, and the stage tab stays hidden.
			Reply(run, Comands.YclsBuff, "{\"sync_error\":15}");
			Click(run, Ycls + "1/g");
			Assert.Equal(Helper.GetLocalizationValue("ycls_cs_bz"), GameRun.Text("SmallUI/TipBox/message"));
			Assert.False(page.mTab[1].gameObject.activeSelf);

			Reply(run, Comands.YclsBuff, "{\"sync_error\":0,\"ycls\":{\"ycls_type\":1,\"ycls_defense_id\":2,\"ycls_star\":5,\"ycls_current_privilege_0\":1,"
				+ "\"ycls_current_privilege_1\":2,\"ycls_current_privilege_2\":3}}");
			// Defence mode ("1/f", ycls_type 1) also opens the privilege tab.
			Click(run, Ycls + "1/f");
			Assert.True(page.mTab[2].gameObject.activeSelf);
			Reply(run, "exchange_item_list", "{\"sync_error\":6}");
			Click(run, Ycls + "mTab2/boxs/1/buttons");
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_exchange_item_6"), GameRun.Text("SmallUI/TipBox/message"));
			// A failed purchase (error 6) closes the tab but leaves the stars at 5.
			Assert.False(page.mTab[2].gameObject.activeSelf);
			Assert.Equal(5, GlobalData.ycls.ycls_star);
		}
	}

	// Stage 3 of the attack has no rows, so its slots hide; the next round's defence stage 1 has all three.
	[Fact]
	public void ExpeditionSlotsHiddenForAStageWithoutRowsShowForTheNextStage()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			YclsPage page = OpenExpedition(run);
			Reply(run, Comands.YclsBuff, "{\"sync_error\":0,\"ycls\":{\"ycls_type\":0,\"ycls_attack_id\":3,\"ycls_star\":5}}");
			Click(run, Ycls + "1/g");
			// Attack stage 3 hides the first hero slot.
			Assert.False(page.mHeroList[0].gameObject.activeSelf);

			// The expedition entry is tapped again before the next mode is chosen.
			Click(run, "Panel_contents/EventPage/Centre/boxs/activity/scrollview/UIGrid/ycls");
			Reply(run, Comands.YclsBuff, "{\"sync_error\":0,\"ycls\":{\"ycls_type\":1,\"ycls_defense_id\":1,\"ycls_star\":5}}");
			Click(run, Ycls + "1/f");
			Assert.True(page.mHeroList[0].gameObject.activeSelf);
			Assert.True(page.mHeroList[2].gameObject.activeSelf);
		}
	}

	[Fact]
	public void ExpeditionRankShowsDivisionAndOwnRank()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			YclsPage page = OpenExpedition(run);
			Reply(run, Comands.YclsRank, "{\"sync_error\":0,\"division\":0,\"UserList\":[{\"user_name\":\"Ace\",\"ycls_rank\":1,\"ycls_sum_star\":30,\"ycls_rank_id_0\":50},"
				+ "{\"user_name\":\"Tester\",\"ycls_rank\":2,\"ycls_sum_star\":20,\"ycls_rank_id_0\":40}]}");
			Click(run, Ycls + "rank");
			// The rank tab opens on division 0 and requests it by number.
			Assert.Equal(0, LastRequest(run, Comands.YclsRank).GetInt("division"));
			Assert.True(page.mTab[3].gameObject.activeSelf);
			string rank = Ycls + "mYclsRank/";
			Assert.True(page.mYclsRank.mMyRank.gameObject.activeSelf);
			// mMyRank is shown with mRank "2", Tester's ycls_rank. The item_num column reads
			// ycls_rank_id_0 for division 0, so Ace shows 50.
			Assert.Equal("2", page.mYclsRank.mRank.text);
			Assert.Equal("Ace", GameRun.Text(Root + rank + "uigrid/0/name"));
			Assert.Equal("50", GameRun.Text(Root + rank + "uigrid/0/item_num"));
			Assert.Null(GameObject.Find(Root + rank + "uigrid/2"));
			// The division-0 row of buttons is active. The second division activates Btn2 instead.
			Assert.True(page.mYclsRank.Btn1[0].gameObject.activeSelf);

			// Another division, where the player is not ranked.
			Reply(run, Comands.YclsRank, "{\"sync_error\":0,\"division\":1,\"UserList\":[{\"user_name\":\"Ace\",\"ycls_rank\":1,\"ycls_rank_id_1\":70}]}");
			// Tab "1" requests division 1. With no ranked entry for the player, mNoRank is shown,
			// and item_num reads ycls_rank_id_1 (70).
			Click(run, rank + "1");
			Assert.Equal(1, LastRequest(run, Comands.YclsRank).GetInt("division"));
			Assert.True(page.mYclsRank.mNoRank.gameObject.activeSelf);
			Assert.Equal("70", GameRun.Text(Root + rank + "uigrid/0/item_num"));
			Assert.True(page.mYclsRank.Btn2[0].gameObject.activeSelf);
		}
	}

	// A won fragment raid (the rob page's attack, LdPvp): once its intro has played, the open victory panel names the
	// fragment won, and the bag has the server's count of it.
	[Fact]
	public void RobFragmentVictoryShowsTheWonFragmentAndItsCount()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// The building view swiped one page on, then the first estate's fragment 3.
			Transform main = GameObject.FindGameObjectWithTag(Tags.mainPage).transform;
			GameObject slide = main.Find("buildings/scrollview/uigrid/1").gameObject;
			// Two steps before the swipe, then press, drag 200 left and release on the grid's
			// second item, as a touch would.
			Engine.Step(2);
			UICamera.Press(slide, true);
			UICamera.Drag(slide, new Vector2(-200f, 0f));
			UICamera.Press(slide, false);
			Reply(run, "loadRobFrag", "{\"sync_error\":0,\"time\":0,\"item_list\":[{\"id\":9,\"user_name\":\"Rival\",\"level\":7,\"is_dummy\":0}],"
				+ "\"hero_list\":[]}");
			UICamera.Click(main.Find("buildings/build_1/bottons/frag_3").gameObject);
			// Twenty steps give the load and the page change time to finish before the page tag is
			// checked.
			Engine.Step(20);
			Assert.Equal(Tags.robFragsPage, BaseUI.GetLastPageTag());
			// frag_id 3 names the fragment in the victory text. fragobject gives the bag entry (id
			// 402, num 3) that the bag is expected to hold afterwards.
			Reply(run, Comands.Battle, @"{""sync_error"":0,""Result"":1,""frag_id"":3,""PvpExp"":12,""Silver"":50,
				""Attack_List"":[{""id"":101,""hero_id"":1,""level"":5}],""Defend_List"":[{""id"":1,""hero_id"":3,""level"":1}],
				""a_potency"":[500],""d_potency"":[300],
				""BattleList"":[{""type"":0,""attack_potency"":500,""defend_potency"":300,""attack_hit_dps"":-50,""defend_hit_dps"":-300}],
				""fragobject"":{""id"":402,""user_id"":1,""item_id"":3,""num"":3,""cottage_id"":0},
				""userinfo"":{""wheat_count"":60,""shiqi_count"":23,""gold_count"":300,""silver_count"":12050,""exp"":150,""vip_lv"":0}}");
			// The first rob row's button starts the LdPvp battle with the reply set above.
			UICamera.Click(((BaseUI)BaseUI.cachedtagUITable[Tags.robFragsPage]).transform.Find("uigrid/0/Button").gameObject);
			VictoryNew victory = ControlFight.mControlFight.mVictoryNew;
			Assert.True(run.Host.RunUntil(() => victory.gameObject.activeSelf, 300), "no victory");
			// Its buttons wait for the intro: nothing leaves before the rewards are counted.
			Assert.False(victory.m_Btn[1].gameObject.activeInHierarchy);
			// The eighth label starts empty and is filled during the intro. Until then, the leave
			// button is inactive.
			Assert.True(run.Host.RunUntil(() => victory.m_Label[8].text != "", 100), "no fragment line");
			Assert.True(victory.gameObject.activeSelf);
			// The line is the localized awarded prefix followed by the fragment pattern formatted
			// with frag_id 3.
			Assert.Equal(Helper.GetLocalizationValue("awarded") + string.Format(Helper.GetLocalizationValue("victoryRobChips_new_1"), 3),
				victory.m_Label[8].text);
			Assert.Equal(3, GlobalData.userBagList.Find(b => b.id == 402).num);
		}
	}
}
