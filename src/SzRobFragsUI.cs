/*
 * Shows the opponents the player can rob for one fragment of a building, and starts a fight
 * against the one picked. Initialize stores the building and fragment, then passes the server data
 * to HandleAttackItem, which fills ItemList and HeroList and lays out up to eight rows. The
 * refresh button sends the same loadRobFrag request, and the reply comes back through
 * HandleAttackItem. Clicking a row checks the player's shiqi_count against the Pvp entry under key
 * "3", then hands the row's PveInfo to ControlFight. Its callback CallFight clears the countdown
 * on result 1 and reinitializes the page.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Linq.Expressions;

public class SzRobFragsUI : BaseUI
{
	public UISprite title_name;

	public UISprite title_Location;

	public UILabel ranking;

	public Transform uigrid;

	public UIButton mbtnBack;

	public UIButton mRefresh;

	public UILabel mRefreshLabel;

	public UIScrollView mPanel;
	
	/// <summary>
	/// Row button last clicked in OnPvpItem; CallFight reads its Data, so it must be set before a
	/// fight callback arrives.
	/// </summary>
	private UIButton mbtn;
	
	public ControlFight.VoidDelegate mDel;

	/// <summary>
	/// Set in Initialize and read by OnClickRefresh and OnPvpItem, so Initialize must run before
	/// either button is used.
	/// </summary>
	private Building cur_uc;

	private int rob_frag_id = 0;

	/// <summary>
	/// Seconds left on the refresh countdown, taken from the server's "time" field and lowered by
	/// TimeDel, never below 0.
	/// </summary>
	public int m_time = 0;

	private Timer mTimer;

	public NewGuide.VoidDel mNewGuide;

	/// <summary>
	/// Replaced in Awake by the Pvp entry under key "3"; its shiqi_count is the cost checked in
	/// OnPvpItem.
	/// </summary>
	Pvp mPvp = new Pvp();

	public List<PveInfo> ItemList = new List<PveInfo> ();

	public List<UserHero> HeroList = new List<UserHero>();

	protected override void Awake ()
	{
		base.Awake();
		UIEventListener.Get (mbtnBack.gameObject).onClick = OnClickBack;
		UIEventListener.Get(mRefresh.gameObject).onClick = OnClickRefresh;
		mPvp = (Pvp)GlobalData.PvpList["3"];
	}

	public void OnClickRefresh (GameObject sender)
	{
		ISFSObject objRes = SFSObject.NewInstance ();
		// The server gets the fragment's slot (1 to 4 from GetLocation) rather than the raw
		// fragment id.
		objRes.PutInt ("frag_id", GetLocation (cur_uc, rob_frag_id));
		objRes.PutInt ("type", cur_uc.type);
		NetworkManager.Instance.SendRequest (objRes, Comands.loadRobFrag, true, HandleAttackItem);
	}

	public void OnClickBattle (GameObject sender)
	{
		CloseCurrentPage (false, Config.IsDestroy);

		BaseUI.OpenPage (Tags.uiMsgPage, true);
	}
	
	protected void OnClickBack (GameObject sender)
	{
		CloseCurrentPage (true, Config.IsDestroy);
		BaseUI.OpenPreviousPage ();
		MainPageUI mInstance = BaseUI.cachedtagUITable [Tags.mainPage] as MainPageUI;
		mInstance.Initialize (false);
	}

	/// <summary>
	/// Finds the slot by comparing frag_id with the building's three plus_exp_cost_item fields in
	/// order, and the first match wins. If plus_exp_cost_item_2 equals frag_id the result is 2; an
	/// id that matches none of them gives 4.
	/// </summary>
	public static int GetLocation (Building uc, int frag_id)
	{
		if (uc.plus_exp_cost_item_1 == frag_id)
		{
			return 1;
		}
		else if (uc.plus_exp_cost_item_2 == frag_id)
		{
			return 2;
		}
		else if (uc.plus_exp_cost_item_3 == frag_id)
		{
			return 3;
		}
		else
		{
			return 4;
		}
	}

	public void Initialize (ISFSObject dt, int frag_id, Building uc, ControlFight.VoidDelegate Del)
	{
		// The guide callback is rebuilt on each Initialize and runs after every successful load in
		// HandleAttackItem.
		mNewGuide = new NewGuide.VoidDel (NewGuideMain.Instance.gameObject.GetComponent<BuildingGuide> ().BuildSz);

		if (mTimer != null)
		{
			DestroyObject(mTimer);
			mTimer = null;
		}
		
		// The grid stays hidden until HandleAttackItem has filled the rows and turns it back on.
		uigrid.gameObject.SetActive(false);
		base.Initialize ();
		mDel = Del;
		Debug.Log ("frag_id" + frag_id + ",sz_sz_" + uc.type);

		title_name.spriteName = "sz_" + uc.type;
		cur_uc = uc;
		rob_frag_id = frag_id;
		SetName (title_Location, GetLocation (uc, frag_id));
		HandleAttackItem (dt);
	}

	/// <summary>
	/// Picks one of four title sprites from the slot number; any other value leaves the sprite as
	/// it was.
	/// </summary>
	private void SetName (UISprite fragName, int frag_index)
	{
		if (frag_index == 1)
		{
			fragName.spriteName = "word_kuen_chinese";
		}
		else if (frag_index == 2)
		{
			fragName.spriteName = "word_gen_chinese";
		}
		else if (frag_index == 3)
		{
			fragName.spriteName = "word_xun_chinese";
		}
		else if (frag_index == 4)
		{
			fragName.spriteName = "word_zhen_chinese";
		}
	}

	private void SetTime (int time)
	{
		// Nothing changes while the label is inactive. Otherwise 0 or less enables the button with
		// the localized refresh text, and a positive value disables it and shows the seconds left.
		if (mRefreshLabel.gameObject.activeInHierarchy)
		{
			if (time <= 0)
			{
				mRefresh.isEnabled = true;
				mRefreshLabel.text = Helper.GetLocalizationValue("refresh");
			}
			else
			{
				mRefresh.isEnabled = false;
				mRefreshLabel.text = time + "";
			}
		}
	}

	private void HandleAttackItem (ISFSObject dt)
	{
		int sync_error = dt.GetInt ("sync_error");
		// The list is cleared before the error check, so on a nonzero sync_error ItemList ends up
		// empty and the rows are not redrawn.
		ItemList.Clear ();
		if (sync_error == 0)
		{
			m_time = dt.GetInt ("time");
			// SetTime gets 0 here, not m_time, so the refresh button is shown enabled after each
			// load.
			SetTime(0);
			ISFSArray itemlist = dt.GetSFSArray ("item_list");
			for (int i = 0; i < itemlist.Size(); i++)
			{
				ISFSObject itemdt = itemlist.GetSFSObject(i);
				PveInfo item = new PveInfo (itemdt);
				ItemList.Add (item);
			}

			Debug.Log (dt.GetDump ());
			// HeroList comes from the same reply; showItemList matches its entries to rows by
			// user_id.
			Helper.UpdateList<UserHero> (dt, "hero_list", HeroList);
				Debug.Log ("HeroList" + HeroList.Count);

			showItemList ();
			uigrid.gameObject.SetActive(true);
			if (mNewGuide != null) {
				mNewGuide();
			}

		}
	}

	private void showItemList ()
	{
		// The grid has eight fixed children named "0" to "7". Rows past ItemList.Count are hidden,
		// and items beyond the eighth get no row.
		for (int i = 0; i < 8; i++) {
			GameObject pvpitem = uigrid.Find ("" + i).gameObject;
			if (i >= ItemList.Count)
			{
				pvpitem.gameObject.SetActive (false);
				continue;
			}
			
			PveInfo item = ItemList [i];
			pvpitem.transform.parent = uigrid;
			// Rows are stacked 250 units apart going down, e.g. row 3 sits at y = -750.
			pvpitem.transform.localPosition = new Vector3 (0, -250 * i, 0);
			pvpitem.transform.localScale = Vector3.one;
			pvpitem.SetActive (true);
			
			UIButton itemBtn = pvpitem.transform.Find ("Button").GetComponent<UIButton> ();
			// The PveInfo rides on the button so OnPvpItem can recover the opponent from the
			// sender.
			itemBtn.Data = item;
			UIEventListener.Get (itemBtn.gameObject).onClick = OnPvpItem;
			UILabel rank = pvpitem.transform.Find ("rank").GetComponent<UILabel>();
			rank.text = item.attack_top.ToString();
			
			UILabel name = pvpitem.transform.Find ("title/name").GetComponent<UILabel> ();
			name.text = item.user_name;
			
			UILabel LV = pvpitem.transform.Find ("title/lv").GetComponent<UILabel> ();
			LV.text = "Lv" + item.level;

			int userid = item.id;
			Debug.Log (userid);

			// A hero belongs to a row when its user_id equals the opponent's id. Only the first
			// three are drawn, and unused icon slots are hidden.
			List<UserHero> herolist = HeroList.FindAll (delegate(UserHero p) {
				return p.user_id == userid;
			});

			Debug.Log (herolist.Count);

			for (int j = 0; j < 3; j++)
			{
				Transform heroicon = pvpitem.transform.Find("heros/"+j);
				if (j < herolist.Count)
				{
					Helper.UpdateHero(heroicon, herolist[j].hero, 0, true);
				}
				else
				{
					heroicon.gameObject.SetActive(false);
				}
			}
		}
		mPanel.ResetPosition ();
	}

	/// <summary>
	/// Lowers the countdown by the elapsed time rounded to whole seconds and clamps it at 0; with
	/// m_time 5 and time 1.6 it becomes 3.
	/// </summary>
	private void TimeDel (float time)
	{
		if (m_time > 0)
		{
			m_time -= (int)Mathf.Round(time);
		}
		if (m_time <= 0)
		{
			m_time = 0;
		}
		SetTime(m_time);
	}

	protected void OnPvpItem (GameObject sender)
	{
		// Too little shiqi_count for the Pvp cost opens the lack-of-food page instead of a fight.
		if(GlobalData.userInfo.shiqi_count < mPvp.shiqi_count)
		{
			LackOfFoodUI ui = (LackOfFoodUI)BaseUI.OpenPage(Tags.lackOfFoodUI, true);
			ui.Initialize(4,false);
		}
		else
		{
			UIButton btn = sender.GetComponent<UIButton>();
			mbtn = btn;
			PveInfo item = (PveInfo) btn.Data;
			// ArrayList entries carry no names, so OnFight gets them only by position: fragment
			// id, building type, opponent, slot.
			ArrayList mlist = new ArrayList();
			mlist.Add(rob_frag_id);
			mlist.Add(cur_uc.type);
			mlist.Add(item);
			mlist.Add(GetLocation(cur_uc, rob_frag_id));
			ControlFight.mControlFight.OnFight(ControlFight.BattleType.LdPvp, mlist, CallFight);
		}
	}

	public void CallFight(object obj)
	{
		Debug.Log (NewGuideMain.Instance.Complete_tutorial + "," + NewGuideMain.Instance.Complete_Step);
		// Outside tutorial stage 5 the result is unboxed as an int, and result 1 clears the
		// countdown. In stage 5, only step 4 advances the building guide.
		if (NewGuideMain.Instance.Complete_tutorial != 5) {
			PveInfo item = (PveInfo)mbtn.Data;

			int result = (int)obj;

			if (result == 1) {
				m_time = 0;
			}
		} else {
			if (NewGuideMain.Instance.Complete_Step == 4) {
				NewGuideMain.Instance.gameObject.GetComponent<BuildingGuide> ().Plunder ();
			}
		}
		// This calls the parameterless Initialize inherited from BaseUI, not the four-argument
		// overload of this class.
		Initialize ();
	}
}
