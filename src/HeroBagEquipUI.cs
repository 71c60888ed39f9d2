using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;

public class HeroBagEquipUI : BaseUI
{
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
		UILabel component = this.buttons[11].transform.Find("Label").GetComponent<UILabel>();
		if (type == 1)
		{
			component.text = Helper.GetLocalizationValue("add");
		}
		else
		{
			component.text = Helper.GetLocalizationValue("Replace");
		}
	}

	private void UpdateTotalProperties()
	{
		// A cur_line_up of 0 is treated as line-up 1. Line-up 1 uses equitment_1/2 and line-up 2
		// uses equitment_3/4. Any other value leaves both ids at 0.
		int num = GlobalData.userInfo.cur_line_up;
		if (num == 0)
		{
			num = 1;
		}
		int num2 = 0;
		int num3 = 0;
		if (num == 1)
		{
			num2 = this.cur_uh.equitment_1;
			num3 = this.cur_uh.equitment_2;
		}
		else if (num == 2)
		{
			num2 = this.cur_uh.equitment_3;
			num3 = this.cur_uh.equitment_4;
		}
		this.totalAP = 0;
		this.totalDP = 0;
		// Only type 2 (replace) has a current piece to compare against. For add, the baseline
		// stays 0/0, so any selected piece with positive stats shows "up" arrows.
		if (this.cur_type == 2)
		{
			UserEquipment userEquipment = null;
			if (this.cur_equip_type == 0)
			{
				userEquipment = Helper.GetUserEquipmentById(num2);
			}
			else if (this.cur_equip_type == 1)
			{
				userEquipment = Helper.GetUserEquipmentById(num3);
			}
			// Stats grow linearly from level 1. With base_ap 100, upgrade_plus_ap 12.5 and level
			// 5, the result is 100+4*12.5=150. The cast truncates toward zero. This needs a hero
			// in slot cur_equip_type (0 or 1) of the active line-up, otherwise userEquipment stays
			// null.
			this.totalAP = (int)(userEquipment.equipment.base_ap + (float)(userEquipment.level - 1) * userEquipment.equipment.upgrade_plus_ap);
			this.totalDP = (int)(userEquipment.equipment.base_dp + (float)(userEquipment.level - 1) * userEquipment.equipment.upgrade_plus_dp);
		}
		this.labels[10].text = this.totalAP.ToString();
		this.labels[11].text = this.totalDP.ToString();
		this.sprites[0].gameObject.SetActive(false);
		this.sprites[1].gameObject.SetActive(false);
	}

	protected override void OnEnable()
	{
		// The guide callback is bound on every enable. This needs NewGuideMain and its
		// EquipAddGuide component to be present.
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
		Transform[] array = this.equipTransforms_1;
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			UIEventListener.Get(transform.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] array2 = this.equipTransforms_2;
		for (int j = 0; j < array2.Length; j++)
		{
			Transform transform2 = array2[j];
			UIEventListener.Get(transform2.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] array3 = this.equipTransforms_3;
		for (int k = 0; k < array3.Length; k++)
		{
			Transform transform3 = array3[k];
			UIEventListener.Get(transform3.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] array4 = this.equipTransforms_4;
		for (int l = 0; l < array4.Length; l++)
		{
			Transform transform4 = array4[l];
			UIEventListener.Get(transform4.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
		Transform[] array5 = this.equipTransforms_5;
		for (int m = 0; m < array5.Length; m++)
		{
			Transform transform5 = array5[m];
			UIEventListener.Get(transform5.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnSelectAction);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
		Transform[] array = this.equipTransforms_1;
		for (int i = 0; i < array.Length; i++)
		{
			Transform transform = array[i];
			// Item click handlers are cleared outright rather than removed one by one, which drops
			// any other listener on these slots too.
			UIEventListener.Get(transform.gameObject).onClick = null;
		}
		Transform[] array2 = this.equipTransforms_2;
		for (int j = 0; j < array2.Length; j++)
		{
			Transform transform2 = array2[j];
			UIEventListener.Get(transform2.gameObject).onClick = null;
		}
		Transform[] array3 = this.equipTransforms_3;
		for (int k = 0; k < array3.Length; k++)
		{
			Transform transform3 = array3[k];
			UIEventListener.Get(transform3.gameObject).onClick = null;
		}
		Transform[] array4 = this.equipTransforms_4;
		for (int l = 0; l < array4.Length; l++)
		{
			Transform transform4 = array4[l];
			UIEventListener.Get(transform4.gameObject).onClick = null;
		}
		Transform[] array5 = this.equipTransforms_5;
		for (int m = 0; m < array5.Length; m++)
		{
			Transform transform5 = array5[m];
			UIEventListener.Get(transform5.gameObject).onClick = null;
		}
	}

	private void OnReturnAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(true, Config.IsDestroy);
		BaseUI.OpenPreviousPage();
	}

	private void OnPreviousPageAction(GameObject sender)
	{
		// The sender's grandparent name identifies which star section's pager was clicked. Buttons
		// 0–9 form five prev/next pairs that share these two handlers.
		string text = sender.transform.parent.parent.name;
		bool flag = false;
		if (text == "star_level_1")
		{
			if (this.curPage_1 > 1)
			{
				this.curPage_1 = Mathf.Clamp(this.curPage_1 - 1, 1, this.maxPage_1);
				flag = true;
			}
		}
		else if (text == "star_level_2")
		{
			if (this.curPage_2 > 1)
			{
				this.curPage_2 = Mathf.Clamp(this.curPage_2 - 1, 1, this.maxPage_2);
				flag = true;
			}
		}
		else if (text == "star_level_3")
		{
			if (this.curPage_3 > 1)
			{
				this.curPage_3 = Mathf.Clamp(this.curPage_3 - 1, 1, this.maxPage_3);
				flag = true;
			}
		}
		else if (text == "star_level_4")
		{
			if (this.curPage_4 > 1)
			{
				this.curPage_4 = Mathf.Clamp(this.curPage_4 - 1, 1, this.maxPage_4);
				flag = true;
			}
		}
		else if (text == "star_level_5")
		{
			if (this.curPage_5 > 1)
			{
				this.curPage_5 = Mathf.Clamp(this.curPage_5 - 1, 1, this.maxPage_5);
				flag = true;
			}
		}
		if (!flag)
		{
			return;
		}
		// Changing page drops the selection, since the selected slot transform now shows a
		// different item. Paging does not reposition the table.
		this.lastSelectedEquip = null;
		this.lastSelectedItem = null;
		this.DisplayEquips(false);
	}

	private void OnNextPageAction(GameObject sender)
	{
		string text = sender.transform.parent.parent.name;
		bool flag = false;
		if (text == "star_level_1")
		{
			if (this.curPage_1 < this.maxPage_1)
			{
				this.curPage_1 = Mathf.Clamp(this.curPage_1 + 1, 1, this.maxPage_1);
				flag = true;
			}
		}
		else if (text == "star_level_2")
		{
			if (this.curPage_2 < this.maxPage_2)
			{
				this.curPage_2 = Mathf.Clamp(this.curPage_2 + 1, 1, this.maxPage_2);
				flag = true;
			}
		}
		else if (text == "star_level_3")
		{
			if (this.curPage_3 < this.maxPage_3)
			{
				this.curPage_3 = Mathf.Clamp(this.curPage_3 + 1, 1, this.maxPage_3);
				flag = true;
			}
		}
		else if (text == "star_level_4")
		{
			if (this.curPage_4 < this.maxPage_4)
			{
				this.curPage_4 = Mathf.Clamp(this.curPage_4 + 1, 1, this.maxPage_4);
				flag = true;
			}
		}
		else if (text == "star_level_5")
		{
			if (this.curPage_5 < this.maxPage_5)
			{
				this.curPage_5 = Mathf.Clamp(this.curPage_5 + 1, 1, this.maxPage_5);
				flag = true;
			}
		}
		if (!flag)
		{
			return;
		}
		this.lastSelectedEquip = null;
		this.lastSelectedItem = null;
		this.DisplayEquips(false);
	}

	private void OnDetailAction(GameObject sender)
	{
		if (this.lastSelectedEquip != null)
		{
			BaseEquipUI baseEquipUI = (BaseEquipUI)BaseUI.OpenPage(Tags.equipUI3, true);
			UserEquipment userEquipmentById = Helper.GetUserEquipmentById(this.lastSelectedEquip.id);
			baseEquipUI.Initialize(this.cur_uh, userEquipmentById);
		}
	}

	private void OnAddOrReplaceAction(GameObject sender)
	{
		if (this.lastSelectedEquip != null)
		{
			int num = 0;
			if (this.cur_type == 2)
			{
				// The same line-up and slot resolution as UpdateTotalProperties is repeated here,
				// so the id sent as id_2 matches the piece the baseline stats came from. For add,
				// id_2 stays 0.
				int num2 = GlobalData.userInfo.cur_line_up;
				if (num2 == 0)
				{
					num2 = 1;
				}
				int id = 0;
				int id2 = 0;
				if (num2 == 1)
				{
					id = this.cur_uh.equitment_1;
					id2 = this.cur_uh.equitment_2;
				}
				else if (num2 == 2)
				{
					id = this.cur_uh.equitment_3;
					id2 = this.cur_uh.equitment_4;
				}
				UserEquipment userEquipment = null;
				if (this.cur_equip_type == 0)
				{
					userEquipment = Helper.GetUserEquipmentById(id);
				}
				else if (this.cur_equip_type == 1)
				{
					userEquipment = Helper.GetUserEquipmentById(id2);
				}
				num = userEquipment.id;
			}
			ISFSObject iSFSObject = SFSObject.NewInstance();
			iSFSObject.PutInt("uh_id", this.cur_uh.id);
			iSFSObject.PutInt("curlu", (int)GlobalData.userInfo.cur_line_up);
			iSFSObject.PutInt("equip_type", this.cur_equip_type);
			iSFSObject.PutInt("id_1", this.lastSelectedEquip.id);
			iSFSObject.PutInt("id_2", num);
			// The request carries the hero, the raw cur_line_up (not the 0→1 default), the slot,
			// the new piece as id_1 and the piece being replaced as id_2. AddEquip runs when the
			// reply arrives.
			NetworkManager.Instance.SendRequest(iSFSObject, Comands.updateEquip, true, new NetworkManager.OnLoadDataFinish(this.AddEquip));
		}
	}

	private void AddEquip(ISFSObject dt)
	{
		// The server reply is merged into the existing cached objects with CopyFrom rather than
		// replacing them, so other screens holding the same references see the update. Equipment
		// missing from the local cache is ignored.
		if (dt.ContainsKey("hero"))
		{
			ISFSObject sFSObject = dt.GetSFSObject("hero");
			UserHero userHero = new UserHero(sFSObject);
			if (this.cur_uh != null && userHero != null)
			{
				this.cur_uh.CopyFrom(userHero);
			}
		}
		if (dt.ContainsKey("equips"))
		{
			ISFSArray sFSArray = dt.GetSFSArray("equips");
			for (int i = 0; i < sFSArray.Size(); i++)
			{
				ISFSObject sFSObject2 = sFSArray.GetSFSObject(i);
				UserEquipment userEquipment = new UserEquipment(sFSObject2);
				if (userEquipment != null)
				{
					UserEquipment userEquipmentById = Helper.GetUserEquipmentById(userEquipment.id);
					if (userEquipmentById != null)
					{
						userEquipmentById.CopyFrom(userEquipment);
					}
				}
			}
		}
		BaseUI.CloseCurrentPage(true, Config.IsDestroy);
		BaseUI baseUI = BaseUI.OpenPreviousPage();
		// The previous page is re-initialised only when it is the line-up screen, with this hero
		// kept selected so its new gear shows.
		if (BaseUI.GetLastPageTag() == Tags.heroLineUpUI)
		{
			HeroLineUpUI heroLineUpUI = (HeroLineUpUI)baseUI;
			heroLineUpUI.selectedHero = this.cur_uh;
			heroLineUpUI.Initialize();
		}
		// Runs after navigation so the tutorial step continues on the page that was just reopened.
		if (this.mNewGuide != null)
		{
			this.mNewGuide();
		}
	}

	private void OnSelectAction(GameObject sender)
	{
		UIButton component = sender.GetComponent<UIButton>();
		int num = (int)component.Data;
		// Clicking the already selected item does nothing, which keeps the halo and the arrows
		// unchanged.
		if (this.lastSelectedEquip != null && this.lastSelectedEquip == Helper.GetUserEquipmentById(num))
		{
			return;
		}
		if (this.lastSelectedItem != null)
		{
			GameObject gameObject = this.lastSelectedItem.Find("halo").gameObject;
			gameObject.SetActive(false);
			this.lastSelectedEquip = null;
		}
		GameObject gameObject2 = sender.transform.Find("halo").gameObject;
		gameObject2.SetActive(true);
		this.lastSelectedItem = sender.transform;
		this.lastSelectedEquip = Helper.GetUserEquipmentById(num);
		int num2 = 0;
		int num3 = 0;
		num2 = (int)(this.lastSelectedEquip.equipment.base_ap + (float)(this.lastSelectedEquip.level - 1) * this.lastSelectedEquip.equipment.upgrade_plus_ap);
		num3 = (int)(this.lastSelectedEquip.equipment.base_dp + (float)(this.lastSelectedEquip.level - 1) * this.lastSelectedEquip.equipment.upgrade_plus_dp);
		this.labels[10].text = num2.ToString();
		this.labels[11].text = num3.ToString();
		// Each arrow is compared with the baseline from UpdateTotalProperties: "inherit_4" when
		// higher, "inherit_8" when lower, and hidden when equal.
		if (num2 > this.totalAP)
		{
			this.sprites[0].gameObject.SetActive(true);
			this.sprites[0].spriteName = "inherit_4";
		}
		else if (num2 == this.totalAP)
		{
			this.sprites[0].gameObject.SetActive(false);
		}
		else
		{
			this.sprites[0].gameObject.SetActive(true);
			this.sprites[0].spriteName = "inherit_8";
		}
		if (num3 > this.totalDP)
		{
			this.sprites[1].gameObject.SetActive(true);
			this.sprites[1].spriteName = "inherit_4";
		}
		else if (num3 == this.totalDP)
		{
			this.sprites[1].gameObject.SetActive(false);
		}
		else
		{
			this.sprites[1].gameObject.SetActive(true);
			this.sprites[1].spriteName = "inherit_8";
		}
	}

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
		// Items already worn in the current line-up are removed after sorting, so the order of
		// what remains is kept.
		Helper.DeleteBeEquipedUserEquipment((int)GlobalData.userInfo.cur_line_up, this.starFiveEquipList);
		Helper.DeleteBeEquipedUserEquipment((int)GlobalData.userInfo.cur_line_up, this.starFourEquipList);
		Helper.DeleteBeEquipedUserEquipment((int)GlobalData.userInfo.cur_line_up, this.starThreeEquipList);
		Helper.DeleteBeEquipedUserEquipment((int)GlobalData.userInfo.cur_line_up, this.starTwoEquipList);
		Helper.DeleteBeEquipedUserEquipment((int)GlobalData.userInfo.cur_line_up, this.starOneEquipList);
		this.curPage_1 = 1;
		this.curPage_2 = 1;
		this.curPage_3 = 1;
		this.curPage_4 = 1;
		this.curPage_5 = 1;
		// With nothing to offer in any rank, the player is pointed to the PvE or PvP pages to
		// obtain gear.
		if (this.starFiveEquipList.Count == 0 && this.starFourEquipList.Count == 0 && this.starThreeEquipList.Count == 0 && this.starTwoEquipList.Count == 0 && this.starOneEquipList.Count == 0)
		{
			ISFSObject iSFSObject = SFSObject.NewInstance();
			iSFSObject.PutUtfString("sure_btn_lbl_key", "go_to_jianghu");
			iSFSObject.PutUtfString("cancel_btn_lbl_key", "go_to_battle");
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_49", iSFSObject, new SmallUI.OnSure(this.OpenJiangHuPage), new SmallUI.OnSure(this.OpenBattlePage), 4, null);
		}
	}

	private void OpenJiangHuPage(ISFSObject dt)
	{
		if (BaseUI.GetLastPageTag() != Tags.pveUI)
		{
			BaseUI baseUI = BaseUI.OpenFunctionPage(Tags.pveUI);
			baseUI.Initialize();
		}
	}

	private void OpenBattlePage(ISFSObject dt)
	{
		if (BaseUI.GetLastPageTag() != Tags.pvpUI)
		{
			BaseUI baseUI = BaseUI.OpenFunctionPage(Tags.pvpUI);
		}
	}

	private void DisplayEquips(bool isResetPos = true)
	{
		List<UserEquipment> list = new List<UserEquipment>();
		Transform[] array = null;
		int page = 1;
		UILabel uilabel = null;
		UILabel uilabel2 = null;
		for (int i = 0; i < this.otherParent.childCount; i++)
		{
			Transform child = this.otherParent.GetChild(i);
			// Section names run opposite to star rank: "star_level_1" holds the five-star list and
			// "star_level_5" the one-star list. Renaming a child object silently reuses whatever
			// list the previous child left in the locals.
			if (child.name == "star_level_1")
			{
				list = this.starFiveEquipList;
				array = this.equipTransforms_1;
				page = this.curPage_1;
				uilabel = this.labels[0];
				uilabel2 = this.labels[1];
			}
			else if (child.name == "star_level_2")
			{
				list = this.starFourEquipList;
				array = this.equipTransforms_2;
				page = this.curPage_2;
				uilabel = this.labels[2];
				uilabel2 = this.labels[3];
			}
			else if (child.name == "star_level_3")
			{
				list = this.starThreeEquipList;
				array = this.equipTransforms_3;
				page = this.curPage_3;
				uilabel = this.labels[4];
				uilabel2 = this.labels[5];
			}
			else if (child.name == "star_level_4")
			{
				list = this.starTwoEquipList;
				array = this.equipTransforms_4;
				page = this.curPage_4;
				uilabel = this.labels[6];
				uilabel2 = this.labels[7];
			}
			else if (child.name == "star_level_5")
			{
				list = this.starOneEquipList;
				array = this.equipTransforms_5;
				page = this.curPage_5;
				uilabel = this.labels[8];
				uilabel2 = this.labels[9];
			}
			if (list.Count == 0)
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				child.gameObject.SetActive(true);
				foreach (Transform transform in array)
				{
					transform.gameObject.SetActive(false);
				}
				// Each star section shows up to 8 slots per page, and page is 1-based. With 19
				// items on page 3: start 16, count clamp(3,1,8)=3, so items 16..18 fill slots
				// 0..2. The lower clamp bound of 1 is safe only because an empty list hides the
				// section above.
				int num = (page - 1) * 8;
				int num2 = num + Mathf.Clamp(list.Count - num, 1, 8);
				for (int k = num; k < num2; k++)
				{
					Transform target = array[k - num];
					bool sel = false;
					UserEquipment userEquipment = list[k];
					if (this.lastSelectedEquip != null && this.lastSelectedEquip == userEquipment)
					{
						sel = true;
					}
					this.UpdateEquipItems(target, userEquipment, sel);
				}
				if (list.Count > 8)
				{
					uilabel.transform.parent.gameObject.SetActive(true);
					// Page count rounds up. 19 items give ceil(2.375)=3 pages. maxPage is only
					// updated when a list holds more than 8 items, so otherwise it keeps its
					// previous value.
					int num3 = Mathf.Clamp(Mathf.CeilToInt((float)list.Count / 8f), 1, 999);
					uilabel.text = page + "/" + num3;
					if (child.name == "star_level_1")
					{
						this.maxPage_1 = num3;
					}
					else if (child.name == "star_level_2")
					{
						this.maxPage_2 = num3;
					}
					else if (child.name == "star_level_3")
					{
						this.maxPage_3 = num3;
					}
					else if (child.name == "star_level_4")
					{
						this.maxPage_4 = num3;
					}
					else if (child.name == "star_level_5")
					{
						this.maxPage_5 = num3;
					}
					uilabel2.text = string.Format(Helper.GetLocalizationValue("own_card"), list.Count);
				}
				else
				{
					uilabel.transform.parent.gameObject.SetActive(false);
				}
				if (isResetPos)
				{
					// The reposition is delayed slightly, presumably so the activated sections are
					// laid out first. ResetPosition is skipped while the scroll view is inactive.
					base.Invoke("ResetPanel", 0.02f);
				}
			}
		}
	}

	private void ResetPanel()
	{
		this.otherParent.GetComponent<UITable>().Reposition();
		if (this.otherParent.parent.gameObject.activeInHierarchy)
		{
			this.otherParent.parent.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	public Transform otherParent;

	[HideInInspector]
	public NewGuide.VoidDel mNewGuide;

	private List<UserEquipment> starOneEquipList;

	private List<UserEquipment> starTwoEquipList;

	private List<UserEquipment> starThreeEquipList;

	private List<UserEquipment> starFourEquipList;

	private List<UserEquipment> starFiveEquipList;

	private Transform lastSelectedItem;

	private UserEquipment lastSelectedEquip;

	private int totalAP;

	private int totalDP;

	private int cur_type;

	private int cur_equip_type;

	private UserHero cur_uh;

	public Transform[] equipTransforms_1 = new Transform[8];

	public Transform[] equipTransforms_2 = new Transform[8];

	public Transform[] equipTransforms_3 = new Transform[8];

	public Transform[] equipTransforms_4 = new Transform[8];

	public Transform[] equipTransforms_5 = new Transform[8];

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
