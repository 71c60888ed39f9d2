using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 玩家pvp数据
/// </summary>
public class UserPvp : BaseEntity
{
	#region 成员变量
	/// <summary>
	/// id
	/// </summary>
	public int id;
	/// <summary>
	/// pvp_id
	/// </summary>
	public int pvp_id;
	/// <summary>
	/// user_id
	/// </summary>
	public int user_id;
	/// <summary>
	/// user_id_1
	/// </summary>
	public int user_id_1 = 0;
	/// <summary>
	/// 是否已攻击
	/// </summary>
	public int is_attack = 0;
	/// <summary>
	/// 攻击次数
	/// </summary>
	public int attack_count;
	/// <summary>
	/// 竞技状态 1:已领取，2:未领取，3:已抢领
	/// </summary>
	public int status;
	// 扩展属性
	public Pvp pvp;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public UserPvp() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public UserPvp(ISFSObject dt) : base(dt) {
		// Resolves the pvp reference right after the fields are loaded.
		InitData();
	}
	#endregion
    #region 初始化数据
    public override void InitData()
    {
        base.InitData();
		// The lookup is keyed by pvp_id as a string; an unknown id leaves pvp null or throws,
		// depending on the collection type.
		pvp = (Pvp)GlobalData.PvpList[pvp_id.ToString()];
    }
    #endregion
}
