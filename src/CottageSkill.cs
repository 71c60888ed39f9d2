/*
 * Holds one cottage skill row. Its name and desc properties resolve their key fields through
 * Helper.GetLocalizationValue.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class CottageSkill : BaseEntity
{
    public int id;// 0 主键 
    public string name_key;// 1 名称
    public string desc_key;// 2 描述
    public int type;// 3 类型
    public float parm1;// 4 参数1
    public float parm2;// 5 参数2
    public string icon;// 6 图标
    public int sencond_id;// 7 第二技能
    public int target;// 8 作用范围
    public CottageSkill()
        : base()
    {
    }
    public CottageSkill(ISFSObject dt)
        : base(dt)
    {
    }
    /// <summary>
    /// Looked up on every read rather than stored, so a changed name_key shows at once.
    /// </summary>
    public string name
    {
        get
        {
            return Helper.GetLocalizationValue(this.name_key);
        }
    }

    /// <summary>
    /// Resolved the same way as name, from desc_key.
    /// </summary>
    public string desc
    {
        get
        {
            return Helper.GetLocalizationValue(this.desc_key);
        }
    }

}
