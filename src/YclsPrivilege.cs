using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 攻城掠地特权表
/// </summary>
public class YclsPrivilege : BaseEntity
{
	#region 成员变量
	/// <summary>
	/// ID
	/// </summary>
	public int id = 0;
	/// <summary>
	/// 类型
	/// </summary>
	public int type = 0;
	/// <summary>
	/// 效果类型
	/// </summary>
	public int effect_type = 0;
	/// <summary>
	/// 效果值
	/// </summary>
	public float effect = 0f;
	/// <summary>
	/// Number of stars spent to buy this privilege.
	/// </summary>
	public int expend_star = 0;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public YclsPrivilege() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public YclsPrivilege(ISFSObject dt) : base(dt) { }
	#endregion
}
