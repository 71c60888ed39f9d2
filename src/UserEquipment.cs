/*******************************************************************
	created: 2014-05-08
	purpose: 装备数据表
********************************************************************/

using Sfs2X.Entities.Data;

public class UserEquipment : BaseEntity
{
    public int id;
    public int user_id;
    public int equipment_id;
    public int exp;
    public int level;
    public int hero_id;
    public int hero_id_1;

    /// <summary>
    /// Resolved by InitData from GlobalData.equipmentList with equipment_id as a string key; it
    /// does not follow later changes to equipment_id until InitData runs again.
    /// </summary>
    public Equipment equipment;

    public UserEquipment()
    {
    	
    }

    public UserEquipment(ISFSObject dt)
        : base(dt)
    {
        InitData();
    }

    public override void InitData()
    {
		base.InitData();
        equipment = (Equipment)GlobalData.equipmentList[equipment_id.ToString()];
    }
}
