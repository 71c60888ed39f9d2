/*
 * Checks Helper's static rules against hand-built records placed in the shared GlobalData tables:
 * stats from hero level, equipment and set skills, line-up and grade filters, upgrade exp lookups,
 * the server clock, free recruits, resources, store limits, gifts and cottage skills. Since those
 * tables are static and shared, tests clear or replace the entries they build before filling them,
 * and most build their heroes through SetUpLineUp. Only the store test runs inside a GameRun,
 * which holds the tip box it checks.
 */
using System;
using System.Collections.Generic;
using Xunit;

// Helper's rules on small hand-made records.
public class HelperTests
{
	// Hero 1 (100/50, +10/+5 a level, set skill 7: +50% attack with weapon 100), hero 2 (80/40); weapon 100 (30/10, +5/+2).
	static UserHero SetUpLineUp(int weaponLevel)
	{
		// userInfo is replaced rather than edited, so values left by another test do not leak in;
		// cur_line_up 1 makes line-up 1 the one GetAPandDP totals.
		GlobalData.userInfo = new UserInfo { cur_line_up = 1, level = 1 };
		// The tables are filled before any user record, so that Linked runs InitData only once the
		// rows a record may read are present.
		GlobalData.csvTable.Clear();
		GlobalData.csvTable["1"] = new CsvData { id = 1, grade = 3, base_ap = 100, base_dp = 50, upgrade_plus_ap = 10, upgrade_plus_dp = 5, set_skill_id_1 = 7 };
		GlobalData.csvTable["2"] = new CsvData { id = 2, grade = 1, base_ap = 80, base_dp = 40 };
		GlobalData.equipmentList.Clear();
		GlobalData.equipmentList["100"] = new Equipment { id = 100, type = 0, star_level = 1, base_ap = 30, base_dp = 10, upgrade_plus_ap = 5, upgrade_plus_dp = 2 };
		GlobalData.SetSkilList.Clear();
		// Trigger type 4 with condition 100 ties the bonus to wearing equipment 100; the tests see
		// parm1 0.5 act on attack only.
		GlobalData.SetSkilList["7"] = new SetSkil { id = 7, trigger_type = 4, condition_1 = 100, cur_affect_property = 1, parm1 = 0.5f };
		GlobalData.userEquipmentList.Clear();
		GlobalData.userEquipmentList.Add(Linked(new UserEquipment { id = 10, equipment_id = 100, level = weaponLevel, hero_id = 1 }));
		GlobalData.UserHeroList.Clear();
		// At level 3 hero 1 has 100+10*2 = 120 attack and 50+5*2 = 60 defence.
		UserHero first = Linked(new UserHero { id = 1, hero_id = 1, level = 3, type = 1, battle_order_1 = 2, equitment_1 = 10 });
		GlobalData.UserHeroList.Add(first);
		// Type 4 with both battle orders puts hero 2 first in both line-ups; type 2 puts hero 3 in
		// line-up 2 only, and type 0 leaves hero 4 in neither.
		GlobalData.UserHeroList.Add(Linked(new UserHero { id = 2, hero_id = 2, level = 1, type = 4, battle_order_1 = 1, battle_order_2 = 1 }));
		GlobalData.UserHeroList.Add(Linked(new UserHero { id = 3, hero_id = 2, level = 1, type = 2, battle_order_2 = 2 }));
		GlobalData.UserHeroList.Add(Linked(new UserHero { id = 4, hero_id = 2, level = 1, type = 0 }));
		return first;
	}

	/// <summary>
	/// Runs InitData on a record and returns it, so a record can be built, linked and added in one
	/// expression.
	/// </summary>
	static T Linked<T>(T record) where T : BaseEntity
	{
		record.InitData();
		return record;
	}

