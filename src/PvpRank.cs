/*
 * Shows a ranking list of up to 50 rows, using exploits for the Pvp battle type and plunder_silver
 * for any other type. Initialize clears the previous data, sets the title and a reward hint from
 * the player's cached rank, and sends "load_top" with type 0 for Pvp or 1 otherwise.
 * HandleAttackItem stores the player's own ranks in GlobalData.userInfo and the returned array,
 * then showItemList fills the rows.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
//竞技场战斗排行榜;
public class PvpRank : BaseUI 
{
	public  int max_num;
	string path ;
	public UILabel user_Title;
	public UILabel user_num;
	public UILabel hint;

	public  Transform uigrid;
	public ControlFight.BattleType	mType;

	UIItemAnimation mAnimation;
	/// <summary>
	/// Holds the rows of the last successful reply, which replaces it as a whole.
	/// </summary>
	private ISFSArray ItemList = SFSArray.NewInstance();
	void Awake(){
		mAnimation = uigrid.gameObject.GetComponent<UIItemAnimation>();
		if (mAnimation == null)
		{
			mAnimation = uigrid.gameObject.AddComponent<UIItemAnimation>();
			mAnimation.interval = 0.1f;
			mAnimation.duration = 0.2f;
		}

	}

	public void Initialize(ControlFight.BattleType Type)
	{
		mType = Type;
		base.Initialize();
		// Drops the previous result; the grid stays hidden until a successful reply shows it
		// again.
		while(ItemList.Size()>0)
		{
			ItemList.RemoveElementAt(0);
		}
		if(ItemList.Size() <= 0)
		{
			uigrid.gameObject.SetActive(false);
			if(mType == ControlFight.BattleType.Pvp)
			{
				path = "Prefabs/UI/item/pvp_rank_a";
				user_Title.text = Helper.GetLocalizationValue("exploits_num");
				// Looks for the type 1 reward whose ranking_top to ranking_bottom range contains
				// attack_top, for example attack_top 15 within 11 to 20. When none matches, the
				// hint shows 10.
				PvpReward temp = GlobalData.pvpRewardList.Find(delegate(PvpReward p){return p.type == 1 && GlobalData.userInfo.attack_top>= p.ranking_top && GlobalData.userInfo.attack_top <= p.ranking_bottom;});
				if(temp != null)
				{
					hint.text = temp.reward_value+"";
				}
				else{
					hint.text = "10";	
				}
				ISFSObject data = new SFSObject();
				data.PutInt("type", 0);
				NetworkManager.Instance.SendRequest(data, "load_top", true, HandleAttackItem);
			}
			else
			{
				path = "Prefabs/UI/item/pvp_rank_a";
				user_Title.text = Helper.GetLocalizationValue("rob_1");
				// Same lookup using type 2 and plunder_top, with the value placed into a localized
				// format.
				PvpReward temp = GlobalData.pvpRewardList.Find(delegate(PvpReward p){return p.type == 2 && GlobalData.userInfo.plunder_top >= p.ranking_top && GlobalData.userInfo.plunder_top <= p.ranking_bottom;});
				if(temp != null)
				{
					hint.text = string.Format(Helper.GetLocalizationValue("jiefujipin_convert_3"),temp.reward_value);
				}else
				{
					hint.text = string.Format(Helper.GetLocalizationValue("jiefujipin_convert_3"),10);	
				}
				ISFSObject data = new SFSObject();
				data.PutInt("type", 1);
				NetworkManager.Instance.SendRequest(data, "load_top", true, HandleAttackItem);
			}
		}
		this.isRefresh = true;
	}


	private void HandleAttackItem(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		Debug.Log(dt.GetDump());
		if (error == 0)
		{
			uigrid.gameObject.SetActive(true);
			Debug.Log("attack_top"+GlobalData.userInfo.attack_top);
			Debug.Log("plunder_top"+GlobalData.userInfo.plunder_top);
			// The player's ranks are copied only when the reply contains them; otherwise the
			// cached values stay.
			if(dt.ContainsKey("plunder_top"))
			{
				GlobalData.userInfo.plunder_top = dt.GetInt("plunder_top");
			}
			if(dt.ContainsKey("attack_top"))
			{
				GlobalData.userInfo.attack_top = dt.GetInt("attack_top");
			}
			if(mType == ControlFight.BattleType.Pvp)
				user_num.text = GlobalData.userInfo.attack_top.ToString();
			else
				user_num.text = GlobalData.userInfo.plunder_top.ToString();
			ItemList = dt.GetSFSArray("item_list");
			
			showItemList();
		}
		
	}
	private void showItemList()
	{
		Debug.Log (ItemList.Size());
		// All 50 slots are visited: missing rows are created on demand and rows past the data size
		// are hidden. Rows sit 90 units apart, so index 4 is at y = -360. The first three show an
		// icon instead of a numeric rank.
		for(int i =0 ; i < 50 ;i ++)
		{
			Transform child = null;
			child = uigrid.Find(i+"");
			if(child == null)
			{
				// A newly created row is named and parented at once, so later refreshes find and reuse it.
				child =((GameObject)Instantiate(Resources.Load(path))).transform;
				child.name = i+"";
				child.parent = uigrid;
			}
			
			if( i < ItemList.Size())
			{
				ISFSObject data = ItemList.GetSFSObject(i);
				child.name = i+"";
				child.transform.parent = uigrid;
				child.transform.localPosition = new Vector3(0,-90*(i),0);
				child.transform.localScale = Vector3.one;
				child.gameObject.SetActive(true);
				
				UISprite rankIcon = child.transform.Find("rank_icon").GetComponent<UISprite>();
				UILabel rank = child.transform.Find("rank").GetComponent<UILabel>();
				if(i < 3)
				{
					rankIcon.gameObject.SetActive(true);
					rank.gameObject.SetActive(false);
				}else
				{
					rankIcon.gameObject.SetActive(false);
					rank.gameObject.SetActive(true);
				}
				
				// This is the same "rank" label as above; it shows the position counted from 1.
				UILabel MessageId = child.transform.Find("rank").GetComponent<UILabel>();
				if(mType == ControlFight.BattleType.Pvp)
				{
					MessageId.text = (i+1)+"";
					UISprite Icon = child.transform.Find("icon").GetComponent<UISprite>();
					UILabel Count = child.transform.Find("count").GetComponent<UILabel>();
					Count.text = data.GetInt("exploits").ToString();
				}
				else
				{
					MessageId.text = (i+1)+"";
					UISprite Icon = child.transform.Find("icon").GetComponent<UISprite>();
					UILabel Count = child.transform.Find("count").GetComponent<UILabel>();
					Count.text = data.GetInt("plunder_silver").ToString();
				}
				UILabel name = child.transform.Find("name").GetComponent<UILabel>();
				name.text = data.GetUtfString("user_name");
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
		

	}

}
