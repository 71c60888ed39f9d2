using Sfs2X.Entities.Data;
public class BattleDps : BaseEntity
{
    /// <summary>
    /// 0是默认，1胜利，2失败，3特殊胜利，4特殊失败
    /// </summary>
    public int type;

    /// <summary>
    /// 进攻方战力
    /// </summary>
    public int attack_potency;
    /// <summary>
    /// 防守方战力
    /// </summary>
    public int defend_potency;

    /// <summary>
    /// 进攻方的技能id
    /// </summary>
    public int attack_skillid1;
    /// <summary>
    /// 进攻方技能伤害
    /// </summary>
    public int attack_skill_attack_dps1;
    /// <summary>
    /// 防守方技能伤害
    /// </summary>
    public int attack_skill_defend_dps1;

    /// <summary>
    /// 防守方的技能id
    /// </summary>
    public int defend_skillid1;
    /// <summary>
    /// 进攻方技能伤害
    /// </summary>
    public int defend_skill_attack_dps1;

    /// <summary>
    /// 防守方技能伤害
    /// </summary>
    public int defend_skill_defend_dps1;


    /// <summary>
    /// 进攻方技能伤害
    /// </summary>
    public int attack_hit_dps;

    /// <summary>
    /// 防守方技能伤害
    /// </summary>
    public int defend_hit_dps;


    /// <summary>
    /// 进攻方的技能id
    /// </summary>
    public int attack_skillid2;
    /// <summary>
    /// 进攻方技能伤害
    /// </summary>
    public int attack_skill_attack_dps2;
    /// <summary>
    /// 防守方技能伤害
    /// </summary>
    public int attack_skill_defend_dps2;

    /// <summary>
    /// 防守方的技能id
    /// </summary>
    public int defend_skillid2;
    /// <summary>
    /// 进攻方技能伤害
    /// </summary>
    public int defend_skill_attack_dps2;

    /// <summary>
    /// 防守方技能伤害
    /// </summary>
    public int defend_skill_defend_dps2;

    /// <summary>
    /// 侵略当时复活人物记谁复活了
    /// </summary>
    public string attack_reviveId;

    /// <summary>
    /// 侵略当时复活人物记谁复活了1
    /// </summary>
    public string defend_reviveId;

    /// <summary>
    /// 侵略增加道具掉落逻辑代码 掉落的道具ID
    /// </summary>
    public int item_id;
    /// <summary>
    /// Type of the dropped item; its values are set by the server.
    /// </summary>
    public int item_type;


    /// <summary>
    /// 侵略增加道具掉落逻辑代码 掉落的银两
    /// </summary>
    public int silver_count;

    /// <summary>
    /// Fields are filled by BaseEntity from the server object. Unlike HeroData, this class does not
    /// resolve any table lookups.
    /// </summary>
    public BattleDps(ISFSObject dt) : base(dt) { }
    public BattleDps() { }


}