	[Fact]
	public void LineUpTotalCountsEquipmentAndSetSkillBonus()
	{
		UserHero first = SetUpLineUp(2);
		int ap = 0, dp = 0;
		// ap and dp are overwritten, not added to: the second call starts from 120/60 yet ends at
		// 232/72. Mode 1 gives the hero's own level stats only.
		Helper.GetUserHeroProperties(ref ap, ref dp, first, 1);
		Assert.Equal(new[] { 120, 60 }, new[] { ap, dp });
		// Mode 2: hero 120/60 + weapon at level 2 35/12, attack raised 50% by the set skill.
		Helper.GetUserHeroProperties(ref ap, ref dp, first, 2);
		// (120+35)*1.5 = 232.5 is cut to 232; defence 60+12 = 72 gets no bonus.
		Assert.Equal(new[] { 232, 72 }, new[] { ap, dp });
		// Line-up 1: heroes 1 and 2 (type 4 counts in both), not hero 3 of line-up 2 nor the idle hero 4.
		Assert.Equal(new[] { 312, 112 }, GlobalData.userInfo.GetAPandDP);
		// 312 = 232 + 80 and 112 = 72 + 40; getfinalAp gives the same attack total.
		Assert.Equal(312, Helper.getfinalAp());
		// GetAPandDP is worked out on each read: without the weapon both its stats and the set
		// bonus go, leaving 120+80 and 60+40.
		first.equitment_1 = 0;
		Assert.Equal(new[] { 200, 100 }, GlobalData.userInfo.GetAPandDP);
		// Line-up 2 holds heroes 2 and 3, both hero_id 2 at level 1: 2*80 and 2*40.
		GlobalData.userInfo.cur_line_up = 2;
		Assert.Equal(new[] { 160, 80 }, GlobalData.userInfo.GetAPandDP);
	}

	[Fact]
	public void EquipmentPropertiesGrowFromLevelOneAsBaseEquipUIShowsThem()
	{
		UserEquipment ue = new UserEquipment { level = 1, equipment = new Equipment { base_ap = 100, base_dp = 20, upgrade_plus_ap = 12.5f, upgrade_plus_dp = 3 } };
		int ap = 0, dp = 0;
		Helper.GetUserEquipmentProperties(ref ap, ref dp, ue);
		Assert.Equal(new[] { 100, 20 }, new[] { ap, dp });
		// Each level past 1 adds one upgrade step: 112.5 is cut to 112, and 20+3 = 23.
		ue.level = 2;
		Helper.GetUserEquipmentProperties(ref ap, ref dp, ue);
		Assert.Equal(new[] { 112, 23 }, new[] { ap, dp });
	}

	[Fact]
	public void LineUpAndGradeFiltersReturnNewListsAndLeaveSourceUntouched()
	{
		SetUpLineUp(1);
		// The list is ordered by battle order: hero 2 (order 1) before hero 1 (order 2).
		List<UserHero> lineUp = Helper.GetUserHeroListByLineup(1);
		Assert.Equal(new[] { 2, 1 }, lineUp.ConvertAll(h => h.id));
		Assert.Equal(new[] { 2, 3 }, Helper.GetUserHeroListByLineup(2).ConvertAll(h => h.id));
		// Grade comes from the hero's csvTable row: heroes 2, 3 and 4 all use hero_id 2, grade 1.
		List<UserHero> low = Helper.GetUserHeroListByGrade(1, GlobalData.UserHeroList);
		Assert.Equal(new[] { 2, 3, 4 }, low.ConvertAll(h => h.id));
		// Changing the returned lists must not touch UserHeroList or a later line-up query, so
		// each call builds a fresh list.
		low.Clear();
		lineUp.RemoveAt(0);
		Assert.Equal(4, GlobalData.UserHeroList.Count);
		Assert.Equal(2, Helper.GetUserHeroListByLineup(1).Count);
		Assert.Same(GlobalData.UserHeroList[2], Helper.GetUserHeroByLineUpAndBattleOrder(2, 2));
	}

