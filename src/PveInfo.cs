using Sfs2X.Entities.Data;

/// <summary>
/// 关卡全部信息
/// </summary>
public class PveInfo : BaseEntity
{
    public int id;
    /// <summary>
    /// 挑战者uid
    /// </summary>
    public int user_id;
    /// <summary>
    /// 目标uid
    /// </summary>
    public int enemy_uid;
    /// <summary>
    /// 人物名称
    /// </summary>
    public string user_name;
    /// <summary>
    /// 挑战时间
    /// </summary>
    public int attack_time;
    /// <summary>
    /// 挑战次数
    /// </summary>
    public int attack_count;
    /// <summary>
    /// 战斗结果是否 0输 1胜 2完美
    /// </summary>
    public int is_victory;
    /// <summary>
    /// 是否电脑
    /// </summary>
    public int is_dummy;

    /// <summary>
    /// 侵略战斗掉落需要的 类型
    /// </summary>
    public int type;

    /// <summary>
    /// 侵略掠夺明细的总名次
    /// </summary>
    public int plunder_top;
    /// <summary>
    /// 侵略攻击明细的总名次
    /// </summary>
    public int attack_top;

    /// <summary>
    /// 掠夺的银两
    /// </summary>
    public int silver_count;
    /// <summary>
    /// 强夺的银两
    /// </summary>
    public int plunder_silver;
    /// <summary>
    /// 人物等级
    /// </summary>
    public int level;
    /// <summary>
    /// Does not call InitData, unlike HeroData and EnBattleReward.
    /// </summary>
    public PveInfo(ISFSObject dt) : base(dt) {; }
    public PveInfo() { }
}
