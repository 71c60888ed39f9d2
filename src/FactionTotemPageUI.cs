/*
 * Shows the faction's totems and the heroes chosen to be consumed in an infusion, and sends that
 * infusion to the server. Initialize requests the totem list. Its reply rebuilds
 * GlobalData.userFactionTotemList and draws each totem's level, experience bar, boost countdown
 * and function value. Hero slots and the expected-gain labels come from beFuLingHeroList, which
 * the hero picker page is given. HandleFuLing applies the server result to shared global data and
 * starts FactionTotemPageAnimation, whose last step calls SelfInitialize to redraw.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FactionTotemPageUI : BaseUI
{
    /// <summary>
    /// Faction passed to Initialize; HandleFuLing writes per-type boost factors and start times
    /// into it, and SelfInitialize does nothing while it is null.
    /// </summary>
    private UserFaction cur_uf;
    // 正在附灵的图腾
    private UserFactionTotem fuLingTotem;
    // 图腾动画类
    private FactionTotemPageAnimation ftpAnim;

    // 图腾节点的左右顺序
    public Transform[] totemTransArr = new Transform[4];
    // 英雄节点的左右顺序
    public Transform[] heroTransArr = new Transform[3];

    // 英雄列表
    private List<UserHero> beFuLingHeroList = new List<UserHero>(3);
    // Totem id to the boost start time whose expiry has already been requested
    private Dictionary<int, int> expiredTotemRequests = new Dictionary<int, int>();
    /// <summary>
    /// Toast text built by HandleFuLing and shown by FactionTotemPageAnimation.RefreshUI after the
    /// animation; an empty string shows no toast.
    /// </summary>
    public string fuLingResultStr = string.Empty;

    public int BeFuLingHeroCount
    {
        get
        {
            return beFuLingHeroList.Count;
        }
    }

    /// <summary>
    /// Zero-based slot of the last infused totem, from totem_type: type 3 gives 2. Before any
    /// infusion it returns 0, the same as type 1.
    /// </summary>
    public int FuLingTotemIndex
    {
        get
        {
            if (fuLingTotem != null)
            {
                return fuLingTotem.totem_type - 1;
            }
            return 0;
        }
    }
    #region Initialize UI

    protected override void Awake()
    {
        base.Awake();
        // The animation component must sit on this same object, since it finds this class there
        // with GetComponent.
        ftpAnim = thisTrans.GetComponent<FactionTotemPageAnimation>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Add event handle here
        UIEventListener.Get(buttons[0]).onClick += OnOpenExplainPageAction;
        UIEventListener.Get(buttons[1]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[2]).onClick += OnFuLingAction;

        // A slot's info button opens the picker to swap that hero and its plus button opens it to
        // add one.
        foreach (Transform t in heroTransArr)
        {
            Transform info_btn = t.Find("info_button");
            Transform plus_btn = t.Find("plus_button");
            UIEventListener.Get(info_btn.gameObject).onClick += OnReplaceHeroAction;
            UIEventListener.Get(plus_btn.gameObject).onClick += OnAddHeroAction;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Remove event handle here
        foreach (Transform t in heroTransArr)
        {
            Transform info_btn = t.Find("info_button");
            Transform plus_btn = t.Find("plus_button");
            UIEventListener.Get(info_btn.gameObject).onClick = null;
            UIEventListener.Get(plus_btn.gameObject).onClick = null;
        }

        //对非静态变量初始化 需要清空标签也是
        isRefresh = false;
    }

    public void Initialize(UserFaction uf, List<UserHero> heroList, bool isReset = true) {
        base.Initialize();
        cur_uf = uf;
        ISFSObject data = SFSObject.NewInstance();
        // Totems are drawn only when HandleGetTotemList runs, while the hero slots below change at
        // once.
        NetworkManager.Instance.SendRequest(data, Comands.totemList, true, HandleGetTotemList);

        // All slots start empty (plus shown, info hidden); filled slots are switched back below
        // only on the non-reset path.
        foreach (Transform t in heroTransArr)
        {
            Transform info_btn = t.Find("info_button");
            Transform plus_btn = t.Find("plus_button");

            info_btn.gameObject.SetActive(false);
            plus_btn.gameObject.SetActive(true);
        }

        // isReset, true by default, clears the selection and labels; SelfInitialize uses the
        // default, so after an infusion the consumed heroes leave the selection.
        if (isReset)
        {
            labels[0].text = string.Empty;
            labels[1].text = GlobalData.userInfo.faction_contribution.ToString();
            labels[2].text = "+0";

            beFuLingHeroList.Clear();
        }
        else
        {
            if (heroList != null && heroList.Count > 0)
            {
                // The given list replaces the field by reference; a null or empty list keeps the
                // current selection.
                this.beFuLingHeroList = heroList;
            }

            int min_value = 0;
            int max_value = 0;
            int contribution = 0;

            int beFuLingHeroCount = beFuLingHeroList.Count;
            // Fills slots left to right and sums each hero's star-level range and contribution,
            // keyed "grade_level": ranges 5–10 and 3–6 give "+8~+16".
            for (int i = 0; i < beFuLingHeroCount; i++)
            {
                UserHero hero = beFuLingHeroList[i];

                Transform info_btn = heroTransArr[i].Find("info_button");
                Transform plus_btn = heroTransArr[i].Find("plus_button");
                plus_btn.gameObject.SetActive(false);

                UpdateHeroItems(info_btn, hero, false);

                StarLevel sl = (StarLevel)GlobalData.starLevelList[hero.hero.grade + "_" + hero.level];
                min_value += sl.intensify_totem_min;
                max_value += sl.intensify_totem_max;
                contribution += sl.get_faction_contribution;
            }

            if (beFuLingHeroCount > 0)
            {
                labels[0].text = string.Format(Helper.GetLocalizationValue("totem_lingxi_plus"), ("+" + min_value + "~+" + max_value));
                labels[1].text = GlobalData.userInfo.faction_contribution.ToString();
                labels[2].text = "+" + contribution;
            }
        }

        isRefresh = true;
    }

    public void SelfInitialize()
    {
        // Redraws with the stored faction and selection.
        if (cur_uf != null)
        {
            Initialize(cur_uf, beFuLingHeroList);
        }
    }

    #endregion

    #region Network Callback Methods

    private void HandleGetTotemList(ISFSObject dt)
    {
        // A reply without "totems" returns to the faction page instead of drawing anything.
        if (dt.ContainsKey("totems"))
        {
            ISFSArray itemArr = dt.GetSFSArray("totems");

            int count = itemArr.Size();
            // The global list is cleared only when the reply has at least one totem, so an empty
            // array keeps the old entries.
            if (count > 0)
            {
                GlobalData.userFactionTotemList.Clear();
            }

            for (int i = 0; i < count; i++)
            {
                ISFSObject itemObj = itemArr.GetSFSObject(i);

                UserFactionTotem uft = new UserFactionTotem(itemObj);
                GlobalData.userFactionTotemList.Add(uft);
            }

            if (dt.ContainsKey("faction"))
            {
                ISFSObject factionObj = dt.GetSFSObject("faction");
                GlobalData.myUserFaction = new UserFaction(factionObj);
            }

            // update my totems
            UpdateTotems();
        }
        else
        {
            BaseUI.CloseCurrentPage(true, true);
            FactionPageUI fpUI = (FactionPageUI)BaseUI.OpenPreviousPage();
            fpUI.Initialize();
        }
    }

    private void UpdateTotems()
    {
        // Each totem is drawn on the node whose name equals its totem_type, so node names must be
        // type numbers; totems with no matching node are skipped.
        for (int i = 0; i < GlobalData.userFactionTotemList.Count; i++)
        {
            UserFactionTotem uft = GlobalData.userFactionTotemList[i];

            Transform totemTrans = null;
            foreach (Transform t in totemTransArr)
            {
                if (t.name == uft.totem_type.ToString())
                {
                    totemTrans = t;
                    break;
                }
            }

            if (totemTrans != null)
            {
                UpdateTotem(uft, totemTrans);
            }
        }
    }

    /// <summary>
    /// Recomputes every boost countdown from the current time.
    /// </summary>
    protected override void RefreshUI()
    {
        base.RefreshUI();
        UpdateTotems();
    }

    private void UpdateTotem(UserFactionTotem ufTotem, Transform totemTrans)
    {
        Transform build = totemTrans.Find("build");
        Transform disable = totemTrans.Find("disable");

        Transform thisTotem = null;
        // Level 0 shows the disable node; higher levels show build, which alone has the countdown.
        if (ufTotem.totem_level > 0)
        {
            build.gameObject.SetActive(true);
            disable.gameObject.SetActive(false);

            thisTotem = build;
            var time_label = thisTotem.Find("time/time").GetComponent<UILabel>();
            // Remaining seconds = configured duration minus time since f_start_time: duration 3600
            // with 1000 elapsed leaves 2600, shown "00:43:20".
            int left_time = GlobalData.factionConfig.faction_totem_f_time - (Helper.GetCurrentTime() - ufTotem.f_start_time);
            if (left_time > 0)
            {
                TimeSpan ts = new TimeSpan(0, 0, left_time);
                // Hours include whole days so they can pass 24: 90000 seconds shows "25:00:00";
                // each part is padded to two digits.
                string hour_str = ((ts.Days * 24) + ts.Hours).ToString().Length < 2 ? "0" + ((ts.Days * 24) + ts.Hours) : (ts.Days * 24) + ts.Hours + "";
                string min_str = ts.Minutes.ToString().Length < 2 ? "0" + ts.Minutes : ts.Minutes + "";
                string sec_str = ts.Seconds.ToString().Length < 2 ? "0" + ts.Seconds : ts.Seconds + "";
                time_label.text = hour_str + ":" + min_str + ":" + sec_str;
            }
            else
            {
                time_label.text = "00:00:00";

                // Once the timer runs out the list is fetched again, once for each expired boost.
                int requested_time;
                // Keyed by totem id with the boost start time, so repeated redraws of one expired
                // boost send no more requests, while a later boost on that totem can send one
                // again.
                if (!expiredTotemRequests.TryGetValue(ufTotem.id, out requested_time) || requested_time != ufTotem.f_start_time)
                {
                    expiredTotemRequests[ufTotem.id] = ufTotem.f_start_time;
                    ISFSObject data = SFSObject.NewInstance();
                    NetworkManager.Instance.SendRequest(data, Comands.totemList, true, HandleGetTotemList);
                }
            }
        }
        else
        {
            build.gameObject.SetActive(false);
            disable.gameObject.SetActive(true);
            thisTotem = disable;
        }

        Transform function = totemTrans.Find("function");
        UITexture totemBG = thisTotem.Find("bg").GetComponent<UITexture>();
        totemBG.mainTexture = Resources.Load<Texture>("Textures/" + ufTotem.totem.totem_icon);

        UISlider exp = thisTotem.Find("exp").GetComponent<UISlider>();
        UILabel lv_lb = exp.transform.Find("Label").GetComponent<UILabel>();
        lv_lb.text = ufTotem.totem_level.ToString();
        // At max level the bar is full; otherwise it is current experience over the next level's
        // required experience, keyed "type_level": 30 of 120 gives 0.25.
        if (ufTotem.totem_level >= ufTotem.totem.max_level)
        {
            exp.value = 1;
        }
        else
        {
            Totem nextTotem = (Totem)GlobalData.totemList[ufTotem.totem_type + "_" + (ufTotem.totem_level + 1)];
            exp.value = (ufTotem.totem_exp * 1.0f) / (nextTotem.require_exp * 1.0f);
        }

        UILabel function_lb = function.Find("label").GetComponent<UILabel>();
        // function_parm_1 is shown as a rounded percentage: 0.25 shows "25%".
        function_lb.text = Mathf.RoundToInt(ufTotem.totem.function_parm_1 * 100f) + "%";
    }

    #endregion

    #region Clicked Event Methods

    private void OnOpenExplainPageAction(GameObject sender)
    {
    }

    private void OnReturnAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(true, true);
        FactionPageUI fpUI = (FactionPageUI)BaseUI.OpenPreviousPage();
        fpUI.Initialize();
    }

    private void OnFuLingAction(GameObject sender)
    {
        if (beFuLingHeroList.Count > 0)
        {
            // 判断是否图腾全部达到最大等级
            bool isGreaterEqualMaxLv = true;
            // Stops at the first totem below max level; with an empty totem list the flag stays
            // true and the max-level toast shows.
            foreach (UserFactionTotem uft in GlobalData.userFactionTotemList)
            {
                isGreaterEqualMaxLv &= uft.totem_level >= uft.totem.max_level;
                if (!isGreaterEqualMaxLv)
                {
                    break;
                }
            }

            if (!isGreaterEqualMaxLv)
            {
                ISFSObject data = SFSObject.NewInstance();
                int count = beFuLingHeroList.Count;
                int[] ids = new int[count];
                for (int i = 0; i < count; i++)
                {
                    ids[i] = beFuLingHeroList[i].id;
                }
                // Only hero ids are sent; every local change comes from the reply in HandleFuLing.
                data.PutIntArray("ids", ids);
                NetworkManager.Instance.SendRequest(data, Comands.fuling, true, HandleFuLing);
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("all_totem_is_max_lv"));
            }
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
        }
    }

    private void HandleFuLing(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        // Codes 2, 3 and 4 each show a toast and leave all data unchanged; any other value goes on
        // to apply the result.
        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
            return;
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_not_faction"));
            return;
        }
        else if (sync_error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("all_totem_is_max_lv"));
            return;
        }

        int t_id = dt.GetInt("t_id");
        int totem_id = dt.GetInt("totem_id");
        int lv = dt.GetInt("lv");
        int exp = dt.GetInt("exp");
        float t_factor = dt.GetFloat("t_factor");
        int contribution = dt.GetInt("pluscontri");
        int[] ids = dt.GetIntArray("ids");
        int plusexp = dt.GetInt("plusexp");
        int f_start_time = dt.GetInt("ft");

        UserFactionTotem ufTotem = null;
        // t_id picks the totem in the global list; its new level, experience and start time are
        // written in place, so the next UpdateTotems draws them.
        foreach (UserFactionTotem uft in GlobalData.userFactionTotemList)
        {
            if (uft.id == t_id)
            {
                ufTotem = uft;
                break;
            }
        }

        ufTotem.totem_id = totem_id;
        ufTotem.totem_level = lv;
        ufTotem.totem_exp = exp;
        ufTotem.f_start_time = f_start_time;
        fuLingTotem = ufTotem;

        // The factor and start time also go into cur_uf's field pair for types 1 to 4; other types
        // leave it unchanged.
        if (ufTotem.totem_type == 1)
        {
            cur_uf.totem_1_factor = t_factor;
            cur_uf.totem_1_start_time = f_start_time;
        }
        else if (ufTotem.totem_type == 2)
        {
            cur_uf.totem_2_factor = t_factor;
            cur_uf.totem_2_start_time = f_start_time;
        }
        else if (ufTotem.totem_type == 3)
        {
            cur_uf.totem_3_factor = t_factor;
            cur_uf.totem_3_start_time = f_start_time;
        }
        else if (ufTotem.totem_type == 4)
        {
            cur_uf.totem_4_factor = t_factor;
            cur_uf.totem_4_start_time = f_start_time;
        }

        GlobalData.userInfo.faction_contribution += contribution;

        // delete hero
        foreach (int hero_id in ids)
        {
            Helper.DeleteUserHeroById(hero_id, GlobalData.UserHeroList);
        }

        fuLingResultStr = string.Format(Helper.GetLocalizationValue("totem_plus_lingxi"), Helper.GetLocalizationValue(ufTotem.totem_name_key), plusexp)
            + string.Format(Helper.GetLocalizationValue("totem_plus_contribution"), contribution);
        // Type 0 is the infusion animation; clicks stay blocked until its last step redraws and
        // shows fuLingResultStr.
        ftpAnim.Play(0);
    }

    private void OnReplaceHeroAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, true);
        HeroBagFuLingPageUI hbflpUI = (HeroBagFuLingPageUI)BaseUI.OpenPage(Tags.heroBagFuLingPage, true);

        // The info button's Data must hold a boxed int hero id, or this cast throws.
        int hero_id = (int)sender.GetComponent<UIButton>().Data;
        UserHero hero = Helper.GetUserHeroById(hero_id, GlobalData.UserHeroList);

        // Mode 2 passes the hero to swap; OnAddHeroAction uses mode 1 with no hero.
        hbflpUI.Initialize(hero, 2, cur_uf, beFuLingHeroList);
    }

    private void OnAddHeroAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, true);
        HeroBagFuLingPageUI hbflpUI = (HeroBagFuLingPageUI)BaseUI.OpenPage(Tags.heroBagFuLingPage, true);
        hbflpUI.Initialize(null, 1, cur_uf, beFuLingHeroList);
    }

    public void LookInfo(GameObject obj)
    {
        // Flips the object's active state from its current visibility in the hierarchy.
        obj.gameObject.SetActive(!obj.activeInHierarchy);
    }
    #endregion
}
