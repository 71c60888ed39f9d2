
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
/// <summary>
/// 用户pve关卡
/// </summary>
public class UserPve : BaseEntity
{

	#region 成员变量
	/// <summary>
	/// ID
	/// </summary>
	public int id;
	/// <summary>
	/// 用户ID
	/// </summary>
	public int user_id;
	/// <summary>
	/// pve1级关卡ID
	/// </summary>
	public int pve_principal_id;
	/// <summary>
	/// pve2级关卡ID
	/// </summary>
	public int pve_section_id;
	/// <summary>
	/// pve3级关卡ID
	/// </summary>
	public int pve_item_id;
	/// <summary>
	/// 攻击日期
	/// </summary>
	public int attack_date;
	/// <summary>
	/// 攻击还剩次数
	/// </summary>
	public int remain_attack_count;
	/// <summary>
	/// 通关状态
	/// </summary>
	public int state;
	/// <summary>
	/// 已转盘次数
	/// </summary>
	public int turnplate_times = 0;
	// 扩展关联属性
	public Pve pve;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public UserPve() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public UserPve(ISFSObject dt) : base(dt) {
		// Called after the base constructor so that any derived setup sees the loaded fields.
		InitData();
	}
	#endregion
    #region 初始化数据
    /// <summary>
    /// Only calls the base method; the pve reference is never assigned here, so it stays null
    /// unless set elsewhere.
    /// </summary>
    public override void InitData()
    {
        // Kept so that subclasses and overrides still reach the base initialization.
        base.InitData();
    }
    #endregion
}
