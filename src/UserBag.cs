/*******************************************************************
	created: 2014-05-08
	purpose: 装备数据表
********************************************************************/

using Sfs2X.Entities.Data;

public class UserBag: BaseEntity
{
    public int id;
    public int user_id;
    public int item_id;
    public int num;
    public string name;
    public int state;//状态 1：背包；2、装备上
    public int cottage_id;
    
    public int temp_num;

    /// <summary>
    /// Filled by InitData from GlobalData.ItemList with item_id as a string key, e.g. item_id 12
    /// reads key "12".
    /// </summary>
    public Item item;

	public UserBag()
	{
	}
	
    public UserBag(ISFSObject dt) : base(dt)
{
        InitData();
}

    public override void InitData()
    {
		base.InitData();
        item = (Item)GlobalData.ItemList[item_id.ToString()] ;
    }

    /// <summary>
    /// Copies every stored field from ub, item included, but leaves temp_num unchanged.
    /// </summary>
    public void CopyFrom(UserBag ub)
    {
        id = ub.id;
        user_id = ub.user_id;
        item_id = ub.item_id;
        num = ub.num;
        name = ub.name;
        state = ub.state;
        cottage_id = ub.cottage_id;
        item = ub.item;
    }
}
