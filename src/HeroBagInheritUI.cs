using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;

public class HeroBagInheritUI : WxSkillHeroSelectionUI
{
	public void Initialize(UserHero uh_1, UserHero uh_2, int type)
	{
		this.inheritHero = uh_1;
		this.beInheritHero = uh_2;
		this.inheritType = type;
		this.lastSelectedItem = null;
		this.lastSelectedHero = null;
		UILabel component = this.buttons[2].transform.Find("Label").GetComponent<UILabel>();
		// "add" appears only for type 1 when no inheriting hero is chosen yet; every other case
		// shows "Replace".
		if (type == 1 && this.inheritHero == null)
		{
			component.text = Helper.GetLocalizationValue("add");
		}
		else
		{
			component.text = Helper.GetLocalizationValue("Replace");
		}
		base.UpdateSkillSelectionPage();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(this.buttons[0]).onClick += new UIEventListener.VoidDelegate(this.OnReturnAction);
		UIEventListener.Get(this.buttons[1]).onClick += new UIEventListener.VoidDelegate(this.OnDetailAction);
		UIEventListener.Get(this.buttons[2]).onClick += new UIEventListener.VoidDelegate(this.OnAddOrReplaceAction);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
	}

	protected override void InstantiateAllSkillItems(ArrayList wxskillList)
	{
		int num = -1;
		Vector3 vector = Vector3.zero;
		WxSkill wxSkill = (WxSkill)wxskillList[0];
		// The static Id is set from the first skill, so this expects a non-empty list, otherwise
		// index 0 throws.
		WxSkillHeroSelectionUI.Id = wxSkill.id;
		bool flag = true;
		foreach (object obj in wxskillList)
		{
			WxSkill wxSkill2 = (WxSkill)obj;
			num++;
			GameObject gameObject = Helper.Instantiate(this.skillNameItemPrefab, this.skillNameParent, this.itemTargetTrans, this.skillNameItemPrefab.name);
			// Skill tabs are laid out 105 units apart along x, starting from the origin.
			gameObject.transform.localPosition = vector + (float)num * new Vector3(105f, 0f, 0f);
			gameObject.GetComponent<UIButton>().Data = wxSkill2.id.ToString();
			gameObject.SetActive(true);
			if (num == 0)
			{
				this.firstItem = gameObject.transform;
			}
			// This records the first skill tab that has at least one owned hero. It is used as the
			// fallback focus in FirstAlign.
			List<UserHero> userHeroListBySkillNameAndLevel = Helper.GetUserHeroListBySkillNameAndLevel(wxSkill2.name, "全部");
			if (flag && userHeroListBySkillNameAndLevel.Count > 0)
			{
				flag = false;
				this.isFirstHasItem = gameObject.transform;
			}
			// For type 1 the tab matching the other hero's skill name gets focus. Type 2 does the
			// same with the inheriting hero.
			if (this.inheritType == 1)
			{
				WxSkill wxSkill3 = null;
				if (this.beInheritHero != null)
				{
					wxSkill3 = (WxSkill)GlobalData.WxSkilList[this.beInheritHero.wx_skill_id.ToString()];
				}
				if (wxSkill3 != null && wxSkill3.name == wxSkill2.name)
				{
					this.sameNameItem = gameObject.transform;
				}
			}
			else if (this.inheritType == 2)
			{
				WxSkill wxSkill4 = null;
				if (this.inheritHero != null)
				{
					wxSkill4 = (WxSkill)GlobalData.WxSkilList[this.inheritHero.wx_skill_id.ToString()];
				}
				if (wxSkill4 != null && wxSkill4.name == wxSkill2.name)
				{
					this.sameNameItem = gameObject.transform;
				}
			}
			Transform transform = gameObject.transform.Find("on");
			Transform transform2 = gameObject.transform.Find("off");
			UILabel component = gameObject.transform.Find("SkillName/name").GetComponent<UILabel>();
			component.text = wxSkill2.name;
			UISprite component2 = transform.Find("SkillIcon/Icon").GetComponent<UISprite>();
			component2.spriteName = wxSkill2.icon;
			UISprite component3 = transform2.Find("SkillIcon/Icon").GetComponent<UISprite>();
			component3.spriteName = wxSkill2.icon;
			if (this.selecteWxSkill.wxskill.id != wxSkill2.id)
			{
				transform.gameObject.SetActive(false);
				transform2.gameObject.SetActive(true);
			}
			else
			{
				transform.gameObject.SetActive(true);
				transform2.gameObject.SetActive(false);
			}
		}
		this.firstAlign = true;
	}

	protected override void FirstAlign()
	{
		if (this.firstAlign)
		{
			this.firstAlign = false;
			// The auto-focus priority is: same skill name, then the first tab with heroes, then
			// the first tab. During the tutorial, the first skill is always used instead.
			if (NewGuideMain.Instance.IsGuideEnd)
			{
				if (this.sameNameItem != null)
				{
					this.sameNameItem.GetComponent<UICenterOnClick>().manualClick();
				}
				else if (this.isFirstHasItem != null)
				{
					this.isFirstHasItem.GetComponent<UICenterOnClick>().manualClick();
				}
				else if (this.firstItem != null)
				{
					this.firstItem.GetComponent<UICenterOnClick>().manualClick();
				}
			}
			else
			{
				this.SelectFirstSkill();
			}
		}
	}

