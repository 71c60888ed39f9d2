using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

/// <summary>
/// Shared game helpers: lookups over the player's lists, the stat and resource formulas, time and
/// text, and the tile drawing the pages share. The table loaders are in HelperCsv.cs.
/// </summary>
public static partial class Helper
{
	#region 查询
	public static UserHero GetUserHeroById(int id, List<UserHero> list)
	{
		foreach (UserHero uh in list)
		{
			if (uh.id == id)
			{
				return uh;
			}
		}
		return null;
	}

	public static UserEquipment GetUserEquipmentById(int id)
	{
		foreach (UserEquipment ue in GlobalData.userEquipmentList)
		{
			if (ue.id == id)
			{
				return ue;
			}
		}
		return null;
	}

	public static UserBag GetUserBagById(int id)
	{
		foreach (UserBag ub in GlobalData.userBagList)
		{
			if (ub.id == id)
			{
				return ub;
			}
		}
		return null;
	}

	public static UserBag GetUserBagByItemId(int item_id)
	{
		foreach (UserBag ub in GlobalData.userBagList)
		{
			if (ub.item_id == item_id)
			{
				return ub;
			}
		}
		return null;
	}

	/// <summary>
	/// name is the localized item name, as Building.switch_skill_cost_2 gives it after localization.
	/// </summary>
	public static UserBag GetUserBagByName(string name)
	{
		foreach (UserBag ub in GlobalData.userBagList)
		{
			if (ub.item != null && ub.item.name == name)
			{
				return ub;
			}
		}
		return null;
	}

	public static UserCottage GetUserCottageById(int id)
	{
		foreach (UserCottage uc in GlobalData.UserCottageList)
		{
			if (uc.id == id)
			{
				return uc;
			}
		}
		return null;
	}

	public static UserCottage GetUserCottageByType(int type)
	{
		foreach (UserCottage uc in GlobalData.UserCottageList)
		{
			if (uc.type == type)
			{
				return uc;
			}
		}
		return null;
	}

	public static UserCottage GetUserCottageByBuildOrder(int build_order)
	{
		foreach (UserCottage uc in GlobalData.UserCottageList)
		{
			if (uc.building != null && uc.building.build_order == build_order)
			{
				return uc;
			}
		}
		return null;
	}

	/// <summary>
	/// The building row of that build order at its lowest level: what a slot without a cottage
	/// shows and upgrades into.
	/// </summary>
	public static Building GetBuildingByBuildOrder(int build_order)
	{
		Building found = null;
		foreach (DictionaryEntry de in GlobalData.BuildingList)
		{
			Building b = de.Value as Building;
			if (b != null && b.build_order == build_order && (found == null || b.level < found.level))
			{
				found = b;
			}
		}
		return found;
	}

	public static UserMsg GetUserMsgById(int id)
	{
		foreach (UserMsg um in GlobalData.userMsgList)
		{
			if (um.id == id)
			{
				return um;
			}
		}
		return null;
	}

	public static UserMission GetUserMissionById(int id)
	{
		foreach (UserMission um in GlobalData.userMissionList)
		{
			if (um.id == id)
			{
				return um;
			}
		}
		return null;
	}

	public static UserGift GetUserGiftByGiftId(int gift_id)
	{
		foreach (UserGift ug in GlobalData.userGiftList)
		{
			if (ug.gift_id == gift_id)
			{
				return ug;
			}
		}
		return null;
	}

	public static UserHire GetUserHireByGrade(int grade)
	{
		foreach (UserHire uh in GlobalData.userHireList)
		{
			if (uh.grade == grade)
			{
				return uh;
			}
		}
		return null;
	}

	public static UserHero GetUserHeroByLineUpAndBattleOrder(int lineUp, int battle_order)
	{
		foreach (UserHero uh in GetUserHeroListByLineup(lineUp))
		{
			if (GetBattleOrder(uh, lineUp) == battle_order)
			{
				return uh;
			}
		}
		return null;
	}
	#endregion

	#region 筛选
	/// <summary>
	/// Grade is read from the hero row, so the picture book's rows without hero_id count too.
	/// </summary>
	public static List<UserHero> GetUserHeroListByGrade(int grade, List<UserHero> list)
	{
		List<UserHero> result = new List<UserHero>();
		foreach (UserHero uh in list)
		{
			if (uh.hero != null && uh.hero.grade == grade)
			{
				result.Add(uh);
			}
		}
		return result;
	}

	/// <summary>
	/// Heroes placed in a line-up, in battle order. UserHero.type is 1 for the first line-up, 2 for
	/// the second and 4 for both, so line-ups 1 and 2 also take the type 4 heroes.
	/// </summary>
	public static List<UserHero> GetUserHeroListByLineup(int lineUp)
	{
		List<UserHero> result = new List<UserHero>();
		foreach (UserHero uh in GlobalData.UserHeroList)
		{
			if (uh.type == lineUp || ((lineUp == 1 || lineUp == 2) && uh.type == (int)SpaceType.BATTLE))
			{
				result.Add(uh);
			}
		}
		// OrderBy is stable: heroes of equal order keep the list's order.
		return result.OrderBy(uh => GetBattleOrder(uh, lineUp)).ToList();
	}

	/// <summary>
	/// Heroes whose type is type, plus those whose type is space when space is not -1 (SpaceType
	/// names the extra placement: for example the idle heroes and those only in the other line-up).
	/// </summary>
	public static List<UserHero> GetUserHeroListByType(int type, int space = -1)
	{
		List<UserHero> result = new List<UserHero>();
		foreach (UserHero uh in GlobalData.UserHeroList)
		{
			if (uh.type == type || (space != -1 && uh.type == space))
			{
				result.Add(uh);
			}
		}
		return result;
	}

