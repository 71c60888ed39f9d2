
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 用户图鉴
/// </summary>
public class UserTujian : BaseEntity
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
	/// 武将ID
	/// </summary>
	public int hero_id = 0;
	/// <summary>
	/// 装备ID
	/// </summary>
	public int equip_id = 0;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public UserTujian() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public UserTujian(ISFSObject dt) : base(dt) {
	}
	#endregion
}
