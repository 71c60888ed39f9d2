using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Quantity box of the shop: the player sets how many of one item to buy, the purchase goes to the
/// server (Comands.buyitem with item_id and num, as TestNet sends it, and type 1 gold / 0 silver) and, once Helper.HandleBuyItem has taken the reply, the callback gets the item.
/// labels: 0 name, 1 count, 2 total price, 3 description; sprites: 0 icon, 1 currency;
/// buttons: 0 close, 1 minus, 2 plus, 3 buy.
/// </summary>
public class BuyInputScene : BaseUI
{
	public delegate void BuyCallback(object item);

	private Item mItem;
	private BuyCallback mCallback;
	private int mNum;

	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnCloseAction;
		UIEventListener.Get(buttons[1]).onClick += OnMinusAction;
		UIEventListener.Get(buttons[2]).onClick += OnPlusAction;
		UIEventListener.Get(buttons[3]).onClick += OnBuyAction;
	}

	public void Initialize(Item item, BuyCallback callback)
	{
		mItem = item;
		mCallback = callback;
		mNum = 1;
		labels[0].text = item.name;
		labels[3].text = item.desc;
		sprites[0].spriteName = item.icon;
		sprites[1].spriteName = item.IsGoldSell ? "money_1" : "money_2";
		UpdateNum();
	}

	/// <summary>
	/// Most that may be bought now: what is left of today's limit when the item has one, else a
	/// full stack (99 when the item does not stack).
	/// </summary>
	private int MaxNum()
	{
		if (mItem.buy_max_num != 0)
		{
			return Mathf.Max(0, mItem.Buy_Max_Num - mItem.Buy_Min_Num);
		}
		return mItem.max_diejia_num > 0 ? mItem.max_diejia_num : 99;
	}

	private void UpdateNum()
	{
		labels[1].text = mNum.ToString();
		labels[2].text = (mItem.Price * mNum).ToString();
	}

	private void OnMinusAction(GameObject sender)
	{
		if (mNum > 1)
		{
			mNum--;
			UpdateNum();
		}
	}

	private void OnPlusAction(GameObject sender)
	{
		if (mNum < MaxNum())
		{
			mNum++;
			UpdateNum();
		}
	}

	private void OnBuyAction(GameObject sender)
	{
		if (MaxNum() <= 0)
		{
			UIToast.Create(Helper.GetLocalizationValue("today_buy_num") + mItem.Buy_Min_Num + "/" + mItem.Buy_Max_Num);
			return;
		}
		// Gold (2) or silver (1), each with its not-enough tip.
		if (!Helper.CheckResourceIsEnough(mItem.IsGoldSell ? 2 : 1, mItem.Price * mNum))
		{
			UIToast.Create(Helper.GetLocalizationValue(mItem.IsGoldSell ? "Tip_box_message_28" : "Tip_box_message_27"));
			return;
		}
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("item_id", mItem.id);
		dt.PutInt("num", mNum);
		dt.PutInt("type", mItem.IsGoldSell ? 1 : 0);
		NetworkManager.Instance.SendRequest(dt, Comands.buyitem, true, HandleBuyItem);
	}

	private void HandleBuyItem(ISFSObject dt)
	{
		Helper.HandleBuyItem(dt, mItem, mNum, BuyEnd);
	}

	private void OnCloseAction(GameObject sender)
	{
		CloseCurrentPage(true, Config.IsDestroy);
	}

	private void BuyEnd()
	{
		CloseCurrentPage(true, Config.IsDestroy);
		if (mCallback != null)
		{
			mCallback(mItem);
		}
	}
}