	/// <summary>
	/// levelText is the localized "grade_N" text of the skill level, or "全部" for every level.
	/// </summary>
	public static List<UserHero> GetUserHeroListBySkillNameAndLevel(string skillName, string levelText)
	{
		List<UserHero> result = new List<UserHero>();
		foreach (UserHero uh in GlobalData.UserHeroList)
		{
			if (uh.wx_skill_id <= 0)
			{
				continue;
			}
			WxSkill skill = GlobalData.WxSkilList[uh.wx_skill_id.ToString()] as WxSkill;
			if (skill == null || skill.name != skillName)
			{
				continue;
			}
			if (levelText == "全部" || GetLocalizationValue("grade_" + skill.level) == levelText)
			{
				result.Add(uh);
			}
		}
		return result;
	}

	/// <summary>
	/// Equipment type 0 is a weapon, 1 armour.
	/// </summary>
	public static List<UserEquipment> GetUserEquipListByType(int type)
	{
		List<UserEquipment> result = new List<UserEquipment>();
		foreach (UserEquipment ue in GlobalData.userEquipmentList)
		{
			if (ue.equipment != null && ue.equipment.type == type)
			{
				result.Add(ue);
			}
		}
		return result;
	}

	public static List<UserEquipment> GetUserEquipListByStarLevelAndType(int type, int star_level)
	{
		List<UserEquipment> result = new List<UserEquipment>();
		foreach (UserEquipment ue in GlobalData.userEquipmentList)
		{
			if (ue.equipment != null && ue.equipment.type == type && ue.equipment.star_level == star_level)
			{
				result.Add(ue);
			}
		}
		return result;
	}

	/// <summary>
	/// 1 level gifts, 2 sign-in gifts, 3 the first recharge gift.
	/// </summary>
	public static List<UserGift> GetUserGiftListByType(int type)
	{
		List<UserGift> result = new List<UserGift>();
		foreach (UserGift ug in GlobalData.userGiftList)
		{
			if (ug.type == type)
			{
				result.Add(ug);
			}
		}
		return result;
	}

	public static List<UserMission> GetUserMissionByType(int type)
	{
		List<UserMission> result = new List<UserMission>();
		foreach (UserMission um in GlobalData.userMissionList)
		{
			if (um.type == type)
			{
				result.Add(um);
			}
		}
		return result;
	}

	public static List<UserPve> GetUserPveListByState(int state)
	{
		List<UserPve> result = new List<UserPve>();
		foreach (UserPve up in GlobalData.userPveList)
		{
			if (up.state == state)
			{
				result.Add(up);
			}
		}
		return result;
	}

	/// <summary>
	/// The nine rewards of the timed gift, one row per slot of the TimingGift table's row (id 1,
	/// else the lowest id). isReceive is filled later from the server.
	/// </summary>
	public static List<EnTimingGift> GetTimingGift()
	{
		List<EnTimingGift> result = new List<EnTimingGift>();
		TimingGift tg = GlobalData.timinggiftList["1"] as TimingGift;
		if (tg == null)
		{
			foreach (DictionaryEntry de in GlobalData.timinggiftList)
			{
				TimingGift t = de.Value as TimingGift;
				if (t != null && (tg == null || t.id < tg.id))
				{
					tg = t;
				}
			}
		}
		if (tg == null)
		{
			return result;
		}
		int[,] slots = new int[,] {
			{ tg.item_1, tg.item_1_type, tg.item_1_num, tg.item_1_time },
			{ tg.item_2, tg.item_2_type, tg.item_2_num, tg.item_2_time },
			{ tg.item_3, tg.item_3_type, tg.item_3_num, tg.item_3_time },
			{ tg.item_4, tg.item_4_type, tg.item_4_num, tg.item_4_time },
			{ tg.item_5, tg.item_5_type, tg.item_5_num, tg.item_5_time },
			{ tg.item_6, tg.item_6_type, tg.item_6_num, tg.item_6_time },
			{ tg.item_7, tg.item_7_type, tg.item_7_num, tg.item_7_time },
			{ tg.item_8, tg.item_8_type, tg.item_8_num, tg.item_8_time },
			{ tg.item_9, tg.item_9_type, tg.item_9_num, tg.item_9_time } };
		for (int i = 0; i < 9; i++)
		{
			EnTimingGift gift = new EnTimingGift();
			gift.item = slots[i, 0];
			gift.item_type = slots[i, 1];
			gift.item_num = slots[i, 2];
			gift.item_time = slots[i, 3];
			gift.index = i;
			result.Add(gift);
		}
		return result;
	}
	#endregion

	#region 修改
	public static void DeleteUserHeroById(int id, List<UserHero> list)
	{
		UserHero uh = GetUserHeroById(id, list);
		if (uh != null)
		{
			list.Remove(uh);
		}
	}