	[Fact]
	public void IntensifyExpComesFromTheGradeOrStarLevelRow()
	{
		SetUpLineUp(2);
		GlobalData.starLevelList.Clear();
		// Keys are grade_level for heroes and star level_level for equipment.
		GlobalData.starLevelList["3_3"] = new StarLevel { grade = 3, level = 3, intensify_exp = 70 };
		GlobalData.starLevelList["1_3"] = new StarLevel { grade = 1, level = 3, intensify_exp = 5 };
		GlobalData.equipStarLevelList.Clear();
		GlobalData.equipStarLevelList["1_2"] = new EquipStarLevel { star_level = 1, level = 2, intensify_exp = 30 };
		// Hero 1 is grade 3 at level 3, row 3_3; the 1_3 row goes unused because no grade-1 hero
		// is level 3.
		Assert.Equal(70, Helper.GetIntensifyExp(GlobalData.UserHeroList[0]));
		Assert.Equal(30, Helper.GetIntensifyExp(GlobalData.userEquipmentList[0]));
		// Hero 2 is grade 1 at level 1, and with no 1_1 row the result is 0.
		Assert.Equal(0, Helper.GetIntensifyExp(GlobalData.UserHeroList[1]));
	}

	[Fact]
	public void ServerClockAddsTimeDiffAndDayStartsAtLocalMidnight()
	{
		GlobalData.time_diff = 0;
		int device = Helper.GetCurrentTime();
		GlobalData.time_diff = 7200;
		int server = Helper.GetCurrentTime();
		int zero = Helper.GetNowadayZeroDate();
		// time_diff is put back before asserting, so a failed check does not leave later tests on
		// the shifted clock.
		GlobalData.time_diff = 0;
		// The one second of slack covers the clock ticking between the two reads.
		Assert.InRange(server - device, 7200, 7201);
		Assert.InRange(server - zero, 0, 86399);
		Assert.Equal(TimeSpan.Zero, DateTimeOffset.FromUnixTimeSeconds(zero).ToLocalTime().TimeOfDay);
		// 3665 seconds is 1 h, 1 min and 5 s, each part padded to two digits.
		Assert.Equal("01:01:05", Helper.GetFormatTime(3665));
	}

	[Fact]
	public void FreeRecruitsFollowRealOrLiveTrialVipLevel()
	{
		GlobalData.time_diff = 0;
		GlobalData.viplevelList.Clear();
		GlobalData.viplevelList["1_1"] = new VipLevel { level = 1, type = 1, max_free_recruit_count = 3 };
		GlobalData.viplevelList["2_0"] = new VipLevel { level = 2, type = 0, max_free_recruit_count = 5 };
		// Real VIP 1 reads row 1_1 (type 1): 3 free recruits less the 1 taken leaves 2.
		GlobalData.userInfo = new UserInfo { vip_lv = 1, experience_vip_lv = 2, free_recruit_is_get = 1 };
		Assert.Equal(2, Helper.GetFreeDhire());
		// While the trial time lies ahead of the server clock, trial VIP 2 and row 2_0 (type 0)
		// apply: 5 - 1 = 4.
		GlobalData.userInfo.experience_vip_time = Helper.GetCurrentTime() + 60;
		Assert.Equal(4, Helper.GetFreeDhire());
		// Six taken against a limit of 5 gives 0, not -1.
		GlobalData.userInfo.free_recruit_is_get = 6;
		Assert.Equal(0, Helper.GetFreeDhire());
	}

	[Fact]
	public void ResourceCheckAtAndPastTheAmountAndChangeByName()
	{
		GlobalData.userInfo = new UserInfo { silver_count = 100, gold_count = 5 };
		// Type 1 is silver; holding exactly the amount asked counts as enough.
		Assert.True(Helper.CheckResourceIsEnough(1, 100));
		Assert.False(Helper.CheckResourceIsEnough(1, 101));
		Assert.False(Helper.CheckResourceIsEnough(2, 6));
		// The signed change is added to the named resource: gold 5+1 = 6, silver 100-40 = 60.
		Helper.SetResourceCount("Gold", 1);
		Helper.SetResourceCount("Silver", -40);
		Assert.True(Helper.CheckResourceIsEnough(2, 6));
		Assert.Equal(60, GlobalData.userInfo.silver_count);
	}

