/*
 * Declares plain data records for equipment, factions, items, missions, stages, skills and other
 * game tables. Most derive from BaseEntity and pair a parameterless constructor with one that
 * hands a SmartFoxServer ISFSObject to the BaseEntity constructor. Several expose name or desc
 * properties that resolve their key fields through Helper.GetLocalizationValue on each read. Item
 * and Pve also read and write shared lists in GlobalData. Item keeps per-item purchase counts in
 * BuyNumList and computes discounted prices. Pve finds or creates the player's UserPve record in
 * userPveList.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//装备
public class Equipment : BaseEntity
{
    /// <summary>
    /// BaseHeroDetail compares this id with a set skill's condition_1 or condition_2 for trigger
    /// type 4.
    /// </summary>
    public int id;
    public string name_key;
    public string desc_key;
    public int type;
    /// <summary>
    /// Set-skill trigger type 5 counts equipped pieces whose star_level is at least condition_1.
    /// </summary>
    public int star_level;
    public int base_ap;
    public int base_dp;
    public float upgrade_plus_ap;
    public float upgrade_plus_dp;
    public int hero_1;
    public int hero_2;
    public int hero_3;
    public int hero_4;
    public string icon;
    public int max_level;
    public int gold;
    public int silver_num;
    public int charity_num;

    public int exploits_num;
    public int charity_silver_num;
    public int max_charity_num;
    public int max_exploits_num;
    public int exploits_rank;
    public int faction_shop_require_lv;
    public int faction_shop_max_num;
    public int faction_require_contribution;


    public Equipment() : base() { }
    /// <summary>
    /// Passes the server object to the BaseEntity constructor; nothing else is done here.
    /// </summary>
    public Equipment(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

    /// <summary>
    /// Resolved through the localization table on every read, not cached.
    /// </summary>
    public string name
    {
        get { return Helper.GetLocalizationValue(name_key); }
    }

    public string desc
    {
        get { return Helper.GetLocalizationValue(desc_key); }
    }
}

// 势力相关
public class FactionConfig : BaseEntity
{
    public int id;
    public int create_require_level;
    public int create_require_item;
    public int create_require_item_num;
    public int create_require_gold;
    public int create_require_identity;
    public string create_default_notice;
    public int max_level;
    public int member_gold_price;
    public int max_gold_member;

    public int join_require_level;
    public int join_require_identity;
    public int free_faction_battle_count;
    public int faction_battle_cost_gold;
    public float refresh_faction_list_cost_gold;
    public float faction_battle_rob_faction;

    public int faction_totem_f_time;
    public int leave_faction_time_limit;
    public FactionConfig() : base() { }
    public FactionConfig(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

}

public class FactionLevel : BaseEntity
{
    public int id;
    public int level;
    public int upgrade_require_silver_interests;
    public int max_member_num;
    public int position_1_num;
    public int position_2_num;
    public int position_3_num;
    public int position_4_num;
    public int position_5_num;
    public float interest_yield_rate;
    public float contribution_yield_rate;
    public FactionLevel() : base() { }
    public FactionLevel(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}



public class FindFriends : BaseEntity
{

    public Sfs2X.Entities.Data.ISFSObject fuserinfo;
    public FindFriends() { }
    /// <summary>
    /// Unlike most records here, this overload chains to the parameterless BaseEntity constructor
    /// and then calls InitData; fuserinfo is not assigned in this class.
    /// </summary>
    public FindFriends(Sfs2X.Entities.Data.ISFSObject dt)
    {
        InitData();
    }
}

//一般参数
public class GameConfig : BaseEntity
{
    public string Key;
    /// <summary>
    /// Unlike the other records, this one is a key with an integer value and a description string.
    /// </summary>
    public int Value;
    public string DESC;

    public GameConfig() : base() { }
    public GameConfig(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

}

public class Gift : BaseEntity
{
    public int id;
    public int condition;
    public int type;
    public string icon;
    /// <summary>
    /// Begins ten numbered groups of type, id and num fields, followed by the flat currency
    /// amounts.
    /// </summary>
    public int thing_1_type;
    public int thing_1_id;
    public int thing_1_num;
    public int thing_2_type;
    public int thing_2_id;
    public int thing_2_num;
    public int thing_3_type;
    public int thing_3_id;
    public int thing_3_num;
    public int thing_4_type;
    public int thing_4_id;
    public int thing_4_num;
    public int thing_5_type;
    public int thing_5_id;
    public int thing_5_num;
    public int thing_6_type;
    public int thing_6_id;
    public int thing_6_num;
    public int thing_7_type;
    public int thing_7_id;
    public int thing_7_num;
    public int thing_8_type;
    public int thing_8_id;
    public int thing_8_num;
    public int thing_9_type;
    public int thing_9_id;
    public int thing_9_num;
    public int thing_10_type;
    public int thing_10_id;
    public int thing_10_num;
    public int gold_num;
    public int silver_num;
    public int wheat_num;
    public int shiqi_num;
    public Gift() : base() { }
    public Gift(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

}

// 招将
public class Hire : BaseEntity
{
    public int id;
    public int grade;
    public int start_star_level;
    public int end_star_level;
    public int cost_silver;
    public float probability_of_activated;
    public int cost_gold;

    /// <summary>
    /// Five per-star probabilities; a second parallel set with a _gold suffix follows.
    /// </summary>
    public float star_1_probability;
    public float star_2_probability;
    public float star_3_probability;
    public float star_4_probability;
    public float star_5_probability;

    public float star_1_probability_gold;
    public float star_2_probability_gold;
    public float star_3_probability_gold;
    public float star_4_probability_gold;
    public float star_5_probability_gold;

    public int continue_hire_count;     // 继续招将限制次数
    public float continue_hire_discount; // 继续招将的优惠折扣
    public int must_five_grade_count;   // 必出星级数

    public Hire() : base() { }
    public Hire(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}


public class Item : BaseEntity
{
    public int id;
    public string name_key;
    public string desc_key;
    public string icon;
    public int property_type;
    public int effect;
    public float star_3_prob;
    public float star_4_prob;
    public float star_5_prob;
    public int is_diejia;
    public int max_diejia_num;

    public int type;
    public int affect_time;//暴击和连击持续时间
    public int gold;
    public int silver_num;
    public int charity_num;//慈善值
    public int exploits_num;
    public int charity_silver_num;
    public int purchase_region;
    public int purchase_num;

    public int max_charity_num;
    public int max_exploits_num;
    public int exploits_rank;

    public int is_ui;
    public int ui_order;
    public int discount;
    public int buy_max_num;
    public int is_sell;

    public int faction_shop_require_lv;
    public int faction_shop_max_num;
    public int faction_require_contribution;

    public int must_five_grade_count; // 必出累计5星武将次数

    /// <summary>
    /// Non-null when the item has an offer record; is_prefer reports exactly that.
    /// </summary>
    public PreferItem preferitem;
    /// <summary>
    /// 构造函数.
    /// </summary>
    public Item()
        : base() { }

    public Item(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

    public string name
    {
        get { return Helper.GetLocalizationValue(name_key); }
    }

    public string desc
    {
        get { return Helper.GetLocalizationValue(desc_key); }
    }

    /// <summary>
    /// Every Item starts with 5 from this field initializer unless it is assigned later.
    /// </summary>
    public int quality = 5;
    public int Buy_Min_Num
    {
        get
        {
            // The item's purchase record is found by id in the shared GlobalData.BuyNumList;
            // without one the count read is 0.
            BuyNum buynum = GlobalData.BuyNumList.Find(p => p.item_id == this.id);
            if (buynum != null)
            {
                // Logs the item id and stored count on every read.
                Debug.Log(buynum.item_id + ":" + buynum.today_buynum);
                // When BuyNum.new_time is set and newer than the record's last_buytime, the count
                // is reset to 0 and the record is restamped. Reading this property can therefore
                // change shared state.
                if (BuyNum.new_time != 0 && BuyNum.new_time > buynum.last_buytime)
                {
                    buynum.last_buytime = BuyNum.new_time;
                    buynum.today_buynum = 0;
                }

                int bought = buynum.today_buynum;
                // Capped at Buy_Max_Num, e.g. 7 bought with buy_max_num 5 and no VIP bonus returns
                // 5.
                if (bought > Buy_Max_Num)
                {
                    bought = Buy_Max_Num;
                }
                return bought;
            }

            return 0;
        }

        set
        {
            // Writes are ignored when buy_max_num is 0. An assignment adds to the stored count
            // instead of replacing it, so assigning 2 to a record at 3 leaves 5.
            if (buy_max_num != 0)
            {
                BuyNum buynum = GlobalData.BuyNumList.Find(p => p.item_id == this.id);
                if (buynum != null)
                {
                    buynum.today_buynum = (buynum.today_buynum + value);
                }
                else
                {
                    // First purchase of this item: a new record stamped with BuyNum.new_time is
                    // appended to the shared list. The getter's reset check is not run here.
                    buynum = new BuyNum();
                    buynum.item_id = id;
                    buynum.last_buytime = BuyNum.new_time;
                    buynum.today_buynum = value;
                    GlobalData.BuyNumList.Add(buynum);
                }
            }
        }
    }

    public int Buy_Max_Num
    {
        get
        {
            // The current VIP level's bonus for this item is added to the table limit, e.g. 5 plus
            // a bonus of 2 gives 7.
            VipLevel vip = VipLevel.GetVipData;
            return buy_max_num + vip.GetAddBuyMaxNum(this.id);
        }
    }

    public bool is_prefer
    {
        get { return preferitem == null ? false : true; }
    }

    public bool IsGoldSell
    {
        get
        {
            // Price charges gold whenever gold is nonzero and silver_num otherwise.
            return (gold == 0 ? false : true);
        }
    }

    public int Price
    {
        get
        {
            // Full price is returned when neither the item discount nor the VIP discount is set.
            if (this.discount == 0 && Helper.GetVipDiscount() == 0)
            {
                return IsGoldSell ? this.gold : this.silver_num;
            }
            else
            {
                int fullPrice = IsGoldSell ? this.gold : this.silver_num;

                // && binds tighter than ||. The item discount is used when there is no VIP
                // discount, or when it is nonzero and not larger than the VIP one; otherwise the
                // VIP discount applies. Discounts count tenths with integer division: price 95
                // with item discount 8 and VIP discount 9 gives 760/10 = 76, and item discount 0
                // with VIP discount 7 gives 665/10 = 66.
                if (Helper.GetVipDiscount() == 0 || discount != 0 && discount <= Helper.GetVipDiscount())
                {
                    return (fullPrice * this.discount) / 10;
                }
                return (fullPrice * Helper.GetVipDiscount()) / 10;
            }
        }
    }
}


//玩家升级
public class Level : BaseEntity
{
    public int id;
    public int level;
    public int require_exp;
    public int max_wheat_count;
    public int max_shiqi_count;
    public int open_battle_space_num;//通过升级,开放的战斗栏位数
    public int max_battle_space_num;
    public int plus_wheat_time;
    public int plus_shiqi_time;
    public int max_level;
    public int max_gold_num;
    public int max_silver_num;
    public int max_card_count;
    public int max_item_count;
    public int max_weapon_count;
    public int max_armor_count;
    public int max_msg_count;
    public Level() : base() { }
    public Level(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

}

// 限时任务
public class Mission : BaseEntity
{
    public int id;
    public int type;
    public int type_1;//类型 1.累计充值2.消费元宝3.限时活动4.官衔5.店铺达到4级6.添加武将位置7.消除武将冲突8.拥有庄园9.拥有全部庄园10.装备强化一次11.拥有全部装备12.太平侠客之路13.百战百胜14.金钱万两15.银两万两槽坊位满16.背包满17.首次寻访宝物18.竞技首席
    public int next_mission_id;

    public int parm_1;//条件参数
    public int parm_2;//条件参数
    public int parm_3;//条件参数
    public int item_1;
    public int item_1_num;
    public int item_2;
    public int item_2_num;
    public int item_3;
    public int item_3_num;
    public int item_4;
    public int item_4_num;
    public int gold_num;
    public int silver_num;
    public int wheat_num;
    public int shiqi_num;
    public int liveness_num;//活跃度
    public int level;
    public string name_key;
    public string desc_key;
    public Mission() : base() { }
    /// <summary>
    /// This overload also calls InitData after the base constructor, as Notice and SlotMachine do.
    /// </summary>
    public Mission(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { InitData(); }

    public string name
    {
        get { return Helper.GetLocalizationValue(name_key); }
    }

    public string desc
    {
        get { return Helper.GetLocalizationValue(desc_key); }
    }
}

/// <summary>
/// Not a BaseEntity: three plain counters with only a parameterless constructor.
/// </summary>
public class MissionFinish
{
    public int isFinish;
    public int finishCount;
    public int totalCount;

    public MissionFinish()
    {

    }
}
public class MissionTime : BaseEntity
{
    public int id;
    public int mission_id;
    /// <summary>
    /// The begin and end values are kept as strings; nothing in this class parses them.
    /// </summary>
    public string begintime;
    public string endtime;
    public int end;
    public MissionTime() : base() { }
    public MissionTime(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}

public class Notice : BaseEntity
{
    public int id;
    public int type;
    public string msg_key;
    public Notice() : base() { }
    public Notice(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { InitData(); }
}

//游戏内购
public class Pay : BaseEntity
{

    public int id;
    public int price;//需要钱数
    public int gold_num;//可获得的元宝数
    public int gold_g;//可获得的绑定元宝数
    public int gold_f;//可获得的非绑定元宝数
    public string product_id;

    public Pay() : base() { }
    public Pay(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}

// 优惠物品数据类
public class PreferItem : BaseEntity
{
    /// <summary>
    /// Linked from Item.preferitem, which makes that item's is_prefer true.
    /// </summary>
    public int id;
    public string start_time;
    public string end_time;
    public int discount_9;
    public int discount_8;
    public int discount_7;
    public int discount_6;
    public int discount_5;
    public int discount; //折扣
    public int num; //数量
    public PreferItem() : base() { }
    public PreferItem(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}

//pve
public class Pve : BaseEntity
{
    public int id;
    public int pve_principal_id; //大关卡id
    public int pve_section_id; //章节id
    public int pve_item_id; //小关卡id
    public int free_attack_count;//免费挑战次数
    public int max_attack_count;//最大挑战次数
    public int free_count_cost_gold; //重置挑战次数所需GOLD
    public int revive_cost_gold; //加满怒气所需GOLD
    public int cost_wheat_count; //消耗粮食数
    public int reward_exp;
    public int reward_silver;
    public string pve_section_name_key;
    public string pve_section_desc_key;
    public string pve_item_name_key;
    public string pve_item_desc_key;
    public int show_id;
    public int show_type;
    public int is_def;
    public int def_value; //0可用

    public int turnplate_need_times;    //抽奖需要次数
    /// <summary>
    /// Holds the last record found or created by user_pve, and is overwritten on each read and
    /// write of that property.
    /// </summary>
    public UserPve userpve;

    public int difficulty;	      //难度
    public int is_privilege;    //是否 有特权
    public int reward_star;		  //奖励星数
    public int is_specific_reward;//奖励特定物品
    public int specific_gold;
    public int specific_silver;
    public int specific_item_1;
    public int specific_type_1;
    public int specific_num_1;
    public int specific_item_2;
    public int specific_type_2;
    public int specific_num_2;
    public int specific_item_3;
    public int specific_type_3;
    public int specific_num_3;
    public int specific_item_4;
    public int specific_type_4;
    public int specific_num_4;
    public int specific_item_5;
    public int specific_type_5;
    public int specific_num_5;

    public int hero_1; //敌方战斗武将
    public int hero_2;
    public int hero_3;
    public int hero_4;
    public int hero_5;
    public int hero_6;
    public int hero_7;
    public int hero_8;
    public int hero_9;
    public int hero_10;
    public int hero_11;
    public int hero_12;
    public int hero_13;
    public int hero_14;
    public int hero_15;
    public int hero_16;
    public int hero_17;
    public int hero_18;
    public int hero_19;
    public int hero_20;
    public Pve() : base() { }
    /// <summary>
    /// Pve and PvePlot also accept a Hashtable, passed to the BaseEntity constructor.
    /// </summary>
    public Pve(System.Collections.Hashtable hashtable) : base(hashtable) { }
    public Pve(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

    public string pve_section_name
    {
        get { return Helper.GetLocalizationValue(pve_section_name_key); }
    }

    public string pve_item_name
    {
        get { return Helper.GetLocalizationValue(pve_item_name_key); }
    }

    public string pve_item_desc
    {
        get { return Helper.GetLocalizationValue(pve_item_desc_key); }
    }

    public UserPve user_pve
    {
        set
        {
            // A record matches when its principal, section and item ids all equal this stage's. A
            // match is replaced in place at the same list index by the new value, and a null value
            // leaves the list unchanged. Without a match, a non-null value is appended.
            userpve = GlobalData.userPveList.Find(u => u.pve_principal_id == this.pve_principal_id && u.pve_section_id == this.pve_section_id && u.pve_item_id == this.pve_item_id);
            if (userpve != null)
            {
                int index = GlobalData.userPveList.IndexOf(userpve);
                userpve = value;
                if (userpve != null)
                    GlobalData.userPveList[index] = userpve;
            }
            else
            {
                userpve = value;
                if (userpve != null)
                    GlobalData.userPveList.Add(userpve);
            }
        }
        get
        {
            // A read never returns null. When no record exists for this stage, a new one is built
            // with remain_attack_count from free_attack_count, state 0, turnplate_times 0 and the
            // current user id, and it is added to GlobalData.userPveList, so a read can grow that
            // list.
            userpve = GlobalData.userPveList.Find(u => u.pve_principal_id == this.pve_principal_id && u.pve_section_id == this.pve_section_id && u.pve_item_id == this.pve_item_id);
            if (userpve != null)
            {
                return userpve;
            }
            else
            {
                userpve = new UserPve();
                userpve.remain_attack_count = free_attack_count;
                userpve.pve_item_id = this.pve_item_id;
                userpve.pve_principal_id = this.pve_principal_id;
                userpve.pve_section_id = this.pve_section_id;
                userpve.state = 0;
                userpve.turnplate_times = 0;
                userpve.user_id = GlobalData.userInfo.id;
                GlobalData.userPveList.Add(userpve);
                return userpve;
            }
        }
    }
}


/// <summary>
/// Not a BaseEntity; it holds a list of PvePlot entries beside an icon name and a picture.
/// </summary>
public class PveData
{
    public int id;
    public string icon_name;
    public string picture;

    public List<PvePlot> mPvePlot;
    public PveData()
    {
    }
}


///for PveSelectBtnCtrl.cs
///pvelist data
/// id = pve_principal_id in a PvePlot 
public class PvePlot : BaseEntity
{
    public int id;
    public int pve_principal_id;
    public string icon_name;
    public string picture;

    public int pve_section_id;
    public int pve_section_show_id;
    public int pve_section_show_type;
    /// <summary>
    /// List of Pve records carried by this entry.
    /// </summary>
    public List<Pve> List;
    public PvePlot() : base() { }
    public PvePlot(System.Collections.Hashtable hashtable) : base(hashtable) { }
    public PvePlot(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}
public class Pvp : BaseEntity
{
    public int id;
    public string name_key;
    public int type;
    public int shiqi_count;
    public float start_range_parm;
    public int end_range_parm;

    public int refresh_silver_count;
    public float attack_win_prop_1;
    public float attack_win_prop_2;
    public float attack_lose_prop_1;
    public int require_player_level;
    public int max_be_attack_count;

    public int bonus_hero_1;
    public int bonus_hero_2;
    public int bonus_hero_3;
    public int bonus_hero_4;
    public int bonus_hero_5;
    public int bonus_hero_6;
    public int bonus_hero_7;
    public int bonus_hero_8;
    public int bonus_hero_9;
    public int bonus_hero_10;
    public int again_card_price;

    public Pvp() : base() { }
    public Pvp(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

    public string name
    {
        get { return Helper.GetLocalizationValue(name_key); }
    }
}

// 套装技能
public class SetSkil : BaseEntity
{
    public int id;
    public string name_key;

    /// <summary>
    /// Read by BaseHeroDetail.UpdateSetSkill: 1 checks hero ids or names, 2 hero grade counts, 4
    /// equipment ids, 5 equipment star counts, and 6 to 8 cottages; 3 and other values run no test.
    /// </summary>
    public int trigger_type;    // 触发条件
    /// <summary>
    /// The meaning follows trigger_type. For type 2 this is the minimum grade and condition_2 the
    /// number of heroes needed; for type 6 all three are cottage types.
    /// </summary>
    public int condition_1;     // 条件一
    public int condition_2;     // 条件二
    public int condition_3;     // 条件三
    public int target;          //目标对象（武将属性）
    public int cur_affect_property; //作用属性1
    public float parm1;         //参数1
    public int cur_affect_property_1; //作用属性2
    public float parm3;         //参数3
    public int trigger_affect_property; //触发属性1
    public float parm2;         //参数2
    public int trigger_affect_property_1;  //触发属性2
    public float parm4;         // 参数4

    public string desc_key;    //效果描述

    public SetSkil() : base() { }
    public SetSkil(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }

    /// <summary>
    /// Like desc below, resolved through the localization table on each read; BaseHeroDetail shows
    /// both in a set-skill row.
    /// </summary>
    public string name
    {
        get { return Helper.GetLocalizationValue(name_key); }
    }

    public string desc
    {
        get { return Helper.GetLocalizationValue(desc_key); }
    }
}

//lottery
public class SlotMachine : BaseEntity
{
    public int id;

    public int type; //免费不免费

    public int open_key;//开启方式
    public int open_gold;//开启所需元宝
    public int multiple;
    public int item_1;
    public int item_1_num;
    public int item_2;
    public int item_2_num;
    public int item_3;
    public int item_3_num;
    public int item_4;
    public int item_4_num;
    public int item_5;
    public int item_5_num;
    public int item_6;
    public int item_6_num;
    public int item_7;
    public int item_7_num;
    public int item_8;
    public int item_8_num;
    public int item_9;
    public int item_9_num;
    public int item_10;
    public int item_10_num;

    /// <summary>
    /// The item_N_prob fields run parallel to the item_N and item_N_num pairs above.
    /// </summary>
    public float item_1_prob;
    public float item_2_prob;
    public float item_3_prob;
    public float item_4_prob;
    public float item_5_prob;
    public float item_6_prob;
    public float item_7_prob;
    public float item_8_prob;
    public float item_9_prob;
    public float item_10_prob;

    public SlotMachine() : base() { }
    /// <summary>
    /// Runs InitData after the base constructor, like Mission and Notice.
    /// </summary>
    public SlotMachine(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { InitData(); }
}
//武将星级
public class StarLevel : BaseEntity
{
    public int id;
    public int grade;
    public int level;
    public int require_exp;
    public float five_element_skill_prob;
    public int hire_cost_gold;
    public int inherit_cost_silver;
    public int intensify_cost_silver;
    public int sell_price;
    public int intensify_exp;
    public int intensify_totem_min;
    public int intensify_totem_max;
    public int get_faction_contribution;

    public StarLevel() : base() { }
    public StarLevel(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}

public class TimingGift : BaseEntity
{
    public int id;
    /// <summary>
    /// Begins nine numbered groups of item, type, num and time fields.
    /// </summary>
    public int item_1;
    public int item_1_type;
    public int item_1_num;
    public int item_1_time;
    public int item_2;
    public int item_2_type;
    public int item_2_num;
    public int item_2_time;
    public int item_3;
    public int item_3_type;
    public int item_3_num;
    public int item_3_time;
    public int item_4;
    public int item_4_type;
    public int item_4_num;
    public int item_4_time;
    public int item_5;
    public int item_5_type;
    public int item_5_num;
    public int item_5_time;
    public int item_6;
    public int item_6_type;
    public int item_6_num;
    public int item_6_time;
    public int item_7;
    public int item_7_type;
    public int item_7_num;
    public int item_7_time;
    public int item_8;
    public int item_8_type;
    public int item_8_num;
    public int item_8_time;
    public int item_9;
    public int item_9_type;
    public int item_9_num;
    public int item_9_time;
    public TimingGift() : base() { }
    public TimingGift(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) { }
}
