/*
 * Drives two pages: a faction battle list and a hero picker for totem FuLing. Faction_fight_h
 * requests the battle list on Initialize. Its shared callback CallGetfactionInfo rebuilds the
 * player's own faction data, up to five rival entries and the labels. Clicking a rival fills and
 * shows TipBox, and confirming sends the stored targetfaction_id; on success the page is swapped
 * for Faction_fight_g. HeroBagFuLingPageUI extends AddReplaceHero to list five- and four-grade
 * heroes not already chosen, shows the gain or change for the current pick, and hands the updated
 * list back to FactionTotemPageUI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class Faction_fight_h : BaseUI {
    /// <summary>
    /// Static, so it is shared by every instance; Initialize fills it once from the entry keyed
    /// "1", and the list callback reads its free battle count.
    /// </summary>
    public static FactionConfig mFactionConfig;	
    private UserFaction mMyData;
    /// <summary>
    /// Filled by CallGetfactionInfo; battle_time, refresh_time and price are rewritten by
    /// UpdateTime on every RefreshUI.
    /// </summary>
    public UILabel num,free_num,atk,silver,rival_obj,battle_time,refresh_time,price;
    public Transform uigrid,mfight;
    /// <summary>
    /// Timestamps from the player's own faction data, replaced on each list response; UpdateTime
    /// counts down from them.
    /// </summary>
    public int battletime, refreshtime;
    public float passtime;
    public GameObject TipBox;
    public UILabel myFactionName,my_num,enemyFactionName,enemy_num,free_num_2;

    /// <summary>
    /// Rivals from the latest response; the list is rebuilt on every response, and only the first
    /// five get a grid slot.
    /// </summary>
    public List<UserFaction> ItemList = new List<UserFaction>();

    /// <summary>
    /// Set by UpdateTipBox and sent by OnClickBattle, so a battle always targets the rival whose
    /// tip box was opened last.
    /// </summary>
    public int targetfaction_id;

    /// <summary>
    /// The config is cached before the request is sent, because the response callback reads
    /// mFactionConfig.free_faction_battle_count.
    /// </summary>
    public override void Initialize() {
        if (mFactionConfig == null) {
            mFactionConfig = (FactionConfig)GlobalData.factionConfigList["1"];
        }
        Debug.Log(GlobalData.factionConfigList.Count);

        // The initial load and OnRefresh use the same callback, so both responses are handled the
        // same way.
        NetworkManager.Instance.SendRequest(null, Comands.getfactionbattlelist, true, CallGetfactionInfo);
    }

    public void OnClickBack(GameObject sender) {
        Debug.Log(sender.name);

        // The current page is closed first and then the previous page is reopened, which returns
        // to the page that opened this one.
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        BaseUI.OpenPreviousPage();
    }

    public void OnRefresh() {
        NetworkManager.Instance.SendRequest(null, Comands.refreshfactionbattlelist, true, CallGetfactionInfo);
    }

    /// <summary>
    /// btn.Data holds the UserFaction that UpdateListItem stored on this grid button.
    /// </summary>
    public void OnClickTab(GameObject obj) {
        UIButton btn = obj.GetComponent<UIButton>();
        UpdateTipBox((UserFaction)btn.Data);
    }

    /// <summary>
    /// Acts on UIButton.current, the button raising the current event, so it only works from within
    /// a button callback; it toggles that button's "portrait" child.
    /// </summary>
    public void OnState(bool isbool) {
        
        UIButton.current.transform.Find("portrait").gameObject.SetActive(isbool);
	}


    /// <summary>
    /// sync_error 0 rebuilds all data and labels, 2 shows a toast, and any other code is ignored
    /// without feedback.
    /// </summary>
    private void CallGetfactionInfo(ISFSObject dt) {
        int sync_error = dt.GetInt("sync_error");


        if (sync_error == 0) {
            isRefresh = true;

            #region refreash UserInfo
            if (dt.ContainsKey("userinfo")) {
                // The new UserInfo replaces the old one, but the locally held wheat_count and
                // shiqi_count are copied back over the response's values.
                int a = GlobalData.userInfo.wheat_count, b = GlobalData.userInfo.shiqi_count;

                ISFSObject o_userInfo = dt.GetSFSObject("userinfo");
                GlobalData.userInfo = new UserInfo(o_userInfo);
                GlobalData.userInfo.wheat_count = a;
                GlobalData.userInfo.shiqi_count = b;
            }
            #endregion

            ISFSObject o_mFaction = dt.GetSFSObject("mFaction");
            // Two separately constructed objects from the same data, so later changes to the
            // global copy do not alter mMyData.
            mMyData = new UserFaction(o_mFaction);
            GlobalData.myUserFaction = new UserFaction(o_mFaction);



            ISFSArray o_factionarray = dt.GetSFSArray("factionarray");

            //初始化数据
            ItemList = new List<UserFaction>();
            for (int i = 0; i < o_factionarray.Size(); i++) {
                ISFSObject o = o_factionarray.GetSFSObject(i);
                UserFaction Item = new UserFaction(o);
                ItemList.Add(Item);
            }

            battletime = mMyData.target_faction_attack_time;
            refreshtime = mMyData.target_faction_refresh_time;

            mfight.gameObject.SetActive(false);
            passtime = Time.time;



            num.text = mMyData.faction_member_num + "/" + mMyData.faction_max_num;
            // Free attacks left are clamped at zero, e.g. a free count of 3 with 5 attacks used
            // gives -2 and shows "0"; UpdateTipBox relies on that exact "0" text.
            if (mFactionConfig.free_faction_battle_count - mMyData.target_faction_attack_times > 0) {
                free_num.text = (mFactionConfig.free_faction_battle_count - mMyData.target_faction_attack_times) + "";
            } else {
                free_num.text = 0 + "";
            }
            // The win rate is a fraction scaled to percent, and "G7" keeps at most seven
            // significant digits, e.g. 0.5 shows "50%".
            atk.text = (mMyData.faction_battle_win_rate * 100.0f).ToString("G7") + "%";
            silver.text = mMyData.faction_store_silver + "";
            rival_obj.text = mMyData.target_faction_name + "";

            // These run last so that they read the freshly set list, battletime and refreshtime.
            UpdateListItem();
            UpdateTime();



        } else if (sync_error == 2) {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }


    }

    protected override void RefreshUI() {
        UpdateTime();
    }

    #region UpdateTime
    /// <summary>
    /// Each countdown is only updated while its label is active in the hierarchy. Remaining time is
    /// the stored time plus a fixed offset minus the current time, clamped at zero; e.g. battletime
    /// 1000 and now 10000 give 1000+18000-10000 = 9000.
    /// </summary>
    public void UpdateTime() {
        int currenttime = Helper.GetCurrentTime();
        int remaining;
        if (battle_time.gameObject.activeInHierarchy) {
            remaining = (battletime + 18000) - currenttime;
            if (remaining > 0) {
                battle_time.text = Helper.TimeToString(remaining);
            } else {

                battle_time.text = Helper.TimeToString(0);
            }

        }

        if (refresh_time.gameObject.activeInHierarchy) {

            remaining = (this.refreshtime + 1800) - currenttime;
            if (remaining > 0) {
                refresh_time.text = Helper.TimeToString(remaining);
                // The price is GlobalData.factionConfig's refresh cost times the remaining time,
                // rounded up, so it drops as the countdown runs and becomes 0 when the countdown
                // ends.
                price.text = Mathf.CeilToInt((GlobalData.factionConfig.refresh_faction_list_cost_gold * (this.refreshtime + 1800 - currenttime))).ToString();
            } else {
                refresh_time.text = Helper.TimeToString(0);
                price.text = 0 + "";
            }


        }
    }
    #endregion

    #region Battle
    /// <summary>
    /// Shared by both TipBox buttons: the one named "CancelButton" only hides the box, and any
    /// other sender starts the battle request.
    /// </summary>
    public void OnClickBattle(GameObject obj) {
        if (obj.name == "CancelButton") {
            TipBox.gameObject.SetActive(false);
        }
        else {
            SFSObject dt = SFSObject.NewInstance();
            dt.PutInt("targetfaction_id", targetfaction_id);
            NetworkManager.Instance.SendRequest(dt, Comands.targetfaction, true, CallGetfactionStart);
        }

    }

    /// <summary>
    /// On success the tip box is hidden and this page is closed; Faction_fight_g is opened and
    /// given the whole response. Error codes map to toasts, with 3 and 7 sharing one message;
    /// unknown codes show nothing.
    /// </summary>
    private void CallGetfactionStart(ISFSObject dt) {
        int sync_error = dt.GetInt("sync_error");

       
        if (sync_error == 0) {
           
            TipBox.gameObject.SetActive(false);

            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            Faction_fight_g exchangereward = (Faction_fight_g)BaseUI.OpenPage(Tags.faction_fight_g, true);
            exchangereward.Initialize(dt);

       
            #region init wheat and shiqi count
            // Same wheat and shiqi preservation as in the list callback: the local counts survive
            // the UserInfo rebuild.
            int a = GlobalData.userInfo.wheat_count, b = GlobalData.userInfo.shiqi_count;

            ISFSObject o_userInfo = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(o_userInfo);
            GlobalData.userInfo.wheat_count = a;
            GlobalData.userInfo.shiqi_count = b;
            #endregion
        }
        else if (sync_error == 2) {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_16"));
        }
        else if (sync_error == 3) {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_17"));
        }
        else if (sync_error == 4) {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
        else if (sync_error == 5) {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
        }
        else if (sync_error == 6) {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_18")); 
        }
        else if (sync_error == 7) {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_17")); 
        }
    }
    #endregion

    /// <summary>
    /// Compares the player's faction with the chosen rival. The free count is copied from free_num,
    /// so a list response must have arrived first. With "0" free attacks, content/label is shown
    /// instead of content/common_time.
    /// </summary>
    public void UpdateTipBox(UserFaction data) {
        myFactionName.text = mMyData.faction_name;
        my_num.text = (mMyData.faction_battle_win_rate * 100.0f).ToString("G7") + "%";
        
        enemyFactionName.text= data.faction_name;
        enemy_num.text = (data.faction_battle_win_rate * 100.0f).ToString("G7") + "%";

        free_num_2.text = free_num.text;
        if (free_num_2.text == "0") {
            TipBox.transform.Find("content/common_time").gameObject.SetActive(false);
            TipBox.transform.Find("content/label").gameObject.SetActive(true);
        }
        else {
            TipBox.transform.Find("content/common_time").gameObject.SetActive(true);
            TipBox.transform.Find("content/label").gameObject.SetActive(false);
        }

        // Remembered here so that OnClickBattle sends this rival's id.
        this.targetfaction_id = data.id;
        TipBox.gameObject.SetActive(true);
    }

    //刷新军团信息
    private void UpdateListItem() {
        // The grid has five fixed children named "1" to "5". Slot i shows ItemList[i] when it
        // exists and is hidden otherwise, so with 3 rivals the slots "4" and "5" are hidden.
        for (int i = 0; i < 5; i++) {
            UIButton btn = uigrid.transform.Find(((i + 1)+"")).gameObject.GetComponent<UIButton>();
            Transform content = btn.transform.Find("content");
            if (i < ItemList.Count) {

                // Stores the faction on the button so that OnClickTab can open the tip box for it.
                btn.Data = ItemList[i];

                UILabel name = content.Find("name").GetComponent<UILabel>();
                name.text = ItemList[i].faction_name;

                UILabel lv = content.Find("lv").GetComponent<UILabel>();
                lv.text = ItemList[i].faction_level + "";

                UILabel numb = content.Find("numb").GetComponent<UILabel>();
                numb.text = ItemList[i].faction_member_num + "";

                UILabel defense = content.Find("defense").GetComponent<UILabel>();
                defense.text = (ItemList[i].faction_battle_win_rate * 100.0f).ToString("G7") + "%";

                UILabel sliver = content.Find("sliver").GetComponent<UILabel>();
                sliver.text = ItemList[i].faction_store_silver + "";

                // The slot is re-shown here, because an earlier response with fewer rivals may
                // have hidden it.
                btn.gameObject.SetActive(true);
            }
            else {

                btn.gameObject.SetActive(false);
            }
        }
     
    }
 


}

/// <summary>
/// Hero picker that adds a hero to a totem's FuLing list (cur_type 1) or swaps one out for
/// beExchangeHero (cur_type 2). The list it is given is edited in place and then passed back to
/// FactionTotemPageUI.
/// </summary>
public class HeroBagFuLingPageUI : AddReplaceHero {

    /// <summary>
    /// 当前的战盟数据
    /// </summary>
    private UserFaction cur_uf;

    //当前选择的英雄列表
    private List<UserHero> beFuLingHeroList;

    /// <summary>
    /// base.Initialize runs first with the hero and type; then the faction and caller's list are
    /// kept and the gain labels are reset for the current selection.
    /// </summary>
    public void Initialize(UserHero uh,int type, UserFaction uf,List<UserHero> heroList) {
        
        base.Initialize(uh, type);

        

        this.cur_uf = uf;
        this.beFuLingHeroList = heroList;
        UpdateLingXiAndContribution();
    }

    /// <summary>
    /// 重置英雄力气和贡献度
    /// </summary>
    void UpdateLingXiAndContribution() {
        // With nothing selected, both values read "0" and their sprites are hidden.
        if (lastSelectedHero == null) {
            labels[4].text = "0";
            labels[5].text = "0";
            
            sprites[0].gameObject.SetActive(false);
            sprites[1].gameObject.SetActive(false);

        }
        else {
            // StarLevel is looked up by grade and level, e.g. grade 5 at level 3 uses key "5_3".
            StarLevel sl = (StarLevel)GlobalData.starLevelList[lastSelectedHero.hero.grade + "_" + lastSelectedHero.level];

            int min_exp=sl.intensify_totem_min;
            int max_exp=sl.intensify_totem_max;
            int cost = sl.get_faction_contribution;
            

            sprites[0].gameObject.SetActive(true);
            sprites[1].gameObject.SetActive(true);

            if (cur_type == 1) {

                // When adding, the raw range and contribution of the picked hero are shown as
                // gains.
                labels[4].text = "+"+min_exp + "~+" + max_exp;
                labels[5].text = "+" + cost;

                sprites[0].spriteName = "inherit_4";
                sprites[1].spriteName = "inherit_4";
            }
            else if(cur_type == 2) {

                StarLevel sl1 = (StarLevel)GlobalData.starLevelList[beExchangeHero.hero.grade + "_" + beExchangeHero.level]; ;

                int min_exp_beReplace = sl1.intensify_totem_min;
                int max_exp_beReplace = sl1.intensify_totem_max;
                int cost_beReplace = sl1.get_faction_contribution;
                
                // When replacing, the picked hero's values minus beExchangeHero's are shown, e.g.
                // a pick at 10~20 over one at 12~18 gives -2 and +2. Because both are not
                // positive, this shows "-2~+2" with inherit_8.
                int change_min_exp = min_exp - min_exp_beReplace;
                int change_max_exp = max_exp - max_exp_beReplace;
                int change_cost=cost-cost_beReplace;

                if (change_min_exp > 0 && change_max_exp > 0) {
                    labels[4].text = "+" + change_min_exp + "~+" + change_max_exp;
                    sprites[0].spriteName = "inherit_4";
                }
                else {
                    string a = change_min_exp >= 0 ? "+" : "";
                    string b = change_max_exp >= 0 ? "+" : "";
                    labels[4].text = a+change_min_exp + "~" + b+change_max_exp;
                    sprites[0].spriteName = "inherit_8";
                }

                // A contribution change of exactly 0 takes the else branch, showing "0" with
                // inherit_8.
                if (change_cost > 0) {
                    labels[5].text = "+" + change_cost;
                    sprites[1].spriteName = "inherit_4";
                }
                else {
                    labels[5].text = "" + change_cost;
                    sprites[1].spriteName = "inherit_8";
                }
            }
        }
    }



    protected override void OnPreviousPageAction(GameObject sender) {
        base.OnPreviousPageAction(sender);
        // The button's grandparent name tells which section was paged: star_level_1 is the
        // five-grade list and star_level_2 the four-grade list.
        string star_level = sender.transform.parent.parent.name;

        bool isDisPlayChange = false;

        if (star_level == "star_level_1") {
            // The page only moves when it is not already the first one. The selection is then
            // cleared, since the selected hero may not be on the new page.
            if (curPage_1 > 1) {
                curPage_1 = Mathf.Clamp(curPage_1 - 1, 1, maxPage_1);
                isDisPlayChange = true;
            }
        }
        else if (star_level == "star_level_2") {
            if (curPage_2 > 1) {
                curPage_2 = Mathf.Clamp(curPage_2 - 1, 1, maxPage_2);
                isDisPlayChange = true;
            }
        }

        if (isDisPlayChange) {
            lastSelectedHero = null;
            lastSelectedItem = null;

            UpdateLingXiAndContribution();

            DisplayHeros();
        }
    }

    protected override void OnNextPageAction(GameObject sender) {
        base.OnNextPageAction(sender);
        string star_level = sender.transform.parent.parent.name;

        bool isDisPlayChange = false;

        if (star_level == "star_level_1") {
            // The page only moves when it is below the maxPage stored by SetMaxPage; the rest
            // mirrors OnPreviousPageAction.
            if (curPage_1 < maxPage_1) {
                curPage_1 = Mathf.Clamp(curPage_1 + 1, 1, maxPage_1);
                isDisPlayChange = true;
            }
        }
        else if (star_level == "star_level_2") {
            if (curPage_2 < maxPage_2) {
                curPage_2 = Mathf.Clamp(curPage_2 + 1, 1, maxPage_2);
                isDisPlayChange = true;
            }
        }

        if (isDisPlayChange) {
            lastSelectedHero = null;
            lastSelectedItem = null;

            UpdateLingXiAndContribution();
            
            DisplayHeros();
        }
    }

    protected override void OnAddOrReplaceAction(GameObject sender) {

        base.OnAddOrReplaceAction(sender);

        // Adding appends the pick; replacing removes beExchangeHero first, so the list size stays
        // the same. It then returns to the totem page. Without a selection it only shows a toast.
        if (lastSelectedHero != null) {
            if (cur_type == 1) {
                beFuLingHeroList.Add(lastSelectedHero);
            }
            else if (cur_type == 2) {
                beFuLingHeroList.Remove(beExchangeHero);
                beFuLingHeroList.Add(lastSelectedHero);
            }

            OnReturnAction(null);

            
        }
       
        else {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
        }
        


    }

   
    /// <summary>
    /// This page is closed before the previous page is reopened. The cast expects that page to be a
    /// FactionTotemPageUI, which receives the edited list.
    /// </summary>
    protected override void OnReturnAction(GameObject sender) {
        
        BaseUI.CloseCurrentPage(true,true);
        FactionTotemPageUI page = (FactionTotemPageUI)BaseUI.OpenPreviousPage();
        page.Initialize(cur_uf, beFuLingHeroList, false);
    }

    protected override void OnSelectAction(GameObject sender) {
        base.OnSelectAction(sender);
    }

    protected override void SetAfterSelected() {
        // Gain labels are recomputed after each new selection.
        base.SetAfterSelected();

        UpdateLingXiAndContribution();
    }

    protected override void GetHeroData() {
        base.GetHeroData();



        // All eligible heroes are split into five- and four-grade lists and sorted. Heroes already
        // in beFuLingHeroList are then dropped, so one hero cannot be chosen twice.
        List<UserHero> allCanUserHero= Helper.GetUserHeroListByType(0, -1);

        UserHeroBagComparer comparer = new UserHeroBagComparer();
        this.starFiveHeroList = Helper.GetUserHeroListByGrade(5, allCanUserHero);
        this.starFiveHeroList.Sort(comparer);
        this.starFourHeroList = Helper.GetUserHeroListByGrade(4, allCanUserHero);
        this.starFourHeroList.Sort(comparer);


        if (beFuLingHeroList != null && beFuLingHeroList.Count > 0) {
            foreach (UserHero hero in beFuLingHeroList) {

                if (starFiveHeroList.Contains(hero)) {
                    starFiveHeroList.Remove(hero);
                }
                if (starFourHeroList.Contains(hero)) {
                    starFourHeroList.Remove(hero);
                }
            }
        }
      
        // Both sections restart at page 1 whenever the hero data is rebuilt.
        curPage_1 = 1;
        curPage_2 = 1;

        // When neither list has a hero left, a tip box offers the hire page through OpenHirePage.
        if (starFiveHeroList.Count == 0 && starFourHeroList.Count == 0) {
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutUtfString("sure_btn_lbl_key", "go_to_hire");

            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_48", dt, OpenHirePage, null, 1, null);            
        }
    }
 
    private void OpenHirePage(ISFSObject dt) {
        // The hire page is only opened if it is not already the last page, which avoids stacking a
        // second copy.
        if (BaseUI.GetLastPageTag() != Tags.hirePage) {
            HirePage hprUI = (HirePage)BaseUI.OpenFunctionPage(Tags.hirePage);
            hprUI.Initialize();
        }
    }

    protected override void DisplayHeros(bool isReset = false) {
        base.DisplayHeros(isReset);
    }

    /// <summary>
    /// Binds each section to its list, transforms and labels: star_level_1 uses labels 0 and 1,
    /// star_level_2 uses labels 2 and 3. curPage gets a copy, so page moves go through curPage_1
    /// and curPage_2.
    /// </summary>
    protected override void SetUserfulData(Transform trans, ref List<UserHero> curHeroList, ref Transform[] heroTransforms, Transform[] heroTransforms_1, Transform[] heroTransforms_2, Transform[] heroTransforms_3, Transform[] heroTransforms_4, Transform[] heroTransforms_5, ref int curPage, ref UILabel pageLable, ref UILabel numLabel) {
        base.SetUserfulData(trans, ref curHeroList, ref heroTransforms, heroTransforms_1, heroTransforms_2, heroTransforms_3, heroTransforms_4, heroTransforms_5, ref curPage, ref pageLable, ref numLabel);

        if (trans.name == "star_level_1") {
            curHeroList = starFiveHeroList;
            heroTransforms = heroTransforms_1;
            curPage = curPage_1;
            pageLable = labels[0];
            numLabel = labels[1];
        }
        else if (trans.name == "star_level_2") {
            curHeroList = starFourHeroList;
            heroTransforms = heroTransforms_2;
            curPage = curPage_2;
            pageLable = labels[2];
            numLabel = labels[3];
        }
    }

    /// <summary>
    /// Keeps each section's max page so that OnNextPageAction can stop at the last page.
    /// </summary>
    protected override void SetMaxPage(Transform trans, ref int maxPage) {
        base.SetMaxPage(trans, ref maxPage);

        if (trans.name == "star_level_1") {
            maxPage_1 = maxPage;
        }
        else if (trans.name == "star_level_2") {
            maxPage_2 = maxPage;
        }

    }

}
