/*
 * Drives the campaign from the function bar's map down to single fights, checking the global user
 * state, scene labels and recorded requests. Each test starts from OpenSection, which edits the
 * load reply, logs in, opens the map and then one section's stage page. A fight is scripted by
 * storing a JSON reply under Battle, Turnplate, buy_pve_num, buy_pve_reward, buyitem or useItem
 * before the click that sends it. Waiting uses Host.RunUntil on a condition where timing varies,
 * and fixed Engine.Step counts elsewhere. Stage cards are found by path, with section N's stages
 * under centre/N/uigridN, zero-based within the grid.
 */
using System;
using GameServer;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// The campaign map and a chapter's stages, a stage fight (rounds, skip, victory with the card flip, defeat
// with the revive, level-up, leaving), buying attempts, the stage wheel, lack of wheat or morale.
public class PveTests
{
	/// <summary>
	/// Every scene path below starts with this prefix, which holds both the Panel_UI bar and the
	/// Panel_contents pages.
	/// </summary>
	const string Root = "Main Camera/UI Root/";

	// One hero against two: the attacker wins both rounds, taking 40 silver and a card.
	const string Win = @"{""sync_error"":0,""Result"":1,""newUserLv"":6,
		""Attack_List"":[{""id"":101,""hero_id"":1,""level"":5}],
		""Defend_List"":[{""id"":1,""hero_id"":3,""level"":1},{""id"":2,""hero_id"":4,""level"":1}],
		""a_potency"":[500],""d_potency"":[300,200],
		""BattleList"":[
			{""type"":0,""attack_potency"":500,""defend_potency"":300,""attack_hit_dps"":-50,""defend_hit_dps"":-300,""silver_count"":40},
			{""type"":1,""attack_potency"":450,""defend_potency"":200,""attack_hit_dps"":-20,""defend_hit_dps"":-200,""item_id"":2,""item_type"":0}],
		""userinfo"":{""wheat_count"":58,""shiqi_count"":25,""gold_count"":300,""silver_count"":12340,""exp"":150,""vip_lv"":0},
		""Rewards_List"":[],
		""PveReward_List"":[{""bonus"":1,""type"":1},{""bonus"":2,""type"":1},{""bonus"":1,""type"":0},{""bonus"":2,""type"":0}]}";

	// The sample player on the map, then on a section's stages.
	static GameRun OpenSection(int sectionIndex, int maxSection = 2, Action<ISFSObject> load = null, Action loggedIn = null)
	{
		// The order matters here: edits to the load reply go in before LogIn, and the loggedIn
		// callback runs after it but before the map is opened.
		GameRun run = new GameRun();
		// max_pve_section_id decides how many map cards are open; the default of 2 opens both
		// sections used by these tests.
		run.Host.Server.Replies["load"].GetSFSObject("userinfo").PutInt("max_pve_section_id", maxSection);
		if (load != null)
		{
			load(run.Host.Server.Replies["load"]);
		}
		run.LogIn();
		if (loggedIn != null)
		{
			loggedIn();
		}
		// button_4 of the function bar opens the map; the ten steps come before Map.m_Card is
		// indexed.
		Assert.True(run.Host.Click(Root + "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4"));
		Engine.Step(10);
		// sectionIndex is zero-based: 0 opens the first section, whose stages sit under
		// centre/1/uigrid1, and 1 the second, under centre/2/uigrid2.
		UICamera.Click(Map.m_Card[sectionIndex].gameObject);
		Engine.Step(20);
		return run;
	}

	/// <summary>
	/// Found through the page cache by tag rather than by scene path, so it can be used only after
	/// the map page has been opened once, as OpenSection does.
	/// </summary>
	static PveMainPage Map
	{
		get { return ((BaseUI)BaseUI.cachedtagUITable[Tags.pveUI]).GetComponent<PveMainPage>(); }
	}

	static string L(string key)
	{
		return Helper.GetLocalizationValue(key);
	}

	/// <summary>
	/// Reads the child's own active flag, not activeInHierarchy, so a card's state counts even
	/// while a parent is hidden; a wrong path ends in a NullReferenceException rather than false.
	/// </summary>
	static bool Shown(Transform t, string path)
	{
		return t.Find(path).gameObject.activeSelf;
	}

	[Fact]
	public void MapShowsSectionsOpenUpToProgressAndStagePageShowsTheirCards()
	{
		// With progress 1 only the first section is open, so card 0 is the normal, clickable one
		// and card 1 the grey one with its collider off.
		using (GameRun run = OpenSection(0, 1))
		{
			Transform open = Map.m_Card[0], locked = Map.m_Card[1];
			Assert.True(Shown(open, "Nor") && !Shown(open, "Gray") && open.GetComponent<BoxCollider>().enabled);
			Assert.True(Shown(locked, "Gray") && !Shown(locked, "Nor") && !locked.GetComponent<BoxCollider>().enabled);
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
			string card = Root + "Panel_contents/PveItemUI/centre/1/uigrid1/0/";
			Assert.Equal(L("pve_item_name_1_1"), GameRun.Text(card + "title/Label_2"));
			// Attempts left are shown as the localized label, a colon and the count; this stage
			// starts with 3.
			Assert.Equal(L("challenge_count") + ":3", GameRun.Text(card + "time/Label_1"));
			Assert.Equal("100", GameRun.Text(card + "award/award_1/Label"));
			Assert.True(GameObject.Find(card + "Button_fight").GetComponent<UIButton>().isEnabled);
			PveItemUI stages = GameObject.Find(Root + "Panel_contents/PveItemUI").GetComponent<PveItemUI>();
			// At progress 1 the stage page's second header is also grey, matching the locked map
			// card.
			Assert.True(Shown(stages.mHead[1], "Gray"));
			Assert.True(UIManager.Instance.userinfoUI.gameObject.activeSelf && UIManager.Instance.functionsUI.gameObject.activeSelf);
			// The stage page opens as a function page: its back button leads to the main page.
			Assert.True(run.Host.Click(Root + "Panel_contents/PveItemUI/back"));
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
		}
	}

	[Fact]
	public void StageFightPlaysToVictoryFlipsACardAndLeavingAppliesRewards()
	{
		// Default progress 2, so the second section opens and its first stage is fought.
		using (GameRun run = OpenSection(1))
		{
			run.Host.Server.Replies["Battle"] = Server.FromJson(Win);
			// A hasnewmsg answer arriving during the fight reports the same 12340 silver as the
			// battle reply, so it cannot shift the silver checks.
			run.Host.Server.Replies["hasnewmsg"].PutInt("silvercount", 12340);
			Assert.True(run.Host.Click(Root + "Panel_contents/PveItemUI/centre/2/uigrid2/0/Button_fight"));
			ControlFight fight = ControlFight.mControlFight;
			VictoryNew victory = fight.mVictoryNew;
			// Round one of Win: the attacker drops from 500 to 450 and the first defender from 300
			// to 0, so the defender display moves to index 1, hero 4.
			Assert.True(run.Host.RunUntil(() => fight.mIndex == 1, 600), "the first round did not end");
			Assert.Equal(1, ControlFight.mTileAni.mDefendIndex);
			Assert.Equal("450", ControlFight.mTileAni.mAttackUI.Hp.text);
			Assert.Equal("0", ControlFight.mTileAni.mDefendUI.Hp.text);
			Assert.Equal("hero_name_4", ControlFight.mTileAni.mDefendUI.mList[0].hero.name_key);
			Assert.True(run.Host.RunUntil(() => victory.gameObject.activeSelf && victory.m_Label[0].text == "340", 600), "no victory");
			Assert.Equal("30", victory.m_Label[1].text);
			// At victory the stored exp, silver and wheat already match Win's userinfo (150,
			// 12340, 58); the change to 80 wheat is checked only after leaving.
			Assert.Equal(150, GlobalData.userInfo.exp);
			Assert.Equal(12340, GlobalData.userInfo.silver_count);
			Assert.Equal(58, GlobalData.userInfo.wheat_count);

			// The free card, then a paid one.
			UICamera.Click(victory.m_Btn[1].gameObject);
			Victory_Fanpai flip = victory.mVictory_Fanpai;
			// The flip page's index reaching 1 with its first button shown marks the free card as
			// turned.
			Assert.True(run.Host.RunUntil(() => flip.mIndex == 1 && flip.mbtn[0].gameObject.activeSelf, 300), "the free card was not turned");
			// Not enough gold: a tip, the cover lifted, nothing given.
			run.Host.Server.Replies["buy_pve_reward"] = Server.FromJson(@"{""sync_error"":10}");
			// (List[0] + 1) % 4 picks a card other than the one already turned, wrapping among
			// four: if List[0] is 3 the click goes to card 0.
			UICamera.Click(flip.m_Pai[(flip.List[0] + 1) % 4].gameObject);
			// With sync_error 10 the reply carries no userinfo, so confirming leaves gold at 300.
			UICamera.Click(GameRun.Small("TipBox/sure"));
			Engine.Step(5);
			Assert.Equal(L("Tip_box_message_28"), GameRun.Text("SmallUI/TipBox/message"));
			Assert.False(flip.mBack.activeSelf);
			Assert.Equal(300, GlobalData.userInfo.gold_count);
			// Cancelling the gold prompt lifts the cover too.
			UICamera.Click(flip.m_Pai[(flip.List[0] + 1) % 4].gameObject);
			UICamera.Click(GameRun.Small("TipBox/cancel"));
			Assert.False(flip.mBack.activeSelf);
			// This reply grants the paid card: gold 300 to 280 and a bag row with id 900.
			run.Host.Server.Replies["buy_pve_reward"] = Server.FromJson(@"{""sync_error"":0,""Result"":1,
				""bonus_drop"":{""id"":900,""num"":1,""object_id"":2,""object_type"":1},
				""userinfo"":{""wheat_count"":58,""shiqi_count"":25,""gold_count"":280,""silver_count"":12340,""exp"":150,""vip_lv"":0}}");
			UICamera.Click(flip.m_Pai[(flip.List[0] + 1) % 4].gameObject);
			// The prompt shows the price of 20, the same as the 300 to 280 drop in the reply.
			Assert.Equal(string.Format(L("Tip_box_pve_callcard"), 20), GameRun.Text("SmallUI/TipBox/message"));
			UICamera.Click(GameRun.Small("TipBox/sure"));
			Assert.True(run.Host.RunUntil(() => GlobalData.userInfo.gold_count == 280, 100));
			Assert.Contains(GlobalData.userBagList, b => b.id == 900);

			// Leaving: the server's totals, the level-up and back to the stages with one attempt fewer.
			UICamera.Click(flip.mbtn[0].gameObject);
			UICamera.Click(victory.m_Btn[1].gameObject);
			Engine.Step(20);
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
			Assert.NotNull(GameObject.Find(Root + "Panel_contents/PveItemUI"));
			// Leaving the fight turns the battle camera off.
			Assert.False(ControlFight.mTileAni.mCamera.activeSelf);
			// Win's newUserLv of 6 takes effect on leaving, together with the level-up page.
			Assert.Equal(6, GlobalData.userInfo.level);
			Assert.True(UIManager.Instance.levelUpPage.gameObject.activeSelf);
			Assert.Equal("Lv6", GameRun.Text(Root + "Panel_contents/LevelUp/box/lv/Label_1"));
			// Clicking the black background closes the level-up page.
			Assert.True(run.Host.Click(Root + "Panel_contents/LevelUp/Background_black"));
			Assert.False(UIManager.Instance.levelUpPage.gameObject.activeSelf);
			Assert.Equal(80, GlobalData.userInfo.wheat_count);
			Assert.Equal(12340, GlobalData.userInfo.silver_count);
			// Attempts go from 3 to 2 for the stage just won.
			Assert.Equal(L("challenge_count") + ":2", GameRun.Text(Root + "Panel_contents/PveItemUI/centre/2/uigrid2/0/time/Label_1"));
			// After a win the stage's state is 2; after a defeat given up it stays at 1, as the
			// given-up test checks.
			Assert.Equal(2, GlobalData.userPveList.Find(p => p.pve_section_id == 2 && p.pve_item_id == 1).state);
		}
	}

	// Wins the fight that the button starts, then leaves through the free card of the card-flip page.
	static void WinAndTakeTheFreeCard(GameRun run, string fightButton)
	{
		// Each call replaces the Battle reply with Win, so the victory flow is the same whatever
		// was stored before.
		run.Host.Server.Replies["Battle"] = Server.FromJson(Win);
		Assert.True(run.Host.Click(fightButton));
		VictoryNew victory = ControlFight.mControlFight.mVictoryNew;
		// activeInHierarchy is used so the wait ends only when the button and all its parents are
		// shown.
		Assert.True(run.Host.RunUntil(() => victory.m_Btn[1].gameObject.activeInHierarchy, 600), "no victory");
		UICamera.Click(victory.m_Btn[1].gameObject);
		Victory_Fanpai flip = victory.mVictory_Fanpai;
		Assert.True(run.Host.RunUntil(() => flip.mbtn[1].gameObject.activeSelf, 300), "the free card was not turned");
		// mbtn[1] of the flip page, once the free card is turned, leaves the battle and returns to
		// the stage page.
		UICamera.Click(flip.mbtn[1].gameObject);
		Engine.Step(20);
	}

	[Fact]
	public void WinThatOpensTheNextSectionMovesToItsFirstStage()
	{
		// Section 2 locked, its first stage not open; both stages of section 1 cleared.
		using (GameRun run = OpenSection(0, 1, load => load.GetSFSArray("userpve").GetSFSObject(2).PutInt("state", 0)))
		{
			// Stage 1 of section 1 is won while progress is 1.
			WinAndTakeTheFreeCard(run, Root + "Panel_contents/PveItemUI/centre/1/uigrid1/0/Button_fight");
			PveItemUI stages = (PveItemUI)BaseUI.cachedtagUITable[Tags.pveItemUI];
			// The win raises max_pve_section_id from 1 to 2, and the stage page's zero-based
			// m_index moves to 1, the second section.
			Assert.Equal(2, GlobalData.userInfo.max_pve_section_id);
			Assert.Equal(1, stages.m_index);
			UIButton first = GameObject.Find(Stage + "Button_fight").GetComponent<UIButton>();
			// The fight button's Data holds the Pve record; its user_pve state goes from 0 in the
			// load to 1, and the button is enabled.
			Assert.Equal(1, ((Pve)first.Data).user_pve.state);
			Assert.True(first.isEnabled);
		}
	}

	[Fact]
	public void WinWithTheOtherStagesClearedKeepsTheOtherBattleStageOpen()
	{
		// Section 2's two stages are both battles; the second is already cleared.
		using (GameRun run = OpenSection(1, 2, load => load.GetSFSArray("userpve").AddSFSObject(Server.FromJson(@"{""id"":604,""user_id"":1,
			""pve_principal_id"":1,""pve_section_id"":2,""pve_item_id"":2,""remain_attack_count"":3,""state"":2,""turnplate_times"":0}"))))
		{
			// Winning the first stage must not reset the second, already cleared one: it keeps
			// state 2 and an enabled button.
			WinAndTakeTheFreeCard(run, Stage + "Button_fight");
			UIButton second = GameObject.Find(Root + "Panel_contents/PveItemUI/centre/2/uigrid2/1/Button_fight").GetComponent<UIButton>();
			Assert.Equal(2, ((Pve)second.Data).user_pve.state);
			Assert.True(second.isEnabled);
		}
	}

	// The player's hero falls to the first of two defenders.
	const string Loss = @"{""sync_error"":0,""Result"":2,
		""Attack_List"":[{""id"":101,""hero_id"":1,""level"":5}],
		""Defend_List"":[{""id"":1,""hero_id"":3,""level"":1},{""id"":2,""hero_id"":4,""level"":1}],
		""a_potency"":[100],""d_potency"":[300,200],
		""BattleList"":[{""type"":0,""attack_potency"":100,""defend_potency"":300,""attack_hit_dps"":-100,""defend_hit_dps"":-120,""silver_count"":15}],
		""userinfo"":{""wheat_count"":58,""shiqi_count"":25,""gold_count"":300,""silver_count"":12000,""exp"":120,""vip_lv"":0}}";

	/// <summary>
	/// Shared start of the defeat tests: plays Loss from the second section's first stage, skips as
	/// soon as skipping is possible and returns the fight with the revive offer shown.
	/// </summary>
	static ControlFight Lose(GameRun run)
	{
		run.Host.Server.Replies["Battle"] = Server.FromJson(Loss);
		Assert.True(run.Host.Click(Root + "Panel_contents/PveItemUI/centre/2/uigrid2/0/Button_fight"));
		ControlFight fight = ControlFight.mControlFight;
		// Waits until the skip button is enabled and the battle camera is on, so the skip click
		// lands during the fight.
		Assert.True(run.Host.RunUntil(() => fight.mbtn.isEnabled && ControlFight.mTileAni.mCamera.activeSelf, 60));
		// Skip: straight to the result, the revive offer of a first Pve defeat.
		UICamera.Click(fight.mbtn.gameObject);
		Engine.Step(5);
		Assert.True(fight.mWakeOfDeath.gameObject.activeSelf);
		Assert.Equal("315", fight.mWakeOfDeath.m_Label[0].text);
		return fight;
	}

	[Fact]
	public void SkippedDefeatGivenUpShowsFailureComparisonAndReturnsToStages()
	{
		using (GameRun run = OpenSection(1))
		{
			ControlFight fight = Lose(run);
			// A VIP 0 player has no free revive: the revive shows its gold cost.
			Assert.True(fight.mWakeOfDeath.Obj[0].activeSelf);
			Assert.False(fight.mWakeOfDeath.Obj[1].activeSelf);
			Assert.Equal("10" + L("rebirth"), fight.mWakeOfDeath.m_Label[2].text);

			// The first revive button turns the revive down and opens the failure page.
			UICamera.Click(fight.mWakeOfDeath.m_Btn[0].gameObject);
			MissionFailNew fail = fight.mMissionFailNew;
			Assert.True(fail.gameObject.activeSelf);
			Assert.Equal("30", GameRun.Text(Root + "ControlFight/mMissionFailNew/TypeObj0/exp/ExpLabel"));
			Assert.Equal("315", GameRun.Text(Root + "ControlFight/mMissionFailNew/TypeObj0/silver/silverLabel"));
			// The stored exp is 150, Loss's 120 plus the 30 shown on the failure page, while wheat
			// stays at the reply's 58.
			Assert.Equal(150, GlobalData.userInfo.exp);
			Assert.Equal(58, GlobalData.userInfo.wheat_count);

			// m_btn[2] of the failure page opens the line-up comparison, with two rows, as Loss
			// has two defenders.
			UICamera.Click(fail.m_btn[2]);
			Assert.True(fight.mArrayCompare.gameObject.activeSelf && fight.mArrayCompare.mIcon[1].activeSelf);
			Transform rows = fight.mArrayCompare.uigrid[0];
			Assert.Equal(2, rows.childCount);
			Assert.Equal(L("hero_name_1"), rows.Find("0/attack/info/Label_name").GetComponent<UILabel>().text);
			// mBtn[2] closes the comparison back onto the failure page.
			UICamera.Click(fight.mArrayCompare.mBtn[2].gameObject);
			Assert.True(fail.gameObject.activeSelf && !fight.mArrayCompare.gameObject.activeSelf);

			// A replay, skipped to its defeat, changes neither exp nor wheat again.
			UICamera.Click(fail.m_btn[0]);
			// The replay has started once skip is usable again and the failure page is hidden.
			Assert.True(run.Host.RunUntil(() => fight.mbtn.isEnabled && !fail.gameObject.activeSelf, 60));
			UICamera.Click(fight.mbtn.gameObject);
			Assert.True(run.Host.RunUntil(() => fail.gameObject.activeSelf, 60));
			Assert.Equal(58, GlobalData.userInfo.wheat_count);
			Assert.Equal(150, GlobalData.userInfo.exp);

			// m_btn[1] leaves the failure page for the stage page.
			UICamera.Click(fail.m_btn[1]);
			Engine.Step(5);
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
			Assert.True(GameObject.Find(Root + "Panel_contents/PveItemUI") != null && !fail.gameObject.activeSelf);
			// The lost stage stays at state 1.
			Assert.Equal(1, GlobalData.userPveList.Find(p => p.pve_section_id == 2 && p.pve_item_id == 1).state);
		}
	}

	[Fact]
	public void DefeatRevivedForGoldFightsOnToVictoryAndLeavingFromTheFlipPageKeepsTheServersTotals()
	{
		using (GameRun run = OpenSection(1))
		{
			ControlFight fight = Lose(run);
			// The revive's answer: the server's totals after its 10 gold and the victory's 315 silver.
			run.Host.Server.Replies["Battle"] = Server.FromJson(@"{""sync_error"":0,""Result"":1,""DefendIndex"":0,""defend_potency_end"":180,
				""Defend_List"":[{""id"":1,""hero_id"":3,""level"":1},{""id"":2,""hero_id"":4,""level"":1}],
				""BattleList"":[
					{""type"":0,""attack_potency"":500,""defend_potency"":180,""attack_hit_dps"":-10,""defend_hit_dps"":-180},
					{""type"":0,""attack_potency"":490,""defend_potency"":200,""attack_hit_dps"":-10,""defend_hit_dps"":-200}],
				""userinfo"":{""wheat_count"":58,""shiqi_count"":25,""gold_count"":290,""silver_count"":12315,""exp"":150,""vip_lv"":0},
				""PveReward_List"":[{""bonus"":1,""type"":1},{""bonus"":2,""type"":1},{""bonus"":1,""type"":0},{""bonus"":2,""type"":0}]}");
			// Any hasnewmsg answer during the revived fight reports the revive's totals, 12315
			// silver and 290 gold.
			run.Host.Server.Replies["hasnewmsg"].PutInt("silvercount", 12315);
			run.Host.Server.Replies["hasnewmsg"].PutInt("goldcount", 290);
			// m_Btn[1] of the revive offer is the gold revive, which sends another Battle request.
			UICamera.Click(fight.mWakeOfDeath.m_Btn[1].gameObject);
			run.Host.RunUntil(() => !fight.mWakeOfDeath.gameObject.activeSelf, 10);
			// The latest Battle request carries resurrection_type 1 and the stage id 1_2_1,
			// section 2 and stage 1.
			ISFSObject sent = run.Host.Server.Requests.FindLast(r => r.Command == Comands.Battle).Params;
			Assert.Equal(1, sent.GetInt("resurrection_type"));
			Assert.Equal("1_2_1", sent.GetUtfString("pve_uid"));
			Assert.False(fight.mWakeOfDeath.gameObject.activeSelf);
			// Until leaving, the totals are the first fight's answer.
			Assert.Equal(300, GlobalData.userInfo.gold_count);
			// free_revive_count reads 1 at this point.
			Assert.Equal(1, GlobalData.userInfo.free_revive_count);
			// The first defender resumes at the reply's defend_potency_end of 180 instead of its
			// starting 300.
			Assert.Equal(180, fight.mDefendList[0].fc);
			Assert.Equal("hero_name_3", fight.mDefendList[0].hero.name_key);
			VictoryNew victory = fight.mVictoryNew;
			// The lost round plus the two rounds of the revive's BattleList make three, hence an
			// index of 3 at victory.
			Assert.True(run.Host.RunUntil(() => victory.gameObject.activeSelf && victory.m_Label[1].text == "30", 900), "no victory after the revive");
			Assert.Equal(3, fight.mIndex);
			Assert.Equal("315", victory.m_Label[0].text);
			Assert.Equal(12315, GlobalData.userInfo.silver_count);

			// The flip page's second button, after the free card, leaves the battle (OnEnd's 3): the revive's totals.
			UICamera.Click(victory.m_Btn[1].gameObject);
			Victory_Fanpai flip = victory.mVictory_Fanpai;
			Assert.True(run.Host.RunUntil(() => flip.mbtn[1].gameObject.activeSelf, 300), "the free card was not turned");
			UICamera.Click(flip.mbtn[1].gameObject);
			Engine.Step(20);
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
			Assert.False(flip.gameObject.activeSelf || victory.gameObject.activeSelf);
			// After leaving, silver, gold and wheat equal the revive reply's userinfo: 12315, 290
			// and 58.
			Assert.Equal(12315, GlobalData.userInfo.silver_count);
			Assert.Equal(290, GlobalData.userInfo.gold_count);
			Assert.Equal(58, GlobalData.userInfo.wheat_count);
		}
	}

	/// <summary>
	/// Card path of the second section's first stage, the stage every OpenSection(1) test fights;
	/// its pve_uid is 1_2_1.
	/// </summary>
	const string Stage = Root + "Panel_contents/PveItemUI/centre/2/uigrid2/0/";

	[Fact]
	public void NoAttemptsLeftOffersToBuyMore()
	{
		// userpve row 2 is the record behind Stage; its attempts are set to 0 before login.
		using (GameRun run = OpenSection(1, 2, load => load.GetSFSArray("userpve").GetSFSObject(2).PutInt("remain_attack_count", 0)))
		{
			string count = L("challenge_count") + ":";
			// Two rounds of the same prompt: first refused with sync_error 2, then granted with 0;
			// with no attempts left, a click on the fight button opens the purchase prompt each
			// time.
			foreach (int error in new int[] { 2, 0 })
			{
				run.Host.Server.Replies["buy_pve_num"] = Server.FromJson(@"{""sync_error"":" + error
					+ @",""userinfo"":{""wheat_count"":1,""shiqi_count"":1,""gold_count"":290,""silver_count"":12000,""level"":5}}");
				Assert.True(run.Host.Click(Stage + "Button_fight"));
				Assert.Equal(L("Tip_box_message_14"), GameRun.Text("SmallUI/TipBox/message"));
				UICamera.Click(GameRun.Small("TipBox/sure"));
				Engine.Step(5);
				// Both purchase requests name the stage by pve_uid 1_2_1.
				Assert.Equal("1_2_1", run.Host.Server.Requests.FindLast(r => r.Command == "buy_pve_num").Params.GetUtfString("pve_uid"));
				if (error == 2)
				{
					// Not enough gold: the attempts stay as they were.
					Assert.Equal(L("Tip_box_message_13"), GameRun.Text("SmallUI/TipBox/message"));
					Assert.Equal(count + "0", GameRun.Text(Stage + "time/Label_1"));
				}
			}
			// Bought: five more, the server's gold; wheat and morale kept.
			Assert.Equal(count + "5", GameRun.Text(Stage + "time/Label_1"));
			Assert.Equal(290, GlobalData.userInfo.gold_count);
			// The reply's wheat_count of 1 does not replace the 60 held before.
			Assert.Equal(60, GlobalData.userInfo.wheat_count);
			// The fight button never starts a fight while attempts are 0: not a single Battle
			// request is sent across both clicks.
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == Comands.Battle);
		}
	}

	// The first section's second stage is a wheel stage (show_id 0), open.
	const string Wheel = Root + "Panel_contents/PveItemUI/centre/1/uigrid1/1/";

	[Fact]
	public void StageWheelSpinsMeetsAnotherPlayerAndAddsThemAsFriend()
	{
		// State 1 on userpve row 1 opens the wheel stage of the first section.
		using (GameRun run = OpenSection(0, 2, load => load.GetSFSArray("userpve").GetSFSObject(1).PutInt("state", 1)))
		{
			run.Host.Server.Replies[Comands.Turnplate] = Server.FromJson(@"{""sync_error"":0,""result"":0,""resultValue"":0,""newUserLv"":5,
				""fuser"":{""id"":7,""user_name"":""Rival"",""level"":9,""attack_top"":12},""fusercottage"":[]}");
			run.Host.Server.Replies[Comands.addfriend] = Server.FromJson(@"{""sync_error"":0}");
			Assert.True(run.Host.Click(Wheel + "Button_fight"));
			Assert.True(run.Host.RunUntil(() => BaseUI.GetLastPageTag() == Tags.meetOtherPlayers, 300), "the wheel did not stop on a meeting");
			// The wheel request names section 1, stage 2 by pve_uid 1_1_2.
			Assert.Equal("1_1_2", run.Host.Server.Requests.FindLast(r => r.Command == Comands.Turnplate).Params.GetUtfString("pve_uid"));
			Assert.Equal(58, GlobalData.userInfo.wheat_count);
			// The expected exp is 120 plus the wheel stage's reward_exp, read from PveTable rather
			// than fixed.
			Assert.Equal(120 + GlobalData.PveTable.Find(p => p.pve_section_id == 1 && p.pve_item_id == 2).reward_exp, GlobalData.userInfo.exp);
			Assert.Equal("Rival", GameRun.Text(Root + "Panel_contents/MeetOtherPlayers/Name"));
			// The ranking label shows fuser's attack_top of 12.
			Assert.Equal("12", GameRun.Text(Root + "Panel_contents/MeetOtherPlayers/Ranking"));

			// Button 1 of the meeting page sends addfriend with fuser's id 7 as uid, then returns
			// to the stage page.
			Assert.True(run.Host.Click(Root + "Panel_contents/MeetOtherPlayers/1"));
			Engine.Step(5);
			Assert.Equal(7, run.Host.Server.Requests.FindLast(r => r.Command == Comands.addfriend).Params.GetInt("uid"));
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
			// Wheel stages count completions rather than attempts: one of three after this spin.
			Assert.Equal(L("complete_count") + ":1/3", GameRun.Text(Wheel + "time/Label_1"));
		}
	}

	[Fact]
	public void NotEnoughWheatOpensQuickBuyThenUseOfTheItem()
	{
		using (GameRun run = OpenSection(1, 2, load =>
		{
			// One wheat and an empty first bag stack bring up the shortage page with the buy
			// choice.
			load.GetSFSObject("userinfo").PutInt("wheat_count", 1);
			load.GetSFSArray("userbag").GetSFSObject(0).PutInt("num", 0);
		}))
		{
			Assert.True(run.Host.Click(Stage + "Button_fight"));
			// The fight button goes to the shortage page instead of the fight.
			Assert.Equal(Tags.lackOfFoodUI, BaseUI.GetLastPageTag());
			LackOfFoodUI lack = ((BaseUI)BaseUI.cachedtagUITable[Tags.lackOfFoodUI]).GetComponent<LackOfFoodUI>();
			string item = Root + "Panel_contents/LackOfFoodUI/food/scrollview/uigrid/0/";
			Assert.Equal(string.Format(L("lack_of_wheat_titile"), L("Wheat")), lack.labels[0].text);
			// With a count of 0, the page's single button reads buy.
			Assert.Equal("0", GameRun.Text(item + "num"));
			Assert.Equal(L("buy"), lack.btn_name.text);

			run.Host.Server.Replies[Comands.buyitem] = Server.FromJson(@"{""sync_error"":0,
				""userbag"":{""id"":401,""user_id"":1,""item_id"":1,""num"":1,""state"":1}}");
			UICamera.Click(lack.mBtn[0]);
			Engine.Step(5);
			// The purchase asks for item_id 1, the item in the shortage page's first slot.
			Assert.Equal(1, run.Host.Server.Requests.FindLast(r => r.Command == Comands.buyitem).Params.GetInt("item_id"));
			Assert.Equal("1", GameRun.Text(item + "num"));
			// Once the bag row holds one, the same button switches from buy to use.
			Assert.Equal(L("use"), lack.btn_name.text);

			// The useItem reply sets wheat to 101 directly.
			run.Host.Server.Replies[Comands.useItem] = Server.FromJson(@"{""sync_error"":0,""wheat_count"":101}");
			UICamera.Click(lack.mBtn[0]);
			Engine.Step(5);
			Assert.Equal(101, GlobalData.userInfo.wheat_count);
			// The used stack drops to 0 and the page returns to the stages.
			Assert.Equal(0, GlobalData.userBagList.Find(b => b.id == 401).num);
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
		}
	}

	// What the battle handler answers to the server's refusals: no attempts left (its tip), not enough wheat or morale
	// (the shortage page for that resource).
	[Theory]
	[InlineData(5, "Tip_box_message_14")]
	[InlineData(6, "Wheat")]
	[InlineData(8, "Morale")]
	public void RefusedFightAnswersTheReason(int error, string shown)
	{
		using (GameRun run = OpenSection(1))
		{
			// Every refusal carries wheat_count 0, yet only error 6 applies it; error 8 leaves the
			// 60 held before.
			run.Host.Server.Replies[Comands.Battle] = Server.FromJson(@"{""sync_error"":" + error + @",""wheat_count"":0}");
			Assert.True(run.Host.Click(Stage + "Button_fight"));
			Engine.Step(5);
			// A refused fight never turns the battle camera on.
			Assert.False(ControlFight.mTileAni.mCamera.activeSelf);
			if (error == 5)
			{
				Assert.Equal(L(shown), GameRun.Text("SmallUI/TipBox/message"));
				Assert.True(GameRun.Small("TipBox").activeSelf);
			}
			else
			{
				Assert.Equal(Tags.lackOfFoodUI, BaseUI.GetLastPageTag());
				// Errors 6 and 8 share the shortage page; its title is the same format string
				// filled with Wheat or Morale.
				Assert.Equal(string.Format(L("lack_of_wheat_titile"), L(shown)), ((LackOfFoodUI)BaseUI.cachedtagUITable[Tags.lackOfFoodUI]).labels[0].text);
				Assert.Equal(error == 6 ? 0 : 60, GlobalData.userInfo.wheat_count);
			}
		}
	}

	[Fact]
	public void DefenderReviveSkillBringsBackItsFallenHeroAtItsNewPlace()
	{
		using (GameRun run = OpenSection(1))
		{
			// Round 3: the last defender's skill revives the second (id 2), who comes next, after it.
			run.Host.Server.Replies[Comands.Battle] = Server.FromJson(@"{""sync_error"":0,""Result"":1,
				""Attack_List"":[{""id"":101,""hero_id"":1,""level"":5}],
				""Defend_List"":[{""id"":1,""hero_id"":3,""level"":1},{""id"":2,""hero_id"":4,""level"":1},{""id"":3,""hero_id"":5,""level"":1}],
				""a_potency"":[900],""d_potency"":[300,200,200],
				""BattleList"":[
					{""type"":0,""attack_potency"":900,""defend_potency"":300,""attack_hit_dps"":-50,""defend_hit_dps"":-300},
					{""type"":0,""attack_potency"":850,""defend_potency"":200,""attack_hit_dps"":-50,""defend_hit_dps"":-200},
					{""type"":0,""attack_potency"":800,""defend_potency"":200,""defend_skillid1"":66,""defend_reviveId"":""2,"",""attack_hit_dps"":-50,""defend_hit_dps"":-200},
					{""type"":0,""attack_potency"":750,""defend_potency"":100,""attack_hit_dps"":-50,""defend_hit_dps"":-100}]}");
			Assert.True(run.Host.Click(Stage + "Button_fight"));
			ControlFight fight = ControlFight.mControlFight;
			BoundUI defend = ControlFight.mTileAni.mDefendUI;
			Transform effect = null;
			// effect is captured outside the lambda, so a match found on any poll is kept; the
			// loop scans HeadBg's children for a name starting with Skill_fuhuo.
			Func<bool> revived = () =>
			{
				foreach (Transform t in defend.HeadBg.transform)
				{
					effect = t.name.StartsWith("Skill_fuhuo") ? t : effect;
				}
				return effect != null;
			};
			Assert.True(run.Host.RunUntil(revived, 900), "no revive");
			// After the revive, the defender slot at index 1 holds id 2 again, with hero 4's
			// portrait.
			Assert.Equal(2, defend.mList[1].id);
			Assert.Equal("portrait_4", defend.HeroUIList[1].mSprite.spriteName);
			// Round 4 is the revived hero's fight, so the defender name shown is hero 4's.
			Assert.True(run.Host.RunUntil(() => fight.mIndex == 4, 900));
			Assert.Equal(L("hero_name_4"), defend.HeroName.text);
			Assert.True(run.Host.RunUntil(() => fight.mVictoryNew.gameObject.activeSelf, 300));
			Assert.Equal("0", defend.HeroNum[0].text);
		}
	}

	[Fact]
	public void TableSkillOfTheAttackerStrikesTheDefender()
	{
		using (GameRun run = OpenSection(1))
		{
			// Liu Bei holds the table's skill 1: before his attack it takes 130 of the defender's 230.
			run.Host.Server.Replies[Comands.Battle] = Server.FromJson(@"{""sync_error"":0,""Result"":1,
				""Attack_List"":[{""id"":101,""hero_id"":1,""level"":5}],""Defend_List"":[{""id"":1,""hero_id"":3,""level"":1}],
				""a_potency"":[500],""d_potency"":[230],
				""BattleList"":[{""type"":0,""attack_potency"":500,""defend_potency"":230,""attack_skillid1"":1,""attack_skill_defend_dps1"":-130,
					""attack_hit_dps"":0,""defend_hit_dps"":-100}]}");
			UICamera.Click(((BaseUI)BaseUI.cachedtagUITable[Tags.pveItemUI]).transform.Find("centre/2/uigrid2/0/Button_fight").gameObject);
			BoundUI defend = ControlFight.mTileAni.mDefendUI;
			// The skill's 130 brings the defender from 230 to 100 before the plain hit of 100
			// takes it to 0.
			Assert.True(run.Host.RunUntil(() => defend.Hp.text == "100", 600), "the skill did no damage");
			// The skill banner's sprite is named after skill 1's name_key in WxSkilList.
			Assert.Equal(((WxSkill)GlobalData.WxSkilList["1"]).name_key, ControlFight.mTileAni.mSkillAni.mSkillShow.mSprite.spriteName);
			Assert.True(run.Host.RunUntil(() => ControlFight.mControlFight.mVictoryNew.gameObject.activeSelf, 600));
			Assert.Equal("0", defend.Hp.text);
		}
	}

	// The wheel's refusals: the server's progress is out of step (reload offered), the stage is already complete, not
	// enough wheat.
	[Theory]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void RefusedWheelAnswersTheReason(int error)
	{
		// Same setup as the wheel test: the wheel stage is opened by state 1 on userpve row 1.
		using (GameRun run = OpenSection(0, 2, load => load.GetSFSArray("userpve").GetSFSObject(1).PutInt("state", 1)))
		{
			run.Host.Server.Replies[Comands.Turnplate] = Server.FromJson(@"{""sync_error"":" + error + @",""newUserLv"":5,""wheat_count"":0}");
			Assert.True(run.Host.Click(Wheel + "Button_fight"));
			Engine.Step(5);
			if (error == 4)
			{
				Assert.Equal(L("Tip_box_message_60"), GameRun.Text("SmallUI/TipBox/message"));
			}
			else if (error == 5)
			{
				// Error 5 sets the count to 3/3 and disables the wheel button.
				Assert.Equal(L("complete_count") + ":3/3", GameRun.Text(Wheel + "time/Label_1"));
				Assert.False(GameObject.Find(Wheel + "Button_fight").GetComponent<UIButton>().isEnabled);
			}
			else
			{
				Assert.Equal(Tags.lackOfFoodUI, BaseUI.GetLastPageTag());
				// Error 6 applies the reply's wheat_count of 0 and opens the shortage page.
				Assert.Equal(0, GlobalData.userInfo.wheat_count);
			}
			// In none of the three cases does the wheel page open.
			Assert.NotEqual(Tags.TurnPlateUI, BaseUI.GetLastPageTag());
		}
	}
}
