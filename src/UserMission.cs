using Sfs2X.Entities.Data;
using Sfs2X.Entities;


/// <summary>
/// 用户任务
/// </summary>
public class UserMission : BaseEntity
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
	/// 任务ID
	/// </summary>
	public int mission_id;
	/// <summary>
	/// 状态
	/// </summary>
	public int is_get;
	/// <summary>
	/// 类型
	/// </summary>
	public int type;
	/// <summary>
	/// Second type field, copied together with type in CopyFrom.
	/// </summary>
	public int type_1;
	/// <summary>
	/// 品质
	/// </summary>
	public int level;
	/// <summary>
	/// 是否完成
	/// </summary>
	public int is_finish;
	/// <summary>
	/// finish_count and total_count are the progress pair shown for a mission; CopyFrom copies
	/// both.
	/// </summary>
	public int finish_count;
	public int total_count;
	/// <summary>
	/// insert_time is not copied by CopyFrom, so the target keeps its own value.
	/// </summary>
	public int insert_time;

	// 扩展关联属性
	public Mission mission;
	#endregion
	#region 初始化
	/// <summary>
	/// 构造函数---初始
	/// </summary>
	public UserMission() { }

	/// <summary>
	/// 构造函数---初始化
	/// </summary>
	/// <param name="dt"></param>
	public UserMission(ISFSObject dt) : base(dt) {
		// InitData must run after the base constructor has filled mission_id, because the lookup
		// below uses it.
		InitData();
	}
	#endregion
    #region 初始化数据
    public override void InitData()
    {
        base.InitData();
		// The key is mission_id as a string; an id missing from GlobalData.missionList leaves
		// mission null or throws, depending on the collection type.
		mission = (Mission)GlobalData.missionList[mission_id.ToString()];
    }
    #endregion
    #region 辅助方法
    /// <summary>
    /// 从其他实例复制属性值
    /// </summary>
    /// <param name="um"></param>
    public void CopyFrom(UserMission um)
	{
	    // Field-by-field copy; mission is shared by reference, not cloned, and insert_time is left
	    // out.
	    id = um.id;
	    user_id = um.user_id;
	    mission_id = um.mission_id;
	    is_get = um.is_get;
	    type = um.type;
	    type_1 = um.type_1;
	    level = um.level;
	    is_finish = um.is_finish;
	    finish_count = um.finish_count;
	    total_count = um.total_count;
	    mission = um.mission;
    }
    #endregion
}