	private void OnReturnAction(GameObject sender)
	{
		BaseUI.CloseCurrentPage(true, Config.IsDestroy);
		InheriteUI inheriteUI = (InheriteUI)BaseUI.OpenPreviousPage();
		inheriteUI.Initialize(this.inheritHero, this.beInheritHero);
	}

	private void OnDetailAction(GameObject sender)
	{
		if (this.lastSelectedHero != null)
		{
			BaseHeroDetail baseHeroDetail = (BaseHeroDetail)BaseUI.OpenPage(Tags.heroDetailPage3, true);
			baseHeroDetail.selectedUserHero = this.lastSelectedHero;
			baseHeroDetail.Initialize();
		}
	}

	private void OnAddOrReplaceAction(GameObject sender)
	{
		if (this.lastSelectedHero != null)
		{
			// The previous page is opened before the chosen hero is stored, and then both heroes
			// are passed back to it. A missing hero stays null.
			BaseUI.CloseCurrentPage(true, Config.IsDestroy);
			InheriteUI inheriteUI = (InheriteUI)BaseUI.OpenPreviousPage();
			if (this.inheritType == 1)
			{
				this.inheritHero = this.lastSelectedHero;
			}
			else if (this.inheritType == 2)
			{
				this.beInheritHero = this.lastSelectedHero;
			}
			inheriteUI.Initialize(this.inheritHero, this.beInheritHero);
		}
	}

	private void OnSelectAction(GameObject sender)
	{
		UIButton component = sender.GetComponent<UIButton>();
		int num = (int)component.Data;
		if (this.lastSelectedHero != null && this.lastSelectedHero == Helper.GetUserHeroById(num, GlobalData.UserHeroList))
		{
			return;
		}
		if (this.lastSelectedItem != null)
		{
			GameObject gameObject = this.lastSelectedItem.Find("halo").gameObject;
			gameObject.SetActive(false);
			this.lastSelectedHero = null;
		}
		GameObject gameObject2 = sender.transform.Find("halo").gameObject;
		gameObject2.SetActive(true);
		this.lastSelectedItem = sender.transform;
		this.lastSelectedHero = Helper.GetUserHeroById(num, GlobalData.UserHeroList);
	}

	protected override List<UserHero> GetHeroData(string lv)
	{
		List<UserHero> list = base.GetHeroData(lv);
		if (this.inheritType == 1)
		{
			// The hero already chosen on the other side can never be picked for this side.
			if (list.Contains(this.beInheritHero))
			{
				list.Remove(this.beInheritHero);
			}
		}
		else if (this.inheritType == 2 && list.Contains(this.inheritHero))
		{
			list.Remove(this.inheritHero);
		}
		List<UserHero> list2 = new List<UserHero>();
		foreach (UserHero userHero in list)
		{
			// Heroes of type 1, 2 or 4 are always excluded.
			if (userHero.type == 1 || userHero.type == 2 || userHero.type == 4)
			{
				list2.Add(userHero);
			}
			else if (this.inheritType == 1)
			{
				// Type 1 picks the source hero. Candidates without a skill are dropped. A
				// candidate with the same skill name is dropped when its level is below the
				// target's, or when the target is at level 5. If the target has no skill,
				// candidates with a skill all stay.
				if (userHero.wx_skill_id <= 0)
				{
					list2.Add(userHero);
				}
				else if (this.beInheritHero != null && this.beInheritHero.wx_skill_id > 0)
				{
					WxSkill wxSkill = (WxSkill)GlobalData.WxSkilList[userHero.wx_skill_id.ToString()];
					WxSkill wxSkill2 = (WxSkill)GlobalData.WxSkilList[this.beInheritHero.wx_skill_id.ToString()];
					if (wxSkill.name == wxSkill2.name && (wxSkill.level < wxSkill2.level || wxSkill2.level == 5))
					{
						list2.Add(userHero);
					}
				}
			}
			else if (this.inheritType == 2 && this.inheritHero != null && this.inheritHero.wx_skill_id > 0 && userHero.wx_skill_id > 0)
			{
				WxSkill wxSkill3 = (WxSkill)GlobalData.WxSkilList[this.inheritHero.wx_skill_id.ToString()];
				WxSkill wxSkill4 = (WxSkill)GlobalData.WxSkilList[userHero.wx_skill_id.ToString()];
				if (wxSkill3.name == wxSkill4.name && (wxSkill3.level < wxSkill4.level || wxSkill4.level == 5))
				{
					list2.Add(userHero);
				}
			}
		}
		// Removal happens after the scan because the list cannot be changed while it is being
		// enumerated.
		foreach (UserHero item in list2)
		{
			list.Remove(item);
		}
		return list;
	}

	protected override void SetHeroClickEvent(GameObject heroItem)
	{
		UIEventListener.Get(heroItem).onClick = new UIEventListener.VoidDelegate(this.OnSelectAction);
	}

	private Transform lastSelectedItem;

	private UserHero lastSelectedHero;

	private UserHero inheritHero;

	private UserHero beInheritHero;

	private int inheritType;

	private Transform sameNameItem;
}
