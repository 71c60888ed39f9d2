/*
 * Drives a faction member screen that switches between a paged member list, a paged list of join
 * applications with condition toggles, a position-change panel and a silver deposit/withdraw
 * panel. Initialize fills the header from a UserFaction and requests the member list. The reply
 * fills fmList, and paging copies five entries at a time into fixed slot transforms, naming each
 * slot after its entry's absolute index so a click can map back to the list. Kick, position
 * change, application approval and silver access check the local user's faction position, send a
 * server request and handle the reply; several reply handlers call Initialize again to refetch and
 * redraw. cur_uf is read by nearly every handler, so Initialize has to run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class FactionMemberPageUI : BaseUI 
{
	/// <summary>
	/// Page size for both lists; each slot array holds this many transforms, and the page-count
	/// math divides by it.
	/// </summary>
	private const int maxNumPerPage = 5;

	public UISlider factionLvSlider;
	public GameObject memberListObj;
	public GameObject applyListObj;
	public GameObject changePosListObj;
	public GameObject accessSilverObj;
    public GameObject infoDisplayObj;
    public GameObject applyconditionObj;

	public UIInput depositSilverInput;
	public UIInput getoutSilverInput;
    public UIToggle[] joinRequireLvToggles;
    public UIToggle[] joinRequireSilverToggles;

    /// <summary>
    /// Fixed row slots for the member list; a page writes into slots 0 to n-1 and leaves the rest
    /// hidden.
    /// </summary>
    public Transform[] factionMemberTransList = new Transform[maxNumPerPage];
	/// <summary>
	/// Page numbers are 1-based, and the max page is at least 1 once a non-empty list has arrived.
	/// </summary>
	private int memberListCurPage;
	private int memberListMaxPage;
	
	public Transform[] applyMemberTransList = new Transform[maxNumPerPage];
	private int applyListCurPage;
	private int applyListMaxPage;

	/// <summary>
	/// fmList holds the whole member reply and ufmList the whole application reply; the slots show
	/// only a window of them.
	/// </summary>
	private List<FactionMember> fmList = new List<FactionMember>();
    private List<UserFactionMsg> ufmList = new List<UserFactionMsg>();

    /// <summary>
    /// Swipe components collected in Awake; their MoveLeft and MoveRight delegates are attached
    /// while enabled and cleared on disable.
    /// </summary>
    private DragEvent[] dragEventList;
    /// <summary>
    /// Faction being shown, set by Initialize and read by most handlers; SelfInitialize is the only
    /// caller that checks it for null.
    /// </summary>
    private UserFaction cur_uf;
    /// <summary>
    /// Each selection is a pair: the clicked slot transform and the list entry found by parsing
    /// that slot's name. The UnSelect methods clear both together.
    /// </summary>
    private Transform lastSelectedFmTrans;
    private FactionMember lastSeletedFm;
    private Transform lastSelectedUfmTrans;
    private UserFactionMsg lastSelectUfm;

    /// <summary>
    /// Copied from cur_uf by SetCurrentApplyJoinCondition to decide which toggle starts active.
    /// </summary>
    private int join_require_lv;
    private int join_require_silver;

    protected override void Awake()
    {
        base.Awake();
        // The true argument includes inactive children, so swipe areas inside panels hidden at
        // this point are found too.
        dragEventList = this.thisTrans.GetComponentsInChildren<DragEvent>(true);
    }

	protected override void OnEnable()
	{
		base.OnEnable();

		// Button indices have fixed roles: 0–2 return and paging, 3–7 member slots, 8–15 list
		// actions and the silver panel, 16–20 position choices, 21 closes the position panel,
		// 22–26 application slots, 27–28 agree and refuse.
		UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
		UIEventListener.Get(buttons[1]).onClick += OnPreviousPageAction;
		UIEventListener.Get(buttons[2]).onClick += OnNextPageAction;
		for(int i = 3; i <= 7; i++)
		{
			UIEventListener.Get(buttons[i]).onClick += OnSelectMemberAction;
		}
		UIEventListener.Get(buttons[8]).onClick += OnOpenApplyPageAction;
		UIEventListener.Get(buttons[9]).onClick += OnKickMemberAction;
		UIEventListener.Get(buttons[10]).onClick += OnOpenChangePosAction;
		UIEventListener.Get(buttons[11]).onClick += OnLeaveFactionAction;
		UIEventListener.Get(buttons[12]).onClick += OnOpenAccessPageAction;
		UIEventListener.Get(buttons[13]).onClick += OnCloseAccessPageAction;
		UIEventListener.Get(buttons[14]).onClick += OnDepositSilverAction;
		UIEventListener.Get(buttons[15]).onClick += OnGetoutSilverAction;
		for(int i = 16; i <= 20; i++)
		{
			UIEventListener.Get(buttons[i]).onClick += OnChangePosAction;
		}
		UIEventListener.Get(buttons[21]).onClick += OnCloseChangePosPageAction;
		for(int i = 22; i <= 26; i++)
		{
			UIEventListener.Get(buttons[i]).onClick += OnSelectApplyJoinMemberAction;
		}
        UIEventListener.Get(buttons[27]).onClick += OnAgreeApplyAction;
        UIEventListener.Get(buttons[28]).onClick += OnRefuseApplyAction;

        // Swipes call the public parameterless paging overloads, which act on whichever list is
        // visible.
        foreach (DragEvent de in this.dragEventList)
        {
            de.MoveLeft = OnPreviousPageAction;
            de.MoveRight = OnNextPageAction;
        }
	}

    protected override void OnDisable()
    {
        base.OnDisable();

        // Clearing the drag delegates keeps a disabled page from paging its lists.
        foreach (DragEvent de in this.dragEventList)
        {
            de.MoveLeft = null;
            de.MoveRight = null;
        }
    }
    /// <summary>
    /// 初始化页面
    /// </summary>
	public void Initialize(UserFaction uf, int position)
	{
		base.Initialize();
        // Stored first because the member list reply and every later action read it.
        cur_uf = uf;

        // Each call resets to the member view and hides the application list, the condition
        // toggles and the position panel. Handlers rely on this to return from their sub-views.
        infoDisplayObj.SetActive(true);
        applyconditionObj.SetActive(false);

        memberListObj.SetActive(true);
		applyListObj.SetActive(false);
		changePosListObj.SetActive(false);
		
        //公会名字
		labels[0].text = uf.faction_name;
        //公会等级
		labels[1].text = uf.faction_level.ToString();
        //公会进度条
		FactionConfig ff = GlobalData.factionConfig;
		// At or above the configured max level the bar is full and labels[8] keeps its old text.
		// Below it, progress is silver_interests over the next level's requirement: 300 of 1200
		// gives 0.25 and the text 300/1200.
		if(uf.faction_level >= ff.max_level)
		{
			factionLvSlider.value = 1f;
		}
		else
		{
            // Level entries are keyed by the level number as a string, so the next level is looked
            // up with faction_level + 1.
            FactionLevel fl = GlobalData.factionLevelList[(uf.faction_level + 1).ToString()] as FactionLevel;
			factionLvSlider.value = uf.silver_interests * 1f / fl.upgrade_require_silver_interests * 1f;
			labels[8].text = uf.silver_interests + "/" + fl.upgrade_require_silver_interests;
		}
        //公会会长名字
		labels[2].text = uf.position_1_name;
        //公会成员数量
		labels[3].text = uf.faction_member_num + "/" + uf.faction_max_num;
        //公会银币
		labels[4].text = uf.faction_store_silver.ToString();
        //公会贡献度
		labels[5].text = uf.silver_interests.ToString();
		
		//获取公会成员列表
		foreach(Transform t in factionMemberTransList)
		{
			// Slots stay hidden until the member list reply arrives, so rows from an earlier call
			// are not shown meanwhile.
			t.gameObject.SetActive(false);
		}

		ISFSObject dt = new SFSObject();
		dt.PutInt("fid", uf.id);
        dt.PutBool("ispos", false);
		// The reply is handled by HandleGetFactionMemberList, which fills fmList and draws the
		// first page.
		NetworkManager.Instance.SendRequest(dt, Comands.getFactionMemberList, true, HandleGetFactionMemberList);
        //区分显示
        if (position != (int)GlobalDefines.FactionPosition.FP4 && position!=(int)GlobalDefines.FactionPosition.FPChairman &&
            position!=(int)GlobalDefines.FactionPosition.FPBoss1 )
        {
            // Positions other than FP4, FPChairman and FPBoss1 lose the apply, kick and
            // change-position buttons, and the leave button is moved to local zero.
            buttons[8].SetActive(false);
            buttons[9].SetActive(false);
            buttons[10].SetActive(false);
            buttons[11].transform.localPosition = Vector3.zero;

        }
        else
        {
            // The new-application marker is hidden until the member list reply reports the user's
            // own has_new_apply flag.
            SetHasNewApply(false);
            buttons[8].SetActive(true);
            buttons[9].SetActive(true);
            buttons[10].SetActive(true);

        }

        
	}
    /// <summary>
    /// 此次初始化基于自己公会
    /// </summary>
    public void SelfInitialize()
    {
        if(cur_uf!=null)
        {
            // Reuses the last faction with the user's current position; does nothing if Initialize
            // has never run.
            Initialize(cur_uf,GlobalData.userInfo.faction_position);
        }
    }
    /// <summary>
    /// 初始化成员列表
    /// </summary>
    /// <param name="dt"></param>

    private void HandleGetFactionMemberList(ISFSObject dt)
	{
		ISFSArray arr = dt.GetSFSArray("mlist");
		int arrSize = arr.Size();
        // An empty reply leaves fmList and the page counters as they were and draws nothing, so
        // the slots Initialize hid stay hidden.
        if (arrSize > 0)
        {
            fmList.Clear();
        }
		for(int i = 0; i<arrSize; i++)
		{
			ISFSObject lt = arr.GetSFSObject(i);
            FactionMember fm = new FactionMember(lt);
            fmList.Add(fm);
		}
		if(fmList.Count > 0)
		{
            memberListCurPage = 1;
            // The page count rounds up and is at least 1: 12 members give ceil(2.4) = 3 pages.
            memberListMaxPage = Mathf.Clamp(Mathf.CeilToInt(arrSize * 1f / maxNumPerPage * 1f), 1, int.MaxValue);
            UpdateCurPageFactionMembers();
            // Only the local user's own entry sets the marker; if that entry is absent, the marker
            // keeps the state Initialize gave it.
            foreach (FactionMember fm in fmList)
            {
                if (fm.id == GlobalData.userInfo.id)
                {
                    SetHasNewApply(fm.has_new_apply == 1 ? true : false);
                    break;
                }
            }   
	
		}
	}
    /// <summary>
    /// 更新当前页面加入公会的申请的成员
    /// </summary>
    private void UpdateCurPageApplyJoinMembers()
    {
        //第i页（i-1)*5,5*i-1)
        int start = (applyListCurPage - 1) * maxNumPerPage;
        // start is the page's first index and end is a count, not an end index. With 12 entries on
        // page 3, start = 10 and end = min(5, 12 - 10) = 2, so GetRange(10, 2) takes the last two
        // entries.
        int end = (ufmList.Count - start) >= maxNumPerPage ? maxNumPerPage : (ufmList.Count - start);
        List<UserFactionMsg> lt = null;
        // With no applications lt stays null and every slot ends up hidden.
        if (ufmList.Count > 0)
        {
            lt = ufmList.GetRange(start, end);
        }
        foreach (Transform t in applyMemberTransList)
        {
            t.gameObject.SetActive(false);
        }
        if (lt != null &&
            lt.Count > 0)
        {
            // Clears the previous highlight before the slots are reused for another page.
            UnSelectApplyJoinMember();
            for (int i = 0; i < lt.Count; i++)
            {
                UserFactionMsg ufm = lt[i];
                Transform t = applyMemberTransList[i];
                // Each slot's name becomes the entry's absolute index in ufmList, which
                // OnSelectApplyJoinMemberAction parses back.
                t.name = (i + start).ToString();
                UpdateApplyJoinMemberItem(ufm, t);
            }
        }
    }

	/// <summary>
	/// Uses the same windowing as UpdateCurPageApplyJoinMembers, but over fmList. Callers reach it
	/// only once fmList holds entries and the page is within 1..memberListMaxPage, so start stays
	/// inside the list.
	/// </summary>
	private void UpdateCurPageFactionMembers()
	{
		//第i页（i-1)*5,5*i-1)
		int start = (memberListCurPage - 1) * maxNumPerPage;
		int end = (fmList.Count - start) >= maxNumPerPage ? maxNumPerPage : (fmList.Count - start);
		List<FactionMember> lt = fmList.GetRange(start, end);
		foreach(Transform t in factionMemberTransList)
		{
			t.gameObject.SetActive(false);
		}
        //取消之前选择
        if (lt.Count > 0)
        {
            UnSelectFactionMember();
        }
		for(int i = 0; i < lt.Count; i++)
		{
			FactionMember fm = lt[i];
			Transform t = factionMemberTransList[i];
			// The slot name stores the absolute fmList index for OnSelectMemberAction.
			t.name = (i + start).ToString();
			UpdateFactionMemberItem(fm,t);

		}
	}
    /// <summary>
    /// 更新单个成员信息
    /// </summary>
    /// <param name="fm"></param>
    /// <param name="fmTrans"></param>
	private void UpdateFactionMemberItem(FactionMember fm, Transform fmTrans)
	{
        // Each slot needs a content child holding labels named name, numb, lv and sliver. The numb
        // label shows the text Helper.GetFactionPosition returns for the numeric position.
        fmTrans.gameObject.SetActive(true);
        Transform tf = fmTrans.Find("content");
        //成员名字
        UILabel label = tf.Find("name").GetComponent<UILabel>();
        label.text = fm.user_name;
        //公会职位
        UILabel position = tf.Find("numb").GetComponent<UILabel>();
        position.text = Helper.GetFactionPosition(fm.faction_position);
        //等级
        UILabel lv = tf.Find("lv").GetComponent<UILabel>();
        lv.text = "Lv" + fm.level;
        //贡献度
        UILabel sliver = tf.Find("sliver").GetComponent<UILabel>();
        // The last column shows the member's faction_store_silver.
        sliver.text = fm.faction_store_silver.ToString();
	}
    /// <summary>
    /// 更新成员列表申请加入公会的成员
    /// </summary>
    /// <param name="ufm"></param>
    /// <param name="ufmTrans"></param>
    private void UpdateApplyJoinMemberItem(UserFactionMsg ufm, Transform ufmTrans)
    {
        // Application rows use the same content layout but with name, lv, attack and defense
        // labels.
        ufmTrans.gameObject.SetActive(true);
        Transform tf = ufmTrans.Find("content");
        //玩家名字
        UILabel userNameLabel = tf.Find("name").GetComponent<UILabel>();
        userNameLabel.text = ufm.user_name;
        //玩家等级
        UILabel userLvLabel = tf.Find("lv").GetComponent<UILabel>();
        userLvLabel.text = "Lv" + ufm.user_lv;
        //玩家攻击
        UILabel userApLabel = tf.Find("attack").GetComponent<UILabel>();
        userApLabel.text = ufm.ap.ToString();
        //玩家防御
        UILabel userDpLabel = tf.Find("defense").GetComponent<UILabel>();
        userDpLabel.text = ufm.dp.ToString();
    }

    /// <summary>
    /// 打开主公会页面（配置加入公会条件）
    /// </summary>
    /// <param name="sender"></param>
	private void OnReturnAction(GameObject sender)
	{
		// Return has two meanings. From the application view it saves changed join conditions and
		// goes back to the member view; otherwise it closes this page for the previous faction
		// page.
		if(applyListObj.activeInHierarchy)
		{
            //获取加入公会的条件
            UIToggle toggle1 = UIToggle.GetActiveToggle(1);
            UIToggle toggle2 = UIToggle.GetActiveToggle(2);
            // A group with no active toggle keeps the faction's current value. Otherwise the value
            // starts at 0 and is replaced by the number parsed from the matching toggle's name.
            int lv = toggle1 == null ? cur_uf.join_faction_require_level : 0;
            int silver = toggle2 == null ? cur_uf.join_faction_require_silver : 0;
            foreach (UIToggle t in joinRequireLvToggles)
            {
                if (toggle1 != null && t.name == toggle1.name)
                {
                    // Toggle names must end in digits after an 11-character prefix (9 characters
                    // for the silver group); int.Parse throws on anything else.
                    lv = int.Parse(t.name.Substring(11));
                    break;
                }
            }

            foreach (UIToggle t in joinRequireSilverToggles)
            {
                if (toggle2 != null && t.name == toggle2.name)
                {
                    silver = int.Parse(t.name.Substring(9));
                    break;
                }
            }
            //通知服务器条件变化
            if (lv != cur_uf.join_faction_require_level || silver != cur_uf.join_faction_require_silver)
            {
                // A request goes out only when a value differs; HandleFactionJoinCondition then
                // stores the server's values and redraws again.
                ISFSObject dt = SFSObject.NewInstance();
                dt.PutInt("fid", cur_uf.id);
                dt.PutInt("newlv", lv);
                dt.PutInt("news", silver);
                NetworkManager.Instance.SendRequest(dt, Comands.factionJoinCondition, true, HandleFactionJoinCondition);
            }
            // Returns to the member view at once, without waiting for the reply.
            Initialize(cur_uf, GlobalData.userInfo.faction_position);
            
		}
		else
		{
			BaseUI.CloseCurrentPage(true, true);
			// The previous page is cast to FactionPageUI; the as cast yields null for any other
			// page type.
			FactionPageUI fpui = BaseUI.OpenPreviousPage() as FactionPageUI;
			fpui.Initialize();
		}
	}
    private void HandleFactionJoinCondition(ISFSObject dt)
    {
        // The values echoed by the server, not the ones sent, become the faction's stored
        // conditions.
        int lv = dt.GetInt("newlv");
        int silver = dt.GetInt("news");
        cur_uf.join_faction_require_level = lv;
        cur_uf.join_faction_require_silver = silver;
        Initialize(cur_uf, GlobalData.userInfo.faction_position);
        
    }
    /// <summary>
    /// 上一页
    /// </summary>
    public void OnPreviousPageAction()
    {
        // These parameterless overloads let the DragEvent delegates page without a sender.
        OnPreviousPageAction(null);
    }
    /// <summary>
    /// 下一页
    /// </summary>
    public void OnNextPageAction()
    {
        OnNextPageAction(null);
    }
	private void OnPreviousPageAction(GameObject sender)
	{
		// Only the visible list is paged; with neither list active the call does nothing.
		if(memberListObj.activeInHierarchy)
        {
			int curPage = memberListCurPage;
			// Clamping to 1..max leaves the page unchanged at a boundary, and an unchanged page
			// shows a toast instead of redrawing.
			memberListCurPage = Mathf.Clamp(memberListCurPage - 1, 1, memberListMaxPage);
            if (curPage != memberListCurPage)
            {
                UpdateCurPageFactionMembers();
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("is_first_page"));
            }
			
		}
        else if (applyListObj.activeInHierarchy)
        {
            int curPage = applyListCurPage;
            applyListCurPage = Mathf.Clamp(applyListCurPage - 1, 1, applyListMaxPage);
            if (curPage != applyListCurPage)
            {
                UpdateCurPageApplyJoinMembers();
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("is_first_page"));
            }

        }
	}
    private void OnNextPageAction(GameObject sender)
	{
		if(memberListObj.activeInHierarchy)
        {
			int curPage = memberListCurPage;
			// On the last page the clamp keeps the value, so the last-page toast is shown.
			memberListCurPage = Mathf.Clamp(memberListCurPage + 1, 1, memberListMaxPage);
            if (curPage != memberListCurPage)
            {
                UpdateCurPageFactionMembers();
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("is_last_page"));
            }
        }
        else if (applyListObj.activeInHierarchy)
        {
            int curPage = applyListCurPage;
            applyListCurPage = Mathf.Clamp(applyListCurPage + 1, 1, applyListMaxPage);
            if (curPage != applyListCurPage)
            {
                UpdateCurPageApplyJoinMembers();
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("is_last_page"));
            }

        }
	}
	
	private void OnSelectMemberAction(GameObject sender)
	{
        // The first click selects a slot. A click on a different slot hides the old highlight
        // first, and a repeat click on the same slot keeps it selected.
        if (lastSelectedFmTrans == null)
        {
            lastSelectedFmTrans = sender.transform;
        }
        else if (lastSelectedFmTrans != null && sender.name != lastSelectedFmTrans.name)
        {
            lastSelectedFmTrans.Find("portrait").gameObject.SetActive(false);
            lastSelectedFmTrans = sender.transform;

        }

        if (lastSelectedFmTrans != null)
        {
            lastSelectedFmTrans.Find("portrait").gameObject.SetActive(true);

            // The slot name holds the entry's absolute index, so this maps back into fmList across
            // pages.
            int index = int.Parse(lastSelectedFmTrans.name);
            lastSeletedFm = fmList[index];
        }
	}

    /// <summary>
    /// Mirrors OnSelectMemberAction for the application slots and ufmList.
    /// </summary>
    private void OnSelectApplyJoinMemberAction(GameObject sender)
    {
        if (lastSelectedUfmTrans == null)
        {
            lastSelectedUfmTrans = sender.transform;
        }
        else if (lastSelectedUfmTrans != null && sender.name != lastSelectedUfmTrans.name)
        {
            lastSelectedUfmTrans.Find("portrait").gameObject.SetActive(false);
            lastSelectedUfmTrans = sender.transform;

        }

        if (lastSelectedUfmTrans != null)
        {
            lastSelectedUfmTrans.Find("portrait").gameObject.SetActive(true);

            int index = int.Parse(lastSelectedUfmTrans.name);
            lastSelectUfm = ufmList[index];
        }
    }
    /// <summary>
    /// 审批页面
    /// </summary>
    /// <param name="sender"></param>
	private void OnOpenApplyPageAction(GameObject sender)
	{
		// Permission is checked locally from the user's own faction_id and position before any
		// request is sent.
		int pos = GlobalData.userInfo.faction_position;
        if (GlobalData.userInfo.faction_id > 0 && (pos == (int)GlobalDefines.FactionPosition.FPBoss1 ||
            pos == (int)GlobalDefines.FactionPosition.FPChairman || pos == (int)GlobalDefines.FactionPosition.FP4))
        {
            //先隐藏部分
            infoDisplayObj.SetActive(false);
            // Switches to the application view with the condition toggles, then marks the current
            // conditions and clears old rows before requesting the list.
            applyconditionObj.SetActive(true);
            memberListObj.SetActive(false);
		    applyListObj.SetActive(true);
		    changePosListObj.SetActive(false);
            
            // Marks the toggles that match the faction's stored conditions; a value with no
            // matching toggle changes none of them.
            SetCurrentApplyJoinCondition();
            foreach(Transform t in applyMemberTransList)
            {
                t.gameObject.SetActive(false);
            }
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("fid", GlobalData.userInfo.faction_id);
            // FMT1 selects the message type the server returns; the reply goes to
            // HandleFactionMsgList.
            dt.PutInt("msg_type",(int)GlobalDefines.FactionMsgType.FMT1);
            NetworkManager.Instance.SendRequest(dt, Comands.factionMsgList, true, HandleFactionMsgList);
			
		}
		else
		{
			UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
		}
	}
    private void HandleFactionMsgList(ISFSObject dt)
    {
        ISFSArray arr = dt.GetSFSArray("mlist");
        int arrSize = arr.Size();
        // Unlike the member handler, this clears the list even on an empty reply. It also resets
        // the user's has_new_apply flag locally once the list has been fetched.
        ufmList.Clear();
        GlobalData.userInfo.has_new_apply = 0;
        foreach (Transform t in applyMemberTransList)
        {
            t.gameObject.SetActive(false);
        }
        for (int i = 0; i < arrSize; i++)
        {
            ISFSObject lt = arr.GetSFSObject(i);
            UserFactionMsg ufm = new UserFactionMsg(lt);
            ufmList.Add(ufm);
        }
        if (ufmList.Count > 0)
        {
            applyListCurPage = 1;
            // Uses the same rounding as the member list: 6 applications give 2 pages.
            applyListMaxPage = Mathf.Clamp(Mathf.CeilToInt(arrSize * 1f / maxNumPerPage * 1f), 1, int.MaxValue);
            UpdateCurPageApplyJoinMembers();
        }

    }
    /// <summary>
    /// 现有加入公会的条件，通过选中加粗
    /// </summary>
    private void SetCurrentApplyJoinCondition()
    {
        // Only exact matches set a toggle. Levels 25, 30, 40, 50 and 55 map to indices 0–4, and
        // silver 0, 500000, 1000000 and 3000000 map to 0–3.
        if (cur_uf != null)
        {
            join_require_lv = cur_uf.join_faction_require_level;
            join_require_silver = cur_uf.join_faction_require_silver;

            //注意值同UIToggle中同步。
            if (join_require_lv == 25)
            {
                joinRequireLvToggles[0].startsActive = true;
            }
            else if (join_require_lv == 30)
            {
                joinRequireLvToggles[1].startsActive = true;
            }
            else if (join_require_lv == 40)
            {
                joinRequireLvToggles[2].startsActive = true;
            }
            else if (join_require_lv == 50)
            {
                joinRequireLvToggles[3].startsActive = true;
            }
            else if (join_require_lv == 55)
            {
                joinRequireLvToggles[4].startsActive = true;
            }

            if (join_require_silver == 0)
            {
                joinRequireSilverToggles[0].startsActive = true;
            }
            else if (join_require_silver == 500000)
            {
                joinRequireSilverToggles[1].startsActive = true;
            }
            else if (join_require_silver == 1000000)
            {
                joinRequireSilverToggles[2].startsActive = true;
            }
            else if (join_require_silver == 3000000)
            {
                joinRequireSilverToggles[3].startsActive = true;
            }

        }
        
    }

    /// <summary>
    /// 踢出
    /// </summary>
    /// <param name="sender"></param>
	private void OnKickMemberAction(GameObject sender)
	{
		// A member must be selected first; several actions show this same message key when nothing
		// is selected.
		if(lastSeletedFm == null)
		{
			UIToast.Create(Helper.GetLocalizationValue("hero_bag_20"));
			return;
		}
		int pos = GlobalData.userInfo.faction_position;
       
        // Only FPBoss1, FPChairman and FP4 may kick at all.
        if(pos != (int)GlobalDefines.FactionPosition.FPBoss1 && pos != (int)GlobalDefines.FactionPosition.FPChairman 
            && pos != (int)GlobalDefines.FactionPosition.FP4)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
            return;
        }

		int target_pos = lastSeletedFm.faction_position;
        // FPBoss1 may act on any member who is not also FPBoss1. FPChairman and FP4 may act only
        // on members whose position value is greater than FP4's. OnOpenChangePosAction applies the
        // same rule.
        if ((pos == (int)GlobalDefines.FactionPosition.FPBoss1 && target_pos != (int)GlobalDefines.FactionPosition.FPBoss1) ||
            ((pos == (int)GlobalDefines.FactionPosition.FPChairman || pos == (int)GlobalDefines.FactionPosition.FP4) && 
                target_pos > (int)GlobalDefines.FactionPosition.FP4))
        {
            // Kicking is refused while the local user has either faction fighter flag set.
            if (GlobalData.userInfo.is_faction_fighter_atk == 1 || GlobalData.userInfo.is_faction_fighter_def == 1)
            {
                UIToast.Create(Helper.GetLocalizationValue("faction_battle_cannot_kick"));
                return;
            }
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("tid", lastSeletedFm.id);
            // OPT1 marks a kick; position changes use the same command with OPT2 and share
            // HandleFactionOperation.
            dt.PutInt("op_type", (int)GlobalDefines.FactionOPT.OPT1);
            NetworkManager.Instance.SendRequest(dt, Comands.factionOperation, true, HandleFactionOperation);
        }
        else
        {
			UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
        }
	}
    /// <summary>
    /// 踢出/变更成员职务
    /// </summary>
    /// <param name="dt"></param>
	
    private void HandleFactionOperation(ISFSObject dt)
    {
        // Each known error code shows a toast and returns without redrawing; any other value is
        // treated as success.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == (int)GlobalDefines.FactionOptError.FOE2)
        {
            UIToast.Create(Helper.GetLocalizationValue("hero_bag_20"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionOptError.FOE3)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionOptError.FOE4)
        {
            UIToast.Create(Helper.GetLocalizationValue("is_at_position"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionOptError.FOE5)
        {
            UIToast.Create(Helper.GetLocalizationValue("faction_battle_cannot_kick"));
            return;
        }

        int type = dt.GetInt("op_type");
        if (type == (int)GlobalDefines.FactionOPT.OPT1)
        {
            // After a kick, the faction's member count and store silver come from the nested cf
            // object.
            ISFSObject dt1 = dt.GetSFSObject("cf");
            int faction_member_num = dt1.GetInt("faction_member_num");
            int faction_store_silver = dt1.GetInt("faction_store_silver");
            cur_uf.faction_store_silver = faction_store_silver;
            cur_uf.faction_member_num = faction_member_num;
            string user_name = dt.GetUtfString("kickn");
            UIToast.Create(string.Format(Helper.GetLocalizationValue("be_kick_out_faction"), user_name));
        }
        else if (type == (int)GlobalDefines.FactionOPT.OPT2)
        {
            // A position change closes the panel and builds a toast from the target's old and new
            // positions. When the old value is not below the new one it uses position_plus: tpos1
            // = 5 and tpos2 = 3 give position_plus.
            OnCloseChangePosPageAction(null);
            string tname = dt.GetUtfString("tname");
            int tpos1 = dt.GetInt("tpos1");
            int tpos2 = dt.GetInt("tpos2");
            string key = tpos1 < tpos2 ? "position_minus" : "position_plus";
            string kickInfo = string.Format(Helper.GetLocalizationValue(key), tname, 
                    Helper.GetFactionPosition(tpos1), Helper.GetFactionPosition(tpos2));
            // When the reply carries ename, a second message of the same form is appended for that
            // member.
            if (dt.ContainsKey("ename"))
            {

                string ename = dt.GetUtfString("ename");
                int epos1 = dt.GetInt("epos1");
                int epos2 = dt.GetInt("epos2");
                string key1 = epos1 < epos2 ? "position_minus" : "position_plus";
                kickInfo += string.Format(Helper.GetLocalizationValue(key1), ename,
                    Helper.GetFactionPosition(epos1), Helper.GetFactionPosition(epos2));
            }
            UIToast.Create(Helper.GetLocalizationValue(kickInfo));
        }
        // Refetches and redraws; the member list reply then clears the selection when the list is
        // non-empty.
        Initialize(cur_uf, GlobalData.userInfo.faction_position);
    }

    /// <summary>
    /// 变更成员职务
    /// </summary>
    /// <param name="sender"></param>
	private void OnOpenChangePosAction(GameObject sender)
	{
		if(lastSeletedFm == null)
		{
			UIToast.Create(Helper.GetLocalizationValue("hero_bag_20"));
			return;
		}
		int pos = GlobalData.userInfo.faction_position;
        
        if (pos != (int)GlobalDefines.FactionPosition.FPBoss1 && pos != (int)GlobalDefines.FactionPosition.FPChairman
            && pos != (int)GlobalDefines.FactionPosition.FP4)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
            return;
        }

        int target_pos = lastSeletedFm.faction_position;
        if ((pos == (int)GlobalDefines.FactionPosition.FPBoss1 && target_pos != (int)GlobalDefines.FactionPosition.FPBoss1) ||
            ((pos == (int)GlobalDefines.FactionPosition.FPChairman || pos == (int)GlobalDefines.FactionPosition.FP4) &&
                target_pos > (int)GlobalDefines.FactionPosition.FP4 ))
        {
			changePosListObj.SetActive(true);
            // Buttons 16 and 17 are offered only to FPBoss1; the other allowed positions see only
            // 18–20.
            if (pos == (int)GlobalDefines.FactionPosition.FPBoss1)
            {
                buttons[16].SetActive(true);
                buttons[17].SetActive(true);
            }
            else
            {
                buttons[16].SetActive(false);
                buttons[17].SetActive(false);
            }
            
        }
        else
        {
			UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
        }
	}
    
	private void OnCloseChangePosPageAction(GameObject sender)
	{
		changePosListObj.SetActive(false);
	}
    /// <summary>
    /// 成员调整职务
    /// </summary>
    /// <param name="sender"></param>
	private void OnChangePosAction(GameObject sender)
	{
		// Each position button's object name is the numeric position it assigns. lastSeletedFm
		// must be set, and OnOpenChangePosAction checks that before showing these buttons.
		int pos = int.Parse(sender.name);
		if(pos == lastSeletedFm.faction_position)
		{
			UIToast.Create(Helper.GetLocalizationValue("is_at_position"));
			return;
		}
		//发消息至服务器
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("tid", lastSeletedFm.id);
        dt.PutInt("op_type", (int)GlobalDefines.FactionOPT.OPT2);
		dt.PutInt("newpos", pos);
		NetworkManager.Instance.SendRequest(dt, Comands.factionOperation, true, HandleFactionOperation);

	}

	//离开公会
	private void OnLeaveFactionAction(GameObject sender)
	{
        // OnSureLeaveFaction is passed as the tip box callback.
        SmallUI.Instance.PopUpTipBox(Helper.GetLocalizationValue("Tip_box_title_2"), Helper.GetLocalizationValue("sure_leave_faction"), null, OnSureLeaveFaction, null, 1, null);
	}
	private void OnSureLeaveFaction(ISFSObject dt)
    {
        // The local faction fields are reset before the request is sent, so they read as no
        // faction even before the reply.
        GlobalData.userInfo.faction_id = 0;
        GlobalData.userInfo.faction_contribution = 0;
        GlobalData.userInfo.faction_position = (int)GlobalDefines.FactionPosition.FPNone;
        GlobalData.userInfo.faction_store_silver = 0;
        GlobalData.userInfo.yesterday_8_faction_store_silver = 0;
        ISFSObject dt1 = SFSObject.NewInstance();
        NetworkManager.Instance.SendRequest(dt1, Comands.leaveFaction, true, HandlLeaveFaction);
    }
	private void HandlLeaveFaction(ISFSObject dt)
    {
        // The user object is rebuilt from the reply, but wheat_count and shiqi_count are carried
        // over from before the rebuild.
        int wheat_count = GlobalData.userInfo.wheat_count;
        int shiqi_count = GlobalData.userInfo.shiqi_count;
        ISFSObject other = dt.GetSFSObject("userinfo");
        GlobalData.userInfo = new UserInfo(other);
        GlobalData.userInfo.wheat_count = wheat_count;
        GlobalData.userInfo.shiqi_count = shiqi_count;
        UIToast.Create(Helper.GetLocalizationValue("has_leave_faction"));
        // Leaving a faction ends on the main page, not the previous page.
        MainPageUI mpui = BaseUI.OpenFunctionPage(Tags.mainPage) as MainPageUI;
        mpui.Initialize(true);
    }
	//打开公会资金管理页面
	private void OnOpenAccessPageAction(GameObject sender)
	{
		accessSilverObj.SetActive(true);
		UpdateAccessSilverPage();
	}
    /// <summary>
    /// 资金存取
    /// </summary>
	private void UpdateAccessSilverPage()
	{
		// labels[6] shows the faction's total. labels[7] shows the user's own stored silver,
		// reduced by lock_store_silver for FPBoss1: 1000 stored with 300 locked shows 700.
		labels[6].text = cur_uf.faction_store_silver.ToString();
        int left_silver = GlobalData.userInfo.faction_store_silver;
        if(GlobalData.userInfo.faction_position == (int)GlobalDefines.FactionPosition.FPBoss1)
        {
            left_silver -= cur_uf.lock_store_silver;
        }
        labels[7].text = left_silver.ToString();
		// The inputs are cleared on every refresh, including after a successful transfer.
		depositSilverInput.value = string.Empty;
		getoutSilverInput.value = string.Empty;
       
	}

	private void OnCloseAccessPageAction(GameObject sender)
	{
	    accessSilverObj.SetActive(false);
        // Closing redraws from cur_uf so the header shows any balances changed by transfers.
        Initialize(cur_uf, GlobalData.userInfo.faction_position);
	}

	private void OnDepositSilverAction(GameObject sender)
	{
		string input = depositSilverInput.value.Trim();
		if(input != string.Empty)
		{
			int amount = 0;
			// Non-numeric or overflowing text leaves amount at 0, which then shows the
			// greater-than-zero message.
			int.TryParse(input, out amount);
			if(amount > 0)
			{
				// Deposits are checked against the silver the user carries.
				if(amount > GlobalData.userInfo.silver_count)
				{
					UIToast.Create(Helper.GetLocalizationValue("has_no_so_many_silver"));
					return;
				}
				ISFSObject dt = SFSObject.NewInstance();
				dt.PutBool("isdeposit", true);
				dt.PutInt("num", amount);
				NetworkManager.Instance.SendRequest(dt, Comands.accessSilver, true, HandleAccessSilver);
			}
			else
			{
				UIToast.Create(Helper.GetLocalizationValue("input_greater_than_zero"));
			}
		}
		else
		{
			UIToast.Create(Helper.GetLocalizationValue("input_deposit_silver"));
		}
	}

	private void OnGetoutSilverAction(GameObject sender)
	{
		string input = getoutSilverInput.value.Trim();
		if(input != string.Empty)
		{
			int amount = 0;
			// Like deposits, text that does not parse leaves the amount at 0.
			int.TryParse(input, out amount);
			if(amount > 0)
			{
				// Withdrawals are checked against the user's faction_store_silver.
				if(amount > GlobalData.userInfo.faction_store_silver)
				{
					UIToast.Create(Helper.GetLocalizationValue("has_no_so_many_silver"));
					return;
				}
				ISFSObject dt = SFSObject.NewInstance();
				dt.PutBool("isdeposit", false);
				dt.PutInt("num", amount);
				NetworkManager.Instance.SendRequest(dt, Comands.accessSilver, true, HandleAccessSilver);
			}
			else
			{
				UIToast.Create(Helper.GetLocalizationValue("input_greater_than_zero"));
			}
		}
		else
		{
			UIToast.Create(Helper.GetLocalizationValue("input_getout_silver"));
		}
	}
	private void HandleAccessSilver(ISFSObject dt)
	{
        // An error code stops before any balance changes; otherwise all three balances are
        // replaced with the server's values.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == (int)GlobalDefines.FactionFundError.FFE2||
            sync_error == (int)GlobalDefines.FactionFundError.FFE3 )
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_so_many_silver"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionFundError.FFE4)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_not_faction"));
            return;
        }
        int silver = dt.GetInt("silver");
        int ssilver = dt.GetInt("ssilver");
        int fsilver = dt.GetInt("fsilver");
		GlobalData.userInfo.silver_count = silver;
		GlobalData.userInfo.faction_store_silver = ssilver;
        cur_uf.faction_store_silver = fsilver;
		// The panel refreshes only if it is still open; the header labels update on the next
		// Initialize.
		if(accessSilverObj.activeInHierarchy)
		{
			UpdateAccessSilverPage();
		}
		int amount = dt.GetInt("num");
		bool isDeposit = dt.GetBool("isdeposit");
		if(isDeposit)
		{
			UIToast.Create(string.Format(Helper.GetLocalizationValue("deposit_silver"), amount));
		}
		else
		{
			UIToast.Create(string.Format(Helper.GetLocalizationValue("getout_silver"), amount));
		}
	}

    /// <summary>
    /// 当取消選中時取消查看
    /// </summary>
    private void UnSelectFactionMember()
    {
        // Does nothing when no member is selected; otherwise hides the highlight and clears both
        // selection fields.
        if (lastSelectedFmTrans != null)
        {
            lastSelectedFmTrans.Find("portrait").gameObject.SetActive(false);
            lastSelectedFmTrans = null;
            lastSeletedFm = null;
        }
    }
    private void UnSelectApplyJoinMember()
    {
        if (lastSelectedUfmTrans != null)
        {
            lastSelectedUfmTrans.Find("portrait").gameObject.SetActive(false);
            lastSelectedUfmTrans = null;
            lastSelectUfm = null;
        }
    }


    /// <summary>
    /// 设置是否有加入公会申请
    /// </summary>
    /// <param name="hasa"></param>
    public void SetHasNewApply(bool hasa)
    {
        // sprites[0] is the new-application marker.
        sprites[0].gameObject.SetActive(hasa);
    }

    private void OnAgreeApplyAction(GameObject sender)
    {
        // Agree and refuse share one request and differ only in the FactionMsgOpt value.
        AgreeRefuseApplyJoin((int)GlobalDefines.FactionMsgOpt.OPT1);
    }
    private void OnRefuseApplyAction(GameObject sender)
    {
        AgreeRefuseApplyJoin((int)GlobalDefines.FactionMsgOpt.OPT2);
    }
    private void AgreeRefuseApplyJoin(int op_type)
    {
        if (lastSelectUfm == null)
        {
            UIToast.Create(Helper.GetLocalizationValue("hero_bag_20"));
            return;
        }
        int pos = GlobalData.userInfo.faction_position;

        if (pos != (int)GlobalDefines.FactionPosition.FPBoss1 && pos != (int)GlobalDefines.FactionPosition.FPChairman
            && pos != (int)GlobalDefines.FactionPosition.FP4)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
            return;
        }
        // The application is identified by its message id.
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutInt("msgid", lastSelectUfm.id);
        dt.PutInt("optype", op_type);
        NetworkManager.Instance.SendRequest(dt, Comands.factionMsgOperation, true, HandleFactionMsgOperation);
    }
    private void HandleFactionMsgOperation(ISFSObject dt)
    {
        // Each known error code shows its own toast and keeps the current view.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == (int)GlobalDefines.FactionMsgOptError.FMOE2)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionMsgOptError.FMOE3)
        {
            UIToast.Create(Helper.GetLocalizationValue("uf_msg_is_expire"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionMsgOptError.FMOE4)
        {
            UIToast.Create(Helper.GetLocalizationValue("uf_msg_fid_error"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionMsgOptError.FMOE5)
        {
            UIToast.Create(Helper.GetLocalizationValue("uf_msg_otherdj_op"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionMsgOptError.FMOE6)
        {
            UIToast.Create(Helper.GetLocalizationValue("uf_msg_have_join_our"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionMsgOptError.FMOE7)
        {
            UIToast.Create(Helper.GetLocalizationValue("uf_msg_have_join_other"));
            return;
        }
        else if (sync_error == (int)GlobalDefines.FactionMsgOptError.FMOE8)
        {
            UIToast.Create(Helper.GetLocalizationValue("faction_member_full"));
            return;
        }

        // On success the application page is reopened, which checks permission again and refetches
        // the list.
        OnOpenApplyPageAction(null);
    }


}
