/*
 * Lets the player pick a hero for skill inheritance, reusing the skill-tab hero list of
 * WxSkillHeroSelectionUI and narrowing it to heroes that fit. inheritType 1 picks the inheriting
 * hero and 2 the hero inherited from; the other hero, passed to Initialize, decides which
 * candidates are dropped and which skill tab gets focus. InstantiateAllSkillItems builds the tabs
 * and marks the ones FirstAlign can center on, GetHeroData filters each list, and
 * SetHeroClickEvent wires selection. Return and add/replace both close the page and pass both
 * heroes back to the previous InheriteUI page.
 */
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
	/// <summary>
	/// The button reads "add" only when picking the inheriting hero and none is set yet. The fields
	/// are assigned before the base page update runs, because the overrides in this class read
	/// them.
	/// </summary>
	public void Initialize(UserHero uh_1, UserHero uh_2, int type)
	{
		this.inheritHero = uh_1;
		this.beInheritHero = uh_2;
		this.inheritType = type;
		this.lastSelectedItem = null;
		this.lastSelectedHero = null;
		UILabel buttonLabel = this.buttons[2].transform.Find("Label").GetComponent<UILabel>();
		if (type == 1 && this.inheritHero == null)
		{
			buttonLabel.text = Helper.GetLocalizationValue("add");
		}
		else
		{
			buttonLabel.text = Helper.GetLocalizationValue("Replace");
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

	/// <summary>
	/// Expects at least one skill, since the first entry sets the static Id. Tabs are placed 105
	/// units apart on x, so the third tab sits at x = 210. Each tab's button data holds the skill
	/// id as a string.
	/// </summary>
	protected override void InstantiateAllSkillItems(ArrayList wxskillList)
	{
		int index = -1;
		Vector3 origin = Vector3.zero;
		WxSkill firstSkill = (WxSkill)wxskillList[0];
		WxSkillHeroSelectionUI.Id = firstSkill.id;
		bool seekingTabWithHeroes = true;
		foreach (object obj in wxskillList)
		{
			WxSkill skill = (WxSkill)obj;
			index++;
			GameObject tab = Helper.Instantiate(this.skillNameItemPrefab, this.skillNameParent, this.itemTargetTrans, this.skillNameItemPrefab.name);
			tab.transform.localPosition = origin + index * new Vector3(105f, 0f, 0f);
			tab.GetComponent<UIButton>().Data = skill.id.ToString();
			tab.SetActive(true);
			if (index == 0)
			{
				this.firstItem = tab.transform;
			}
			// The first tab whose skill name has any heroes becomes the fallback focus target.
			List<UserHero> heroes = Helper.GetUserHeroListBySkillNameAndLevel(skill.name, "全部");
			if (seekingTabWithHeroes && heroes.Count > 0)
			{
				seekingTabWithHeroes = false;
				this.isFirstHasItem = tab.transform;
			}
			// The tab whose skill name matches the other hero's skill is the preferred focus
			// target: beInheritHero's skill in mode 1, inheritHero's in mode 2.
			if (this.inheritType == 1)
			{
				WxSkill beInheritSkill = null;
				if (this.beInheritHero != null)
				{
					beInheritSkill = (WxSkill)GlobalData.WxSkilList[this.beInheritHero.wx_skill_id.ToString()];
				}
				if (beInheritSkill != null && beInheritSkill.name == skill.name)
				{
					this.sameNameItem = tab.transform;
				}
			}
			else if (this.inheritType == 2)
			{
				WxSkill inheritSkill = null;
				if (this.inheritHero != null)
				{
					inheritSkill = (WxSkill)GlobalData.WxSkilList[this.inheritHero.wx_skill_id.ToString()];
				}
				if (inheritSkill != null && inheritSkill.name == skill.name)
				{
					this.sameNameItem = tab.transform;
				}
			}
			Transform onState = tab.transform.Find("on");
			Transform offState = tab.transform.Find("off");
			UILabel nameLabel = tab.transform.Find("SkillName/name").GetComponent<UILabel>();
			nameLabel.text = skill.name;
			UISprite onIcon = onState.Find("SkillIcon/Icon").GetComponent<UISprite>();
			onIcon.spriteName = skill.icon;
			UISprite offIcon = offState.Find("SkillIcon/Icon").GetComponent<UISprite>();
			offIcon.spriteName = skill.icon;
			// Only the tab of the currently selected skill shows its "on" state.
			if (this.selecteWxSkill.wxskill.id != skill.id)
			{
				onState.gameObject.SetActive(false);
				offState.gameObject.SetActive(true);
			}
			else
			{
				onState.gameObject.SetActive(true);
				offState.gameObject.SetActive(false);
			}
		}
		this.firstAlign = true;
	}

	/// <summary>
	/// Runs its work once after each tab build, because the flag is cleared at once. After the
	/// guide has ended it centers the matching tab first, then the first tab with heroes, then the
	/// first tab; while the guide runs it selects the first skill.
	/// </summary>
	protected override void FirstAlign()
	{
		if (this.firstAlign)
		{
			this.firstAlign = false;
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

	/// <summary>
	/// Passes both heroes back unchanged.
	/// </summary>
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

	/// <summary>
	/// The picked hero fills the slot this page was opened for, and then both heroes go to the
	/// InheriteUI page that was reopened.
	/// </summary>
	private void OnAddOrReplaceAction(GameObject sender)
	{
		if (this.lastSelectedHero != null)
		{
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

	/// <summary>
	/// The hero id comes from the button data. Clicking the selected hero again does nothing;
	/// otherwise the halo moves to the new item.
	/// </summary>
	private void OnSelectAction(GameObject sender)
	{
		UIButton button = sender.GetComponent<UIButton>();
		int heroId = (int)button.Data;
		if (this.lastSelectedHero != null && this.lastSelectedHero == Helper.GetUserHeroById(heroId, GlobalData.UserHeroList))
		{
			return;
		}
		if (this.lastSelectedItem != null)
		{
			GameObject lastHalo = this.lastSelectedItem.Find("halo").gameObject;
			lastHalo.SetActive(false);
			this.lastSelectedHero = null;
		}
		GameObject halo = sender.transform.Find("halo").gameObject;
		halo.SetActive(true);
		this.lastSelectedItem = sender.transform;
		this.lastSelectedHero = Helper.GetUserHeroById(heroId, GlobalData.UserHeroList);
	}

	/// <summary>
	/// The other hero is removed, and so are heroes of type 1, 2 or 4. In mode 1 heroes without a
	/// skill are dropped, and a same-named candidate is dropped when its level is below the
	/// target's or the target is already level 5: for a level-3 target, level 2 is dropped and
	/// level 4 kept. In mode 2 a same-named candidate is dropped when its level is above the
	/// inheriting hero's or equals 5. Removals are collected first, because a List can't be changed
	/// while foreach walks it.
	/// </summary>
	protected override List<UserHero> GetHeroData(string lv)
	{
		List<UserHero> list = base.GetHeroData(lv);
		if (this.inheritType == 1)
		{
			if (list.Contains(this.beInheritHero))
			{
				list.Remove(this.beInheritHero);
			}
		}
		else if (this.inheritType == 2 && list.Contains(this.inheritHero))
		{
			list.Remove(this.inheritHero);
		}
		List<UserHero> excluded = new List<UserHero>();
		foreach (UserHero userHero in list)
		{
			if (userHero.type == 1 || userHero.type == 2 || userHero.type == 4)
			{
				excluded.Add(userHero);
			}
			else if (this.inheritType == 1)
			{
				if (userHero.wx_skill_id <= 0)
				{
					excluded.Add(userHero);
				}
				else if (this.beInheritHero != null && this.beInheritHero.wx_skill_id > 0)
				{
					WxSkill candidateSkill = (WxSkill)GlobalData.WxSkilList[userHero.wx_skill_id.ToString()];
					WxSkill beInheritSkill = (WxSkill)GlobalData.WxSkilList[this.beInheritHero.wx_skill_id.ToString()];
					if (candidateSkill.name == beInheritSkill.name && (candidateSkill.level < beInheritSkill.level || beInheritSkill.level == 5))
					{
						excluded.Add(userHero);
					}
				}
			}
			else if (this.inheritType == 2 && this.inheritHero != null && this.inheritHero.wx_skill_id > 0 && userHero.wx_skill_id > 0)
			{
				WxSkill inheritSkill = (WxSkill)GlobalData.WxSkilList[this.inheritHero.wx_skill_id.ToString()];
				WxSkill candidateSkill = (WxSkill)GlobalData.WxSkilList[userHero.wx_skill_id.ToString()];
				if (inheritSkill.name == candidateSkill.name && (inheritSkill.level < candidateSkill.level || candidateSkill.level == 5))
				{
					excluded.Add(userHero);
				}
			}
		}
		foreach (UserHero item in excluded)
		{
			list.Remove(item);
		}
		return list;
	}

	/// <summary>
	/// Assigns instead of adding, so each hero item has exactly one click handler.
	/// </summary>
	protected override void SetHeroClickEvent(GameObject heroItem)
	{
		UIEventListener.Get(heroItem).onClick = new UIEventListener.VoidDelegate(this.OnSelectAction);
	}

	private Transform lastSelectedItem;

	private UserHero lastSelectedHero;

	private UserHero inheritHero;

	private UserHero beInheritHero;

	private int inheritType;

	/// <summary>
	/// The skill tab FirstAlign centers on first; it is set when a tab's skill name matches the
	/// other hero's skill.
	/// </summary>
	private Transform sameNameItem;
}
