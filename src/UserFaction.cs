/*
 * Holds one faction's record: name, level, rank, stored silver, members, target faction, totems
 * and battle statistics. The ISFSObject constructor only forwards to BaseEntity, and factionLevel
 * is set solely in InitData, which reads GlobalData.factionLevelList with faction_level as a
 * string key. So factionLevel reflects the faction level as it was when InitData last ran, and a
 * later change to faction_level leaves it as it was.
 */
using Sfs2X.Entities.Data;

public class UserFaction : BaseEntity
{
    public int id;
    public string faction_name;
    public int faction_level;
    public int faction_rank;
    public int faction_store_silver;
    public int silver_interests;
    public int faction_member_num;
    public int faction_max_num;
    public int target_faction_attack_time;
    public int target_faction_refresh_time;
    public int target_faction_is_get;
    public int join_faction_require_level;
    public int join_faction_require_silver;
    public int target_faction_attack_times;
    public string msg_db_prefix;
    public string faction_announcement;
    public int target_faction;
    public string target_faction_name;
    public int lock_store_silver;
    public int before_yesterday_store_silver;
    public int dismiss_warn_time;
    public float totem_1_factor;
    public float totem_2_factor;
    public float totem_3_factor;
    public float totem_4_factor;
    public int totem_1_start_time;
    public int totem_2_start_time;
    public int totem_3_start_time;
    public int totem_4_start_time;

    public int faction_battle_win_count;
    public int faction_battle_count;
    public float faction_battle_win_rate;
    public string position_1_name;
    public int position_1_id;

    public int faction_create_time;

    public FactionLevel factionLevel;

    public int gold_member_num;

    public UserFaction()
    {
    	
    }

    public UserFaction(ISFSObject dt)
        : base(dt)
    {
    }

    public override void InitData()
    {
		base.InitData();
        factionLevel = (FactionLevel)GlobalData.factionLevelList[faction_level.ToString()];
    }
}
