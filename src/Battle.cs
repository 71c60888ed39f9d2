/*
 * Holds one battle row of integer fields. Both constructors only delegate to BaseEntity.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class Battle : BaseEntity
{
	public int id;// 0 主键
	public int attack_top;// 1 物理攻击上限
	public int exploits;// 2 战功
	public int item_id;// 3 物品id
	public int plunder_top;// 4 掠夺银币上限
	public int charity;// 5 慈善

    public Battle() : base()
    {
    }
    public Battle(ISFSObject dt)
        : base(dt)
    {
    }
}
