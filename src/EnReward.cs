using Sfs2X.Entities.Data;
/// <summary>
/// 战报奖励实体
/// </summary>
public class EnReward : BaseEntity
{
    /// <summary>
    /// 银两 或经验 
    /// </summary>
    public int bonus;
    /// <summary>
    /// 0是银两 1是经验
    /// </summary>
    public int type;
    public EnReward(ISFSObject dt) : base(dt) { InitData(); }
    public EnReward() { }

    public override void InitData()
    {
        // Adds nothing beyond the base fields bonus and type.
        base.InitData();

    }
}
