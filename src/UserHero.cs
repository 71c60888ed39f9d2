/*
 * Represents one hero card the user owns; InitData looks up its CsvData row in GlobalData.csvTable
 * by hero_id. battle_order_1 and battle_order_2 are its 1-based slot positions in lineups 1 and 2,
 * and the lineup screen subtracts one from them to index its slots.
 */
using Sfs2X.Entities.Data;

public class UserHero : BaseEntity
{
	public int id;
	public int user_id;
	public int hero_id;//将武将图鉴的武将表的主键，用于获取武将的信息
	public int wx_skill_id;
	public int type;//0为招募产生武将，1为主线中给的武将
	public int level;
	public int exp;
	public int equitment_1;
	public int equitment_2;
	public int equitment_3;
	public int equitment_4;
    public int battle_order_1;
    public int battle_order_2;

	public CsvData hero;

	// Kinds of card: the hero itself or a pet, beast or fairy.
	public enum USER_HERO_TYPE
	{
		/// <summary>
		/// Values are not in declaration order and 1 is unused, so compare by value, not by
		/// position.
		/// </summary>
		HERO = 0,
		PET = 3,
		BEAST = 2,
		FAIRY = 4,
	}

    //镶嵌技能加攻修正系数
    public float setskill_plus_ap_factor;
    //镶嵌技能加防修正系数
    public float setskill_plus_dp_factor;

    public UserHero()
    {
    }

    public UserHero(ISFSObject dt)
        : base(dt)
    {
        InitData();
    }

    public override void InitData()
    {
		base.InitData();
        hero = (CsvData)GlobalData.csvTable[hero_id.ToString()];
    }

}
