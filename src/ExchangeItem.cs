using Sfs2X.Entities.Data;
/// <summary>
/// 乡绅兑换物品
/// </summary>
public class ExchangeItem : BaseEntity
{
    /// <summary>
    /// 物品id 银两就为-1 经验就为-2
    /// </summary>
    public int item_id;
    /// <summary>
    /// 类型 0是道具 1是武将
    /// </summary>
    public int type;
    /// <summary>
    /// 兑换类型  0是功勋 1是金币
    /// </summary>
    public int exchange_type;
    /// <summary>
    /// 数量
    /// </summary>
    public int num;
    /// <summary>
    /// 等级
    /// </summary>
    public int level;
    /// <summary>
    /// 排序从小到大
    /// </summary>
    public int sort_num;

    /// <summary>
    /// Not filled by the server; a caller fills these from item_id.
    /// </summary>
    public Item item;
    public Equipment Equip;
}
