/*
 * Holds a hero data row: display keys, stats, fixed skill ids, death costs and kill drops. It has
 * constructors for empty, Hashtable and ISFSObject sources, and each delegates to BaseEntity. The
 * name, nickname and info properties look up their matching key fields through
 * Helper.GetLocalizationValue on every read, so the text is not stored in the object.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;

public class CsvData : BaseEntity
{
    public int id;// 0 主键 
    public string name_key;// 1 名称
    public string nickname_key;// 2 角色称号
    public string portrait;// 3 头像
    public string card;// 4 立绘
    public int grade;// 5 品级
    public int five_element;// 6 五行
    public string info_key;// 7 描述
    public int base_ap;// 8 基础物理攻击
    public int base_dp;// 9 基础物理防御
    public int round;// 10 基础行动回合
    public int set_skill_id_1;// 11 固有技能1
    /// <summary>
    /// From here the indexes in the field comments are not consecutive, so they cannot be read as
    /// field positions.
    /// </summary>
    public int set_skill_id_2;// 13 固有技能2
    public int set_skill_id_3;// 15 固有技能3
    public int set_skill_id_4;// 19 固有技能4
    public float upgrade_plus_ap;// 22 初始等级成长值
    public float upgrade_plus_dp;// 23 初始等级成长值
    public float dead_card_prob;// 24 阵亡消耗普通卡牌概率
    public float dead_silver_prob;// 25 阵亡消耗银币概率
    public float dead_box_prob;// 26 阵亡消耗宝箱概率
    public int is_new_player_hero;// 27 是否新手英雄
    public int max_level;// 28 最大等级
    public int min_silver;// 29 击杀掉落银币下限
    public int max_silver;// 30 击杀掉落银币上限
    //------------------segment----------------------------------
    public int is_recommend; //是否推荐
    public int is_recommend_num;//推荐次序
    //------------------------------------------------------------

    public CsvData()
        : base()
    {
    }
    /// <summary>
    /// This is the only constructor in these files that takes a Hashtable source.
    /// </summary>
    public CsvData(Hashtable hashtable)
        : base(hashtable)
    {
    }
    public CsvData(ISFSObject dt)
        : base(dt)
    {
    } 
    public string name
    {
        get
        {
            return Helper.GetLocalizationValue(this.name_key);
        }
    }
    public string nickname
    {
        get
        {
            return Helper.GetLocalizationValue(this.nickname_key);
        }
    }
    public string info
    {
        get
        {
            return Helper.GetLocalizationValue(this.info_key);
        }
    }
}
