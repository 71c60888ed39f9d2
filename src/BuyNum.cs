/*
 * Records purchase counts for one item. Both constructors only delegate to BaseEntity.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class BuyNum : BaseEntity
{
    public int id;// 0 主键
    public int item_id;
    public int today_buynum;
    public int last_buytime;

    /// <summary>
    /// Static, so one value is shared by every BuyNum and starts at 0.
    /// </summary>
    public static int new_time = 0;
    public BuyNum()
        : base()
	{
	}
    public BuyNum(ISFSObject dt)
        : base(dt)
	{
	}
}
