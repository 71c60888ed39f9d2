/*
 * Shows another player's profile (name, level and attack_top ranking) and their cottages from a
 * server response, and holds a callback for when the page closes. Initialize stores the response,
 * fills the cottage list from "fusercottage", then calls UpdateInfo. UpdateInfo lays the cottages
 * out in a fixed set of reused grid slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class MeetOtherPlayers : BaseUI
{
	public UILabel Level;
	public UILabel Ranking;
	public UILabel Name;
	public UISprite mNo;
	public Transform Uigrid;
	public UIScrollView mUIScrollView;
	
	/// <summary>
	/// Invoked once by OnAdd or OnClose with the clicked object, then cleared so it cannot fire
	/// twice.
	/// </summary>
	public UIEventListener.VoidDelegate mdel;

	public List<UserCottage> mFuserCottageList;
	public GameObject mJiantou;
	private ISFSObject mFuser;
	private ISFSObject mdt;

	protected override void Awake()
	{
		hasUserInfo = true;
		hasFunctions = true;
		base.Awake();    
	}

	public void Initialize(UIEventListener.VoidDelegate del, ISFSObject dt)
	{

		mdel = del;
		mdt = dt;
		
		mFuserCottageList = new List<UserCottage>();
		// This new instance is replaced at once by the response's "fuser" object.
		mFuser = SFSObject.NewInstance();
		mFuser = dt.GetSFSObject("fuser");
		Helper.UpdateList<UserCottage>(dt, "fusercottage",mFuserCottageList);
		Name.text = mFuser.GetUtfString("user_name");
		Level.text = mFuser.GetInt("level").ToString();
		Ranking.text =mFuser.GetInt("attack_top").ToString();

		UpdateInfo();
		base.Initialize();
	}

	public void UpdateInfo()
	{
		if (mFuserCottageList.Count == 0)
		{
			mUIScrollView.gameObject.SetActive(false);
			mNo.gameObject.SetActive(true); 
		}
		else
		{
			mUIScrollView.gameObject.SetActive(true);
			mNo.gameObject.SetActive(false);
			// Exactly five slots are always laid out. With 3 cottages, slots 3 and 4 are hidden;
			// beyond five cottages, only the first five appear.
			for (int i = 0; i < 5; i++)
			{
				UpdateItem(i, Uigrid, i);
			}
		}
		
		mUIScrollView.ResetPosition();
		// The scroll arrow appears at 3 or more cottages.
		if(mFuserCottageList.Count >= 3)
		{
			mJiantou.gameObject.SetActive(true);
		}
		else
		{
			mJiantou.gameObject.SetActive(false);
		}
	}
	
	public void UpdateItem(int i, Transform Uigrid, int Id)
	{
		
		// An existing child with this index name is reused; otherwise a new one is created. Slots
		// sit 135 units apart.
		Transform ItemSetUp = Uigrid.transform.Find(i + string.Empty);
		GameObject hero = null;
		if (ItemSetUp == null)
		{
			hero = Instantiate(Resources.Load("Battle/Prefabs/UI/TurnPlate/Shanzai")) as GameObject;
		}
		else
		{
			hero = ItemSetUp.gameObject;
		}
		hero.name = i + string.Empty;
		hero.transform.parent = Uigrid;
		hero.transform.localPosition = new Vector3(135 * i, 0, 0);
		hero.transform.localScale = Vector3.one;
		hero.SetActive(true);
		if (i >= mFuserCottageList.Count)
		{
			hero.gameObject.SetActive(false);
		}
		else
		{
			var card = hero.transform.Find("card");
			
			Building bList = mFuserCottageList[i].building;
			var portrait =card.transform.Find("portrait").GetComponent<UISprite>();
			portrait.spriteName = Helper.GetShanzhaiById(bList.type);
			
			Transform info = hero.transform.Find("info");
			UILabel lv = info.Find("lv").GetComponent<UILabel>();
			lv.text  = "Lv" + mFuserCottageList[i].level + string.Empty;
		}
		
	}
	
	
	//Sends a friend request
	private void OnAdd(GameObject obj)
	{
		Debug.Log(obj.name);
		ISFSObject data = new SFSObject();
		data.PutInt("uid", mFuser.GetInt("id"));
		data.PutInt("opp_user_attack", Helper.getfinalAp());
		// The page closes right after sending, without waiting for AddFriendback.
		NetworkManager.Instance.SendRequest(data, Comands.addfriend, true, AddFriendback);
		
		CloseCurrentPage(true, Config.IsDestroy);
		if (mdel != null)
		{
			if (obj.name == "1")
			{
				Debug.Log("Friend");
			}
			
			mdel.Invoke(obj);
			mdel = null;
		}
	}
	//Friend request response
	public void AddFriendback(ISFSObject dt)
	{
		var check = dt.GetInt("sync_error");
		Debug.Log("sync_error!!!!!!"+check);
		// 0 and 3 show toasts; 2 and any other code show nothing.
		switch (check)
		{
			case 0:
				UIToast.Create(Helper.GetLocalizationValue("friend_msg_2"));
				break;
			case 2:
				break;
			case 3:
				UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_3"));
				break;
			default:
				break;
		}
	}
	private void OnClose(GameObject obj)
	{
		Debug.Log(obj.name);
		
		CloseCurrentPage(true, Config.IsDestroy);
		if (mdel != null)
		{
			if (obj.name == "1")
			{
				Debug.Log("Friend");
			}
			
			mdel.Invoke(obj);
			mdel = null;
		}
		
	}
}
