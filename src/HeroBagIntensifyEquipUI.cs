/*
 * Lets the player feed spare equipment into one chosen piece to give it experience. Candidates of
 * the same type are split into five rows by star level and shown eight per page. They can be
 * picked one at a time or a whole page at once with the row's checkbox. Every change to the
 * selection goes through UpdateIntensifyInfo, which recomputes the total experience and silver and
 * the over-the-cap flag that the next pick checks. On confirm, the silver and consumed items are
 * removed locally, the target is levelled up locally, the screen is rebuilt with Initialize, a
 * result card is shown and a request carrying the consumed ids is sent.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Initialize(ue) must run before the screen is used, because the target item, its experience cap
/// and the five candidate lists are all set there.
/// </summary>
public class HeroBagIntensifyEquipUI : BaseUI
{
    /// <summary>
    /// GetEquipData fills these five lists with the user's equipment of the target's type at stars
    /// 1 to 5. Each list feeds the row of the same star level, eight items per page.
    /// </summary>
    private List<UserEquipment> starOneEquipList;           //1星装备List
    private List<UserEquipment> starTwoEquipList;           //2星装备List
    private List<UserEquipment> starThreeEquipList;         //3星装备List
    private List<UserEquipment> starFourEquipList;          //4星装备List
    private List<UserEquipment> starFiveEquipList;          //5星装备List

    private UserEquipment beIntensifyEquip = null;          //被强化的装备
    /// <summary>
    /// Experience still needed to reach max_level. For example, at level 3 of 5 with 40 exp, and
    /// 100 and 200 required for levels 4 and 5, this is 100 + 200 - 40 = 260. It is 0 or less when
    /// the item is already full.
    /// </summary>
    private int beIntensifyEquipMaxExp = 0;                 //被强化装备的最大exp值

    /// <summary>
    /// Neither total is kept up to date when the selection changes. Only UpdateIntensifyInfo
    /// rewrites them from selectedEquipList, so it must run after each add or remove before the
    /// next cap check.
    /// </summary>
    private int selectedEquipsExps = 0;                     //已选中的装备能增加多少经验
    private int selectedEquipsSilverCount = 0;
    public Transform otherParent;

    /// <summary>
    /// Each row has its own 1-based page and page count. GetEquipData resets the pages to 1, and
    /// DisplayEquips writes a page count only when the row holds more than eight items.
    /// </summary>
    private int curPage_1 = 1;
    private int maxPage_1 = 1;

    private int curPage_2 = 1;
    private int maxPage_2 = 1;

    private int curPage_3 = 1;
    private int maxPage_3 = 1;

    private int curPage_4 = 1;
    private int maxPage_4 = 1;

    private int curPage_5 = 1;
    private int maxPage_5 = 1;

    /// <summary>
    /// Holds the current choice of material items across all five rows; selection and lookups
    /// compare entries with ==.
    /// </summary>
    private List<UserEquipment> selectedEquipList = new List<UserEquipment>();

    private int beforeIntensifyLevel = 0;                   //强化之前所在的等级
    private int beforeIntensifyExp = 0;                     //强化之前的经验

    /// <summary>
    /// Lets exactly one pick push the total past the cap, so the target can still reach max level.
    /// Once set, further over-cap picks are refused with a tip. UpdateIntensifyInfo sets it to
    /// whether the total exceeds the cap, so removing items can clear it again.
    /// </summary>
    private bool isMaxLevel = false;

    /// <summary>
    /// Root of the upgrade result page, opened by BeginIntensify and filled by
    /// UpdateBeIntensifyEquip.
    /// </summary>
    private Transform resultPage;

    /// <summary>
    /// Eight item slots per row, one per position on a page. Slot k shows list item (page - 1) * 8
    /// + k.
    /// </summary>
    public Transform[] equipTransforms_1 = new Transform[8];
    public Transform[] equipTransforms_2 = new Transform[8];
    public Transform[] equipTransforms_3 = new Transform[8];
    public Transform[] equipTransforms_4 = new Transform[8];
    public Transform[] equipTransforms_5 = new Transform[8];

    /// <summary>
    /// Buttons 0 to 9 are wired in previous/next pairs, one pair per star row. Button 10 starts the
    /// upgrade and button 11 goes back. Both paging handlers find their row from the sender's
    /// grandparent name, so the pairs must sit under their star_level_N rows.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        //==========
        UIEventListener.Get(buttons[0]).onClick += OnPreviousPageAction;
        UIEventListener.Get(buttons[1]).onClick += OnNextPageAction;
        UIEventListener.Get(buttons[2]).onClick += OnPreviousPageAction;
        UIEventListener.Get(buttons[3]).onClick += OnNextPageAction;
        UIEventListener.Get(buttons[4]).onClick += OnPreviousPageAction;
        UIEventListener.Get(buttons[5]).onClick += OnNextPageAction;
        UIEventListener.Get(buttons[6]).onClick += OnPreviousPageAction;
        UIEventListener.Get(buttons[7]).onClick += OnNextPageAction;
        UIEventListener.Get(buttons[8]).onClick += OnPreviousPageAction;
        UIEventListener.Get(buttons[9]).onClick += OnNextPageAction;

        UIEventListener.Get(buttons[10]).onClick += OnIntensifyAction;
        UIEventListener.Get(buttons[11]).onClick += OnReturnAction;

        // Every slot shares OnSelectAction, which reads the item id from the slot's UIButton.Data.
        foreach (Transform item in equipTransforms_1)
        {
            UIEventListener.Get(item.gameObject).onClick += OnSelectAction;
        }

        foreach (Transform item in equipTransforms_2)
        {
            UIEventListener.Get(item.gameObject).onClick += OnSelectAction;
        }

        foreach (Transform item in equipTransforms_3)
        {
            UIEventListener.Get(item.gameObject).onClick += OnSelectAction;
        }

        foreach (Transform item in equipTransforms_4)
        {
            UIEventListener.Get(item.gameObject).onClick += OnSelectAction;
        }

        foreach (Transform item in equipTransforms_5)
        {
            UIEventListener.Get(item.gameObject).onClick += OnSelectAction;
        }

        // Each child of otherParent is a star row named star_level_1 to star_level_5 with a
        // Checkbox child. A child with any other name gets no handler.
        for (int i = 0; i < otherParent.childCount; i++)
        {
            UIToggle toggle = otherParent.GetChild(i).Find("Checkbox").GetComponent<UIToggle>();
            // The box is cleared before this call attaches its handler, so this reset does not go
            // through the selection code below.
            toggle.value = false;
            if (toggle.transform.parent.name == "star_level_1")
            {
                EventDelegate.Add(toggle.onChange, OnStarOneStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_2")
            {
                EventDelegate.Add(toggle.onChange, OnStarTwoStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_3")
            {
                EventDelegate.Add(toggle.onChange, OnStarThreeStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_4")
            {
                EventDelegate.Add(toggle.onChange, OnStarFourStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_5")
            {
                EventDelegate.Add(toggle.onChange, OnStarFiveStateChangeAction);
            }
        }

        //========
        isMaxLevel = false;
    }

    /// <summary>
    /// Clears the over-cap flag so a reopened screen does not refuse the first pick.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        isMaxLevel = false;
    }

    protected override void UnRegisterEvent()
    {
        // Slot click handlers are dropped outright by assigning null, while the checkbox handlers
        // are removed one by one with the same name matching used in OnEnable.
        base.UnRegisterEvent();

        //=====
        foreach (Transform item in equipTransforms_1)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }

        foreach (Transform item in equipTransforms_2)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }

        foreach (Transform item in equipTransforms_3)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }

        foreach (Transform item in equipTransforms_4)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }

        foreach (Transform item in equipTransforms_5)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }

        for (int i = 0; i < otherParent.childCount; i++)
        {
            UIToggle toggle = otherParent.GetChild(i).Find("Checkbox").GetComponent<UIToggle>();
            if (toggle.transform.parent.name == "star_level_1")
            {
                EventDelegate.Remove(toggle.onChange, OnStarOneStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_2")
            {
                EventDelegate.Remove(toggle.onChange, OnStarTwoStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_3")
            {
                EventDelegate.Remove(toggle.onChange, OnStarThreeStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_4")
            {
                EventDelegate.Remove(toggle.onChange, OnStarFourStateChangeAction);
            }
            else if (toggle.transform.parent.name == "star_level_5")
            {
                EventDelegate.Remove(toggle.onChange, OnStarFiveStateChangeAction);
            }
        }
    }

    //Other
    public void Initialize(UserEquipment ue)
    {
        // Also rebuilds the screen after an upgrade, when BeginIntensify passes the same, now
        // levelled, item back in.
        base.Initialize();

        OnCancelResultAction(null);

        beIntensifyEquip = ue;

        //要将待强化装备的装备强化到满级，需要多少exp
        int exp = 0;
        // Adds up require_exp for every level from level + 1 to max_level, looked up by the key
        // "star_level_level". At max level the loop does not run and exp stays 0.
        for (int i = 1; i <= ue.equipment.max_level - ue.level; i++)
        {
            EquipStarLevel esl = (EquipStarLevel)GlobalData.equipStarLevelList[ue.equipment.star_level + "_" + (ue.level + i)];
            exp += esl.require_exp;
        }

        // Subtracting the experience already held gives the remaining need. With the numbers
        // above, 300 - 40 = 260.
        beIntensifyEquipMaxExp = exp - beIntensifyEquip.exp;

        //==========显示银币，金币数目
        UpdateGoldAndSilverCount();

        //=========
        selectedEquipList.Clear();

        //========
        GetEquipData();

        // GetEquipData has just reset every row to page 1, so this shows first pages and schedules
        // a scroll reset.
        DisplayEquips();

        // Assumes at least five star rows under otherParent. The selection was already cleared, so
        // any box that was on only makes its handler remove items that are no longer selected.
        otherParent.GetChild(0).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(1).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(2).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(3).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(4).Find("Checkbox").GetComponent<UIToggle>().value = false;

        // Recomputes totals and the over-cap flag from the now empty selection.
        UpdateIntensifyInfo();
    }

    //显示银币，金币数目
    private void UpdateGoldAndSilverCount()
    {
        // Counts above the player level's max_silver_num or max_gold_num are shown as a fixed
        // over-limit text instead of the number.
        UserInfo ui = GlobalData.userInfo;
        Level l = (Level)GlobalData.LevelList[ui.level.ToString()];

        //显示银币
        if (ui.silver_count > l.max_silver_num)
        {
            labels[10].text = "999999...";
        }
        else
        {
            labels[10].text = ui.silver_count.ToString();
        }

        //显示金币
        if (ui.gold_count > l.max_gold_num)
        {
            labels[11].text = "999999...";
        }
        else
        {
            labels[11].text = ui.gold_count.ToString();
        }
    }

    /// <summary>
    /// Leaves the screen and refreshes the page it returns to. When that page is the hero line-up,
    /// its selected hero is set again from the target item.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        BaseUI bui = OpenPreviousPage();
        if (GetLastPageTag() == Tags.heroLineUpUI)
        {
            HeroLineUpUI hlui = (HeroLineUpUI)bui;

            // Line-up 1 uses hero_id and line-up 2 uses hero_id_1. Any other line-up value leaves
            // the id at 0.
            int heroid = 0;
            if (GlobalData.userInfo.cur_line_up == 1)
            {
                heroid = beIntensifyEquip.hero_id;
            }
            else if (GlobalData.userInfo.cur_line_up == 2)
            {
                heroid = beIntensifyEquip.hero_id_1;
            }

            UserHero uh = Helper.GetUserHeroById(heroid, GlobalData.UserHeroList);

            hlui.selectedHero = uh;
            hlui.Initialize();
        }
        else if (GetLastPageTag() == Tags.heroBagPage)
        {
            HeroBagUI hbui = (HeroBagUI)bui;
            hbui.Initialize();
        }
    }

    #region Action

    /// <summary>
    /// Checks or unchecks every item on the row's current page. The start index is (page - 1) * 8
    /// and the count is clamped to 0..8. For example, with 19 items on page 3, this covers items 16
    /// to 18.
    /// </summary>
    private void SelectDeSelectPageEquips(bool state, int page, List<UserEquipment> heroList, Transform[] heroTransforms)
    {
        // A row whose list was never loaded is skipped.
        if (heroList != null)
        {
            int start = (page - 1) * 8;
            int count = Mathf.Clamp(heroList.Count - start, 0, 8);
            int end = start + count;
            for (int i = start; i < end; i++)
            {
                Transform trans = heroTransforms[i - start];
                UserEquipment ue = heroList[i];

                if (state)
                {
                    // Uses the same cap rule as OnSelectAction: the item is added if the running
                    // total plus its experience stays within the remaining need.
                    if (selectedEquipsExps + Helper.GetIntensifyExp(ue) <= beIntensifyEquipMaxExp)
                    {
                        isMaxLevel = false;

                        if (!selectedEquipList.Contains(ue))
                        {
                            selectedEquipList.Add(ue);
                        }
                    }
                    else
                    {
                        // With nothing left to gain, the flag is forced on so that no over-cap
                        // item is accepted.
                        if (beIntensifyEquipMaxExp <= 0)
                        {
                            isMaxLevel = true;
                        }

                        //------------------------
                        if (!isMaxLevel)
                        {
                            // The first item that crosses the cap is still taken, and the flag
                            // then blocks the rest of the page.
                            if (!selectedEquipList.Contains(ue))
                            {
                                selectedEquipList.Add(ue);
                            }
                            isMaxLevel = true;
                        }
                        else
                        {
                            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_37");//选中的装备已经超过了上限

                            // Items already taken from this page stay until the box is unchecked
                            // here. That fires the row's change handler with the false state,
                            // which removes this page's items again, so a refused page ends up
                            // fully deselected.
                            heroTransforms[0].parent.parent.Find("Checkbox").GetComponent<UIToggle>().value = false;
                            return;
                        }
                    }
                }
                else
                {
                    if (selectedEquipList.Contains(ue))
                    {
                        selectedEquipList.Remove(ue);
                    }
                }
                // UpdateIntensifyInfo runs after every item because the cap check for the next
                // item reads selectedEquipsExps, which only that method refreshes. Unchecking also
                // redraws items that were never selected.
                UpdateEquipItems(trans, ue, state);
                UpdateIntensifyInfo();
            }
        }
    }

    /// <summary>
    /// The five change handlers differ only in which row's checkbox, current page, list and slots
    /// they pass on.
    /// </summary>
    private void OnStarFiveStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_5/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageEquips(toggle.value, curPage_5, starFiveEquipList, equipTransforms_5);
    }

    private void OnStarFourStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_4/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageEquips(toggle.value, curPage_4, starFourEquipList, equipTransforms_4);
    }

    private void OnStarThreeStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_3/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageEquips(toggle.value, curPage_3, starThreeEquipList, equipTransforms_3);
    }

    private void OnStarTwoStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_2/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageEquips(toggle.value, curPage_2, starTwoEquipList, equipTransforms_2);
    }

    private void OnStarOneStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_1/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageEquips(toggle.value, curPage_1, starOneEquipList, equipTransforms_1);
    }

    //-----------
    private void OnPreviousPageAction(GameObject sender)
    {
        // The clicked button's grandparent is the star row, whose name picks the page counter to
        // move.
        string name = sender.transform.parent.parent.name;
        bool change = false;

        if (name == "star_level_1")
        {
            if (curPage_1 > 1)
            {
                // The box is unchecked before the page number changes, so its handler deselects
                // the items on the page being left rather than on the new one.
                UIToggle toggle = otherParent.Find("star_level_1/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_1 = Mathf.Clamp(curPage_1 - 1, 1, maxPage_1);
                change = true;
            }
        }
        else if (name == "star_level_2")
        {
            if (curPage_2 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_2/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_2 = Mathf.Clamp(curPage_2 - 1, 1, maxPage_2);
                change = true;
            }
        }
        else if (name == "star_level_3")
        {
            if (curPage_3 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_3/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_3 = Mathf.Clamp(curPage_3 - 1, 1, maxPage_3);
                change = true;
            }
        }
        else if (name == "star_level_4")
        {
            if (curPage_4 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_4/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_4 = Mathf.Clamp(curPage_4 - 1, 1, maxPage_4);
                change = true;
            }
        }
        else if (name == "star_level_5")
        {
            if (curPage_5 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_5/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_5 = Mathf.Clamp(curPage_5 - 1, 1, maxPage_5);
                change = true;
            }
        }

        // Paging discards the whole selection in every row, not just this one, then redraws
        // without resetting the scroll position.
        if (change)
        {
            selectedEquipList.Clear();
            UpdateIntensifyInfo();
            DisplayEquips(false);
        }
    }

    private void OnNextPageAction(GameObject sender)
    {
        // Mirrors OnPreviousPageAction, moving forward only while the page is below the row's page
        // count.
        string name = sender.transform.parent.parent.name;
        bool change = false;
        if (name == "star_level_1")
        {
            if (curPage_1 < maxPage_1)
            {
                UIToggle toggle = otherParent.Find("star_level_1/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_1 = Mathf.Clamp(curPage_1 + 1, 1, maxPage_1);
                change = true;
            }
        }
        else if (name == "star_level_2")
        {
            if (curPage_2 < maxPage_2)
            {
                UIToggle toggle = otherParent.Find("star_level_2/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_2 = Mathf.Clamp(curPage_2 + 1, 1, maxPage_2);
                change = true;
            }
        }
        else if (name == "star_level_3")
        {
            if (curPage_3 < maxPage_3)
            {
                UIToggle toggle = otherParent.Find("star_level_3/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_3 = Mathf.Clamp(curPage_3 + 1, 1, maxPage_3);
                change = true;
            }
        }
        else if (name == "star_level_4")
        {
            if (curPage_4 < maxPage_4)
            {
                UIToggle toggle = otherParent.Find("star_level_4/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_4 = Mathf.Clamp(curPage_4 + 1, 1, maxPage_4);
                change = true;
            }
        }
        else if (name == "star_level_5")
        {
            if (curPage_5 < maxPage_5)
            {
                UIToggle toggle = otherParent.Find("star_level_5/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;

                curPage_5 = Mathf.Clamp(curPage_5 + 1, 1, maxPage_5);
                change = true;
            }
        }

        // Paging discards the whole selection in every row, not just this one, then redraws
        // without resetting the scroll position.
        if (change)
        {
            selectedEquipList.Clear();
            UpdateIntensifyInfo();
            DisplayEquips(false);
        }
    }
    //-----------

    private void OnIntensifyAction(GameObject sender)
    {
        // Needs at least one material and enough silver; otherwise a tip box is shown and nothing
        // changes.
        if (selectedEquipList.Count > 0)
        {
            if (Helper.CheckResourceIsEnough(1, selectedEquipsSilverCount))
            {
                //==========
                if (Helper.CheckHasEquipByGrade(4, selectedEquipList))//判断选中的强化材料的装备中，有没有4及以上星的装备
                {
                    ISFSObject dt = SFSObject.NewInstance();
                    dt.PutUtfString("sure_btn_lbl_key", "Sure");
                    dt.PutUtfString("cancel_btn_lbl_key", "Cancel");

                    // BeginIntensify runs only from the confirm button of this box. Cancelling
                    // leaves the selection as it is.
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_39", dt, BeginIntensify, null, 4);
                }
                else
                {
                    BeginIntensify(null);
                }
            }
            else
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27");
            }
        }
        else
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_38");
        }
    }

    /// <summary>
    /// Applies the upgrade locally before the server answers. Silver is deducted, every consumed
    /// item is deleted from GlobalData.userEquipmentList, and the levels are rolled forward.
    /// </summary>
    private void BeginIntensify(ISFSObject dt)
    {
        //================
        Helper.SetResourceCount("Silver", -selectedEquipsSilverCount);//扣除强化花费的银币

        //===========
        int[] ids = new int[selectedEquipList.Count];
        for (int i = 0; i < selectedEquipList.Count; i++)
        {
            ids[i] = selectedEquipList[i].id;

            Helper.DeleteUserEquipmentById(ids[i], GlobalData.userEquipmentList);
        }

        selectedEquipList.Clear();

        //============
        beforeIntensifyExp = beIntensifyEquip.exp;
        // The level and experience before the upgrade are kept so the result page and its
        // animation can start from them.
        beforeIntensifyLevel = beIntensifyEquip.level;

        // Adds the total gained experience, then rolls levels forward through the level loop
        // below.
        beIntensifyEquip.exp += selectedEquipsExps;

        bool isLvUp = false;
        EquipStarLevel esl = (EquipStarLevel)GlobalData.equipStarLevelList[beIntensifyEquip.equipment.star_level + "_" + (beIntensifyEquip.level + 1)];
        // Levels up while the next level has a table entry and enough experience. For example, at
        // level 3 with 40 exp, adding 300 with requirements of 100 and 200 gives 340, then level 4
        // with 240, then level 5 with 40. The loop stops when no entry exists for level 6.
        while (esl != null && beIntensifyEquip.exp >= esl.require_exp)
        {
            isLvUp = true;

            beIntensifyEquip.level++;
            beIntensifyEquip.exp -= esl.require_exp;
            esl = (EquipStarLevel)GlobalData.equipStarLevelList[beIntensifyEquip.equipment.star_level + "_" + (beIntensifyEquip.level + 1)];
        }

        // Taken before Initialize, which empties the selection and so resets selectedEquipsExps to
        // 0.
        int plusExp = selectedEquipsExps;

        // Rebuilds the lists without the consumed items and recomputes the cap from the new level.
        Initialize(beIntensifyEquip);

        //----------
        resultPage = OpenPage(Tags.equipmentUpgradeResult, false).transform;

        // Must follow OpenPage, because the method looks up the card inside resultPage.
        UpdateBeIntensifyEquip(isLvUp, plusExp);

        //========发请求
        ISFSObject request = SFSObject.NewInstance();
        // The request carries the consumed ids and the target id; the three exp fields are sent as
        // 0. No callback is passed, so the local changes above are what the screen shows.
        request.PutInt("exp_id", 0);
        request.PutInt("exp_num", 0);
        request.PutInt("exp_silver", 0);
        request.PutIntArray("ids", ids);

        request.PutInt("ue_id", beIntensifyEquip.id);

        NetworkManager.Instance.SendRequest(request, Comands.intensifyEquip, true, null);

        //数据请求返回前，可能会在当前界面上继续强化。必须将isMaxLevel标记清空，否则后面选不了。
        isMaxLevel = false;
    }

    /// <summary>
    /// 显示强化后的装备
    /// </summary>
    /// <param name="isLvUp">经验多出，升级了没有</param>
    private void UpdateBeIntensifyEquip(bool isLvUp, int plusExp)
    {
        // Fills the result card. The icon and frame come from the item's star level, and the
        // sprite names are built from that level.
        Equipment equipment = beIntensifyEquip.equipment;

        Transform probs = resultPage.Find("box/Card");

        UISprite portraitSprite = probs.Find("portrait").GetComponent<UISprite>();
        portraitSprite.spriteName = equipment.icon;//设置装备图标

        Transform parent = probs.Find("stars");
        SetHeroStarLevel(equipment.star_level, parent);//设置卡牌星级

        UISprite frame = probs.Find("frame").GetComponent<UISprite>();

        UISprite starbackSprite = probs.Find("star_back").GetComponent<UISprite>();

        frame.spriteName = "card_frame_" + equipment.star_level;
        starbackSprite.spriteName = "battle_7_" + equipment.star_level;
        //==========

        //========
        Transform info = resultPage.Find("box/EquipInfo");

        UILabel apLabel = info.Find("ap/Label_2").GetComponent<UILabel>();
        UILabel dpLabel = info.Find("dp/Label_2").GetComponent<UILabel>();

        int ap = 0;
        int dp = 0;
        // The level is set back to the old value only for the property lookup, then restored.
        // Attack, defence and the level label therefore show the state before the upgrade, and
        // EquipIntensifyAnimation receives both ends.
        int lvTemp = beIntensifyEquip.level;
        beIntensifyEquip.level = beforeIntensifyLevel;
        Helper.GetUserEquipmentProperties(ref ap, ref dp, beIntensifyEquip);
        beIntensifyEquip.level = lvTemp;
        apLabel.text = ap.ToString();
        dpLabel.text = dp.ToString();

        //=========
        UILabel nametitleLabel = info.Find("name/name_2").GetComponent<UILabel>();
        nametitleLabel.text = equipment.name;

        //==============
        UILabel lvLabel = info.Find("lv/Label_2").GetComponent<UILabel>();
        lvLabel.text = beforeIntensifyLevel.ToString();

        //==========
        EquipIntensifyAnimation eIA = probs.GetComponent<EquipIntensifyAnimation>();
        eIA.plusExp = plusExp;
        eIA.beforeIntensifyLevel = beforeIntensifyLevel;
        eIA.beforeIntensifyExp = beforeIntensifyExp;
        eIA.beIntensifyHero = beIntensifyEquip;
        // A click on the result page's Background goes to OnCancelResultAction, which hides the
        // result page, the Background's parent.
        eIA.finalLevel = beIntensifyEquip.level;

        //==============
        UIEventListener.Get(resultPage.Find("Background").gameObject).onClick = OnCancelResultAction;
    }

    private void OnSelectAction(GameObject sender)
    {
        // Each slot's UIButton.Data holds the item id, set when the slot was filled, and it is
        // cast straight to int.
        UIButton button = sender.GetComponent<UIButton>();
        int ueId = (int)button.Data;

        UserEquipment ue = Helper.GetUserEquipmentById(ueId);

        GameObject halo = sender.transform.Find("halo").gameObject;

        // A click toggles the item. Deselecting always succeeds; selecting goes through the cap
        // rule, which lets one item cross the remaining need and then refuses more.
        bool isSelect = CheckEquipIsSelect(ue);
        if (isSelect)
        {
            halo.SetActive(false);

            if (selectedEquipList.Contains(ue))
            {
                selectedEquipList.Remove(ue);
            }
        }
        else
        {
            if (selectedEquipsExps + Helper.GetIntensifyExp(ue) <= beIntensifyEquipMaxExp)
            {
                isMaxLevel = false;

                halo.SetActive(true);

                if (!selectedEquipList.Contains(ue))
                {
                    selectedEquipList.Add(ue);
                }
            }
            else
            {
                // With nothing left to gain, every over-cap pick is refused.
                if (beIntensifyEquipMaxExp <= 0)
                {
                    isMaxLevel = true;
                }

                //------------
                if (!isMaxLevel)
                {
                    // The first pick that crosses the cap is taken and turns the flag on, so later
                    // over-cap picks are refused.
                    halo.SetActive(true);

                    if (!selectedEquipList.Contains(ue))
                    {
                        selectedEquipList.Add(ue);
                    }

                    isMaxLevel = true;
                }
                else
                {
                    // The refused item is left unselected and the totals are not touched.
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_37");

                    return;
                }
            }
        }

        // Refreshes the totals and the flag so the next click checks against the new sum.
        UpdateIntensifyInfo();
    }

    private void OnCancelResultAction(GameObject sender)
    {
        // Called with null from Initialize, which hides nothing. As the result page's Background
        // handler, it hides the result page.
        if (sender != null)
        {
            sender.transform.parent.gameObject.SetActive(false);
        }
    }
    #endregion

    private void GetEquipData()
    {
        // Gathers candidates of the target's type for each star level and sorts them with
        // UserEquipBagComparer.
        UserEquipBagComparer comparer = new UserEquipBagComparer();

        //通过type值, 星级 区分不同的武器 或者 护具
        int equipType = beIntensifyEquip.equipment.type;

        //five
        starFiveEquipList = Helper.GetUserEquipListByStarLevelAndType(equipType, 5);
        starFiveEquipList.Sort(comparer);

        //four
        starFourEquipList = Helper.GetUserEquipListByStarLevelAndType(equipType, 4);
        starFourEquipList.Sort(comparer);

        //three
        starThreeEquipList = Helper.GetUserEquipListByStarLevelAndType(equipType, 3);
        starThreeEquipList.Sort(comparer);

        //two
        starTwoEquipList = Helper.GetUserEquipListByStarLevelAndType(equipType, 2);
        starTwoEquipList.Sort(comparer);

        //one
        starOneEquipList = Helper.GetUserEquipListByStarLevelAndType(equipType, 1);
        starOneEquipList.Sort(comparer);

        //去掉当前要强化的装备
        starFiveEquipList.Remove(beIntensifyEquip);
        starFourEquipList.Remove(beIntensifyEquip);
        starThreeEquipList.Remove(beIntensifyEquip);
        starTwoEquipList.Remove(beIntensifyEquip);
        starOneEquipList.Remove(beIntensifyEquip);

        //去掉已经装备的装备
        Helper.DeleteBeEquipedUserEquipment(4, starFiveEquipList);
        Helper.DeleteBeEquipedUserEquipment(4, starFourEquipList);
        Helper.DeleteBeEquipedUserEquipment(4, starThreeEquipList);
        Helper.DeleteBeEquipedUserEquipment(4, starTwoEquipList);
        Helper.DeleteBeEquipedUserEquipment(4, starOneEquipList);

        // Every row starts again at its first page, so a current page can never point past a
        // freshly shrunk list.
        curPage_1 = 1;
        curPage_2 = 1;
        curPage_3 = 1;
        curPage_4 = 1;
        curPage_5 = 1;
    }

    /// <param name="isResetPos">是否重置面板位置</param>
    private void DisplayEquips(bool isResetPos = true)
    {
        // Despite its name, starOneList holds whichever row's list the current child selects. The
        // row's slots, page and labels 0 to 9 are picked with it.
        List<UserEquipment> starOneList = new List<UserEquipment>();
        Transform[] equipTrans = null;
        int curPage = 1;
        UILabel pageLabel = null;
        UILabel star = null;

        for (int i = 0; i < otherParent.childCount; i++)
        {
            Transform trans = otherParent.GetChild(i);
            if (trans.name == "star_level_1")
            {
                starOneList = starOneEquipList;
                equipTrans = equipTransforms_1;
                curPage = curPage_1;
                pageLabel = labels[0];
                star = labels[1];
            }
            else if (trans.name == "star_level_2")
            {
                starOneList = starTwoEquipList;
                equipTrans = equipTransforms_2;
                curPage = curPage_2;
                pageLabel = labels[2];
                star = labels[3];
            }
            else if (trans.name == "star_level_3")
            {
                starOneList = starThreeEquipList;
                equipTrans = equipTransforms_3;
                curPage = curPage_3;
                pageLabel = labels[4];
                star = labels[5];
            }
            else if (trans.name == "star_level_4")
            {
                starOneList = starFourEquipList;
                equipTrans = equipTransforms_4;
                curPage = curPage_4;
                pageLabel = labels[6];
                star = labels[7];
            }
            else if (trans.name == "star_level_5")
            {
                starOneList = starFiveEquipList;
                equipTrans = equipTransforms_5;
                curPage = curPage_5;
                pageLabel = labels[8];
                star = labels[9];
            }

            // A row with no candidates is hidden and skips the paging and scroll work.
            if (starOneList.Count == 0)
            {
                trans.gameObject.SetActive(false);

                continue;
            }
            else
            {
                trans.gameObject.SetActive(true);

                // All eight slots are hidden first, so slots past the end of a short last page
                // stay hidden.
                foreach (Transform item in equipTrans)
                {
                    item.gameObject.SetActive(false);
                }

                //============
                int start = (curPage - 1) * 8;
                // The first item is (curPage - 1) * 8 and at most eight are shown. For example, 19
                // items on page 3 show items 16 to 18.
                int count = Mathf.Clamp(starOneList.Count - start, 1, 8);
                int end = start + count;
                for (int j = start; j < end; j++)
                {
                    Transform trans2 = equipTrans[j - start];

                    bool isSelect = false;
                    UserEquipment ue = starOneList[j];
                    isSelect = CheckEquipIsSelect(ue);

                    // Slots are drawn as selected if the item is already in the selection, so a
                    // redraw keeps the halos in step with the selection.
                    UpdateEquipItems(trans2, ue, isSelect);
                }

                //-----------
                if (starOneList.Count > 8)
                {
                    // The pager and the count label appear only when the row holds more than eight
                    // items.
                    pageLabel.transform.parent.gameObject.SetActive(true);

                    // The page count is the item count divided by 8, rounded up; for example, 19
                    // items give 3 pages, shown as "1/3".
                    int maxPage = Mathf.Clamp(Mathf.CeilToInt(starOneList.Count / 8.0f), 1, 999);
                    pageLabel.text = curPage + "/" + maxPage;

                    if (trans.name == "star_level_1")
                    {
                        maxPage_1 = maxPage;
                    }
                    else if (trans.name == "star_level_2")
                    {
                        maxPage_2 = maxPage;
                    }
                    else if (trans.name == "star_level_3")
                    {
                        maxPage_3 = maxPage;
                    }
                    else if (trans.name == "star_level_4")
                    {
                        maxPage_4 = maxPage;
                    }
                    else if (trans.name == "star_level_5")
                    {
                        maxPage_5 = maxPage;
                    }

                    //===============
                    string str = string.Empty;
                    // Type 0 selects the weapon text for the count label; any other type selects
                    // the armor text.
                    if (beIntensifyEquip.equipment.type == 0)
                    {
                        str = "own_weapon";
                    }
                    else
                    {
                        str = "own_armor";
                    }

                    star.text = string.Format(Helper.GetLocalizationValue(str), starOneList.Count);

                    if (starOneList.Count < 5)
                    {
                        pageLabel.transform.parent.localPosition = new Vector3(0, -110, 0);
                    }
                    else
                    {
                        pageLabel.transform.parent.localPosition = new Vector3(284, -230, 0);
                    }
                }
                else
                {
                    pageLabel.transform.parent.gameObject.SetActive(false);
                }

                if (isResetPos)
                {
                    // Called through Invoke by name, so renaming ResetPanel breaks it silently. A
                    // call is scheduled for each visible row.
                    Invoke("ResetPanel", 0.02f);
                }
            }
        }
    }

    //重置面板位置
    private void ResetPanel()
    {
        // The scroll view on otherParent's parent is reset only while it is active in the
        // hierarchy.
        if (otherParent.parent.gameObject.activeInHierarchy)
        {
            otherParent.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// 判断传入的UserEquip是否被选中了
    /// </summary>
    private bool CheckEquipIsSelect(UserEquipment h)
    {
        // Compares with == against each selected entry and returns false for an empty selection.
        bool back = false;
        foreach (UserEquipment item in selectedEquipList)
        {
            if (h == item)
            {
                back = true;
                break;
            }
        }

        return back;
    }

    /// <summary>
    /// 更新强化的消耗信息
    /// </summary>
    private void UpdateIntensifyInfo()
    {
        // Sums over the whole selection, so calls in any order give the same result.
        int count = selectedEquipList.Count;
        int exp = 0;
        int silver = 0;

        EquipStarLevel esl = null;
        foreach (UserEquipment item in selectedEquipList)
        {
            //addExp值, 即增加多少经验
            int tempExp = 0;
            tempExp = Helper.GetIntensifyExp(item);
            exp += tempExp;

            // Silver is read from each material's own star-and-level table entry, keyed as in
            // Initialize. A missing entry leaves esl null.
            esl = (EquipStarLevel)GlobalData.equipStarLevelList[item.equipment.star_level + "_" + item.level];

            //addSilver值, 即增加多少银币
            int tempSilver = 0;
            tempSilver = esl.intensify_cost_silver;
            silver += tempSilver;
        }

        selectedEquipsExps = exp;
        selectedEquipsSilverCount = silver;
        // The flag ends up true exactly when the selection exceeds the remaining need. For
        // example, with a need of 260 and 300 selected, it is true and further over-cap picks are
        // refused.
        isMaxLevel = selectedEquipsExps > beIntensifyEquipMaxExp;

        //=================
        labels[12].text = string.Format(Helper.GetLocalizationValue("intensify_equip_page_1"), count, exp);
        // Label 12 shows the item count and the experience gained; label 13 shows the silver cost.
        labels[13].text = silver.ToString();
    }
}