	public static void DeleteUserEquipmentById(int id, List<UserEquipment> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].id == id)
			{
				list.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Drops the equipment worn in that line-up: hero_id holds the wearer in line-up 1, hero_id_1
	/// in line-up 2 (0 counts as 1, as the pages read it); 4 drops what is worn in either.
	/// </summary>
	public static void DeleteBeEquipedUserEquipment(int lineUp, List<UserEquipment> list)
	{
		if (lineUp == 0)
		{
			lineUp = 1;
		}
		for (int i = list.Count - 1; i >= 0; i--)
		{
			UserEquipment ue = list[i];
			bool equiped;
			if (lineUp == 1)
			{
				equiped = ue.hero_id > 0;
			}
			else if (lineUp == 2)
			{
				equiped = ue.hero_id_1 > 0;
			}
			else
			{
				equiped = ue.hero_id > 0 || ue.hero_id_1 > 0;
			}
			if (equiped)
			{
				list.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Keeps only the idle heroes (type 0).
	/// </summary>
	public static void DeleteNotIdleUserHero(List<UserHero> list)
	{
		for (int i = list.Count - 1; i >= 0; i--)
		{
			if (list[i].type != 0)
			{
				list.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Puts the hero in place of the one with its id; a hero not yet in the list is added.
	/// </summary>
	public static void UpdateUserHeroById(UserHero uh, List<UserHero> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].id == uh.id)
			{
				list[i] = uh;
				return;
			}
		}
		list.Add(uh);
	}
	#endregion

	#region 属性公式
	/// <summary>
	/// mode 2: the hero in its line-up, with the equipment it wears there and its set-skill
	/// factors (as UpdateSetSkillPlusFactor works them out). Any other mode: the hero alone. Stats
	/// grow linearly from level 1, as equipment does. A hero placed in both line-ups (type 4) counts
	/// as in the current one, as the pages' set-skill checks read its equipment.
	/// </summary>
	public static void GetUserHeroProperties(ref int ap, ref int dp, UserHero uh, int mode)
	{
		ap = 0;
		dp = 0;
		if (uh == null || uh.hero == null)
		{
			return;
		}
		CsvData hero = uh.hero;
		int level = uh.level < 1 ? 1 : uh.level;
		float heroAp = hero.base_ap + (level - 1) * hero.upgrade_plus_ap;
		float heroDp = hero.base_dp + (level - 1) * hero.upgrade_plus_dp;
		if (mode != Skill_System_SetStatus.Battle_Power)
		{
			ap = (int)heroAp;
			dp = (int)heroDp;
			return;
		}
		int lineUp = GetHeroLineUp(uh);
		if (lineUp == 1 || lineUp == 2)
		{
			int[] equips = lineUp == 1 ? new int[] { uh.equitment_1, uh.equitment_2 } : new int[] { uh.equitment_3, uh.equitment_4 };
			foreach (int id in equips)
			{
				if (id > 0)
				{
					UserEquipment ue = GetUserEquipmentById(id);
					int eap = 0, edp = 0;
					GetUserEquipmentProperties(ref eap, ref edp, ue);
					heroAp += eap;
					heroDp += edp;
				}
			}
			// The factors are worked out afresh for the hero's line-up, so totals agree whichever
			// page asked last.
			SetSetSkillFactor(uh, lineUp, GetUserHeroListByLineup(lineUp));
		}
		else
		{
			uh.setskill_plus_ap_factor = 0;
			uh.setskill_plus_dp_factor = 0;
		}
		// Rounded to 4 places before the cut so float noise (0.7f is 0.6999…) does not lose a point.
		ap = (int)Math.Round(heroAp * (1 + (double)uh.setskill_plus_ap_factor), 4);
		dp = (int)Math.Round(heroDp * (1 + (double)uh.setskill_plus_dp_factor), 4);
	}

	/// <summary>
	/// As BaseEquipUI shows it: base + (level - 1) * upgrade_plus.
	/// </summary>
	public static void GetUserEquipmentProperties(ref int ap, ref int dp, UserEquipment ue)
	{
		ap = 0;
		dp = 0;
		if (ue == null || ue.equipment == null)
		{
			return;
		}
		Equipment equip = ue.equipment;
		ap = (int)(equip.base_ap + (ue.level - 1) * equip.upgrade_plus_ap);
		dp = (int)(equip.base_dp + (ue.level - 1) * equip.upgrade_plus_dp);
	}

	/// <summary>
	/// The player's attack as an opponent sees it: the current line-up's total (UserInfo.GetAPandDP).
	/// </summary>
	public static int getfinalAp()
	{
		if (GlobalData.userInfo == null)
		{
			return 0;
		}
		return GlobalData.userInfo.GetAPandDP[0];
	}

	/// <summary>
	/// Experience a fodder hero gives: the intensify_exp of its grade and level row.
	/// </summary>
	public static int GetIntensifyExp(UserHero uh)
	{
		if (uh == null || uh.hero == null)
		{
			return 0;
		}
		StarLevel sl = GlobalData.starLevelList[uh.hero.grade + "_" + uh.level] as StarLevel;
		return sl == null ? 0 : sl.intensify_exp;
	}

	/// <summary>
	/// Experience a fodder item gives: the intensify_exp of its star level and level row.
	/// </summary>
	public static int GetIntensifyExp(UserEquipment ue)
	{
		if (ue == null || ue.equipment == null)
		{
			return 0;
		}
		EquipStarLevel esl = GlobalData.equipStarLevelList[ue.equipment.star_level + "_" + ue.level] as EquipStarLevel;
		return esl == null ? 0 : esl.intensify_exp;
	}

	/// <summary>
	/// Works out the set-skill factors of every hero in the line-up and keeps them on the heroes
	/// (GetUserHeroProperties works them out again the same way when it reads a hero).
	/// </summary>
	public static void UpdateSetSkillPlusFactor(int lineUp)
	{
		if (lineUp == 0)
		{
			lineUp = 1;
		}
		List<UserHero> heroes = GetUserHeroListByLineup(lineUp);
		foreach (UserHero uh in heroes)
		{
			// The same line-up GetUserHeroProperties reads the hero in.
			int heroLineUp = GetHeroLineUp(uh);
			SetSetSkillFactor(uh, heroLineUp, heroLineUp == lineUp ? heroes : GetUserHeroListByLineup(heroLineUp));
		}
	}

	/// <summary>
	/// Each active set skill adds parm1 to the property named by cur_affect_property and parm3 to
	/// cur_affect_property_1. The property codes are not in the files: 1 is read as attack and 2 as
	/// defence. The trigger_affect_* pair acts in battle only and adds nothing here.
	/// </summary>
	private static void SetSetSkillFactor(UserHero uh, int lineUp, List<UserHero> lineUpHeroes)
	{
		float apFactor = 0;
		float dpFactor = 0;
		if (uh.hero == null)
		{
			uh.setskill_plus_ap_factor = 0;
			uh.setskill_plus_dp_factor = 0;
			return;
		}
		int[] ids = new int[] { uh.hero.set_skill_id_1, uh.hero.set_skill_id_2, uh.hero.set_skill_id_3, uh.hero.set_skill_id_4 };
		foreach (int id in ids)
		{
			if (id <= 0)
			{
				continue;
			}
			SetSkil skill = GlobalData.SetSkilList[id.ToString()] as SetSkil;
			if (skill == null || !IsSetSkillActive(skill, uh, lineUp, lineUpHeroes))
			{
				continue;
			}
			AddFactor(skill.cur_affect_property, skill.parm1, ref apFactor, ref dpFactor);
			AddFactor(skill.cur_affect_property_1, skill.parm3, ref apFactor, ref dpFactor);
		}
		uh.setskill_plus_ap_factor = apFactor;
		uh.setskill_plus_dp_factor = dpFactor;
	}

	private static void AddFactor(int property, float parm, ref float apFactor, ref float dpFactor)
	{
		if (property == 1)
		{
			apFactor += parm;
		}
		else if (property == 2)
		{
			dpFactor += parm;
		}
	}

	/// <summary>
	/// The trigger conditions as BaseHeroDetail.UpdateSetSkill and HeroLineUpUI read them.
	/// </summary>
	private static bool IsSetSkillActive(SetSkil skill, UserHero uh, int lineUp, List<UserHero> lineUpHeroes)
	{
		int[] conditions = new int[] { skill.condition_1, skill.condition_2, skill.condition_3 };
		switch (skill.trigger_type)
		{
			case 1:
			{
				// 同伴: each hero named must be a different hero of the line-up (same id or same name).
				List<UserHero> rest = new List<UserHero>(lineUpHeroes);
				foreach (int id in conditions)
				{
					if (id <= 0)
					{
						continue;
					}
					CsvData data = GlobalData.csvTable[id.ToString()] as CsvData;
					UserHero match = null;
					foreach (UserHero h in rest)
					{
						if (h.hero_id == id || (data != null && h.hero != null && h.hero.name_key == data.name_key))
						{
							match = h;
						}
					}
					if (match == null)
					{
						return false;
					}
					rest.Remove(match);
				}
				return true;
			}
			case 2:
			{
				// 武将星级: at least condition_2 heroes of grade condition_1 or more.
				int count = 0;
				foreach (UserHero h in lineUpHeroes)
				{
					if (h.hero != null && h.hero.grade >= conditions[0])
					{
						count++;
					}
				}
				return count >= conditions[1];
			}
			case 4:
			{
				// 武器 防具: the weapon and/or armour named; with both named, one of them is enough.
				int weapon = EquipmentIdAt(lineUp == 2 ? uh.equitment_3 : uh.equitment_1);
				int armor = EquipmentIdAt(lineUp == 2 ? uh.equitment_4 : uh.equitment_2);
				if (conditions[0] > 0 && conditions[1] <= 0)
				{
					return weapon == conditions[0];
				}
				if (conditions[0] <= 0 && conditions[1] > 0)
				{
					return armor == conditions[1];
				}
				return weapon > 0 && armor > 0 && (weapon == conditions[0] || armor == conditions[1]);
			}
			case 5:
			{
				// 武器 防具星级: at least condition_2 of the two pieces at star level condition_1 or more.
				int count = 0;
				int[] slots = lineUp == 2 ? new int[] { uh.equitment_3, uh.equitment_4 } : new int[] { uh.equitment_1, uh.equitment_2 };
				foreach (int id in slots)
				{
					UserEquipment ue = id > 0 ? GetUserEquipmentById(id) : null;
					if (ue != null && ue.equipment != null && ue.equipment.star_level >= conditions[0])
					{
						count++;
					}
				}
				return count >= conditions[1];
			}
			case 6:
			{
				// 庄园类型: a cottage of each type named.
				foreach (int type in conditions)
				{
					if (type > 0 && GetUserCottageByType(type) == null)
					{
						return false;
					}
				}
				return true;
			}
			case 7:
				// 庄园总数
				return GlobalData.UserCottageList.Count >= conditions[0];
			case 8:
			{
				// 任意庄园等级: a cottage of type condition_1 at level condition_2 or more.
				UserCottage uc = GetUserCottageByType(conditions[0]);
				return uc != null && uc.level >= conditions[1];
			}
			default:
				// 3 势力相同 and unknown kinds have no check in the pages: active.
				return true;
		}
	}

	private static int EquipmentIdAt(int userEquipmentId)
	{
		if (userEquipmentId <= 0)
		{
			return 0;
		}
		UserEquipment ue = GetUserEquipmentById(userEquipmentId);
		return ue == null ? 0 : ue.equipment_id;
	}

	private static int GetHeroLineUp(UserHero uh)
	{
		if (uh.type == (int)SpaceType.FIRST_LINE_UP || uh.type == (int)SpaceType.SECOND_LINE_UP)
		{
			return uh.type;
		}
		if (uh.type == (int)SpaceType.BATTLE)
		{
			int cur = GlobalData.userInfo == null ? 1 : GlobalData.userInfo.cur_line_up;
			return cur == 2 ? 2 : 1;
		}
		return 0;
	}

	private static int GetBattleOrder(UserHero uh, int lineUp)
	{
		return lineUp == 2 ? uh.battle_order_2 : uh.battle_order_1;
	}

	/// <summary>
	/// The store limit of a cottage's resource (1 or 2): max_store_res_num raised by its skills.
	/// The cottage skill kinds are not in the files: type 2 is read as raising the store by parm
	/// (parm1 for resource 1, parm2 for resource 2) as a fraction.
	/// </summary>
	public static int GetCottageResStoreNum(int[] skills, int resIndex, Building building)
	{
		if (building == null)
		{
			return 0;
		}
		float baseStore = building.max_store_res_num;
		return (int)Math.Round(baseStore * (1 + (double)GetCottageSkillPlus(skills, 2, resIndex)), 4);
	}

	/// <summary>
	/// The amount made each production period: produce_resource_N_num raised by the type 1 skills
	/// (the same reading as GetCottageResStoreNum).
	/// </summary>
	public static int GetCottageResProduceRate(int[] skills, int resIndex, Building building)
	{
		if (building == null)
		{
			return 0;
		}
		float baseRate = resIndex == 2 ? building.produce_resource_2_num : building.produce_resource_1_num;
		return (int)Math.Round(baseRate * (1 + (double)GetCottageSkillPlus(skills, 1, resIndex)), 4);
	}

	/// <summary>
	/// The share of the store that cannot be stolen: protect_factor plus the type 3 skills' parm1,
	/// at most 1.
	/// </summary>
	public static float GetCottageFinalProtectFactor(int[] skills, Building building)
	{
		if (building == null)
		{
			return 0;
		}
		float factor = building.protect_factor + GetCottageSkillPlus(skills, 3, 1);
		return factor > 1 ? 1 : factor;
	}

	/// <summary>
	/// The protected amount of a resource: its store limit times the final protect factor.
	/// </summary>
	public static int GetCottageprotect(int[] skills, int resIndex, Building building)
	{
		return (int)Math.Round(GetCottageResStoreNum(skills, resIndex, building) * (double)GetCottageFinalProtectFactor(skills, building), 4);
	}

	private static float GetCottageSkillPlus(int[] skills, int skillType, int resIndex)
	{
		float plus = 0;
		if (skills == null)
		{
			return plus;
		}
		foreach (int id in skills)
		{
			if (id <= 0)
			{
				continue;
			}
			CottageSkill cs = GlobalData.CottageSkillList[id.ToString()] as CottageSkill;
			if (cs != null && cs.type == skillType)
			{
				plus += resIndex == 2 ? cs.parm2 : cs.parm1;
			}
		}
		return plus;
	}

	/// <summary>
	/// The VIP shop discount in tenths, 0 for none. VipLevel holds no discount column, so no VIP
	/// discount applies.
	/// </summary>
	public static int GetVipDiscount()
	{
		return 0;
	}

	/// <summary>
	/// Free hero draws left today: the VIP level's max_free_recruit_count less those used.
	/// </summary>
	public static int GetFreeDhire()
	{
		if (GlobalData.userInfo == null)
		{
			return 0;
		}
		VipLevel vip = VipLevel.GetVipData;
		if (vip == null)
		{
			return 0;
		}
		int free = vip.max_free_recruit_count - GlobalData.userInfo.free_recruit_is_get;
		return free > 0 ? free : 0;
	}

	/// <summary>
	/// Whether any hero of the list is of that grade or higher.
	/// </summary>
	public static bool CheckHasHeroByGrade(int grade, List<UserHero> list)
	{
		foreach (UserHero uh in list)
		{
			if (uh.hero != null && uh.hero.grade >= grade)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Whether any item of the list is of that star level or higher.
	/// </summary>
	public static bool CheckHasEquipByGrade(int star_level, List<UserEquipment> list)
	{
		foreach (UserEquipment ue in list)
		{
			if (ue.equipment != null && ue.equipment.star_level >= star_level)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Whether the picture book holds the hero (hero_id above 0) or else the equipment.
	/// </summary>
	public static bool CheckTuJianIsActive(int hero_id, int equip_id)
	{
		foreach (UserTujian tj in GlobalData.userTujianList)
		{
			if (hero_id > 0 ? tj.hero_id == hero_id : (equip_id > 0 && tj.equip_id == equip_id))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picture-book entries of a kind (Element: 0 hero, 1 weapon, 2 armour).
	/// </summary>
	public static int GetTuJianActivCount(int element)
	{
		return GetStarTuJianActiveCount(element, -1);
	}

	/// <summary>
	/// Picture-book entries of a kind at a grade or star level (-1: any).
	/// </summary>
	public static int GetStarTuJianActiveCount(int element, int grade)
	{
		int count = 0;
		foreach (UserTujian tj in GlobalData.userTujianList)
		{
			if (element == (int)Element.Hero)
			{
				if (tj.hero_id <= 0)
				{
					continue;
				}
				CsvData hero = GlobalData.csvTable[tj.hero_id.ToString()] as CsvData;
				if (grade == -1 || (hero != null && hero.grade == grade))
				{
					count++;
				}
			}
			else if (tj.equip_id > 0)
			{
				Equipment equip = GlobalData.equipmentList[tj.equip_id.ToString()] as Equipment;
				if (equip != null && equip.type == element - 1 && (grade == -1 || equip.star_level == grade))
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Rows of the equipment table of a type (0 weapon, 1 armour) and star level.
	/// </summary>
	public static int GetStarEquipCount(int type, int star_level)
	{
		int count = 0;
		foreach (DictionaryEntry de in GlobalData.equipmentList)
		{
			Equipment equip = de.Value as Equipment;
			if (equip != null && equip.type == type && equip.star_level == star_level)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// One reward of a Ycls message as "name num," (type 0 hero, 1 item, 2 equipment), in the form
	/// the message adds gold and silver.
	/// </summary>
	public static string GetYclsMsgReward(int id, int type, int num)
	{
		string name = string.Empty;
		if (type == 0)
		{
			CsvData hero = GlobalData.csvTable[id.ToString()] as CsvData;
			name = hero == null ? string.Empty : hero.name;
		}
		else if (type == 1)
		{
			Item item = GlobalData.ItemList[id.ToString()] as Item;
			name = item == null ? string.Empty : item.name;
		}
		else if (type == 2)
		{
			Equipment equip = GlobalData.equipmentList[id.ToString()] as Equipment;
			name = equip == null ? string.Empty : equip.name;
		}
		return name + " " + num + ",";
	}

	/// <summary>
	/// The received flags of the nine timed rewards. The server object's keys are not in the files:
	/// item_N_is_get is read, after the TimingGift columns; a missing key reads 0.
	/// </summary>
	public static int[] isgettiminggift(ISFSObject dtobj)
	{
		int[] result = new int[9];
		for (int i = 0; i < 9; i++)
		{
			string key = "item_" + (i + 1) + "_is_get";
			if (dtobj != null && dtobj.ContainsKey(key))
			{
				result[i] = dtobj.GetInt(key);
			}
		}
		return result;
	}

	/// <summary>
	/// Level gifts the player can claim now: reached and not yet taken.
	/// </summary>
	public static int IsLevelGif()
	{
		int count = 0;
		if (GlobalData.userInfo == null)
		{
			return count;
		}
		foreach (UserGift ug in GetUserGiftListByType((int)Config.GiftType.LevelGift))
		{
			if (ug.gift != null && ug.is_get == (int)Config.GiftStatus.NotGet && GlobalData.userInfo.level >= ug.gift.condition)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Whether the player has signed in today (the last sign-in is at or after today's midnight).
	/// </summary>
	public static bool IsSignInGif()
	{
		if (GlobalData.userInfo == null)
		{
			return true;
		}
		int last = GlobalData.userInfo.last_sign_in_time;
		return last > 0 && GetNowadayZeroDate() - last <= 0;
	}

	/// <summary>
	/// Whether the store of a kind is full (0 heroes, 1 items, 2 weapons, 3 armour) for the
	/// player's level; when it is, the tip is shown.
	/// </summary>
	public static bool isfull(int type)
	{
		if (IsStoreFull(type))
		{
			ShowFullTip();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Whether any store is full; when one is, the tip is shown.
	/// </summary>
	public static bool isfull()
	{
		for (int type = 0; type < 4; type++)
		{
			if (IsStoreFull(type))
			{
				ShowFullTip();
				return true;
			}
		}
		return false;
	}

	private static bool IsStoreFull(int type)
	{
		if (GlobalData.userInfo == null)
		{
			return false;
		}
		Level level = GlobalData.LevelList[GlobalData.userInfo.level.ToString()] as Level;
		if (level == null)
		{
			return false;
		}
		int max;
		int count;
		if (type == 0)
		{
			max = level.max_card_count;
			count = GlobalData.UserHeroList.Count;
		}
		else if (type == 1)
		{
			max = level.max_item_count;
			count = GlobalData.userBagList.Count;
		}
		else if (type == 2)
		{
			max = level.max_weapon_count;
			count = GetUserEquipListByType(0).Count;
		}
		else
		{
			max = level.max_armor_count;
			count = GetUserEquipListByType(1).Count;
		}
		// A level row without a limit (0) sets none.
		return max > 0 && count >= max;
	}

	private static void ShowFullTip()
	{
		if (SmallUI.Instance != null)
		{
			// Tip_box_message_42: 背包存储量不足，请到个人设置扩张背包
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_42");
		}
	}

	/// <summary>
	/// type 1 silver, 2 gold.
	/// </summary>
	public static bool CheckResourceIsEnough(int type, int num)
	{
		if (GlobalData.userInfo == null)
		{
			return false;
		}
		if (type == 1)
		{
			return GlobalData.userInfo.silver_count >= num;
		}
		if (type == 2)
		{
			return GlobalData.userInfo.gold_count >= num;
		}
		return false;
	}

	/// <summary>
	/// Adds delta to a resource named as the tables name it: Silver, Gold, Wheat, Morale.
	/// </summary>
	public static void SetResourceCount(string resName, int delta)
	{
		UserInfo ui = GlobalData.userInfo;
		if (ui == null)
		{
			return;
		}
		if (resName == "Silver")
		{
			ui.silver_count += delta;
		}
		else if (resName == "Gold")
		{
			ui.gold_count += delta;
		}
		else if (resName == "Wheat")
		{
			ui.wheat_count += delta;
		}
		else if (resName == "Morale")
		{
			ui.shiqi_count += delta;
		}
	}

	public static string GetFactionPosition(int position)
	{
		return GetLocalizationValue("Faction_position_" + position);
	}
	#endregion

	#region 时间与文字
	/// <summary>
	/// Server time in seconds: the device's Unix time plus the offset taken at login.
	/// </summary>
	public static int GetCurrentTime()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + GlobalData.time_diff;
	}

	/// <summary>
	/// Today's midnight (local time) in server seconds.
	/// </summary>
	public static int GetNowadayZeroDate()
	{
		int now = GetCurrentTime();
		DateTime local = DateTimeOffset.FromUnixTimeSeconds(now).ToLocalTime().DateTime;
		return now - (int)local.TimeOfDay.TotalSeconds;
	}

	/// <summary>
	/// Seconds as hh:mm:ss; below zero shows 00:00:00.
	/// </summary>
	public static string GetFormatTime(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	/// <summary>
	/// Seconds as hh:mm:ss, as GetFormatTime.
	/// </summary>
	public static string TimeToString(int seconds)
	{
		return GetFormatTime(seconds);
	}

	/// <summary>
	/// Display length: a character beyond ASCII (Chinese) counts 2.
	/// </summary>
	public static int GetLength(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return 0;
		}
		int len = 0;
		foreach (char c in str)
		{
			len += c > 127 ? 2 : 1;
		}
		return len;
	}

	/// <summary>
	/// The localized text of a key; a missing key gives the key itself.
	/// </summary>
	public static string GetLocalizationValue(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}
		string value;
		if (GlobalData.localizationDict != null && GlobalData.localizationDict.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	public static string md5(string str)
	{
		using (MD5 md = MD5.Create())
		{
			byte[] hash = md.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
	#endregion

	#region 界面
	/// <summary>
	/// Draws a hero tile from its row, with the child names of BaseUI's hero tiles: portrait,
	/// element, level (hidden for level 0), stars (when showStar), frame and star frame.
	/// </summary>
	public static void UpdateHero(Transform heroTrans, CsvData hero, int level, bool showStar = true)
	{
		if (heroTrans == null || hero == null)
		{
			return;
		}
		heroTrans.gameObject.SetActive(true);
		SetSprite(heroTrans, "portrait", hero.portrait);
		SetSprite(heroTrans, "Sprite (five_element_fire)", GetFiveElementIconName(hero.five_element));
		UpdateTileGrade(heroTrans, level, hero.grade, showStar);
	}

	/// <summary>
	/// Draws an item tile as BaseUI's bag tiles: portrait icon and the count, shown above 1.
	/// </summary>
	public static void UpdateItem(Transform itemTrans, Item item, int num = 0)
	{
		if (itemTrans == null || item == null)
		{
			return;
		}
		itemTrans.gameObject.SetActive(true);
		SetSprite(itemTrans, "portrait", item.icon);
		Transform number = itemTrans.Find("number");
		if (number != null)
		{
			number.gameObject.SetActive(num > 1);
			UILabel numLabel = number.GetComponent<UILabel>();
			if (numLabel != null)
			{
				numLabel.text = num.ToString();
			}
		}
	}

	/// <summary>
	/// Draws an equipment tile as BaseUI's equipment tiles: icon, level (hidden for level 0), stars
	/// (when showStar), frame and star frame.
	/// </summary>
	public static void UpdateEquip(Transform equipTrans, Equipment equip, bool showStar = true, int level = 0)
	{
		if (equipTrans == null || equip == null)
		{
			return;
		}
		equipTrans.gameObject.SetActive(true);
		SetSprite(equipTrans, "icon", equip.icon);
		UpdateTileGrade(equipTrans, level, equip.star_level, showStar);
	}

	/// <summary>
	/// The parts hero and equipment tiles share: level (hidden for level 0), stars (when showStar),
	/// frame and star frame of the grade.
	/// </summary>
	private static void UpdateTileGrade(Transform tile, int level, int grade, bool showStar)
	{
		Transform lv = tile.Find("lv");
		if (lv != null)
		{
			lv.gameObject.SetActive(level > 0);
			UILabel lvLabel = lv.GetComponent<UILabel>();
			if (lvLabel != null && level > 0)
			{
				lvLabel.text = "Lv" + level;
			}
		}
		Transform stars = tile.Find("stars");
		if (stars != null)
		{
			if (showStar)
			{
				SetStarLevel(grade, stars);
			}
			else
			{
				stars.gameObject.SetActive(false);
			}
		}
		SetSprite(tile, "frame", "card_frame_" + grade);
		SetSprite(tile, "star_frame", "battle_7_" + grade);
	}

	/// <summary>
	/// Shows the Hero, Item or Equip child of an icon for type 0, 1 or 2 (as VictoryNew's reward
	/// slots) and draws it.
	/// </summary>
	public static void UpdateIcon(GameObject icon, int type, int id)
	{
		if (icon == null)
		{
			return;
		}
		string[] names = new string[] { "Hero", "Item", "Equip" };
		for (int i = 0; i < names.Length; i++)
		{
			Transform child = icon.transform.Find(names[i]);
			if (child != null)
			{
				child.gameObject.SetActive(i == type);
			}
		}
		if (type == 0)
		{
			UpdateHero(icon.transform.Find("Hero"), GlobalData.csvTable[id.ToString()] as CsvData, 0, true);
		}
		else if (type == 1)
		{
			UpdateItem(icon.transform.Find("Item"), GlobalData.ItemList[id.ToString()] as Item, 0);
		}
		else if (type == 2)
		{
			UpdateEquip(icon.transform.Find("Equip"), GlobalData.equipmentList[id.ToString()] as Equipment, true, 0);
		}
	}

	/// <summary>
	/// A tile for a list: the pooled one of that name, else a hidden pooled one, else a new one from
	/// the prefab (added to the pool). It is put under parent, placed as target, named and shown.
	/// </summary>
	public static Transform GetNewItem(List<Transform> pool, GameObject prefab, Transform parent, Transform target, string name)
	{
		Transform item = null;
		if (pool != null)
		{
			foreach (Transform t in pool)
			{
				if (t != null && t.name == name)
				{
					item = t;
					break;
				}
			}
			if (item == null)
			{
				foreach (Transform t in pool)
				{
					if (t != null && !t.gameObject.activeSelf)
					{
						item = t;
						break;
					}
				}
			}
		}
		if (item == null)
		{
			item = Instantiate(prefab, parent, target, name).transform;
			if (pool != null)
			{
				pool.Add(item);
			}
		}
		else
		{
			item.parent = parent;
			Normalize(item, target);
			item.name = name;
		}
		item.gameObject.SetActive(true);
		return item;
	}

	/// <summary>
	/// A copy of the prefab under parent, with target's local position, rotation and scale.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Transform parent, Transform target, string name)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.transform.parent = parent;
		Normalize(go.transform, target);
		go.name = name;
		return go;
	}

	private static void Normalize(Transform t, Transform target)
	{
		if (target != null)
		{
			t.localPosition = target.localPosition;
			t.localRotation = target.localRotation;
			t.localScale = target.localScale;
		}
		else
		{
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Hides the rows of a grid from count on (rows are named by index; others go by position).
	/// </summary>
	public static void HideSurplusItem(GameObject grid, int count)
	{
		if (grid == null)
		{
			return;
		}
		Transform trans = grid.transform;
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform child = trans.GetChild(i);
			int index;
			if (!int.TryParse(child.name, out index))
			{
				index = i;
			}
			if (index >= count)
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Tints a button's widgets white (normal) or grey; the button stays clickable.
	/// </summary>
	public static void SetBtnColor(UIButton btn, bool isNormal)
	{
		if (btn == null)
		{
			return;
		}
		Color color = isNormal ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
		foreach (UIWidget w in btn.GetComponentsInChildren<UIWidget>(true))
		{
			w.color = color;
		}
	}

	public static Sprite GetSprite(Sprite[] sprites, string name)
	{
		if (sprites == null)
		{
			return null;
		}
		foreach (Sprite s in sprites)
		{
			if (s != null && s.name == name)
			{
				return s;
			}
		}
		return null;
	}

	/// <summary>
	/// The sprite of a cottage type: the icon of its level 1 building row.
	/// </summary>
	public static string GetShanzhaiById(int type)
	{
		Building b = GlobalData.BuildingList[type + "_1"] as Building;
		if (b == null)
		{
			foreach (DictionaryEntry de in GlobalData.BuildingList)
			{
				Building row = de.Value as Building;
				if (row != null && row.type == type && (b == null || row.level < b.level))
				{
					b = row;
				}
			}
		}
		return b == null ? string.Empty : b.icon;
	}

	/// <summary>
	/// Makes a page from its prefab (Resources "Prefabs/UI/" + tag) under parent, named and tagged
	/// with the tag.
	/// </summary>
	public static GameObject InstantiateGameObjectByTag(string tag, Transform parent)
	{
		GameObject prefab = Resources.Load("Prefabs/UI/" + tag, typeof(GameObject)) as GameObject;
		GameObject go = prefab == null ? new GameObject(tag) : UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.name = tag;
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// The platform folder of the asset bundles on the download server.
	/// </summary>
	public static string GetAssetBundleSecondDir()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return "Android/";
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return "IOS/";
		}
		return "Windows/";
	}

	/// <summary>
	/// The reply of buy_item: on success the price is paid (or the reply's userinfo taken), the bag
	/// gets the items (or the reply's userbag), today's count grows and callback runs; any error
	/// shows the not-enough tip of the item's currency (the error codes are not in the files).
	/// </summary>
	public static void HandleBuyItem(ISFSObject dt, Item item, int num, Action callback)
	{
		int error = dt.ContainsKey("sync_error") ? dt.GetInt("sync_error") : 0;
		if (error != 0)
		{
			if (SmallUI.Instance != null)
			{
				SmallUI.Instance.PopUpTipBox("Tip_box_title_2", item.IsGoldSell ? "Tip_box_message_28" : "Tip_box_message_27");
			}
			return;
		}
		if (dt.ContainsKey("userinfo"))
		{
			GlobalData.userInfo = new UserInfo(dt.GetSFSObject("userinfo"));
		}
		else
		{
			SetResourceCount(item.IsGoldSell ? "Gold" : "Silver", -item.Price * num);
		}
		if (dt.ContainsKey("userbag"))
		{
			PutUserBag(new UserBag(dt.GetSFSObject("userbag")));
		}
		else
		{
			UserBag old = GetUserBagByItemId(item.id);
			if (old != null)
			{
				old.num += num;
			}
			else
			{
				UserBag bag = new UserBag();
				bag.item_id = item.id;
				bag.num = num;
				bag.state = 1;
				bag.item = item;
				GlobalData.userBagList.Add(bag);
			}
		}
		// The setter adds to today's count.
		item.Buy_Min_Num = num;
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// A stack from the server replaces the player's stack with the same id, or is added.
	/// </summary>
	public static void PutUserBag(UserBag bag)
	{
		UserBag old = GetUserBagById(bag.id);
		if (old != null)
		{
			old.CopyFrom(bag);
		}
		else
		{
			GlobalData.userBagList.Add(bag);
		}
	}

	/// <summary>
	/// Opens the recharge page on top of the page stack.
	/// </summary>
	public static void OnGoToRechargeAction(GameObject sender)
	{
		PayScene page = BaseUI.OpenPage(Tags.pay, true) as PayScene;
		if (page != null)
		{
			page.Initialize();
		}
	}

	/// <summary>
	/// Logs out of the game server (the given connection, else the shared one).
	/// </summary>
	public static void SendLoguotRequest(SmartFox smartFox)
	{
		if (smartFox == null)
		{
			smartFox = SmartFoxConnection.Connection;
		}
		if (smartFox != null && smartFox.IsConnected)
		{
			smartFox.Send(new LogoutRequest());
		}
	}

	/// <summary>
	/// The SDK's exit was confirmed: log out and quit.
	/// </summary>
	public static void SdkExit()
	{
		SendLoguotRequest(null);
		Application.Quit();
	}

	/// <summary>
	/// No SDK exit screen: quit.
	/// </summary>
	public static void Exit()
	{
		Application.Quit();
	}

	private static void SetSprite(Transform parent, string childName, string spriteName)
	{
		Transform child = parent.Find(childName);
		if (child == null)
		{
			return;
		}
		UISprite sprite = child.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = spriteName;
		}
	}

	/// <summary>
	/// As BaseUI.SetHeroStarLevel: children star_1..star_grade shown, the other star_ children hidden.
	/// </summary>
	private static void SetStarLevel(int grade, Transform stars)
	{
		stars.gameObject.SetActive(true);
		foreach (Transform star in stars)
		{
			if (star.name.StartsWith("star_"))
			{
				star.gameObject.SetActive(false);
			}
		}
		for (int i = 1; i <= grade; i++)
		{
			Transform star = stars.Find("star_" + i);
			if (star != null)
			{
				star.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The small element icon, as BaseUI.GetHeroFiveElementIconName type 1.
	/// </summary>
	private static string GetFiveElementIconName(int five_element)
	{
		switch (five_element)
		{
			case 1: return "five_element_gold";
			case 2: return "five_element_wood";
			case 3: return "five_element_water";
			case 4: return "five_element_fire";
			case 5: return "five_element_earth";
			case 6: return "five_element_all";
			default: return string.Empty;
		}
	}
	#endregion
}
