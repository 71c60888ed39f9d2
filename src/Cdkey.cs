using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// CD-key entry: the newcomer-card tab of the gift page (GiftPage.mCdkey) and the page opened from
/// the main page. The key goes to the server; the reply carries the reward in the same form as a
/// gift award (items, heros, equips, nums). buttons: 0 exchange, 1 close.
/// </summary>
public class Cdkey : BaseUI
{
	public UIInput mInput;

	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnExchangeAction;
		UIEventListener.Get(buttons[1]).onClick += OnCloseAction;
	}

	/// <summary>
	/// Clears the entry. base.Initialize is not called: inside the gift page the bars stay as
	/// that page set them, and the page opened from the main page keeps the main page's bars.
	/// </summary>
	public override void Initialize()
	{
		gameObject.SetActive(true);
		mInput.value = string.Empty;
	}

	private void OnExchangeAction(GameObject sender)
	{
		string key = mInput.value.Trim();
		if (key.Length == 0)
		{
			return;
		}
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutUtfString("key", key);
		// No command constant names the key exchange; the literal follows the page's name.
		NetworkManager.Instance.SendRequest(dt, "cdkey", true, HandleCdkey);
	}

	/// <summary>
	/// Error codes follow the gift award's: 2 already given out, 3 already taken, 4 bag full; any
	/// other non-zero code means the key is not valid.
	/// </summary>
	private void HandleCdkey(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		if (error == 2)
		{
			UIToast.Create(Helper.GetLocalizationValue("gift_page_1"));
			return;
		}
		else if (error == 3)
		{
			UIToast.Create(Helper.GetLocalizationValue("mission_page_12"));
			return;
		}
		else if (error == 4)
		{
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));
			return;
		}
		else if (error != 0)
		{
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_47"));
			return;
		}

		// The first reward is shown as a reward popup (type 0 hero, 1 item, 2 equipment).
		int showId = -1;
		int showType = -1;
		if (dt.ContainsKey("items"))
		{
			ISFSArray itemArray = dt.GetSFSArray("items");
			for (int i = 0; i < itemArray.Size(); i++)
			{
				UserBag ub = new UserBag(itemArray.GetSFSObject(i));
				if (showId == -1)
				{
					showId = ub.item.id;
					showType = 1;
				}
				// A stack the player already has is replaced, as a gift award does.
				Helper.PutUserBag(ub);
			}
		}
		if (dt.ContainsKey("heros"))
		{
			ISFSArray heroArray = dt.GetSFSArray("heros");
			for (int i = 0; i < heroArray.Size(); i++)
			{
				UserHero uh = new UserHero(heroArray.GetSFSObject(i));
				GlobalData.UserHeroList.Add(uh);
				if (showId == -1)
				{
					showId = uh.hero.id;
					showType = 0;
				}
			}
		}
		if (dt.ContainsKey("equips"))
		{
			ISFSArray equipArray = dt.GetSFSArray("equips");
			for (int i = 0; i < equipArray.Size(); i++)
			{
				UserEquipment ue = new UserEquipment(equipArray.GetSFSObject(i));
				GlobalData.userEquipmentList.Add(ue);
				if (showId == -1)
				{
					showId = ue.equipment.id;
					showType = 2;
				}
			}
		}
		// Totals in the order gold, silver, wheat, shiqi.
		if (dt.ContainsKey("nums"))
		{
			int[] nums = dt.GetIntArray("nums");
			GlobalData.userInfo.gold_count = nums[0];
			GlobalData.userInfo.silver_count = nums[1];
			GlobalData.userInfo.wheat_count = nums[2];
			GlobalData.userInfo.shiqi_count = nums[3];
		}
		mInput.value = string.Empty;
		if (showId != -1)
		{
			ReceiveItem ui = (ReceiveItem)BaseUI.OpenPage(Tags.receiveItemUI, false);
			ui.gameObject.SetActive(true);
			ui.Initialize(showId, showType, null);
		}
		if (UIManager.Instance.userinfoUI.gameObject.activeInHierarchy)
		{
			UIManager.Instance.userinfoUI.Initialize();
		}
	}

	private void OnCloseAction(GameObject sender)
	{
		// Inside the gift page there is nothing to close; the page from the main page hides.
		if (NGUITools.FindInParents<GiftPage>(gameObject) == null)
		{
			gameObject.SetActive(false);
		}
	}
}
