/// <summary>
/// Reward summary after a battle. It is plain properties with no server constructor.
/// </summary>
public class BattleEndData
{

    /// <summary>
    /// 奖励的经验
    /// </summary>
    public int reward_exp { get; set; }
    /// <summary>
    /// 奖励的银两
    /// </summary>
    public int reward_silver { get; set; }
    /// <summary>
    /// 奖励功勋
    /// </summary>
    public int reward_exploits { get; set; }
    /// <summary>
    /// 免费次数消耗的元宝
    /// </summary>
    public int free_count_cost_gold { get; set; }

    /// <summary>
    /// 奖励的银子
    /// </summary>
    public int plunder_silver { get; set; }

    /// <summary>
    /// 这个是活动的奖励银两
    /// </summary>
    public int activity_silver { get; set; }

    /// <summary>
    /// 是否升级  0 是没升级 1 是升级
    /// </summary>
    public int rank_up { get; set; }

    /// <summary>
    /// 新的官职名称
    /// </summary>
    public int new_rank { get; set; }

    /// <summary>
    /// 升级的一个碎片
    /// </summary>
    public int frag_id { get; set; }

    /// <summary>
    /// 奖励星星 -- 完美主上奖励那个逻辑
    /// </summary>
    public int reward_star { get; set; }
}
