/*******************************************************************
	created: 2014-05-08
	purpose: 庄园数据
********************************************************************/

using Sfs2X.Entities.Data;

public class UserCottage: BaseEntity
{
	public const int maxFragCount = 4;
    public const int maxLevel = 5;
    public const int SearchFragSilverCount = 1;//每次的侦查消耗
    public const int MaxRobFragPlayerCount = 7;//每天可能鸠夺的庄园数

    public int id;
    public int user_id;
    public int type;//1、农田；2、银矿
    public int level;
    public int exp;
    public int cottage_skill_1;
    public int cottage_skill_2;
    public int cottage_skill_3;
    public int cottage_skill_4;
    public int cottage_skill_5;
    public int res_1_start_time;
    public int res_1_end_time;
    public int res_2_start_time;
    public int res_2_end_time;
    public int is_skill_1_lock;
    public int is_skill_2_lock;
    public int is_skill_3_lock;
    public int is_skill_4_lock;
    public int is_skill_5_lock;
    public int building_space_id;
    public int res_1_num;
    public int res_2_num;
    public int res_1_total_num;
    public int res_2_total_num;

    public int last_clear_time;

    /// <summary>
    /// Set only by InitData, so it keeps the old building until InitData runs again after type or
    /// level changes.
    /// </summary>
    public Building building;

    public UserCottage()
    {
    }

    public UserCottage(ISFSObject dt)
        : base(dt)
    {
        InitData();
    }

    public override void InitData()
    {
		base.InitData();
        // The key joins type and level with an underscore, e.g. type 2 at level 3 reads "2_3".
        building = (Building)GlobalData.BuildingList[type + "_" + level];
    }
}
