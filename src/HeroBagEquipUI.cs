/*
 * Shows a hero's unequipped equipment of one type as a paged bag, split into five star-level
 * sections, and sends the player's pick to the server to add it to the hero or replace the
 * equipped piece. Initialize must run first: it fixes the hero, mode and equipment type, reads the
 * stats of the piece being replaced, fills the five lists and draws them. Selecting a slot stores
 * the picked equipment and compares its attack and defense with those stored stats. The add or
 * replace button sends the pick, and AddEquip copies the server's hero and equipment data into the
 * cached objects, closes this page and refreshes the hero line-up page when that page is the one
 * returned to.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;

public class HeroBagEquipUI : BaseUI
{
	/// <summary>
	/// Mode 1 adds and labels the button "add"; any other mode labels it "Replace". The stat
	/// baseline is read before the lists are built, and both selection fields are cleared so no
	/// halo or pick from an earlier use survives.
	/// </summary>
	public void Initialize(UserHero uh, int type, int equip_type)
	{
		base.Initialize();
		this.cur_uh = uh;
		this.cur_type = type;
		this.cur_equip_type = equip_type;
		this.UpdateTotalProperties();
		this.lastSelectedItem = null;
		this.lastSelectedEquip = null;
		this.GetEquipData();
		this.DisplayEquips(true);
		UILabel buttonLabel = this.buttons[11].transform.Find("Label").GetComponent<UILabel>();
		if (type == 1)
		{
			buttonLabel.text = Helper.GetLocalizationValue("add");
		}
		else
		{
			buttonLabel.text = Helper.GetLocalizationValue("Replace");
		}
	}

	/// <summary>
	/// Uses the hero's first equipment pair for line-up 1 (also used when the line-up is 0) and the
	/// second pair for line-up 2. Only in mode 2 are totalAP and totalDP read from the equipped
	/// piece; otherwise they stay 0. With base_ap 100, upgrade_plus_ap 10 and level 3 the attack is
	/// 100 + (3 - 1) * 10 = 120, truncated by the int cast. The two comparison sprites are hidden
	/// until something is selected.
	/// </summary>
	private void UpdateTotalProperties()
	{
		int lineUp = GlobalData.userInfo.cur_line_up;
		if (lineUp == 0)
		{
			lineUp = 1;
		}
		int weaponId = 0;
		int armorId = 0;
		if (lineUp == 1)
		{
			weaponId = this.cur_uh.equitment_1;
			armorId = this.cur_uh.equitment_2;
		}
		else if (lineUp == 2)
		{
			weaponId = this.cur_uh.equitment_3;
			armorId = this.cur_uh.equitment_4;
		}
		this.totalAP = 0;
		this.totalDP = 0;
		if (this.cur_type == 2)
		{
			UserEquipment userEquipment = null;
			if (this.cur_equip_type == 0)
			{
				userEquipment = Helper.GetUserEquipmentById(weaponId);
			}
			else if (this.cur_equip_type == 1)
			{
				userEquipment = Helper.GetUserEquipmentById(armorId);
			}
			this.totalAP = (int)(userEquipment.equipment.base_ap + (userEquipment.level - 1) * userEquipment.equipment.upgrade_plus_ap);
			this.totalDP = (int)(userEquipment.equipment.base_dp + (userEquipment.level - 1) * userEquipment.equipment.upgrade_plus_dp);
		}
		this.labels[10].text = this.totalAP.ToString();
		this.labels[11].text = this.totalDP.ToString();
		this.sprites[0].gameObject.SetActive(false);
		this.sprites[1].gameObject.SetActive(false);
	}

	/// <summary>
	/// The guide callback is read from the guide component on the NewGuideMain object and stored
	/// before any handler is wired. Buttons 0 to 9 come in previous/next pairs, one pair per star
	/// section; each handler finds its section from the button's grandparent name.
	/// </summary>
	protected override void OnEnable()
	{
		this.mNewGuide = new NewGuide.VoidDel(NewGuideMain.Instance.gameObject.GetComponent<EquipAddGuide>().AddEquip);
		base.OnEnable();
		base.Initialize();
		UIEventListener.Get(this.buttons[0]).onClick += new UIEventListener.VoidDelegate(this.OnPreviousPageAction);
		UIEventListener.Get(this.buttons[1]).onClick += new UIEventListener.VoidDelegate(this.OnNextPageAction);
		UIEventListener.Get(this.buttons[2]).onClick += new UIEventListener.VoidDelegate(this.OnPreviousPageAction);
		UIEventListener.Get(this.buttons[3]).onClick += new UIEventListener.VoidDelegate(this.OnNextPageAction);
		UIEventListener.Get(this.buttons[4]).onClick += new UIEventListener.VoidDelegate(this.OnPreviousPageAction);
		UIEventListener.Get(this.buttons[5]).onClick += new UIEventListener.VoidDelegate(this.OnNextPageAction);
		UIEventListener.Get(this.buttons[6]).onClick += new UIEventListener.VoidDelegate(this.OnPreviousPageAction);
		UIEventListener.Get(this.buttons[7]).onClick += new UIEventListener.VoidDelegate(this.OnNextPageAction);
		UIEventListener.Get(this.buttons[8]).onClick += new UIEventListener.VoidDelegate(this.OnPreviousPageAction);
		UIEventListener.Get(this.buttons[9]).onClick += new UIEventListener.VoidDelegate(this.OnNextPageAction);
		UIEventListener.Get(this.buttons[10]).onClick += new UIEventListener.VoidDelegate(this.OnDetailAction);
		UIEventListener.Get(this.buttons[11]).onClick += new UIEventListener.VoidDelegate(this.OnAddOrReplaceAction);
		UIEventListener.Get(this.buttons[12]).onClick += new UIEventListener.VoidDelegate(this.OnReturnAction);
		// Every slot in all five sections shares OnSelectAction, which gets the equipment id from
		// the slot's button data.
		Transform[] slots1 = this.equipTransforms_1;
		for (int i = 0; i < slots1.Length; i++)
		{
			Transform slot = slots1[i];
			UIEventListener.Get(slot.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] slots2 = this.equipTransforms_2;
		for (int i = 0; i < slots2.Length; i++)
		{
			Transform slot = slots2[i];
			UIEventListener.Get(slot.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] slots3 = this.equipTransforms_3;
		for (int i = 0; i < slots3.Length; i++)
		{
			Transform slot = slots3[i];
			UIEventListener.Get(slot.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] slots4 = this.equipTransforms_4;
		for (int i = 0; i < slots4.Length; i++)
		{
			Transform slot = slots4[i];
			UIEventListener.Get(slot.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] slots5 = this.equipTransforms_5;
		for (int i = 0; i < slots5.Length; i++)
		{
			Transform slot = slots5[i];
			UIEventListener.Get(slot.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	/// <summary>
	/// Slot handlers are cleared by assigning null, which removes every delegate the += loops in
	/// OnEnable added.
	/// </summary>
	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
		Transform[] slots1 = this.equipTransforms_1;
		for (int i = 0; i < slots1.Length; i++)
		{
			Transform slot = slots1[i];
			UIEventListener.Get(slot.gameObject).onClick = null;
		}
		Transform[] slots2 = this.equipTransforms_2;
		for (int i = 0; i < slots2.Length; i++)
		{
			Transform slot = slots2[i];
			UIEventListener.Get(slot.gameObject).onClick = null;
		}
		Transform[] slots3 = this.equipTransforms_3;
		for (int i = 0; i < slots3.Length; i++)
		{
			Transform slot = slots3[i];
			UIEventListener.Get(slot.gameObject).onClick = null;
		}
		Transform[] slots4 = this.equipTransforms_4;
		for (int i = 0; i < slots4.Length; i++)
		{
			Transform slot = slots4[i];
			UIEventListener.Get(slot.gameObject).onClick = null;
		}
		Transform[] slots5 = this.equipTransforms_5;
		for (int i = 0; i < slots5.Length; i++)
		{
			Transform slot = slots5[i];
			UIEventListener.Get(slot.gameObject).onClick = null;
		}
	}

	private void OnReturnAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(true, Config.IsDestroy);
		BaseUI.OpenPreviousPage();
	}

	/// <summary>
	/// The section is named by the button's grandparent and must match one of the five
	/// "star_level_N" names; any other name changes nothing. Clearing the selection and redrawing
	/// happen only when the page really moved, and DisplayEquips(false) leaves the scroll position
	/// as it is.
	/// </summary>
	private void OnPreviousPageAction(GameObject sender)
	{
		string section = sender.transform.parent.parent.name;
		bool pageChanged = false;
		if (section == "star_level_1")
		{
			if (this.curPage_1 > 1)
			{
				this.curPage_1 = Mathf.Clamp(this.curPage_1 - 1, 1, this.maxPage_1);
				pageChanged = true;
			}
		}
		else if (section == "star_level_2")
		{
			if (this.curPage_2 > 1)
			{
				this.curPage_2 = Mathf.Clamp(this.curPage_2 - 1, 1, this.maxPage_2);
				pageChanged = true;
			}
		}
		else if (section == "star_level_3")
		{
			if (this.curPage_3 > 1)
			{
				this.curPage_3 = Mathf.Clamp(this.curPage_3 - 1, 1, this.maxPage_3);
				pageChanged = true;
			}
		}
		else if (section == "star_level_4")
		{
			if (this.curPage_4 > 1)
			{
				this.curPage_4 = Mathf.Clamp(this.curPage_4 - 1, 1, this.maxPage_4);
				pageChanged = true;
			}
		}
		else if (section == "star_level_5")
		{
			if (this.curPage_5 > 1)
			{
				this.curPage_5 = Mathf.Clamp(this.curPage_5 - 1, 1, this.maxPage_5);
				pageChanged = true;
			}
		}
		if (!pageChanged)
		{
			return;
		}
		this.lastSelectedEquip = null;
		this.lastSelectedItem = null;
		this.DisplayEquips(false);
	}

	/// <summary>
	/// The mirror of OnPreviousPageAction: the page goes up only while it is below that section's
	/// maxPage, and the Clamp keeps it in the range 1 to maxPage.
	/// </summary>
	private void OnNextPageAction(GameObject sender)
	{
		string section = sender.transform.parent.parent.name;
		bool pageChanged = false;
		if (section == "star_level_1")
		{
			if (this.curPage_1 < this.maxPage_1)
			{
				this.curPage_1 = Mathf.Clamp(this.curPage_1 + 1, 1, this.maxPage_1);
				pageChanged = true;
			}
		}
		else if (section == "star_level_2")
		{
			if (this.curPage_2 < this.maxPage_2)
			{
				this.curPage_2 = Mathf.Clamp(this.curPage_2 + 1, 1, this.maxPage_2);
				pageChanged = true;
			}
		}
		else if (section == "star_level_3")
		{
			if (this.curPage_3 < this.maxPage_3)
			{
				this.curPage_3 = Mathf.Clamp(this.curPage_3 + 1, 1, this.maxPage_3);
				pageChanged = true;
			}
		}
		else if (section == "star_level_4")
		{
			if (this.curPage_4 < this.maxPage_4)
			{
				this.curPage_4 = Mathf.Clamp(this.curPage_4 + 1, 1, this.maxPage_4);
				pageChanged = true;
			}
		}
		else if (section == "star_level_5")
		{
			if (this.curPage_5 < this.maxPage_5)
			{
				this.curPage_5 = Mathf.Clamp(this.curPage_5 + 1, 1, this.maxPage_5);
				pageChanged = true;
			}
		}
		if (!pageChanged)
		{
			return;
		}
		this.lastSelectedEquip = null;
		this.lastSelectedItem = null;
		this.DisplayEquips(false);
	}

	/// <summary>
	/// Opens the equipment detail page for the selected piece, looked up again by id; without a
	/// selection nothing happens.
	/// </summary>
	private void OnDetailAction(GameObject sender)
	{
		if (this.lastSelectedEquip != null)
		{
			BaseEquipUI baseEquipUI = (BaseEquipUI)BaseUI.OpenPage(Tags.equipUI3, true);
			UserEquipment userEquipmentById = Helper.GetUserEquipmentById(this.lastSelectedEquip.id);
			baseEquipUI.Initialize(this.cur_uh, userEquipmentById);
		}
	}

	/// <summary>
	/// In mode 2, id_2 carries the id of the piece now equipped in the chosen slot, found with the
	/// same line-up rule as UpdateTotalProperties; in add mode it stays 0. The request sends the
	/// raw cur_line_up, while the local lookup treats 0 as line-up 1. AddEquip handles the reply.
	/// </summary>
	private void OnAddOrReplaceAction(GameObject sender)
	{
		if (this.lastSelectedEquip != null)
		{
			int replacedId = 0;
			if (this.cur_type == 2)
			{
				int lineUp = GlobalData.userInfo.cur_line_up;
				if (lineUp == 0)
				{
					lineUp = 1;
				}
				int weaponId = 0;
				int armorId = 0;
				if (lineUp == 1)
				{
					weaponId = this.cur_uh.equitment_1;
					armorId = this.cur_uh.equitment_2;
				}
				else if (lineUp == 2)
				{
					weaponId = this.cur_uh.equitment_3;
					armorId = this.cur_uh.equitment_4;
				}
				UserEquipment userEquipment = null;
				if (this.cur_equip_type == 0)
				{
					userEquipment = Helper.GetUserEquipmentById(weaponId);
				}
				else if (this.cur_equip_type == 1)
				{
					userEquipment = Helper.GetUserEquipmentById(armorId);
				}
				replacedId = userEquipment.id;
			}
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt("uh_id", this.cur_uh.id);
			request.PutInt("curlu", GlobalData.userInfo.cur_line_up);
			request.PutInt("equip_type", this.cur_equip_type);
			request.PutInt("id_1", this.lastSelectedEquip.id);
			request.PutInt("id_2", replacedId);
			NetworkManager.Instance.SendRequest(request, Comands.updateEquip, true, new NetworkManager.OnLoadDataFinish(this.AddEquip));
		}
	}

	/// <summary>
	/// The hero is copied into cur_uh rather than replaced, so every holder of that object sees the
	/// new equipment fields. Each returned equipment is copied into its cached object found by id;
	/// ids not found in the cache are skipped.
	/// </summary>
	private void AddEquip(ISFSObject dt)
	{
		if (dt.ContainsKey("hero"))
		{
			ISFSObject heroData = dt.GetSFSObject("hero");
			UserHero userHero = new UserHero(heroData);
			if (this.cur_uh != null && userHero != null)
			{
				this.cur_uh.CopyFrom(userHero);
			}
		}
		if (dt.ContainsKey("equips"))
		{
			ISFSArray equips = dt.GetSFSArray("equips");
			for (int i = 0; i < equips.Size(); i++)
			{
				ISFSObject equipData = equips.GetSFSObject(i);
				UserEquipment userEquipment = new UserEquipment(equipData);
				if (userEquipment != null)
				{
					UserEquipment cached = Helper.GetUserEquipmentById(userEquipment.id);
					if (cached != null)
					{
						cached.CopyFrom(userEquipment);
					}
				}
			}
		}
		// The page is closed before the previous one opens, and the line-up page gets the updated
		// hero and a fresh Initialize. The guide callback runs last, after the navigation.
		BaseUI.CloseCurrentPage(true, Config.IsDestroy);
		BaseUI baseUI = BaseUI.OpenPreviousPage();
		if (BaseUI.GetLastPageTag() == Tags.heroLineUpUI)
		{
			HeroLineUpUI heroLineUpUI = (HeroLineUpUI)baseUI;
			heroLineUpUI.selectedHero = this.cur_uh;
			heroLineUpUI.Initialize();
		}
		if (this.mNewGuide != null)
		{
			this.mNewGuide();
		}
	}

	/// <summary>
	/// Clicking the slot that is already selected returns at once. Otherwise the old halo is turned
	/// off and the new slot's halo on.
	/// </summary>
	private void OnSelectAction(GameObject sender)
	{
		UIButton button = sender.GetComponent<UIButton>();
		int equipId = (int)button.Data;
		if (this.lastSelectedEquip != null && this.lastSelectedEquip == Helper.GetUserEquipmentById(equipId))
		{
			return;
		}
		if (this.lastSelectedItem != null)
		{
			GameObject lastHalo = this.lastSelectedItem.Find("halo").gameObject;
			lastHalo.SetActive(false);
			this.lastSelectedEquip = null;
		}
		GameObject halo = sender.transform.Find("halo").gameObject;
		halo.SetActive(true);
		this.lastSelectedItem = sender.transform;
		this.lastSelectedEquip = Helper.GetUserEquipmentById(equipId);
		// Stats use the same formula as UpdateTotalProperties and are compared with the baseline:
		// higher shows sprite "inherit_4", lower shows "inherit_8", equal hides the sprite. In add
		// mode the baseline is 0, so any positive value counts as higher.
		int ap = (int)(this.lastSelectedEquip.equipment.base_ap + (this.lastSelectedEquip.level - 1) * this.lastSelectedEquip.equipment.upgrade_plus_ap);
		int dp = (int)(this.lastSelectedEquip.equipment.base_dp + (this.lastSelectedEquip.level - 1) * this.lastSelectedEquip.equipment.upgrade_plus_dp);
		this.labels[10].text = ap.ToString();
		this.labels[11].text = dp.ToString();
		if (ap > this.totalAP)
		{
			this.sprites[0].gameObject.SetActive(true);
			this.sprites[0].spriteName = "inherit_4";
		}
		else if (ap == this.totalAP)
		{
			this.sprites[0].gameObject.SetActive(false);
		}
		else
		{
			this.sprites[0].gameObject.SetActive(true);
			this.sprites[0].spriteName = "inherit_8";
		}
		if (dp > this.totalDP)
		{
			this.sprites[1].gameObject.SetActive(true);
			this.sprites[1].spriteName = "inherit_4";
		}
		else if (dp == this.totalDP)
		{
			this.sprites[1].gameObject.SetActive(false);
		}
		else
		{
			this.sprites[1].gameObject.SetActive(true);
			this.sprites[1].spriteName = "inherit_8";
		}
	}

	/// <summary>
	/// Each list is sorted with UserEquipBagComparer and then handed to
	/// DeleteBeEquipedUserEquipment with the current line-up. Every section goes back to page 1.
	/// </summary>
	private void GetEquipData()
	{
		UserEquipBagComparer comparer = new UserEquipBagComparer();
		this.starFiveEquipList = Helper.GetUserEquipListByStarLevelAndType(this.cur_equip_type, 5);
		this.starFiveEquipList.Sort(comparer);
		this.starFourEquipList = Helper.GetUserEquipListByStarLevelAndType(this.cur_equip_type, 4);
		this.starFourEquipList.Sort(comparer);
		this.starThreeEquipList = Helper.GetUserEquipListByStarLevelAndType(this.cur_equip_type, 3);
		this.starThreeEquipList.Sort(comparer);
		this.starTwoEquipList = Helper.GetUserEquipListByStarLevelAndType(this.cur_equip_type, 2);
		this.starTwoEquipList.Sort(comparer);
		this.starOneEquipList = Helper.GetUserEquipListByStarLevelAndType(this.cur_equip_type, 1);
		this.starOneEquipList.Sort(comparer);
		Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, this.starFiveEquipList);
		Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, this.starFourEquipList);
		Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, this.starThreeEquipList);
		Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, this.starTwoEquipList);
		Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, this.starOneEquipList);
		this.curPage_1 = 1;
		this.curPage_2 = 1;
		this.curPage_3 = 1;
		this.curPage_4 = 1;
		this.curPage_5 = 1;
		// When all five lists are empty a tip box offers two ways out: its confirm button opens
		// the PvE page and its cancel button the PvP page.
		if (this.starFiveEquipList.Count == 0 && this.starFourEquipList.Count == 0 && this.starThreeEquipList.Count == 0 && this.starTwoEquipList.Count == 0 && this.starOneEquipList.Count == 0)
		{
			ISFSObject tipData = SFSObject.NewInstance();
			tipData.PutUtfString("sure_btn_lbl_key", "go_to_jianghu");
			tipData.PutUtfString("cancel_btn_lbl_key", "go_to_battle");
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_49", tipData, new SmallUI.OnSure(this.OpenJiangHuPage), new SmallUI.OnSure(this.OpenBattlePage), 4, null);
		}
	}

	/// <summary>
	/// Opens the PvE function page and initializes it, unless it is already the last page.
	/// </summary>
	private void OpenJiangHuPage(ISFSObject dt)
	{
		if (BaseUI.GetLastPageTag() != Tags.pveUI)
		{
			BaseUI baseUI = BaseUI.OpenFunctionPage(Tags.pveUI);
			baseUI.Initialize();
		}
	}

	/// <summary>
	/// Opens the PvP function page unless it is already the last page; unlike the PvE page it is
	/// not initialized here.
	/// </summary>
	private void OpenBattlePage(ISFSObject dt)
	{
		if (BaseUI.GetLastPageTag() != Tags.pvpUI)
		{
			BaseUI.OpenFunctionPage(Tags.pvpUI);
		}
	}

	/// <summary>
	/// Sections are visited in the child order of otherParent. star_level_1 shows the five-star
	/// list and star_level_5 the one-star list, each with its own slot array, page and label pair.
	/// Empty sections are hidden.
	/// </summary>
	private void DisplayEquips(bool isResetPos = true)
	{
		List<UserEquipment> list = new List<UserEquipment>();
		Transform[] slots = null;
		int page = 1;
		UILabel pageLabel = null;
		UILabel countLabel = null;
		for (int i = 0; i < this.otherParent.childCount; i++)
		{
			Transform child = this.otherParent.GetChild(i);
			if (child.name == "star_level_1")
			{
				list = this.starFiveEquipList;
				slots = this.equipTransforms_1;
				page = this.curPage_1;
				pageLabel = this.labels[0];
				countLabel = this.labels[1];
			}
			else if (child.name == "star_level_2")
			{
				list = this.starFourEquipList;
				slots = this.equipTransforms_2;
				page = this.curPage_2;
				pageLabel = this.labels[2];
				countLabel = this.labels[3];
			}
			else if (child.name == "star_level_3")
			{
				list = this.starThreeEquipList;
				slots = this.equipTransforms_3;
				page = this.curPage_3;
				pageLabel = this.labels[4];
				countLabel = this.labels[5];
			}
			else if (child.name == "star_level_4")
			{
				list = this.starTwoEquipList;
				slots = this.equipTransforms_4;
				page = this.curPage_4;
				pageLabel = this.labels[6];
				countLabel = this.labels[7];
			}
			else if (child.name == "star_level_5")
			{
				list = this.starOneEquipList;
				slots = this.equipTransforms_5;
				page = this.curPage_5;
				pageLabel = this.labels[8];
				countLabel = this.labels[9];
			}
			if (list.Count == 0)
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				child.gameObject.SetActive(true);
				// All eight slots are hidden first, so a short last page shows only its own items.
				// Eight items fit on a page: with 19 items on page 3, start = 16 and end = 16 +
				// Clamp(3, 1, 8) = 19, so slots 0 to 2 show items 16 to 18.
				foreach (Transform slot in slots)
				{
					slot.gameObject.SetActive(false);
				}
				int start = (page - 1) * 8;
				int end = start + Mathf.Clamp(list.Count - start, 1, 8);
				for (int k = start; k < end; k++)
				{
					Transform target = slots[k - start];
					bool sel = false;
					UserEquipment userEquipment = list[k];
					if (this.lastSelectedEquip != null && this.lastSelectedEquip == userEquipment)
					{
						sel = true;
					}
					this.UpdateEquipItems(target, userEquipment, sel);
				}
				// The pager and count label are used only when there are more than 8 items; 19
				// items give CeilToInt(19 / 8f) = 3 pages. Only here is that section's maxPage
				// updated.
				if (list.Count > 8)
				{
					pageLabel.transform.parent.gameObject.SetActive(true);
					int pageCount = Mathf.Clamp(Mathf.CeilToInt(list.Count / 8f), 1, 999);
					pageLabel.text = page + "/" + pageCount;
					if (child.name == "star_level_1")
					{
						this.maxPage_1 = pageCount;
					}
					else if (child.name == "star_level_2")
					{
						this.maxPage_2 = pageCount;
					}
					else if (child.name == "star_level_3")
					{
						this.maxPage_3 = pageCount;
					}
					else if (child.name == "star_level_4")
					{
						this.maxPage_4 = pageCount;
					}
					else if (child.name == "star_level_5")
					{
						this.maxPage_5 = pageCount;
					}
					countLabel.text = string.Format(Helper.GetLocalizationValue("own_card"), list.Count);
				}
				else
				{
					pageLabel.transform.parent.gameObject.SetActive(false);
				}
				// ResetPanel is called through Invoke 0.02 seconds later rather than at once, and
				// one call is scheduled for each non-empty section.
				if (isResetPos)
				{
					base.Invoke("ResetPanel", 0.02f);
				}
			}
		}
	}

	/// <summary>
	/// Repositions the section table and then resets the scroll view; the scroll view is reset only
	/// when it is active in the hierarchy.
	/// </summary>
	private void ResetPanel()
	{
		this.otherParent.GetComponent<UITable>().Reposition();
		if (this.otherParent.parent.gameObject.activeInHierarchy)
		{
			this.otherParent.parent.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	/// <summary>
	/// Holds the five section objects, named "star_level_1" to "star_level_5", and sits under the
	/// object that has the UIScrollView.
	/// </summary>
	public Transform otherParent;

	/// <summary>
	/// Set in OnEnable and called at the end of AddEquip.
	/// </summary>
	[HideInInspector]
	public NewGuide.VoidDel mNewGuide;

	private List<UserEquipment> starOneEquipList;

	private List<UserEquipment> starTwoEquipList;

	private List<UserEquipment> starThreeEquipList;

	private List<UserEquipment> starFourEquipList;

	private List<UserEquipment> starFiveEquipList;

	/// <summary>
	/// The selected slot's transform, used to turn its halo off on the next selection; paging
	/// clears it together with lastSelectedEquip.
	/// </summary>
	private Transform lastSelectedItem;

	private UserEquipment lastSelectedEquip;

	/// <summary>
	/// The baseline for the comparison sprites: the replaced piece's attack and defense in mode 2,
	/// or 0 when adding.
	/// </summary>
	private int totalAP;

	private int totalDP;

	/// <summary>
	/// 1 means add and 2 means replace; only 2 reads or sends the equipped piece.
	/// </summary>
	private int cur_type;

	/// <summary>
	/// Passed to the bag query and the request. In the equipped-piece lookups 0 picks the first
	/// field of the line-up's pair and 1 the second.
	/// </summary>
	private int cur_equip_type;

	private UserHero cur_uh;

	/// <summary>
	/// Eight slots per section, matching the page size of 8 used in DisplayEquips.
	/// </summary>
	public Transform[] equipTransforms_1 = new Transform[8];

	public Transform[] equipTransforms_2 = new Transform[8];

	public Transform[] equipTransforms_3 = new Transform[8];

	public Transform[] equipTransforms_4 = new Transform[8];

	public Transform[] equipTransforms_5 = new Transform[8];

	/// <summary>
	/// Pages count from 1. Each maxPage stays 1 until its section holds more than 8 items.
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
}
