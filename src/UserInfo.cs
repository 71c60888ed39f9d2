using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// user数据
/// </summary>
public class UserInfo : BaseEntity {
    
	#region 成员变量
	/// <summary>
	/// id
	/// </summary>
	public int id = 0;
	/// <summary>
	/// Index of the lineup currently in use; GetAPandDP passes the same kind of value to
	/// Helper.GetUserHeroListByLineup, but reads it from GlobalData.userInfo, not from this
	/// instance.
	/// </summary>
	public int cur_line_up = 1;
	/// <summary>
	/// 玩家uid
	/// </summary>
	public string player_uid;
	/// <summary>
	/// 玩家昵称
	/// </summary>
	public string user_name;
	/// <summary>
	/// 最后在线时间
	/// </summary>
	public int last_online_time = 0;
	/// <summary>
	/// 徽章
	/// </summary>
	public int badge = 0;
	/// <summary>
	/// 账号类型
	/// </summary>
	public int type = 0;
	/// <summary>
	/// 渠道id
	/// </summary>
	public int channel_id = 0;
	/// <summary>
	/// 语言
	/// </summary>
	public string language;
	/// <summary>
	/// 设备token
	/// </summary>
	public string device_token;
	/// <summary>
	/// 是否完成教程
	/// </summary>
	public int complete_tutorial = 0;
	/// <summary>
	/// 完成教程步骤
	/// </summary>
	public int complete_step = 0;
	/// <summary>
	/// 银两数
	/// </summary>
	public int silver_count = 0;
	/// <summary>
	/// 元宝数
	/// </summary>
	public int gold_count = 0;
	/// <summary>
	/// 粮草数
	/// </summary>
	public int wheat_count = 0;
	/// <summary>
	/// 士气值
	/// </summary>
	public int shiqi_count = 0;
	/// <summary>
	/// pvp攻击次数(金)
	/// </summary>
	public int pvp_attack_time_1 = 0;
	/// <summary>
	/// pvp攻击次数(银)
	/// </summary>
	public int pvp_attack_time_2 = 0;
	/// <summary>
	/// pvp攻击次数(铜)
	/// </summary>
	public int pvp_attack_time_3 = 0;
	/// <summary>
	/// 等级
	/// </summary>
	public int level = 0;
	/// <summary>
	/// pve_principal最大ID
	/// </summary>
	public int max_pve_principal_id = 0;
	/// <summary>
	/// pve_section最大ID
	/// </summary>
	public int max_pve_section_id = 0;
	/// <summary>
	/// pve_item最大ID
	/// </summary>
	public int max_pve_item_id = 0;
	/// <summary>
	/// vip等级
	/// </summary>
	public int vip_lv = 0;
	/// <summary>
	/// 经验值
	/// </summary>
	public int exp;
	/// <summary>
	/// 军功
	/// </summary>
	public int exploits = 0;
	/// <summary>
	/// 慈善分
	/// </summary>
	public int charity = 0;
	/// <summary>
	/// 最高竞技排名（军功）
	/// </summary>
	public int attack_top = 0;
	/// <summary>
	/// 最高掠夺排名
	/// </summary>
	public int plunder_top = 0;
	/// <summary>
	/// 掠夺值
	/// </summary>
	public int plunder_silver = 0;
	/// <summary>
	/// 购买时间
	/// </summary>
	public int last_buytime = 0;
	/// <summary>
	/// 守城武将
	/// </summary>
	public int sz_1_1 = 0;
	/// <summary>
	/// sz_N_M fields continue the defending-hero slots above: five groups of four, twenty slots in
	/// all, each holding an int that starts at 0.
	/// </summary>
	public int sz_1_2 = 0;
	public int sz_1_3 = 0;
	public int sz_1_4 = 0;
	public int sz_2_1 = 0;
	public int sz_2_2 = 0;
	public int sz_2_3 = 0;
	public int sz_2_4 = 0;
	public int sz_3_1 = 0;
	public int sz_3_2 = 0;
	public int sz_3_3 = 0;
	public int sz_3_4 = 0;
	public int sz_4_1 = 0;
	public int sz_4_2 = 0;
	public int sz_4_3 = 0;
	public int sz_4_4 = 0;
	public int sz_5_1 = 0;
	public int sz_5_2 = 0;
	public int sz_5_3 = 0;
	public int sz_5_4 = 0;
	/// <summary>
	/// 攻击总次数
	/// </summary>
	public int attack_count = 0;
	/// <summary>
	/// 攻击胜利次数
	/// </summary>
	public int attack_win_count = 0;
	/// <summary>
	/// 防守总次数
	/// </summary>
	public int defense_count = 0;
	/// <summary>
	/// 防守胜利次数
	/// </summary>
	public int defense_win_count = 0;
	/// <summary>
	/// 上次增加士气时间
	/// </summary>
	public int last_plus_time = 0;
	/// <summary>
	/// 状态
	/// </summary>
	public int state = 0;
	/// <summary>
	/// 上次收获粮食的时间
	/// </summary>
	public int last_count_wheat = 0;
	/// <summary>
	/// 上次收获士气的时间
	/// </summary>
	public int last_count_shiqi = 0;
	/// <summary>
	/// 攻城掠地打野进行的关卡
	/// </summary>
	public int siegecraft_lite_count = 0;
	/// <summary>
	/// 收集守城资源次数
	/// </summary>
	public int collect_sz_res_count = 0;
	/// <summary>
	/// 掠夺好友免战次数
	/// </summary>
	public int steal_friend_res_count = 0;
	/// <summary>
	/// 斩杀主将次数
	/// </summary>
	public int d_hire_count = 0;
	/// <summary>
	/// 活跃度
	/// </summary>
	public int liveness_count = 0;
	/// <summary>
	/// VIP每日充值总计
	/// </summary>
	public int expendamount = 0;
	/// <summary>
	/// VIP礼包购买次数
	/// </summary>
	public int vipbag_0_is_get = 0;
	/// <summary>
	/// vipbag_N_is_get continues the per-tier purchase counter, one field for each VIP bag 0 to 9.
	/// </summary>
	public int vipbag_1_is_get = 0;
	public int vipbag_2_is_get = 0;
	public int vipbag_3_is_get = 0;
	public int vipbag_4_is_get = 0;
	public int vipbag_5_is_get = 0;
	public int vipbag_6_is_get = 0;
	public int vipbag_7_is_get = 0;
	public int vipbag_8_is_get = 0;
	public int vipbag_9_is_get = 0;
	/// <summary>
	/// 米，面，菜，醋，酒，电池，玫瑰，花圈，鲜花，咸鱼，荔枝，虎符，赤兔，蜀栗，蔡文姬，吕玲绮，小乔，黄月英，貂蝉，神速，致命，灵犀，鹰眼，铁骑，飞将，烟藤，洛水，虓虎，望月，天策，魔星，太乙碎云，傲啸，冰雪，厚土，凌雷，寒炎，7个神将碎片，7个大将碎片
	/// </summary>
	public int special_item_1_count = 0;
	/// <summary>
	/// special_item_N_count continues the owned counts for special items 1 to 10, paired by number
	/// with special_item_N in VipLevel.
	/// </summary>
	public int special_item_2_count = 0;
	public int special_item_3_count = 0;
	public int special_item_4_count = 0;
	public int special_item_5_count = 0;
	public int special_item_6_count = 0;
	public int special_item_7_count = 0;
	public int special_item_8_count = 0;
	public int special_item_9_count = 0;
	public int special_item_10_count = 0;
	/// <summary>
	/// 免费抽奖
	/// </summary>
	public int free_vipbag_0_is_get = 0;
	/// <summary>
	/// free_vipbag_N_is_get continues the free-draw flags, one for each tier 0 to 9.
	/// </summary>
	public int free_vipbag_1_is_get = 0;
	public int free_vipbag_2_is_get = 0;
	public int free_vipbag_3_is_get = 0;
	public int free_vipbag_4_is_get = 0;
	public int free_vipbag_5_is_get = 0;
	public int free_vipbag_6_is_get = 0;
	public int free_vipbag_7_is_get = 0;
	public int free_vipbag_8_is_get = 0;
	public int free_vipbag_9_is_get = 0;
	/// <summary>
	/// 是否领取免费碎片
	/// </summary>
	public int free_fragment_is_get = 0;
	/// <summary>
	/// 免费摇奖次数
	/// </summary>
	public int free_slotmachine_count = 0;
	/// <summary>
	/// 免费招募所需次数
	/// </summary>
	public int free_recruit_is_get = 0;
	/// <summary>
	/// 免费领取特殊道具
	/// </summary>
	public int free_special_bag_is_get = 0;
	/// <summary>
	/// 免费复活次数
	/// </summary>
	public int free_revive_count = 0;

