using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Levels a hero or a piece of equipment with exp items from the bag. The player picks one item
/// stack and a count; the request is the same intensify command as the fodder pages, with the item
/// in exp_id/exp_num and no fodder ids. On success the exp (Item.effect per item) is added and the
/// levels follow the star-level table, as HeroBagIntensifyUI and HeroBagIntensifyEquipUI do.
/// labels: 0 name, 1 level, 2 exp, 3 count, 4 exp gained; buttons: 0 close, 1 minus, 2 plus,
/// 3 intensify.
/// </summary>
public class IntensifyByItemUI : BaseUI
{
	/// <summary>
	/// Page modes as plain ints, so callers may pass the name or the number: HERO levels a hero;
	/// WEAPON and ARMOR are equipment type 0 and 1 plus one.
	/// </summary>
	public static class IntensifyType
	{
		public const int HERO = 0;
		public const int WEAPON = 1;
		public const int ARMOR = 2;
	}

	// Item property types of the exp items; no table here names them, these are the bag's types
	// that cannot be used directly (HeroBagUI hides their use button).
	private const int heroExpItemType = 12;
	private const int equipExpItemType = 13;

	public Transform targetTrans;
	public Transform itemGrid;
	public GameObject itemPrefab;

	private int mType;
	private UserHero mHero;
	private UserEquipment mEquip;
	private List<UserBag> bagList = new List<UserBag>();
	private UserBag selectedBag;
	private int useNum;
	public NewGuide.VoidDel mNewGuide;

	protected override void OnEnable()
	{
		// The levelling tutorial moves on after an upgrade here, as after one on the fodder page.
		mNewGuide = NewGuideMain.Instance.gameObject.GetComponent<HeroUpgradeGuide>().Upgrade;
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
		UIEventListener.Get(buttons[1]).onClick += OnMinusAction;
		UIEventListener.Get(buttons[2]).onClick += OnPlusAction;
		UIEventListener.Get(buttons[3]).onClick += OnIntensifyAction;
	}

	public void Initialize(int type, UserHero uh, UserEquipment ue)
	{
		base.Initialize();
		mType = type;
		mHero = uh;
		mEquip = ue;
		selectedBag = null;
		UpdateTarget();
		UpdateItems();
	}

	private void UpdateTarget()
	{
		if (mType == IntensifyType.HERO)
		{
			UpdateHeroItems(targetTrans, mHero);
			labels[0].text = mHero.hero.name;
			labels[1].text = "Lv" + mHero.level;
			StarLevel next = NextHeroLevel();
			labels[2].text = next != null ? mHero.exp + "/" + next.require_exp : mHero.exp.ToString();
		}
		else
		{
			UpdateEquipItems(targetTrans, mEquip);
			labels[0].text = mEquip.equipment.name;
			labels[1].text = "Lv" + mEquip.level;
			EquipStarLevel next = NextEquipLevel();
			labels[2].text = next != null ? mEquip.exp + "/" + next.require_exp : mEquip.exp.ToString();
		}
	}

	/// <summary>
	/// Lists the player's stacks of the exp items for this mode; the first stays selected unless
	/// the selected one is still there.
	/// </summary>
	private void UpdateItems()
	{
		int itemType = mType == IntensifyType.HERO ? heroExpItemType : equipExpItemType;
		bagList.Clear();
		foreach (UserBag ub in GlobalData.userBagList)
		{
			if (ub.num > 0 && ub.item != null && ub.item.property_type == itemType)
			{
				bagList.Add(ub);
			}
		}
		if (selectedBag == null || !bagList.Contains(selectedBag))
		{
			selectedBag = bagList.Count > 0 ? bagList[0] : null;
		}
		useNum = selectedBag != null ? 1 : 0;

		for (int i = 0; i < bagList.Count; i++)
		{
			Transform trans = itemGrid.Find(i.ToString());
			if (trans == null)
			{
				GameObject obj = (GameObject)Instantiate(itemPrefab);
				obj.name = i.ToString();
				obj.transform.parent = itemGrid;
				obj.transform.localScale = Vector3.one;
				trans = obj.transform;
			}
			UpdateBagItem(trans, bagList[i], bagList[i] == selectedBag);
			UIEventListener.Get(trans.gameObject).onClick = OnSelectAction;
		}
		Helper.HideSurplusItem(itemGrid.gameObject, bagList.Count);
		UIGrid grid = itemGrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
		UpdateCount();
	}

