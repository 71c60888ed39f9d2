/*
 * Drives the mission screen, which has a daily tab, a main tab and a liveness gift panel, using
 * server data kept in GlobalData. Choosing a tab sends a missionList request, and
 * HandleMissionList merges the reply into GlobalData.userMissionList before rebuilding only the
 * visible tab's grid. Each mission row shows progress, up to four item rewards, currency rewards
 * through SetMoneyAward, and a claim button that sends getMissionAward. The reply updates the bag
 * and currency totals, queues staggered toasts, and re-selects the current tab, which fetches the
 * list again. The gift panel works the same way: buttons 8–10 pick gift ids 1–3, and claiming one
 * sends getGiftAward.
 */
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionPage : BaseUI
{
    /// <summary>
    /// curTab holds one of these values. HandleMissionList maps DailyMission to mission type 1 and
    /// MainMission to type 0. curTab starts as None until OnSelectTabAction runs, and while it is
    /// None a mission-list reply redraws nothing.
    /// </summary>
    public enum MissionTab : byte
    {
        None,
        DailyMission,
        MainMission,
    }

    /// <summary>
    /// OnSelectLivenessGiftBagAction sets GiftOne, GiftTwo or GiftThree for buttons 8, 9 and 10.
    /// Those buttons match gift ids 1, 2 and 3.
    /// </summary>
    public enum LivenessGiftTab : byte
    {
        None,
        GiftOne,
        GiftTwo,
        GiftThree,
        GiftFour
    }


    /// <summary>
    /// When the pool holds no row for a mission, Helper.GetNewItem receives this prefab along with
    /// the matching pooled list. The daily prefab is used the same way.
    /// </summary>
    public GameObject mainMissionItemPrefab;
    public GameObject dailyMissionItemPrefab;

    public GameObject mainMissionPage;

    public GameObject dailyMissionPage;

    public GameObject liBaoPage;

    /// <summary>
    /// Main-mission rows pass this as the fourth argument to Helper.GetNewItem. Daily rows instead
    /// pass a temporary clone of their grid transform, which is destroyed straight after the call.
    /// </summary>
    public Transform normalTarget;



    /// <summary>
    /// OnSelectTabAction is the only place that writes this. HandleMissionList and
    /// HandleGetMissionAward read it so they redraw, or fetch again for, the tab the player is
    /// looking at.
    /// </summary>
    private MissionTab curTab;

    /// <summary>
    /// Pooled main-mission rows. OnEnable seeds this list once from the grid's existing children.
    /// After that, Helper.GetNewItem works on it.
    /// </summary>
    private List<Transform> mainMissionItemList = new List<Transform>();
    /// <summary>
    /// Pooled daily-mission rows. Nothing seeds this list in OnEnable, so it starts empty and is
    /// filled only through Helper.GetNewItem.
    /// </summary>
    private List<Transform> dailyMissionItemList = new List<Transform>();
    /// <summary>
    /// Seconds between reward toasts in HandleGetMissionAward. Each toast is delayed by one more
    /// step than the last. For example, two items and a gold gain give delays of 0, 1 and 2
    /// seconds.
    /// </summary>
    private float hintWaitTime = 1f;

    private LivenessGiftTab curLivenessGiftTab = LivenessGiftTab.GiftOne;

    /// <summary>
    /// Button index map: 0 and 1 are the daily and main tabs, 2 returns to the main page, 3–5 open
    /// the gift panel, 6 claims the shown gift, 7 closes the panel, and 8–10 select gifts 1–3.
    /// Handlers are added with +=.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnSelectTabAction;
        UIEventListener.Get(buttons[1]).onClick += OnSelectTabAction;
        UIEventListener.Get(buttons[2]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[3]).onClick += OnGiftBagAction;
        UIEventListener.Get(buttons[4]).onClick += OnGiftBagAction;
        UIEventListener.Get(buttons[5]).onClick += OnGiftBagAction;
        UIEventListener.Get(buttons[6]).onClick += OnGetGiftBagAwardAction;
        UIEventListener.Get(buttons[7]).onClick += OnCloseLiBaoPageAction;
        UIEventListener.Get(buttons[8]).onClick += OnSelectLivenessGiftBagAction;
        UIEventListener.Get(buttons[9]).onClick += OnSelectLivenessGiftBagAction;
        UIEventListener.Get(buttons[10]).onClick += OnSelectLivenessGiftBagAction;


        // The Count check seeds the pool only on the first enable, so later enables don't add the
        // same grid children again. Every seeded row starts hidden and only appears once a page
        // update reuses and fills it.
        if (mainMissionItemList.Count == 0)
        {
            Transform items = mainMissionPage.transform.Find("boxs/adjust1scrollview/uigrid");

            foreach (Transform child in items)
            {
                child.gameObject.SetActive(false);
                mainMissionItemList.Add(child);

            }

        }


    }



    protected override void OnDisable()
    {
        base.OnDisable();
        // This drops any pending HintText coroutines, so reward toasts queued by
        // HandleGetMissionAward don't appear after the page is hidden.
        StopAllCoroutines();
    }

    /// <summary>
    /// Opens on the main tab. Passing buttons[1] through OnSelectTabAction also sends the first
    /// missionList request. The gift panel starts hidden.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        OnSelectTabAction(buttons[1]);
        liBaoPage.SetActive(false);
    }

    /// <summary>
    /// Each tab button has a "Big" and a "Small" child. The selected tab shows Big and the other
    /// shows Small, while the matching page is enabled. The request at the end runs for any sender,
    /// even one that matches neither tab, so the award handlers call this method just to fetch and
    /// redraw.
    /// </summary>
    private void OnSelectTabAction(GameObject sender)
    {
        GameObject btnTab1_Big = buttons[0].transform.Find("Big").gameObject;
        GameObject btnTab1_Small = buttons[0].transform.Find("Small").gameObject;
        GameObject btnTab2_Big = buttons[1].transform.Find("Big").gameObject;
        GameObject btnTab2_Small = buttons[1].transform.Find("Small").gameObject;
        if (sender == buttons[0])
        {
            curTab = MissionTab.DailyMission;
            btnTab1_Big.SetActive(true);
            btnTab1_Small.SetActive(false);
            btnTab2_Big.SetActive(false);
            btnTab2_Small.SetActive(true);
            mainMissionPage.SetActive(false);
            dailyMissionPage.SetActive(true);

        }
        else if (sender == buttons[1])
        {
            curTab = MissionTab.MainMission;
            btnTab1_Big.SetActive(false);
            btnTab1_Small.SetActive(true);
            btnTab2_Big.SetActive(true);
            btnTab2_Small.SetActive(false);
            mainMissionPage.SetActive(true);
            dailyMissionPage.SetActive(false);
        }

        // Always sends istimelimit as false. The reply goes to HandleMissionList, which draws
        // whichever tab curTab names when the reply arrives.
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutBool("istimelimit", false);
        NetworkManager.Instance.SendRequest(dt, Comands.missionList, true, HandleMissionList);



    }

    private void OnReturnAction(GameObject sender)
    {
        // The page returned by OpenFunctionPage is cast straight to MainPageUI, so the page
        // registered under Tags.mainPage must be of that type or the cast throws.
        MainPageUI main = (MainPageUI)OpenFunctionPage(Tags.mainPage);
        main.Initialize(true);
    }

    private void OnGiftBagAction(GameObject sender)
    {
        // The panel is shown first and then refreshed, so it never displays data left over from an
        // earlier opening.
        liBaoPage.SetActive(true);
        UpdateLiveNessBagPage();
    }

    private void OnCloseLiBaoPageAction(GameObject sender)
    {
        liBaoPage.SetActive(false);
        // Closing the panel always switches to the daily tab, whichever tab was open before. That
        // switch also sends a new missionList request.
        OnSelectTabAction(buttons[0]);
    }

    /// <summary>
    /// Loop index i from 8 to 10 becomes gift id i−7, so 1 to 3, used as a string key into
    /// GlobalData.giftList. A type-0 gift whose condition the player's liveness has reached swaps
    /// the last character of its icon name for "3" if claimed or "2" if not. For example, an icon
    /// named "abc1" becomes "abc3" or "abc2". Any other gift keeps its base icon.
    /// </summary>
    private void UpdateLiveNessBagPage()
    {
        for (int i = 8; i <= 10; i++)
        {
            UISprite bg = buttons[i].transform.Find("Background").GetComponent<UISprite>();
            int index = i - 7;
            Gift bagItem = (Gift)GlobalData.giftList[index.ToString()];
            if (bagItem != null && bagItem.type == 0 && GlobalData.userInfo.liveness_count >= bagItem.condition)
            {
                // The loop breaks on the first claimed match (is_get == 1), so full can only be 0
                // or 1.
                int full = 0;
                foreach (UserGift ub in GlobalData.userGiftList)
                {
                    if (ub.gift_id == bagItem.id && ub.is_get == 1)
                    {
                        full++;
                        break;
                    }
                }
                // Substring(0, Length − 1) drops the icon name's last character, so the icon
                // string needs at least one character here.
                string h = bagItem.icon.Substring(0,bagItem.icon.Length-1);
                if (full > 0)
                {
                    bg.spriteName = h + 3;
                }
                else
                {
                    bg.spriteName = h + 2;
                }

            }
            else
            {
                bg.spriteName = bagItem.icon;

            }


        }
        // Ends by selecting buttons[8], so each refresh shows gift 1 in the panel. This includes
        // the refresh after claiming gift 2 or 3.
        OnSelectLivenessGiftBagAction(buttons[8]);
    }

    /// <summary>
    /// Renames the panel row to the gift id. OnGetGiftBagAwardAction reads the id back with
    /// int.Parse on its sender's parent name.
    /// </summary>
    private void UpdateLiBaoItem(Gift libao_item, Transform libaoTrans)
    {
        libaoTrans.name = libao_item.id.ToString();

        // A flag is set for each currency with a positive amount. Two SetMoneyAward calls then
        // take them in order, so at most two currencies appear. For example, gold, silver and
        // wheat give gold in award_1 and silver in award_2, and wheat is not shown.
        bool has_gold = false, has_silver = false, has_wheat = false, has_shiqi = false;

        if (libao_item.gold_num > 0)
        {
            has_gold = true;

        }
        if (libao_item.silver_num > 0)
        {
            has_silver = true;

        }
        if (libao_item.wheat_num > 0)
        {

            has_wheat = true;
        }
        if (libao_item.shiqi_num > 0)
        {
            has_shiqi = true;
        }

        Transform award_1 = libaoTrans.Find("award_1");

        Transform award_2 = libaoTrans.Find("award_2");

        SetMoneyAward(ref has_gold, ref has_silver, ref has_wheat, ref has_shiqi, award_1, libao_item);
        SetMoneyAward(ref has_gold, ref has_silver, ref has_wheat, ref has_shiqi, award_2, libao_item);

        Transform items = libaoTrans.Find("items");

        // Every item slot is hidden first, so a gift with fewer rewards than the last one shown
        // leaves no stale slots visible.
        foreach (Transform child in items)
        {
            child.gameObject.SetActive(false);
        }

        // The four numbered reward fields are packed into arrays, so position i fills the slot
        // named "equ_" + (i+1). An id of 0 or less leaves that slot hidden.
        int[] ids = new int[4];
        int[] nums = new int[4];
        ids[0] = libao_item.thing_1_id;
        ids[1] = libao_item.thing_2_id;
        ids[2] = libao_item.thing_3_id;
        ids[3] = libao_item.thing_4_id;
        nums[0] = libao_item.thing_1_num;
        nums[1] = libao_item.thing_2_num;
        nums[2] = libao_item.thing_3_num;
        nums[3] = libao_item.thing_4_num;

        for (int i = 0; i < ids.Length; i++)
        {

            if (ids[i] > 0)
            {
                Transform equTrans = items.Find("equ_" + (i + 1));
                equTrans.gameObject.SetActive(true);

                UISprite icon = equTrans.Find("icon").GetComponent<UISprite>();

                UILabel name = equTrans.Find("Label").GetComponent<UILabel>();

                UILabel num = equTrans.Find("numer").GetComponent<UILabel>();

                // The item table is keyed by the id's string form, so the lookup uses
                // ids[i].ToString() rather than the int.
                Item item = (Item)GlobalData.ItemList[ids[i].ToString()];

                icon.spriteName = item.icon;
                name.text = item.name;
                num.text = nums[i].ToString();

                // The background and count label show only for quantities above one. A single
                // reward shows just its icon and name.
                bool b = nums[i] > 1;


                equTrans.Find("background").gameObject.SetActive(b);
                num.gameObject.SetActive(b);







            }

        }


        // Both visuals are hidden and the collider is enabled first, then one state is picked. An
        // eligible gift (type 0, liveness at or above condition) that is already claimed gets a
        // disabled button labelled "mission_page_12". An eligible gift not yet claimed gets the
        // clickable normal visual. Any other gift gets a disabled button labelled
        // "mission_page_6". Disabling the BoxCollider is what stops clicks.
        Transform DoBtn = libaoTrans.Find("Button");
        BoxCollider box = DoBtn.GetComponent<BoxCollider>();
        Transform doBtn_normal = DoBtn.Find("normal");
        Transform doBtn_close = DoBtn.Find("disable");
        doBtn_normal.gameObject.SetActive(false);
        doBtn_close.gameObject.SetActive(false);
        box.enabled = true;
        UILabel btn_text;
        if (libao_item.type == 0 && GlobalData.userInfo.liveness_count >= libao_item.condition)
        {
            int full = 0;
            foreach (UserGift ub in GlobalData.userGiftList)
            {
                if (ub.gift_id == libao_item.id && ub.is_get == 1)
                {
                    full++;
                    break;
                }
            }
            if (full > 0)
            {
                box.enabled = false;
                doBtn_close.gameObject.SetActive(true);
                btn_text = doBtn_close.Find("Label").GetComponent<UILabel>();
                btn_text.text = Helper.GetLocalizationValue("mission_page_12");
            }
            else
            {
                doBtn_normal.gameObject.SetActive(true);
                btn_text = doBtn_normal.Find("Label").GetComponent<UILabel>();
                btn_text.text = Helper.GetLocalizationValue("mission_page_6");
            }
        }
        else
        {
            box.enabled = false;
            doBtn_close.gameObject.SetActive(true);
            btn_text = doBtn_close.Find("Label").GetComponent<UILabel>();
            btn_text.text = Helper.GetLocalizationValue("mission_page_6");
        }
    }

    private void OnGetGiftBagAwardAction(GameObject sender)
    {
        // The request is sent only when Helper.isfull() returns false. Otherwise the click does
        // nothing here.
        if (!Helper.isfull())
        {
            // The id comes from the row name written by UpdateLiBaoItem. int.Parse throws if that
            // name is not numeric.
            int bagItemId = int.Parse(sender.transform.parent.name);

            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("id", bagItemId);
            NetworkManager.Instance.SendRequest(dt, Comands.getGiftAward, true, HandleGetLivenessAward);
        }

    }

    /// <summary>
    /// sync_error values 2 to 7 each show a toast and return before any GlobalData is touched. Any
    /// other value is treated as success: the gift is marked claimed, rewards are merged, currency
    /// totals are overwritten, and the panel is redrawn.
    /// </summary>
    private void HandleGetLivenessAward(ISFSObject dt)
    {
        int syncError = dt.GetInt("sync_error");
        if (syncError == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_13"));
            return;
        }
        if (syncError == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_12"));
            return;
        }
        if (syncError == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));
            return;
        }
        if (syncError == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_41"));
            return;
        }
        if (syncError == 6)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
            return;
        }
        if (syncError == 7)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_44"));
            return;
        }


        int gift_id = dt.GetInt("gift_id");

        // Only the first UserGift with this gift_id gets is_get = 1. On the next redraw that flag
        // picks the "3" icon suffix and the disabled button state.
        foreach (UserGift ub in GlobalData.userGiftList)
        {
            if (ub.gift_id == gift_id)
            {
                ub.is_get = 1;
                break;
            }
        }

        // Items are merged by bag id. An existing entry is updated in place with CopyFrom and a
        // new one is appended, so the bag never gets a second entry for an id already present.
        ISFSArray itemArray = dt.GetSFSArray("items");

        for (int i = 0; i < itemArray.Size(); i++)
        {
            ISFSObject itemObj = itemArray.GetSFSObject(i);
            UserBag new_item = new UserBag(itemObj);
            UserBag old_item = null;

            foreach (UserBag ub in GlobalData.userBagList)
            {
                if (ub.id == new_item.id)
                {
                    old_item = ub;
                    ub.CopyFrom(new_item);
                    break;
                }
            }

            if (old_item == null)
            {
                GlobalData.userBagList.Add(new_item);
            }

        }

        // Heroes and equipment are appended without an id check. Unlike bag items, they are not
        // merged with existing entries.
        ISFSArray heroArray = dt.GetSFSArray("heros");

        for (int i = 0; i < heroArray.Size(); i++)
        {
            ISFSObject heroObj = heroArray.GetSFSObject(i);
            UserHero userHero = new UserHero(heroObj);
            GlobalData.UserHeroList.Add(userHero);



        }

        ISFSArray equArray = dt.GetSFSArray("equips");

        for (int i = 0; i < equArray.Size(); i++)
        {
            ISFSObject equObj = equArray.GetSFSObject(i);
            UserEquipment userEqu = new UserEquipment(equObj);
            GlobalData.userEquipmentList.Add(userEqu);




        }


        // nums holds new absolute totals in the order gold, silver, wheat, shiqi, and they
        // overwrite userInfo directly. This handler shows no gain toasts and does not touch
        // liveness_count.
        int[] monSun = dt.GetIntArray("nums");
        int gold_num = monSun[0];//"gold_num
        int silver_num = monSun[1];//"silver_num
        int wheat_num = monSun[2];//"wheat_num
        int shiqi_num = monSun[3];//"shiqi_num


        GlobalData.userInfo.gold_count = gold_num;
        GlobalData.userInfo.silver_count = silver_num;
        GlobalData.userInfo.wheat_count = wheat_num;
        GlobalData.userInfo.shiqi_count = shiqi_num;



        UpdateLiveNessBagPage();

    }

    /// <summary>
    /// Helper.UpdateList merges the "usermission" array into GlobalData.userMissionList before the
    /// filtered list is built. This lets Helper.GetUserMissionByType and GetUserMissionById see the
    /// new data.
    /// </summary>
    private void HandleMissionList(ISFSObject dt)
    {
        Helper.UpdateList(dt, "usermission", GlobalData.userMissionList);



        if (curTab == MissionTab.DailyMission)
        {
            List<UserMission> user_missionDAta = Helper.GetUserMissionByType(1);
            UpdateDailyMissionPage(user_missionDAta);
        }
        else if (curTab == MissionTab.MainMission)
        {
            List<UserMission> user_missionData = Helper.GetUserMissionByType(0);
            UpdateMainMissionPage(user_missionData);
        }


    }

    /// <summary>
    /// Builds a MissionFinish from the mission's type, its type_1 and its parm fields. A met goal
    /// sets isFinish to 1 with finishCount equal to totalCount equal to parm_1, so progress never
    /// exceeds the target. An unmet goal reports the current count against parm_1. Yes/no goals
    /// report 1/1 or 0/1. For example, with parm_1 = 30, level 25 gives 0 and 25/30, and level 32
    /// gives 1 and 30/30. Combinations not listed return the new MissionFinish unchanged.
    /// </summary>
    private MissionFinish CheckMissionIsFinish(Mission m, UserInfo userinfo)
    {
        MissionFinish isFinish = new MissionFinish();

        int typeOne = m.type;
        int typeTwo = m.type_1;
        if (typeOne == 0)
        {
            // type_1 0 compares the player's level with parm_1.
            if (typeTwo == 0)
            {
                if (userinfo.level >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = userinfo.level;
                    isFinish.totalCount = m.parm_1;
                }
            }
            else if (typeTwo == 1)
            {
                // type_1 1 counts entries whose level is at least parm_3: heroes when parm_2 is 0,
                // type-0 equipment when it is 1, and type-1 equipment when it is 2. It needs
                // parm_1 of them. Any other parm_2 leaves the count at 0.
                int nNum = 0;
                if (m.parm_2 == 0)
                {
                    foreach (UserHero uh in GlobalData.UserHeroList)
                    {
                        if (uh.level >= m.parm_3)
                        {
                            nNum++;
                        }
                    }
                }
                else if (m.parm_2 == 1)
                {
                    foreach (UserEquipment uHero in GlobalData.userEquipmentList)
                    {
                        if (uHero.equipment.type == 0 && uHero.level >= m.parm_3)
                        {
                            nNum++;
                        }
                    }
                }
                else if (m.parm_2 == 2)
                {
                    foreach (UserEquipment uData in GlobalData.userEquipmentList)
                    {
                        if (uData.equipment.type == 1 && uData.level >= m.parm_3)
                        {
                            nNum++;
                        }
                    }
                }

                if (nNum >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = nNum;
                    isFinish.totalCount = m.parm_1;
                }


            }
            else if (typeTwo == 2)
            {
                int n_heroSkillNum = 0;
                foreach (UserHero uh in GlobalData.UserHeroList)
                {
                    // Each hero's skill is found by wx_skill_id. A missing entry fails the null
                    // check and is not counted.
                    WxSkill wk = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id.ToString()];
                    if (wk != null && wk.level >= m.parm_2)
                    {
                        n_heroSkillNum++;
                    }
                }

                if (n_heroSkillNum >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = n_heroSkillNum;
                    isFinish.totalCount = m.parm_1;
                }
            }
            else if (typeTwo == 3)
            {
                // Counts cottages at level parm_2 or higher against the parm_1 target.
                int n_heroJz = 0;
                foreach (UserCottage uC in GlobalData.UserCottageList)
                {
                    if (uC.level >= m.parm_2)
                    {
                        n_heroJz++;
                    }
                }

                if (n_heroJz >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = n_heroJz;
                    isFinish.totalCount = m.parm_1;
                }


            }
            else if (typeTwo == 4)
            {
                // Looks for any PveTable row whose principal id is parm_1 + 1. If one exists, the
                // mission is done once max_pve_principal_id is greater than parm_1. For example,
                // with parm_1 = 3, max 4 finishes it and max 3 does not. If no such row exists,
                // the mission is done only when userPveList has a state-2 entry for principal
                // parm_1, section 5, item 5.
                bool nisBossPve = false;
                foreach (Pve pD in GlobalData.PveTable)
                {
                    if (pD.pve_principal_id == m.parm_1 + 1)
                    {
                        nisBossPve = true;
                        break;
                    }
                }

                if (nisBossPve)
                {
                    if (userinfo.max_pve_principal_id > m.parm_1)
                    {
                        isFinish.isFinish = 1;
                        isFinish.finishCount = 1;
                        isFinish.totalCount = 1;
                    }
                    else
                    {
                        isFinish.isFinish = 0;
                        isFinish.finishCount = 0;
                        isFinish.totalCount = 1;
                    }
                }
                else
                {
                    bool bisBossPve = false;
                    foreach (UserPve upv in GlobalData.userPveList)
                    {
                        if (upv.state == 2 && upv.pve_principal_id == m.parm_1 && upv.pve_section_id == 5 && upv.pve_item_id == 5)
                        {
                            bisBossPve = true;
                            break;
                        }
                    }

                    if (bisBossPve)
                    {
                        isFinish.isFinish = 1;
                        isFinish.finishCount = 1;
                        isFinish.totalCount = 1;
                    }
                    else
                    {
                        isFinish.isFinish = 0;
                        isFinish.finishCount = 0;
                        isFinish.totalCount = 1;
                    }
                }
            }
            else if (typeTwo == 5)
            {
                // Checks the attack count against parm_1, reporting the current count while short.
                if (userinfo.attack_count >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = userinfo.attack_count;
                    isFinish.totalCount = m.parm_1;
                }
            }
            else if (typeTwo == 6)
            {
                int tuJianNum = 0;
                // parm_1 picks the field to match: 1 or 2 match equip_id, and 0 matches hero_id,
                // each against parm_2. The > 0 test keeps a parm_2 of 0 from matching unset ids.
                // Any match counts as 1/1.
                if (m.parm_1 == 1 || m.parm_1 == 2)
                {

                    foreach (UserTujian tj in GlobalData.userTujianList)
                    {
                        if (tj.equip_id > 0 && tj.equip_id == m.parm_2)
                        {
                            tuJianNum++;
                        }
                    }
                }
                else if (m.parm_1 == 0)
                {
                    foreach (UserTujian tj in GlobalData.userTujianList)
                    {
                        if (tj.hero_id > 0 && tj.hero_id == m.parm_2)
                        {
                            tuJianNum++;
                        }
                    }

                }

                if (tuJianNum > 0)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = 1;
                    isFinish.totalCount = 1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = 0;
                    isFinish.totalCount = 1;
                }
            }
            else if (typeTwo == 7)
            {
                // parm_3 picks the entries: heroes by grade from csvTable when 0, type-0 equipment
                // by star level when 1, and type-1 equipment when 2. An entry counts when its
                // value equals parm_2, and parm_1 are needed.
                int isFindnum = 0;
                if (m.parm_3 == 0)
                {
                    foreach (UserTujian tj in GlobalData.userTujianList)
                    {
                        if (tj.hero_id > 0)
                        {
                            CsvData hd = (CsvData)GlobalData.csvTable[tj.hero_id.ToString()];
                            if (hd.grade == m.parm_2)
                            {
                                isFindnum++;
                            }
                        }
                    }
                }
                else if (m.parm_3 == 1)
                {
                    foreach (UserTujian tj in GlobalData.userTujianList)
                    {
                        if (tj.equip_id > 0)
                        {
                            Equipment e = (Equipment)GlobalData.equipmentList[tj.equip_id.ToString()];
                            if (e.type == 0 && e.star_level == m.parm_2)
                            {
                                isFindnum++;
                            }
                        }
                    }
                }
                else if (m.parm_3 == 2)
                {
                    foreach (UserTujian tj in GlobalData.userTujianList)
                    {
                        if (tj.equip_id > 0)
                        {
                            Equipment e = (Equipment)GlobalData.equipmentList[tj.equip_id.ToString()];
                            if (e.type == 1 && e.star_level == m.parm_2)
                            {
                                isFindnum++;
                            }
                        }
                    }
                }

                if (isFindnum >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = isFindnum;
                    isFinish.totalCount = m.parm_1;
                }


            }
            else if (typeTwo == 8)
            {
                // Compares GlobalData.friendsCount with parm_1.
                if (GlobalData.friendsCount >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = GlobalData.friendsCount;
                    isFinish.totalCount = m.parm_1;
                }
            }
        }
        else if (typeOne == 1)
        {
            // Type-1 missions, which HandleMissionList shows on the daily tab, each compare one
            // userInfo counter with parm_1 for type_1 values 9 to 13.
            if (typeTwo == 9)
            {
                if (userinfo.plunder_silver >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = userinfo.plunder_silver;
                    isFinish.totalCount = m.parm_1;
                }
            }
            else if (typeTwo == 10)
            {
                if (userinfo.siegecraft_lite_count >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = userinfo.siegecraft_lite_count;
                    isFinish.totalCount = m.parm_1;
                }
            }
            else if (typeTwo == 11)
            {
                if (userinfo.collect_sz_res_count >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = userinfo.collect_sz_res_count;
                    isFinish.totalCount = m.parm_1;
                }
            }
            else if (typeTwo == 12)
            {
                if (userinfo.steal_friend_res_count >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = userinfo.steal_friend_res_count;
                    isFinish.totalCount = m.parm_1;
                }
            }
            else if (typeTwo == 13)
            {
                Debug.Log(userinfo.d_hire_count);
                if (userinfo.d_hire_count >= m.parm_1)
                {
                    isFinish.isFinish = 1;
                    isFinish.finishCount = m.parm_1;
                    isFinish.totalCount = m.parm_1;
                }
                else
                {
                    isFinish.isFinish = 0;
                    isFinish.finishCount = userinfo.d_hire_count;
                    isFinish.totalCount = m.parm_1;
                }
            }
        }


        return isFinish;
    }

    /// <summary>
    /// Hides every grid child first, so missions no longer in the list stay hidden. Each mission
    /// then gets a row from Helper.GetNewItem, keyed by um.id, and the row is filled.
    /// NumComPareFunc sorting and Reposition run after all rows are active, so hidden rows are left
    /// out of the layout.
    /// </summary>
    private void UpdateDailyMissionPage(List<UserMission> missionList)
    {
       
        Transform items=  dailyMissionPage.transform.Find("boxs/adjust1scrollview/uigrid");

        foreach (Transform child in items)
        {
            child.gameObject.SetActive(false);
        }

        foreach (UserMission um in missionList)
        {
           // A throwaway clone of the grid gets its local transform reset and is passed as
           // GetNewItem's fourth argument. It is destroyed straight after that call, so no clone
           // outlives the loop.
           Transform  item =(Transform) Object.Instantiate(items);
            item.localPosition = Vector3.zero;
            item.localEulerAngles = Vector3.zero;
            item.localScale = Vector3.one;
            Transform newItem = Helper.GetNewItem(dailyMissionItemList, dailyMissionItemPrefab, items, item, um.id.ToString());
            Object.Destroy(item.gameObject);
            UpdateDailyMissionItem(newItem, um);


        }

        UIGrid itemGrid = items.GetComponent<UIGrid>();
        itemGrid.onCustomSort = GridSortFunctions.NumComPareFunc;
        itemGrid.Reposition();


        // The liveness header shows liveness_count and sets the slider to count/100, so 45 gives
        // 0.45.
        Transform huoyuedu = dailyMissionPage.transform.Find("huoyuedu");
        UILabel txt_huoyuedu = huoyuedu.Find("Label").GetComponent<UILabel>();
        txt_huoyuedu.text = GlobalData.userInfo.liveness_count.ToString();
        Transform huoyuedu_items = huoyuedu.Find("items");

        UISlider huoyuedu_slider = huoyuedu.Find("Progress Bar").GetComponent<UISlider>();
        huoyuedu_slider.value = GlobalData.userInfo.liveness_count*1f/100f;

        // Chest child i maps to gift id i+1, and its label shows that gift's condition. Each chest
        // is reset to closed on every redraw. Once liveness reaches the condition it opens, and
        // Helper.GetUserGiftByGiftId chooses a glowing "2" icon when unclaimed or a plain "3" icon
        // when claimed.
        for (int i = 0; i < huoyuedu_items.childCount; i++)
        {
            Transform baoxiang = huoyuedu_items.GetChild(i);

            UILabel txt_huoyuedu_num = baoxiang.Find("Label").GetComponent<UILabel>();
            GameObject baoxiang_open = baoxiang.Find("open").gameObject;



            GameObject baoxiang_close = baoxiang.Find("close").gameObject;

            baoxiang_close.SetActive(true);
            baoxiang_open.SetActive(false);

            int index = i+1;
            Gift bagData = (Gift)GlobalData.giftList[index.ToString()];
            txt_huoyuedu_num.text = bagData.condition.ToString();
            if (GlobalData.userInfo.liveness_count >= bagData.condition)
            {
               
                baoxiang_close.SetActive(false);
                baoxiang_open.SetActive(true);

                UISprite icon = baoxiang_open.transform.Find("icon").GetComponent<UISprite>();

                GameObject icon_guang = baoxiang_open.transform.Find("baoxiang_guang").gameObject;
                UserGift uBag = Helper.GetUserGiftByGiftId(index);
                string h = uBag.gift.icon.Substring(0, uBag.gift.icon.Length - 1);
                if (uBag.is_get == 0)
                {
                    icon_guang.SetActive(true);
                    icon.spriteName = h + 2;
                }
                else
                {
                    icon_guang.SetActive(false);
                    icon.spriteName = h + 3;
                }


            }



        }


    }

    /// <summary>
    /// Works like the daily page's row reuse and sort, except normalTarget goes to GetNewItem and
    /// there is no liveness header to refresh.
    /// </summary>
    private void UpdateMainMissionPage(List<UserMission> missionList)
    {
        Transform items = mainMissionPage.transform.Find("boxs/adjust1scrollview/uigrid");

        foreach (Transform child in items)
        {
            child.gameObject.SetActive(false);
        }

        foreach (UserMission um in missionList)
        {
           Transform  newItem = Helper.GetNewItem(mainMissionItemList, mainMissionItemPrefab, items,normalTarget, um.id.ToString());
            UpdateMainMissionItem(newItem, um);


        }

        UIGrid itemGrid = items.GetComponent<UIGrid>();
        itemGrid.onCustomSort = GridSortFunctions.NumComPareFunc;
        itemGrid.Reposition();

    }

    /// <summary>
    /// Fills one daily row. The description is shown raw, while main rows pass theirs through
    /// GetLocalizationValue. The progress text is "finish/total" and the slider is their float
    /// ratio, so 3 of 5 shows "3/5" and 0.6. A total_count of 0 does not throw, because float
    /// division by zero gives NaN or Infinity.
    /// </summary>
    private void UpdateDailyMissionItem(Transform itemTrans, UserMission um)
    {
       
        itemTrans.gameObject.SetActive(true);
        UILabel itemTitle = itemTrans.Find("title/Label").GetComponent<UILabel>();

        itemTitle.text = um.mission.name;

        UILabel itemDes = itemTrans.Find("Label").GetComponent<UILabel>();

        itemDes.text = um.mission.desc;
        UISlider progress = itemTrans.Find("Progress Bar").GetComponent<UISlider>();

        UILabel progressNum = progress.transform.Find("Label").GetComponent<UILabel>();
        progressNum.text = um.finish_count + "/" + um.total_count;

        progress.value = ((um.finish_count * 1f) / (um.total_count * 1f));
        bool has_gold = false, has_silver = false, has_wheat = false, has_shiqi = false;

        if (um.mission.gold_num > 0)
        {
            has_gold = true;

        }
        if (um.mission.silver_num > 0)
        {
            has_silver = true;

        }
        if (um.mission.wheat_num > 0)
        {

            has_wheat = true;
        }
        if (um.mission.shiqi_num > 0)
        {
            has_shiqi = true;
        }

        Transform award = itemTrans.Find("award");

        // Daily rows have a single award slot, so only the first flagged currency, in the order
        // gold, silver, wheat, shiqi, is shown. The liveness reward appears separately below.
        SetMoneyAward(ref has_gold,ref has_silver, ref has_wheat, ref has_shiqi, award, um);

        UILabel livenessGetTxt = itemTrans.Find("Label_huoyuedu_number").GetComponent<UILabel>();

       
        livenessGetTxt.text = um.mission.liveness_num.ToString();


        Transform items = itemTrans.Find("items");

        foreach (Transform child in items)
        {
            child.gameObject.SetActive(false);
        }

        int[] ids = new int[4];
        int[] nums = new int[4];
        ids[0] = um.mission.item_1;
        ids[1] = um.mission.item_2;
        ids[2] = um.mission.item_3;
        ids[3] = um.mission.item_4;
        nums[0] = um.mission.item_1_num;
        nums[1] = um.mission.item_2_num;
        nums[2] = um.mission.item_3_num;
        nums[3] = um.mission.item_4_num;

        for (int i = 0; i < ids.Length; i++)
        {

            if (ids[i] > 0)
            {
                Transform equTrans = items.Find("equ_" + (i + 1));
                equTrans.gameObject.SetActive(true);

                UISprite icon = equTrans.Find("icon").GetComponent<UISprite>();

                UILabel name = equTrans.Find("Label").GetComponent<UILabel>();

                UILabel num = equTrans.Find("numer").GetComponent<UILabel>();

                Item item = (Item)GlobalData.ItemList[ids[i].ToString()];

                icon.spriteName = item.icon;
                name.text = item.name;
                num.text = nums[i].ToString();

                // This row's quantity background is the "Child" node, shown together with the
                // count only when the quantity is above one.
                equTrans.Find("Child").gameObject.SetActive(nums[i] > 1);
                num.gameObject.SetActive(nums[i] > 1);





            }

        }


        GameObject DoBtn = itemTrans.Find("Button").gameObject;
        // The click handler is assigned with = rather than +=, so a row reused from the pool
        // doesn't stack several handlers.
        UIEventListener.Get(DoBtn).onClick = OnGetMissionAwardAction;
        BoxCollider box = DoBtn.GetComponent<BoxCollider>();
        Transform doBtn_normal = DoBtn.transform.Find("normal");
        Transform doBtn_close = DoBtn.transform.Find("disable");
        doBtn_normal.gameObject.SetActive(false);
        doBtn_close.gameObject.SetActive(false);
        UILabel btn_text;
        // The normal label is preset before the branch, so the clickable state shows
        // "mission_page_6" without setting it again.
        btn_text = doBtn_normal.Find("Label").GetComponent<UILabel>();
        btn_text.text = Helper.GetLocalizationValue("mission_page_6");
        // There are three states. finish_count below total_count gives a disabled button, for
        // example at 3/5. A finished mission with is_get 1 is disabled and shows
        // "mission_page_12". A finished, unclaimed one enables the collider and the normal visual,
        // for example at 5/5 with is_get 0.
        if (um.finish_count < um.total_count)
        {
            box.enabled = false;
            doBtn_close.gameObject.SetActive(true);

            btn_text = doBtn_close.Find("Label").GetComponent<UILabel>();
            btn_text.text = Helper.GetLocalizationValue("mission_page_6");
            return;
        }
        else
        {
            if (um.is_get == 1)
            {
                box.enabled = false;
                doBtn_close.gameObject.SetActive(true);
                btn_text = doBtn_close.Find("Label").GetComponent<UILabel>();
                btn_text.text = Helper.GetLocalizationValue("mission_page_12");

            }
            else
            {
                box.enabled = true;
                doBtn_normal.gameObject.SetActive(true);



            }



        }




    }

    /// <summary>
    /// Fills one main row. It follows the daily row except that the description is localized, two
    /// award slots show up to two currencies, and there is no liveness label.
    /// </summary>
    private void UpdateMainMissionItem(Transform itemTrans, UserMission um)
    {
      

        itemTrans.gameObject.SetActive(true);

        UILabel itemTitle = itemTrans.Find("title/Label").GetComponent<UILabel>();

        itemTitle.text = um.mission.name;

        UILabel itemDes = itemTrans.Find("Label").GetComponent<UILabel>();

        itemDes.text = Helper.GetLocalizationValue(um.mission.desc);
        UISlider progress = itemTrans.Find("Progress Bar").GetComponent<UISlider>();

        UILabel progressNum = progress.transform.Find("Label").GetComponent<UILabel>();
        progressNum.text = um.finish_count + "/" + um.total_count;

        progress.value = ((um.finish_count * 1f) / (um.total_count * 1f));
        bool has_gold = false, has_silver = false, has_wheat = false, has_shiqi = false;

        if (um.mission.gold_num > 0)
        {
            has_gold = true;

        }
        if (um.mission.silver_num > 0)
        {
            has_silver = true;

        }
        if (um.mission.wheat_num > 0)
        {

            has_wheat = true;
        }
        if (um.mission.shiqi_num > 0)
        {
            has_shiqi = true;
        }

        Transform award_1 = itemTrans.Find("award_1");

        Transform award_2 = itemTrans.Find("award_2");

        // The two calls share the ref flags, so award_2 always shows a different currency from
        // award_1. It is hidden when only one currency is flagged.
        SetMoneyAward(ref has_gold, ref has_silver, ref has_wheat, ref has_shiqi, award_1, um);
        SetMoneyAward(ref has_gold, ref has_silver, ref has_wheat, ref has_shiqi, award_2, um);

        Transform items = itemTrans.Find("items");

        foreach (Transform child in items)
        {
            child.gameObject.SetActive(false);
        }

        int[] ids = new int[4];
        int[] nums = new int[4];
        ids[0] = um.mission.item_1;
        ids[1] = um.mission.item_2;
        ids[2] = um.mission.item_3;
        ids[3] = um.mission.item_4;
        nums[0] = um.mission.item_1_num;
        nums[1] = um.mission.item_2_num;
        nums[2] = um.mission.item_3_num;
        nums[3] = um.mission.item_4_num;

        for (int i = 0; i < ids.Length; i++)
        {
            
            if (ids[i] > 0)
            {
                Transform equTrans = items.Find("equ_" + (i + 1));
                equTrans.gameObject.SetActive(true);

                UISprite icon = equTrans.Find("icon").GetComponent<UISprite>();

                UILabel name = equTrans.Find("Label").GetComponent<UILabel>();

                UILabel num = equTrans.Find("numer").GetComponent<UILabel>();

                Item item = (Item)GlobalData.ItemList[ids[i].ToString()];
                if (item == null)
                {
                    Debug.Log(ids[i]);
                }
              
                icon.spriteName = item.icon;
                name.text = item.name;
                num.text = nums[i].ToString();

                equTrans.Find("Child").gameObject.SetActive(nums[i] > 1);
                num.gameObject.SetActive(nums[i] > 1);





            }
            
        }

        
        GameObject DoBtn = itemTrans.Find("Button").gameObject;
        UIEventListener.Get(DoBtn).onClick = OnGetMissionAwardAction;
        BoxCollider box = DoBtn.GetComponent<BoxCollider>();
        Transform doBtn_normal = DoBtn.transform.Find("normal");
        Transform doBtn_close = DoBtn.transform.Find("disable");
        doBtn_normal.gameObject.SetActive(false);
        doBtn_close.gameObject.SetActive(false);
        UILabel btn_text;
        btn_text = doBtn_normal.Find("Label").GetComponent<UILabel>();
        btn_text.text = Helper.GetLocalizationValue("mission_page_6");
        if (um.finish_count < um.total_count)
        {
            box.enabled = false;
            doBtn_close.gameObject.SetActive(true);
            
            btn_text = doBtn_close.Find("Label").GetComponent<UILabel>();
            btn_text.text = Helper.GetLocalizationValue("mission_page_6");
            return;
        }
        else
        {
            if (um.is_get == 1)
            {
                box.enabled = false;
                doBtn_close.gameObject.SetActive(true);
                btn_text = doBtn_close.Find("Label").GetComponent<UILabel>();
                btn_text.text = Helper.GetLocalizationValue("mission_page_12");

            }
            else
            {
                box.enabled = true;
                doBtn_normal.gameObject.SetActive(true);

              

            }
           
         
           
        }

       

        
    }

    /// <summary>
    /// Each call fills one award slot with the first currency still flagged, in the order gold,
    /// silver, wheat, shiqi, and clears that flag. Repeated calls therefore show distinct
    /// currencies. Example: silver and wheat flagged puts silver in award_1 and wheat in award_2.
    /// With no flag left, the slot is hidden.
    /// </summary>
    private void SetMoneyAward(ref bool has_gold, ref bool has_silver, ref bool has_wheat, ref bool has_shiqi, Transform awardTrans, UserMission um)
    {
        // Visibility is set before any flag is cleared, so the slot shows exactly when at least
        // one flag is still set on entry.
        awardTrans.gameObject.SetActive(has_gold || has_silver || has_wheat || has_shiqi);
        UISprite money_icon = awardTrans.Find("icon").GetComponent<UISprite>();

        UILabel money_num = awardTrans.Find("Label").GetComponent<UILabel>();

        if (has_gold)
        {
            has_gold = false;
            money_icon.spriteName = "battle_10";
            money_num.text = um.mission.gold_num.ToString();
        }
        else if (has_silver)
        {
            has_silver = false;
            money_icon.spriteName = "battle_14";
            money_num.text = um.mission.silver_num.ToString();
        }
        else if (has_wheat)
        {
            has_wheat = false;
            money_icon.spriteName = "mainpage_10";
            money_num.text = um.mission.wheat_num.ToString();
        }
        else if (has_shiqi)
        {
            has_shiqi = false;
            money_icon.spriteName = "mainpage_12";
            money_num.text = um.mission.shiqi_num.ToString();
            Debug.Log(um.mission.shiqi_num);

        }

        // Resizes the sprite to its new image's native size, because the currency icons are
        // swapped on each call.
        money_icon.MakePixelPerfect();
    }

    /// <summary>
    /// Uses the same first-flag-wins order as the UserMission overload, but reads amounts from the
    /// gift's currency fields.
    /// </summary>
    private void SetMoneyAward(ref bool has_gold, ref bool has_silver, ref bool has_wheat, ref bool has_shiqi, Transform awardTrans, Gift bagItem)
    {
        awardTrans.gameObject.SetActive(has_gold || has_silver || has_wheat || has_shiqi);
        UISprite money_icon = awardTrans.Find("icon").GetComponent<UISprite>();

        UILabel money_num = awardTrans.Find("Label").GetComponent<UILabel>();

        if (has_gold)
        {
            has_gold = false;
            money_icon.spriteName = "battle_10";
            money_num.text = bagItem.gold_num.ToString();
        }
        else if (has_silver)
        {
            has_silver = false;
            money_icon.spriteName = "battle_14";
            money_num.text = bagItem.silver_num.ToString();
        }
        else if (has_wheat)
        {
            has_wheat = false;
            money_icon.spriteName = "mainpage_10";
            money_num.text = bagItem.wheat_num.ToString();
        }
        else if (has_shiqi)
        {
            has_shiqi = false;
            money_icon.spriteName = "mainpage_12";
            money_num.text = bagItem.shiqi_num.ToString();
        }

        money_icon.MakePixelPerfect();
    }

    private void OnGetMissionAwardAction(GameObject sender)
    {
        // The request is sent only when Helper.isfull(1) returns false.
        if (!Helper.isfull(1))
        {
            // The button's parent row name is parsed as a user mission id, and
            // Helper.GetUserMissionById turns it into the mission_id sent with it. Both values go
            // to the server.
            int id = int.Parse(sender.transform.parent.name);

            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("id", id);
            dt.PutInt("m_id", Helper.GetUserMissionById(id).mission_id);
            NetworkManager.Instance.SendRequest(dt, Comands.getMissionAward, true, HandleGetMissionAward);
        }

    }

    /// <summary>
    /// sync_error 2 re-selects the current tab and returns, which refetches and redraws the list.
    /// Values 3 to 5 show a toast and return. Any other value goes on to merge items, show gain
    /// toasts, store the new totals, update liveness gifts if present, and finally re-select the
    /// tab to refresh.
    /// </summary>
    private void HandleGetMissionAward(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 2)
        {
            if (curTab == MissionTab.MainMission)
            {
                OnSelectTabAction(buttons[1]);
            }
            else if (curTab == MissionTab.DailyMission)
            {
                OnSelectTabAction(buttons[0]);
            }
            return;
        }
        if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
            return;
        }
        if (sync_error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));
            return;
        }
        if (sync_error == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_41"));
            return;
        }

        // Delays build up across every toast: item toasts first, then gold, silver, wheat, shiqi
        // and liveness, each one hintWaitTime later than the last.
        float waittitm = 0;
        ISFSArray itemArray = dt.GetSFSArray("items");

        for (int i = 0; i < itemArray.Size(); i++)
        {
            ISFSObject itemObj = itemArray.GetSFSObject(i);
            UserBag new_item = new UserBag(itemObj);
            UserBag old_item = null;
            // old_num stays 0 for an item new to the bag, so its toast shows the full count. An
            // item going from 2 to 5 shows "*3".
            int old_num = 0;
            foreach (UserBag ub in GlobalData.userBagList)
            {
                if (ub.id == new_item.id)
                {
                    old_num = ub.num;
                    old_item = ub;
                    ub.CopyFrom(new_item);
                    break;
                }
            }

            if (old_item == null)
            {
                GlobalData.userBagList.Add(new_item);
            }

            StartCoroutine(HintText(new ArrayList { Helper.GetLocalizationValue("pve_reward") + "[" + Helper.GetLocalizationValue(new_item.name) + "]*" + (new_item.num - old_num), waittitm }));

            waittitm += hintWaitTime;

        }

        // nums carries new totals for gold, silver, wheat, shiqi, then liveness in the fifth slot.
        // Each gain is worked out against userInfo before those fields are overwritten, so the
        // assignments must stay below the comparisons. For example, gold going from 120 to 150
        // queues a toast for 30. Gains of zero or less queue nothing.
        int[] monSun = dt.GetIntArray("nums");
        int gold_num = monSun[0];//"gold_num
        int silver_num = monSun[1];//"silver_num
        int wheat_num = monSun[2];//"wheat_num
        int shiqi_num = monSun[3];//"shiqi_num
        int liveness_count = monSun[4];//liveness_count

        int c_gold = gold_num - GlobalData.userInfo.gold_count;
        if (c_gold > 0)
        {
            StartCoroutine(HintText(new ArrayList { string.Format(Helper.GetLocalizationValue("hero_bag_4"), c_gold), waittitm }));
            waittitm += hintWaitTime;
        }
        int c_silver = silver_num - GlobalData.userInfo.silver_count;
        if (c_silver > 0)
        {
            StartCoroutine(HintText(new ArrayList { string.Format(Helper.GetLocalizationValue("hero_bag_1"), c_silver), waittitm }));
            waittitm += hintWaitTime;
        }
        int c_wheat = wheat_num - GlobalData.userInfo.wheat_count;
        if (c_wheat > 0)
        {
            StartCoroutine(HintText(new ArrayList { string.Format(Helper.GetLocalizationValue("hero_bag_3"), c_wheat), waittitm }));
            waittitm += hintWaitTime;
        }
        int c_shiqi = shiqi_num - GlobalData.userInfo.shiqi_count;
        if (c_shiqi > 0)
        {
            StartCoroutine(HintText(new ArrayList { string.Format(Helper.GetLocalizationValue("hero_bag_5"), c_shiqi), waittitm }));
            waittitm += hintWaitTime;
        }
        int c_liveness = liveness_count - GlobalData.userInfo.liveness_count;
        if (c_liveness > 0)
        {
            StartCoroutine(HintText(new ArrayList { Helper.GetLocalizationValue("mission_page_9") + ":" + c_liveness, waittitm }));
            waittitm += hintWaitTime;
        }
        GlobalData.userInfo.gold_count = gold_num;
        GlobalData.userInfo.silver_count = silver_num;
        GlobalData.userInfo.wheat_count = wheat_num;
        GlobalData.userInfo.shiqi_count = shiqi_num;
        GlobalData.userInfo.liveness_count = liveness_count;

        // "lg" is optional. Each entry updates the matching UserGift in place. An entry whose
        // gift_id has no local UserGift is ignored, not added.
        if (dt.ContainsKey("lg"))
        {
            ISFSArray giftArr = dt.GetSFSArray("lg");
            for (int i = 0; i < giftArr.Size(); i++)
            {
                ISFSObject giftObj = giftArr.GetSFSObject(i);
                UserGift new_gift = new UserGift(giftObj);
                if (new_gift != null)
                {
                    UserGift old_gift = Helper.GetUserGiftByGiftId(new_gift.gift_id);
                    if (old_gift != null)
                    {
                        old_gift.CopyFrom(new_gift);
                    }
                }
            }


        }





        if (curTab == MissionTab.MainMission)
        {
            OnSelectTabAction(buttons[1]);
        }
        else if (curTab == MissionTab.DailyMission)
        {
            OnSelectTabAction(buttons[0]);
        }
    }

    /// <summary>
    /// list[0] must be a string and list[1] a boxed float. Unboxing with (float) throws for an int
    /// or double, so callers pass a float delay such as waittitm. OnDisable stops any that are
    /// still waiting.
    /// </summary>
    private IEnumerator HintText(ArrayList list)
    {
        string message = (string)list[0];
        float delay = (float)list[1];
        yield return new WaitForSeconds(delay);
        UIToast.Create(message);
    }

    /// <summary>
    /// Buttons are matched by name, not by reference, so buttons 8 to 10 need distinct names. The
    /// chosen one gets its "frame_1" highlight and the others lose theirs. A sender matching none
    /// leaves id_str at 0 and looks up key "0".
    /// </summary>
    private void OnSelectLivenessGiftBagAction(GameObject sender)
    {
        int id_str = 0;

        for (int i = 8; i <= 10; i++)
        {
            if (buttons[i].name == sender.name)
            {
                buttons[i].transform.Find("frame_1").gameObject.SetActive(true);
            }
            else
            {
                buttons[i].transform.Find("frame_1").gameObject.SetActive(false);
            }
        }

        if (sender.name == buttons[8].name)
        {
            curLivenessGiftTab = LivenessGiftTab.GiftOne;
            id_str = 1;
        }
        else if (sender.name == buttons[9].name)
        {
            curLivenessGiftTab = LivenessGiftTab.GiftTwo;
            id_str = 2;
        }
        else if (sender.name == buttons[10].name)
        {
            curLivenessGiftTab = LivenessGiftTab.GiftThree;
            id_str = 3;
        }

        Gift curGiftData = (Gift)GlobalData.giftList[id_str.ToString()];

        // The panel has one row, the first child of its grid. Every gift selection redraws that
        // same row through UpdateLiBaoItem.
        Transform item = liBaoPage.transform.Find("scrollview/uigrid").GetChild(0);

        UpdateLiBaoItem(curGiftData, item);




    }

}
