
/*
 * Holds one VIP level row from an ISFSObject. GetAddBuyMaxNum looks up an item's purchase cap, and
 * GetVipData picks the row that applies to the current user, using trial VIP while it is higher
 * and not expired.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using UnityEngine;

/// <summary>
/// viplevel表结构
/// </summary>
public class VipLevel : BaseEntity
{
	#region 成员变量
	/// <summary>
	/// id
	/// </summary>
	public int id = 0;
	/// <summary>
	/// 等级
	/// </summary>
	public int level = 0;
	/// <summary>
	/// 需要的元宝
	/// </summary>
	public int gold = 0;
	/// <summary>
	/// 最大好友数
	/// </summary>
	public int max_friends_count = 0;
	/// <summary>
	/// Vip礼包
	/// </summary>
	public int vipbag_id = 0;
	public int vipbag_gold = 0;
	/// <summary>
	/// 免费领取
	/// </summary>
	public int free_vipbag_id;
	/// <summary>
	/// 米，面，菜，醋，酒，电池，玫瑰，花圈，鲜花，咸鱼，荔枝，虎符，赤兔，蜀栗，蔡文姬，吕玲绮，小乔，黄月英，貂蝉，神速，致命，灵犀，鹰眼，铁骑，飞将，烟藤，洛水，虓虎，望月，天策，魔星，太乙碎云，傲啸，冰雪，厚土，凌雷，寒炎，7个神将碎片，7个大将碎片
	/// </summary>
	public int special_item_1;
	/// <summary>
	/// Each special item id is paired with the cap under the same number; GetAddBuyMaxNum relies on
	/// that pairing.
	/// </summary>
	public int max_special_item_1_count = 0;
	public int special_item_2;
	public int max_special_item_2_count = 0;
	public int special_item_3;
	public int max_special_item_3_count = 0;
	public int special_item_4;
	public int max_special_item_4_count = 0;
	public int special_item_5;
	public int max_special_item_5_count = 0;
	public int special_item_6;
	public int max_special_item_6_count = 0;
	public int special_item_7;
	public int max_special_item_7_count = 0;
	public int special_item_8;
	public int max_special_item_8_count = 0;
	public int special_item_9;
	public int max_special_item_9_count = 0;
	public int special_item_10;
	public int max_special_item_10_count = 0;

	public int max_fragment_count = 0;
	/// <summary>
	/// 最大免费摇奖次数
	/// </summary>
	public int max_free_scratch_count = 0;
	/// <summary>
	/// 最大免费招募次数
	/// </summary>
	public int max_free_recruit_count = 0;
	/// <summary>
	/// 最大免费领取道具
	/// </summary>
	public int max_free_item_1;
	/// <summary>
	/// Five free item ids, each followed by its count under the same number.
	/// </summary>
	public int max_free_item_1_count = 0;
	public int max_free_item_2;
	public int max_free_item_2_count = 0;
	public int max_free_item_3;
	public int max_free_item_3_count = 0;
	public int max_free_item_4;
	public int max_free_item_4_count = 0;
	public int max_free_item_5;
	public int max_free_item_5_count = 0;

	public int max_free_revive_count = 0;

	/// <summary>
	/// 体验VIP
	/// </summary>
	public int experience_vip_lv = 0;
	/// <summary>
	/// 类型
	/// </summary>
	public int type = 0;
	/// <summary>
	/// 内容语言包索引
	/// </summary>
	public string content_key;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public VipLevel() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public VipLevel(ISFSObject dt) : base (dt) {
	}
	#endregion

	#region 辅助方法
    /// <summary>
    /// 返回物品的最大可购买数量
    /// </summary>
    /// <param name="item_id"></param>
    /// <returns></returns>
	public int GetAddBuyMaxNum(int item_id)
	{
	    // The two arrays list ids and caps in the same order, so index i links special_item_i to
	    // its cap. The first match wins, and an id matching no slot returns 0. Example: an item_id
	    // equal to special_item_3 returns max_special_item_3_count.
	    int[] ids = {special_item_1, special_item_2, special_item_3, 
                    special_item_4, special_item_5, special_item_6, 
                    special_item_7, special_item_8 , special_item_9, special_item_10};
	    int[] values = {max_special_item_1_count, max_special_item_2_count, max_special_item_3_count,
                        max_special_item_4_count, max_special_item_5_count, max_special_item_6_count,
                        max_special_item_7_count, max_special_item_8_count, max_special_item_9_count,
                        max_special_item_10_count};
	    for (int i = 0; i < ids.Length; i++)
	    {
	        if (item_id == ids[i])
	            return values[i];
	    }
	    return 0;
	}

	/// <summary>
	/// 获取用户所处的vip数据(考虑到体验VIP情况)
	/// </summary>
	/// <returns></returns>
	public static VipLevel GetVipData {
		get { 
			VipLevel vipData = new VipLevel();
			int curVipLv = 0;
			UserInfo userInfo = GlobalData.userInfo;

			Debug.Log("userinfo.vip_lv:"+userInfo.vip_lv);

			// Trial VIP applies only if its level is strictly above vip_lv and its time is still
			// later than the current time; equal levels use the real level.
			if(userInfo.experience_vip_lv > userInfo.vip_lv && userInfo.experience_vip_time > Helper.GetCurrentTime()){
				curVipLv = userInfo.experience_vip_lv;
				// Keys join level and a suffix: example trial level 5 reads "5_0", while the real
				// level 2 below reads "2_1".
				vipData = (VipLevel)GlobalData.viplevelList[curVipLv+"_0"];
			}else{
				curVipLv = userInfo.vip_lv;
				vipData = (VipLevel)GlobalData.viplevelList[curVipLv+"_1"];
			}
			return vipData;
		}
	}

	#endregion
}
