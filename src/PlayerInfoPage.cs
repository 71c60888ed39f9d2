/*
 * Fills a player summary page from the global user data. On Initialize it resets the scroll panel,
 * then writes basic, battle and building stats into the inherited labels array by fixed index.
 * Level limits come from GlobalData.LevelList, keyed by the level number as a string. The wheat
 * and shiqi countdowns use timers read from the GameController object found by tag. The two
 * buttons open either the VIP page or the previous page and initialize whichever page they open.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfoPage : BaseUI
{
    public UIScrollView dragPanel;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Initialize()
    {
        base.Initialize();

        //==================================
        //由于拖动层的位置在武将形象中会动态改变
        //所以需要在每次打开时重置
        dragPanel.ResetPosition();

        UserInfo userinfo = GlobalData.userInfo;

        // Each section writes its own fixed slots in labels: 0 to 13 for basic stats, 14 to 19 for
        // battle stats and 20 to 26 for buildings.
        UpdateBasicInfo(userinfo);
        UpdateBattleInfo(userinfo);
        UpdateBuildingInfo();
    }

    //更新基本属性
    private void UpdateBasicInfo(UserInfo userinfo)
    {
        labels[0].text = userinfo.user_name;
        labels[1].text = userinfo.id.ToString();
        labels[2].text = userinfo.level.ToString();

        //获取等级配置文件
        Level lv = (Level)GlobalData.LevelList[userinfo.level.ToString()];

        // The cap comes from the current level's entry. Below the cap, the experience target is
        // the next level's require_exp; at or above it, the cap level's own entry is reused, so no
        // key above the cap is looked up.
        int maxLv = lv.max_level;

        Level nextLv = null;

        if (userinfo.level < maxLv)
        {
            nextLv = (Level)GlobalData.LevelList[(userinfo.level + 1).ToString()];
        }
        else
        {
            nextLv = (Level)GlobalData.LevelList[maxLv.ToString()];
        }

        labels[3].text = userinfo.exp + "/" + nextLv.require_exp;


        string res = string.Empty;
        //显示在游戏中的银币值
        if (userinfo.silver_count > lv.max_silver_num)
        {
            // Only a count strictly above the level's max_silver_num is replaced by the fixed
            // text; a count equal to the cap still shows its number.
            res = "999999...";
        }
        else
        {
            res = userinfo.silver_count.ToString();
        }
        labels[4].text = res;


        string gold = string.Empty;

        //显示在游戏中的元宝值
        if (userinfo.gold_count > lv.max_gold_num)
        {
            // Same rule as silver, using max_gold_num.
            gold = "999999...";
        }
        else
        {
            gold = userinfo.gold_count.ToString();
        }
        labels[5].text = gold.ToString();


        //从游戏控制器中获得粮食和食器的时间信息
        GameController gameController = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<GameController>();
        //更新粮食和食器
        UpdateWheatAndShiqi(userinfo, lv, gameController.plus_wheat_timer, gameController.plus_shiqi_timer);

    }

    //更新粮食和食器
    public void UpdateWheatAndShiqi(UserInfo userinfo, Level lvData , float plus_wheat_timer, float plus_shiqi_timer)
    {

        labels[6].text = userinfo.wheat_count.ToString();
        labels[7].text = "/" + lvData.max_wheat_count;

        #region 粮食

        //已经达到粮食上限，显示空值
        if (userinfo.wheat_count >= lvData.max_wheat_count)
        {
            labels[8].text = "--：--";
            labels[9].text = "--：--：--";
        }
        else
        {
            int one;
            // one is the seconds left until the next unit, truncated to int. A timer past the
            // interval clamps it to 0 instead of going negative.
            if (plus_wheat_timer <= lvData.plus_wheat_time)
            {
                one = (int)(lvData.plus_wheat_time - plus_wheat_timer);
            }
            else
            {
                one = 0;
            }

            labels[8].text = Helper.GetFormatTime(one);



            //从配置文件中获取单倍时间
            int second = one + (lvData.max_wheat_count - userinfo.wheat_count - 1) * lvData.plus_wheat_time;


            labels[9].text = Helper.GetFormatTime(second);
        }
        #endregion

        labels[10].text = userinfo.shiqi_count.ToString();
        labels[11].text = "/" + lvData.max_shiqi_count;


        #region 食器

        //已经达到食器上限，显示空值
        if (userinfo.shiqi_count >= lvData.max_shiqi_count)
        {

            labels[12].text = "--：--";
            labels[13].text = "--：--：--";
        }
        else
        {

            int one;
            // Same countdown logic as wheat, using the shiqi count, cap, interval and timer.
            if (plus_shiqi_timer <= lvData.plus_shiqi_time)
            {
                one = (int)(lvData.plus_shiqi_time - plus_shiqi_timer);
            }
            else
            {
                one = 0;
            }

            labels[12].text = Helper.GetFormatTime(one);



            //从配置文件中获取单倍时间
            int second = one + (lvData.max_shiqi_count - userinfo.shiqi_count - 1) * lvData.plus_shiqi_time;


            labels[13].text = Helper.GetFormatTime(second);
        }


        #endregion
    }


    //更新战斗属性
    private void UpdateBattleInfo(UserInfo userinfo)
    {
        //获取当前阵型
        int lineupIndex = userinfo.cur_line_up;

        //获取阵型中的武将列表
        List<UserHero> list = Helper.GetUserHeroListByLineup(lineupIndex);

        //计算总攻击力，总防御力
        int attacks = 0;
        int defenses = 0;

        // Called once for the lineup, before any hero's properties are read in the loop below.
        Helper.UpdateSetSkillPlusFactor(lineupIndex);

        foreach (UserHero uh in list)
        {
            int attack = 0;
            int defense = 0;

            // Each hero's attack and defense come back through the ref arguments, which are reset
            // to 0 first. They are summed into the lineup totals shown in labels 14 and 15.
            Helper.GetUserHeroProperties(ref attack, ref defense, uh, Skill_System_SetStatus.Battle_Power);

            attacks += attack;
            defenses += defense;
        }


        labels[14].text = attacks.ToString();
        labels[15].text = defenses.ToString();

        labels[16].text = userinfo.attack_count.ToString();
        labels[17].text = userinfo.defense_count.ToString();

        // With no attacks the rate shows 100% instead of dividing by zero.
        if (userinfo.attack_count == 0)
        {
            labels[18].text = "100%";
        }
        else
        {
            // Float arithmetic avoids integer division, and the result is truncated: 7 wins of 9
            // gives 77.7 and shows 77%.
            labels[18].text = (int)((userinfo.attack_win_count * 1f) / (userinfo.attack_count * 1f) * 100) + "%";
        }

        if (userinfo.defense_count == 0)
        {
            labels[19].text = "100%";
        }
        else
        {
            labels[19].text = (int)((userinfo.defense_win_count * 1f) / (userinfo.defense_count * 1f) * 100) + "%";
        }
    }

    //更新建筑属性
    public void UpdateBuildingInfo()
    {
        //建筑数目
        labels[20].text = GlobalData.UserCottageList.Count.ToString();
        //当前银币/分钟
        int silver = 0;

        foreach (UserCottage uc in GlobalData.UserCottageList)
        {
            // A cottage whose two resource slots both produce Silver adds both totals.
            if (uc.building.produce_resource_1 == "Silver")
            {
                silver += uc.res_1_total_num;
            }

            if (uc.building.produce_resource_2 == "Silver")
            {
                silver += uc.res_2_total_num;
            }
        }

        labels[21].text = silver.ToString();


        //5个收集类型
        SetCollectNum(labels[22], 5);
        // The types are written in the order 5, 1, 2, 3, 4 into labels 22 to 26.
        SetCollectNum(labels[23], 1);
        SetCollectNum(labels[24], 2);
        SetCollectNum(labels[25], 3);
        SetCollectNum(labels[26], 4);
    }


    //设置收集功能
    private void SetCollectNum(UILabel lbl, int type)
    {
        //根据收集的类型获得建筑信息
        UserCottage uc = Helper.GetUserCottageByType(type);

        //已经拥有了建筑
        if (uc != null)
        {
            bool silver = false;

            // Only resource slot 1 is checked, so an owned cottage whose slot 1 is not Silver
            // shows 0 even if slot 2 is.
            if (uc.building.produce_resource_1 == "Silver")
            {
                silver = true;
            }

            if (silver)
            {
                lbl.text = Helper.GetLocalizationValue("present_numb") + uc.res_1_num.ToString();
            }
            else
            {
                lbl.text = Helper.GetLocalizationValue("present_numb") + "0";
            }
        }
        else
        {
            // A type with no cottage shows the no_activate text instead of a count.
            lbl.text = Helper.GetLocalizationValue("no_activate");
        }
    }

    //=========================
    //按钮
    //=========================
    public void OnVIPDetailAction(GameObject sender)
    {
        VipPage page = (VipPage)OpenFunctionPage(Tags.vipPage);
        // Initialize is called right after opening so the VIP page fills its content.
        page.Initialize();
    }

    public void OnReturnAction(GameObject sender)
    {
        // The current page is closed first; then the previous page is reopened and initialized so
        // it refreshes its display.
        CloseCurrentPage(true, Config.IsDestroy);

        BaseUI ui = OpenPreviousPage();

        ui.Initialize();

    }
}
