/*
 * Holds one announcement row. The ISFSObject constructor passes the server object to BaseEntity
 * and then calls InitData.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class Announcement : BaseEntity
{
    public int id;// 0 主键
    public string title;// 1 标题
    public string time;// 2 时间
    public string content;// 3 活动内容
    public string strategy;// 4 攻略
    public int sort;// 5 排序

    public Announcement() : base()
    {
    }
    public Announcement(ISFSObject dt) : base(dt)
    {
        InitData();
    }
}
