using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Table record; the type has no setup beyond the base constructors.
/// </summary>
public class Building : BaseEntity
{
    public int id;// 0 主键 
    public string name_key;// 1 名称
    public string icon;// 2 图标
    public int type;// 3 类型
    public int level;// 4 等级
    public int upgrade_exp;// 5 升级所需经验
    public string switch_skill_cost_1;// 6 替换技能消耗1
    public int switch_skill_cost_1_num;// 7 替换技能消耗1数量
    public string switch_skill_cost_2;// 8 替换技能消耗2
    public int switch_skill_cost_2_num;// 9 替换技能消耗2数量
    public string produce_resource_1;// 10 生产资源1
    public int produce_resource_1_num;// 11 每装生产资源1
    public int produce_resource_1_time;// 12 每装生产资源1所需时间
    public string produce_resource_2;// 13 生产资源2
    public int produce_resource_2_num;// 14 每装生产资源2
    public int produce_resource_2_time;// 15 每装生产资源2所需时间
    public int plus_exp_cost_item_1;// 16 升级消耗物品1
    public int plus_exp_cost_item_2;// 17 升级消耗物品2
    public int plus_exp_cost_item_3;// 18 升级消耗物品3
    public int plus_exp_cost_item_4;// 19 升级消耗物品4
    public int plus_five_element;// 20 加成五行
    public float plus_five_element_value;// 21 加成五行值
    public string info_key;// 22 描述
    public int build_order;// 23 建筑顺序
    public int lock_sz_skill_item;// 24 锁定技能需要道具
    public int max_store_res_num;// 25 储存最大值
    public float protect_factor;// 26 保护系数
    /// <summary>
    /// R, G and B are stored as separate ints; Color32 components need 0-255.
    /// </summary>
    public int R;// 27 消息颜色R
    public int G;// 28 消息颜色G
    public int B;// 29 消息颜色B

    public Building()
        : base()
    {
    }
    public Building(ISFSObject dt)
        : base(dt)
    {
        
    }
    /// <summary>
    /// Looks up the localized text for name_key on every read; nothing is cached here.
    /// </summary>
    public string name
    {
        get
        {
            return Helper.GetLocalizationValue(this.name_key);
        }
    }
}
