/*
 * Drives a bag screen with hero, item, weapon, armor and skill tabs. Tab buttons 0 to 4 pick the
 * tab, button 5 opens details, 6 sells, 7 enters batch-sale mode and 8 uses an item. Each tab
 * click reloads data from GlobalData, where heroes and equipment are split into five star-grade
 * lists and bags are copied as a snapshot, and DisplayItems then rebuilds the views: one paged row
 * of eight per star grade, or a pooled grid for items. Outside sale mode a single entity is
 * tracked in the lastSelected fields; in sale mode (isSell) clicks and row checkboxes fill the
 * selected lists that UpdateSellInfo totals. Selling updates GlobalData before sending its
 * request, while item use sends first and applies the server's reply in HandleUseItem; both end by
 * calling Initialize to redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Sfs2X.Entities.Data;

/// <summary>
/// Screen component; the buttons array (indices 0 to 8) and labels[0] used below are inherited from
/// BaseUI and are wired in OnEnable.
/// </summary>
public class HeroBagUI : BaseUI
{
	/// <summary>
	/// Tab kinds. Item to Skill take the implicit values 2 to 5, and DisplayItems receives these
	/// values as ints, so renumbering changes which branch DisplayItems draws.
	/// </summary>
	public enum BagStoreType : byte{
		None = 0,
		Hero = 1,
		Item,
		Weapon,
		Armor,
        Skill
	}
	/// <summary>
	/// The item tab grid uses itemPrefab views pooled in itemList under itemParent; itemTargetTrans
	/// is handed to Helper.GetNewItem along with them.
	/// </summary>
	public GameObject itemPrefab;
	public Transform itemParent;
	public Transform itemTargetTrans;
	/// <summary>
	/// Exactly one of itemRegion, otherRegion and skillRegion is active at a time, chosen by the
	/// clicked tab's GameObject name in OnSelectStoreTypeAction.
	/// </summary>
	public GameObject itemRegion;
	public GameObject otherRegion;
    public GameObject skillRegion;
	/// <summary>
	/// Parent of the star-grade rows. Its children are destroyed and rebuilt on every non-item
	/// DisplayItems call, and it carries the UITable used by the reposition helpers.
	/// </summary>
	public Transform otherParent;
	public GameObject starItemPrefab;
	public GameObject heroItemPrefab;
	public GameObject equipItemPrefab;
	/// <summary>
	/// firstPage is the normal view and secondPage the batch-sale view, which holds the Info
	/// summary panel.
	/// </summary>
	public GameObject firstPage;
	public GameObject secondPage;
	/// <summary>
	/// Bottom bar, background and time panel of the item tab, shown only when at least one bag
	/// entry is displayed.
	/// </summary>
	public GameObject itemPageBottom;
	public GameObject itemPageBg;
	public GameObject itemPageTime;
    /// <summary>
    /// Sale-mode filters for heroes without or with a skill; changing either one reloads the hero
    /// lists through OnSellHeroToggleChanged.
    /// </summary>
    public UIToggle noSkillHeroToggle;
    public UIToggle hasSkillHeroToggle;

	
	/// <summary>
	/// Stays None only until the first tab is chosen; Initialize maps None to the item tab.
	/// </summary>
	private BagStoreType curBagStoreType = BagStoreType.None;
    /// <summary>
    /// Pool of item-tab views reused by Helper.GetNewItem; these views are hidden, not destroyed.
    /// </summary>
    private List<Transform> itemList = new List<Transform>();
	
	/// <summary>
	/// Hero lists per grade, rebuilt by GetHeroData; display row j shows the list for grade 5 - j.
	/// </summary>
	private List<UserHero> starOneHeroList;
	private List<UserHero> starTwoHeroList;
	private List<UserHero> starThreeHeroList;
	private List<UserHero> starFourHeroList;
	private List<UserHero> starFiveHeroList;
	
	/// <summary>
	/// Equipment lists per star level for the equipment type currently shown (weapon or armor),
	/// rebuilt by GetEquipData.
	/// </summary>
	private List<UserEquipment> starOneEquipList;
	private List<UserEquipment> starTwoEquipList;
	private List<UserEquipment> starThreeEquipList;
	private List<UserEquipment> starFourEquipList;
	private List<UserEquipment> starFiveEquipList;
	
	/// <summary>
	/// Snapshot of GlobalData.userBagList taken by GetItemData.
	/// </summary>
	private List<UserBag> bagList;
	
	/// <summary>
	/// One-based page and page count per row. The suffix follows display order, so curPage_1
	/// belongs to row "0" (five stars) and curPage_5 to row "4" (one star).
	/// </summary>
	private int curPage_1 = 1;
	private int maxPage_1 = 1;
	
	private int curPage_2 = 1;
	private int maxPage_2 = 1;
	
	private int curPage_3 = 1;
	private int maxPage_3 = 1;
	
	private int curPage_4 = 1;
	private int maxPage_4 = 1;
	
	private int curPage_5 = 1;
	private int maxPage_5 = 1;
	
	/// <summary>
	/// Single selection outside sale mode: the highlighted view plus whichever entity field matches
	/// the current tab.
	/// </summary>
	private Transform lastSelectedItem = null;
	private UserHero lastSelectedHero = null;
	private UserEquipment lastSelectedEquip = null;
	private UserBag lastSelectedBag = null;
	
	/// <summary>
	/// True while the batch-sale page is shown. Tab buttons 0 to 3 reset it before their tab
	/// handler runs.
	/// </summary>
	private bool isSell = false;
	
	/// <summary>
	/// Sale selections, kept across the pages of a row. Equipment goes to the weapon or armor list
	/// by equipment.type.
	/// </summary>
	private List<UserHero> selectedHeroList = new List<UserHero>();
	private List<UserEquipment> selectedArmorList = new List<UserEquipment>();
	private List<UserEquipment> selectedWeaponrList = new List<UserEquipment>();
	
	/// <summary>
	/// Views on each row's current page, indexed by page slot 0 to 7 and filled by DisplayItems.
	/// The suffix is the star level, so hero_trans_5 pairs with row "0".
	/// </summary>
	private Transform[] hero_trans_1 = new Transform[8];
	private Transform[] hero_trans_2 = new Transform[8];
	private Transform[] hero_trans_3 = new Transform[8];
	private Transform[] hero_trans_4 = new Transform[8];
	private Transform[] hero_trans_5 = new Transform[8];
	
	/// <summary>
	/// Same layout as the hero view arrays, but holding equipment views.
	/// </summary>
	private Transform[] equip_trans_1 = new Transform[8];
	private Transform[] equip_trans_2 = new Transform[8];
	private Transform[] equip_trans_3 = new Transform[8];
	private Transform[] equip_trans_4 = new Transform[8];
	private Transform[] equip_trans_5 = new Transform[8];

    /// <summary>
    /// When true, the next OnSelectStoreTypeAction outside sale mode also clears the lastSelected
    /// fields; HandleUseItem sets it to false to keep them.
    /// </summary>
    private bool isResetSelection = true;

    /// <summary>
    /// Draws the skill tab; fetched in Awake.
    /// </summary>
    private WxSkillHeroSelectionUI wxSkillHeroSelectionUI;

	protected override void Awake()
	{
		base.Awake();
        // GetComponent searches only this GameObject, so the skill selection component must sit on
        // the same object as this one.
        wxSkillHeroSelectionUI = GetComponent<WxSkillHeroSelectionUI>();
	}

	protected override void OnEnable()
	{
		base.OnEnable ();
		// Initialize runs before the handlers below are added, so its replayed tab click does not
		// pass through OnSwitchSellState.
		Initialize();
		
		// OnSwitchSellState is added to tabs 0 to 3 before OnSelectStoreTypeAction, and a
		// multicast delegate runs its handlers in the order they were added. So isSell is already
		// false when the tab handler checks it, and a tab click leaves sale mode. The skill tab,
		// buttons[4], does not get this reset.
		UIEventListener.Get(buttons[0]).onClick += OnSwitchSellState;
		UIEventListener.Get(buttons[1]).onClick += OnSwitchSellState;
		UIEventListener.Get(buttons[2]).onClick += OnSwitchSellState;
		UIEventListener.Get(buttons[3]).onClick += OnSwitchSellState;
		
		UIEventListener.Get(buttons[0]).onClick += OnSelectStoreTypeAction;
		UIEventListener.Get(buttons[1]).onClick += OnSelectStoreTypeAction;
		UIEventListener.Get(buttons[2]).onClick += OnSelectStoreTypeAction;
		UIEventListener.Get(buttons[3]).onClick += OnSelectStoreTypeAction;
		UIEventListener.Get(buttons[4]).onClick += OnSelectStoreTypeAction;
		
		// Buttons 5 to 8 are detail, single sale, batch sale and use item.
		UIEventListener.Get(buttons[5]).onClick += OnDetailAction;
		UIEventListener.Get(buttons[6]).onClick += OnSaleAction;
		UIEventListener.Get(buttons[7]).onClick += OnBatchSaleAction;
		UIEventListener.Get(buttons[8]).onClick += OnUseItemAction;
        // These toggle handlers are paired with the removals in OnDisable.
        EventDelegate.Add(noSkillHeroToggle.onChange, OnSellHeroToggleChanged);
        EventDelegate.Add(hasSkillHeroToggle.onChange, OnSellHeroToggleChanged);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
        // Only the pooled item views are hidden here; the star-grade rows under otherParent stay
        // until the next DisplayItems destroys them.
        ClearBag();
        EventDelegate.Remove(noSkillHeroToggle.onChange, OnSellHeroToggleChanged);
        EventDelegate.Remove(hasSkillHeroToggle.onChange, OnSellHeroToggleChanged);
	}
	
	/// <summary>
	/// Clears the click handlers of the pooled item views, which DisplayItems sets each time it
	/// shows them.
	/// </summary>
	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
		foreach(var item in itemList)
		{
			UIEventListener.Get(item.gameObject).onClick = null;
		}
	}

	/// <summary>
	/// Registered on tabs 0 to 3 ahead of OnSelectStoreTypeAction, so a tab click leaves sale mode
	/// before the tab is redrawn.
	/// </summary>
	private void OnSwitchSellState(GameObject sender)
	{
		isSell = false;
	}
	
	/// <summary>
	/// Handler for the checkbox on row "0" (five stars). It copies the value of the toggle that
	/// fired (UIToggle.current) onto that row's checkbox, then selects or clears every entry on the
	/// row's current page. Heroes go through SelectDeSelectPageHeros; weapon, armor and any other
	/// tab take the equipment path.
	/// </summary>
	private void OnStarFiveStateChangeAction()
	{
		// Find goes by row name, which DisplayItems sets to the row index j.
		UIToggle trigger = otherParent.Find("0/Checkbox").GetComponent<UIToggle>();
		trigger.value = UIToggle.current.value;
		if(curBagStoreType == BagStoreType.Hero)
		{
			SelectDeSelectPageHeros(trigger.value, curPage_1, starFiveHeroList, hero_trans_5);
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
			SelectDeSelectPageEquips(trigger.value, curPage_1, starFiveEquipList, equip_trans_5);
		}
		else
		{
			SelectDeSelectPageEquips(trigger.value, curPage_1, starFiveEquipList, equip_trans_5);
		}
	}
	
	/// <summary>
	/// Same as the five-star handler, for row "1": the four-star lists, curPage_2 and the view
	/// arrays with suffix 4.
	/// </summary>
	private void OnStarFourStateChangeAction()
	{
		UIToggle trigger = otherParent.Find("1/Checkbox").GetComponent<UIToggle>();
		trigger.value = UIToggle.current.value;
		if(curBagStoreType == BagStoreType.Hero)
		{
			SelectDeSelectPageHeros(trigger.value, curPage_2, starFourHeroList, hero_trans_4);
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
			SelectDeSelectPageEquips(trigger.value, curPage_2, starFourEquipList, equip_trans_4);
		}

		else
		{
			SelectDeSelectPageEquips(trigger.value, curPage_2, starFourEquipList, equip_trans_4);
		}
	}
	
	/// <summary>
	/// Same as the five-star handler, for row "2": the three-star lists, curPage_3 and the view
	/// arrays with suffix 3.
	/// </summary>
	private void OnStarThreeStateChangeAction()
	{
		UIToggle trigger = otherParent.Find("2/Checkbox").GetComponent<UIToggle>();
		trigger.value = UIToggle.current.value;
		if(curBagStoreType == BagStoreType.Hero)
		{
			SelectDeSelectPageHeros(trigger.value, curPage_3, starThreeHeroList, hero_trans_3);
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
			SelectDeSelectPageEquips(trigger.value, curPage_3, starThreeEquipList, equip_trans_3);
		}
		else 
		{
			SelectDeSelectPageEquips(trigger.value, curPage_3, starThreeEquipList, equip_trans_3);
		}
	}
	
	/// <summary>
	/// Same as the five-star handler, for row "3": the two-star lists, curPage_4 and the view
	/// arrays with suffix 2.
	/// </summary>
	private void OnStarTwoStateChangeAction()
	{
		UIToggle trigger = otherParent.Find("3/Checkbox").GetComponent<UIToggle>();
		trigger.value = UIToggle.current.value;
		if(curBagStoreType == BagStoreType.Hero)
		{
			SelectDeSelectPageHeros(trigger.value, curPage_4, starTwoHeroList, hero_trans_2);
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
			SelectDeSelectPageEquips(trigger.value, curPage_4, starTwoEquipList, equip_trans_2);
		}
		else
		{
			SelectDeSelectPageEquips(trigger.value, curPage_4, starTwoEquipList, equip_trans_2);
		}
	}
	
	/// <summary>
	/// Same as the five-star handler, for row "4": the one-star lists, curPage_5 and the view
	/// arrays with suffix 1.
	/// </summary>
	private void OnStarOneStateChangeAction()
	{
		UIToggle trigger = otherParent.Find("4/Checkbox").GetComponent<UIToggle>();
		trigger.value = UIToggle.current.value;
		if(curBagStoreType == BagStoreType.Hero)
		{
			SelectDeSelectPageHeros(trigger.value, curPage_5, starOneHeroList, hero_trans_1);
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
			SelectDeSelectPageEquips(trigger.value, curPage_5, starOneEquipList, equip_trans_1);
		}
		else
		{
			SelectDeSelectPageEquips(trigger.value, curPage_5, starOneEquipList, equip_trans_1);
		}
	}
	
	
	/// <summary>
	/// Applies a row checkbox to one page. For page 2 of an 11-hero list, start is 8 and end is 8 +
	/// Clamp(3, 0, 8) = 11, so indices 8 to 10 are covered. The clamp's lower bound of 0 makes a
	/// page past the end do nothing. Each hero is added to or removed from selectedHeroList without
	/// creating duplicates, and its view is found by id in heroTransforms and refreshed.
	/// </summary>
	private void SelectDeSelectPageHeros(bool state, int page, List<UserHero> heroList, Transform[] heroTransforms)
	{
		if(heroList != null)
		{
			int displayStartIndex = (page - 1) * 8;
			int displayEndIndex = displayStartIndex + Mathf.Clamp(heroList.Count - displayStartIndex, 0, 8);
			for(int i = displayStartIndex; i < displayEndIndex; i++)
			{
				UserHero h = heroList[i];

				Transform hTrans = GetHeroTransById(h.id, heroTransforms);

				if(state)
				{
					if(!selectedHeroList.Contains(h))
					{
						selectedHeroList.Add(h);
					}
					
				}
				else
				{
					if(selectedHeroList.Contains(h))
					{
						selectedHeroList.Remove(h);
					}
					
				}
				
				// UpdateSellInfo recomputes the totals from scratch on each pass, so the last call
				// reflects the whole page.
				UpdateHeroItems(hTrans, h, state);
                ShowSkillNameAndLevel(hTrans,h);
				UpdateSellInfo();
			}
		}
	}

    /// <summary>
    /// Linear search of the eight page slots for the view whose UIButton.Data equals the id; this
    /// is the same Data that OnSelectAction reads as the entity id. Returns null when no slot
    /// matches. Also used with equipment ids.
    /// </summary>
    private Transform GetHeroTransById(int uh_id,Transform[] heroTrans)
    {
        Transform hTrans = null;
        foreach (Transform tran in heroTrans)
        {
            UIButton button_id = tran.GetComponent<UIButton>();
            if ((int)button_id.Data == uh_id)
            {
                hTrans = tran;
                break;
            }
        }
        return hTrans;
    }

    /// <summary>
    /// Equipment counterpart of the hero version. It uses the same page range but toggles each
    /// view's halo directly, and files each item under selectedWeaponrList when equipment.type is 0
    /// and under selectedArmorList otherwise.
    /// </summary>
    private void SelectDeSelectPageEquips(bool state, int page, List<UserEquipment> heroList, Transform[] heroTransforms)
	{
		if(heroList != null)
		{
			int displayStartIndex = (page - 1) * 8;
			int displayEndIndex = displayStartIndex + Mathf.Clamp(heroList.Count - displayStartIndex, 0, 8);
			for(int i = displayStartIndex; i < displayEndIndex; i++)
			{
				UserEquipment e = heroList[i];
				Transform hTrans = GetHeroTransById(e.id,heroTransforms);
				
				GameObject halo = hTrans.Find("halo").gameObject;
				halo.SetActive(state);
				
				if(state)
				{
					if(e.equipment.type == 0)
					{
						if(!selectedWeaponrList.Contains(e))
						{
							selectedWeaponrList.Add(e);
						}
					}
					else
					{
						if(!selectedArmorList.Contains(e))
						{
							selectedArmorList.Add(e);
						}
					}
					
				}
				else
				{
					if(e.equipment.type == 0)
					{
						if(selectedWeaponrList.Contains(e))
						{
							selectedWeaponrList.Remove(e);
						}
					}
					else
					{
						if(selectedArmorList.Contains(e))
						{
							selectedArmorList.Remove(e);
						}
					}
				}
				UpdateSellInfo();
			}
		}
	}
	
	/// <summary>
	/// Resets the single selection and sale mode, then replays a click on the current tab's button
	/// so that tab is reloaded and drawn. A store type of None or Item opens the item tab.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize ();

		lastSelectedItem = null;
		lastSelectedHero = null;
		lastSelectedEquip = null;
		lastSelectedBag = null;
		
		isSell = false;
        // Set to true so the replayed click also clears the lastSelected fields in
        // OnSelectStoreTypeAction.
        isResetSelection = true;
		if(curBagStoreType == BagStoreType.None)
		{
			OnSelectStoreTypeAction(buttons[1]);
		}
		else if(curBagStoreType == BagStoreType.Item)
		{
			OnSelectStoreTypeAction(buttons[1]);
		}
		else if(curBagStoreType == BagStoreType.Hero)
		{
			OnSelectStoreTypeAction(buttons[0]);
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
			OnSelectStoreTypeAction(buttons[2]);
		}
		else if(curBagStoreType == BagStoreType.Armor)
		{
			OnSelectStoreTypeAction(buttons[3]);
		}

        else if (curBagStoreType == BagStoreType.Skill)
        {
            OnSelectStoreTypeAction(buttons[4]);
        }


        // The batch-sale button is shown only once NewGuideMain reports that the guide has ended.
        if (NewGuideMain.Instance.IsGuideEnd)
        {
            buttons[7].gameObject.SetActive(true);
        }
        else
        {
            buttons[7].gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Hides every pooled item view without destroying it, so GetNewItem can reuse them.
	/// </summary>
	private void ClearBag()
	{
        foreach (Transform item in itemList)
        {
            item.gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Tab switch keyed on the sender's GameObject name, not on its buttons index. Outside sale
	/// mode it returns to the normal page and drops all sale selections; in sale mode those
	/// selections persist. It then shows one region, highlights the tab, reloads that tab's data
	/// and redraws it. The skill tab hands drawing to WxSkillHeroSelectionUI.
	/// </summary>
	private void OnSelectStoreTypeAction(GameObject sender)
	{
		string name = sender.name;
		if(!isSell)
		{
			firstPage.SetActive(true);
			secondPage.SetActive(false);
			secondPage.transform.Find("Info").gameObject.SetActive(false);
			
			selectedHeroList.Clear();
			selectedWeaponrList.Clear();
			selectedArmorList.Clear();

			if(isResetSelection)
			{
				lastSelectedItem = null;
				lastSelectedHero = null;
				lastSelectedEquip = null;
				lastSelectedBag = null;
			}
		}

		// Region choice: Button_item shows itemRegion, Button_skill shows skillRegion, and any
		// other name shows otherRegion.
		if(name != "Button_item" && name != "Button_skill")
		{
			itemRegion.SetActive(false);
            skillRegion.SetActive(false);
			otherRegion.SetActive(true);
		}
		else if (name == "Button_item")
		{
			itemRegion.SetActive(true);
			otherRegion.SetActive(false);
            skillRegion.SetActive(false);
		}
        else
        {
            itemRegion.SetActive(false);
            otherRegion.SetActive(false);
            skillRegion.SetActive(true);
        }
		
		if(name == "Button_hero")
		{
			curBagStoreType = BagStoreType.Hero;
			IsSelectTab(buttons[0].transform, true);
			IsSelectTab(buttons[1].transform, false);
			IsSelectTab(buttons[2].transform, false);
			IsSelectTab(buttons[3].transform, false);
            IsSelectTab(buttons[4].transform, false);
			// Data must be loaded before DisplayItems reads the grade lists; GetHeroData also
			// resets every row's page to 1.
			GetHeroData();
			DisplayItems<UserHero>((int)BagStoreType.Hero);
		}
		else if(name == "Button_item")
		{
			curBagStoreType = BagStoreType.Item;
			IsSelectTab(buttons[0].transform, false);
			IsSelectTab(buttons[1].transform, true);
			IsSelectTab(buttons[2].transform, false);
			IsSelectTab(buttons[3].transform, false);
            IsSelectTab(buttons[4].transform, false);
			GetItemData();
			DisplayItems<UserBag>((int)BagStoreType.Item);
		}
		else if(name == "Button_equ")
		{
			curBagStoreType = BagStoreType.Weapon;
			IsSelectTab(buttons[0].transform, false);
			IsSelectTab(buttons[1].transform, false);
			IsSelectTab(buttons[2].transform, true);
			IsSelectTab(buttons[3].transform, false);
            IsSelectTab(buttons[4].transform, false);
			// The weapon tab passes type 0 and the armor tab passes 1, matching the equipment.type
			// 0 that SelectDeSelectPageEquips and OnSelectAction treat as weapons.
			GetEquipData(0);
			DisplayItems<UserEquipment>((int)BagStoreType.Weapon);
		}
		else if(name == "Button_armor")
		{
			curBagStoreType = BagStoreType.Armor;
			IsSelectTab(buttons[0].transform, false);
			IsSelectTab(buttons[1].transform, false);
			IsSelectTab(buttons[2].transform, false);
			IsSelectTab(buttons[3].transform, true);
            IsSelectTab(buttons[4].transform, false);
			GetEquipData(1);
			DisplayItems<UserEquipment>((int)BagStoreType.Armor);
		}

        else if (name == "Button_skill")
        {
            curBagStoreType = BagStoreType.Skill;
            IsSelectTab(buttons[0].transform, false);
            IsSelectTab(buttons[1].transform, false);
            IsSelectTab(buttons[2].transform, false);
            IsSelectTab(buttons[3].transform, false);
            IsSelectTab(buttons[4].transform, true);

            wxSkillHeroSelectionUI.UpdateSkillSelectionPage();
        }
	}
	
	/// <summary>
	/// The pager sits two levels below its row, so sender.transform.parent.parent.name is the row
	/// index "0" to "4". If that row is past page 1, its page drops by one and the current tab is
	/// redrawn with isResetPos false, which keeps the scroll position. On the item tab nothing is
	/// redrawn.
	/// </summary>
	private void OnPreviousPageAction(GameObject sender)
	{
		string starStr = sender.transform.parent.parent.name;
		bool shouldUpdateData = false;
		int starPage = 0;
		List<UserHero> heroList = null;
		List<UserEquipment> equipList = null;

		if(starStr == "0")
		{
			if(curPage_1 > 1)
			{
				starPage = curPage_1;
				heroList = starFiveHeroList;
				equipList = starFiveEquipList;
				// The clamp keeps the page in the range 1 to maxPage_1; from page 3 of 3 it gives
				// 2.
				curPage_1 = Mathf.Clamp(curPage_1 - 1, 1, maxPage_1);
                shouldUpdateData = true;
			}
		}
		else if(starStr == "1")
		{
			if(curPage_2 > 1)
			{
				starPage = curPage_2;
				heroList = starFourHeroList;
				equipList = starFourEquipList;
				curPage_2 = Mathf.Clamp(curPage_2 - 1, 1, maxPage_2);
				shouldUpdateData = true;
			}
		}
		else if(starStr == "2")
		{
			if(curPage_3 > 1)
			{
				starPage = curPage_3;
				heroList = starThreeHeroList;
				equipList = starThreeEquipList;
				curPage_3 = Mathf.Clamp(curPage_3 - 1, 1, maxPage_3);
				shouldUpdateData = true;
			}
		}
		else if(starStr == "3")
		{
			if(curPage_4 > 1)
			{
				starPage = curPage_4;
				heroList = starTwoHeroList;
				equipList = starTwoEquipList;
				curPage_4 = Mathf.Clamp(curPage_4 - 1, 1, maxPage_4);
				shouldUpdateData = true;
			}
		}
		else if(starStr == "4")
		{
			if(curPage_5 > 1)
			{
				starPage = curPage_5;
				heroList = starOneHeroList;
				equipList = starOneEquipList;
				curPage_5 = Mathf.Clamp(curPage_5 - 1, 1, maxPage_5);
				shouldUpdateData = true;
			}
		}
		
		if(shouldUpdateData)
		{
			int displayStartIndex = (starPage - 1) * 8;
			
			// The redraw destroys every row view, so the highlighted view reference is dropped
			// here along with the tab's selected entity.
			lastSelectedItem = null;

			if(curBagStoreType == BagStoreType.Hero)
			{
				lastSelectedHero = null;
				DisplayItems<UserHero>((int)BagStoreType.Hero, false);
			}
			else if(curBagStoreType == BagStoreType.Item)
			{

			}
			else if(curBagStoreType == BagStoreType.Weapon)
			{
				lastSelectedEquip = null;
				DisplayItems<UserEquipment>((int)BagStoreType.Weapon, false);
			}
			else if(curBagStoreType == BagStoreType.Armor)
			{
				lastSelectedEquip = null;
				DisplayItems<UserEquipment>((int)BagStoreType.Armor, false);
			}
		}

	}
	
	/// <summary>
	/// Mirror of OnPreviousPageAction that moves one page forward while the row is below its
	/// maxPage; for example, row "2" on page 1 of 3 moves to page 2. It clears the tab's selected
	/// entity but not lastSelectedItem.
	/// </summary>
	private void OnNextPageAction(GameObject sender)
	{
		string starStr = sender.transform.parent.parent.name;
		bool shouldUpdateData = false;
		int starPage = 0;
		List<UserHero> heroList = null;
		List<UserEquipment> equipList = null;
		
		if(starStr == "0")
		{
			if(curPage_1 < maxPage_1)
			{
				starPage = curPage_1;
				heroList = starFiveHeroList;
				equipList = starFiveEquipList;
				curPage_1 = Mathf.Clamp(curPage_1 + 1, 1, maxPage_1);
                shouldUpdateData = true;
			}
		}
		else if(starStr == "1")
		{
			if(curPage_2 < maxPage_2)
			{
				starPage = curPage_2;
				heroList = starFourHeroList;
				equipList = starFourEquipList;
				curPage_2 = Mathf.Clamp(curPage_2 + 1, 1, maxPage_2);
				shouldUpdateData = true;
			}
		}
		else if(starStr == "2")
		{
			if(curPage_3 < maxPage_3)
			{
				starPage = curPage_3;
				heroList = starThreeHeroList;
				equipList = starThreeEquipList;
				curPage_3 = Mathf.Clamp(curPage_3 + 1, 1, maxPage_3);
				shouldUpdateData = true;
			}
		}
		else if(starStr == "3")
		{
			if(curPage_4 < maxPage_4)
			{
				starPage = curPage_4;
				heroList = starTwoHeroList;
				equipList = starTwoEquipList;
				curPage_4 = Mathf.Clamp(curPage_4 + 1, 1, maxPage_4);
				shouldUpdateData = true;
			}
		}
		else if(starStr == "4")
		{
			if(curPage_5 < maxPage_5)
			{
				starPage = curPage_5;
				heroList = starOneHeroList;
				equipList = starOneEquipList;
				curPage_5 = Mathf.Clamp(curPage_5 + 1, 1, maxPage_5);
				shouldUpdateData = true;
			}
		}
		
		if(shouldUpdateData)
		{
			int displayStartIndex = (starPage - 1) * 8;
			
			if(curBagStoreType == BagStoreType.Hero)
			{
				lastSelectedHero = null;
				DisplayItems<UserHero>((int)BagStoreType.Hero, false);
			}
			else if(curBagStoreType == BagStoreType.Item)
			{

			}
			else if(curBagStoreType == BagStoreType.Weapon)
			{
				lastSelectedEquip = null;
				DisplayItems<UserEquipment>((int)BagStoreType.Weapon, false);
			}
			else if(curBagStoreType == BagStoreType.Armor)
			{
				lastSelectedEquip = null;
				DisplayItems<UserEquipment>((int)BagStoreType.Armor, false);
			}
		}
	}
	
	/// <summary>
	/// Opens the detail page for the selected hero, or for the selected weapon or armor. Without a
	/// selection, or on the item tab, nothing happens.
	/// </summary>
	private void OnDetailAction(GameObject sender)
	{

		if(curBagStoreType == BagStoreType.Hero)
		{
			if(lastSelectedHero != null)
			{
				HeroDetailUITwo page = (HeroDetailUITwo)BaseUI.OpenPage(Tags.heroDetailPage2, true);
                page.selectedUserHero = lastSelectedHero;
                page.Initialize();
			}
		}
		else if(curBagStoreType == BagStoreType.Item)
		{
			
		}
		else if(curBagStoreType == BagStoreType.Weapon || curBagStoreType == BagStoreType.Armor)
        {
			if(lastSelectedEquip != null)
			{
				EquipUITwo page = (EquipUITwo)BaseUI.OpenPage(Tags.equipUI2, true);


				// The owning hero depends on the active line-up: 1 reads hero_id, 2 reads
				// hero_id_1, and any other value leaves 0. That id is looked up in
				// GlobalData.UserHeroList and the result is passed to the page together with the
				// equipment.
				int hid = 0;
				if(GlobalData.userInfo.cur_line_up == 1)
				{
					hid = lastSelectedEquip.hero_id;
				}
				else if(GlobalData.userInfo.cur_line_up == 2)
				{
					hid = lastSelectedEquip.hero_id_1;
				}
				
				UserHero uh = Helper.GetUserHeroById(hid, GlobalData.UserHeroList);
                UserEquipment ue = Helper.GetUserEquipmentById(lastSelectedEquip.id);

				page.Initialize(uh, ue);
			}
		}
	}
	
	/// <summary>
	/// Sells the sale selection of the current tab. If any selected hero has grade 4 or more, or
	/// any selected equipment has star_level 4 or more, nothing is sold yet; a tip box opens with
	/// SellHero or SellEquip as its callback. Otherwise the sale runs here: prices are summed and
	/// entries removed from GlobalData, and once sellDone is set the silver is credited, a toast is
	/// shown, the screen is reset and the sell request is sent.
	/// </summary>
	private void OnSaleAction(GameObject sender)
	{
		// type is sent to the server: 0 for heroes and 1 for weapons and armor.
		int type = 0;
		int[] sell_ids = null;
		int silver_all = 0;

        bool sellDone = false;
		if(curBagStoreType == BagStoreType.Hero)
		{
            if (selectedHeroList.Count > 0)
            {
                bool hasAdvHero = false;
                foreach (UserHero item in selectedHeroList)
                {
                    if (item.hero.grade >= 4)
                    {
                        hasAdvHero = true;
                        break;
                    }
                }
                if (!hasAdvHero)
                {
                    sellDone = true;

                    type = 0;
                    int indx = 0;
                    sell_ids = new int[selectedHeroList.Count];
                    foreach (UserHero h in selectedHeroList)
                    {
                        // The sell price comes from starLevelList, keyed "grade_level": a grade 3
                        // hero at level 12 reads "3_12". Prices accumulate in silver_all while ids
                        // fill sell_ids in list order.
                        StarLevel sl = (StarLevel)GlobalData.starLevelList[h.hero.grade + "_" + h.level];
                        silver_all += sl.sell_price;

                        sell_ids[indx] = h.id;

                        // The hero is removed from GlobalData.UserHeroList before the server is
                        // told, so the redraw below no longer shows it.
                        Helper.DeleteUserHeroById(h.id, GlobalData.UserHeroList);

                        indx++;
                    }

                    selectedHeroList.Clear();
                    isResetSelection = true;

                    // Redraws the hero tab while isSell is still true, so the sale layout stays
                    // until Initialize below leaves sale mode.
                    OnSelectStoreTypeAction(buttons[0]);

                }
                else
                {
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_56", null, SellHero, null, 4, null);
                }
            }
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
            if (selectedWeaponrList.Count > 0)
            {
                bool hasAdvWeapon = false;
                foreach (var item in selectedWeaponrList)
                {
                    if (item.equipment.star_level >= 4)
                    {
                        hasAdvWeapon = true;
                        break;
                    }
                }

                if (!hasAdvWeapon)
                {
                    sellDone = true;
                    type = 1;
                    int indx = 0;
                    sell_ids = new int[selectedWeaponrList.Count];
                    foreach (UserEquipment e in selectedWeaponrList)
                    {
                        // The equipment price is keyed "star_level_level" in equipStarLevelList; a
                        // 2-star item at level 5 reads "2_5".
                        EquipStarLevel sl = (EquipStarLevel)GlobalData.equipStarLevelList[e.equipment.star_level + "_" + e.level];
                        silver_all += sl.sell_price;

                        sell_ids[indx] = e.id;

                        Helper.DeleteUserEquipmentById(e.id, GlobalData.userEquipmentList);

                        indx++;
                    }

                    selectedWeaponrList.Clear();
                    isResetSelection = true;

                    OnSelectStoreTypeAction(buttons[2]);

                }
                else
                {
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_57", null, SellEquip, null, 4, null);
                }
            }
		}
		else if(curBagStoreType == BagStoreType.Armor)
		{
            if (selectedArmorList.Count > 0)
            {

                bool hasAdvArmor = false;

                foreach (var item in selectedArmorList)
                {
                    if (item.equipment.star_level >= 4)
                    {
                        hasAdvArmor = true;
                        break;
                    }
                }

                if (!hasAdvArmor)
                {
                    sellDone = true;
                    type = 1;
                    int indx = 0;
                    sell_ids = new int[selectedArmorList.Count];
                    foreach (UserEquipment e in selectedArmorList)
                    {
                        EquipStarLevel sl = (EquipStarLevel)GlobalData.equipStarLevelList[e.equipment.star_level + "_" + e.level];
                        silver_all += sl.sell_price;

                        sell_ids[indx] = e.id;

                        Helper.DeleteUserEquipmentById(e.id, GlobalData.userEquipmentList);

                        indx++;
                    }
                    selectedArmorList.Clear();
                    isResetSelection = true;

                    OnSelectStoreTypeAction(buttons[3]);
                    
                }
                else
                {
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_57", null, SellEquip, null, 4, null);
                }
            }
		}
		else if(curBagStoreType == BagStoreType.Item)
		{

		}

        // The local silver_count is raised before the request goes out, and the toast shows the
        // same silver_all that was credited.
        if(sellDone)
		{
            GlobalData.userInfo.silver_count += silver_all;

            string str = string.Format(Helper.GetLocalizationValue("hero_bag_1"), silver_all);
            UIToast.Create(str);

			// Initialize sets isSell to false and replays the tab click, which returns the screen
			// to the normal page.
			Initialize();
			UpdateSellInfo();
			
			// The request payload holds the type and the array of sold ids, sent on Comands.sell.
			ISFSObject dt = new SFSObject();
			dt.PutInt("type", type);
			dt.PutIntArray("sell_ids", sell_ids);
			NetworkManager.Instance.SendRequest(dt, Comands.sell, true, HandleSell);
		}
	}

    /// <summary>
    /// Confirmation path for hero sales that include a high-grade hero, run as the tip box
    /// callback; its argument is not read. It repeats the direct-sale steps for the whole
    /// selectedHeroList, grade 4 and above included, and sends type 0.
    /// </summary>
    private void SellHero(ISFSObject dt)
    {
        int type = 0;
        int[] sell_ids = null;
        int silver_all = 0;

        int indx = 0;
        sell_ids = new int[selectedHeroList.Count];
        foreach (UserHero h in selectedHeroList)
        {
            StarLevel sl = (StarLevel)GlobalData.starLevelList[h.hero.grade + "_" + h.level];
            silver_all += sl.sell_price;

            sell_ids[indx] = h.id;

            Helper.DeleteUserHeroById(h.id, GlobalData.UserHeroList);

            indx++;
        }

        selectedHeroList.Clear();
        isResetSelection = true;

        OnSelectStoreTypeAction(buttons[0]);

        GlobalData.userInfo.silver_count += silver_all;

        string str = string.Format(Helper.GetLocalizationValue("hero_bag_1"), silver_all);
        UIToast.Create(str);

        Initialize();
        UpdateSellInfo();

        ISFSObject dt1 = new SFSObject();
        dt1.PutInt("type", type);
        dt1.PutIntArray("sell_ids", sell_ids);
        NetworkManager.Instance.SendRequest(dt1, Comands.sell, true, HandleSell);
    }

    /// <summary>
    /// Confirmation path for equipment sales. The list comes from the current tab (the weapon tab
    /// uses the weapon selection, any other tab the armor selection), and type is 1. After the
    /// sale, that tab's button is replayed before Initialize runs.
    /// </summary>
    private void SellEquip(ISFSObject dt)
    {
        int type = 1;
        int[] sell_ids = null;
        int silver_all = 0;

        List<UserEquipment> userEquips = null;
        if (curBagStoreType == BagStoreType.Weapon)
        {
            userEquips = selectedWeaponrList;
        }
        else
        {
            userEquips = selectedArmorList;
        }

        int indx = 0;
        sell_ids = new int[userEquips.Count];
        foreach (UserEquipment e in userEquips)
        {
            EquipStarLevel sl = (EquipStarLevel)GlobalData.equipStarLevelList[e.equipment.star_level + "_" + e.level];
            silver_all += sl.sell_price;

            sell_ids[indx] = e.id;

            Helper.DeleteUserEquipmentById(e.id, GlobalData.userEquipmentList);

            indx++;
        }

        userEquips.Clear();
        isResetSelection = true;

        if (curBagStoreType == BagStoreType.Weapon)
        {
            OnSelectStoreTypeAction(buttons[2]);
        }
        else
        {
            OnSelectStoreTypeAction(buttons[3]);
        }

        GlobalData.userInfo.silver_count += silver_all;

        string str = string.Format(Helper.GetLocalizationValue("hero_bag_1"), silver_all);
        UIToast.Create(str);

        Initialize();
        UpdateSellInfo();

        ISFSObject dt1 = new SFSObject();
        dt1.PutInt("type", type);
        dt1.PutIntArray("sell_ids", sell_ids);
        NetworkManager.Instance.SendRequest(dt1, Comands.sell, true, HandleSell);
    }
	
	/// <summary>
	/// Reply callback passed to SendRequest by all sale paths; its body is empty, so the local
	/// changes made before sending are left as they are.
	/// </summary>
	private void HandleSell(ISFSObject dt)
	{
		
	}
	
	/// <summary>
	/// Enters sale mode. It switches to the second page, drops the single selection and reloads the
	/// current tab with isSell true, so GetHeroData and GetEquipData apply their sale filters. On
	/// the item or skill tab only the page switch happens.
	/// </summary>
	private void OnBatchSaleAction(GameObject sender)
	{
		isSell = true;
		
		firstPage.SetActive(false);
		secondPage.SetActive(true);
		
		lastSelectedItem = null;
		lastSelectedHero = null;
		lastSelectedEquip = null;
		lastSelectedBag = null;

        if (curBagStoreType == BagStoreType.Hero)
		{
			GetHeroData();
			DisplayItems<UserHero>((int)BagStoreType.Hero);
		}
		else if(curBagStoreType == BagStoreType.Armor)
		{
			GetEquipData(1);
			DisplayItems<UserEquipment>((int)BagStoreType.Armor);
		}
		else if(curBagStoreType == BagStoreType.Weapon)
		{
			GetEquipData(0);
			DisplayItems<UserEquipment>((int)BagStoreType.Weapon);
		}
	}
	
	private void OnUseItemAction(GameObject sender)
	{
        // Nothing happens when Helper.isfull() returns true.
        if (!Helper.isfull())
        {
            // Sends a useItem request for the selected bag's item; without a selection the
            // hero_bag_11 toast is shown instead.
            if (lastSelectedBag != null)
            {
                Item i = lastSelectedBag.item;
                ISFSObject dt = new SFSObject();
                dt.PutInt("item_id", i.id);
                NetworkManager.Instance.SendRequest(dt, Comands.useItem, true, HandleUseItem);
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("hero_bag_11"));
            }
        }
	}
	
	/// <summary>
	/// Applies the useItem reply. A sync_error of 2, 3, 4, 5 or 6 shows its toast and returns
	/// before anything changes. Otherwise the selected bag loses one unit and every key present in
	/// the reply is applied; several keys can appear together. Resource counts are replaced by the
	/// server's values, not added to.
	/// </summary>
	private void HandleUseItem(ISFSObject dt)
	{
        int error = dt.GetInt("sync_error");
        if (error == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_45"));
            return;
        }
        else if (error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));
            return;
        }
        else if (error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_41"));
            return;
        }
        else if (error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
            return;
        }
        else if (error == 6)
        {
            UIToast.Create(Helper.GetLocalizationValue("item_cannot_direct_use"));
            return;
        }

		// One unit is taken from the bag entry that was selected when the request was sent, so
		// lastSelectedBag must still point at it here.
		lastSelectedBag.num -= 1;
		
		int item_id = dt.GetInt("item_id");
        // The item is looked up by the id returned in the reply, using the id as a string key; its
        // effect value fills the toast messages below.
        Item item = (Item)GlobalData.ItemList[item_id.ToString()];
		
		if(dt.ContainsKey("wheat_count"))
		{
			int wheat_count = dt.GetInt("wheat_count");
			string effect = item.effect.ToString();
			// property_type 14 uses a fixed message instead of the one that includes the effect
			// value; the morale branch does the same for property_type 15.
			if(item.property_type == 14)
			{
				UIToast.Create(Helper.GetLocalizationValue("hero_bag_9"));
			}
			else
			{
				UIToast.Create(string.Format(Helper.GetLocalizationValue("hero_bag_3"), effect));
			}
			GlobalData.userInfo.wheat_count = wheat_count;
		}
		
		if(dt.ContainsKey("gold_count"))
		{
			int gold_count = dt.GetInt("gold_count");
			string effect = item.effect.ToString();
			UIToast.Create(string.Format(Helper.GetLocalizationValue("hero_bag_4"), effect));
			GlobalData.userInfo.gold_count = gold_count;
		}
		
		if(dt.ContainsKey("silver_count"))
		{
			int silver_count = dt.GetInt("silver_count");
			string effect = item.effect.ToString();
			UIToast.Create(string.Format(Helper.GetLocalizationValue("hero_bag_1"), effect));
			GlobalData.userInfo.silver_count = silver_count;
		}
		
		if(dt.ContainsKey("shiqi_count"))
		{
			int shiqi_count = dt.GetInt("shiqi_count");
			string effect = item.effect.ToString();
			if(item.property_type == 15)
			{
				UIToast.Create(Helper.GetLocalizationValue("hero_bag_10"));
			}
			else
			{
				UIToast.Create(string.Format(Helper.GetLocalizationValue("hero_bag_5"), effect));
			}
			
			GlobalData.userInfo.shiqi_count = shiqi_count;
		}
		
		if(dt.ContainsKey("newhero"))
		{
			ISFSObject hData = dt.GetSFSObject("newhero");
			// The new hero is added to GlobalData.UserHeroList and shown on the receive page with
			// kind 0; new equipment uses kind 2 and fragments use kind 1.
			UserHero nh = new UserHero(hData);


			GlobalData.UserHeroList.Add(nh);
			
			ReceiveItem ui = (ReceiveItem)BaseUI.OpenPage(Tags.receiveItemUI, false);
			ui.gameObject.SetActive(true);
			ui.Initialize(nh.hero.id, 0, null);
		}
		
		if(dt.ContainsKey("usejncount"))
		{
			int count = dt.GetInt("usejncount");
			GlobalData.userInfo.use_herojinnag_count = count;
		}
		
		if(dt.ContainsKey("newequip"))
		{
			ISFSObject hData = dt.GetSFSObject("newequip");
			UserEquipment ue = new UserEquipment(hData);
			
			string kkk = string.Empty;
			
			if(ue.equipment.type == 0)
			{
				kkk = "hero_bag_7";
			}
			else if(ue.equipment.type == 1)
			{
				kkk = "hero_bag_8";
			}
			
			GlobalData.userEquipmentList.Add(ue);
			
			ReceiveItem ui = (ReceiveItem)BaseUI.OpenPage(Tags.receiveItemUI, false);
			ui.gameObject.SetActive(true);
			ui.Initialize(ue.equipment.id, 2, null);
		}
		
		if(dt.ContainsKey("newfrag"))
		{
			ISFSObject hData = dt.GetSFSObject("newfrag");
			UserBag nb = new UserBag(hData);

			// A fragment whose bag id already exists overwrites that entry through CopyFrom;
			// otherwise it is appended, so this path does not add the same bag id twice.
			UserBag tempBag = Helper.GetUserBagById(nb.id);
			if(tempBag == null)
			{
				GlobalData.userBagList.Add(nb);
			}
			else
			{
				tempBag.CopyFrom(nb);
			}
			
			ReceiveItem ui = (ReceiveItem)BaseUI.OpenPage(Tags.receiveItemUI, false);
			ui.gameObject.SetActive(true);
			ui.Initialize(nb.item.id, 1, null);
		}
		
		// Initialize clears the selection fields and redraws the current tab.
		Initialize();

        if (lastSelectedBag != null && lastSelectedBag.num == 0)
        {
            lastSelectedItem = null;
            lastSelectedBag = null;
        }

        // With isResetSelection false, the item-tab redraw that follows leaves the lastSelected
        // fields as they are.
        isResetSelection = false;
        OnSelectStoreTypeAction(buttons[1]);
	}
	
	/// <summary>
	/// Click handler for any hero, equipment or bag view; UIButton.Data carries the entity id.
	/// Outside sale mode it moves the single selection: clicking the view already selected does
	/// nothing, while any other view gets the halo and its entity is recorded for the current tab.
	/// The item tab also refreshes its description. In sale mode the click toggles the entity in
	/// the sale list and refreshes the totals.
	/// </summary>
	private void OnSelectAction(GameObject sender)
	{
		UIButton bt = sender.GetComponent<UIButton>();
		int heroId = (int)bt.Data;
		if(!isSell)
		{
			// The entity is looked up again by id and compared with ==; only a result different
			// from the current selection counts as a new selection.
			if(((curBagStoreType == BagStoreType.Hero && (lastSelectedHero == null || lastSelectedHero != Helper.GetUserHeroById(heroId, GlobalData.UserHeroList))) ||
			   ((curBagStoreType == BagStoreType.Weapon || curBagStoreType == BagStoreType.Armor) && (lastSelectedEquip == null|| lastSelectedEquip != Helper.GetUserEquipmentById(heroId))) ||
				(curBagStoreType == BagStoreType.Item && (lastSelectedBag == null || lastSelectedBag != Helper.GetUserBagById(heroId)))))
			{
				GameObject halo = null;
				if(lastSelectedItem != null)
				{
					halo = lastSelectedItem.Find("halo").gameObject;
					halo.SetActive(false);
					
					// All three entity fields are cleared, not only the current tab's, before the
					// new one is set below.
					lastSelectedBag = null;
					lastSelectedHero = null;
					lastSelectedEquip = null;
				}
				halo = sender.transform.Find("halo").gameObject;
				halo.SetActive(true);
				lastSelectedItem = sender.transform;

				if(curBagStoreType == BagStoreType.Hero)
				{
					lastSelectedHero = Helper.GetUserHeroById(heroId, GlobalData.UserHeroList);
				}
				else if(curBagStoreType == BagStoreType.Item)
				{
					lastSelectedBag = Helper.GetUserBagById(heroId);
					DisplaySelectedItemInfo();
				}
				else if(curBagStoreType == BagStoreType.Weapon)
				{
					lastSelectedEquip = Helper.GetUserEquipmentById(heroId);
				}
				else if(curBagStoreType == BagStoreType.Armor)
				{
					lastSelectedEquip = Helper.GetUserEquipmentById(heroId);
				}
			}
		}
		else
		{
			if(curBagStoreType == BagStoreType.Hero)
			{
				// Halo state and list membership are flipped together, based on whether the hero
				// is already in selectedHeroList.
				UserHero h = Helper.GetUserHeroById(heroId, GlobalData.UserHeroList);
				GameObject halo = sender.transform.Find("halo").gameObject;
				bool selected = CheckHeroIsSelect(h);

				if(selected)
				{
					halo.SetActive(false);
					if(selectedHeroList.Contains(h))
					{
						selectedHeroList.Remove(h);
					}
				}
				else
				{
					halo.SetActive(true);
					if(!selectedHeroList.Contains(h))
					{
						selectedHeroList.Add(h);
					}
				}
			}
			else
			{
				UserEquipment e = Helper.GetUserEquipmentById(heroId);
				List<UserEquipment> theEquipList = null;
				// equipment.type 0 files the item under weapons; any other value files it under
				// armor.
				if(e.equipment.type == 0)
				{
					theEquipList = selectedWeaponrList;
				}
				else
				{
					theEquipList = selectedArmorList;
				}
				GameObject halo = sender.transform.Find("halo").gameObject;
				bool selected = CheckEquipIsSelect(e, theEquipList);
				
				if(selected)
				{
					halo.SetActive(false);
					if(theEquipList.Contains(e))
					{
						theEquipList.Remove(e);
					}
				}
				else
				{
					halo.SetActive(true);
					if(!theEquipList.Contains(e))
					{
						theEquipList.Add(e);
					}
				}
			}
			UpdateSellInfo();
		}
	}
	
	/// <summary>
	/// Recomputes the sale count and total silver from the current tab's selection list and writes
	/// them into Label_1 of the Info panel through the bulksale_1 format. The hero tab also shows
	/// the SellFiltrate toggles and raises the panel by 15, to y = -21; other tabs place it at y =
	/// 0 and hide the filters. The armor tab reads selectedArmorList and any other non-hero tab
	/// reads selectedWeaponrList.
	/// </summary>
	private void UpdateSellInfo()
	{
		int count = 0;
		int silver = 0;
		GameObject Info = secondPage.transform.Find("Info").gameObject;
		GameObject HeroSellInfo = Info.transform.Find("SellFiltrate").gameObject;
		if(curBagStoreType == BagStoreType.Hero)
		{
			Info.transform.localPosition = new Vector3(76.59647f,-36.0f + 15.0f,0);
			HeroSellInfo.SetActive(true);
			
			count = selectedHeroList.Count;
			foreach(UserHero h in selectedHeroList)
			{
				// Uses the same price lookup as the sale itself, so the preview total matches what
				// OnSaleAction credits.
				StarLevel sl = (StarLevel)GlobalData.starLevelList[h.hero.grade + "_" + h.level];
				silver += sl.sell_price;
			}
		}
		else
		{
			Info.transform.localPosition = new Vector3(76.59647f,0.0f,0);
			HeroSellInfo.SetActive(false);
			
			List<UserEquipment> theEquipList = null;
			if(curBagStoreType == BagStoreType.Armor)
			{
				theEquipList = selectedArmorList;
			}
			else
			{
				theEquipList = selectedWeaponrList;
			}
			count = theEquipList.Count;
			foreach(UserEquipment e in theEquipList)
			{
				EquipStarLevel sl = (EquipStarLevel)GlobalData.equipStarLevelList[e.equipment.star_level + "_" + e.level];
				silver += sl.sell_price;
			}
		}
		Info.SetActive(true);
		UILabel lbl = Info.transform.Find("Label_1").GetComponent<UILabel>();
		lbl.text = String.Format(Helper.GetLocalizationValue("bulksale_1"), count, silver);
	}
	
	/// <summary>
	/// Returns true when h is in selectedHeroList, comparing entries with ==; an empty list gives
	/// false.
	/// </summary>
	private bool CheckHeroIsSelect(UserHero h)
	{
		bool ret = false;
		foreach(UserHero uh in selectedHeroList)
		{
			if(h == uh)
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Returns true when h is in the given selection list, comparing entries with ==; an empty list
	/// gives false.
	/// </summary>
	private bool CheckEquipIsSelect(UserEquipment h, List<UserEquipment> selectedEquipList)
	{
		bool ret = false;
		foreach(UserEquipment ue in selectedEquipList)
		{
			if(h == ue)
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Shows the big background and label for a selected tab, and the small pair otherwise. Each
	/// tab button needs all four children with these exact names, including the space in "Sprite
	/// _word_big".
	/// </summary>
	private void IsSelectTab(Transform btnTrans, bool isSelect)
	{
		GameObject bg1 = btnTrans.Find("Background_big").gameObject;
		GameObject bgText1 = btnTrans.Find("Sprite _word_big").gameObject;

		GameObject bg2 = btnTrans.Find("Background_small").gameObject;
		GameObject bgText2 = btnTrans.Find("Sprite _word_small").gameObject;
		
		if(isSelect)
		{

			bg1.SetActive(true);
			bgText1.SetActive(true);
			bg2.SetActive(false);
			bgText2.SetActive(false);
		}
		else
		{
			bg1.SetActive(false);
			bgText1.SetActive(false);
			bg2.SetActive(true);
			bgText2.SetActive(true);
		}
	}
	
	/// <summary>
	/// Rebuilds the five grade lists from GlobalData.UserHeroList, each sorted with
	/// UserHeroBagComparer. In sale mode it drops the heroes that Helper.DeleteNotIdleUserHero
	/// removes, then applies the skill filter. Every row page goes back to 1.
	/// </summary>
	private void GetHeroData()
	{
		UserHeroBagComparer uhbg = new UserHeroBagComparer();
		
		starFiveHeroList = Helper.GetUserHeroListByGrade(5, GlobalData.UserHeroList);
		starFiveHeroList.Sort(uhbg);
		
		starFourHeroList = Helper.GetUserHeroListByGrade(4, GlobalData.UserHeroList);
		starFourHeroList.Sort(uhbg);
		
		starThreeHeroList = Helper.GetUserHeroListByGrade(3, GlobalData.UserHeroList);
		starThreeHeroList.Sort(uhbg);
		
		starTwoHeroList = Helper.GetUserHeroListByGrade(2, GlobalData.UserHeroList);
		starTwoHeroList.Sort(uhbg);
		
		starOneHeroList = Helper.GetUserHeroListByGrade(1, GlobalData.UserHeroList);
		starOneHeroList.Sort(uhbg);

		if(isSell)
		{
            Helper.DeleteNotIdleUserHero(starFiveHeroList);
            Helper.DeleteNotIdleUserHero(starFourHeroList);
            Helper.DeleteNotIdleUserHero(starThreeHeroList);
            Helper.DeleteNotIdleUserHero(starTwoHeroList);
            Helper.DeleteNotIdleUserHero(starOneHeroList);

            // noSkillHeroToggle removes heroes that have a skill, leaving those without;
            // hasSkillHeroToggle removes heroes without one. If both are on, only the no-skill
            // filter applies; with neither on, all remaining heroes stay.
            if (noSkillHeroToggle.value || hasSkillHeroToggle.value)
            {
                if (noSkillHeroToggle.value)
                {
                    DeleteUserHeroByHasSkill(starFiveHeroList, true);
                    DeleteUserHeroByHasSkill(starFourHeroList, true);
                    DeleteUserHeroByHasSkill(starThreeHeroList, true);
                    DeleteUserHeroByHasSkill(starTwoHeroList, true);
                    DeleteUserHeroByHasSkill(starOneHeroList, true);
                }
                else if (hasSkillHeroToggle.value)
                {
                    DeleteUserHeroByHasSkill(starFiveHeroList, false);
                    DeleteUserHeroByHasSkill(starFourHeroList, false);
                    DeleteUserHeroByHasSkill(starThreeHeroList, false);
                    DeleteUserHeroByHasSkill(starTwoHeroList, false);
                    DeleteUserHeroByHasSkill(starOneHeroList, false);
                }
            }
		}

		curPage_1 = 1;
		curPage_2 = 1;
		curPage_3 = 1;
		curPage_4 = 1;
		curPage_5 = 1;
	}

    /// <summary>
    /// Removes heroes by skill: hasSkill true drops those with wx_skill_id &gt; 0, and false drops
    /// those with 0 or less. Matches are gathered first and removed in a second loop, because
    /// changing a List&lt;T&gt; inside its own foreach throws InvalidOperationException. A null
    /// list is left alone.
    /// </summary>
    private void DeleteUserHeroByHasSkill(List<UserHero> heroList, bool hasSkill)
    {
        if (heroList != null)
        {
            List<UserHero> shouldDeleteHeros = new List<UserHero>();
            foreach (UserHero uh in heroList)
            {
                if (hasSkill)
                {
                    if (uh.wx_skill_id > 0)
                    {
                        shouldDeleteHeros.Add(uh);
                    }
                }
                else
                {
                    if (uh.wx_skill_id <= 0)
                    {
                        shouldDeleteHeros.Add(uh);
                    }
                }
            }

            foreach (UserHero uh in shouldDeleteHeros)
            {
                heroList.Remove(uh);
            }
        }
    }
	
	/// <summary>
	/// Rebuilds the five star-level lists for one equipment type (0 for the weapon tab, 1 for
	/// armor), each sorted with UserEquipBagComparer. In sale mode
	/// Helper.DeleteBeEquipedUserEquipment filters each list. Every row page goes back to 1.
	/// </summary>
	private void GetEquipData(int type)
	{
		UserEquipBagComparer uhbg = new UserEquipBagComparer();
		
		starFiveEquipList = Helper.GetUserEquipListByStarLevelAndType(type, 5);
		starFiveEquipList.Sort(uhbg);
		
		starFourEquipList = Helper.GetUserEquipListByStarLevelAndType(type, 4);
		starFourEquipList.Sort(uhbg);
		
		starThreeEquipList = Helper.GetUserEquipListByStarLevelAndType(type, 3);
		starThreeEquipList.Sort(uhbg);
		
		starTwoEquipList = Helper.GetUserEquipListByStarLevelAndType(type, 2);
		starTwoEquipList.Sort(uhbg);
		
		starOneEquipList = Helper.GetUserEquipListByStarLevelAndType(type, 1);
		starOneEquipList.Sort(uhbg);

		if(isSell)
		{
			Helper.DeleteBeEquipedUserEquipment(4, starFiveEquipList);
			Helper.DeleteBeEquipedUserEquipment(4, starFourEquipList);
			Helper.DeleteBeEquipedUserEquipment(4, starThreeEquipList);
			Helper.DeleteBeEquipedUserEquipment(4, starTwoEquipList);
			Helper.DeleteBeEquipedUserEquipment(4, starOneEquipList);
		}

		curPage_1 = 1;
		curPage_2 = 1;
		curPage_3 = 1;
		curPage_4 = 1;
		curPage_5 = 1;
	}
	
	private void GetItemData()
	{
		// Copies the references into a new list, so later additions or removals in
		// GlobalData.userBagList do not affect bagList until the next call. The entries themselves
		// are shared.
		bagList = new List<UserBag>(GlobalData.userBagList.ToArray());
	}

	/// <summary>
	/// Draws the current tab. The item tab reuses pooled views laid out four to a row. The other
	/// tabs destroy and rebuild one row per non-empty star grade, each showing one page of up to
	/// eight entries. Afterwards the panels are repositioned, scrolled back to the start when
	/// isResetPos is true and left where they are otherwise. T must match the tab's list type,
	/// because the lists are taken with as List&lt;T&gt;.
	/// </summary>
	private void DisplayItems<T>(int type, bool isResetPos = true) where T : BaseEntity
	{
        if (type == (int)BagStoreType.Item)
        {
            foreach (Transform item in itemList)
            {
                item.gameObject.SetActive(false);
            }
            Vector3 offset = Vector3.zero;
            bool hasItem = false;
            foreach (UserBag bag in bagList)
            {
                // Only bags with a positive count are shown, and entries with property_type 11 are
                // left out.
                if (bag.num > 0 && bag.item.property_type != 11)
                {
                    hasItem = true;

                    Transform thisItem = Helper.GetNewItem(itemList, itemPrefab, itemParent, itemTargetTrans, bag.id.ToString());
                    bool selected = false;
                    if (lastSelectedBag != null && lastSelectedBag == bag)
                    {
                        selected = true;
                    }
                    // Grid walk: x goes 0, 140, 280, 420. Once a view is placed at x = 420, the
                    // offset drops by (420, 148), so the fifth view lands at (0, -148). That gives
                    // four views per row, with rows 148 apart.
                    thisItem.localPosition = offset;
                    if (offset.x < 420)
                    {
                        offset += new Vector3(140f, 0, 0);
                    }
                    else
                    {
                        offset -= new Vector3(420f, 148f, 0f);
                    }

                    UpdateBagItem(thisItem, bag, selected);

                    // Pooled views keep their old handlers, so the handler list is cleared before
                    // OnSelectAction is added; otherwise it would run once per earlier draw.
                    UIEventListener.Get(thisItem.gameObject).onClick = null;
                    UIEventListener.Get(thisItem.gameObject).onClick += OnSelectAction;
                }
            }

            itemPageBottom.SetActive(hasItem);
            itemPageBg.SetActive(hasItem);
            itemPageTime.SetActive(hasItem);

            // Refreshes the description and use button for lastSelectedBag, which may be null.
            DisplaySelectedItemInfo();
        }
        else
        {
            // Rows from the previous draw are destroyed before new ones are created.
            foreach (Transform item in otherParent)
            {
                GameObject.Destroy(item.gameObject);
            }

            List<T> thisItemList = new List<T>();
            int thisPage = 1;
            UILabel page_number = null;
            UILabel totalChar = null;

            int typeLabelIndex = 0;

            // j is the row index: j = 0 is five stars and j = 4 is one star, each row with its own
            // curPage field.
            for (int j = 0; j < 5; j++)
            {
                if (j == 0)
                {
                    if (type == (int)BagStoreType.Hero)
                    {
                        thisItemList = starFiveHeroList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Item)
                    {

                    }
                    else if (type == (int)BagStoreType.Weapon)
                    {
                        thisItemList = starFiveEquipList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Armor)
                    {
                        thisItemList = starFiveEquipList as List<T>;
                    }

                    thisPage = curPage_1;
                }
                else if (j == 1)
                {
                    if (type == (int)BagStoreType.Hero)
                    {
                        thisItemList = starFourHeroList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Item)
                    {

                    }
                    else if (type == (int)BagStoreType.Weapon)
                    {
                        thisItemList = starFourEquipList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Armor)
                    {
                        thisItemList = starFourEquipList as List<T>;
                    }

                    thisPage = curPage_2;
                }
                else if (j == 2)
                {
                    if (type == (int)BagStoreType.Hero)
                    {
                        thisItemList = starThreeHeroList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Item)
                    {

                    }
                    else if (type == (int)BagStoreType.Weapon)
                    {
                        thisItemList = starThreeEquipList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Armor)
                    {
                        thisItemList = starThreeEquipList as List<T>;
                    }

                    thisPage = curPage_3;
                }
                else if (j == 3)
                {
                    if (type == (int)BagStoreType.Hero)
                    {
                        thisItemList = starTwoHeroList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Item)
                    {

                    }
                    else if (type == (int)BagStoreType.Weapon)
                    {
                        thisItemList = starTwoEquipList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Armor)
                    {
                        thisItemList = starTwoEquipList as List<T>;
                    }

                    thisPage = curPage_4;
                }
                else if (j == 4)
                {
                    if (type == (int)BagStoreType.Hero)
                    {
                        thisItemList = starOneHeroList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Item)
                    {

                    }
                    else if (type == (int)BagStoreType.Weapon)
                    {
                        thisItemList = starOneEquipList as List<T>;
                    }
                    else if (type == (int)BagStoreType.Armor)
                    {
                        thisItemList = starOneEquipList as List<T>;
                    }

                    thisPage = curPage_5;
                }

                // Empty grades get no row, and typeLabelIndex counts only the rows drawn. If only
                // the five-star and two-star lists have entries, they are placed at y = 0 and y =
                // -500.
                if (thisItemList.Count > 0)
                {
                    Transform starItem = (GameObject.Instantiate(starItemPrefab) as GameObject).transform;
                    starItem.gameObject.SetActive(true);
                    starItem.parent = otherParent;
                    starItem.localPosition = new Vector3(-301f, typeLabelIndex * -500f, 0f);
                    starItem.localEulerAngles = Vector3.zero;
                    starItem.localScale = Vector3.one;
                    // The row name j is what the pager and checkbox handlers read back to find
                    // their row.
                    starItem.name = j.ToString();

                    typeLabelIndex++;

                    // Of the children "1" to "5" under stars, only the one named after the star
                    // level stays active; j = 1 shows "4".
                    int starLevel = 5 - j;
                    Transform stars = starItem.Find("stars");
                    for (int k = 1; k < 6; k++)
                    {
                        Transform sI = stars.Find(k.ToString());
                        if (k != starLevel)
                        {
                            sI.gameObject.SetActive(false);
                        }
                        else
                        {
                            sI.gameObject.SetActive(true);
                        }
                    }

                    // Page slice: page 2 of 11 entries gives min 8 and max 8 + Clamp(3, 1, 8) =
                    // 11.
                    int min = (thisPage - 1) * 8;
                    int max = min + Mathf.Clamp(thisItemList.Count - min, 1, 8);

                    Transform itemsParent = starItem.Find("items");
                    Vector3 offset = Vector3.zero;

                    //是否全选?
                    bool isAllSelect = true;
                    //不可全选时需要检测是否全不选
                    bool isNoSelect = true;

                    for (int i = min; i < max; i++)
                    {
                        Transform item = null;
                        bool isSelected = false;

                        // Slots 0 to 3 sit on the first line at x = 0, 142, 284 and 426; slots 4
                        // to 7 repeat those x values at y = -152.
                        if (i - min < 4)
                        {
                            offset = new Vector3((i - min) * 142f, 0f, 0f);
                        }
                        else
                        {
                            offset = new Vector3((i - min - 4) * 142f, -152f, 0f);
                        }

                        if (type == (int)BagStoreType.Hero)
                        {
                            item = (GameObject.Instantiate(heroItemPrefab) as GameObject).transform;
                            item.parent = itemsParent;
                            item.localPosition = offset;
                            item.localEulerAngles = Vector3.zero;
                            item.localScale = Vector3.one;

                            UserHero h = thisItemList[i] as UserHero;

                            // Outside sale mode only lastSelectedHero is highlighted; in sale mode
                            // every hero in selectedHeroList is highlighted.
                            if (!isSell)
                            {
                                if (lastSelectedHero != null)
                                {
                                    if (lastSelectedHero == h)
                                    {
                                        isSelected = true;
                                    }
                                }
                            }
                            else
                            {
                                if (selectedHeroList != null)
                                {
                                    if (selectedHeroList.Contains(h))
                                    {
                                        isSelected = true;
                                    }
                                }
                            }

                            // isAllSelect stays true only if every entry on the page is selected,
                            // and isNoSelect only if none is; together they decide how the row
                            // checkbox is set below.
                            isAllSelect = isAllSelect && isSelected;
                            if (isSelected)
                            {
                                isNoSelect = false;
                            }

                            UpdateHeroItems(item, h, isSelected);

                            ShowSkillNameAndLevel(item, h);


                            // The view is stored at its page slot, i - min, in the array for its
                            // star level; GetHeroTransById searches that array when a row checkbox
                            // changes.
                            if (starLevel == 1)
                            {
                                hero_trans_1[i - min] = item;
                            }
                            else if (starLevel == 2)
                            {
                                hero_trans_2[i - min] = item;
                            }
                            else if (starLevel == 3)
                            {
                                hero_trans_3[i - min] = item;
                            }
                            else if (starLevel == 4)
                            {
                                hero_trans_4[i - min] = item;
                            }
                            else if (starLevel == 5)
                            {
                                hero_trans_5[i - min] = item;
                            }
                        }
                        else if (type == (int)BagStoreType.Weapon || type == (int)BagStoreType.Armor)
                        {
                            item = (GameObject.Instantiate(equipItemPrefab) as GameObject).transform;
                            item.parent = itemsParent;
                            item.localPosition = offset;
                            item.localEulerAngles = Vector3.zero;
                            item.localScale = Vector3.one;

                            List<UserEquipment> theEquipList = null;
                            if (type == (int)BagStoreType.Weapon)
                            {
                                theEquipList = selectedWeaponrList;
                            }
                            else
                            {
                                theEquipList = selectedArmorList;
                            }

                            UserEquipment e = thisItemList[i] as UserEquipment;

                            if (!isSell)
                            {
                                if (lastSelectedEquip != null)
                                {
                                    if (lastSelectedEquip == e)
                                    {
                                        isSelected = true;
                                    }
                                }
                            }
                            else
                            {
                                if (theEquipList != null)
                                {
                                    if (theEquipList.Contains(e))
                                    {
                                        isSelected = true;
                                    }
                                }
                            }

                            isAllSelect = isAllSelect && isSelected;
                            if (isSelected)
                            {
                                isNoSelect = false;
                            }

                            UpdateEquipItems(item, e, isSelected);
                            if (starLevel == 1)
                            {
                                equip_trans_1[i - min] = item;
                            }
                            else if (starLevel == 2)
                            {
                                equip_trans_2[i - min] = item;
                            }
                            else if (starLevel == 3)
                            {
                                equip_trans_3[i - min] = item;
                            }
                            else if (starLevel == 4)
                            {
                                equip_trans_4[i - min] = item;
                            }
                            else if (starLevel == 5)
                            {
                                equip_trans_5[i - min] = item;
                            }
                        }
                        // The handler list is cleared first so that OnSelectAction is attached
                        // only once.
                        UIEventListener.Get(item.gameObject).onClick = null;
                        UIEventListener.Get(item.gameObject).onClick += OnSelectAction;
                    }

                    Transform page = starItem.Find("page");
                    // The pager appears only for rows with more than eight entries. maxPage is
                    // ceil(count / 8) clamped to 1..999; 17 entries give 3, shown as "1/3" on the
                    // first page. The row's maxPage field is written only in this case.
                    if (thisItemList.Count > 8)
                    {
                        page.gameObject.SetActive(true);

                        page_number = page.Find("page_number").GetComponent<UILabel>();
                        totalChar = page.Find("Label_CardNumber").GetComponent<UILabel>();

                        int maxPage = Mathf.Clamp(Mathf.CeilToInt((float)thisItemList.Count / 8), 1, 999);
                        page_number.text = thisPage + "/" + maxPage;
                        if (j == 0)
                        {
                            maxPage_1 = maxPage;
                        }
                        else if (j == 1)
                        {
                            maxPage_2 = maxPage;
                        }
                        else if (j == 2)
                        {
                            maxPage_3 = maxPage;
                        }
                        else if (j == 3)
                        {
                            maxPage_4 = maxPage;
                        }
                        else if (j == 4)
                        {
                            maxPage_5 = maxPage;
                        }

                        if (type == (int)BagStoreType.Hero)
                        {
                            totalChar.text = string.Format(Helper.GetLocalizationValue("own_card"), thisItemList.Count);
                        }
                        else if (type == (int)BagStoreType.Weapon)
                        {
                            totalChar.text = string.Format(Helper.GetLocalizationValue("own_weapon"), thisItemList.Count);
                        }
                        else if (type == (int)BagStoreType.Armor)
                        {
                            totalChar.text = string.Format(Helper.GetLocalizationValue("own_armor"), thisItemList.Count);
                        }

                        if (thisItemList.Count < 5)
                        {
                            // Relative to its row, the pager sits at y = -270 for fewer than five
                            // entries and at y = -440 otherwise.
                            page.localPosition = new Vector3(302f, -180f - 90f, 0f);
                        }
                        else
                        {
                            page.localPosition = new Vector3(302f, -350f - 90f, 0f);
                        }

                        GameObject pageUp = page.Find("Button_PageUp").gameObject;
                        GameObject pageDown = page.Find("Button_PageDown").gameObject;
                        // Assigned with =, which replaces any earlier handler on these buttons.
                        UIEventListener.Get(pageUp).onClick = OnPreviousPageAction;
                        UIEventListener.Get(pageDown).onClick = OnNextPageAction;
                    }
                    else
                    {
                        page.gameObject.SetActive(false);
                    }

                    UIToggle cb = starItem.Find("Checkbox").GetComponent<UIToggle>();
                    // The row checkbox is visible only in sale mode.
                    if (isSell)
                    {
                        if (!cb.gameObject.activeInHierarchy)
                        {
                            cb.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (cb.gameObject.activeInHierarchy)
                        {
                            cb.gameObject.SetActive(false);
                        }
                    }
                    if (cb.gameObject.activeInHierarchy)
                    {
                        // Checkbox handlers are bound through the ii/cc fields; the delayed
                        // bind sets them again to this row and checkbox when it runs.
                        ii = j;
                        cc = cb;
                        // The value is set before the handler is added, so setting it here does
                        // not run the row's select or clear handler. For a partly selected page
                        // the value is left unchanged, and binding waits 0.02 s in
                        // DelayBindCheckBox.
                        if (isAllSelect)
                        {
                            cb.value = true;
                            DelayBindCheckBoxEvent();
                        }
                        else if (isNoSelect)
                        {
                            cb.value = false;
                            DelayBindCheckBoxEvent();
                        }
                        else
                        {
                            StartCoroutine(DelayBindCheckBox(j, cb));
                        }
                    }
                }



            }
        }

		// The panel layout is updated through Invoke with no delay rather than being called
		// inline.
		if(isResetPos)
		{
			Invoke("ResetPanelPos", 0.0f);
		}
		else
		{
			Invoke("SetCurrentPanelPos",0.0f);
		}
	}
	
	private int ii;
	private UIToggle cc;
	/// <summary>
	/// Coroutine for partly selected rows. After 0.02 seconds it writes its own row and checkbox
	/// into ii and cc and binds, so several rows waiting at once each bind their own checkbox.
	/// </summary>
	private IEnumerator DelayBindCheckBox(int row, UIToggle cb)
	{
		yield return new WaitForSeconds(0.02f);
		ii = row;
		cc = cb;
		DelayBindCheckBoxEvent();
	}
	/// <summary>
	/// Reads ii and cc and adds the matching row handler: row 0 gets the five-star handler, and so
	/// on through row 4, which gets the one-star handler. Any other row value adds nothing.
	/// </summary>
	private void DelayBindCheckBoxEvent()
	{
		int kk = ii;
		UIToggle cb = cc;
		if(kk == 0)
		{
			EventDelegate.Add(cb.onChange, OnStarFiveStateChangeAction);
		}
		else if(kk == 1)
		{
			EventDelegate.Add(cb.onChange, OnStarFourStateChangeAction);
		}
		else if(kk == 2)
		{
			EventDelegate.Add(cb.onChange, OnStarThreeStateChangeAction);
		}
		else if(kk == 3)
		{
			EventDelegate.Add(cb.onChange, OnStarTwoStateChangeAction);
		}
		else if(kk == 4)
		{
			EventDelegate.Add(cb.onChange, OnStarOneStateChangeAction);
		}
	}
	
	/// <summary>
	/// Re-lays the rows through UITable, then scrolls each panel back to its start if its
	/// GameObject is active.
	/// </summary>
	private void ResetPanelPos()
	{
		otherParent.GetComponent<UITable>().Reposition();
		if(itemParent.parent.gameObject.activeInHierarchy)
		{
			itemParent.parent.GetComponent<UIScrollView>().ResetPosition();
        }
        if (otherParent.parent.gameObject.activeInHierarchy)
        {
            otherParent.parent.GetComponent<UIScrollView>().ResetPosition();
        }
	}
	
	/// <summary>
	/// Used after paging: re-lays the rows but keeps the scroll position.
	/// </summary>
	private void SetCurrentPanelPos()
	{
		otherParent.GetComponent<UITable>().Reposition();
	}
	
	/// <summary>
	/// Updates the item tab's side panel. The counter shows must_five_grade_count of the item entry
	/// keyed "21" minus use_herojinnag_count; for example, 10 - 3 gives 7. With no bag selected,
	/// the use button is hidden and the description cleared. Otherwise the description is shown,
	/// and the use button is hidden for property_type 5, 11, 12 or 13 and for item_id 44.
	/// </summary>
	private void DisplaySelectedItemInfo()
	{
		Transform tt = itemPageTime.transform.Find("lb/click");
		tt.gameObject.SetActive(true);
		UILabel ull = tt.Find("numb").GetComponent<UILabel>();
        Item ii = (Item)GlobalData.ItemList["21"];
        ull.text = (ii.must_five_grade_count - GlobalData.userInfo.use_herojinnag_count).ToString();
		if(lastSelectedBag == null)
		{
			buttons[8].SetActive(false);
			labels[0].text = string.Empty;
		}
		else
		{
			labels[0].text = lastSelectedBag.item.desc;
			if(lastSelectedBag.item.property_type == 5 || lastSelectedBag.item.property_type == 11
                || lastSelectedBag.item.property_type == 12 || lastSelectedBag.item.property_type == 13 || lastSelectedBag.item_id == 44)
            {
                buttons[8].SetActive(false);
            }
            else
            {
                buttons[8].SetActive(true);
            }
		}
	}

    /// <summary>
    /// Runs when either sale filter toggle changes, but acts only on the hero tab. After the
    /// filtered lists are reloaded, sale mode drops selected heroes that no longer appear in any
    /// grade list, so the totals count only heroes still listed. The hero rows are then redrawn
    /// with the scroll reset.
    /// </summary>
    private void OnSellHeroToggleChanged()
    {
        if (curBagStoreType == BagStoreType.Hero)
        {
            GetHeroData();
            if (isSell)
            {
                selectedHeroList.RemoveAll(h => !starFiveHeroList.Contains(h) && !starFourHeroList.Contains(h)
                    && !starThreeHeroList.Contains(h) && !starTwoHeroList.Contains(h) && !starOneHeroList.Contains(h));
                UpdateSellInfo();
            }
            this.DisplayItems<UserHero>((int)BagStoreType.Hero);
        }
    }

    /// <summary>
    /// Writes the skill name and level on the view's Label only in sale mode with the has-skill
    /// filter on; a skill named "Fire" at level 3 reads "FireLv3". A null view or hero logs an
    /// error instead.
    /// </summary>
    private void ShowSkillNameAndLevel(Transform heroTrans,UserHero uh)
    {
        if (heroTrans != null && uh!=null)
        {
            if (isSell)
            {
                if (hasSkillHeroToggle.value)
                {
                    UILabel skillNameLabel = heroTrans.Find("Label").GetComponent<UILabel>();
                    WxSkill ws = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id.ToString()];
                    skillNameLabel.text = ws.name + "Lv" + ws.level;
                }
            }
        }
        else
        {
            Debug.LogError("herotrans " + (heroTrans == null ? "is null!" : "is not null!") + " uh " + (uh == null ? "is null!" : "is not null!"));
        }
    }

}
