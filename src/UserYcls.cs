/*
 * Holds one user's siege progress, as attack and defense ids with their maximums, divisions, stars
 * and privilege values, filled from an ISFSObject by the base constructor.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

using UnityEngine;

/// <summary>
/// 攻城掠地
/// </summary>
public class UserYcls : BaseEntity
{
	#region 成员变量
    public int user_id;
    public int ycls_attack_id;
    public int ycls_attack_max_id;
    public int ycls_type;
    public int ycls_attack_division;
    public int ycls_defense_id;
    public int ycls_defense_max_id;
    public int ycls_defense_division;
    public int ycls_star;
    /// <summary>
    /// Eight float privilege values indexed 0 to 7, while the current privileges below are three
    /// ints indexed 0 to 2.
    /// </summary>
    public float ycls_privilege_0;
    public float ycls_privilege_1;
    public float ycls_privilege_2;
    public float ycls_privilege_3;
    public float ycls_privilege_4;
    public float ycls_privilege_5;
    public float ycls_privilege_6;
    public float ycls_privilege_7;
    public int ycls_current_privilege_0;
    public int ycls_current_privilege_1;
    public int ycls_current_privilege_2;
    public int battle_num;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public UserYcls() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public UserYcls(ISFSObject dt) : base(dt) {
	}
	#endregion
}
