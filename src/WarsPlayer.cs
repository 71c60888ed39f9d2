
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 军团战玩家表
/// </summary>
public class WarsPlayer : BaseEntity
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
	/// 用户名
	/// </summary>
	public string user_name;
	/// <summary>
	/// 阵营信息
	/// </summary>
	public string msg;
	/// <summary>
	/// 军团职位信息
	/// </summary>
	public string faction_position;
	/// <summary>
	/// 等级
	/// </summary>
	public int level = 0;
	/// <summary>
	/// 过关用了次数
	/// </summary>
	public int atk_count = 0;
	/// <summary>
	/// 真实过关用了次数
	/// </summary>
	public int atk_times = 0;
	/// <summary>
	/// 阵营类型 1:攻方  2:守方
	/// </summary>
	public int type = 0;
	/// <summary>
	/// 防神掠夺损失
	/// </summary>
	public int def_lose = 0;
	/// <summary>
	/// 前3个离开的人，此值为0
	/// </summary>
	public int is_leave = 0;
	/// <summary>
	/// win_count defaults to 0 for players with no recorded wins.
	/// </summary>
	public int win_count = 0;

	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	public WarsPlayer() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public WarsPlayer(ISFSObject dt) : base(dt) { }
	#endregion
}
