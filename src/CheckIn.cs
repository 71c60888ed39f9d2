using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Four reward slots in the same id, type, probability and count layout as Birth.
/// </summary>
public class CheckIn : BaseEntity
{
	public int id;// 0 主键
	public int item_id_1;// 1 产出物品id1
	public int item_type_1;// 2 产出物品类型1
	public float item_prob_1;// 3 产出物品概率1
	public int item_num_1;// 4 产出物品数量1
	public int item_id_2;// 5 产出物品id2
	public int item_type_2;// 6 产出物品类型2
	public float item_prob_2;// 7 产出物品概率2
	public int item_num_2;// 8 产出物品数量2
	public int item_id_3;// 9 产出物品id3
	public int item_type_3;// 10 产出物品类型3
	public float item_prob_3;// 11 产出物品概率3
	public int item_num_3;// 12 产出物品数量3
	public int item_id_4;// 13 产出物品id4
	public int item_type_4;// 14 产出物品类型4
	public float item_prob_4;// 15 产出物品概率4
	public int item_num_4;// 16 产出物品数量4

    public CheckIn() : base()
    {
    }

    public CheckIn(ISFSObject dt)
        : base(dt)
    {
    }
}
