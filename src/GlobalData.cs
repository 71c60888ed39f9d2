using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// The game's shared state: the player's records from the server and the tables that ResUpdate
/// loads. Tables are keyed by string (see Helper.LoadCsvYield for the key forms); a missing key
/// gives null.
/// </summary>
public static class GlobalData
{
	// 玩家
	public static UserInfo userInfo;
	public static UserFaction myUserFaction;
	private static FactionConfig mFactionConfig;
	/// <summary>
	/// The faction settings; unless set, the table's single row (id 1, as Faction_fight_h reads it).
	/// </summary>
	public static FactionConfig factionConfig
	{
		get { return mFactionConfig ?? (FactionConfig)factionConfigList["1"]; }
		set { mFactionConfig = value; }
	}
	public static UserYcls ycls;
	public static ServerInfo curServer;
	public static int friendsCount;
	/// <summary>
	/// Server time minus device time, in seconds.
	/// </summary>
	public static int time_diff;

	public static List<UserHero> UserHeroList = new List<UserHero>();
	public static List<UserBag> userBagList = new List<UserBag>();
	public static List<UserEquipment> userEquipmentList = new List<UserEquipment>();
	public static List<UserCottage> UserCottageList = new List<UserCottage>();
	public static List<UserHire> userHireList = new List<UserHire>();
	public static List<UserPve> userPveList = new List<UserPve>();
	public static List<UserPvp> userPvpList = new List<UserPvp>();
	public static List<UserTujian> userTujianList = new List<UserTujian>();
	public static List<UserGift> userGiftList = new List<UserGift>();
	public static List<UserMission> userMissionList = new List<UserMission>();
	public static List<UserMsg> userMsgList = new List<UserMsg>();
	public static List<UserFactionTotem> userFactionTotemList = new List<UserFactionTotem>();
	public static List<Announcement> AnnouncementList = new List<Announcement>();
	public static List<BuyNum> BuyNumList = new List<BuyNum>();
	public static List<string> noticeMsgList = new List<string>();

	// 配置表
	public static Hashtable csvTable = new Hashtable();            // hero id
	public static Hashtable ItemList = new Hashtable();
	public static Hashtable equipmentList = new Hashtable();
	public static Hashtable LevelList = new Hashtable();
	public static Hashtable viplevelList = new Hashtable();        // "level_type"
	public static Hashtable giftList = new Hashtable();
	public static Hashtable BuildingList = new Hashtable();        // "type_level"
	public static Hashtable HireList = new Hashtable();
	public static Hashtable missionList = new Hashtable();
	public static Hashtable PvpList = new Hashtable();
	public static Hashtable factionLevelList = new Hashtable();
	public static Hashtable factionConfigList = new Hashtable();
	public static Hashtable totemList = new Hashtable();           // "type_level"
	public static Hashtable WxSkilList = new Hashtable();
	public static Hashtable SetSkilList = new Hashtable();
	public static Hashtable starLevelList = new Hashtable();       // "grade_level"
	public static Hashtable equipStarLevelList = new Hashtable();  // "star_level_level"
	public static Hashtable CottageSkillList = new Hashtable();
	public static Hashtable BirthList = new Hashtable();
	public static Hashtable slotMachineList = new Hashtable();
	public static Hashtable EnvoyList = new Hashtable();           // "envoy_type_envoy_lv"
	public static Hashtable yclsList = new Hashtable();            // "item_isdef_difficulty"
	public static Hashtable privilegeList = new Hashtable();
	public static Hashtable gameConfigList = new Hashtable();      // Key
	public static Hashtable noticeList = new Hashtable();
	public static Hashtable timinggiftList = new Hashtable();
	public static List<Pve> PveTable = new List<Pve>();
	public static List<PvePlot> PvePlotTable = new List<PvePlot>();
	public static List<PvpReward> pvpRewardList = new List<PvpReward>();
	public static List<WorshipReward> WorshipRewardList = new List<WorshipReward>();
	public static List<Pay> PaylList = new List<Pay>();
	public static Dictionary<string, string> localizationDict = new Dictionary<string, string>();

	/// <summary>
	/// The values of an object keyed by id ({"1":{...},"2":{...}}) as an array of its objects.
	/// </summary>
	public static ISFSArray SFSObjToArr(ISFSObject obj)
	{
		ISFSArray arr = SFSArray.NewInstance();
		if (obj == null)
		{
			return arr;
		}
		foreach (string key in obj.GetKeys())
		{
			ISFSObject item = obj.GetSFSObject(key);
			if (item != null)
			{
				arr.AddSFSObject(item);
			}
		}
		return arr;
	}
}

/// <summary>
/// The server the player chose from the server list.
/// </summary>
public class ServerInfo : BaseEntity
{
	public int id;
	public string name;
	public string ip;
	public string payurl;
	public string sqlurl;
	public string server_zone;
}
