/*
 * Holds one equipment star-level row with required experience, strengthen cost, sell price and
 * strengthen experience. Both constructors delegate to BaseEntity.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class EquipStarLevel : BaseEntity
{
	public int id;// 0 id
	public int star_level;// 1 武器星级
	public int level;// 2 武器等级
	public int require_exp;// 3 玩家经验
    public int intensify_cost_silver;// 4 强化消耗银币
    public int sell_price;// 5 回收价格
    public int intensify_exp;// 6 强化经验
    public EquipStarLevel()
        : base()
    {
    }
    public EquipStarLevel(ISFSObject dt)
        : base(dt)
    {
    }
}
