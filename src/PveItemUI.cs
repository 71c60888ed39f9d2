/*
 * Runs a PVE stage page with five section heads, each owning a scrolling grid of stage cards for
 * one principal id. Initialize stores the section list, UpdateHead shows and locks the heads
 * against the user's max progress, and OnLoadPveItem switches to one head's grid and fills it
 * through UpdateGuanKaItem with battle cards (show_id not 0) or turnplate cards (show_id 0). A
 * battle runs OnBattle, then ControlFight, then CallBattle; a turnplate runs OnTurnPlate, then a
 * server request, UpdateCompleteCount, the TurnPlate page and UpdateGuan. The callbacks find their
 * card again through m_index and m_BtnName, so each must follow the click that set those fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

/// <summary>
/// Heads and cards are named by their index ("0", "1", ...), so a click's sender name or a saved id
/// can be parsed or passed to Find to get back to the matching slot.
/// </summary>
public class PveItemUI : BaseUI
{
    /// <summary>
    /// Parent of the head objects; also passed to PveMainPage.SetHeadState when a head's lock state
    /// is set.
    /// </summary>
    public Transform Card_uigrid;
    /// <summary>
    /// One card grid per head; the loops over 0..4 and the index from a head's name mean it needs
    /// at least five entries.
    /// </summary>
    public UIGrid[] uigrid;
    /// <summary>
    /// Per-head object shown only for the selected head; Awake fills it from child "0" for heads it
    /// creates itself.
    /// </summary>
    public GameObject[] m_sprite;
    /// <summary>
    /// Per-head object shown and hidden together with that head's grid.
    /// </summary>
    public GameObject[] mGameObj;
    public Transform[] mHead = new Transform[5];
    /// <summary>
    /// One UIItemAnimation per grid, added once in Awake and played when IsMoveBool is true.
    /// </summary>
    private UIItemAnimation[] mAnimation = new UIItemAnimation[5];
    /// <summary>
    /// Principal id of the list on screen; when Initialize gets a different id, every grid's cards
    /// are destroyed.
    /// </summary>
    public int m_principal_id;
    /// <summary>
    /// Index of the head whose grid is visible, or -1 when none is, so the first selection has
    /// nothing to hide.
    /// </summary>
    public int m_index;
    /// <summary>
    /// Sections of the current principal; head i is shown only while i is below its Count.
    /// </summary>
    List<PvePlot> mPvePlot;
    /// <summary>
    /// Level sent back with the last turnplate reply, applied through ControlFight in UpdateGuan.
    /// </summary>
    private int mNewUserLv;


    /// <summary>
    /// When true, UpdateGuanKaItem plays the grid animation; when false it resets the scroll view
    /// instead.
    /// </summary>
    public bool IsMoveBool = false;
    public UITexture[] mTexture;
    public UIScrollView[] mDraggablePanel;
    /// <summary>
    /// Calls the parameterless Initialize from BaseUI each time the page is enabled; the overload
    /// below is the one that picks a principal and head.
    /// </summary>
    public void OnEnable()
    {
        Initialize();
    }

    /// <summary>
    /// Sets up the five heads and grid animations once, before any Initialize call needs them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < mTexture.Length; i++)
        {
            mTexture[i].IsDestroy = false;
        }

        for (int i = 0; i < mHead.Length; i++)
        {
            if (mHead[i] == null)
            {
                // A head slot left empty in the inspector is filled from the GuanQia_New prefab.
                mHead[i] = (Instantiate(Resources.Load("Battle/Prefabs/UI/Hero_Item/GuanQia_New")) as GameObject).transform;
                // The name becomes the head's index, which OnLoadPveItem reads back with
                // int.Parse.
                mHead[i].name = i + string.Empty;
                mHead[i].transform.parent = Card_uigrid;
                // Heads are laid out 120 units apart, so head 3 sits at x = 360.
                mHead[i].transform.localPosition = new Vector3(120 * i, 9.3f, 0);
                mHead[i].transform.localScale = Vector3.one;
                m_sprite[i] = mHead[i].Find("0").gameObject;
                mHead[i].gameObject.SetActive(true);
            }
            // Assigned with =, so running Awake again replaces the handler instead of adding a
            // second one.
            UIEventListener.Get(mHead[i].gameObject).onClick = OnLoadPveItem;
            if (mAnimation[i] == null)
            {
                // Each animation starts reversed, with a 0.1 second interval and 0.2 second
                // duration per item.
                mAnimation[i] = uigrid[i].gameObject.AddComponent<UIItemAnimation>();
                mAnimation[i].isBool = true;
                mAnimation[i].forward = false;
                mAnimation[i].interval = 0.1f;
                mAnimation[i].duration = 0.2f;
            }
        }
        m_index = -1;
        Debug.Log(m_index);
    }

    /// <summary>
    /// Shows the sections of principal_id and selects head index; index must be within 0..4 and
    /// below PvePlot.Count, since both mHead and the list are indexed by it.
    /// </summary>
    public void Initialize(int principal_id,int index, List<PvePlot> PvePlot, bool isbool = false)
    {
        // A new principal at the same head index resets m_index so OnLoadPveItem does not return
        // early; for example, switching from principal 2 head 0 to principal 3 head 0 would
        // otherwise leave the old cards up.
        if (m_principal_id != principal_id && m_index == index)
        {
            m_index = -1;
        }
        IsMoveBool = isbool;
        mPvePlot = PvePlot;
        Debug.Log("m_principal_id" + m_principal_id + "index" + index);
        // On a new principal every card in all five grids is removed, so GetPve_item_1 and
        // GetPve_item_2 build fresh cards rather than reusing ones bound to the old list.
        if (m_principal_id != principal_id)
        {
            for (int i = 0; i < 5; i++)
            {
                // DestroyImmediate is needed because the loop tests childCount; Destroy is
                // deferred to the end of the frame, so childCount would never drop and the loop
                // would not end.
                while (uigrid[i].transform.childCount > 0)
                    DestroyImmediate(uigrid[i].transform.GetChild(0).gameObject);
            }
        }
        // Stored only after the comparisons above, which need the previous id.
        m_principal_id = principal_id;
        base.Initialize();
        UpdateHead();
        // Selecting through the head object follows the same path as a player's click.
        OnLoadPveItem(mHead[index].gameObject);
        isRefresh = false;
    }



    /// <summary>
    /// For each of the five slots, hides heads beyond the list and marks the rest open or locked.
    /// </summary>
    public void UpdateHead()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < mPvePlot.Count)
            {
                mHead[i].gameObject.SetActive(true);
                //从大关卡考察有没有放开。
                if (mPvePlot[i].pve_principal_id < GlobalData.userInfo.max_pve_principal_id ||
                    (mPvePlot[i].pve_principal_id == GlobalData.userInfo.max_pve_principal_id && mPvePlot[i].pve_section_id <= GlobalData.userInfo.max_pve_section_id))
                {
                    PveMainPage.SetHeadState(mPvePlot, Card_uigrid, mHead[i].gameObject, i, true);
                }
                else
                {
                    PveMainPage.SetHeadState(mPvePlot, Card_uigrid, mHead[i].gameObject, i, false);
                }
            }
            else
            {
                mHead[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Makes the clicked head's grid the visible one and builds its cards; the sender name must
    /// parse as an int, or int.Parse throws.
    /// </summary>
    protected void OnLoadPveItem(GameObject sender)
    {
        Debug.Log("m_index"+m_index+",,,,newindex"+sender.name);
        int newindex = int.Parse(sender.name);
        // Clicking the head that is already selected does nothing, so its cards are not rebuilt.
        if (m_index == newindex)
            return;
        // The new grid is shown and built before the old one is hidden, and m_index changes only
        // at the end, so the old index is still known here.
        uigrid[newindex].gameObject.SetActive(true);
        m_sprite[newindex].gameObject.SetActive(true);
        mGameObj[newindex].gameObject.SetActive(true);
        UpdateGuanKaItem(newindex);
        if (m_index != -1)
        {
            uigrid[m_index].gameObject.SetActive(false);
            m_sprite[m_index].gameObject.SetActive(false);
            mGameObj[m_index].gameObject.SetActive(false);
        }
        m_index = newindex;      
    }

    /// <summary>
    /// Closes this page, passing Config.IsDestroy, then reopens the page that was open before it.
    /// </summary>
    protected void OnClickBack(GameObject sender)
    {
		Debug.Log(sender.name);
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        BaseUI.OpenPreviousPage();
    }

    /// <summary>
    /// Builds or refreshes every card of section index, choosing the card type by show_id; existing
    /// cards are reused by name.
    /// </summary>
    public void UpdateGuanKaItem(int index)
    {
        PvePlot pvePlot = mPvePlot[index];


        for (int i = 0; i < pvePlot.List.Count; i++)
        {
            if (pvePlot.List[i].show_id != 0)
            {
                GetPve_item_1(index,pvePlot.List[i], i);
            }
            else
            {
                GetPve_item_2(index, pvePlot.List[i], i);
            }
        }
        Debug.Log("Animation" + IsMoveBool);
        // After a fight or turnplate, IsMoveBool is false, so the grid is reset in place instead
        // of animated.
        if (IsMoveBool==true)
            mAnimation[index].PlayAnimation();
        else
        {
             mDraggablePanel[index].ResetPosition();
        }
               // Whichever branch ran, the scroll view's x is put back to 0 and its y and z are
               // kept.
               mDraggablePanel[index].transform.localPosition = new Vector3(0, mDraggablePanel[index].transform.localPosition.y, mDraggablePanel[index].transform.localPosition.z);
    }


    /// <summary>
    /// Builds battle card i in grid index from a Pve, reusing the child named i when one exists.
    /// </summary>
    private void GetPve_item_1(int index,Pve data, int i)
    {
        Transform obj = uigrid[index].transform.Find(i + string.Empty);
        // The card's position is written into data.id; OnBattle copies it into m_BtnName, and the
        // callbacks then Find this card by that name.
        data.id = i;
        GameObject go = null;
        if (obj == null)
        {
            go = Instantiate(Resources.Load("Prefabs/UI/item/pve_item_1")) as GameObject;
        }
        else
        {
            go = obj.gameObject;
        }
        go.name = i + string.Empty;
        go.transform.parent = uigrid[index].transform;
        // Cards are stacked 330 units apart, so card 2 sits at y = -660.
        go.transform.localPosition = new Vector3(0, -330 * i, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);


        UILabel title = go.transform.Find("title/Label_2").GetComponent<UILabel>();
        title.text = data.pve_item_name;
        UILabel Wheat = go.transform.Find("requirement/requirement_1/Label").GetComponent<UILabel>();
        Wheat.text = data.cost_wheat_count + string.Empty;
        UILabel chime = go.transform.Find("time/Label_1").GetComponent<UILabel>();
        chime.text = Helper.GetLocalizationValue("challenge_count") + ":" + data.user_pve.remain_attack_count;
        // State 0 is a locked stage, so its attack count is hidden.
        if (data.user_pve.state == 0)//代表关卡未开放
        {
            chime.gameObject.SetActive(false);
        }
        UILabel Money = go.transform.Find("award/award_1/Label").GetComponent<UILabel>();
        Money.text = data.reward_silver + string.Empty;
        UILabel Exp = go.transform.Find("award/award_2/Label").GetComponent<UILabel>();
        Exp.text = data.reward_exp + string.Empty;
        UILabel intro = go.transform.Find("guanqia_intro/Label").GetComponent<UILabel>();
        intro.text = data.pve_item_desc;
        print(data.show_id);
        int show_type = data.show_type;

        Transform A = go.transform.Find("A");
        Transform D = go.transform.Find("D");

        // is_def 1 shows block D and hides A, any other value does the reverse; both show
        // def_value in their tuijian label.
        if (data.is_def == 1)
        {
            UILabel Label_1 = D.Find("tuijian").GetComponent<UILabel>();
            Label_1.text = data.def_value + string.Empty;
            A.gameObject.SetActive(false);
            D.gameObject.SetActive(true);
        }
        else
        {
            UILabel Label_2 = A.Find("tuijian").GetComponent<UILabel>();
            Label_2.text = data.def_value + string.Empty;
            A.gameObject.SetActive(true);
            D.gameObject.SetActive(false);
        }

        Transform icon = go.transform.Find("Icon");
        Helper.UpdateIcon(icon.gameObject, show_type, data.show_id);
        UIButton btn = go.transform.Find("Button_fight").GetComponent<UIButton>();
        // The button carries the Pve, which OnBattle, CallBattle and HandleBuyPveNum read back
        // from Data.
        btn.Data = data;
        // Assigning with = keeps a reused card from gaining a second handler.
        UIEventListener.Get(btn.gameObject).onClick = OnBattle;
        // Sets the button's look and enabled state from user_pve.state.
        SetGuandiBtn(data, btn);
    }

#region 设置装备/英雄/道具显示(static)
    /// <summary>
    /// Fills an item panel for a hero (type 0), item (type 1) or equipment (type 2), looking the id
    /// up as a string key in the matching global table.
    /// </summary>
    public static void SetItemInfo(int id, int type, Transform iteminfo)
    {
        int star = 0;
        string name_str = string.Empty;

        Transform[] pic_t = new Transform[3];

        //英雄信息
        pic_t[0] = iteminfo.transform.Find("Hero");
        //道具信息
        pic_t[1] = iteminfo.transform.Find("Item");
        //装备信息
        pic_t[2] = iteminfo.transform.Find("Equip");

        // Only the child for the given type stays visible; a type outside 0..2 hides all three.
        for (int i = 0; i < 3; i++)
        {
            if (i == type)
            {
                pic_t[i].gameObject.SetActive(true);
            }
            else
            {
                pic_t[i].gameObject.SetActive(false);
            }
        }

        //英雄
        if (type == 0)
        {
            CsvData hero_info = GlobalData.csvTable[id.ToString()] as CsvData;
            UISprite elementPic = pic_t[type].transform.Find("five_element").GetComponent<UISprite>();
            // The five-element sprite name is built from the value RestrainUI.RestrainType returns
            // for the hero.
            elementPic.spriteName = "five_element_" + RestrainUI.RestrainType(hero_info.five_element);
            UISprite bgPic = pic_t[type].transform.Find("kuang").GetComponent<UISprite>();
            // The frame sprite follows the hero's grade, and the grade is also its star count.
            bgPic.spriteName = "card_frame_" + hero_info.grade;
            UISprite icon = pic_t[type].transform.Find("icon").GetComponent<UISprite>();
            icon.spriteName = hero_info.portrait;
            name_str = hero_info.name;

            star = hero_info.grade;
        }
        else if (type == 1)//道具
        {
            Item item = GlobalData.ItemList[id.ToString()] as Item;
            UISprite icon = pic_t[type].transform.Find("icon").GetComponent<UISprite>();
            icon.spriteName = item.icon;
            name_str = item.name;
        }
        else if (type == 2)//装备
        {
            Equipment equipment_info = GlobalData.equipmentList[id.ToString()] as Equipment;
            UISprite bgPic = pic_t[type].transform.Find("kuang").GetComponent<UISprite>();
            bgPic.spriteName = "card_frame_" + equipment_info.star_level;
            UISprite icon = pic_t[type].transform.Find("icon").GetComponent<UISprite>();
            icon.spriteName = equipment_info.icon;

            star = equipment_info.star_level;
            name_str = equipment_info.name;
        }

        Transform pic_name = iteminfo.transform.Find("name");
        // The name label is optional in the panel; for a type outside 0..2 it is set to the empty
        // name.
        if (pic_name != null)
        {
            pic_name.GetComponent<UILabel>().text = name_str;
        }

        //设置星级
        Transform stars = iteminfo.transform.Find("stars");
        // Items show no stars; heroes and equipment show one per grade or star level, and an
        // unknown type shows the row with all five off.
        if (type != 1)
        {
            stars.gameObject.SetActive(true);
            // Stars are numbered 1 to 5; with star 3, star_1 to star_3 are shown and star_4 and
            // star_5 hidden.
            for (int i = 1; i < 6; i++)
            {
                UISprite star_ui = stars.Find("star_" + i).GetComponent<UISprite>();

                if (i <= star)
                {
                    star_ui.gameObject.SetActive(true);
                }
                else
                {
                    star_ui.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            stars.gameObject.SetActive(false);
        }
    }
#endregion

    /// <summary>
    /// 挑战按钮
    /// </summary>
    public string m_BtnName;



    /// <summary>
    /// Handles a battle card's button: checks wheat, then attack count, and only then starts the
    /// fight.
    /// </summary>
    private void OnBattle(GameObject sender)
    {
        var btn = sender.GetComponent<UIButton>();
        var data = (Pve)btn.Data;
        // Remembers which card was clicked; CallBattle and HandleBuyPveNum look it up by this name
        // in the grid at m_index.
        m_BtnName = data.id + string.Empty;

        Debug.Log(m_BtnName+"id" + PveMainPage.GetPveKey(data) + "num" + data.user_pve.remain_attack_count);

        // Too little wheat opens the food shortage page and no fight starts.
        if (GlobalData.userInfo.wheat_count < data.cost_wheat_count)
        {
            LackOfFoodUI loaddUI = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI, true);
            loaddUI.Initialize(1);
        }
        else
        {
            //判断挑战次数   
            if (data.user_pve.remain_attack_count <= 0)
            {
                ISFSObject dt = new SFSObject();
                dt.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_message_32"));
                dt.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_14"));
                dt.PutUtfString("icon", Helper.GetLocalizationValue("money_1"));
                dt.PutUtfString("num", data.free_count_cost_gold.ToString());
                SmallUI.Instance.PopUpTipBox(dt, data, BuyNum, null, 2);
            }
            else
            {
                // The result comes back in CallBattle as an int.
                ControlFight.mControlFight.OnFight(ControlFight.BattleType.Pve, btn.Data, CallBattle);
            }
        }
    }

    /// <summary>
    /// Asks the server for more attacks on the Pve given by the tip box; the reply goes to
    /// HandleBuyPveNum.
    /// </summary>
    public void BuyNum(object obj)
    {
        Debug.Log("BuyPveNum");
        ISFSObject dt = new SFSObject();
        dt.PutUtfString("pve_uid", PveMainPage.GetPveKey(obj as Pve));
        NetworkManager.Instance.SendRequest(dt, "buy_pve_num", true, HandleBuyPveNum);
    }

    /// <summary>
    /// Runs when a fight ends; m_index and m_BtnName must still point at the card that started it.
    /// </summary>
    public void CallBattle(object obj)
    {
        int result = (int)obj;//返回1代表胜利，胜利才会将后面的关卡开启，返回0不通过
        Debug.Log("m_BtnNamem_BtnName" + m_BtnName);
        Transform cardui = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
        // Keeps any grid rebuilt during this callback from animating; it is set back to true at
        // the end.
        IsMoveBool = false;
        UIButton fightButton = cardui.transform.Find("Button_fight").GetComponent<UIButton>();
        Pve csv = (Pve)fightButton.Data;
        UILabel Label_1 = cardui.transform.Find("time/Label_1").GetComponent<UILabel>();
        Label_1.text = Helper.GetLocalizationValue("challenge_count") + ":" + csv.user_pve.remain_attack_count;
        // The attack count label is shown again unless the stage is locked.
        if (csv.user_pve.state != 0)
        {
            Label_1.gameObject.SetActive(true);
        }
        //刷新轮盘版本按钮
        if (result == 1)
        {
            // Looks for another card in this section that is not complete (state 2); -1 means
            // every other card is complete.
            int index = mPvePlot[m_index].List.FindIndex(p => p.user_pve.state != 2 && p.pve_item_id != csv.pve_item_id);

            Debug.Log(index);
            bool isBool = index == -1 ? true : false;
            if (isBool)
            {
                // When all other cards are complete, every turnplate card is reset: card 0 opens
                // (state 1), the rest lock (state 0) and all progress goes back to 0, so a section
                // with turnplates at 0 and 1 restarts at 0/need with card 1 locked.
                for (int i = 0; i < mPvePlot[m_index].List.Count; i++)
                {
                    if (mPvePlot[m_index].List[i].pve_item_id != csv.pve_item_id && isBool && mPvePlot[m_index].List[i].show_id == 0)
                    {
                        // Relies on card i already being built in the current grid.
                        Transform cardGo = uigrid[m_index].transform.Find(i + string.Empty);
                        UIButton fight = cardGo.transform.Find("Button_fight").GetComponent<UIButton>();
                        Pve data = (Pve)fight.Data;
                        data.user_pve.state = i == 0 ? 1 : 0;
                        data.user_pve.turnplate_times = 0;
                        UILabel time = cardGo.transform.Find("time/Label_1").GetComponent<UILabel>();
                        time.text = Helper.GetLocalizationValue("complete_count") + ":" + data.user_pve.turnplate_times + "/" + data.turnplate_need_times;
                        SetTurnPlateBtn(data, fight);
                    }
                }
            }
            SetGuandiBtn(csv, fightButton);
            //设置下一个小关卡的头像状态
            int nexthead = m_index + 1;
            // When another section follows, it is unlocked only if it is in the user's max
            // principal and beyond the max section; the max section then goes up by one, for
            // example from 4 to 5.
            if (nexthead < mPvePlot.Count)
            {

                var mpveplot = mPvePlot[nexthead];
                Debug.Log("pve_section_id" + mpveplot.pve_section_id + "pve_section_id" + GlobalData.userInfo.max_pve_section_id);
                Debug.Log("pve_principal_id" + mpveplot.pve_principal_id + "pve_principal_id" + GlobalData.userInfo.max_pve_principal_id);
                if (GlobalData.userInfo.max_pve_principal_id == mpveplot.pve_principal_id && mpveplot.pve_section_id > GlobalData.userInfo.max_pve_section_id)
                {
                    GlobalData.userInfo.max_pve_section_id++;
                    if (mpveplot.List.Count > 0)
                    {
                        mpveplot.List[0].user_pve.state = 1;
                        PveMainPage.SetHeadState(mPvePlot, Card_uigrid, mHead[nexthead].gameObject, nexthead, true);
                        // Card "0" exists only if that grid was built before; if not,
                        // OnLoadPveItem builds it from the list entry just set to state 1.
                        Transform cardGo = uigrid[nexthead].transform.Find("0");
                        if (cardGo != null)
                        {
                            UIButton fight = cardGo.transform.Find("Button_fight").GetComponent<UIButton>();
                            Pve data = (Pve)fight.Data;
                            data.user_pve.state = 1;
                            data.user_pve.turnplate_times = 0;
                            SetTurnPlateBtn(data, fight);
                            Debug.Log("STRART");
                        }
                        // Switches the page to the section that was just unlocked.
                        OnLoadPveItem(mHead[nexthead].gameObject);
                    }
                }
            }
            else
            {
                //如果是最后一个小关卡，则开启下一个大关卡的小关卡
                if (csv.pve_principal_id == GlobalData.userInfo.max_pve_principal_id)
                {
                    GlobalData.userInfo.max_pve_principal_id++;
                    if (GlobalData.userInfo.max_pve_principal_id - 1 < PveMainPage.GetPveList.Count && PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot.Count > 0)
                    {
                        // The new max section is the first section of the new principal, whose
                        // first card is opened before the page is rebuilt at head 0.
                        GlobalData.userInfo.max_pve_section_id = PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot[0].pve_section_id;
                        if (PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot[0].List.Count > 0)
                        {
                            PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot[0].List[0].user_pve.state = 1;
                            Initialize(GlobalData.userInfo.max_pve_principal_id, 0, PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot);
                        }
                    }
                }
            }

            // Winning principal 1 section 5 while mission 17 is still unclaimed pops a tip box
            // whose confirm opens the mission page.
            UserMission mission = GlobalData.userMissionList.Find(p => p.mission_id == 17 && p.is_get == 0);
            if (mission != null && csv.pve_principal_id == 1 && csv.pve_section_id == 5)
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_65", null, new SmallUI.OnSure(OnTaskAction));
            }

        }
        else
        {           
            // On a loss at a card with is_def 1, a guide can start if the level-up page is not
            // showing.
            LevelUpPage mLevelUpPage = (LevelUpPage)cachedtagUITable[Tags.levelUp];   
            if (csv.is_def == 1 && (mLevelUpPage == null || !mLevelUpPage.gameObject.activeInHierarchy))
            {
                 //新手引导 
                if (NewGuideMain.Instance.Complete_tutorial == 8 && NewGuideMain.Instance.mType!=NewGuideMain.Type.DbattleGuide)
                {
                    NewGuideMain.Instance.Isbool = true;
                    NewGuideMain.Instance.IsGuideIng = true;
                    NewGuideMain.Instance.mType = NewGuideMain.Type.DbattleGuide;
                    int index1 = m_index + 1;
                    // The path is built from the head number plus one and the card name; head 0
                    // and card "2" give "Panel_contents/PveItemUI/centre/1/uigrid1/2/D/obj".
                    string path = "Panel_contents/PveItemUI/centre/" + index1 + "/uigrid" + index1 + "/" + m_BtnName + "/D/obj";
                    Debug.Log(path);
                    NewGuideMain.Instance.gameObject.GetComponent<DbattleGuide>().Init(path);
                }
            }
        }
        // Calls BaseUI's parameterless Initialize, then re-enables the grid animation for later
        // rebuilds.
        Initialize();
        IsMoveBool = true;
    }

    /// <summary>
    /// Opens the mission page from the mission tip box.
    /// </summary>
    private void OnTaskAction(ISFSObject dt)
    {
        BaseUI tempPage = OpenFunctionPage(Tags.missionPage);
        tempPage.Initialize();
    }

    /// <summary>
    /// Sets a battle button for state 0 (grey, disabled) or states 1 and 2 (normal, enabled,
    /// zhixing shown), so a cleared battle stage can be fought again; other states leave the button
    /// as it was.
    /// </summary>
    private void SetGuandiBtn(Pve csv, UIButton Button_fight)
    {
        Transform Nor = Button_fight.transform.Find("Nor");
        Transform Gray = Button_fight.transform.Find("Gray");
        Transform zhixing = Button_fight.transform.Find("zhixing");
        UILabel Label = null;
        if (csv.user_pve.state == 0)//代表关卡未开放
        {
            Nor.gameObject.SetActive(false);
            Gray.gameObject.SetActive(true);
            Label = Gray.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("challenge");
            zhixing.gameObject.SetActive(false);
            Button_fight.isEnabled = false;
        }
        else if (csv.user_pve.state == 1)//代表关卡开放，正在进行中
        {
            Nor.gameObject.SetActive(true);
            Gray.gameObject.SetActive(false);
            Label = Nor.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("challenge");
            zhixing.gameObject.SetActive(true);
            Button_fight.isEnabled = true;
        }
        else if (csv.user_pve.state == 2)
        {
            Nor.gameObject.SetActive(true);
            Gray.gameObject.SetActive(false);
            Label = Nor.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("challenge");
            zhixing.gameObject.SetActive(true);
            Button_fight.isEnabled = true;
        }



    }
    /// <summary>
    /// Builds turnplate card i in grid index like GetPve_item_1, but with this prefab's label paths
    /// and OnTurnPlate as the handler.
    /// </summary>
    private void GetPve_item_2(int index, Pve csv, int i)
    {
        Transform obj = uigrid[index].transform.Find(i + string.Empty);
        csv.id = i;
        GameObject go = null;
        if (obj == null)
        {
            go = Instantiate(Resources.Load("Prefabs/UI/item/pve_item_2")) as GameObject;
        }
        else
        {
            go = obj.gameObject;
        }
        go.name = i + string.Empty;
        go.transform.parent = uigrid[index].transform;
        go.transform.localPosition = new Vector3(0, -330 * i, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        UILabel titleCount = go.transform.Find("title/Label_1").GetComponent<UILabel>();
        // The title shows a 1-based position from the pve_item format text, so card 0 reads as 1,
        // while the stage name label is hidden.
        titleCount.text = string.Format(Helper.GetLocalizationValue("pve_item"), i + 1);
        UILabel title = go.transform.Find("title/Label_2").GetComponent<UILabel>();
        title.text = csv.pve_item_name;
        title.gameObject.SetActive(false);
        UILabel Wheat = go.transform.Find("requirement/requirement_1/Label").GetComponent<UILabel>();
        Wheat.text = csv.cost_wheat_count + string.Empty;
        UILabel chime = go.transform.Find("time/Label_1").GetComponent<UILabel>();
        // Progress reads as done/needed turnplate runs, for example 2/3.
        chime.text = Helper.GetLocalizationValue("complete_count") + ":" + csv.user_pve.turnplate_times + "/" + csv.turnplate_need_times;//当前关卡PVE次数完成进度
        UILabel Money = go.transform.Find("award/requirement_1/Label").GetComponent<UILabel>();
        Money.text = csv.reward_silver + string.Empty;
        UILabel Exp = go.transform.Find("award/requirement_2/Label").GetComponent<UILabel>();
        Exp.text = csv.reward_exp + string.Empty;
        UILabel intro = go.transform.Find("guanqia_intro/Label").GetComponent<UILabel>();
        intro.text = csv.pve_item_desc;
        UIButton btn = go.transform.Find("Button_fight").GetComponent<UIButton>();
        btn.Data = csv;
        UIEventListener.Get(btn.gameObject).onClick = OnTurnPlate;
        SetTurnPlateBtn(csv, btn);
    }

    /// <summary>
    /// Sets a turnplate button: state 0 grey and disabled with "perform", 1 normal and enabled with
    /// "perform", 2 grey and disabled with "complete", so a finished turnplate cannot be run again.
    /// </summary>
    public void SetTurnPlateBtn(Pve csv, UIButton Button_fight)
    {
        Transform Nor = Button_fight.transform.Find("Nor");
        Transform Gray = Button_fight.transform.Find("Gray");
        Transform zhixing = Button_fight.transform.Find("zhixing");
        UILabel Label = null;
        if (csv.user_pve.state == 0)//代表关卡未开放
        {
            Nor.gameObject.SetActive(false);
            Gray.gameObject.SetActive(true);
            Label = Gray.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("perform");
            zhixing.gameObject.SetActive(false);

            Button_fight.isEnabled = false;
        }
        else if (csv.user_pve.state == 1)//代表关卡开放，正在进行中
        {
            Nor.gameObject.SetActive(true);
            Gray.gameObject.SetActive(false);
            Label = Nor.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("perform");
            zhixing.gameObject.SetActive(true);

            Button_fight.isEnabled = true;
        }
        else if (csv.user_pve.state == 2)
        {
            Nor.gameObject.SetActive(false);
            Gray.gameObject.SetActive(true);
            Label = Gray.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("complete");
            zhixing.gameObject.SetActive(false);

            Button_fight.isEnabled = false;
        }

    }



    #region PVE总进度刷新接口
    /// <summary>
    /// Puts fresh UserPve records into every stage of every principal, matching on principal,
    /// section and item id; stages with no match keep their old record, and with duplicate matches
    /// the last one wins.
    /// </summary>
    public void UpdatePveData(List<UserPve> userPveList)
    {
        foreach (var item in PveMainPage.GetPveList)
        {
            foreach (var pvePlot in item.mPvePlot)
            {
                foreach (var pve in pvePlot.List)
                {
                    foreach (var up in userPveList)
                    {
                        if (pve.pve_principal_id == up.pve_principal_id && pve.pve_section_id == up.pve_section_id && pve.pve_item_id == up.pve_item_id)
                        {
                            pve.user_pve = up;
                        }
                    }
                }
            }
        }
        // Refreshes the page only while it is the last page opened, keeping the same principal and
        // head and turning the grid animation on.
        if (GetLastPageTag() == Tags.pveItemUI)
        {
            Initialize(m_principal_id,m_index,mPvePlot,true);
        }
    }
    #endregion
    #region 轮盘请求
    /// <summary>
    /// Time of the last turnplate click that was accepted.
    /// </summary>
    float mTime;
    /// <summary>
    /// Sends a turnplate request for the clicked card; a click within 0.2 seconds of the last
    /// accepted one is ignored, so clicks at 5.0 and 5.15 send one request.
    /// </summary>
    public void OnTurnPlate(GameObject obj)
    {
        if (Time.time - mTime < 0.2f)
        {
            return;
        }
        mTime = Time.time;
        // No request is sent while Helper.isfull() returns true.
        if (Helper.isfull())
        {
            return;
        }
        var btn = obj.GetComponent<UIButton>();
        var data = (Pve)btn.Data;
        // Remembers the card so UpdateCompleteCount and UpdateGuan can find it again.
        m_BtnName = data.id + string.Empty;

        ISFSObject dt = new SFSObject();
        dt.PutUtfString("pve_uid", PveMainPage.GetPveKey(data));
        NetworkManager.Instance.SendRequest(dt, Comands.Turnplate, true, UpdateCompleteCount);
    }

    /// <summary>
    /// Handles the turnplate reply by sync_error: 0 success, 4 server mismatch, 5 already at the
    /// limit, 6 short of wheat; other codes do nothing.
    /// </summary>
    public void UpdateCompleteCount(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
         // Stored before the branch, so every reply replaces the level that UpdateGuan later
         // applies.
         mNewUserLv = dt.GetInt("newUserLv");
        Debug.Log(sync_error);
        if (sync_error == 0)
        {
            int result = dt.GetInt("result");
            int result_value = dt.GetInt("resultValue");
            
            Debug.Log(m_BtnName);
            Transform cardui = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
            Debug.Log(cardui.name);         
            UIButton fightButton = cardui.transform.Find("Button_fight").GetComponent<UIButton>();
            Pve csv = (Pve)fightButton.Data;
            // Progress goes up by one but never past the need: with need 3, times 2 becomes 3 and
            // times 3 stays 3.
            csv.user_pve.turnplate_times = csv.user_pve.turnplate_times >= csv.turnplate_need_times ? csv.turnplate_need_times : csv.user_pve.turnplate_times + 1;
            Debug.Log("csv.turnplate_need_times" + csv.turnplate_need_times + "csv.user_pve.turnplate_times" + csv.user_pve.turnplate_times);
            // Wheat is taken off locally using the card's cost.
            GlobalData.userInfo.wheat_count -= csv.cost_wheat_count;
            // Opens the TurnPlate page unless it is already the last page, handing over the reply,
            // the Pve and UpdateGuan as its finish callback.
            if (GetLastPageTag() != Tags.TurnPlateUI)
            {          
                TurnPlate mTurnPlate = (TurnPlate)OpenPage(Tags.TurnPlateUI, true);
                mTurnPlate.OpenTurnPlate(dt, fightButton.Data, UpdateGuan);
            }
        }
        //服务器异常
        else if (sync_error == 4)
        {
            ISFSObject tempdt = new SFSObject();
            tempdt.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            tempdt.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_60"));
            // Confirming the tip box passes the reply to UpdatePve, which reloads stage records
            // from it.
            SmallUI.Instance.PopUpTipBox(tempdt, dt, UpdatePve, null, 1);

        }
        else if (sync_error == 5)//服务器中的次数已经达到上限，客户端重置为完成状态
        {
            Debug.Log(m_BtnName);
            Transform cardui = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
            Debug.Log(cardui.name);         
            UIButton fightButton = cardui.transform.Find("Button_fight").GetComponent<UIButton>();
            Pve csv = (Pve)fightButton.Data;
            // The server says the limit is reached, so the card is marked done and processed at
            // once without the TurnPlate page.
            csv.user_pve.turnplate_times = csv.turnplate_need_times;
            UpdateGuan(csv);
        }

        else if (sync_error == 6)
        {
            // The reply may carry the server's wheat count, which replaces the local one before
            // the food shortage page opens.
            if (dt.ContainsKey("wheat_count"))
            {
                GlobalData.userInfo.wheat_count = dt.GetInt("wheat_count");
                UIManager.Instance.userinfoUI.UpdateWheat();
            }
            LackOfFoodUI loaddUI = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI, true);
            loaddUI.Initialize(1);
        }
    }

    /// <summary>
    /// Reloads stage records from a reply that holds "userpve" and rebuilds the current principal
    /// and head.
    /// </summary>
    private void UpdatePve(object obj)
    {
        ISFSObject dt = obj as ISFSObject;
        if (dt.ContainsKey("userpve"))
        {
            int principalId = m_principal_id;
            // Both fields are cleared first so Initialize sees a new principal: every grid is
            // wiped, and OnLoadPveItem does not return early on the same head.
            m_principal_id = -1;
            int index = m_index;
            m_index = -1;
            Helper.UpdateList<UserPve>(dt, "userpve", GlobalData.userPveList);
            Initialize(principalId,index,mPvePlot);
        }
    }

    /// <summary>
    /// Finishes a turnplate run for the card named m_BtnName: applies the new level, updates
    /// progress and, when done, unlocks the next card.
    /// </summary>
    private void UpdateGuan(object obj)
    {
        Transform cardui = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
        UIButton fightButton = cardui.transform.Find("Button_fight").GetComponent<UIButton>();
        Pve csv = (Pve)fightButton.Data;
        Debug.Log("level" + GlobalData.userInfo.level + "newUserLv" + mNewUserLv);
        ControlFight.mControlFight.SetLevel(mNewUserLv);
        //完成进度
        UILabel Label_1 = cardui.transform.Find("time/Label_1").GetComponent<UILabel>();
        Label_1.text = Helper.GetLocalizationValue("complete_count") + ":" + csv.user_pve.turnplate_times + "/" + csv.turnplate_need_times;





        // Reaching the needed count completes the card (state 2) and greys its button.
        if (csv.user_pve.turnplate_times >= csv.turnplate_need_times)
        {
            csv.user_pve.state = 2;
            Debug.Log("m_BtnName" + m_BtnName + "," + fightButton.name);

            SetTurnPlateBtn(csv, fightButton);
            int next = int.Parse(m_BtnName) + 1;
            // The next card is handled only if it exists in the grid; from card "1", next is 2,
            // which needs at least three children.
            if (next < uigrid[m_index].transform.childCount)
            {
                Transform cardui2 = uigrid[m_index].transform.Find((next) + string.Empty);
                UIButton btn = cardui2.Find("Button_fight").GetComponent<UIButton>();
                Pve pve_data = (Pve)btn.Data;
                // Only a locked next card is opened; a battle card also gets 2 attacks, and its
                // count label is set but kept hidden.
                if (pve_data.user_pve.state == 0)
                {
                    pve_data.user_pve.state = 1;
                    pve_data.user_pve.turnplate_times = 0;
                    if (pve_data.show_id != 0)
                    {
                        pve_data.user_pve.remain_attack_count = 2;
                        SetGuandiBtn(pve_data, btn);                       
                        UILabel Label_1_2 = cardui2.Find("time/Label_1").GetComponent<UILabel>();
                        Label_1_2.text = Helper.GetLocalizationValue("challenge_count") + ":" + pve_data.user_pve.remain_attack_count;

                        Label_1_2.gameObject.SetActive(false);
                    }
                    else
                    {
                        SetTurnPlateBtn(pve_data, btn);
                    }

                }
                // The scroll view then moves to the next card.
                mDraggablePanel[m_index].ScrollToItem(uigrid[m_index], next, 12.0f);
            }
        }
        Initialize();
    }
    #endregion
    /// <summary>
    /// 处理购买Pve挑战次数的回调
    /// </summary>
    /// <param name="dt"></param>
    private void HandleBuyPveNum(ISFSObject dt)
    {
        // sync_error 2 and any code other than 0 show different tip boxes; 0 adds attacks to the
        // card named m_BtnName.
        if (dt.GetInt("sync_error") == 2)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_message_13", null, null, null, 1, null);
        }
        else if (dt.GetInt("sync_error") == 0)
        {
            Transform cardui = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
            UIButton fightButton = cardui.transform.Find("Button_fight").GetComponent<UIButton>();
            Pve csv = (Pve)fightButton.Data;
            // The count goes up by 5 locally, so a stage at 0 shows 5.
            csv.user_pve.remain_attack_count += 5;
            Debug.Log(m_BtnName + "id" + PveMainPage.GetPveKey(csv) + "num" + csv.user_pve.remain_attack_count);
            UILabel Label_1 = cardui.transform.Find("time/Label_1").GetComponent<UILabel>();
            Label_1.text = Helper.GetLocalizationValue("challenge_count") + ":" + csv.user_pve.remain_attack_count;
            Label_1.gameObject.SetActive(true);

            // When the reply has user info, it replaces the global record, but the local wheat and
            // shiqi counts are copied back over it.
            if (dt.ContainsKey("userinfo"))
            {
                int wheat = GlobalData.userInfo.wheat_count;
                int wshi = GlobalData.userInfo.shiqi_count;
                ISFSObject sfsdt = dt.GetSFSObject("userinfo");
                GlobalData.userInfo = new UserInfo(sfsdt);
                GlobalData.userInfo.wheat_count = wheat;
                GlobalData.userInfo.shiqi_count = wshi;
            }
            Initialize();
        }
        else
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_message_8", null, null, null, 1, null);
        }
    }
}