	[Fact]
	public void StoreIsFullAtTheLevelLimitAndShowsTheTip()
	{
		using (new GameRun())
		{
			SetUpLineUp(1);
			GlobalData.LevelList.Clear();
			// Only level 1 has a row, matching the player level from SetUpLineUp.
			GlobalData.LevelList["1"] = new Level { id = 1, level = 1, max_card_count = 5, max_item_count = 9, max_weapon_count = 1, max_armor_count = 9 };
			Assert.False(Helper.isfull(0));
			Assert.False(Helper.isfull(3));
			Assert.False(GameRun.Small("TipBox").activeSelf);
			// With one equipment record against a limit of 1, kind 2 is full, and a full result
			// also puts message 42 in the tip box.
			Assert.True(Helper.isfull(2));
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_42"), GameRun.Text("SmallUI/TipBox/message"));
			// A fifth hero meets the limit of 5: being at the limit counts as full.
			GlobalData.UserHeroList.Add(new UserHero { id = 5 });
			Assert.True(Helper.isfull(0));
			GlobalData.userEquipmentList.Clear();
			GlobalData.UserHeroList.RemoveAt(0);
			Assert.False(Helper.isfull());
		}
	}
	[Fact]
	public void LevelGiftsReachedAndNotTakenAreCountedAndSignInIsForToday()
	{
		GlobalData.time_diff = 0;
		GlobalData.userInfo = new UserInfo { level = 10 };
		GlobalData.userGiftList.Clear();
		GlobalData.userGiftList.Add(new UserGift { type = 1, is_get = 0, gift = new Gift { condition = 5 } });
		GlobalData.userGiftList.Add(new UserGift { type = 1, is_get = 0, gift = new Gift { condition = 10 } });
		GlobalData.userGiftList.Add(new UserGift { type = 1, is_get = 1, gift = new Gift { condition = 5 } });
		GlobalData.userGiftList.Add(new UserGift { type = 1, is_get = 0, gift = new Gift { condition = 11 } });
		GlobalData.userGiftList.Add(new UserGift { type = 2, is_get = 0, gift = new Gift { condition = 1 } });
		// Only type 1 gifts not yet taken with a condition at most level 10 count: conditions 5
		// and 10.
		Assert.Equal(2, Helper.IsLevelGif());
		// Sign-in counts only when last_sign_in_time falls after today's local midnight; 0 and one
		// second before both fail.
		Assert.False(Helper.IsSignInGif());
		GlobalData.userInfo.last_sign_in_time = Helper.GetNowadayZeroDate() - 1;
		Assert.False(Helper.IsSignInGif());
		GlobalData.userInfo.last_sign_in_time = Helper.GetNowadayZeroDate() + 1;
		Assert.True(Helper.IsSignInGif());
	}

	[Fact]
	public void CottageStoreAndProtectRiseWithItsSkillsAndProtectIsCappedAtAll()
	{
		GlobalData.CottageSkillList.Clear();
		GlobalData.CottageSkillList["2"] = new CottageSkill { id = 2, type = 2, parm1 = 0.2f, parm2 = 0.5f };
		GlobalData.CottageSkillList["3"] = new CottageSkill { id = 3, type = 3, parm1 = 0.3f };
		Building b = new Building { max_store_res_num = 1000, protect_factor = 0.5f, produce_resource_1_num = 10 };
		// With no skills, protection is 1000 * 0.5 = 500, doubled here to compare with the store
		// size.
		Assert.Equal(1000, Helper.GetCottageprotect(new[] { 0, 0 }, 1, b) * 2);
		// A type 2 skill raises the store by parm1 at level 1 and by parm2 at level 2: 1000*1.2
		// and 1000*1.5.
		Assert.Equal(1200, Helper.GetCottageResStoreNum(new[] { 2 }, 1, b));
		Assert.Equal(1500, Helper.GetCottageResStoreNum(new[] { 2 }, 2, b));
		// Protection is the raised store times the raised factor: 1200 * (0.5+0.3) = 960.
		Assert.Equal(960, Helper.GetCottageprotect(new[] { 2, 3 }, 1, b));
		// Two type 3 skills would give 0.5+0.3+0.3 = 1.1; the factor is capped at 1.
		Assert.Equal(1f, Helper.GetCottageFinalProtectFactor(new[] { 3, 3 }, b));
		// Neither skill type changes production, so the rate stays at the building's 10.
		Assert.Equal(10, Helper.GetCottageResProduceRate(new[] { 2, 3 }, 1, b));
	}
}
