/*
 * Builds a scrollable exchange list for one of two currencies, chosen by the type passed to
 * Initialize: type 1 uses the exploits fields of each item and equipment, and any other value uses
 * the charity fields. Awake fills static caches of every item and equipment from GlobalData once.
 * Initialize filters those caches into ExchangeItemList, picks a row prefab path and asks the
 * server for "exchange_item_list". The reply handler updates the player's balances, computes each
 * entry's remaining count, sorts by cost and builds or reuses grid rows. Clicking an enabled row
 * sends an exchange request whose reply stores the received item and redraws the rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
//兑换界面
public class PvpExchangeItemUI : BaseUI 
{
	public int max_num;
	public UILabel label_count;
	public UILabel label_name;
	public Transform uigrid;
	public UIScrollView mUIScrollView;
	
	/// <summary>
	/// Rebuilt by SetItemList on each Initialize; each entry wraps either an Item (type 0) or an
	/// Equipment (type 1), plus its remaining count num and the exchange_type later sent with a
	/// request.
	/// </summary>
	public List<ExchangeItem> ExchangeItemList = new List<ExchangeItem>();
	/// <summary>
	/// Static, so it is filled in the first Awake and shared by every later instance; while it is
	/// non-empty it is not refilled from GlobalData.
	/// </summary>
	static public List<Item> ItemList = new List<Item>();
	static public List<Equipment> ZbItemList = new List<Equipment>();
	/// <summary>
	/// Resources path of the row prefab; Initialize sets it before any reply can reach
	/// showItemList.
	/// </summary>
	string path;
	Color mRed;
	Color mNormal;
	
	UIItemAnimation mAnimation;
	
	void Awake()
	{
		// mRed marks a condition the player does not meet, such as a cost above the balance or no
		// remaining count; mNormal marks one that is met.
		this.mRed = new Color( 1, 0.21568628f, 0.21568628f);
		this.mNormal = new Color(255,255,255);
		// An existing animation component on the grid is reused as is; only a newly added one gets
		// its interval and duration set here.
		this.mAnimation = this.uigrid.gameObject.GetComponent<UIItemAnimation>();
		if (this.mAnimation == null)
		{
			this.mAnimation = this.uigrid.gameObject.AddComponent<UIItemAnimation>();
			this.mAnimation.interval = 0.1f;
			this.mAnimation.duration = 0.2f;
		}
		if(ItemList.Count == 0)
		{
			
			foreach(DictionaryEntry temp in GlobalData.ItemList)
			{
				Item item = temp.Value as Item;
				ItemList.Add (item);
			}
		}
		if(ZbItemList.Count == 0)
		{
			foreach(DictionaryEntry temp in GlobalData.equipmentList)
			{
				Equipment equipment = temp.Value as Equipment;
				ZbItemList.Add (equipment);
			}
		}
	}
	
	protected void OnClickBack(GameObject sender)
	{
		CloseCurrentPage(true, Config.IsDestroy);
		OpenPreviousPage();
	}
	public int mType;
	/// <summary>
	/// mType must be stored before the request goes out, because both reply handlers branch on it.
	/// SetItemList runs first so the entries already exist when the reply fills in their counts.
	/// label_count shows the cached balance until the reply replaces it.
	/// </summary>
	public void Initialize(int type)
	{
		base.Initialize();
		this.mType = type;
		Debug.Log (ZbItemList.Count);
		SetItemList(type);
		Debug.Log (ExchangeItemList.Count);
		if(type == 1)
		{
			path = "Battle/Prefabs/UI/gongcheng/exchange_item";
			label_count.text = GlobalData.userInfo.exploits+"";
		}
		else
		{
			path = "Battle/Prefabs/UI/gongcheng/exchange_item_1";
			label_count.text = GlobalData.userInfo.charity+"";
		}
		// The grid stays hidden until the reply has computed num for every entry, so rows are
		// never shown with counts from a previous opening.
		this.uigrid.gameObject.SetActive(false);
		ISFSObject data = new SFSObject();
		data.PutInt("type",mType);
		NetworkManager.Instance.SendRequest(data, "exchange_item_list", true, HandleExchangeItem);
		this.isRefresh = true;
	}
	/// <summary>
	/// A nonzero sync_error shows a tip whose text key is built from the error code. The list
	/// animation plays in both cases.
	/// </summary>
	private void HandleExchangeItem(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		Debug.Log("sync_error");
		if (error == 0)
		{
			ISFSArray item_list = dt.GetSFSArray("item_list");
			if(mType == 1)
			{
				GlobalData.userInfo.exploits = dt.GetInt("exploits");
				label_count.text = GlobalData.userInfo.exploits+"";
			}
			else
			{
				GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
				GlobalData.userInfo.plunder_silver = dt.GetInt("plunder_silver");
				GlobalData.userInfo.charity = dt.GetInt("charity");
				label_count.text = GlobalData.userInfo.charity+"";
			}
			
			// For exploits entries with rank 0, num is the limit minus the server's count:
			// max_exploits_num 5 with a server num of 2 gives 3, and an entry the server does not
			// list gets the full 5. Entries with a nonzero rank take the server's num as is and
			// keep whatever num they already had when the server does not list them.
			foreach(ExchangeItem data in ExchangeItemList)
			{
				if(mType == 1)
				{
					int id = data.type == 0 ? data.item.id: data.Equip.id;
					int max_num = data.type == 0 ? data.item.max_exploits_num: data.Equip.max_exploits_num;
					int rank = data.type == 0 ? data.item.exploits_rank: data.Equip.exploits_rank;
					ISFSObject temp =GetSFSObject(item_list, id,data.type);
					if(temp != null)
					{
						if(rank == 0)
						{
							data.num = max_num - temp.GetInt("num");
						}
						else
						{
							data.num = temp.GetInt("num");
						}
					}
					else if(rank == 0)
					{
						data.num = max_num;
					}
				}
				else
				{
					// Charity entries are always limited: max_charity_num minus the server's
					// count, or max_charity_num itself when the server does not list the entry.
					int id = data.type == 0 ? data.item.id: data.Equip.id;
					int max_num = data.type == 0 ? data.item.max_charity_num: data.Equip.max_charity_num;
					Debug.Log ("ididid"+id);
					ISFSObject temp =GetSFSObject(item_list, id,data.type);
					if(temp != null)
					{
						data.num = max_num - temp.GetInt("num");
						Debug.Log("id"+id+"s.num"+data.num);
					}
					else
					{
						data.num = max_num;
					}
				}
			}
			// sort_num holds the cost set by SetItemList, so the cheapest entries come first, and
			// this order also decides each row's index and child name.
			ExchangeItemList.Sort(delegate(ExchangeItem x,ExchangeItem y){return x.sort_num.CompareTo(y.sort_num);});
			this.uigrid.gameObject.SetActive(true);
			
			showItemList(true);
		}
		else
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_exchange_item_" + error, null, null, null, 1, null);
		}
		this.mAnimation.PlayAnimation();
	}
	
	/// <summary>
	/// Linear search on item_id and type. The matched element is removed from the caller's array,
	/// so each server entry can match at most one ExchangeItem, and later searches scan a shorter
	/// array.
	/// </summary>
	private ISFSObject GetSFSObject(ISFSArray item_list,int id,int type)
	{
		for(int i =0;i < item_list.Size(); i++)
		{
			ISFSObject data = item_list.GetSFSObject(i);
			if(id == data.GetInt("item_id") && type == data.GetInt("type"))
			{
				item_list.RemoveElementAt(i);
				return data;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Rows are named by their index and reused when a child with that name exists; otherwise they
	/// are instantiated from path. Rows sit 210 units apart, so index 3 is placed at y = -630. When
	/// Isbool is true, rows beyond the list count are hidden.
	/// </summary>
	private void showItemList(bool Isbool = true)
	{
		
		GameObject prefab =  Resources.Load(path) as GameObject;
		int i = 0;
		Debug.Log (ExchangeItemList.Count);
		foreach(ExchangeItem data in ExchangeItemList)
		{
			Transform child = this.uigrid.transform.Find(i+"");
			GameObject obj  = null;
			if(child == null)
			{
				obj = Instantiate(prefab) as GameObject;
			}
			else
			{
				obj = child.gameObject;
			}
			obj.name = i+"";
			obj.transform.parent = this.uigrid;
			obj.transform.localPosition = new Vector3(0, -210*i,0);
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive(true);
			UIButton onClickButton = obj.transform.Find("Button").GetComponent<UIButton>();
			// The button carries its entry in Data so OnExchangeItem can read it back. onClick is
			// assigned rather than added, so reused rows do not collect extra handlers.
			onClickButton.Data = data;
			UIEventListener.Get(onClickButton.gameObject).onClick = this.OnExchangeItem;
			
			//为Button 添加拖动事件
			UIDragScrollView draggableEvent = onClickButton.GetComponent<UIDragScrollView>();
			// Lets a drag that starts on the button scroll the list; it is filled only when the
			// prefab left scrollView empty.
			if (draggableEvent.scrollView == null)
			{
				draggableEvent.scrollView = this.mUIScrollView;
			}
			Transform equip_icon = obj.transform.Find("equip");
			Transform icon = obj.transform.Find("item");
			UILabel consumeAmount = obj.transform.Find("Condition_1").GetComponent<UILabel>();
			UILabel ownAmount = obj.transform.Find("Condition_2").GetComponent<UILabel>();
			// Nor and Gray are two alternative faces of the button, and each branch below
			// activates exactly one of them. OnExchangeItem checks whether Nor is active to decide
			// whether to send a request.
			Transform Nor = onClickButton.transform.Find("Nor");
			Transform Gray = onClickButton.transform.Find("Gray");
			UILabel NorLabel = Nor.transform.Find("Label").GetComponent<UILabel>();
			UILabel GrayLabel = Gray.transform.Find("Label").GetComponent<UILabel>();
			if(data.type == 0)
			{	
				equip_icon.gameObject.SetActive(false);
				icon.gameObject.SetActive(true);
				Helper.UpdateItem(icon,data.item);
				if(mType == 1)
				{
					// Ranked entry (exchange_type 0): enabled only when num is 0 and the player's
					// attack_top is at most exploits_rank. For example, with rank 10 and num 0, an
					// attack_top of 7 enables the button and an attack_top of 12 grays it.
					if(data.item.exploits_rank != 0)
					{
						data.exchange_type = 0;
						consumeAmount.text = string.Format(Helper.GetLocalizationValue("gongchengbazhai_convert_1"),data.item.exploits_rank);
						NorLabel.text = 		string.Format(Helper.GetLocalizationValue("get"));
						if(data.num == 0 && GlobalData.userInfo.attack_top <= data.item.exploits_rank)
						{
							ownAmount.text = 			Helper.GetLocalizationValue("gongchengbazhai_convert_2");
							Gray.gameObject.SetActive(false);
							Nor.gameObject.SetActive(true);			
						}
						else
						{
							ownAmount.text = 			Helper.GetLocalizationValue("gongchengbazhai_convert_5");
							Gray.gameObject.SetActive(true);
							Nor.gameObject.SetActive(false);
						}
					}
					else
					{
						// Priced entry (exchange_type 1): enabled only when num > 0 and the
						// exploits balance covers exploits_num. The cost label turns red when the
						// balance is short, and the count label turns red when num <= 0.
						consumeAmount.text = string.Format(Helper.GetLocalizationValue("gongchengbazhai_convert_4"),data.item.exploits_num);
						NorLabel.text = 		string.Format(Helper.GetLocalizationValue("convert"));
						data.exchange_type = 1;
						if(GlobalData.userInfo.exploits < data.item.exploits_num)
						{
							consumeAmount.color = mRed;
						}
						else
						{
							consumeAmount.color = mNormal;
						}
						if(data.num <= 0)
						{
							ownAmount.color = mRed;
						}
						else
						{
							ownAmount.color = mNormal;	
						}
						if(data.num >0 && GlobalData.userInfo.exploits >= data.item.exploits_num)
						{
							Gray.gameObject.SetActive(false);
							Nor.gameObject.SetActive(true);
							ownAmount.text = 			data.num + "/" + data.item.max_exploits_num;
						}
						else
						{
							Gray.gameObject.SetActive(true);
							Nor.gameObject.SetActive(false);
							ownAmount.text = 			data.num + "/" + data.item.max_exploits_num;
						}
					}
				}
				else
				{
					// Charity entry (exchange_type 2): it needs enough charity, enough
					// silver_count and num > 0. Each unmet condition turns its value label and the
					// matching Label_1, Label_2 or Label_3 red.
					UILabel consumeAmount_1 = obj.transform.Find("Condition_3").GetComponent<UILabel>();
					NorLabel.text = 		string.Format(Helper.GetLocalizationValue("convert"));
					consumeAmount.text = data.item.charity_num +"";
					ownAmount.text = data.item.charity_silver_num +"";
					consumeAmount_1.text = data.num + "/" + data.item.max_charity_num;
					data.exchange_type = 2;
					if(GlobalData.userInfo.charity >= data.item.charity_num &&
						GlobalData.userInfo.silver_count >= data.item.charity_silver_num && data.num > 0)
					{
						Gray.gameObject.SetActive(false);
						Nor.gameObject.SetActive(true);
					}
					else
					{
						Gray.gameObject.SetActive(true);
						Nor.gameObject.SetActive(false);
					}
					UILabel limitId = obj.transform.Find("Label_1").GetComponent<UILabel>();
					if(GlobalData.userInfo.charity < data.item.charity_num)
					{
						consumeAmount.color =mRed;
						limitId.color = mRed;
					}else
					{
						consumeAmount.color = mNormal;	
						limitId.color = mNormal;
					}
					limitId = obj.transform.Find("Label_2").GetComponent<UILabel>();
					if(GlobalData.userInfo.silver_count < data.item.charity_silver_num)
					{
						ownAmount.color =mRed;
						limitId.color = mRed;
					}else
					{
						ownAmount.color = mNormal;	
						limitId.color = mNormal;
					}
					limitId = obj.transform.Find("Label_3").GetComponent<UILabel>();
					if(data.num <= 0)
					{
						consumeAmount_1.color =mRed;
						limitId.color = mRed;
					}
					else
					{
						consumeAmount_1.color = mNormal;	
						limitId.color = mNormal;
					}
				}
			}
			else
			{
				// Equipment rows show the equip icon instead of the item icon, and write max_level
				// into its lv label.
				equip_icon.gameObject.SetActive(true);
				icon.gameObject.SetActive(false);
				Helper.UpdateEquip(equip_icon,data.Equip,true);
				UILabel nameLabel = equip_icon.transform.Find("lv").GetComponent<UILabel>();
				nameLabel.text = data.Equip.max_level+"";
				if(mType == 1)
				{
					if(data.Equip.exploits_rank != 0)
					{
						data.exchange_type = 0;
						consumeAmount.text = string.Format(Helper.GetLocalizationValue("gongchengbazhai_convert_1"),data.Equip.exploits_rank);
						NorLabel.text = 		string.Format(Helper.GetLocalizationValue("get"));
						if(data.num == 0 && GlobalData.userInfo.attack_top <= data.Equip.exploits_rank)
						{
							ownAmount.text = 			Helper.GetLocalizationValue("gongchengbazhai_convert_2");
							Gray.gameObject.SetActive(false);
							Nor.gameObject.SetActive(true);			
						}
						else
						{
							ownAmount.text = 			Helper.GetLocalizationValue("gongchengbazhai_convert_5");
							Gray.gameObject.SetActive(true);
							Nor.gameObject.SetActive(false);
						}			
					}				
					else
					{
						data.exchange_type = 1;
						consumeAmount.text = string.Format(Helper.GetLocalizationValue("gongchengbazhai_convert_4"),data.Equip.exploits_num);
						NorLabel.text = 		string.Format(Helper.GetLocalizationValue("convert"));
						if(GlobalData.userInfo.exploits < data.Equip.exploits_num)
						{
							consumeAmount.color = mRed;
						}
						else
						{
							consumeAmount.color = mNormal;
						}
						if(data.num <= 0)
						{
							ownAmount.color = mRed;
						}
						else
						{
							ownAmount.color = mNormal;	
						}
						if(data.num >0 && GlobalData.userInfo.exploits >= data.Equip.exploits_num)
						{
							Gray.gameObject.SetActive(false);
							Nor.gameObject.SetActive(true);
							// Unlike item rows, equipment rows put a localized prefix before the
							// "num/max" text.
							ownAmount.text = 			Helper.GetLocalizationValue("gongchangbazhai_convert_3") + data.num + "/" + data.Equip.max_exploits_num;	
						}
						else
						{
							Gray.gameObject.SetActive(true);
							Nor.gameObject.SetActive(false);
							ownAmount.text = 			Helper.GetLocalizationValue("gongchangbazhai_convert_3") + data.num + "/" + data.Equip.max_exploits_num;
						}				
					}
				}
				else
				{
					UILabel consumeAmount_1 = obj.transform.Find("Condition_3").GetComponent<UILabel>();
					NorLabel.text = 		string.Format(Helper.GetLocalizationValue("convert"));
					consumeAmount.text = data.Equip.charity_num +"";
					ownAmount.text = data.Equip.charity_silver_num +"";
					consumeAmount_1.text = data.num + "/" + data.Equip.max_charity_num+"";
					Debug.Log("data.id"+data.item_id+"data.num"+data.num);
					data.exchange_type = 2;
					if(GlobalData.userInfo.charity >= data.Equip.charity_num && 
						GlobalData.userInfo.silver_count >= data.Equip.charity_silver_num && data.num > 0)
					{
						Gray.gameObject.SetActive(false);
						Nor.gameObject.SetActive(true);
					}
					else
					{
						Gray.gameObject.SetActive(true);
						Nor.gameObject.SetActive(false);
					}
					UILabel limitId = obj.transform.Find("Label_1").GetComponent<UILabel>();
					if(GlobalData.userInfo.charity < data.Equip.charity_num)
					{
						consumeAmount.color =mRed;
						limitId.color = consumeAmount.color;
					}else
					{
						consumeAmount.color = mNormal;	
						limitId.color = consumeAmount.color;
					}
					limitId = obj.transform.Find("Label_2").GetComponent<UILabel>();
					if(GlobalData.userInfo.silver_count < data.Equip.charity_silver_num)
					{
						ownAmount.color =mRed;
						limitId.color = mRed;
					}else
					{
						ownAmount.color = mNormal;	
						limitId.color = mNormal;
					}
					limitId = obj.transform.Find("Label_3").GetComponent<UILabel>();
					if(data.num <= 0)
					{
						consumeAmount_1.color =mRed;
						limitId.color = mRed;
					}
					else
					{
						consumeAmount_1.color = mNormal;	
						limitId.color = mNormal;
					}
				}
			}
			// The grayed face copies the caption so both faces read the same.
			GrayLabel.text = NorLabel.text;
			i++;
		}
		if(Isbool)
		{
			Helper.HideSurplusItem(this.uigrid.gameObject,ExchangeItemList.Count);
		}
	}
	/// <summary>
	/// A click on a grayed row only shows a toast. An enabled row sends the entry's id, whether it
	/// is an item or equipment, and its exchange_type on the same command used to load the list,
	/// with ExchangeItem as the reply handler.
	/// </summary>
	protected void OnExchangeItem(GameObject sender)
	{
		UIButton Btn = sender.GetComponent<UIButton>();
		Transform trans = Btn.transform.Find("Nor");
		if(trans.gameObject.activeInHierarchy)
		{
			ExchangeItem data = (ExchangeItem)Btn.Data;
			Debug.Log(data.item_id+","+data.type+","+data.exchange_type);
			ISFSObject dataReq = new SFSObject();
			dataReq.PutInt("id",data.item_id);
			dataReq.PutInt("item_type", data.type);
			dataReq.PutInt("type", data.exchange_type);
			NetworkManager.Instance.SendRequest(dataReq,"exchange_item_list", true, ExchangeItem);
			
		}
		else
		{
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_11"));
		}
	}
	
	/// <summary>
	/// item_list is read before AddItem and counts are recomputed as in HandleExchangeItem, but the
	/// list is not re-sorted or rebuilt. Rows keep their order, and showItemList(false) skips
	/// hiding extra rows because the count is unchanged.
	/// </summary>
	private void ExchangeItem(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		Debug.Log("sync_error");
		if (error == 0)
		{
			ISFSArray item_list = dt.GetSFSArray("item_list");
			AddItem(dt);
			if(mType == 1)
			{
				GlobalData.userInfo.exploits = dt.GetInt("exploits");
				label_count.text = GlobalData.userInfo.exploits+"";
			}
			else
			{
				GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
				GlobalData.userInfo.plunder_silver = dt.GetInt("plunder_silver");
				GlobalData.userInfo.charity = dt.GetInt("charity");
				label_count.text = GlobalData.userInfo.charity+"";
			}
			foreach(ExchangeItem data in ExchangeItemList)
			{
				if(mType == 1)
				{
					int id = data.type == 0 ? data.item.id: data.Equip.id;
					int max_num = data.type == 0 ? data.item.max_exploits_num: data.Equip.max_exploits_num;
					int rank = data.type == 0 ? data.item.exploits_rank: data.Equip.exploits_rank;
					ISFSObject temp =GetSFSObject(item_list, id, data.type);
					if(temp != null)
					{
						if(rank == 0)
						{		
							data.num = max_num - temp.GetInt("num");
						}
						else
						{
							data.num = temp.GetInt("num");
						}
					}
					else if(rank == 0)
					{
						data.num = max_num;
					}
				}
				else
				{

					int id = data.type == 0 ? data.item.id: data.Equip.id;
					int max_num = data.type == 0 ? data.item.max_charity_num: data.Equip.max_charity_num;
					Debug.Log ("ididid"+id);
					ISFSObject temp =GetSFSObject(item_list, id,data.type);
					if(temp != null)
					{
						data.num = max_num - temp.GetInt("num");
						Debug.Log("id"+id+"s.num"+data.num);
					}
					else
					{
							data.num = max_num;
					}
				}
			}
			UIToast.Create(Helper.GetLocalizationValue("ycls_privilege_succee"));
			this.uigrid.gameObject.SetActive(true);
			showItemList(false);
		}
		else
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_exchange_item_" + error, null, null, null, 1, null);
		}
	}
	/// <summary>
	/// Null entries sort first. Among equal sort_num values, the larger num comes first, for
	/// example sort 5 with num 3 before sort 5 with num 1. Two non-null entries never compare as 0.
	/// </summary>
	public int Compare (ExchangeItem x, ExchangeItem y)
	{
		if(x == null)
		{
			if(y == null)
			{
				return 0;
			}
			return -1;
		}
		else if(y == null)
		{
			return 1;
		}
		
		if(x.sort_num < y.sort_num)
		{
			return -1;
		}
		else if(x.sort_num == y.sort_num)
		{
			if(x.num > y.num)
			{
				return -1;
			}
			return 1;
		}
		return 1;
	}
	
	/// <summary>
	/// With "type" 1, the reply's item_data becomes a new UserEquipment appended to the list.
	/// Otherwise, a bag entry with the same id has its num overwritten by the received value rather
	/// than added to, or a new entry is appended. Without item_data nothing changes.
	/// </summary>
	private void AddItem(ISFSObject dt)
	{
		int type = dt.GetInt("type");
		if(dt.ContainsKey("item_data"))
		{
			ISFSObject item = dt.GetSFSObject("item_data");
			Debug.Log(dt.GetDump());
			if(  type == 1 )
			{
				UserEquipment userequipment = new UserEquipment(item);
				GlobalData.userEquipmentList.Add(userequipment);
			}else
			{
				UserBag info = new UserBag(item);
				UserBag temp = GlobalData.userBagList.Find(delegate(UserBag p) {return p.id == info.id;});
				if(temp != null)
				{
					temp.num = info.num;
				}else
				{
					GlobalData.userBagList.Add (info);
				}
			}
		}
	}
	
	/// <summary>
	/// Items are added before equipment, and only those with a nonzero cost in the chosen currency
	/// are kept. The cost also becomes sort_num, for example an item with exploits_num 300 gets
	/// sort_num 300.
	/// </summary>
	private void SetItemList(int type)
	{
		ExchangeItemList.Clear();
		if(type == 1)
		{
			
			
			foreach(Item temp in ItemList)
			{
				if(temp.exploits_num != 0)
				{
					ExchangeItem daa = new ExchangeItem();
					daa.item_id = temp.id;
					daa.type = 0;
					daa.item = temp;
					daa.sort_num = temp.exploits_num;
					ExchangeItemList.Add(daa);
				}
			}
			foreach(Equipment temp in ZbItemList)
			{
				if(temp.exploits_num != 0)
				{
					ExchangeItem daa = new ExchangeItem();
					daa.item_id = temp.id;
					daa.Equip = temp;
					daa.type = 1;
					daa.sort_num = temp.exploits_num;
					ExchangeItemList.Add(daa);
				}
			}
		}
		else
		{
			foreach(Item temp in ItemList)
			{
				if(temp.charity_num != 0)
				{
					ExchangeItem daa = new ExchangeItem();
					daa.item_id = temp.id;
					daa.item = temp;
					daa.type = 0;
					daa.sort_num = temp.charity_num;
					ExchangeItemList.Add(daa);
				}
			}
			foreach(Equipment temp in ZbItemList)
			{
				if(temp.charity_num != 0)
				{
					ExchangeItem daa = new ExchangeItem();
					daa.item_id = temp.id;
					daa.Equip = temp;
					daa.type = 1;
					daa.sort_num = temp.charity_num;
					ExchangeItemList.Add(daa);
				}
			}
		}
		
	}
}
