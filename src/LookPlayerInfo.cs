/*
 * A panel that loads another player's profile by id and offers two follow-up requests to the
 * server: adding that player as a friend, or applying to join their faction. Initialize(int)
 * stores the id and sends the lookup. CallPlayerInfo fills the labels and caches the faction id
 * and join requirements. The faction request and its reply handler read those cached fields, so
 * the profile reply must arrive before OnFaction is pressed.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class LookPlayerInfo : BaseUI {

	/// <summary>
	/// Exactly one of the two entries is active after a successful load; CallPlayerInfo toggles
	/// them as a pair.
	/// </summary>
	public UnityEngine.GameObject[] mBtn = new UnityEngine.GameObject[2];
	public UILabel name;
	public UILabel vip;
	public UILabel lv;

	public UILabel rank;
	public UILabel atk;
	public UILabel def;

	public UILabel factionName;
	public UILabel factionDuty;
	/// <summary>
	/// Kept after the lookup so OnFriend can send it as "uid".
	/// </summary>
	public int m_id;

	private int m_faction;
	private int m_join_faction_require_silver;
	private int m_join_faction_require_level;

		
	public void Initialize(int obj_id)
	{
		ISFSObject so = new SFSObject ();
		m_id = obj_id;
		so.PutInt ("obj_id",obj_id);
		NetworkManager.Instance.SendRequest((SFSObject)so, Comands.lookplayerinfo, true, new NetworkManager.OnLoadDataFinish(CallPlayerInfo));
	}
	
	void CallPlayerInfo(ISFSObject dt)
	{
		int errornum = dt.GetInt("sync_error");
		if(errornum == 0)
		{
			ISFSObject userinfo = dt.GetSFSObject("userinfo");
			UserInfo info = new UserInfo(userinfo);
			name.text = info.user_name;
			vip.text = "VIP"+ info.vip_lv;
			lv.text = "Lv"+info.level;
			rank.text = info.attack_top+"";
			atk.text = info.ap+"";
			def.text = info.dp+"";
			m_faction = info.faction_id;
			// When no faction object comes back, both requirement fields keep whatever values they
			// already held.
			if(dt.ContainsKey("factionObj")) {
				ISFSObject factionObj = dt.GetSFSObject("factionObj");
				m_join_faction_require_level = factionObj.GetInt("join_faction_require_level");
				m_join_faction_require_silver = factionObj.GetInt("join_faction_require_silver");
				factionName.text = factionObj.GetUtfString("faction_name");
			} else {
				factionName.text = Helper.GetLocalizationValue("wu");
			}
			Debug.Log("userInfo.faction_position"+info.faction_position);
			// Example: a viewed faction_position of 2 while the local user's faction_id is 0
			// activates mBtn[0] and shows the duty text from key "Faction_position_2". Any other
			// combination activates mBtn[1] and shows the "wu" text.
			if(info.faction_position != 0 && GlobalData.userInfo.faction_id == 0)
			{
				mBtn[0].gameObject.SetActive(true);
				mBtn[1].gameObject.SetActive(false);
				factionDuty.text = Helper.GetLocalizationValue("Faction_position_"+info.faction_position);
			}
			else
			{
				mBtn[0].gameObject.SetActive(false);
				mBtn[1].gameObject.SetActive(true);
				factionDuty.text = Helper.GetLocalizationValue("wu");
			}
		}
	}

	public void OnClose(GameObject sender)
	{
		this.gameObject.SetActive(false);
	}
	
	public void OnFaction (GameObject obj)
	{
		OnApplyJoinAction(null);
	}

	public void OnFriend(GameObject obj)
	{
		ISFSObject so = new SFSObject ();
		so.PutInt ("uid",m_id);
		so.PutInt ("opp_user_attack", Helper.getfinalAp());
		NetworkManager.Instance.SendRequest((SFSObject)so, Comands.addfriend, true, new NetworkManager.OnLoadDataFinish(AddFriendback));
	}
	
	public void AddFriendback(ISFSObject dt)
	{
		// Only codes 0 and 3 raise a toast; code 2 and all other codes close silently.
		int errornum = dt.GetInt("sync_error");
		Debug.Log("sync_error!!!!!!"+errornum);
		if (errornum == 0) 
		{
			UIToast.Create(Helper.GetLocalizationValue("friend_msg_2"));
		}
		else if(errornum == 2)
		{

		}
		else if(errornum == 3)
		{
			UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_3"));
		}
	}

	
	void OnApplyJoinAction(GameObject sender)
	{
		// m_faction holds 0 until a profile reply has been handled.
		ISFSObject so = SFSObject.NewInstance ();
		so.PutInt ("fid", m_faction);
		so.PutInt ("msgtype", 1); // 1代表请求加入
		NetworkManager.Instance.SendRequest ((SFSObject)so, Comands.factionMsg, true, new NetworkManager.OnLoadDataFinish (HandFactionMsg));
	}
	
	void HandFactionMsg(ISFSObject dt)
	{
		int errorNum = dt.GetInt ("sync_error");
		// Codes 2 to 8 each map to one error toast. Code 3 inserts the cached level, so a level of
		// 30 is formatted into the "player_lv_greater_than" text.
		if(errorNum == 2)
		{
			UIToast.Create(Helper.GetLocalizationValue("hero_bag_2"));
		}
		else if(errorNum == 3)
		{
			UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + string.Format(Helper.GetLocalizationValue("player_lv_greater_than"), m_join_faction_require_level));
		} 
		else if(errorNum == 4)
		{
			UIToast.Create(Helper.GetLocalizationValue("is_in_faction"));
		}
		else if(errorNum == 5)
		{
			UIToast.Create(Helper.GetLocalizationValue("leave_faction_3_day_limit"));
		}
		else if(errorNum == 6)
		{
			UIToast.Create(Helper.GetLocalizationValue("has_in_apply"));
		}
		else if(errorNum == 7)
		{
			UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + Helper.GetLocalizationValue("Silver") + m_join_faction_require_silver);
		}
		else if(errorNum == 8)
		{
			UIToast.Create(Helper.GetLocalizationValue("faction_member_full"));
		}
		else
		{
			UIToast.Create(Helper.GetLocalizationValue("uf_msg_apply_join_success") + m_join_faction_require_silver);
			int silver = dt.GetInt("silver");
			GlobalData.userInfo.silver_count = silver;
		}
	}

	public override void Initialize ()
	{
		
	}
}
