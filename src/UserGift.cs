/*
 * Records one gift a user holds and whether it was taken; InitData resolves gift from
 * GlobalData.giftList by gift_id.
 */
using Sfs2X.Entities.Data;

public class UserGift:BaseEntity
{
	public int id;

	public int user_id;

	public int gift_id;

	public int is_get;

    public int type;// 1：每日准备；2：等级奖励

	public Gift gift;

	public UserGift()
	{
	}
	
	public UserGift(ISFSObject dt) : base(dt)
	{
		InitData ();
	}

	public override void InitData ()
	{
		base.InitData ();

        gift = (Gift)GlobalData.giftList[gift_id.ToString()];
	}

}
