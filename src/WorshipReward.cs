
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 朝拜
/// </summary>
public class WorshipReward : BaseEntity
{
	/// <summary>
	/// Static, so the value is shared by every instance and survives reloading the rows.
	/// </summary>
	public static int new_time = 0;
	#region 成员变量
	/// <summary>
	/// ID
	/// </summary>
	public int id;
	/// <summary>
	/// 排名上限
	/// </summary>
	public int ranking_top;
	/// <summary>
	/// 排名下限
	/// </summary>
	public int ranking_bottom;
	/// <summary>
	/// 元宝数量
	/// </summary>
	public int gold;
	/// <summary>
	/// 银两数量
	/// </summary>
	public int silver;
	/// <summary>
	/// 道具ID
	/// </summary>
	public int item_id;
	/// <summary>
	/// 道具类型
	/// </summary>
	public int item_type;
	/// <summary>
	/// 道具数量
	/// </summary>
	public int item_num;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public WorshipReward() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public WorshipReward(ISFSObject dt) : base(dt) { }
	#endregion
}
