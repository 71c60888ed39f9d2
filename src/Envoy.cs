using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Twenty hero slots. Each slot pairs hero_N with its level hero_N_lv, for N from 1 to 20.
/// </summary>
public class Envoy : BaseEntity
{
	public int id;// 0 主键
	public string envoy_name;// 1 名称
	public int envoy_type;// 2 状态
	public int envoy_lv;// 3 等级
	public int silver_top;// 4 掠夺银币上限
	public int silver_bottom;// 5 掠夺银币下限
	public float silver_prob;// 6 胜利掠夺银币概率
	public float silver_prob_npc;// 7 NPC掠夺银币概率
	public float silver_prob_player;// 8 人物掠夺银币概率
	public int free_attack_count;// 9 免费挑战次数
	public int count_cost_gold;// 10 挑战消耗钻石
	/// <summary>
	/// Slot fields alternate hero and level, and the column numbers in the comments follow that
	/// order.
	/// </summary>
	public int hero_1;// 11 武将1
	public int hero_1_lv;// 12 武将1等级
	public int hero_2;// 13 武将2
	public int hero_2_lv;// 14 武将2等级
	public int hero_3;// 15 武将3
	public int hero_3_lv;// 16 武将3等级
	public int hero_4;// 17 武将4
	public int hero_4_lv;// 18 武将4等级
	public int hero_5;// 19 武将5
	public int hero_5_lv;// 20 武将5等级
	public int hero_6;// 21 武将6
	public int hero_6_lv;// 22 武将6等级
	public int hero_7;// 23 武将7
	public int hero_7_lv;// 24 武将7等级
	public int hero_8;// 25 武将8
	public int hero_8_lv;// 26 武将8等级
	public int hero_9;// 27 武将9
	public int hero_9_lv;// 28 武将9等级
	public int hero_10;// 29 武将10
	public int hero_10_lv;// 30 武将10等级
    public int hero_11;// 31 武将11
    public int hero_11_lv;// 32 武将11等级
    public int hero_12;// 33 武将12
    public int hero_12_lv;// 34 武将12等级
    public int hero_13;// 35 武将13
    public int hero_13_lv;// 36 武将13等级
    public int hero_14;// 37 武将14
    public int hero_14_lv;// 38 武将14等级
    public int hero_15;// 39 武将15
    public int hero_15_lv;// 40 武将15等级
    public int hero_16;// 41 武将16
    public int hero_16_lv;// 42 武将16等级
    public int hero_17;// 43 武将17
    public int hero_17_lv;// 44 武将17等级
    public int hero_18;// 45 武将18
    public int hero_18_lv;// 46 武将18等级
    public int hero_19;// 47 武将19
    public int hero_19_lv;// 48 武将19等级
    public int hero_20;// 49 武将20
    public int hero_20_lv;// 50 武将20等级

    public Envoy() : base()
    {
    }
    public Envoy(ISFSObject dt) : base(dt)
    {
    }
}
