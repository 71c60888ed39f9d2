using Sfs2X.Entities.Data;
using UnityEngine;


/// <summary>
/// 排名实体
/// </summary>
public class PvpReward : BaseEntity
{
    public int id;
    /// <summary>
    /// 最高排名
    /// </summary>
    public int ranking_top;
    /// <summary>
    /// 最低排名
    /// </summary>
    public int ranking_bottom;
    /// <summary>
    /// 奖励类型 1银两 2功勋 3 导具 4武将 5装备
    /// </summary>
    public int type;
    /// <summary>
    /// 奖励值
    /// </summary>
    public int reward_value;
    /// <summary>
    /// 奖励的string key
    /// </summary>
    public string reward_str_key;

    /// <summary>
    /// Fields are filled only from the server object, and there is no extra lookup step.
    /// </summary>
    public PvpReward(ISFSObject dt) : base(dt) { }
    public PvpReward() { }

    /// <summary>
    /// 获得本地化字符值
    /// </summary>
    public string reward_str { get { return Helper.GetLocalizationValue(reward_str_key); } }
}
