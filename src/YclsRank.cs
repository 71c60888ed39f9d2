using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 攻城掠地子表
/// </summary>
public class YclsRank : BaseEntity
{
	#region 成员变量
    /// <summary>
    /// One row of the expedition ranking list; the fields mirror the ycls_rank_id_N and
    /// ycls_sum_star fields on UserInfo.
    /// </summary>
    public string user_name;
    public int ycls_sum_star = 0;
    public int ycls_rank_id_0;
    public int ycls_rank_id_1;
    public int ycls_rank_id_2;
    public int ycls_rank;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public YclsRank() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public YclsRank(ISFSObject dt) : base(dt) { }
	#endregion
}
