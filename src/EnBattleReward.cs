/*
 * Describes one battle reward. InitData turns it into a UserHero, UserBag or UserEquipment for
 * object_type 0, 1 or 2, looking up static data with object_id as a string key and stamping the
 * current user's id. Any other type leaves all three null. The parameterless constructor never
 * calls InitData.
 */
using Sfs2X.Entities.Data;
public class EnBattleReward : BaseEntity
{
    public int id;
    /// <summary>
    /// 获得或消耗的数量
    /// </summary>
    public int num;
    public int object_id;
    public int object_type;
    public int wx_skill_id;
    public UserBag Item;
    public UserEquipment Equipment;
    public UserHero Hero;

    public EnBattleReward(ISFSObject dt) : base(dt) { InitData(); }
    public EnBattleReward() { }

    public override void InitData()
    {
        base.InitData();

        if (object_type == 0)
        {
            // 0 代表得到卡片
            Hero = new UserHero();
            Hero.id = id;
            Hero.user_id = GlobalData.userInfo.id;
            Hero.hero_id = object_id;
            Hero.wx_skill_id = wx_skill_id;
            // New hero rewards start at level 1, as do equipment rewards below.
            Hero.level = 1;
            Hero.hero = (CsvData)GlobalData.csvTable[object_id.ToString()];
        }
        else if (object_type == 1)
        {
            // 1代表得到道具
            Item = new UserBag();
            Item.id = id;
            Item.item_id = object_id;
            Item.item = (Item)GlobalData.ItemList[object_id.ToString()];
            // The name is copied from the looked-up item, so the lookup must succeed first.
            Item.name = this.Item.item.name;
            Item.num = num;
            Item.user_id = GlobalData.userInfo.id;
        }
        else if (object_type == 2)
        {
            // 2代表得到的是装备
            Equipment = new UserEquipment();
            Equipment.equipment = (Equipment)GlobalData.equipmentList[object_id.ToString()];
            Equipment.id = id;
            Equipment.user_id = GlobalData.userInfo.id;
            Equipment.level = 1;
        }


    }
}