	private void UpdateCount()
	{
		labels[3].text = useNum.ToString();
		int exp = selectedBag != null ? selectedBag.item.effect * useNum : 0;
		labels[4].text = "+" + exp;
	}

	private void OnSelectAction(GameObject sender)
	{
		int index = int.Parse(sender.name);
		if (index < 0 || index >= bagList.Count)
		{
			return;
		}
		selectedBag = bagList[index];
		useNum = 1;
		for (int i = 0; i < bagList.Count; i++)
		{
			Transform halo = itemGrid.Find(i + "/halo");
			if (halo != null)
			{
				halo.gameObject.SetActive(i == index);
			}
		}
		UpdateCount();
	}

	private void OnMinusAction(GameObject sender)
	{
		if (selectedBag != null && useNum > 1)
		{
			useNum--;
			UpdateCount();
		}
	}

	private void OnPlusAction(GameObject sender)
	{
		if (selectedBag != null && useNum < selectedBag.num)
		{
			useNum++;
			UpdateCount();
		}
	}

	private void OnIntensifyAction(GameObject sender)
	{
		if (selectedBag == null || useNum <= 0)
		{
			UIToast.Create(Helper.GetLocalizationValue("hero_bag_11"));
			return;
		}
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("exp_id", selectedBag.item.id);
		dt.PutInt("exp_num", useNum);
		// Items carry no silver cost in the tables; only fodder pieces do.
		dt.PutInt("exp_silver", 0);
		dt.PutIntArray("ids", new int[0]);
		if (mType == IntensifyType.HERO)
		{
			dt.PutInt("uh_id", mHero.id);
			NetworkManager.Instance.SendRequest(dt, Comands.intensifyHero, true, HandleIntensify);
		}
		else
		{
			dt.PutInt("ue_id", mEquip.id);
			NetworkManager.Instance.SendRequest(dt, Comands.intensifyEquip, true, HandleIntensify);
		}
	}

	/// <summary>
	/// Error 2 is the not-enough-silver tip, as for the fodder pages; any other error changes
	/// nothing.
	/// </summary>
	private void HandleIntensify(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		if (error == 2)
		{
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_27"));
			return;
		}
		if (error != 0)
		{
			return;
		}

		int plusExp = selectedBag.item.effect * useNum;
		selectedBag.num -= useNum;
		if (mType == IntensifyType.HERO)
		{
			mHero.exp += plusExp;
			StarLevel next = NextHeroLevel();
			while (next != null && mHero.exp >= next.require_exp)
			{
				mHero.level++;
				mHero.exp -= next.require_exp;
				next = NextHeroLevel();
			}
		}
		else
		{
			mEquip.exp += plusExp;
			EquipStarLevel next = NextEquipLevel();
			while (next != null && mEquip.exp >= next.require_exp)
			{
				mEquip.level++;
				mEquip.exp -= next.require_exp;
				next = NextEquipLevel();
			}
		}
		UpdateTarget();
		UpdateItems();
		if (mNewGuide != null)
		{
			mNewGuide();
		}
	}

	// The star-level row of the target's next level; null at the top level.
	private StarLevel NextHeroLevel()
	{
		return (StarLevel)GlobalData.starLevelList[mHero.hero.grade + "_" + (mHero.level + 1)];
	}

	private EquipStarLevel NextEquipLevel()
	{
		return (EquipStarLevel)GlobalData.equipStarLevelList[mEquip.equipment.star_level + "_" + (mEquip.level + 1)];
	}

	private void OnReturnAction(GameObject sender)
	{
		// Opened outside the page stack: hide, and refresh the page underneath.
		gameObject.SetActive(false);
		BaseUI page = OpenPreviousPage();
		page.Initialize();
	}
}
