using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Guild shop: items and equipment bought with guild contribution. An entry needs the guild at
/// faction_shop_require_lv or above and has faction_shop_max_num in stock; the server's item_list
/// gives how many of each the player has taken. It uses the exchange command of the merit and
/// charity shops (PvpExchangeItemUI) with its own exchange type.
/// Rows (uigrid children named by index) hold "icon", "name", "cost", "num", "lv" and "Button".
/// buttons: 0 back.
/// </summary>
public class FactionExchangeUI : BaseUI
{
	// The merit shop is type 1 and the charity shop 2; the guild shop takes the next one.
	private const int exchangeType = 3;

	public UILabel label_count;
	public Transform uigrid;
	public GameObject itemPrefab;

	private int factionLevel;
	private List<ExchangeItem> ExchangeItemList = new List<ExchangeItem>();

	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
	}

	public void Initialize(int faction_level)
	{
		base.Initialize();
		factionLevel = faction_level;
		SetItemList();
		label_count.text = GlobalData.userInfo.faction_contribution.ToString();
		// The rows stay hidden until the server's counts are in.
		uigrid.gameObject.SetActive(false);
		ISFSObject data = SFSObject.NewInstance();
		data.PutInt("type", exchangeType);
		NetworkManager.Instance.SendRequest(data, "exchange_item_list", true, HandleExchangeItem);
	}

	/// <summary>
	/// Every item and equipment with a contribution price, items first, cheapest first.
	/// </summary>
	private void SetItemList()
	{
		ExchangeItemList.Clear();
		foreach (DictionaryEntry entry in GlobalData.ItemList)
		{
			Item item = (Item)entry.Value;
			if (item.faction_require_contribution != 0)
			{
				ExchangeItem data = new ExchangeItem();
				data.item_id = item.id;
				data.type = 0;
				data.exchange_type = exchangeType;
				data.item = item;
				data.level = item.faction_shop_require_lv;
				data.num = item.faction_shop_max_num;
				data.sort_num = item.faction_require_contribution;
				ExchangeItemList.Add(data);
			}
		}
		foreach (DictionaryEntry entry in GlobalData.equipmentList)
		{
			Equipment equip = (Equipment)entry.Value;
			if (equip.faction_require_contribution != 0)
			{
				ExchangeItem data = new ExchangeItem();
				data.item_id = equip.id;
				data.type = 1;
				data.exchange_type = exchangeType;
				data.Equip = equip;
				data.level = equip.faction_shop_require_lv;
				data.num = equip.faction_shop_max_num;
				data.sort_num = equip.faction_require_contribution;
				ExchangeItemList.Add(data);
			}
		}
		ExchangeItemList.Sort(delegate(ExchangeItem x, ExchangeItem y)
		{
			if (x.type != y.type)
			{
				return x.type.CompareTo(y.type);
			}
			return x.sort_num.CompareTo(y.sort_num);
		});
	}

	private void HandleExchangeItem(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		if (error != 0)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_exchange_item_" + error, null, null, null, 1, null);
			return;
		}
		UpdateFromReply(dt);
	}

	// The exchange's reply is the list's reply with the item taken.
	private void ExchangeItem(ISFSObject dt)
	{
		if (dt.GetInt("sync_error") == 0)
		{
			AddItem(dt);
		}
		HandleExchangeItem(dt);
	}

	/// <summary>
	/// Stock left = faction_shop_max_num - taken; the contribution is the server's total.
	/// </summary>
	private void UpdateFromReply(ISFSObject dt)
	{
		if (dt.ContainsKey("faction_contribution"))
		{
			GlobalData.userInfo.faction_contribution = dt.GetInt("faction_contribution");
		}
		label_count.text = GlobalData.userInfo.faction_contribution.ToString();
		ISFSArray item_list = dt.ContainsKey("item_list") ? dt.GetSFSArray("item_list") : null;
		foreach (ExchangeItem data in ExchangeItemList)
		{
			int max_num = data.type == 0 ? data.item.faction_shop_max_num : data.Equip.faction_shop_max_num;
			int used = 0;
			if (item_list != null)
			{
				for (int i = 0; i < item_list.Size(); i++)
				{
					ISFSObject temp = item_list.GetSFSObject(i);
					if (temp.GetInt("item_id") == data.item_id && temp.GetInt("type") == data.type)
					{
						used = temp.GetInt("num");
						break;
					}
				}
			}
			data.num = max_num - used;
		}
		uigrid.gameObject.SetActive(true);
		ShowItemList();
	}

	private void ShowItemList()
	{
		for (int i = 0; i < ExchangeItemList.Count; i++)
		{
			ExchangeItem data = ExchangeItemList[i];
			Transform row = uigrid.Find(i.ToString());
			if (row == null)
			{
				GameObject obj = (GameObject)Instantiate(itemPrefab);
				obj.name = i.ToString();
				obj.transform.parent = uigrid;
				obj.transform.localScale = Vector3.one;
				row = obj.transform;
			}
			row.gameObject.SetActive(true);
			row.Find("icon").GetComponent<UISprite>().spriteName = data.type == 0 ? data.item.icon : data.Equip.icon;
			row.Find("name").GetComponent<UILabel>().text = data.type == 0 ? data.item.name : data.Equip.name;
			int cost = data.type == 0 ? data.item.faction_require_contribution : data.Equip.faction_require_contribution;
			UILabel costLabel = row.Find("cost").GetComponent<UILabel>();
			costLabel.text = cost.ToString();
			costLabel.color = GlobalData.userInfo.faction_contribution >= cost ? Color.white : Color.red;
			row.Find("num").GetComponent<UILabel>().text = data.num.ToString();
			UILabel lvLabel = row.Find("lv").GetComponent<UILabel>();
			lvLabel.text = "Lv" + data.level;
			lvLabel.color = factionLevel >= data.level ? Color.white : Color.red;

			UIButton btn = row.Find("Button").GetComponent<UIButton>();
			btn.Data = data;
			btn.isEnabled = factionLevel >= data.level && data.num > 0 && GlobalData.userInfo.faction_contribution >= cost;
			UIEventListener.Get(btn.gameObject).onClick = OnExchangeItem;
		}
		Helper.HideSurplusItem(uigrid.gameObject, ExchangeItemList.Count);
		UIGrid grid = uigrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void OnExchangeItem(GameObject sender)
	{
		UIButton btn = sender.GetComponent<UIButton>();
		if (!btn.isEnabled)
		{
			return;
		}
		ExchangeItem data = (ExchangeItem)btn.Data;
		ISFSObject dataReq = SFSObject.NewInstance();
		dataReq.PutInt("id", data.item_id);
		dataReq.PutInt("item_type", data.type);
		dataReq.PutInt("type", exchangeType);
		NetworkManager.Instance.SendRequest(dataReq, "exchange_item_list", true, ExchangeItem);
	}

	/// <summary>
	/// As in the other exchange shops: equipment (type 1) is a new piece; an item replaces the
	/// count of the stack with the same id or is a new stack.
	/// </summary>
	private void AddItem(ISFSObject dt)
	{
		if (!dt.ContainsKey("item_data"))
		{
			return;
		}
		ISFSObject item = dt.GetSFSObject("item_data");
		if (dt.GetInt("type") == 1)
		{
			GlobalData.userEquipmentList.Add(new UserEquipment(item));
		}
		else
		{
			UserBag info = new UserBag(item);
			UserBag temp = GlobalData.userBagList.Find(delegate(UserBag p) { return p.id == info.id; });
			if (temp != null)
			{
				temp.num = info.num;
			}
			else
			{
				GlobalData.userBagList.Add(info);
			}
		}
	}

	private void OnReturnAction(GameObject sender)
	{
		// The guild page was closed without removal when this opened, so it comes back.
		CloseCurrentPage(true, Config.IsDestroy);
		BaseUI page = OpenPreviousPage();
		page.Initialize();
	}
}
