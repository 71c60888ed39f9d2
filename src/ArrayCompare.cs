/*
 * Builds the end-of-battle comparison panel with two tabs: the hero lineups of both sides, and
 * their cottages. Init hides the win display and shows the win or loss icon. It hides the first
 * two buttons in Pvp, empties both grids, then builds the hero tab. Each tab fills its grid only
 * while that grid has no children, so switching tabs reuses rows already built. Clicks are routed
 * to OnEnd by the button's GameObject name: "0" and "1" switch tabs, and any other number closes
 * the panel and opens the victory or failure screen.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class ArrayCompare : BaseUI
{
    /// <summary>
    /// Index 0 holds the hero rows and index 1 the cottage rows; mBack and mDraggablePanel use the
    /// same indices.
    /// </summary>
    public Transform[] uigrid;
    /// <summary>
    /// Index 0 is shown when Result is 1 and index 1 for every other result.
    /// </summary>
    public GameObject[] mIcon;
    public UIButton[] mBtn;
    public GameObject[] mBack;

    /// <summary>
    /// Entries 0 to 2 take a name, a level text and a total fc for the player side; mDefendLabel
    /// takes the same for the opponent.
    /// </summary>
    public UILabel[] mAttackLabel;
    public UILabel[] mDefendLabel;

    public UIScrollView[] mDraggablePanel;

    /// <summary>
    /// Plain assignment replaces any earlier handler, so calling this more than once does not add
    /// duplicate OnEnd calls.
    /// </summary>
    public void RegisterDel()
    {
        for (int i = 0; i < mBtn.Length; i++)
        {
            UIEventListener.Get(mBtn[i].gameObject).onClick = OnEnd;
        }
    }


    public void Init()
    {

        // Hides the win object while this panel is up; OnEnd turns it back on when the panel
        // closes after a win.
        ControlFight.mControlFight.mVictoryNew.mVictoryStyle.m_Win.gameObject.gameObject.SetActive(false);
        if (ControlFight.mBattleData.Result == 1)
        {
            mIcon[0].gameObject.SetActive(true);
            mIcon[1].gameObject.SetActive(false);
        }
        else
        {
            mIcon[0].gameObject.SetActive(false);
            mIcon[1].gameObject.SetActive(true);
        }

        ControlFight.Log(uigrid[0].transform.childCount);
        if (ControlFight.mControlFight.mType == ControlFight.BattleType.Pvp)
        {
            mBtn[1].gameObject.SetActive(false);
            mBtn[0].gameObject.SetActive(false);

        } else
        {
            mBtn[0].gameObject.SetActive(true);
            mBtn[1].gameObject.SetActive(true);
        }
            // DestroyImmediate is needed because Destroy only takes effect at the end of the
            // frame, so childCount would never drop and the loop would not end. The grids must be
            // empty, or the Update methods would skip rebuilding and show the last battle's rows.
            while (uigrid[0].transform.childCount > 0)
        {
            GameObject.DestroyImmediate(uigrid[0].transform.GetChild(0).gameObject);
        }
        while (uigrid[1].transform.childCount > 0)
        {
            GameObject.DestroyImmediate(uigrid[1].transform.GetChild(0).gameObject);
        }

        UpdateHeroInfo();

    }

    /// <summary>
    /// Shows the hero tab; it builds one row per index up to the longer lineup, fills each half
    /// with a card, fc and name, and sums fc per side for the header labels.
    /// </summary>
    public void UpdateHeroInfo()
    {

        uigrid[0].gameObject.SetActive(true);
        mBack[0].gameObject.SetActive(true);
        uigrid[1].gameObject.SetActive(false);
        mBack[1].gameObject.SetActive(false);
        // Once rows exist, the header labels are also left as they are.
        if (uigrid[0].transform.childCount > 0)
        {
            return;
        }
        List<HeroData> def = null;
        List<HeroData> attack = null;
        bool is_atk = false;
        bool is_def = false;
        // Despite the names, "def" fills the "attack" half of each row prefab and "attack" the
        // "defend" half. IntAttackList always holds the local player's heroes, so when defending
        // "def" gets the opponent's IntDefendList, whose levels are hidden below.
        if (ControlFight.mControlFight.is_def)
        {
            def = ControlFight.mBattleData.IntDefendList;
            attack = ControlFight.mBattleData.IntAttackList;
            is_atk = false;
            is_def = true;
        }
        else
        {
            def = ControlFight.mBattleData.IntAttackList;
            attack = ControlFight.mBattleData.IntDefendList;
            is_def = false;
            is_atk = true;
        }

        // With 5 heroes on one side and 3 on the other, 5 rows are built and rows 3 and 4 hide the
        // shorter side's half.
        int max = (def.Count > attack.Count ? def.Count : attack.Count);
        int def_ap = 0;
        int attack_ap = 0;
        for (int i = 0; i < max; i++)
        {
            var row = GameObject.Instantiate(Resources.Load("Battle/Prefabs/UI/ArrayCompare/HERO")) as GameObject;
            row.name = i.ToString();
            row.transform.parent = uigrid[0];
            // Rows are stacked 205 units apart downward, so row 2 sits at y = -410.
            row.transform.localPosition = new Vector3(0, -205 * i, 0);
            row.transform.localScale = Vector3.one;
            row.SetActive(true);
            var attack_tran = row.transform.Find("attack");
            if (i < def.Count)
            {
                var card = attack_tran.transform.Find("card");
                var hero = def[i].hero;
                // Outside Pvp, WgPve and Ycls, the real level is always shown. In those three
                // types this half is drawn with level 0 unless is_atk is true.
                if (ControlFight.mControlFight.mType != ControlFight.BattleType.Pvp && ControlFight.mControlFight.mType != ControlFight.BattleType.WgPve && ControlFight.mControlFight.mType != ControlFight.BattleType.Ycls)
                {
                    Helper.UpdateHero(card, hero, def[i].level, true);
                }
                else if (!is_atk){
                    Helper.UpdateHero(card, hero,0, true);
                }
                else
                {
                    Helper.UpdateHero(card, hero, def[i].level, true);
                }
                
                var info = row.transform.Find("attack/info");
                var ap = info.Find("ap/Label_ap").GetComponent<UILabel>();
                ap.text = def[i].fc + "";
                // Sums fc for this half, e.g. 100 + 250 gives 350, shown later as the self total.
                def_ap += def[i].fc;
                var name = info.Find("Label_name").GetComponent<UILabel>();
                name.text = hero.name;
            }
            else
            {
                attack_tran.gameObject.SetActive(false);
            }

            var defend_tran = row.transform.Find("defend");
            if (i < attack.Count)
            {
                var card = defend_tran.transform.Find("card");
                var hero = attack[i].hero;
                // Same rule for the other half, keyed on is_def instead of is_atk.
                if (ControlFight.mControlFight.mType != ControlFight.BattleType.Pvp && ControlFight.mControlFight.mType != ControlFight.BattleType.WgPve && ControlFight.mControlFight.mType != ControlFight.BattleType.Ycls)
                {
                    Helper.UpdateHero(card, hero, attack[i].level, true);
                }
                else if (!is_def)
                {
                    Helper.UpdateHero(card, hero, 0, true);
                }else
                {
                    Helper.UpdateHero(card, hero, attack[i].level, true);
                }
                var info = row.transform.Find("defend/info");
                var ap = info.Find("ap/Label_ap").GetComponent<UILabel>();
                ap.text = attack[i].fc + "";
                attack_ap += attack[i].fc;
                var name = info.Find("Label_name").GetComponent<UILabel>();
                name.text = hero.name;
            }
            else
            {
                defend_tran.gameObject.SetActive(false);
            }


        }
        // Called after all rows exist so the scroll view recalculates over the new content.
        mDraggablePanel[0].ResetPosition();

        // Slot 0 is the name, 1 the level text and 2 the fc total; self goes to mAttackLabel and
        // enemy to mDefendLabel.
        string[] self = new string[3];
        string[] enemy = new string[3];
        Debug.Log(ControlFight.mControlFight.mType);
        // When defending, the logged-in user's name and level go to the enemy labels with
        // attack_ap, and item_name fills the self side with def_ap.
        if (ControlFight.mControlFight.is_def)
        {
            enemy[0] = GlobalData.userInfo.user_name;
            enemy[1] = "LV"+GlobalData.userInfo.level;
            enemy[2] = attack_ap + "";


            self[0] = ControlFight.mControlFight.item_name;
            if (ControlFight.mControlFight.mType != ControlFight.BattleType.Pvp && ControlFight.mControlFight.mType != ControlFight.BattleType.WgPve && ControlFight.mControlFight.mType != ControlFight.BattleType.Ycls)
            {
                self[1] = "LV" + ControlFight.mControlFight.item_level;
            } else
            {
                // Level text is blank in Pvp, WgPve and Ycls, matching the hidden card levels;
                // otherwise it reads like "LV12".
                self[1] = string.Empty;
            }
            self[2] = def_ap+"";
        }
        else
        {
            self[0] = GlobalData.userInfo.user_name;
            self[1] = "LV" + GlobalData.userInfo.level;
            self[2] = def_ap + "";

            enemy[0] = ControlFight.mControlFight.item_name;
            if (ControlFight.mControlFight.mType != ControlFight.BattleType.Pvp && ControlFight.mControlFight.mType != ControlFight.BattleType.WgPve && ControlFight.mControlFight.mType != ControlFight.BattleType.Ycls)
            {
                enemy[1] = "LV" + ControlFight.mControlFight.item_level;
            }
            else
            {
                enemy[1] = string.Empty;
            }
            enemy[2] = attack_ap + "";
        }
        mAttackLabel[0].text = self[0];
        mAttackLabel[1].text = self[1];
        mAttackLabel[2].text = self[2];

        mDefendLabel[0].text = enemy[0];
        mDefendLabel[1].text = enemy[1];
        mDefendLabel[2].text = enemy[2];

    }

    /// <summary>
    /// Shows the cottage tab with the same row layout, using the Shanzai prefab and building data,
    /// with no power totals and no level hiding.
    /// </summary>
    public void UpdateSZInfo()
    {
        uigrid[0].gameObject.SetActive(false);
        mBack[0].gameObject.SetActive(false);
        uigrid[1].gameObject.SetActive(true);
        mBack[1].gameObject.SetActive(true);
        // Already built rows are only shown again, never refreshed.
        if(uigrid[1].transform.childCount > 0)
        {
            return;
        }
        List<UserCottage> def = null;
        List<UserCottage> attack = null;
        if(ControlFight.mControlFight.is_def)
        {
            def = ControlFight.mBattleData.mEnemyCottageList;
            attack = ControlFight.mBattleData.mUserCottageList;
        }else
        {
            def = ControlFight.mBattleData.mUserCottageList;
            attack = ControlFight.mBattleData.mEnemyCottageList;
        }

        int max = (def.Count > attack.Count ? def.Count : attack.Count);
        for (int i = 0; i < max; i++)
        {
            var row = GameObject.Instantiate(Resources.Load("Battle/Prefabs/UI/ArrayCompare/Shanzai")) as GameObject;
            row.name = i.ToString();
            row.transform.parent = uigrid[1];
            // Rows are 165 units apart, so row 3 sits at y = -495.
            row.transform.localPosition = new Vector3(0, -165 * i, 0);
            row.transform.localScale = Vector3.one;
            row.SetActive(true);
            var attack_tran = row.transform.Find("attack");
            if (i < def.Count)
            {
                var card = attack_tran.transform.Find("card");
                var building = def[i].building;
                Debug.Log("icon" + building.icon);
                // This local mIcon hides the mIcon field inside the block; the win/loss icons are
                // not touched.
                UISprite mIcon = card.transform.Find("portrait").GetComponent<UISprite>();
                mIcon.spriteName = Helper.GetShanzhaiById(building.type);
                var info = row.transform.Find("attack/info");
                var lv = info.Find("lv").GetComponent<UILabel>();
                lv.text = "Lv"+def[i].level;
                var name = info.Find("name").GetComponent<UILabel>();
                name.text = building.name;
            }
            else
            {
                attack_tran.gameObject.SetActive(false);
            }

            var defend_tran = row.transform.Find("defend");
            if (i < attack.Count)
            {
                var card = defend_tran.transform.Find("card");
                var building = attack[i].building;
                UISprite mIcon = card.transform.Find("portrait").GetComponent<UISprite>();
                mIcon.spriteName = Helper.GetShanzhaiById(building.type);
                var info = row.transform.Find("defend/info");
                var lv = info.Find("lv").GetComponent<UILabel>();
                lv.text = "Lv" + attack[i].level;
                var name = info.Find("name").GetComponent<UILabel>();
                name.text = building.name;
            }
            else
            {
                defend_tran.gameObject.SetActive(false);
            }


        }

        mDraggablePanel[1].ResetPosition();
    }


    /// <summary>
    /// int.Parse throws FormatException if a registered button's name is not an integer.
    /// </summary>
    public void OnEnd(GameObject obj)
    {
        int t = int.Parse(obj.name);
        if (t == 0)
        {
            UpdateHeroInfo();
        }else if(t == 1)
        {
            UpdateSZInfo();
        }
        else
        {
            // The panel hides itself before showing the result screen.
            this.gameObject.SetActive(false);
            // Any result other than 1, including 0, 2 and 3, leads to the failure panel.
            if (ControlFight.mBattleData.Result == 1)
            {
                ControlFight.mControlFight.mVictoryNew.mVictoryStyle.m_Win.gameObject.gameObject.SetActive(true);

                ControlFight.mControlFight.SetVictoryNew(true, false);
            }else
            {
                ControlFight.mControlFight.mMissionFailNew.gameObject.SetActive(true);
            }
        }
    }
}
