/*
 * Runs the hero-strengthening screen, where the player picks other owned heroes to feed into one
 * target hero for experience, paying silver. Initialize takes the target, works out how much
 * experience it can still absorb before max level, groups the remaining heroes into five
 * star-grade rows and shows them eight per page. Each hero-slot click, whole-page checkbox and
 * page button changes one shared selection list, and UpdateIntensifyInfo recomputes the exp and
 * silver totals from that list after every change. The intensify button sends the selected ids to
 * the server; HeroUpgrade applies the reply locally, re-runs Initialize and fills the result page
 * that drives the level-up animation.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;
using UnityEngine;
using Sfs2X.Util;

public class HeroBagIntensifyUI : BaseUI
{
    //--hero level up result page--
    //the hero transform of the selected hero to be upgrade
    [HideInInspector]
    public Transform otherParent;
    /// <summary>
    /// Eight slot transforms per star row, one per hero card on a page; the page size of 8 used in
    /// every paging calculation below matches these array lengths.
    /// </summary>
    [HideInInspector]
    public Transform[] heroTransforms_1 = new Transform[8];
    [HideInInspector]
    public Transform[] heroTransforms_2 = new Transform[8];
    [HideInInspector]
    public Transform[] heroTransforms_3 = new Transform[8];
    [HideInInspector]
    public Transform[] heroTransforms_4 = new Transform[8];
    [HideInInspector]
    public Transform[] heroTransforms_5 = new Transform[8];
    /// <summary>
    /// One-based current and last page per star row. curPage_N is reset to 1 by GetHeroData;
    /// maxPage_N is written only by DisplayHeros when that row has more than 8 heroes.
    /// </summary>
    int curPage_1 = 1;
    int maxPage_1 = 1;
    int curPage_2 = 1;
    int maxPage_2 = 1;
    int curPage_3 = 1;
    int maxPage_3 = 1;
    int curPage_4 = 1;
    int maxPage_4 = 1;
    int curPage_5 = 1;
    int maxPage_5 = 1;
    //hero is going to be upgrade
    private BaseUI resultPage;
    /// <summary>
    /// Candidate heroes split by grade 1 to 5, filled and sorted by GetHeroData, with the target
    /// hero removed first.
    /// </summary>
    private List<UserHero> starOneHeroList;
    private List<UserHero> starTwoHeroList;
    private List<UserHero> starThreeHeroList;
    private List<UserHero> starFourHeroList;
    private List<UserHero> starFiveHeroList;
    //be intensify hero
    private UserHero beIntensifyHero;
    /// <summary>
    /// Level and exp of the target captured just before a server-confirmed upgrade is applied, so
    /// the result page can show the before state and animate from it.
    /// </summary>
    private int beforeIntensifyLevel;
    private int beforeIntensifyExp;
    //hero max selected can intensify level
    private int beIntensifyHeroMaxExp;
    //heros exps is selected
    private int selectedHerosExps;
    //heros per name silver count
    private int selectedHerosSilverCount;
    //select hero list
    List<UserHero> selectedHeroList = new List<UserHero>();
    /// <summary>
    /// Set when the selection has gone past beIntensifyHeroMaxExp. While false, one pick that
    /// overshoots the cap is still accepted and flips it to true; while true, further overshooting
    /// picks are refused with a tip box. UpdateIntensifyInfo recomputes it from the totals after
    /// each change.
    /// </summary>
    bool isMaxLevel;
    /// <summary>
    /// Callback taken from the HeroUpgradeGuide component on enable; it is called after a
    /// successful upgrade and when the result page is closed by a click.
    /// </summary>
    public NewGuide.VoidDel mNewGuide;
    protected override void OnEnable()
    {
        // Fetched before base.OnEnable, so the guide callback is already set when the base class
        // runs.
        mNewGuide = NewGuideMain.Instance.gameObject.GetComponent<HeroUpgradeGuide>().Upgrade;
        base.OnEnable();
        // Buttons 0 to 9 come in previous/next pairs, one pair per star row; the handlers find the
        // row from the sender's grandparent name, not from the button index. Button 10 starts the
        // upgrade and button 11 goes back.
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

        foreach (Transform item in heroTransforms_1)
        {
            // Plain assignment rather than +=, so each slot has exactly OnSelectAction as its
            // click handler however many times the page is enabled.
            UIEventListener.Get(item.gameObject).onClick = OnSelectAction;
        }
        foreach (Transform item in heroTransforms_2)
        {
            UIEventListener.Get(item.gameObject).onClick = OnSelectAction;
        }
        foreach (Transform item in heroTransforms_3)
        {
            UIEventListener.Get(item.gameObject).onClick = OnSelectAction;
        }
        foreach (Transform item in heroTransforms_4)
        {
            UIEventListener.Get(item.gameObject).onClick = OnSelectAction;
        }
        foreach (Transform item in heroTransforms_5)
        {
            UIEventListener.Get(item.gameObject).onClick = OnSelectAction;
        }

        // Every row child must hold a "Checkbox" child with a UIToggle. Each toggle is cleared,
        // then tied to the handler for its row by the row's name; a row with any other name gets
        // no handler.
        for (int i = 0; i < otherParent.childCount; i++)
        {
            UIToggle toggle = otherParent.GetChild(i).Find("Checkbox").GetComponent<UIToggle>();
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
        // Starts each showing with no overshoot pick used yet.
        isMaxLevel = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        isMaxLevel = false;
    }

    /// <summary>
    /// Undoes the slot click handlers and the checkbox delegates added in OnEnable, matching rows
    /// by the same names.
    /// </summary>
    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        foreach (Transform item in heroTransforms_1)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }
        foreach (Transform item in heroTransforms_2)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }
        foreach (Transform item in heroTransforms_3)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }
        foreach (Transform item in heroTransforms_4)
        {
            UIEventListener.Get(item.gameObject).onClick = null;
        }
        foreach (Transform item in heroTransforms_5)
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

    /// <summary>
    /// Sets up the screen for hero uh; HeroUpgrade also calls it again after a successful upgrade
    /// to rebuild every list and total from the hero's new level.
    /// </summary>
    public void Initialize(UserHero uh)
    {
        base.Initialize();

        //update the hero to be intensiffy
        beIntensifyHero = uh;
        //the hero intensify exp for pre select
        int mTempPlusExp = 0;
        // Adds up require_exp for each level from level+1 to max_level, looked up by the key
        // "grade_level". For grade 3, level 2, max 4, this reads "3_3" and "3_4". At max level the
        // loop does not run, so the cap becomes minus the current exp, which is zero or less.
        for (int i = 1; i <= (uh.hero.max_level - uh.level); i++)
        {
            StarLevel tempStarInfo = (StarLevel)GlobalData.starLevelList[uh.hero.grade.ToString() + "_" + (uh.level + i)];
            mTempPlusExp += tempStarInfo.require_exp;
        }
        //hero can intensify exp
        beIntensifyHeroMaxExp = mTempPlusExp - beIntensifyHero.exp;
        //update silver and gold count
        UpdateGoldAndSilverCount();
        //pre deSelect heros
        selectedHeroList.Clear();
        //get user bag heros data
        GetHeroData();
        //init hero item
        DisplayHeros(true);

        // All five row checkboxes are addressed by child index 0 to 4, so otherParent must have at
        // least five children here.
        otherParent.GetChild(0).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(1).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(2).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(3).Find("Checkbox").GetComponent<UIToggle>().value = false;
        otherParent.GetChild(4).Find("Checkbox").GetComponent<UIToggle>().value = false;

        // Run last so the exp and silver labels show zero for the now empty selection.
        UpdateIntensifyInfo();


    }

    /// <summary>
    /// Fills labels 10 and 11 with the player's silver and gold, showing "999999..." instead when a
    /// count is above the maximum set for the player's level in GlobalData.LevelList.
    /// </summary>
    void UpdateGoldAndSilverCount()
    {
        UserInfo ui = GlobalData.userInfo;
        Level curLevel = (Level)GlobalData.LevelList[ui.level.ToString()];
        if (ui.silver_count > curLevel.max_silver_num)
        {
            labels[10].text = "999999...";
        }
        else
        {
            labels[10].text = ui.silver_count.ToString();
        }
        if (ui.gold_count > curLevel.max_gold_num)
        {
            labels[11].text = "999999...";
        }
        else
        {
            labels[11].text = ui.gold_count.ToString();
        }
    }

    /// <summary>
    /// Closes this page and reopens the previous one. When that page is the line-up or detail
    /// screen, it is given the target hero before its Initialize is called, so it shows the hero's
    /// new state; the hero bag page is only re-initialized.
    /// </summary>
    void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        var tempPage = OpenPreviousPage();
        if (GetLastPageTag() == Tags.heroLineUpUI)
        {
            HeroLineUpUI lastPage = (HeroLineUpUI)tempPage;
            lastPage.selectedHero = beIntensifyHero;
            lastPage.gameObject.SetActive(true);
            lastPage.Initialize();
        }
        else if (GetLastPageTag() == Tags.heroDetailPage2)
        {
            HeroDetailUITwo lastPage = (HeroDetailUITwo)tempPage;
            lastPage.selectedUserHero = beIntensifyHero;
            lastPage.gameObject.SetActive(true);
            lastPage.Initialize();
        }
        else if (GetLastPageTag() == Tags.heroBagPage)
        {
            HeroBagUI lastPage = (HeroBagUI)tempPage;
            lastPage.Initialize();
        }
    }

    /// <summary>
    /// Selects or deselects every hero shown on one page of one star row. A null list is ignored.
    /// Only indices on the current page are touched: with 19 heroes on page 3, min is 16 and max is
    /// 16 + Clamp(3, 0, 8) = 19.
    /// </summary>
    void SelectDeSelectPageHeros(bool state, int page, List<UserHero> heroList, Transform[] heroTransforms)
    {
        if (heroList == null)
        {
            return;
        }
        int min = (page - 1) * 8;
        int max = min + Mathf.Clamp(heroList.Count - min, 0, 8);

        for (int i = min; i < max; i++)
        {
            Transform go = heroTransforms[i - min];
            UserHero uh = heroList[i];

            // Uses the same cap rule as OnSelectAction. selectedHerosExps is refreshed by
            // UpdateIntensifyInfo at the end of every pass, so each hero is checked against the
            // running total, including heroes picked earlier in this loop.
            if (state)
            {
                if (selectedHerosExps + Helper.GetIntensifyExp(uh) <= beIntensifyHeroMaxExp)
                {
                    isMaxLevel = false;
                    if (!selectedHeroList.Contains(uh))
                    {
                        selectedHeroList.Add(uh);
                    }
                }
                else
                {
                    // A cap of zero or less means the target is already at max level, so even the
                    // single overshoot pick is refused.
                    if (beIntensifyHeroMaxExp <= 0)
                    {
                        isMaxLevel = true;
                    }
                    if (!isMaxLevel)
                    {
                        isMaxLevel = true;
                        if (!selectedHeroList.Contains(uh))
                        {
                            selectedHeroList.Add(uh);
                        }
                    }
                    else
                    {
						// A second overshoot shows the tip, unchecks this row's checkbox (the
						// slot's grandparent is the row) and stops. Heroes already added in this
						// loop stay selected.
						SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_34", null, null, null, 1);
                        heroTransforms[0].parent.parent.Find("Checkbox").GetComponent<UIToggle>().value = false;
                        return;
                    }
                }
           }
            else
            {
                if (selectedHeroList.Contains(uh))
                {
                    selectedHeroList.Remove(uh);
                }
            }
            // Redraws the slot with its new state and recomputes the totals for each hero in turn,
            // which the cap check on the next pass depends on.
            UpdateHeroItems(go, uh, state);
            UpdateIntensifyInfo();
        }
    }

    /// <summary>
    /// The five handlers differ only in row. Each reads its own checkbox's new value and passes
    /// that row's current page, list and slots, so a checkbox affects only the visible page.
    /// </summary>
    void OnStarFiveStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_5/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageHeros(toggle.value, curPage_5, starFiveHeroList, heroTransforms_5);
    }

    void OnStarFourStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_4/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageHeros(toggle.value, curPage_4, starFourHeroList, heroTransforms_4);
    }

    void OnStarThreeStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_3/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageHeros(toggle.value, curPage_3, starThreeHeroList, heroTransforms_3);
    }

    void OnStarTwoStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_2/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageHeros(toggle.value, curPage_2, starTwoHeroList, heroTransforms_2);
    }

    void OnStarOneStateChangeAction()
    {
        UIToggle toggle = otherParent.Find("star_level_1/Checkbox").GetComponent<UIToggle>();
        SelectDeSelectPageHeros(toggle.value, curPage_1, starOneHeroList, heroTransforms_1);
    }

    /// <summary>
    /// Moves one row back a page when it is not on page 1. The row checkbox is cleared and the
    /// whole selection, across every row, is emptied, because halos are only redrawn for the
    /// visible pages. DisplayHeros(false) keeps the scroll position.
    /// </summary>
    void OnPreviousPageAction(GameObject sender)
    {
        string parent = sender.transform.parent.parent.name;
        bool isBreak = false;
        if (parent == "star_level_1")
        {
            if (curPage_1 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_1/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                // The pre-decrement has already changed the field before Clamp runs; Clamp then
                // keeps the result between 1 and maxPage_1.
                curPage_1 = Mathf.Clamp(--curPage_1, 1, maxPage_1);
                isBreak = true;
            }
        }
        else if (parent == "star_level_2")
        {
            if (curPage_2 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_2/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_2 = Mathf.Clamp(--curPage_2, 1, maxPage_2);
                isBreak = true;
            }
        }
        else if (parent == "star_level_3")
        {
            if (curPage_3 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_3/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_3 = Mathf.Clamp(--curPage_3, 1, maxPage_3);
                isBreak = true;
            }
        }
        else if (parent == "star_level_4")
        {
            if (curPage_4 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_4/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_4 = Mathf.Clamp(--curPage_4, 1, maxPage_4);
                isBreak = true;
            }
        }
        else if (parent == "star_level_5")
        {
            if (curPage_5 > 1)
            {
                UIToggle toggle = otherParent.Find("star_level_5/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_5 = Mathf.Clamp(--curPage_5, 1, maxPage_5);
                isBreak = true;
            }
        }
        if (isBreak)
        {
            selectedHeroList.Clear();
            UpdateIntensifyInfo();
            DisplayHeros(false);
        }
    }

    /// <summary>
    /// Mirror of OnPreviousPageAction. It acts only while the row's page is below its maxPage_N,
    /// which DisplayHeros sets.
    /// </summary>
    void OnNextPageAction(GameObject sender)
    {
        string parent = sender.transform.parent.parent.name;
        bool isBreak = false;
        if (parent == "star_level_1")
        {
            if (curPage_1 < maxPage_1)
            {
                UIToggle toggle = otherParent.Find("star_level_1/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_1 = Mathf.Clamp(++curPage_1, 1, maxPage_1);
                isBreak = true;
            }
        }
        else if (parent == "star_level_2")
        {
            if (curPage_2 < maxPage_2)
            {
                UIToggle toggle = otherParent.Find("star_level_2/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_2 = Mathf.Clamp(++curPage_2, 1, maxPage_2);
                isBreak = true;
            }
        }
        else if (parent == "star_level_3")
        {
            if (curPage_3 < maxPage_3)
            {
                UIToggle toggle = otherParent.Find("star_level_3/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_3 = Mathf.Clamp(++curPage_3, 1, maxPage_3);
                isBreak = true;
            }
        }
        else if (parent == "star_level_4")
        {
            if (curPage_4 < maxPage_4)
            {
                UIToggle toggle = otherParent.Find("star_level_4/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_4 = Mathf.Clamp(++curPage_4, 1, maxPage_4);
                isBreak = true;
            }
        }
        else if (parent == "star_level_5")
        {
            if (curPage_5 < maxPage_5)
            {
                UIToggle toggle = otherParent.Find("star_level_5/Checkbox").GetComponent<UIToggle>();
                toggle.value = false;
                curPage_5 = Mathf.Clamp(++curPage_5, 1, maxPage_5);
                isBreak = true;
            }
        }
        if (isBreak)
        {
            selectedHeroList.Clear();
            UpdateIntensifyInfo();
            DisplayHeros(false);
        }

    }

    /// <summary>
    /// Raises the intensify action event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    void OnIntensifyAction(GameObject sender)
    {
        // Checks in order: something is selected, Helper.CheckResourceIsEnough passes for the
        // silver total, then, if any selected hero matches the grade-4 check, a confirmation box
        // with Sure/Cancel keys runs BeginIntensify on confirm; otherwise the request goes out at
        // once.
        if (selectedHeroList.Count > 0)
        {
            if (Helper.CheckResourceIsEnough(1, selectedHerosSilverCount))
            {
                if (Helper.CheckHasHeroByGrade(4, selectedHeroList))
                {
                    ISFSObject mTempDt = SFSObject.NewInstance();
					mTempDt.PutUtfString("sure_btn_lbl_key","Sure");
					mTempDt.PutUtfString("cancel_btn_lbl_key", "Cancel");
					SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_36", mTempDt, BeginIntensify, null, 4);
                }
                else
                {
                    BeginIntensify();
                }
            }
            else
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", null, null, null, 1);
            }

        }
        else
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_35", null, null, null, 1);
        }
    }

    /// <summary>
    /// The optional ISFSObject parameter lets this method serve as the tip-box confirm callback and
    /// also be called directly.
    /// </summary>
    void BeginIntensify(ISFSObject dt = null)
    {
        int[] mTempData = new int[selectedHeroList.Count];
        for (int i = 0; i < selectedHeroList.Count; i++)
        {
            mTempData[i] = selectedHeroList[i].id;
        }
        ISFSObject sendData = SFSObject.NewInstance();
        // The exp_* fields are always sent as zero; only the hero ids to consume and the target id
        // uh_id vary.
        sendData.PutInt("exp_id", 0);
        sendData.PutInt("exp_num", 0);
        sendData.PutInt("exp_silver", 0);
        sendData.PutIntArray("ids", mTempData);
        sendData.PutInt("uh_id", beIntensifyHero.id);

        // The reply is handled by HeroUpgrade.
        NetworkManager.Instance.SendRequest(sendData, Comands.intensifyHero, true, HeroUpgrade);
    }
    /// <summary>
    /// Applies a successful strengthen reply to local data, then shows the result page.
    /// </summary>
    void HeroUpgrade(ISFSObject dt)
    {
        isMaxLevel = false;

        int mTempError = dt.GetInt("sync_error");
        // With sync_error 2 a toast is shown and nothing local changes, so the selection and
        // silver stay as they were.
        if (mTempError == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_27"));
            return;
        }

        // Charges the silver total computed by UpdateIntensifyInfo before the selection is cleared
        // below; clearing first would leave that total stale but still nonzero, and the order
        // keeps it tied to this selection.
        Helper.SetResourceCount("Silver", -selectedHerosSilverCount);

        int[] mDestoryHeros = new int[selectedHeroList.Count];
        for (int i = 0; i < selectedHeroList.Count; i++)
        {
            mDestoryHeros[i] = selectedHeroList[i].id;
            Helper.DeleteUserHeroById(mDestoryHeros[i], GlobalData.UserHeroList);
        }
        selectedHeroList.Clear();

        // Taken before the exp is added so the result page and animation can start from the old
        // state.
        beforeIntensifyLevel = beIntensifyHero.level;
        beforeIntensifyExp = beIntensifyHero.exp;

        beIntensifyHero.exp += selectedHerosExps;
        StarLevel nextNeedStarInfo = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade.ToString() + "_" + (beIntensifyHero.level + 1)];

        //star level up
        while (nextNeedStarInfo != null && beIntensifyHero.exp >= nextNeedStarInfo.require_exp)
        {
            beIntensifyHero.level++;
            beIntensifyHero.exp -= nextNeedStarInfo.require_exp;

            nextNeedStarInfo = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade.ToString() + "_" + (beIntensifyHero.level + 1)];
        }

        // Saved before Initialize, because Initialize's UpdateIntensifyInfo resets
        // selectedHerosExps to zero for the now empty selection.
        int tempIntensifyPlusExp = selectedHerosExps;
        // Rebuilds the candidate lists without the consumed heroes and recomputes the cap from the
        // new level.
        Initialize(beIntensifyHero);

        resultPage = OpenPage(Tags.heroUpgradeResult, true);
        GameObject cancelResult = resultPage.transform.Find("Background").gameObject;
        // Clicking the result page background runs OnCancelResultAction.
        UIEventListener.Get(cancelResult).onClick = OnCancelResultAction;

        UpdateBeIntensifyHero(tempIntensifyPlusExp);
        if (mNewGuide != null)
        {
          mNewGuide();
        }
    }


    /// <summary>
    /// Fills the result page for the target hero: card art, element icon, frame, names, stats and
    /// level, and passes the before and after values to the card's HeroIntensifyAnimation.
    /// </summary>
    void UpdateBeIntensifyHero(int plusExp)
    {
        //update hero card
        CsvData heroInfo = beIntensifyHero.hero;
        Transform card = resultPage.transform.Find("box/Card");
        UITexture img = card.Find("portrait").GetComponent<UITexture>();
        UpdateCard(heroInfo.card, img, new Vector3(330, 330, 1));

        UISprite husShuxing = card.Find("Sprite").GetComponent<UISprite>();
        // five_element values 1 to 5 each pick a sprite; any other value leaves the sprite as it
        // was.
        if (heroInfo.five_element == 1)
        {
            husShuxing.spriteName = "herosys_79";
        }
        else if (heroInfo.five_element == 2)
        {
            husShuxing.spriteName = "herosys_86";
        }
        else if (heroInfo.five_element == 3)
        {
            husShuxing.spriteName = "herosys_87";
        }
        else if (heroInfo.five_element == 4)
        {
            husShuxing.spriteName = "herosys_84";
        }
        else if (heroInfo.five_element == 5)
        {
            husShuxing.spriteName = "herosys_85";
        }

        UITexture frame = card.Find("frame").GetComponent<UITexture>();
        // cardFrames is indexed by grade minus 1, so grade 1 uses the first frame and grade must
        // be at least 1.
        frame.mainTexture = UIManager.Instance.cardFrames[heroInfo.grade - 1];

        //info
        Transform info = resultPage.transform.Find("box/CardInfo");
        UILabel nameOne = info.Find("name/name_1").GetComponent<UILabel>();
        UILabel nameTwo = info.Find("name/name_2").GetComponent<UILabel>();
        nameOne.text = heroInfo.nickname;
        nameTwo.text = heroInfo.name;

        UILabel attackLabel = info.Find("ap/lv_1").GetComponent<UILabel>();
        UILabel armIndexLabel = info.Find("dp/lv_1").GetComponent<UILabel>();
        int level=0;
        int attack = 0;
        int armIndex = 0;
        int type = 0;
        // Hero type 0 maps to property type 1; types 1, 2 and 4 map to 2; any other type stays 0.
        if (beIntensifyHero.type == 0)
        {
            type = 1;
        }
        else if (beIntensifyHero.type == 1 || beIntensifyHero.type == 2 || beIntensifyHero.type == 4)
        {
            type = 2;
        }
        //caculate befor intensify props


        level=beIntensifyHero.level;
        // The level is set back to the old value just for this call, so attack and defence are
        // computed for the pre-upgrade hero, then the new level is restored; the animation shows
        // the change from there.
        beIntensifyHero.level = beforeIntensifyLevel;
        Helper.GetUserHeroProperties(ref attack, ref armIndex, beIntensifyHero, type);
        beIntensifyHero.level = level;

        attackLabel.text = attack.ToString();
        armIndexLabel.text = armIndex.ToString();

        UILabel beforelv = info.Find("lv/lv_1").GetComponent<UILabel>();
        UILabel before1 = info.Find("Progress Bar/Label_2").GetComponent<UILabel>();
        before1.text = "Lv" + beforeIntensifyLevel;
        beforelv.text = (beforeIntensifyLevel).ToString();

        //add hero up grade animation
        HeroIntensifyAnimation tempAnimation = card.GetComponent<HeroIntensifyAnimation>();
        // The animation gets the gained exp, the before level and exp, the hero and the final
        // level.
        tempAnimation.plusExp = plusExp;
        tempAnimation.beforeIntensifyLevel = beforeIntensifyLevel;
        tempAnimation.beIntensifyHero = beIntensifyHero;
        tempAnimation.beforeIntensifyExp = beforeIntensifyExp;
        tempAnimation.finalLevel = beIntensifyHero.level;
    }

    /// <summary>
    /// Raises the select action event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    void OnSelectAction(GameObject sender)
    {
        // Each slot's UIButton.Data holds the user hero id set when the slot was filled; the hero
        // is looked up again from GlobalData.UserHeroList.
        UIButton btn = sender.GetComponent<UIButton>();
        int uhId = (int)btn.Data;
        UserHero mTempHero = Helper.GetUserHeroById(uhId, GlobalData.UserHeroList);
        GameObject halo = sender.transform.Find("halo").gameObject;
        bool isSelect = CheckHeroIsSelect(mTempHero);
        // Clicking a selected hero always deselects it. An unselected hero is added only under the
        // cap, or as the single allowed overshoot while isMaxLevel is false.
        if (isSelect)
        {
            halo.SetActive(false);
            if (selectedHeroList.Contains(mTempHero))
            {
                selectedHeroList.Remove(mTempHero);
            }
        }
        else
        {
            if (selectedHerosExps + Helper.GetIntensifyExp(mTempHero) <= beIntensifyHeroMaxExp)
            {
                isMaxLevel = false;
                halo.SetActive(true);
                if (!selectedHeroList.Contains(mTempHero))
                {
                    selectedHeroList.Add(mTempHero);
                }
            }
            else
            {
                if (beIntensifyHeroMaxExp <= 0)
                {
                    isMaxLevel = true;
                }
                if (!isMaxLevel)
                {
                    isMaxLevel = true;
                    halo.SetActive(true);
                    if (!selectedHeroList.Contains(mTempHero))
                    {
                        selectedHeroList.Add(mTempHero);
                    }
                }
                else
                {
                    // A refused pick returns before UpdateIntensifyInfo, so the halo and totals
                    // are unchanged.
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_34", null, null, null, 1);
                    
                    return;
                }
            }
        }
        UpdateIntensifyInfo();
    }

    /// <summary>
    /// The guide callback runs only for a real click (sender not null); the current page is closed
    /// in either case.
    /// </summary>
    void OnCancelResultAction(GameObject sender)
    {
        if (sender != null)
        {
            if (mNewGuide != null)
            {
                mNewGuide();
            }
        }
        CloseCurrentPage(true, Config.IsDestroy);
    }

    /// <summary>
    /// Gathers type-0 heroes, removes the target so it cannot be fed into itself, splits them into
    /// grade lists sorted by UserHeroBagComparer, and puts every row back on page 1.
    /// </summary>
    void GetHeroData()
    {
        List<UserHero> temp_list = Helper.GetUserHeroListByType(0);
        temp_list.Remove(beIntensifyHero);
        UserHeroBagComparer comparer = new UserHeroBagComparer();

        starFiveHeroList = Helper.GetUserHeroListByGrade(5, temp_list);
        starFiveHeroList.Sort(comparer);

        starFourHeroList = Helper.GetUserHeroListByGrade(4, temp_list);
        starFourHeroList.Sort(comparer);

        starThreeHeroList = Helper.GetUserHeroListByGrade(3, temp_list);
        starThreeHeroList.Sort(comparer);

        starTwoHeroList = Helper.GetUserHeroListByGrade(2, temp_list);
        starTwoHeroList.Sort(comparer);

        starOneHeroList = Helper.GetUserHeroListByGrade(1, temp_list);
        starOneHeroList.Sort(comparer);

        curPage_1 = 1;
        curPage_2 = 1;
        curPage_3 = 1;
        curPage_4 = 1;
        curPage_5 = 1;
    }

    /// <summary>
    /// Draws each star row from its list and current page. Rows with no heroes are hidden. Each
    /// shown row first hides all eight slots, then fills only those used on the page, marking
    /// selected heroes. isResetPos decides whether the table layout and scroll are reset
    /// afterwards.
    /// </summary>
    void DisplayHeros(bool isResetPos = true)
    {
        List<UserHero> currentHeroList = new List<UserHero>();

        Transform[] tempHeroTransforms = null;
        int currentPage = 1;
        UILabel lebelTio = null;
        UILabel labelTwo = null;
        for (int i = 0; i < otherParent.childCount; i++)
        {
            Transform go = otherParent.GetChild(i);
            if (go.name == "star_level_1")
            {
                currentHeroList = starOneHeroList;
                tempHeroTransforms = heroTransforms_1;
                currentPage = curPage_1;
                lebelTio = labels[0];
                labelTwo = labels[1];
            }
            else if (go.name == "star_level_2")
            {
                currentHeroList = starTwoHeroList;
                tempHeroTransforms = heroTransforms_2;
                currentPage = curPage_2;
                lebelTio = labels[2];
                labelTwo = labels[3];
            }
            else if (go.name == "star_level_3")
            {
                currentHeroList = starThreeHeroList;
                tempHeroTransforms = heroTransforms_3;
                currentPage = curPage_3;
                lebelTio = labels[4];
                labelTwo = labels[5];
            }
            else if (go.name == "star_level_4")
            {
                currentHeroList = starFourHeroList;
                tempHeroTransforms = heroTransforms_4;
                currentPage = curPage_4;
                lebelTio = labels[6];
                labelTwo = labels[7];
            }
            else if (go.name == "star_level_5")
            {
                currentHeroList = starFiveHeroList;
                tempHeroTransforms = heroTransforms_5;
                currentPage = curPage_5;
                lebelTio = labels[8];
                labelTwo = labels[9];
            }
            if (currentHeroList.Count == 0)
            {
                go.gameObject.SetActive(false);
            }
            else
            {
                go.gameObject.SetActive(true);
                foreach (Transform item in tempHeroTransforms)
                {
                    item.gameObject.SetActive(false);
                }

                int min = (currentPage - 1) * 8;
                // The lower bound of 1 always fills at least one slot for a non-empty row. For 12
                // heroes on page 2: min 8, max 8 + Clamp(4, 1, 8) = 12.
                int max = min + Mathf.Clamp(currentHeroList.Count - min, 1, 8);

                for (int minIndex = min; minIndex < max; minIndex++)
                {
                    Transform tempT = tempHeroTransforms[minIndex - min];
                    bool isSelected = false;
                    UserHero uhItem = currentHeroList[minIndex];

                    //check user have select
                    isSelected = CheckHeroIsSelect(uhItem);


                    //create item
                    UpdateHeroItems(tempT, uhItem, isSelected);
                }
                // The page label is shown only when there is more than one page. page_max is
                // ceil(count / 8), e.g. 19 heroes give 3 pages.
                if (currentHeroList.Count > 8)
                {
                    lebelTio.transform.parent.gameObject.SetActive(true);
                    int page_max = Mathf.Clamp(Mathf.CeilToInt(currentHeroList.Count / 8f), 1, 999);
                    lebelTio.text = currentPage + "/" + page_max;
                    if (go.name == "star_level_1")
                    {
                        maxPage_1 = page_max;
                    }
                    else if (go.name == "star_level_2")
                    {
                        maxPage_2 = page_max;
                    }
                    else if (go.name == "star_level_3")
                    {
                        maxPage_3 = page_max;
                    }
                    else if (go.name == "star_level_4")
                    {
                        maxPage_4 = page_max;
                    }
                    else if (go.name == "star_level_5")
                    {
                        maxPage_5 = page_max;
                    }
                    labelTwo.text = string.Format(Helper.GetLocalizationValue("own_card"), currentHeroList.Count);
                }
                else
                {
                    lebelTio.transform.parent.gameObject.SetActive(false);
                }
                if (isResetPos)
                {
                    // Delayed by 0.02 seconds so that rows just shown or hidden are counted when
                    // the table repositions.
                    Invoke("ResetPanel", 0.02f);
                }
            }
        }
    }

    void ResetPanel()
    {
        // The scroll view is reset only when it is active in the hierarchy.
        otherParent.GetComponent<UITable>().Reposition();
        if (otherParent.parent.gameObject.activeInHierarchy)
            otherParent.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Matches by reference, the same identity used by selectedHeroList.Contains and Remove.
    /// </summary>
    bool CheckHeroIsSelect(UserHero h)
    {
        bool isRes = false;
        foreach (UserHero item in selectedHeroList)
        {
            if (h == item)
            {
                isRes = true;
                break;
            }
        }
        return isRes;
    }

    /// <summary>
    /// Recomputes the selection totals from scratch. Exp comes from Helper.GetIntensifyExp; silver
    /// comes from the fodder hero's own "grade_level" entry in starLevelList. Every cap check above
    /// reads the values it stores.
    /// </summary>
    void UpdateIntensifyInfo()
    {
        int count = selectedHeroList.Count;
        int exp = 0;
        int needSilver = 0;
        StarLevel tempStarInfo = null;
        foreach (UserHero item in selectedHeroList)
        {
            int temp_exp = 0;
            temp_exp = Helper.GetIntensifyExp(item);
            exp += temp_exp;
            tempStarInfo = (StarLevel)GlobalData.starLevelList[item.hero.grade.ToString() + "_" + item.level];
            int temp_silver = 0;
            temp_silver = tempStarInfo.intensify_cost_silver;
            needSilver += temp_silver;
        }
        selectedHerosExps = exp;
        selectedHerosSilverCount = needSilver;
        // Re-derived here, so removing heroes until the total is back under the cap allows one
        // overshoot pick again.
        isMaxLevel = selectedHerosExps > beIntensifyHeroMaxExp;

        // Label 12 gets the localized "intensify_page_1" text filled with the count and total exp;
        // label 13 gets the silver cost.
        labels[12].text = string.Format(Helper.GetLocalizationValue("intensify_page_1"), count, exp);
        labels[13].text = needSilver.ToString();

    }
}
