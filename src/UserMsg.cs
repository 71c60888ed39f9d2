
/*
 * Holds one user notification row built from an ISFSObject through the base constructor, with
 * numbered groups of heroes, text parameters, reward items and cottages.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 用户提示信息
/// </summary>
public class UserMsg : BaseEntity
{
	#region 成员变量
	/// <summary>
	/// ID
	/// </summary>
	public int id = 0;
	/// <summary>
	/// 用户ID
	/// </summary>
	public int user_id = 0;
	/// <summary>
	/// 类型
	/// </summary>
	public int type = 0;

	/// <summary>
	/// 信息KEY
	/// </summary>
	public string msg_key = string.Empty;

    /// <summary>
    /// Four hero slots stored as ints; this class gives them no meaning.
    /// </summary>
    public int hero_1 = 0;
    public int hero_2 = 0;
    public int hero_3 = 0;
    public int hero_4 = 0;
	/// <summary>
	/// 参数1
	/// </summary>
	public string parm_1 = string.Empty;
	/// <summary>
	/// 参数2
	/// </summary>
	public string parm_2 = string.Empty;
	/// <summary>
	/// 参数3
	/// </summary>
	public string parm_3 = string.Empty;
	/// <summary>
	/// Reward amounts attached to the message, each 0 by default.
	/// </summary>
	public int gold_num = 0;
	public int silver_num = 0;
	public int exploits_num = 0;
	public int hero_num = 0;
	/// <summary>
	/// 宝箱
	/// </summary>
	public int box_num = 0;
	/// <summary>
	/// Kept as a string here, with string.Empty as the default.
	/// </summary>
	public string insert_time = string.Empty;
	public string opp_user_name = string.Empty;
	public int opp_user_attack_top = 0;
	public int opp_user_level = 0;
	public int opp_user_attack = 0;
	public int battle_result = 0;
	public int is_put_bag = 0;
	public string frag_name = string.Empty;
	public int frag_num = 0;
	public int cottage_1 = 0;
	public int cottage_2 = 0;
	public int cottage_3 = 0;
	public int cottage_4 = 0;
	public int cottage_5 = 0;
	public int is_captured = 0;
	/// <summary>
	/// Five item slots, each an id, type and count triple under the same suffix number.
	/// </summary>
	public int item_id_1 = 0;
	public int item_type_1 = 0;
	public int item_num_1 = 0;
	public int item_id_2 = 0;
	public int item_type_2 = 0;
	public int item_num_2 = 0;
	public int item_id_3 = 0;
	public int item_type_3 = 0;
	public int item_num_3 = 0;
	public int item_id_4 = 0;
	public int item_type_4 = 0;
	public int item_num_4 = 0;
	public int item_id_5 = 0;
	public int item_type_5 = 0;
	public int item_num_5 = 0;
	public int is_do = 0;
    public int show_time = 0;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public UserMsg() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public UserMsg(ISFSObject dt) : base(dt) {
		// InitData runs after the base constructor has filled the fields from dt.
		InitData();
	}
	#endregion

}
