/*
 * A quick buy-or-use panel that lists every item whose property_type equals the resource type it
 * was opened for, and lets the player buy or use the selected one. Initialize either shows a PvP
 * tip box in its place or calls HandleLoadItem, which rebuilds the grid with one child per item.
 * Each child is named by its list index and holds its Item in UIButton.Data. Selection state is
 * m_index, the child name, and mbtn, its button; OnSelect moves the halo and relabels the action
 * button. OnClickUse sends a buy or use request, and the response handlers read mbtn, so a button
 * must be resolved before a request goes out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

public class LackOfFoodUI : BaseUI
{

	/// <summary>
	/// Handed to each spawned item's UIDragScrollView, so dragging an item scrolls this view.
	/// </summary>
	private UIScrollView mUIScrollView;
	private Transform uigrid;
	public GameObject[] mBtn;
    public UILabel btn_name;
	public UILabel today_Num;
	/// <summary>
	/// The type passed to Initialize; HandleUseItem uses it to pick which userInfo count to
	/// overwrite from the response.
	/// </summary>
	private int cur_type;

	/// <summary>
	/// -1 means not yet computed; Initialize resets it, and the first UpdateItem call computes it
	/// for all items in that load.
	/// </summary>
	private int m_plusDepth;
	/// <summary>
	/// Button of the selected item; the buy and use response handlers read its Data, so OnSelect or
	/// OnClickUse must set it first.
	/// </summary>
	private UIButton mbtn;
	/// <summary>
	/// Index of the selected item, equal to its grid child's name; reset to 0 on each load so the
	/// first item starts selected.
	/// </summary>
	private int m_index;
    

	protected override void Awake()
	{
		base.Awake();
	    uigrid = transform.Find("food/scrollview/uigrid");
		// mBtn[0] is the buy/use action and mBtn[1] is back.
		UIEventListener.Get(mBtn[0].gameObject).onClick = OnClickUse;
		UIEventListener.Get(mBtn[1].gameObject).onClick = OnClickBack; 
    }

	protected void OnClickBack (GameObject sender) {
		CloseCurrentPage(true, Config.IsDestroy);
		// The previous page is reopened only while the battle camera is inactive; during a fight
		// the panel just closes.
		if(!ControlFight.mTileAni.mCamera.gameObject.activeInHierarchy)
		{
			OpenPreviousPage();
		}
	}

	protected void OnSelect(GameObject sender)
	{
		Debug.Log("sender"+sender.name);
		// Relies on UpdateItem naming each child by its index. Clicking the selected item again
		// returns early.
		int index = int.Parse(sender.name);
		if(m_index == index)
		{
			return;
		}
		var haloName="halo";
		// Looked up before m_index changes, so this finds the halo of the previously selected
		// item.
		Transform haloLast = uigrid.transform.Find(m_index+"/"+haloName);
		mbtn = uigrid.transform.Find(sender.name).GetComponent<UIButton>();
		var item = (Item)mbtn.Data;
		Transform halo = mbtn.transform.Find(haloName);
		
		haloLast.gameObject.SetActive(false);
		halo.gameObject.SetActive(true);
		SetBtnName(item);
		
		m_index = index;
	}

	private UserBag GetItemUserBag(int itemid)
	{
		// First bag entry for the item id with num >= 0, or null when there is none.
		return GlobalData.userBagList.Find(p => p.item.id == itemid & p.num >= 0);
	}
    
    private void SetUserBtnName(UserBag data)
    {
    	// The daily figure is Buy_Max_Num minus Buy_Min_Num; for example, 10 and 3 show "7".
    	today_Num.text = (data.item.Buy_Max_Num-data.item.Buy_Min_Num)+string.Empty;
		if (data == null || data.num <= 0)
        {
            btn_name.text = Helper.GetLocalizationValue("buy");
        }
        else
        {
            btn_name.text = Helper.GetLocalizationValue("use");
        }
    }
	    
    private void SetBtnName(Item Item)
    {
		var user_bag = GetItemUserBag(Item.id);
    	today_Num.text = (Item.Buy_Max_Num-Item.Buy_Min_Num)+string.Empty;
        // The label reads "buy" when there is no bag entry or its count is zero or below, and
        // "use" otherwise.
        if (user_bag == null || user_bag.num <= 0)
        {
            btn_name.text = Helper.GetLocalizationValue("buy");
        }
        else
        {
            btn_name.text = Helper.GetLocalizationValue("use");
        }
    }
    
	public void Initialize(int type = 1, bool no_pvp_tip = false)
    {
    	// The tip appears only for type 1 on a first PvP visit when not suppressed, and this page
    	// hides itself. Confirm goes to PvP; cancel reopens this page with no_pvp_tip true so the
    	// tip is skipped.
    	if (!no_pvp_tip && type == 1 && GlobalData.userInfo.is_first_go_pvp == 1)
		{
			var data = new SFSObject();
			data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
			data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_go_pvp_1"));
			data.PutUtfString("sure_btn_lbl", Helper.GetLocalizationValue("Tip_box_go_pvp_2"));
			data.PutUtfString("cancel_btn_lbl", Helper.GetLocalizationValue("Tip_box_go_pvp_use"));
			SmallUI.Instance.PopUpTipBox(data, null, OnGotoPvp, OnGotoLack, 3);
			this.gameObject.SetActive(false);
		}
		else
		{
	   	 	m_plusDepth =  -1;
			Debug.Log(m_plusDepth);
	        m_index = 0;
	        cur_type = type;
	        UpdateTitle(type);
	        HandleLoadItem(type);
		}
    }

	private void OnGotoPvp(object obj)
	{
		OpenFunctionPage(Tags.pvpUI);
		CloseCurrentPage(false, Config.IsDestroy);
		var item_ui = OpenPage(Tags.pvpAttackItemUI, true) as PvpAttackItemUI;
		item_ui.Initialize(ControlFight.BattleType.Pvp, false, true);
	}

	private void OnGotoLack(object obj)
	{
		var item_ui = OpenPage(Tags.lackOfFoodUI, true) as LackOfFoodUI;
		item_ui.Initialize(1, true);
	}
    	
	private void UpdateTitle(int type)
	{
		var title = string.Empty;
		if (type == 1)
			title = "Wheat";
		else if (type == 2)
			title = "Gold";
		else if (type == 3)
			title = "Silver";
		else if (type == 4)
			title = "Morale";
		else
			title = "Item";
		// labels[0] comes from BaseUI; the localized resource name fills the format, e.g. type 3
		// uses "Silver" and unknown types use "Item".
		labels[0].text = string.Format(Helper.GetLocalizationValue("lack_of_wheat_titile"), Helper.GetLocalizationValue(title));
	}
	    
	private void UpdateItem(int i,int type, Item itemdata)
	{
		var item = Instantiate(Resources.Load("Prefabs/UI/item/quick_buy_use_Item")) as GameObject;
		item.name = i+string.Empty;
		item.transform.parent = uigrid;
		// Items sit 205 units apart horizontally; index 2 lands at x = 410.
		item.transform.localPosition = new Vector3(205 * i, 0, 0);
		item.transform.localScale = Vector3.one;
		if (m_plusDepth == -1)
		{
			var max_depth = GetMaxDepth();
			var min_depth = GetMinDepth(item.transform);
			// If GetMaxDepth returns 20 and the item's GetMinDepth is 3, the offset is 18.
			// PlusAllWidgetsDepth then adds 18 to this and every later item's widgets.
			m_plusDepth = max_depth + 1 - min_depth;
		}
		PlusAllWidgetsDepth(item.transform, m_plusDepth);
		item.SetActive(true);

		var uibtn = item.GetComponent<UIButton>();
		var drag_scrollview = uibtn.GetComponent<UIDragScrollView>();
		drag_scrollview.scrollView = mUIScrollView; 
		uibtn.Data = itemdata;
		UIEventListener.Get(uibtn.gameObject).onClick = OnSelect;

		var userBag = GetItemUserBag(itemdata.id);
		
		// Only the item at m_index gets its halo lit and sets the action button text during a
		// load.
		if (i == m_index)
		{
			var halo = item.transform.Find("halo");
			halo.gameObject.SetActive(true);
			SetBtnName(itemdata);
		}

		var info = item.transform.Find("icons/info");
		var portrait = item.transform.Find("portrait").GetComponent<UISprite>();
		portrait.spriteName = itemdata.icon;
		var icon = info.transform.Find("icon").GetComponent<UISprite>();
		icon.spriteName = GetIconPath(type);
		icon.MakePixelPerfect();
		var label = info.transform.Find("Label").GetComponent<UILabel>();
		label.text = "+"+itemdata.effect;
		var num = item.transform.Find("num").GetComponent<UILabel>();
		if (userBag == null)
		{
			num.text = "0";
		}
		else
		{
			num.text = userBag.num.ToString();
		}
		var gold = item.transform.Find("icons/gold");
		icon = gold.transform.Find("icon").GetComponent<UISprite>();
		var golden = gold.transform.Find("Label").GetComponent<UILabel>();
		// A gold value of 0 shows the "money_2" price sprite; any other value shows "money_1".
		if(itemdata.gold ==0)
		{
			icon.spriteName = "money_2";
		}
		else
		{
			icon.spriteName = "money_1";
		}
		golden.text = itemdata.Price.ToString();
	}
    
	private string GetIconPath(int type)
	{
		var path = string.Empty;
		// Only type 1 and type 4 have a resource sprite; any other type gets an empty sprite name.
		if (type == 1)
			path = "money_3";
		else if (type == 4)
			path = "money_4";
		else
			path = string.Empty;  
			
		return path;
	}
    
	private void HandleLoadItem(int type)
	{
		var list = new List<Item>();
	    // The list order follows the enumeration order of GlobalData.ItemList, which sets each
	    // item's index and position.
	    foreach (DictionaryEntry entry in GlobalData.ItemList) 
		{
	        var item = (Item) entry.Value;
	        
	        if(item.property_type == type)
	        {
	        	list.Add(item);
	        }
	    }
		Debug.Log(list.Count);
		// With no matching items, the panel closes and a tip is shown instead.
		if (list.Count == 0)
		{
			OnClickBack(null);
			SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_message_40");
		}
		else
		{
			// DestroyImmediate lowers childCount at once; Destroy would defer removal to the end
			// of the frame, so this loop would never finish. Clearing first also keeps the reused
			// index names unique.
			while (uigrid.transform.childCount > 0) 
				DestroyImmediate(uigrid.transform.GetChild(0).gameObject);
			for (int i = 0,imax = list.Count; i < imax; i++) 
				UpdateItem(i, type,list[i]);
		}
	    
	}
    
    protected void OnClickUse(GameObject sender)
	{
		var data = new SFSObject();
		// The request carries only item_id.
		mbtn = uigrid.transform.Find(m_index+string.Empty).GetComponent<UIButton>();
		if (mbtn == null)
			return;
		var item = (Item)mbtn.Data;
		
		data.PutInt("item_id", item.id);
		var user_bag = GetItemUserBag(item.id);
		// Uses the same buy-or-use rule as SetBtnName.
		if (user_bag == null || user_bag.num <= 0)
		{
			NetworkManager.Instance.SendRequest(data, Comands.buyitem, true, HandleBuyItem);
		}
		else
		{
			NetworkManager.Instance.SendRequest(data, Comands.useItem, true, HandleUseItem);
		}
    }

	/// <summary>
	/// Refreshes the selected slot's count and price labels and the action button after a buy or
	/// use.
	/// </summary>
	private void UpdateItemShowNum()
	{
		var item = (Item)mbtn.Data;
		var user_bag = GetItemUserBag(item.id);
		var num = mbtn.transform.Find("num").GetComponent<UILabel>();
		if (user_bag == null)
		{
			num.text = "0";
		}
		else
		{
			num.text = user_bag.num.ToString();
		}
		var gold = mbtn.transform.Find("icons/gold/Label").GetComponent<UILabel>();
		if (user_bag != null)
			gold.text = user_bag.item.Price.ToString(); 
		mbtn = uigrid.transform.Find(m_index+string.Empty).GetComponent<UIButton>();
		SetBtnName(item);
	}
	    
	private void HandleBuyItem(ISFSObject dt)
	{
		var item = (Item)mbtn.Data;
		// ButEnd is passed as the completion callback with a quantity of 1.
		Helper.HandleBuyItem(dt, item, 1, ButEnd);
	}
	public void ButEnd()
	{
		UpdateItemShowNum();
	}
	    
    private void HandleUseItem(ISFSObject dt)
	{
		// sync_error 5 and any value other than 0 show failure tips; 0 is success.
		var error = dt.GetInt("sync_error");
		    Debug.Log(error);
		
		    if (error == 5)
		    {
		        SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_message_45");
		    }
		    else if (error == 0)
		    {
		        UIToast.Create(Helper.GetLocalizationValue("Item_use"));
				Debug.Log("UseSucceed"+cur_type);
				// Only the count matching cur_type is replaced with the server's value; other
				// types change nothing here.
				if (cur_type == 1)
					GlobalData.userInfo.wheat_count = dt.GetInt("wheat_count");
				else if (cur_type == 2)
					GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
				else if (cur_type == 3)
					GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
				else if (cur_type == 4)
				{
					GlobalData.userInfo.shiqi_count = dt.GetInt("shiqi_count");
					Debug.Log(GlobalData.userInfo.shiqi_count);
				}
				var item = (Item)mbtn.Data;
				var user_bag = GetItemUserBag(item.id);
				if (user_bag != null)
			    {
			        // The local bag count drops by one to match the use. With no bag entry, a tip
			        // appears but the refresh still runs.
			        user_bag.num--;
			    }
			    else
			    {
			        SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_message_54");
			    }
				
				UpdateItemShowNum();
				// After closing, the page recorded as last is re-initialized if it is the PVE item
				// page or the skill page.
				OnClickBack(null);
				if (BaseUI.GetLastPageTag() == Tags.pveItemUI)
				{
					var itemui = tagToUITable[Tags.pveItemUI] as PveItemUI;
					itemui.Initialize();
				}
				if (BaseUI.GetLastPageTag() == Tags.szSkillUI)
				{
					var szSkillUI = tagToUITable[Tags.szSkillUI] as SzSkillUI;
					szSkillUI.Initialize();
				}
				//刷新界面 item数量发生了变化
				if (UIManager.Instance.PvpFunctionsUI.gameObject.activeInHierarchy)
					UIManager.Instance.PvpFunctionsUI.Initialize();
				if (UIManager.Instance.userinfoUI.gameObject.activeInHierarchy)
					UIManager.Instance.userinfoUI.Initialize();
		    }
		    else
		    {
		        SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_message_47");
		    };
    }
    
	/// <summary>
	/// Empty overrides; base OnEnable and OnDisable are not called.
	/// </summary>
	protected override void OnEnable()
	{
		
	}
	
	protected override void OnDisable()
	{
		
	}
	
	protected override void RefreshUI()
	{
		base.RefreshUI();
	}
}
