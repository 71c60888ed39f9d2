
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// 武将技能
/// </summary>
public class WxSkill : BaseEntity
{
	#region 成员变量
	/// <summary>
	/// ID
	/// </summary>
	public int id = 0;
	/// <summary>
	/// 技能名称
	/// </summary>
	public string name_key;
	/// <summary>
	/// 技能等级
	/// </summary>
	public int level = 0;
	/// <summary>
	/// 技能类型
	/// </summary>
	public int type = 0;
	/// <summary>
	/// 触发类型 1:战前  2:战后
	/// </summary>
	public int trigger_type = 0;
	/// <summary>
	/// 参数1文本
	/// </summary>
	public float parm1 = 0;
	/// <summary>
	/// 参数2文本
	/// </summary>
	public float parm2 = 0;
	/// <summary>
	/// 参数3文本
	/// </summary>
	public float parm3 = 0;
	/// <summary>
	/// 参数4
	/// </summary>
	public float parm4 = 0;
	/// <summary>
	/// 参数5
	/// </summary>
	public float parm5 = 0;
	/// <summary>
	/// 参数6
	/// </summary>
	public float parm6 = 0;
	/// <summary>
	/// icon
	/// </summary>
	public string icon;
	/// <summary>
	/// 技能描述
	/// </summary>
	public string desc_key;
	/// <summary>
	/// 产生概率
	/// </summary>
	public float produce_prob;
    #endregion
    #region 初始化
    /// <summary>
    /// 构造函数---初始化
    /// </summary>
    public WxSkill() { }

    /// <summary>
    /// 构造函数---初始化
    /// </summary>
    /// <param name="dt"></param>
    public WxSkill(ISFSObject dt) : base(dt) { }
    #endregion
    #region 辅助属性
    /// <summary>
	/// 技能名称
	/// </summary>
	public string name { get { return Helper.GetLocalizationValue(name_key); } }
	/// <summary>
	/// 技能描述
	/// </summary>
	public string desc { get { return Helper.GetLocalizationValue(desc_key); } }
    #endregion
}
