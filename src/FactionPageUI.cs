/*
 * Runs the faction screen, which shows a home view to players already in a faction and a
 * join/create view to everyone else; Initialize picks the view from
 * GlobalData.userInfo.faction_id. Server exchanges go through NetworkManager.Instance.SendRequest
 * with a callback that reads an int "sync_error". The callback then either shows a localized toast
 * or updates GlobalData and the labels. The join view pages through the server's faction list five
 * rows at a time, keeping curPage, maxPage and a cache of the shown UserFaction objects that row
 * selection and the join request read from. The home view keeps the loaded faction in cur_uf,
 * which the notice editor, manor, shop, member and totem actions read, so HandGetFaction must have
 * run before they are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// thisTrans, buttons, labels and isRefresh are used here without being declared, so they come from
/// BaseUI; the buttons and labels arrays must hold the elements at the fixed indices this class
/// uses.
/// </summary>
public class FactionPageUI : BaseUI
{

    /// <summary>
    /// Four sub-pages found by child name in Awake; Initialize and the create and manor actions
    /// switch which ones are active.
    /// </summary>
    private GameObject factionHomePage;
    private GameObject factionJoinCreatePage;
    private GameObject factionCreatePage;
    private GameObject factionManorPage;
    /// <summary>
    /// Item being bought in BuyFactionF, kept so HandleBuyItem can pass it to Helper.HandleBuyItem
    /// when the response arrives.
    /// </summary>
    private Item mItem; 
    public UIInput seachFactionInput;

    public UIScrollView factionListScrollView;

    public UIToggle searchOption;

    public GameObject noticeDisplay;

    public GameObject applyCondition;

    /// <summary>
    /// Row count per list page; it sizes factionsTransList and the list cache, and is sent as the
    /// "num" of every list request.
    /// </summary>
    private const int maxNumPerPage = 5;

    /// <summary>
    /// 1-based page index, set ahead of time by the paging actions and then replaced by the "page"
    /// value in each list response.
    /// </summary>
    private int curPage;

    /// <summary>
    /// Total page count from the response's "tpage"; it is the upper bound when curPage is clamped.
    /// </summary>
    private int maxPage;
    /// <summary>
    /// Toggle value last acted on, so OnToggleStateChange sends a request only when the value
    /// really changed.
    /// </summary>
    private bool lastToggleState;

    /// <summary>
    /// Row transform currently highlighted; lastSelectF holds the UserFaction behind it and is read
    /// by the join request and its response handler.
    /// </summary>
    private Transform lastSelectFaction;
    private UserFaction lastSelectF;

    /// <summary>
    /// Row i shows cachedUserFactionList[i]; OnSelectFactionAction parses the clicked row's name as
    /// a 1-based index back into that cache.
    /// </summary>
    public Transform[] factionsTransList = new Transform[maxNumPerPage];
    private List<UserFaction> cachedUserFactionList = new List<UserFaction>(maxNumPerPage);

    /// <summary>
    /// Drag components under this page, including inactive ones; OnEnable wires their swipe
    /// callbacks to paging.
    /// </summary>
    private DragEvent[] dragEventList;


    public UIInput noticeInput;

    public Transform postNameTrans;

    /// <summary>
    /// The player's own faction, built from the getFaction response; it stays null until
    /// HandGetFaction runs.
    /// </summary>
    private UserFaction cur_uf;
    /// <summary>
    /// Read from target_faction_attack_time; UpdateTime counts down from this value plus 18000.
    /// </summary>
    public int battletime; //戰鬥時間
    public UILabel battle_time;    //戰鬥還剩的時間

    public UIInput factionNameInput;

    protected override void Awake()
    {
        base.Awake();
		// Child names must match the scene hierarchy, because Find returns null on a mismatch and
		// reading .gameObject would then throw.
		factionHomePage = thisTrans.Find("homepage").gameObject;
		factionJoinCreatePage = thisTrans.Find("join_create_page").gameObject;
        factionCreatePage = thisTrans.Find("create_page").gameObject;
		factionManorPage = thisTrans.Find("factionManorPage").gameObject;

		// The true argument includes inactive children, so drags on pages that are hidden at Awake
		// still get wired.
		dragEventList = thisTrans.GetComponentsInChildren<DragEvent>(true);
    }
    protected override void OnEnable()
    {
		base.OnEnable();

        EventDelegate.Add(searchOption.onChange, OnToggleStateChange);
        EventDelegate.Add(noticeInput.onSubmit, OnFinishEditNotice);
		// Button indices are fixed: 0 search, 1 show all, 2–6 the five list rows, 7–8 paging, 9
		// apply, 10 open the create page, 11–16 home-page functions, 17–18 close and confirm
		// create, 19 edit notice, 20 leave the manor page.
		UIEventListener.Get(buttons[0]).onClick += OnBeginSearchAction;
		UIEventListener.Get(buttons[1]).onClick += OnShowAllAction;
		for (int i = 2; i <= 6; i++)
		{
			UIEventListener.Get(buttons[i]).onClick += OnSelectFactionAction;
		}
		UIEventListener.Get(buttons[7]).onClick += OnPreviousPageAction;
		UIEventListener.Get(buttons[8]).onClick += OnNextPageAction;
		UIEventListener.Get(buttons[9]).onClick += OnApplyJoinAction;
		UIEventListener.Get(buttons[10]).onClick += OnOpenCreateFactionPageAction;
        UIEventListener.Get(buttons[11]).onClick += OnFactionMembersAction;
        UIEventListener.Get(buttons[12]).onClick += OnFactionTotemAction;
        UIEventListener.Get(buttons[13]).onClick += OnFactionShopAction;
        UIEventListener.Get(buttons[14]).onClick += OnFactionChatAction;
        UIEventListener.Get(buttons[15]).onClick += OnFactionManorAction;
        UIEventListener.Get(buttons[16]).onClick += OnFactionBattleAction;
		UIEventListener.Get(buttons[17]).onClick += OnCloseCreatePageAction;
		UIEventListener.Get(buttons[18]).onClick += OnCreateFactionAction;
        UIEventListener.Get(buttons[19]).onClick += OnEditNoticeAction;
        UIEventListener.Get(buttons[20]).onClick += OnReturnToFactionPageAction;

        // Swipes reuse the parameterless paging overloads, so a drag acts the same as pressing the
        // arrow buttons.
        foreach (DragEvent drag_event in dragEventList)
        {
            drag_event.MoveLeft = OnPreviousPageAction;
            drag_event.MoveRight = OnNextPageAction;
        }
    }
    protected override void OnDisable()
    {
		base.OnDisable();

        // Removing the same delegates that OnEnable added keeps a re-enable from registering them
        // twice.
        EventDelegate.Remove(searchOption.onChange, OnToggleStateChange);
        EventDelegate.Remove(noticeInput.onSubmit, OnFinishEditNotice);

        foreach (DragEvent drag_event in dragEventList)
        {
            // Clearing the drag callbacks stops swipes on a disabled page from sending list
            // requests.
            drag_event.MoveLeft = null;
            drag_event.MoveRight = null;
        }
    }
    public void OnClickBack(GameObject sender)
    {
        Debug.Log(sender.name);
        // Does nothing when the previous page was already the main page; otherwise it opens the
        // main page and reinitializes it from the cached page table.
        if (BaseUI.GetLastPageTag() != Tags.mainPage)
        {
            BaseUI.OpenFunctionPage(Tags.mainPage);
            MainPageUI mainPage = (MainPageUI)BaseUI.cachedtagUITable[Tags.mainPage];
            mainPage.Initialize(true);
            return;
        }
    }
    private void OnToggleStateChange()
    {
        // Compared with lastToggleState instead of reacting to every onChange, so repeated
        // notifications with the same value send no duplicate request.
        bool checkstate = searchOption.value;
        if (checkstate != lastToggleState)
        {
            lastToggleState = checkstate;
            SendSearchFactionListRequest(seachFactionInput.value, checkstate, curPage, maxNumPerPage);
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        factionCreatePage.SetActive(false);     //默认关闭创建页面
        factionManorPage.SetActive(false);

        if (GlobalData.userInfo.faction_id > 0)         //已经加入任一公会，进入公会主页
        {
            factionHomePage.SetActive(true);
            factionJoinCreatePage.SetActive(false);

            // Empty request; HandGetFaction fills the home page once the faction arrives.
            ISFSObject data = SFSObject.NewInstance();
            NetworkManager.Instance.SendRequest(data, Comands.getFaction, true, HandGetFaction);

            noticeInput.defaultText = Helper.GetLocalizationValue("faction_create_default_notice");
        }
        else        //进入加入公会界面
        {
            factionHomePage.SetActive(false);
            factionJoinCreatePage.SetActive(true);

            seachFactionInput.defaultText = Helper.GetLocalizationValue("shanzhai_dt_3");   //设置输入框默认提示文字
            seachFactionInput.value = string.Empty;     //清空搜索框输入框文字

            foreach (Transform factionTrans in factionsTransList)   //隐藏所有公会item
            {
                factionTrans.gameObject.SetActive(false);
            }
            //恢复toggle默认状态
            lastToggleState = searchOption.value;
            // lastToggleState is recorded before the toggle is forced to false, so
            // OnToggleStateChange compares against the old state.
            if (searchOption.value) searchOption.value = false;

            // Placeholder until HandleFactionList writes the server's "page/tpage".
            labels[0].text = "1/1"; //重设页码
            curPage = 1;

            noticeDisplay.SetActive(false);
            applyCondition.SetActive(false);
            //获取公会列表
            SendSearchFactionListRequest(string.Empty, false, curPage, maxNumPerPage);
        }

    }
    private void HandGetFaction(ISFSObject dt)
    {
        // sync_error 2 means the server has the player in no faction: the local faction_id is
        // replaced with the server's "fid" and the player goes back to the main page.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_not_faction"));
            GlobalData.userInfo.faction_id = dt.GetInt("fid");
            MainPageUI mainPage = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
            mainPage.Initialize(true);
            return;
        }
        ISFSObject faction = dt.GetSFSObject("faction");
        cur_uf = new UserFaction(faction);

        // Only a target_faction_is_get of 0 shows the fight panel with the target name and
        // countdown; any other value hides it.
        if (cur_uf.target_faction_is_get == 0)
        {
            transform.Find("homepage/fight").gameObject.SetActive(true);
            transform.Find("homepage/fight/object/label").GetComponent<UILabel>().text = cur_uf.target_faction_name;
            Transform butBattle = thisTrans.Find("homepage/fight/button_battle");
            
            battletime = cur_uf.target_faction_attack_time;
            battle_time = transform.Find("homepage/fight/residue_time/label").GetComponent<UILabel>();

            // Assigned with = instead of +=, so reloading the faction does not stack click
            // handlers on the battle button.
            UIEventListener.Get(butBattle.gameObject).onClick = OnClickBattle;
           
            isRefresh = true;
            // RefreshUI here only calls UpdateTime, so the countdown text is filled in at once.
            RefreshUI();
        }else{
            transform.Find("homepage/fight").gameObject.SetActive(false);
        }

        if (cur_uf != null)
        {
            this.labels[5].text = cur_uf.faction_name;
            this.labels[10].text = "Lv." + cur_uf.faction_level;
            this.labels[6].text = cur_uf.faction_announcement;
            //当玩家没有权限修改公会公告，鼠标点击时或切换场景报错
            int pos = GlobalData.userInfo.faction_position;
            // Positions 1, 2 and 3 may edit the notice; for anyone else the collider is disabled
            // so the input cannot be clicked or focused.
            if (pos == 1 || pos == 2 || pos == 3)
            {
                noticeInput.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                noticeInput.GetComponent<BoxCollider>().enabled = false;
            }
            // Shares the loaded faction through GlobalData so other pages can read it.
            GlobalData.myUserFaction = cur_uf;
        }
        else    //协议有问题，，定时重新获取
        {
            ISFSObject dat = SFSObject.NewInstance();
            NetworkManager.Instance.SendRequest(dat, Comands.getFaction, true, HandGetFaction);
        }
    }

    /// <summary>
    /// 获取公会列表
    /// </summary>
    private void SendSearchFactionListRequest(string name, bool isnotempty, int page, int num)
    {
    
        // Sends "name", "isnotempty", "page" and "num"; the reply goes to HandleFactionList, which
        // redraws the rows and clears the selection.
        ISFSObject data = SFSObject.NewInstance();
        data.PutUtfString("name", name);
        data.PutBool("isnotempty", isnotempty);
        data.PutInt("page", page);
        data.PutInt("num", num);
        NetworkManager.Instance.SendRequest(data, Comands.factionList, true, HandleFactionList);
    }
    public void LookInfo(GameObject obj)
    {
        // Flips visibility using activeInHierarchy, so an object hidden only by its parent counts
        // as hidden and gets activated.
        obj.gameObject.SetActive(!obj.activeInHierarchy);
    }
    private void HandleFactionList(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        // On sync_error 2 the server returns a fresh userinfo, which replaces GlobalData.userInfo
        // while the local wheat_count and shiqi_count are carried over. Initialize then picks the
        // home or join view from the new faction_id.
        if (sync_error == 2)
        {
            int wheat_count = GlobalData.userInfo.wheat_count;
            int shiqi_count = GlobalData.userInfo.shiqi_count;
            ISFSObject userinfo = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userinfo);
            GlobalData.userInfo.wheat_count = wheat_count;
            GlobalData.userInfo.shiqi_count = shiqi_count;
            Initialize();
            return;
        }
        this.curPage = dt.GetInt("page");
        this.maxPage = dt.GetInt("tpage");
        ISFSArray flist = dt.GetSFSArray("flist");
        // For example, page 2 of 4 shows "2/4".
        this.labels[0].text = this.curPage + "/" + this.maxPage;
        // All five rows are hidden first, so a short last page leaves no old rows visible.
        foreach (Transform factionTrans in factionsTransList)
        {
            factionTrans.gameObject.SetActive(false);       //先隐藏所有公会item
        }

        // The cache is cleared only when the page has entries; with an empty list the old entries
        // stay cached, but every row is hidden.
        if (flist.Size() > 0) cachedUserFactionList.Clear();
        for (int i = 0; i < flist.Size(); i++)
        {
            ISFSObject f = flist.GetSFSObject(i);
            UserFaction uf = new UserFaction(f);
            cachedUserFactionList.Add(uf);
            // Row i and cache entry i stay paired, which OnSelectFactionAction depends on; the
            // loop assumes the server returns no more entries than the five rows.
            UpdateFactionItem(uf, this.factionsTransList[i], i);
        }

        // A new page makes any highlighted row stale, so the highlight and the detail panels are
        // cleared.
        UnSelectFaction();  //请空当前选中的公会
    }
    private void UpdateFactionItem(UserFaction uf, Transform factionTrans, int index)
    {

        // Writes rank, name, level, members as "current/max" (for example "12/30") and stored
        // silver into the row's "content" children.
        factionTrans.gameObject.SetActive(true);
        Transform factionContent = factionTrans.Find("content");
        UILabel factionRank = factionContent.Find("rank/numb").GetComponent<UILabel>();
        factionRank.text = uf.faction_rank.ToString();
        //公会名
        UILabel factionName = factionContent.Find("name").GetComponent<UILabel>();
        factionName.text = uf.faction_name;
        //公会等级
        UILabel factionLv = factionContent.Find("lv").GetComponent<UILabel>();
        factionLv.text = uf.faction_level.ToString();
        //公会当前人数
        UILabel factionMemberNum = factionContent.Find("numb").GetComponent<UILabel>();
        factionMemberNum.text = uf.faction_member_num + "/" + uf.faction_max_num;
        //富裕度
        UILabel wealth = factionContent.Find("sliver").GetComponent<UILabel>();
        wealth.text = uf.faction_store_silver.ToString();
    }

    private void OnBeginSearchAction(GameObject sender)
    {
        // Empty or whitespace-only input shows the hint text as a toast instead of searching;
        // otherwise the current page is requested, with the toggle value sent as "isnotempty".
        string seachStr = this.seachFactionInput.value.Trim();
        if (seachStr != string.Empty)
        {
            SendSearchFactionListRequest(seachStr, this.searchOption.value, curPage, maxNumPerPage);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("shanzhai_dt_3"));
        }
    }
    private void OnShowAllAction(GameObject sender)
    {
        // Show-all reruns Initialize, which clears the search text, resets to page 1 and requests
        // an unfiltered list.
        Initialize();
    }
    private void UnSelectFaction()
    {
        // Acts only when a row is highlighted: it hides that row's "portrait" marker and the
        // detail and condition panels.
        if (lastSelectFaction != null)
        {
            lastSelectFaction.Find("portrait").gameObject.SetActive(false);
            lastSelectFaction = null;
            noticeDisplay.SetActive(false);
            applyCondition.SetActive(false);
        }
    }
    private void OnSelectFactionAction(GameObject sender)
    {
        // The first click just records the row; clicking a different row, compared by name, first
        // turns off the old row's "portrait". Clicking the same row again keeps it highlighted.
        if (lastSelectFaction == null)
        {
            lastSelectFaction = sender.transform;
        }
        else if (lastSelectFaction != null && sender.name != lastSelectFaction.name)
        {
            lastSelectFaction.Find("portrait").gameObject.SetActive(false);
            lastSelectFaction = sender.transform;
        }

        if (lastSelectFaction != null)
        {
            lastSelectFaction.Find("portrait").gameObject.SetActive(true);
            noticeDisplay.SetActive(true);
            applyCondition.SetActive(true);

            //get the select one
            int index = int.Parse(sender.name) - 1;
            // The index comes from the row's name read as a 1-based number, so row "3" maps to
            // cachedUserFactionList[2]; labels 1 to 4 then show position_1_name, the announcement,
            // the level requirement and the silver requirement.
            UserFaction uf = cachedUserFactionList[index];
            lastSelectF = uf;
            labels[1].text = uf.position_1_name;
            //公会公告
            labels[2].text = uf.faction_announcement;
            labels[3].text = string.Format(Helper.GetLocalizationValue("player_lv_greater_than"), uf.join_faction_require_level);
            labels[4].text = uf.join_faction_require_silver.ToString();
        }

    }

    /// <summary>
    /// 公会列表左翻页箭头按钮
    /// </summary>
    //用于滑动换页的委托放发
    public void OnPreviousPageAction()
    {
        // The parameterless overloads let DragEvent's MoveLeft and MoveRight, which take no
        // arguments, call the button handlers.
        OnPreviousPageAction(null);
    }
    //滑动换页的委托
    public void OnNextPageAction()
    {
        OnNextPageAction(null);
    }

    //按钮的委托
    private void OnPreviousPageAction(GameObject sender)
    {
        int oldPage = curPage;
        // Clamped to the range 1..maxPage. On page 1 of 3, Clamp(0, 1, 3) is 1, so the page does
        // not change and the first-page toast shows instead of a request.
        curPage = Mathf.Clamp(curPage - 1, 1, maxPage);
        if (curPage != oldPage)
        {
            // Resends the current search text and toggle, so paging stays inside the same filtered
            // results.
            SendSearchFactionListRequest(seachFactionInput.value, searchOption.value, curPage, maxNumPerPage);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("is_first_page"));
        }
    }
    //按钮的委托
    private void OnNextPageAction(GameObject sender)
    {
        int oldPage = curPage;
        // On page 3 of 3, Clamp(4, 1, 3) gives 3, so no request is sent and the last-page toast
        // shows.
        curPage = Mathf.Clamp(curPage + 1, 1, maxPage);
        if (curPage != oldPage)
        {
            SendSearchFactionListRequest(seachFactionInput.value, searchOption.value, curPage, maxNumPerPage);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("is_last_page"));
        }
    }

    /// <summary>
    /// 申请加入公会
    /// </summary>
    private void OnApplyJoinAction(GameObject sender)
    {
        // Client checks run in this order and stop at the first failure: a row is selected, the
        // faction is not full, level, silver, not already in a faction, then the leave cooldown.
        // HandFactionMsg handles the server's own rejection codes.
        if (lastSelectFaction == null || lastSelectF == null)
        {
            UIToast.Create(Helper.GetLocalizationValue("hero_bag_2"));
			return;
        }

        if (lastSelectF.faction_member_num >= lastSelectF.faction_max_num)
        {
            UIToast.Create(Helper.GetLocalizationValue("faction_member_full"));
            return;
        }

        if (GlobalData.userInfo.level < lastSelectF.join_faction_require_level)
        {
            UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + string.Format(Helper.GetLocalizationValue("player_lv_greater_than"), lastSelectF.join_faction_require_level));
            return;
        }

        if (GlobalData.userInfo.silver_count < lastSelectF.join_faction_require_silver)
        {
            UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + Helper.GetLocalizationValue("Silver") + lastSelectF.join_faction_require_silver);
            return;
        }

        if (GlobalData.userInfo.faction_id > 0)
        {
            UIToast.Create(Helper.GetLocalizationValue("is_in_faction"));
            return;
        }
        // Seconds since the player last left a faction. With now at 500000 and the last leave at
        // 400000 this gives 100000, which is rejected if leave_faction_time_limit is larger.
        int seconds = Helper.GetCurrentTime() - GlobalData.userInfo.last_leave_faction_time;
        if (seconds < GlobalData.factionConfig.leave_faction_time_limit)
        {
			UIToast.Create(Helper.GetLocalizationValue("leave_faction_3_day_limit"));
			return;
        }

        ISFSObject dt = SFSObject.NewInstance();
        // The application goes out as a faction message carrying the chosen faction id and msgtype
        // 1.
        dt.PutInt("fid", lastSelectF.id);
        dt.PutInt("msgtype", 1);
        NetworkManager.Instance.SendRequest(dt, Comands.factionMsg, true, HandFactionMsg);
    }

    private void HandFactionMsg(ISFSObject dt)
    {
        // Codes 2 to 8 each map to one toast: 2 no selection text, 3 level, 4 already in a
        // faction, 5 cooldown, 6 already applied, 7 silver, 8 full. Any other code counts as
        // success.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("hero_bag_2"));
            return;
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + 
                string.Format(Helper.GetLocalizationValue("player_lv_greater_than"),lastSelectF.join_faction_require_level));
            return;
        }
        else if (sync_error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("is_in_faction"));
            return;
        }
        else if (sync_error == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("leave_faction_3_day_limit"));
            return;
        }
        else if (sync_error == 6)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_in_apply"));
            return;
        }
        else if (sync_error == 7)
        {
            UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + Helper.GetLocalizationValue("Silver") + lastSelectF.join_faction_require_silver);
            return;
        }
        else if (sync_error == 8)
        {
            UIToast.Create(Helper.GetLocalizationValue("faction_member_full"));
            return;
        }
        else
        {
            // On success the toast appends the selected faction's required silver, and the
            // player's silver is set to the server's "silver" value.
            UIToast.Create(Helper.GetLocalizationValue("uf_msg_apply_join_success") + lastSelectF.join_faction_require_silver);
            int silver = dt.GetInt("silver");
            GlobalData.userInfo.silver_count = silver;
        }
    }


    private void OnOpenCreateFactionPageAction(GameObject sender)
    {
        // Level and membership are checked before the page opens; item count, gold and name are
        // checked later in OnCreateFactionAction.
        if (GlobalData.userInfo.level < GlobalData.factionConfig.create_require_level)
        {
            UIToast.Create(string.Format(Helper.GetLocalizationValue("create_faction_require_lv"), GlobalData.factionConfig.create_require_level));
            return;
        }
        if (GlobalData.userInfo.faction_id > 0)
        {
            UIToast.Create(Helper.GetLocalizationValue("is_in_faction"));
            return;
        }
        //打开创建界面
        factionCreatePage.SetActive(true);
        //重置创建界面数据
        factionNameInput.value = string.Empty;
        // Shows how many of the required item the player holds, or 0 when the bag has none.
        UserBag ub = Helper.GetUserBagByItemId(GlobalData.factionConfig.create_require_item);
        int itemNum = 0;
        if (ub != null) itemNum = ub.num;
        labels[7].text = itemNum.ToString();
        labels[8].text = GlobalData.userInfo.user_name;
        labels[9].text = Helper.GetLocalizationValue(GlobalData.factionConfig.create_default_notice);

        Transform buttonNormal = buttons[21].transform.Find("normal");
        Transform buttonDisable = buttons[21].transform.Find("disable");
        // buttons[21] shows its "normal" or "disable" child, and labels[11] turns white or red,
        // depending on whether silver_count reaches 3000000. Only the look changes;
        // OnCreateFactionAction does not read silver_count.
        if (GlobalData.userInfo.silver_count >= 3000000)
        {
            labels[11].color = Color.white;
            buttonNormal.gameObject.SetActive(true);
            buttonDisable.gameObject.SetActive(false);
        }
        else {
            buttonNormal.gameObject.SetActive(false);
            buttonDisable.gameObject.SetActive(true);
            labels[11].color = Color.red;
        }
    }


    #region 购买创建公会允许证
    public void BuyFactionF() 
    {
        // Buys one of the item stored under key "44"; "type" is 1 when that item has a nonzero
        // gold price, otherwise 0.
        mItem = (Item)GlobalData.ItemList["44"];
        ISFSObject dt = new SFSObject();
        dt.PutInt("item_id", mItem.id);
        dt.PutInt("num", 1);
        if (mItem.gold != 0)
            dt.PutInt("type", 1);
        else
            dt.PutInt("type", 0);
        NetworkManager.Instance.SendRequest(dt, "buy_item", true, HandleBuyItem);
    }
    private void HandleBuyItem(ISFSObject dt)
    {
        // Helper.HandleBuyItem handles the purchase for mItem, with ButEnd passed as its callback.
        Helper.HandleBuyItem(dt, mItem, 1, ButEnd);
    }
    public void ButEnd()
    {
        // Reopening the create page rereads the bag, so the required-item count reflects the
        // purchase.
        OnOpenCreateFactionPageAction(null);
    }
    #endregion
    #region OnFactionFighting+
    private void OnFactionFighting(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, true);

        //add for battle
        FactionTotemPageUI factionPage = (FactionTotemPageUI)BaseUI.OpenPage(Tags.factionTotemPage, true);
        factionPage.Initialize(cur_uf, null, true);
    }
    #endregion
    private void OnFactionMembersAction(GameObject sender)
    {
        // Each home-page function closes this page, opens its own page and passes cur_uf or values
        // taken from it.
        BaseUI.CloseCurrentPage(false, true);
        FactionMemberPageUI factionPage = (FactionMemberPageUI)BaseUI.OpenPage(Tags.factionMemberPage, true);
        factionPage.Initialize(cur_uf, GlobalData.userInfo.faction_position);
    }
    private void OnFactionTotemAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, true);

        //add for battle
        FactionTotemPageUI factionPage = (FactionTotemPageUI)BaseUI.OpenPage(Tags.factionTotemPage, true);
        factionPage.Initialize(cur_uf, null, true);
    }
    private void OnFactionShopAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, true);
        FactionExchangeUI factionPage = (FactionExchangeUI)BaseUI.OpenPage(Tags.factionconversion, true);
        // The exchange page gets only the faction level.
        factionPage.Initialize(cur_uf.faction_level);
    }

    private void OnFactionChatAction(GameObject sender)
    {
        // Chat opens without closing this page first.
        BaseUI.OpenPage(Tags.factionchat, true);
    }

    private void OnFactionManorAction(GameObject sender)
    {
        factionManorPage.SetActive(true);
        // Every direct child of postNameTrans is reset to the "no people" text first, so positions
        // missing from the response still show as vacant.
        foreach (Transform postName in postNameTrans)
        {
            UILabel lbl = postName.Find("label").GetComponent<UILabel>();
            lbl.text = Helper.GetLocalizationValue("faction_pos_no_people");
        }
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutInt("fid", cur_uf.id);
        // The member-list command is sent with "ispos" set, and HandleGetFactionPositions reads
        // the reply as position holders.
        dt.PutBool("ispos", true);
        NetworkManager.Instance.SendRequest(dt, Comands.getFactionMemberList, true, HandleGetFactionPositions);
    }
    private void HandleGetFactionPositions(ISFSObject dt)
    {
        ISFSArray plist = dt.GetSFSArray("plist");
        for (int i = 0; i < plist.Size(); i++)
        {
            ISFSObject obj = plist.GetSFSObject(i);
            string name = obj.GetUtfString("user_name");
            int position = obj.GetInt("faction_position");
            // Each entry goes to the child named after its position, so faction_position 2 writes
            // to "NO.2/label"; a position with no such child makes Find return null and
            // GetComponent throw.
            postNameTrans.Find("NO." + position + "/label").GetComponent<UILabel>().text = name;
        }
    }
    #region 公会战场按钮
    private void OnFactionBattleAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, true);
        // The battlefield page opens after this page closes and is initialized with no arguments.
        Faction_fight_h factionPage = (Faction_fight_h)BaseUI.OpenPage(Tags.faction_fight_h, true);
        factionPage.Initialize();
    }
    #endregion
    /// <summary>
    /// 创建公会
    /// </summary>
    
    #region 关闭创建公会按钮传送地址
    private void OnCloseCreatePageAction(GameObject sender)
    {
        // Hides only the create panel; the join view under it stays as it was.
        factionCreatePage.SetActive(false);
    }
    #endregion
#region   创建公会按钮
    private void OnCreateFactionAction(GameObject sender)          
    {
        // Create checks stop at the first failure: required item count, gold, a non-empty trimmed
        // name, then the shielded-word check, which returns without any message.
        int itemid = GlobalData.factionConfig.create_require_item;
        int itemcount = GlobalData.factionConfig.create_require_item_num;
        UserBag ub = Helper.GetUserBagByItemId(itemid);
        // With too few items, a tip box with a "go_to_shop" confirm label offers GoToShopAction.
        if (ub == null || ub != null && ub.num < itemcount)             //没有道具
        {

            ISFSObject dt = SFSObject.NewInstance();
            dt.PutUtfString("sure_btn_lbl_key", "go_to_shop");
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_45", dt, GoToShopAction, null, 1, null);
            
            return;
        }
        if (GlobalData.factionConfig.create_require_gold > GlobalData.userInfo.gold_count)
        {
            UIToast.Create(string.Format(Helper.GetLocalizationValue("create_faction_require_gold"), GlobalData.factionConfig.create_require_gold));
            return;
        }
        string factionName = factionNameInput.value.Trim();
        if (factionName == string.Empty)
        {
            UIToast.Create(Helper.GetLocalizationValue("create_faction_require_nam"));
            return;
        }
        if (Shield_Key.Exist(factionName))
            return;
        ISFSObject otherdata = SFSObject.NewInstance();
        otherdata.PutUtfString("name", factionName);
        NetworkManager.Instance.SendRequest(otherdata, Comands.createFaction, true, HandleCreateFaction);
    }
    /// <summary>
    /// 前往开启新窗口 购买 是/否
    /// </summary>
    private void GoToShopAction(ISFSObject dt)
    {
        ShopScene shop = (ShopScene)BaseUI.OpenFunctionPage(Tags.shop);
        shop.Initialize(true, 2);
    }
	private void HandleCreateFaction(ISFSObject dt)
    {
        // Codes 2 to 8 each map to a toast, and any other code counts as success. For code 5 the
        // required item is looked up by its id in GlobalData.ItemList so the toast can name it
        // along with the required count.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("create_faction_require_nam"));
            return;
        }
        if (sync_error == 3)
        {
            UIToast.Create(string.Format(Helper.GetLocalizationValue("create_faction_require_lv"), GlobalData.factionConfig.create_require_level));
            return;
        }
        if (sync_error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("is_in_faction"));
            return;
        }
        if (sync_error == 5)
        {
            Item item = (Item)GlobalData.ItemList[GlobalData.factionConfig.create_require_item.ToString()];
            UIToast.Create(string.Format(Helper.GetLocalizationValue("create_faction_require_item"), item.name, GlobalData.factionConfig.create_require_item_num));
            return;
        }
        if (sync_error == 6)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
            return;
        }
        if (sync_error == 7)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_same_faction_name"));
            return;
        }
        if (sync_error == 8)
        {
            UIToast.Create(Helper.GetLocalizationValue("leave_faction_3_day_limit"));
            return;
        }
        //create_success

        ISFSArray bags = dt.GetSFSArray("bags");
        // Each returned bag entry overwrites the local count of the bag with the same id; ids not
        // found locally are skipped.
        for (int i = 0; i < bags.Size(); i++)
        {
            ISFSObject bagObj = bags.GetSFSObject(i);
            UserBag bag = Helper.GetUserBagById(bagObj.GetInt("id"));
            if (bag != null) bag.num = bagObj.GetInt("num");
        }

        ISFSObject userinfo = dt.GetSFSObject("userinfo");
        int gold = userinfo.GetInt("gold_count");
        int fid = userinfo.GetInt("faction_id");
        int faction_position = userinfo.GetInt("faction_position");
        int faction_store_silver = userinfo.GetInt("faction_store_silver");
        // Only gold, faction id, position and stored silver are copied from the response into
        // GlobalData.userInfo.
        GlobalData.userInfo.gold_count = gold;
        GlobalData.userInfo.faction_id = fid;
        GlobalData.userInfo.faction_position = faction_position;
        GlobalData.userInfo.faction_store_silver = faction_store_silver;
        // Closing the create panel and rerunning Initialize shows the home view when the server's
        // faction_id is above 0.
        OnCloseCreatePageAction(null);
        Initialize();     //重设公会界面       //加入了公会        
    }
#endregion
    /// <summary>
    /// 更新公会公告
    /// </summary>
#region 完成编辑公会公告
    private void OnFinishEditNotice()
    {
        // Runs on submit; the trimmed text is sent only when it differs from cur_uf's
        // announcement, after Shield_Key.ReplaceStr filters it.
        string notice = noticeInput.value.Trim();
        //输入的发送请求
        string old_notice = cur_uf.faction_announcement;
        if (notice != old_notice)
        {
            //关键词屏蔽
            string nickname = Shield_Key.ReplaceStr(notice);
            ISFSObject obj = SFSObject.NewInstance();
            obj.PutUtfString("notice", nickname);
            NetworkManager.Instance.SendRequest(obj, Comands.updateFactionNotice, true, HandlUpdateFactionNotice);
        }
    }
#endregion 
    private void HandlUpdateFactionNotice(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        // sync_error 2 means no permission; otherwise the stored announcement becomes the server's
        // returned "notice", which FixedUpdate then shows.
        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
            return;
        }
        string notice = dt.GetUtfString("notice");
        cur_uf.faction_announcement = notice;
        UIToast.Create(Helper.GetLocalizationValue("edit_notice_success"));
    }
    protected override void RefreshUI()
    {
        UpdateTime();
    }
    private void FixedUpdate()
    {
        // While the input is not focused, every FixedUpdate overwrites it with cur_uf's
        // announcement. Unsubmitted edits therefore revert once focus leaves, and accepted edits
        // show the server's text.
        if (noticeInput != null && (!noticeInput.isSelected) && cur_uf != null)
        {
            this.noticeInput.value = cur_uf.faction_announcement;
        }
    }
    /// <summary>
    /// 改变计数器的时间
    /// </summary>
    public void UpdateTime()
    {
       int    CurrentTime = Helper.GetCurrentTime();
       // Updates only while the label is active. Remaining seconds are battletime + 18000 - now,
       // floored at 0; with battletime 100000 and now 110000 this is 8000, shown through
       // Helper.TimeToString.
       if (battle_time.gameObject.activeInHierarchy)
       {
           if (battletime + 18000 - CurrentTime > 0)
           {

               battle_time.text = Helper.TimeToString(battletime + 18000 - CurrentTime);
           }
           else
           {
               battle_time.text = Helper.TimeToString(0);
           }
       }
    }

    /// <summary>
    /// 点击开始战斗
    /// </summary>
    public void OnClickBattle(GameObject obj)
    {
        // Sends an empty request; CallGetfactionStart decides whether the battle starts.
        SFSObject dt = SFSObject.NewInstance();
        NetworkManager.Instance.SendRequest(dt, Comands.targetfactionplayer, true, CallGetfactionStart);
    }
    private void CallGetfactionStart(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        // Code 0 closes this page and opens the fight page with the whole response. Codes 2 and 3
        // show the same toast and reload through Initialize so the fight panel reflects the new
        // state; other codes do nothing.
        if (sync_error == 0)
        {
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            Faction_fight_g factionPage = (Faction_fight_g)BaseUI.OpenPage(Tags.faction_fight_g, true);
            factionPage.Initialize(dt);
        }else if (sync_error == 2) // 目標被佔領
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_1"));
            Initialize();
        }else if(sync_error == 3){ // 可能閒置過久沒領， 帝國佔據
            UIToast.Create(Helper.GetLocalizationValue("event_auction_1"));
            Initialize();
        }
    }
    #region 传送工会领土页编辑消息
    /// <summary>
    /// 传送工会领土页编辑消息
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnEditNoticeAction(GameObject sender)
    {
        // Assigning the GameObject uses Unity's implicit Object-to-bool conversion, which is true
        // while it exists, so this focuses the notice input.
        noticeInput.isSelected = gameObject;
    }
    private void OnReturnToFactionPageAction(GameObject sender)
    {
        // Hides the manor panel and reruns Initialize, which reloads the faction from the server.
        factionManorPage.SetActive(false);

        Initialize();
    }
    #endregion 
}
