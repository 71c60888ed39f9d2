using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Table record with twelve reward slots. Each slot is an item id, item type, float probability and
/// count, numbered 1 to 12.
/// </summary>
public class Birth : BaseEntity
{
	public int id;// 0 主键
	/// <summary>
	/// Slot fields repeat in the order id, type, probability, count, and the column numbers in the
	/// comments follow that order.
	/// </summary>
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
	public int item_id_5;// 17 产出物品id5
	public int item_type_5;// 18 产出物品类型5
	public float item_prob_5;// 19 产出物品概率5
	public int item_num_5;// 20 产出物品数量5
	public int item_id_6;// 21 产出物品id6
	public int item_type_6;// 22 产出物品类型6
	public float item_prob_6;// 23 产出物品概率6
	public int item_num_6;// 24 产出物品数量6
	public int item_id_7;// 25 产出物品id7
	public int item_type_7;// 26 产出物品类型7
	public float item_prob_7;// 27 产出物品概率7
	public int item_num_7;// 28 产出物品数量7
	public int item_id_8;// 29 产出物品id8
	public int item_type_8;// 30 产出物品类型8
	public float item_prob_8;// 31 产出物品概率8
	public int item_num_8;// 32 产出物品数量8
	public int item_id_9;// 33 产出物品id9
	public int item_type_9;// 34 产出物品类型9
	public float item_prob_9;// 35 产出物品概率9
	public int item_num_9;// 36 产出物品数量9
	public int item_id_10;// 37 产出物品id10
	public int item_type_10;// 38 产出物品类型10
	public float item_prob_10;// 39 产出物品概率10
	public int item_num_10;// 40 产出物品数量10
	public int item_id_11;// 41 产出物品id11
	public int item_type_11;// 42 产出物品类型11
	public float item_prob_11;// 43 产出物品概率11
	public int item_num_11;// 44 产出物品数量11
	public int item_id_12;// 45 产出物品id12
	public int item_type_12;// 46 产出物品类型12
	public float item_prob_12;// 47 产出物品概率12
	public int item_num_12;// 48 产出物品数量12
	/// <summary>
	/// After the twelve slots come two pairs of an int count and a float probability, then the
	/// costs and counts.
	/// </summary>
	public int birth_count_1;// 49 必出产出物品次数1
	public float birth_prob_1;// 50 额外产出概率1
	public int birth_count_2;// 51 必出产出物品次数2
	public float birth_prob_2;// 52 额外产出概率2
	public int plus_time;// 53 延时时间
	public int birth_times_1;// 54 物品数量1
	public int birth_times_2;// 55 物品数量2
	public int reset_gold;// 56 重置消耗符石
	public int gold;// 57 开箱消耗

    public Birth() : base()
    {
    }
    public Birth(ISFSObject dt)
        : base(dt)
    {
    }
}
