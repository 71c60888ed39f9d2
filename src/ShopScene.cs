/*
 * Runs a three-tab shop. Tab 0 lists special offers returned by the preferential_item request;
 * tabs 1 and 2 list sellable items from GlobalData.ItemList, chosen by property_type. The lists
 * are cached in List by tab index: InitData builds tabs 1 and 2 on first use, and ShopItem
 * replaces tab 0 on every reply. Initialize(true) clears tabs 1 and 2, selects a tab, hides its
 * grid and sends the request; the reply shows the grid and renders the current tab. A buy click
 * opens BuyInputScene with HandleBuyItem as the callback, which refreshes the rows and then calls
 * Initialize(false).
 */
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopScene : BaseUI
{
    #region Class
    /// <summary>
    /// One discount tier of the special-offer bar: num is the count that reaches the tier, and
    /// discount is its level, from 9 down to 5.
    /// </summary>
    public class ItemInfo
    {
        public int num;

        public int discount;
    }
    #endregion

    #region Field
    /// <summary>
    /// Per-tab sprites indexed by tab number: the Down pair marks a selected tab and the Up pair an
    /// unselected one, toggled together in SetBtnState.
    /// </summary>
    public UISprite[] OnDown;

    public UISprite[] OnDownfont;

    public UISprite[] OnUp;

    public UISprite[] OnUpfont;

    public UILabel gold;

    public UILabel silver;

    /// <summary>
    /// One grid and one scroll view per tab; rows inside a grid are named by their index.
    /// </summary>
    public UIGrid[] uigrid;

    public UIScrollView[] mUIScrollView;

    Transform mbtnBack;

    UIItemAnimation[] mAnimation;

    /// <summary>
    /// Cached items per tab: 0 special offers, 1 shop items, 2 consumables. A null entry for tab 1
    /// or 2 means it still has to be built.
    /// </summary>
    private List<Item>[] List = new List<Item>[3];

    /// <summary>
    /// Content root per tab, shown only while that tab is selected; each has a "hint" child shown
    /// when the tab is empty.
    /// </summary>
    public GameObject[] TabGame;

    /// <summary>
    /// Currently selected tab; OnTab treats -1 as no selection, although the field starts at 0.
    /// </summary>
    private int m_index = 0;

    /// <summary>
    /// Row index of the last buy click, parsed from the row's object name.
    /// </summary>
    private int m_item = 0;
    #endregion

    #region Method
    protected override void Awake()
    {
        base.Awake();

        mbtnBack = transform.Find("Button_back");
        UIEventListener.Get(mbtnBack.gameObject).onClick = OnClickBack;

        // Adds a staggered item animation to each of the three grids, so uigrid needs at least
        // three entries.
        mAnimation = new UIItemAnimation[3];
        for (int i = 0; i < 3; i++)
        {
            mAnimation[i] = uigrid[i].gameObject.AddComponent<UIItemAnimation>();
            mAnimation[i].interval = 0.1f;
            mAnimation[i].duration = 0.2f;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="Isbool"></param>
    public void Initialize(bool Isbool = true, int index = 0)
    {
        base.Initialize();
        UpdateGoldSilver();

        if (Isbool)
        {
            Debug.Log("m_index" + m_index);
            // Starts at 1 because tab 0 is kept until ShopItem replaces it with the server reply.
            for (int i = 1; i < List.Length; i++)
            {
                if (List[i] != null)
                {
                    List[i].Clear();
                    List[i] = null;
                }
            }
            // The tab button is the parent of the OnDown sprite, and its name must parse as the
            // tab index. When index equals m_index, OnTab only builds data and does not render, so
            // ShopItem renders the grid.
            OnTab(OnDown[index].transform.parent.gameObject);
            isRefresh = false;
            // The grid stays hidden until the preferential_item reply arrives.
            uigrid[index].transform.gameObject.SetActive(false);
            ISFSObject dt = new SFSObject();
            dt.PutInt("last_buytime", GlobalData.userInfo.last_buytime);
            NetworkManager.Instance.SendRequest(dt, "preferential_item", true, ShopItem);//请求
        }
    }

    /// <summary>
    /// 点击返回
    /// </summary>
    /// <param name="sender"></param>
    protected void OnClickBack(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="index"></param>
    void InitData(int index)
    {

        //1：商店
        if (index == 1)
        {
            // Built only once; Initialize(true) sets it to null so it is rebuilt from
            // GlobalData.ItemList the next time.
            if (List[1] == null)
            {
                List[1] = new List<Item>();
                foreach (DictionaryEntry data in GlobalData.ItemList)
                {
                    Item m_data = (Item)data.Value;
                    if (m_data.is_sell != 0)
                    {
                        //精炼石头,宝石,进化符
                        if (m_data.property_type == 8 || m_data.property_type == 9 || m_data.property_type == 10)
                        {
                            List[1].Add(m_data);
                        }
                    }
                }
                // Rows are shown in ascending ui_order.
                List[1].Sort((Item x, Item y) => x.ui_order.CompareTo(y.ui_order));
            }
        }
        //2：消耗品
        else if (index == 2)
        {
            if (List[2] == null)
            {
                List[2] = new List<Item>();
                foreach (DictionaryEntry data in GlobalData.ItemList)
                {
                    Item m_data = (Item)data.Value;
                    if (m_data.is_sell != 0)
                    {
                        // The consumables tab takes sellable items with property_type 1, 3 to 7,
                        // 12, 13 or 16.
                        if (m_data.property_type == 1 || m_data.property_type == 3 || m_data.property_type == 4 || m_data.property_type == 5 || m_data.property_type == 6 || m_data.property_type == 7 || m_data.property_type == 12 || m_data.property_type == 13 || m_data.property_type == 16)
                        {
                            List[2].Add(m_data);
                        }
                    }
                }
                List[2].Sort((Item x, Item y) => x.ui_order.CompareTo(y.ui_order));
            }
        }
    }

    /// <summary>
    /// 打开TAB页
    /// </summary>
    /// <param name="obj"></param>
    void OnTab(GameObject obj)
    {
        Debug.Log(obj.name);
        // The tab object's name is its index, parsed with int.Parse.
        int index = int.Parse(obj.name);
        // Reselecting the current tab only makes sure its data exists; nothing is redrawn.
        if (m_index == index)
        {
            InitData(index);
            return;
        }
        if (m_index != -1)
        {
            SetBtnState(false, m_index);
        }
        m_index = index;

        SetBtnState(true, index);
        InitData(index);
        InitTab(index);
    }

    /// <summary>
    /// Shop
    /// </summary>
    /// <param name="dt"></param>
    void ShopItem(ISFSObject dt)
    {
        // On success, updates the currency counts and BuyNum.new_time, rebuilds List[0] from the
        // reply and renders the tab current at that moment, which is no longer tab 0 if the user
        // switched before the reply.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            Debug.Log(dt.GetDump());
            GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
            GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
            BuyNum.new_time = dt.GetInt("new_time");
            UpdateGoldSilver();
            List[0] = Helper.InitShopList(dt);
            List[0].Sort((Item x, Item y) => x.ui_order.CompareTo(y.ui_order));

            uigrid[m_index].transform.gameObject.SetActive(true);
            SetBtnState(true, m_index);
            InitTab(m_index);
        }
    }

    /// <summary>
    /// TAB状态
    /// </summary>
    /// <param name="IsBool"></param>
    /// <param name="index"></param>
    public void SetBtnState(bool IsBool, int index)
    {
        // true selects the tab, showing the Down sprites and content and hiding the Up sprites;
        // false does the reverse.
        OnDown[index].gameObject.SetActive(IsBool);
        OnDownfont[index].gameObject.SetActive(IsBool);

        OnUp[index].gameObject.SetActive(!IsBool);
        OnUpfont[index].gameObject.SetActive(!IsBool);

        TabGame[index].gameObject.SetActive(IsBool);
    }


    /// <summary>
    /// 初始化tab表
    /// </summary>
    /// <param name="index"></param>
    void InitTab(int index)
    {
        // An empty tab shows its hint; otherwise one coroutine per item builds or refreshes row i.
        if (List[index].Count == 0)
        {
            TabGame[index].transform.Find("hint").gameObject.SetActive(true);
        }
        else
        {
            TabGame[index].transform.Find("hint").gameObject.SetActive(false);
            for (int i = 0; i < List[index].Count; i++)
            {
                StartCoroutine(UpdateList(i, index, List[index][i]));
            }
        }

        // Hides rows left over from a longer earlier list by name, walking down from the last
        // child; with 5 children and 3 items, rows "4" and "3" are hidden.
        if (List[index].Count < uigrid[index].transform.childCount)
        {
            Debug.Log("Exceed");
            //隐藏多余的部分
            for (int i = uigrid[index].transform.childCount - 1; i >= List[index].Count; i--)
            {
                Transform trans = uigrid[index].transform.Find(i + string.Empty);
                Debug.Log("i" + i + trans);
                if (trans != null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 宝石和银币
    /// </summary>
    void UpdateGoldSilver()
    {
        gold.text = GlobalData.userInfo.gold_count.ToString();
        silver.text = GlobalData.userInfo.silver_count.ToString();
    }

    /// <summary>
    /// 更新列表
    /// </summary>
    /// <param name="i"></param>
    /// <param name="index"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    IEnumerator UpdateList(int i, int index, Item data)
    {
        // Reuses row i when a child with that name exists, otherwise instantiates the tab's
        // prefab. Unity runs the body up to the yield straight away, so the row is built during
        // StartCoroutine.
        Transform items = uigrid[index].transform.Find(i + string.Empty);
        GameObject item = null;
        float y = 0.0f;
        string path = string.Empty;
        // Tab 0 uses the offer prefab with 275 units between rows; other tabs use 240, so row 2 of
        // tab 1 sits at y = -480.
        if (index == 0)
        {
            y = -275f;
            path = "Prefabs/UI/item/item_tehui_1";
        }
        else
        {
            y = -240f;
            path = "Prefabs/UI/item/Shop_Item";
        }

        if (items == null)
        {
            item = Instantiate(Resources.Load(path)) as GameObject;
        }
        else
        {
            item = items.gameObject;
        }

        // The name must be set before BuySucceedUpdate, which finds the row by this name.
        item.name = i + string.Empty;
        item.transform.parent = uigrid[index].transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(0, y * i, 0);

        item.SetActive(true);

        UIButton item_button = item.transform.Find("Button").GetComponent<UIButton>();
        item_button.Data = data;
        // Dragging on the button scrolls the tab's own scroll view.
        UIDragScrollView sss = item_button.GetComponent<UIDragScrollView>();
        sss.scrollView = mUIScrollView[index];
        UIEventListener.Get(item_button.gameObject).onClick = OnBuy;

        BuySucceedUpdate(index, i, data);

        yield return null;
    }

    /// <summary>
    /// 条目信息
    /// </summary>
    /// <param name="data"></param>
    void BuySucceedUpdate(int index, int i, Item data)
    {
        // Fills a row's texts and icons from data; it also runs after a purchase to refresh only
        // that row.
        Transform item = uigrid[index].transform.Find(i + string.Empty);

        //添加物品描述
        UILabel name = item.transform.Find("Info").GetComponent<UILabel>();
        name.text = data.desc;

        //第一个物品
        Transform item_1 = item.transform.Find("item_1");

        UISprite icon_1 = item_1.transform.Find("icon").GetComponent<UISprite>();
        icon_1.spriteName = data.icon;

        UILabel name_1 = item_1.transform.Find("name").GetComponent<UILabel>();
        name_1.text = data.name;

        //打折价格
        Transform item_2 = item.transform.Find("price");
        UISprite icon_2 = item_2.transform.Find("icon").GetComponent<UISprite>();
        icon_2.spriteName = data.icon;

        int gold = data.Price;


        UILabel num_2 = item_2.transform.Find("Label_2").GetComponent<UILabel>();

        //默认价格
        Transform item_3 = item.transform.Find("price2");
        UISprite icon_3 = item_3.transform.Find("icon").GetComponent<UISprite>();
        icon_3.spriteName = data.icon;

        UILabel num_3 = item_3.transform.Find("Label_2").GetComponent<UILabel>();
        // The default-price block shows data.Price as it is.
        num_3.text = gold + string.Empty;

        ///VIP折扣
        int vipdiscount = Helper.GetVipDiscount();
        Transform discount = item_2.transform.Find("discount");

        // A gold cost of 0 marks a silver-priced item: the discounted label shows silver_num and
        // both price icons switch to money_2; otherwise the label shows gold with money_1,
        // replacing the item icon set above.
        if (data.gold == 0)
        {
            num_2.text = data.silver_num + string.Empty;
            icon_2.spriteName = "money_2";
            icon_3.spriteName = "money_2";
        }
        else
        {
            num_2.text = data.gold + string.Empty;
            icon_2.spriteName = "money_1";
            icon_3.spriteName = "money_1";
        }

        ///刷新限量抢购列表 
        if (index == 0)
        {
            UpdateTehui(i, item.gameObject, data);
        }
        else
        {

            UILabel LabelbuyTime = item.transform.Find("buy_time").GetComponent<UILabel>();
            // Only items with a daily limit show the bought/maximum counter.
            if (data.buy_max_num != 0)
            {
                LabelbuyTime.gameObject.SetActive(true);
                LabelbuyTime.text = Helper.GetLocalizationValue("today_buy_num") + data.Buy_Min_Num + "/" + data.Buy_Max_Num;
            }
            else
            {
                LabelbuyTime.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    ///  促销商品
    /// </summary>
    /// <param name="i"></param>
    /// <param name="item"></param>
    /// <param name="dt"></param>
    void UpdateTehui(int i, GameObject item, Item data)
    {
        // Builds the tiers from discount_9 down to discount_5, keeping the nonzero ones with
        // discount 9 - h. Example: values 0, 10, 0, 30, 50 give tiers (10, 8), (30, 6) and (50,
        // 5).
        List<ItemInfo> list = new List<ItemInfo>();

        int[] tese = new int[] { data.preferitem.discount_9, data.preferitem.discount_8, data.preferitem.discount_7, data.preferitem.discount_6, data.preferitem.discount_5 };

        for (int h = 0; h < tese.Length; h++)
        {
            if (tese[h] != 0)
            {
                ItemInfo info = new ItemInfo();
                info.num = tese[h];
                info.discount = 9 - h;
                list.Add(info);
            }
        }
        //当前所在的折扣档位
        int cur_pos_num = -1;

        //边框级别
        UISprite[] discount_ = new UISprite[3];

        //时间
        UILabel time = item.transform.Find("time").GetComponent<UILabel>();
        // The end time is shown with slashes turned into dashes.
        time.text = data.preferitem.end_time.Replace("/", "-");


        //打折区域
        Transform dis = item.transform.Find("discount");
        UISlider mProSlider = dis.transform.Find("ProgressBar").GetComponent<UISlider>();
        Debug.Log(list.Count);
        Transform discount0 = mProSlider.transform.Find("1");
        // Reads up to three tiers, as many as the list holds.
        for (int j = 0; j < discount_.Length && j < list.Count; j++)
        {
            discount_[j] = dis.transform.Find("discount_" + (j + 1)).GetComponent<UISprite>();
            discount_[j].spriteName = "discount_" + list[j].discount;
            //购买人数        
            UILabel buyNumLabel1 = discount0.transform.Find(j + "/Label").GetComponent<UILabel>();

            buyNumLabel1.text = list[j].num + string.Empty;
            // cur_pos_num becomes the shown tier whose discount equals the item's current
            // discount, or stays -1 if none matches.
            if (data.discount == list[j].discount)
            {
                cur_pos_num = j;
            }
        }

        Debug.Log("id" + cur_pos_num);

        // Bar positions of the first three tier marks; between marks, the value is interpolated
        // linearly on preferitem.num.
        float[] speedArray = new float[] { 0.23f, 0.54f, 0.82f };

        float speed = 0;
        //没有达到第一个位置
        if (cur_pos_num == -1 && list.Count > 0)
        {
            // Before the first tier: with num 5 and a first tier of 10, the value is 5 / 10 * 0.23
            // = 0.115.
            int preNum = data.preferitem.num;
            speed = 0 + (preNum / ((list[0].num) * 1.0f)) * speedArray[0];
        }
        //达到第一个之后
        else if (cur_pos_num == 0 && list.Count > 1)
        {
            // Between tiers 0 and 1: with tiers 10 and 30 and num 20, the value is 0.23 + 10 / 20
            // * 0.31 = 0.385.
            int preNum = data.preferitem.num - list[0].num;
            float spNum = (preNum / ((list[1].num - list[0].num) * 1.0f)) * (speedArray[1] - speedArray[0]);
            speed = speedArray[0] + spNum;
        }
        else if (cur_pos_num == 1 && list.Count > 2)
        {
            // Between tiers 1 and 2, the value runs from 0.54 toward 0.82 by the same rule.
            int preNum = data.preferitem.num - list[1].num;
            float spNum = ((preNum / ((list[2].num - list[1].num) * 1.0f)) * (speedArray[2] - speedArray[1]));
            speed = speedArray[1] + spNum;
        }
        else
        {
            // Any tier past the second, or the last offered tier, shows a full bar.
            speed = 1;
        }
        Debug.Log(speed);
        mProSlider.value = speed;
    }

    /// <summary>
    /// 购买
    /// </summary>
    /// <param name="obj"></param>
    private void OnBuy(GameObject obj)
    {
        UIButton button = obj.GetComponent<UIButton>();
        Item data = (Item)button.Data;

        // The input page is layered over this one, and m_item records the clicked row from its
        // parent's name for HandleBuyItem.
        BuyInputScene buyInput = OpenPage(Tags.buyInput, true) as BuyInputScene;
        BaseUI.SetCoverUIDepth(this, buyInput);
        m_item = int.Parse(obj.transform.parent.name);
        buyInput.Initialize(data, HandleBuyItem);
    }

    /// <summary>
    /// 购买一个之后
    /// </summary>
    void HandleBuyItem(object obj)
    {
        // Refreshes the bought row with the returned item, then every row's tiers or limits, then
        // only the currency labels, since Initialize(false) sends no new request.
        BuySucceedUpdate(m_index, m_item, (Item)obj);
        UpdateVip();
        Initialize(false);
    }

    /// <summary>
    /// VIP折扣
    /// </summary>
    void UpdateVip()
    {
        // Redraws the purchase-dependent part of each row in the current tab: the discount bar on
        // tab 0, the daily-limit counter on the other tabs.
        for (int i = 0; i < List[m_index].Count; i++)
        {
            Transform items = uigrid[m_index].transform.Find(i + string.Empty);
            Item data = List[m_index][i];
            if (m_index == 0)
            {
                UpdateTehui(i, items.gameObject, data);
            }
            else
            {

                UILabel LabelbuyTime = items.transform.Find("buy_time").GetComponent<UILabel>();
                if (data.buy_max_num != 0)
                {
                    LabelbuyTime.gameObject.SetActive(true);
                    LabelbuyTime.text = Helper.GetLocalizationValue("today_buy_num") + data.Buy_Min_Num + "/" + data.Buy_Max_Num;
                }
                else
                {
                    LabelbuyTime.gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion
}
