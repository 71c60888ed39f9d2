/*
 * Holds one timed gift entry: item, type, count, time, slot index and received flag. Both
 * constructors delegate to BaseEntity.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class EnTimingGift : BaseEntity
{
    public int item;
    public int item_type;
    public int item_num;
    public int item_time;
    public int index;
    public int isReceive;
    public EnTimingGift()
        : base()
    {
    }

    public EnTimingGift(ISFSObject dt)
        : base(dt)
    {
    }
}