	//体验VIP相关
	/// <summary>
	/// 体验VIP
	/// </summary>
	public int experience_vip_lv = 0;
	/// <summary>
	/// 体验VIP时间
	/// </summary>
	public int experience_vip_time = 0;
	/// <summary>
	/// 总充值数目
	/// </summary>
	public int recharge_num = 0;
	/// <summary>
	/// 充值总元宝数
	/// </summary>
	public int recharge_gold_num = 0;
	/// <summary>
	/// 是否完成第一次充值
	/// </summary>
	public int is_first_recharge = 0;
	/// <summary>
	/// 是否完成第一次pvp
	/// </summary>
	public int is_first_go_pvp = 0;
	/// <summary>
	/// 上次签到时间
	/// </summary>
	public int last_sign_in_time = 0;
	/// <summary>
	/// 上次签到领取奖励
	/// </summary>
	public int last_get_sigin_in_gift_id = 0;
	/// <summary>
	/// 是否有新的留言
	/// </summary>
	public int has_new_msg = 0;
	/// <summary>
	/// 是否有新的回复
	/// </summary>
	public int has_new_msg_2 = 0;
	/// <summary>
	/// 是否有新的pvp略过
	/// </summary>
	public int has_new_msg_3 = 0;
	/// <summary>
	/// 上次斗酒的时间
	/// </summary>
	public int last_doujiu_time = 0;
	/// <summary>
	/// 已锁入银两
	/// </summary>
	public int lock_silver = 0;
	/// <summary>
	/// 军团id
	/// </summary>
	public int faction_id = 0;
	/// <summary>
	/// 职位
	/// </summary>
	public int faction_position = 0;
	/// <summary>
	/// 军团个人仓库银两
	/// </summary>
	public int faction_store_silver = 0;
	/// <summary>
	/// 贡献值
	/// </summary>
	public int faction_contribution = 0;
	/// <summary>
	/// 是否是前8名攻击者
	/// </summary>
	public int is_faction_fighter_atk = 0;
	/// <summary>
	/// 是否是前8名防守者
	/// </summary>
	public int is_faction_fighter_def = 0;
	/// <summary>
	/// 昨日有效贡献
	/// </summary>
	public int yesterday_8_faction_store_silver = 0;
	/// <summary>
	/// 上次离开军团的时间
	/// </summary>
	public int last_leave_faction_time = 0;
	/// <summary>
	/// 远征陈留攻击次数
	/// </summary>
	public int ycls_attack_count = 0;
	/// <summary>
	/// 远征陈留最近攻击开始时间
	/// </summary>
	public int ycls_attack_time = 0;
	/// <summary>
	/// 进度0排名号
	/// </summary>
	public int ycls_rank_id_0 = 0;
	/// <summary>
	/// 进度1排名号
	/// </summary>
	public int ycls_rank_id_1 = 0;
	/// <summary>
	/// 进度2排名号
	/// </summary>
	public int ycls_rank_id_2 = 0;
	/// <summary>
	/// 总星数
	/// </summary>
	public int ycls_sum_star = 0;
	/// <summary>
	/// 是否有新的入党申请
	/// </summary>
	public int has_new_apply = 0;

	/// <summary>
	/// 大将攻城令
	/// </summary>
	public int ap = 0;

	/// <summary>
	/// 大将守城令
	/// </summary>
	public int dp = 0;
	/// <summary>
	/// 使用大将令次数
	/// </summary>
	public int use_herojinnag_count = 0;
	/// <summary>
	/// 招财神定时礼包是否领取
	/// </summary>
	public int timinggift_is_get;
    #endregion

    /// <summary>
    /// Plain string field kept on the model; nothing in this class reads it.
    /// </summary>
    public string db_prefix = "prisalio_";

    #region 初始化
    /// <summary>
    /// 构造函数---初始化
    /// </summary>
    public UserInfo() { }

    /// <summary>
    /// * 构造函数---初始化
    /// </summary>
    /// <param name="dt"></param>
    public UserInfo(ISFSObject dt) : base(dt) { }

    #endregion

    /// <summary>
    /// Sums attack and defense over every hero in the current lineup and returns them as { ap, dp
    /// }, index 0 then index 1. For example, two heroes with 100/50 and 80/40 give { 180, 90 }.
    /// </summary>
    public int[] GetAPandDP {
        get {
            // Reads the global user record rather than this instance, so on a copy that is not
            // GlobalData.userInfo the totals follow the global lineup.
            List<UserHero> curHeroList = Helper.GetUserHeroListByLineup(GlobalData.userInfo.cur_line_up);
            int ap = 0;
            int dp = 0;
            // An empty lineup skips the loop and yields { 0, 0 }.
            foreach (UserHero water in curHeroList)
            {
                // The temporaries are reset for each hero so that a value from one hero cannot
                // carry into the next before the helper writes to it.
                int temp_ap = 0, temp_dp = 0;
                // The final argument 2 is passed through unchanged to the helper; what it selects
                // is decided there.
                Helper.GetUserHeroProperties(ref temp_ap, ref temp_dp, water, Skill_System_SetStatus.Battle_Power);
                ap += temp_ap;
                dp += temp_dp;
            }
            return new int[] { ap, dp };
        }
    }

}
