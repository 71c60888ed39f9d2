/*
 * Runs the hero line-up screen for the current line-up. It fills a grid of hero slots, shows the
 * selected hero's card, equipment, skill and set skills, and sends button clicks to other pages.
 * OnEnable adds click handlers to every slot and to the inherited buttons array. Initialize
 * redraws the slots and the hero panel from selectedHero, then enables feature buttons by tutorial
 * stage and user level. UpdateBattleHeroSpace fills slots in three passes that share a running
 * index through UpdateHeroItem. lastSelectedIndex records which slot shows the selection halo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroLineUpUI : BaseUI
{
    public UITexture card;
    public UITexture card_frame;
    public Transform stars;
    public UISlider lv_bar;
    public Transform skillTrans;
    /// <summary>
    /// Two equipment slots. UpdateSelectedHeroInfo gives index 0 equip type 0 and index 1 equip
    /// type 1.
    /// </summary>
    public Transform[] equipTrans = new Transform[2];
    /// <summary>
    /// Fifteen hero slots. Placed heroes go to the index given by their battle order minus one, and
    /// open or locked slots fill in after them.
    /// </summary>
    public Transform[] heroSpaces = new Transform[15];

    /// <summary>
    /// Found in Awake. Its Nor and Gray children show whether the one-key line-up is unlocked, and
    /// OnSwitchLineUpAction reads that state back.
    /// </summary>
    protected GameObject switch_line_up_btn;

    protected UILabel totalAP_lbl;
    protected UILabel totalDP_lbl;
    /// <summary>
    /// Sums of every placed hero's attack and defence, rebuilt from zero on each
    /// UpdateBattleHeroSpace.
    /// </summary>
    protected int totalAP = 0;
    protected int totalDP = 0;
    /// <summary>
    /// When this is null, Initialize opens the main page instead of drawing the slots and hero
    /// panel.
    /// </summary>
    public UserHero selectedHero;
    public UIScrollView mUIScrollView;
    /// <summary>
    /// Starts at -1 and holds the index of the slot that shows the halo, so OnHeroInfoAction can
    /// redraw that slot without it.
    /// </summary>
    private int lastSelectedIndex = -1;

    protected override void Awake()
    {
        base.Awake();
        // thisTrans comes from BaseUI. Each of these child paths must exist, or the Find or
        // GetComponent chain throws.
        Transform contents = thisTrans.Find("Contents/LineUp");
        this.switch_line_up_btn = contents.Find("SwitchLineUpButton").gameObject;
        this.totalAP_lbl = contents.Find("TotalAp/Label").GetComponent<UILabel>();
        this.totalDP_lbl = contents.Find("TotalDp/Label").GetComponent<UILabel>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Calls BaseUI's Initialize rather than this class's override, so the slots and panel are
        // not redrawn here.
        base.Initialize();
        // Handlers are added with +=, so they are removed only by the null assignments in
        // UnRegisterEvent.
        UIEventListener.Get(this.switch_line_up_btn).onClick += this.OnSwitchLineUpAction;
        // Every slot needs plus_button, info_button and lock_button children. A missing child
        // makes Find return null, and reading .gameObject then throws.
        foreach (Transform heroSpace in this.heroSpaces)
        {
            GameObject plus_button = heroSpace.Find("plus_button").gameObject;
            UIEventListener.Get(plus_button).onClick += this.OnAddHeroAction;
            GameObject info_button = heroSpace.Find("info_button").gameObject;
            UIEventListener.Get(info_button).onClick += this.OnHeroInfoAction;
            GameObject lock_button = heroSpace.Find("lock_button").gameObject;
            UIEventListener.Get(lock_button).onClick += this.OnClickLockSpaceAction;
        }

        // Pairs the inherited buttons with their handlers. Indices 0 and 2 add equipment, 1 and 3
        // open the equipment menu, 4 is skill info, 5 replace, 6 intensify and 7 inherit.
        UIEventListener.Get(this.buttons[0]).onClick += this.OnAddEquipAction;
        UIEventListener.Get(this.buttons[1]).onClick += this.OnEquipFunctionsAction;
        UIEventListener.Get(this.buttons[2]).onClick += this.OnAddEquipAction;
        UIEventListener.Get(this.buttons[3]).onClick += this.OnEquipFunctionsAction;
        UIEventListener.Get(this.buttons[4]).onClick += this.OnSkillInfoAction;
        UIEventListener.Get(this.buttons[5]).onClick += this.OnReplaceAction;
        UIEventListener.Get(this.buttons[6]).onClick += this.OnIntensifyAction;
        UIEventListener.Get(this.buttons[7]).onClick += this.OnQianXiuAction;

    }

    /// <summary>
    /// Only defers to the base class.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Assigns null rather than removing one delegate, so this drops every handler on the switch
    /// button and slot listeners, including ones added elsewhere.
    /// </summary>
    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        UIEventListener.Get(this.switch_line_up_btn).onClick = null;

        foreach (Transform heroSpace in this.heroSpaces)
        {
            GameObject plus_button = heroSpace.Find("plus_button").gameObject;
            UIEventListener.Get(plus_button).onClick = null;
            GameObject info_button = heroSpace.Find("info_button").gameObject;
            UIEventListener.Get(info_button).onClick = null;
            GameObject lock_button = heroSpace.Find("lock_button").gameObject;
            UIEventListener.Get(lock_button).onClick = null;
        }
    }

    #region 武将布阵界面
    public override void Initialize()
    {
        base.Initialize();
        // Redraws the slots first, then the large hero panel, both from the same selected hero.
        if (this.selectedHero != null)
        {
            this.UpdateBattleHeroSpace(this.selectedHero);
            this.UpdateSelectedHeroInfo(this.selectedHero);
        }
        else
        {
            // With no selected hero, the main page is opened and initialized with true. The button
            // gating below still runs on this page.
            MainPageUI mainPageUI = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
            mainPageUI.Initialize(true);
        }

        // Each gated button has a normal and a disable child. Both are hidden first so that
        // exactly one of them ends up visible.
        GameObject intensify_normal = buttons[6].transform.Find("normal").gameObject;
        GameObject intensify_disable = buttons[6].transform.Find("disable").gameObject;
        GameObject shou_normal = buttons[7].transform.Find("normal").gameObject;
        GameObject shou_disable = buttons[7].transform.Find("disable").gameObject;
        GameObject replace_normal = buttons[5].transform.Find("normal").gameObject;
        GameObject replace_disable = buttons[5].transform.Find("disable").gameObject;
        
        intensify_normal.SetActive(false);
        intensify_disable.SetActive(false);
        shou_normal.SetActive(false);
        shou_disable.SetActive(false);
        replace_normal.SetActive(false);
        replace_disable.SetActive(false);
		
        // Intensify needs tutorial stage 4 or higher and user level 3 or higher. OnIntensifyAction
        // repeats this same check.
        if (NewGuideMain.Instance.Complete_tutorial >= 4 && GlobalData.userInfo.level >= 3)
        {
            intensify_normal.SetActive(true);
        }
        else
        {
            intensify_disable.SetActive(true);
        }
        // The inherit button at buttons[7] needs tutorial stage 7. OnQianXiuAction checks the same
        // threshold.
        if (NewGuideMain.Instance.Complete_tutorial >= 7)
        {
            shou_normal.SetActive(true);
        }
        else
        {
            shou_disable.SetActive(true);
        }

		GameObject onekey_normal = switch_line_up_btn.transform.Find("Nor").gameObject;
		GameObject onekey_disable = switch_line_up_btn.transform.Find("Gray").gameObject;
        // Tutorial stage 8 unlocks both replace and one-key line-up. Nor and Gray are toggled
        // opposite to each other, and OnSwitchLineUpAction tests Nor.
        if (NewGuideMain.Instance.Complete_tutorial >= 8)
        {
            replace_normal.SetActive(true);
            onekey_normal.SetActive(true);
			onekey_disable.SetActive(false);
        }
        else
        {
            replace_disable.SetActive(true);
            onekey_normal.SetActive(false);
			onekey_disable.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新上阵武将英雄区
    /// </summary>
    /// <param name="s_uh">S_uh.</param>
    protected void UpdateBattleHeroSpace(UserHero s_uh)
    {
        int curLineUp = GlobalData.userInfo.cur_line_up;
        // Heroes placed in the line-up whose number is stored in the user info.
        List<UserHero> battleHeroList = Helper.GetUserHeroListByLineup(curLineUp);
        // Counts the slots handled so far. After the first loop it equals the number of placed
        // heroes.
        int confIndex = 0;  //在number.csv表中的配置文件下标
        foreach (UserHero heroData in battleHeroList)
        {
            bool isSelect = false;
            // Compares by id, so selectedHero must be non-null here. Initialize only calls this
            // after checking that.
            if (this.selectedHero.id == heroData.id)
            {
                isSelect = true;
            }
            // Type 0 places the hero by its battle order, not by confIndex, but confIndex still
            // advances by one.
            UpdateHeroItem(heroData, ref confIndex, 0, isSelect);
        }

        // Looks up the Level row using the user's level as a string key.
        Level levelData = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];
        // Gives the number of unlocked but empty slots. For example, 5 open spaces with 3 heroes
        // placed gives plus buttons at indices 3 and 4.
        int openHeroSpace = levelData.open_battle_space_num - battleHeroList.Count;
        if (openHeroSpace > 0)
        {
            int start = confIndex;
            // The loop bound uses the fixed start because UpdateHeroItem advances confIndex on
            // each call.
            for (int i = start; i < start + openHeroSpace; i++)
            {
                heroSpaces[i].gameObject.SetActive(true);
                UpdateHeroItem(null, ref confIndex, 1);
            }
        }

        // Slots beyond the unlocked count. With 5 open, that is 15 - 5 = 10.
        openHeroSpace = this.heroSpaces.Length - levelData.open_battle_space_num;
        if (openHeroSpace > 0)
        {
            int start = confIndex;
            // Level row for levelData.max_level. A lock is only shown if that row opens more
            // spaces than start.
            Level maxLevelData = (Level)GlobalData.LevelList[levelData.max_level.ToString()];
            for (int i = start; i < heroSpaces.Length; i++)
            {
                // Only the first remaining slot gets a lock, or the first two when just 2 spaces
                // are open. For example, with 2 open and 2 placed, slots 2 and 3 get locks and
                // slots 4 to 14 are hidden.
                if (i == start || (i == start + 1 && levelData.open_battle_space_num == 2))
                {
                    if (maxLevelData.open_battle_space_num > start)
                    {
                        heroSpaces[i].gameObject.SetActive(true);
                        UpdateHeroItem(null, ref confIndex, 2);
                        continue;
                    }
                }
                heroSpaces[i].gameObject.SetActive(false);
            }
        }

        // The totals are reset so that repeated refreshes do not add onto the previous sums.
        this.totalAP = 0;
        this.totalDP = 0;
        // The set-skill bonus factor is refreshed for this line-up before the per-hero property
        // reads below.
        Helper.UpdateSetSkillPlusFactor(curLineUp);
        foreach (UserHero heroData in battleHeroList)
        {
            int ap = 0;
            int dp = 0;
            // Reads each hero's values in Battle_Power mode. ap and dp come back through ref and
            // are added to the totals.
            Helper.GetUserHeroProperties(ref ap, ref dp, heroData, Skill_System_SetStatus.Battle_Power);
            this.totalAP += ap;
            this.totalDP += dp;
        }
        this.totalAP_lbl.text = this.totalAP.ToString();
        this.totalDP_lbl.text = this.totalDP.ToString();
    }

    /// <summary>
    /// 更新英雄item
    /// </summary>
    /// <param name="uh">UserHeroData数据</param>
    /// <param name="index">在number.csv对应HeroTable</param>
    /// <param name="type">0-已上阵，1-未上阵，2-未开启</param>
    /// <param name="isSelected">选中状态</param>
    private void UpdateHeroItem(UserHero uh, ref int index, int type, bool isSelected = false)
    {
        Transform trans = null;
        int heroSpacesIndex = -1;
        if (type == 0)
        {
            // Battle orders are 1-based. Line-up 1 uses battle_order_1, and any other line-up
            // number uses battle_order_2. For example, battle_order_1 = 3 maps to heroSpaces[2].
            if (GlobalData.userInfo.cur_line_up == 1)
            {
                heroSpacesIndex = uh.battle_order_1 - 1;
            }
            else
            {
                heroSpacesIndex = uh.battle_order_2 - 1;
            }
            trans = heroSpaces[heroSpacesIndex];
        }
        else
        {
            // Plus and lock slots are located by the running index instead.
            trans = heroSpaces[index];
        }

        GameObject plus_button = trans.Find("plus_button").gameObject;
        GameObject info_button = trans.Find("info_button").gameObject;
        GameObject lock_button = trans.Find("lock_button").gameObject;
        GameObject halo = trans.Find("halo").gameObject;
        // All four children are hidden, and then the type decides which one shows.
        info_button.SetActive(false);
        plus_button.SetActive(false);
        lock_button.SetActive(false);
        halo.SetActive(false);
        if (type == 0)
        {
            // The slot is renamed to the hero id. OnHeroInfoAction parses that name back from the
            // clicked button's parent.
            trans.name = uh.id.ToString();
            info_button.SetActive(true);
            UISprite hero_portrait = info_button.transform.Find("portrait").GetComponent<UISprite>();
            hero_portrait.spriteName = uh.hero.portrait;
            Transform star = info_button.transform.Find("stars");
            SetHeroStarLevel(uh.hero.grade, star);
            UISprite five_element = info_button.transform.Find("five_element").GetComponent<UISprite>();
            SetHeroFiveElementIcon(uh, five_element, 1);
            UISprite hero_frame = info_button.transform.Find("frame").GetComponent<UISprite>();
            // Sprite names are built from the grade. For example, grade 4 gives card_frame_4 and
            // battle_7_4.
            hero_frame.spriteName = "card_frame_" + uh.hero.grade;
            UISprite hero_star = info_button.transform.Find("star_back").GetComponent<UISprite>();
            hero_star.spriteName = "battle_7_" + uh.hero.grade;
            halo.SetActive(isSelected);
            if (isSelected)
            {
                // Remembers which slot now holds the halo.
                this.lastSelectedIndex = heroSpacesIndex;
            }
        }
        else if (type == 1)
        {
            plus_button.SetActive(true);
        }
        else if (type == 2)
        {
            lock_button.SetActive(true);
        }
        // Advances the caller's counter for every type, so after a pass it equals the number of
        // slots handled.
        index = index + 1;
    }

    /// <summary>
    /// 刷新武将卡片
    /// </summary>
    private void UpdateSelectedHeroInfo(UserHero uh)
    {
        // Fills the large card through the inherited UpdateHeroCardInfo, using the shared labels
        // and sprites arrays.
        UpdateHeroCardInfo(uh, card, card_frame, Vector3.zero, stars, lv_bar, labels, sprites, new Vector3(-185, 13, -175));

        int ue_id1 = 0;
        int ue_id2 = 0;
        // Line-up 1 uses equipment fields 1 and 2, and line-up 2 uses fields 3 and 4. Any other
        // number leaves both ids at 0, so both slots show as empty.
        if (GlobalData.userInfo.cur_line_up == 1)
        {
            ue_id1 = uh.equitment_1;
            ue_id2 = uh.equitment_2;
        }
        else if (GlobalData.userInfo.cur_line_up == 2)
        {
            ue_id1 = uh.equitment_3;
            ue_id2 = uh.equitment_4;
        }
        // The type value is stored on the slot's empty button so OnAddEquipAction knows which slot
        // was clicked.
        UpdateEquip(this.equipTrans[0], 0, ue_id1);
        UpdateEquip(this.equipTrans[1], 1, ue_id2);

        this.UpdateSkill(this.skillTrans, uh.wx_skill_id);

        UpdateSetSkill(uh);

        // labels[10] shows the hero's localized description.
        labels[10].text = Helper.GetLocalizationValue(uh.hero.info_key);
    }

    /// <summary>
    /// 更新武将装备信息
    /// </summary>
    /// <param name="type">0-白装，1-副装</param>
    /// <param name="userEquip_id">User equip identifier.</param>
    private void UpdateEquip(Transform equipTrans, int type, int userEquip_id)
    {
        // Each equipment slot has an empty child and a not_empty child, and only one is shown
        // after this method runs.
        GameObject empty = equipTrans.Find("empty").gameObject;
        GameObject notEmpty = equipTrans.Find("not_empty").gameObject;
        UIButton equipButton = empty.GetComponent<UIButton>();
        // Boxed into UIButton.Data and cast back to int in OnAddEquipAction.
        equipButton.Data = type;
        empty.SetActive(false);
        notEmpty.SetActive(false);
        // A zero or negative id shows the empty state.
        if (userEquip_id > 0)
        {
            // The slot name holds the user-equipment id, which OnEquipFunctionsAction parses from
            // the clicked button's parent.
            equipTrans.name = userEquip_id.ToString();
            UserEquipment ue = Helper.GetUserEquipmentById(userEquip_id);
            notEmpty.SetActive(true);
            UISprite skill_img = notEmpty.transform.Find("skill").GetComponent<UISprite>();
            skill_img.spriteName = ue.equipment.icon;
            UILabel lv = notEmpty.transform.Find("lv").GetComponent<UILabel>();
            // Shows the level with the Lv prefix, for example level 5 becomes Lv5.
            lv.text = "Lv" + ue.level;
            Transform star_trans = notEmpty.transform.Find("stars");
            SetHeroStarLevel(ue.equipment.star_level, star_trans);
            UILabel skill_name = notEmpty.transform.Find("skill_nam").GetComponent<UILabel>();
            skill_name.text = ue.equipment.name;
            UISprite skill_back = notEmpty.transform.Find("skill_back").GetComponent<UISprite>();
            // The frame sprites follow the same star-level naming used for hero grades.
            skill_back.spriteName = "card_frame_" + ue.equipment.star_level;
            UISprite star_back = notEmpty.transform.Find("star_back").GetComponent<UISprite>();
            star_back.spriteName = "battle_7_" + ue.equipment.star_level;
        }
        else
        {
            empty.SetActive(true);
        }
    }

    /// <summary>
    /// With a positive id, looks up the skill in GlobalData.WxSkilList by string key and fills
    /// icon, level and name. It also renames the transform to the id so OnSkillInfoAction can read
    /// it. Otherwise it just hides not_empty.
    /// </summary>
    private void UpdateSkill(Transform skillTrans, int skill_id)
    {
        GameObject notEmpty = skillTrans.Find("not_empty").gameObject;
        notEmpty.SetActive(false);
        if (skill_id > 0)
        {
            skillTrans.name = skill_id.ToString();
            WxSkill w = (WxSkill)GlobalData.WxSkilList[skill_id.ToString()];
            notEmpty.SetActive(true);
            UISprite skill_img = notEmpty.transform.Find("skill").GetComponent<UISprite>();
            skill_img.spriteName = w.icon;
            UILabel lv = notEmpty.transform.Find("lv").GetComponent<UILabel>();
            lv.text = w.level.ToString();
            UILabel skill_name = notEmpty.transform.Find("skill_nam").GetComponent<UILabel>();
            skill_name.text = w.name;
        }
    }

    #region 更新集结技能
    /// <summary>
    /// Shows the hero's up to four set skills, with names in labels 6 to 9 and descriptions in 12
    /// to 15. Active skills are coloured red and inactive ones dark grey. An inactive skill becomes
    /// a hint candidate only when every missing hero or equipment can be taken from the bag. One
    /// candidate is picked at random and labels[11] names what would activate it. If there is no
    /// candidate, a generic hint is shown.
    /// </summary>
    private void UpdateSetSkill(UserHero uh)
    {
        // A zero or negative id means the slot has no set skill, and its labels are cleared.
        int[] setSkillGroups = new int[4];
        setSkillGroups[0] = uh.hero.set_skill_id_1;
        setSkillGroups[1] = uh.hero.set_skill_id_2;
        setSkillGroups[2] = uh.hero.set_skill_id_3;
        setSkillGroups[3] = uh.hero.set_skill_id_4;

        //只缺一个技能时，背包中可以获取
        CheckBagSetSkill[] checkBagGroup = new CheckBagSetSkill[4];
        // One tracker per slot, keyed by set-skill id. It is matched later against the randomly
        // picked skill.
        checkBagGroup[0] = new CheckBagSetSkill(setSkillGroups[0]);
        checkBagGroup[1] = new CheckBagSetSkill(setSkillGroups[1]);
        checkBagGroup[2] = new CheckBagSetSkill(setSkillGroups[2]);
        checkBagGroup[3] = new CheckBagSetSkill(setSkillGroups[3]);

        // Inactive skills that the bag could complete.
        List<SetSkil> ids = new List<SetSkil>();
        for (int i = 0; i < setSkillGroups.Length; i++)
        {
            if (setSkillGroups[i] > 0)
            {
                SetSkil setskill_data = (SetSkil)GlobalData.SetSkilList[setSkillGroups[i].ToString()];
                // Slot i writes to labels 6+i and 12+i, so the labels array needs at least 16
                // entries.
                labels[i + 6].text = setskill_data.name;
                labels[i + 12].text = setskill_data.desc;

                // Selects the rule below. A trigger type not handled here leaves the skill active.
                int trigger_type = setskill_data.trigger_type;
                // Starts as true, and any unmet condition clears it.
                bool isActivite = true;
                //每类技能至多3个属性
                int[] conditions = new int[3];
                conditions[0] = setskill_data.condition_1;
                conditions[1] = setskill_data.condition_2;
                conditions[2] = setskill_data.condition_3;

                // Fetched again for each set-skill slot.
                List<UserHero> battleHeroList = Helper.GetUserHeroListByLineup(GlobalData.userInfo.cur_line_up);

                //背包武将
                List<UserHero> bagHeroList = Helper.GetUserHeroListByType(0, -1);

                //背包装备
                List<UserEquipment> bagWhiteEquipsList = Helper.GetUserEquipListByType(0);
                List<UserEquipment> bagOffEquipsList = Helper.GetUserEquipListByType(1);

                // Removes equipment already worn in the current line-up from the bag lists, so
                // only free items count.
                Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, bagWhiteEquipsList);
                Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, bagOffEquipsList);
                //是否布阵一号位置
                int battle_index = GlobalData.userInfo.cur_line_up == 0 ? 1 : GlobalData.userInfo.cur_line_up;
                // Says whether every missing part is available in the bag. Only type 1 and the
                // single-equipment cases of type 4 can leave it true.
                bool BattleEnable = true;
                if(trigger_type == 1)
                {
                    // Works on a copy so each placed hero can satisfy only one condition. For
                    // example, conditions 101, 101 with one hero 101 placed: the first match
                    // removes that hero, the second finds nothing, and the skill is inactive.
                    List<UserHero> logBattleHeroList = new List<UserHero>(battleHeroList.ToArray());
                    UserHero temp = null;
                    foreach (int id in conditions)
                    {
                        if (id > 0)
                        {
                            // A hero matches either by config id or by the condition hero's
                            // name_key, so a different id with the same name also counts.
                            CsvData cd = (CsvData)GlobalData.csvTable[id.ToString()] ;
                            bool isexit = false;
                            foreach (UserHero uhDda in logBattleHeroList)
                            {
                                // When several heroes match, the last one found is the one
                                // removed.
                                if (uhDda.hero_id == id || uhDda.hero.name_key == cd.name_key)
                                {
                                    temp = uhDda;
                                    isexit = true;
                                }
                            }
                            if (isexit)
                            {
                                logBattleHeroList.Remove(temp);
                            }
                            else
                            {
                                isActivite = false;
                                bool checkBagEnable = false;
                                // A missing hero found in the bag is recorded with tracker type 0.
                                foreach (UserHero uhDda in bagHeroList)
                                {
                                    if (uhDda.hero_id == id || uhDda.hero.name_key == cd.name_key)
                                    {
                                        // If the same condition id appears twice, the second one
                                        // adds nothing, so checkBagEnable stays false for it.
                                        if (!checkBagGroup[i].ids.Contains(id))
                                        {
                                            checkBagGroup[i].ids.Add(id);
                                            checkBagGroup[i].type = 0;
                                            checkBagEnable = true;
                                        }
                                    }
                                }
                                // A condition missing from both the line-up and the bag rules the
                                // skill out as a candidate.
                                BattleEnable &= checkBagEnable;
                            }
                        }
                    }
                }
                else if (trigger_type == 2)
                {
                    // Counts placed heroes with grade at least conditions[0], and requires
                    // conditions[1] of them. For example, conditions 4 and 3 with grades 5, 4 and
                    // 3 give a count of 2, so the skill is inactive. This type is never a
                    // candidate.
                    int count = 0;
                    foreach (UserHero uhDda in battleHeroList)
                    {
                        if (uhDda.hero.grade >= conditions[0])
                        {
                            count++;
                        }
                    }

                    if (count < conditions[1])
                    {
                        isActivite = false;
                    }
                    BattleEnable = false;
                }
                else if (trigger_type == 3)
                {
                    // Checks nothing, so the skill shows as active and is never a candidate.
                    BattleEnable = false;
                }
                //装备条件
                else if (trigger_type == 4)
                {
                    // conditions[0] is a required main-slot equipment id and conditions[1] an
                    // off-slot id. This branch handles the case where only the main slot is
                    // required.
                    if(conditions[0] > 0 && conditions[1] <= 0)
                    {
                        // Fails when this line-up's main slot is empty or holds a different
                        // equipment type. A battle_index other than 1 or 2 never fails.
                        if( (battle_index == 1 && (uh.equitment_1 <= 0 || Helper.GetUserEquipmentById(uh.equitment_1).equipment.id != conditions[0]))
                        || (battle_index == 2 && (uh.equitment_3 <= 0 || Helper.GetUserEquipmentById(uh.equitment_3).equipment.id != conditions[0]))
                           )
                        {
                            isActivite = false;
                            bool checkBagEnable = false;
                            // Searches the free main-slot equipment and records a match with
                            // tracker type 1.
                            foreach (UserEquipment userEquipmentData in bagWhiteEquipsList)
                            {
                                if (userEquipmentData.equipment_id == conditions[0])
                                {
                                    if (!checkBagGroup[i].ids.Contains(conditions[0]))
                                    {
                                        checkBagGroup[i].ids.Add(conditions[0]);
                                        checkBagGroup[i].type = 1;
                                        checkBagEnable = true;
                                    }
                                }
                            }
                            BattleEnable &= checkBagEnable;
                        }
                    }
                    else if(conditions[0] <= 0 && conditions[1] > 0)
                    {
                        // Only the off slot is required, using the off-slot fields and the free
                        // off-slot list, with tracker type 2.
                        if( (battle_index == 1 && (uh.equitment_2 <= 0 || Helper.GetUserEquipmentById(uh.equitment_2).equipment.id != conditions[1]))
                        || (battle_index == 2 && (uh.equitment_4 <= 0 || Helper.GetUserEquipmentById(uh.equitment_4).equipment.id != conditions[1]))
                           )
                        {
                            isActivite = false;
                            bool checkBagEnable = false;
                            foreach (UserEquipment userEquipmentData in bagOffEquipsList)
                            {
                                if (userEquipmentData.equipment_id == conditions[1])
                                {
                                    if (!checkBagGroup[i].ids.Contains(conditions[1]))
                                    {
                                        checkBagGroup[i].ids.Add(conditions[1]);
                                        checkBagGroup[i].type = 2;
                                        checkBagEnable = true;
                                    }
                                }
                            }
                            BattleEnable &= checkBagEnable;
                        }
                    }
                    else
                    {
                        // Both slots are required. It fails when either slot is empty or neither
                        // holds its required item, so one matching item is enough. This case is
                        // never a candidate.
                        if((battle_index == 1 && (uh.equitment_1 <= 0 || uh.equitment_2 <= 0 || (Helper.GetUserEquipmentById(uh.equitment_1).equipment.id != conditions[0] && Helper.GetUserEquipmentById(uh.equitment_2).equipment.id != conditions[1])))
                        || (battle_index == 2 && (uh.equitment_3 <= 0 || uh.equitment_4 <= 0 || (Helper.GetUserEquipmentById(uh.equitment_3).equipment.id != conditions[0] && Helper.GetUserEquipmentById(uh.equitment_4).equipment.id != conditions[1])))
                        )
                        {
                            isActivite = false;
                        }
                        BattleEnable = false;
                    }
                }
                else if (trigger_type == 5)
                {
                    int count = 0;
                    int battle_left_equipment_id = 0;
                    int battle_right_equipment_id = 0;
                    // Counts this line-up's two worn items with star level at least conditions[0],
                    // and requires conditions[1] of them. For example, conditions 3 and 2 with
                    // stars 4 and 2 give a count of 1, so the skill is inactive.
                    if (battle_index == 1)
                    {
                        battle_left_equipment_id = uh.equitment_1;
                        battle_right_equipment_id = uh.equitment_2;
                    }
                    else if (battle_index == 2)
                    {
                        battle_left_equipment_id = uh.equitment_3;
                        battle_right_equipment_id = uh.equitment_4;
                    }
                    if (battle_left_equipment_id > 0)
                    {
                        UserEquipment equipmentDda = Helper.GetUserEquipmentById(battle_left_equipment_id);
                        if (equipmentDda.equipment.star_level >= conditions[0])
                        {
                            count++;
                        }
                    }
                    if (battle_right_equipment_id > 0)
                    {
                        UserEquipment equipmentDda = Helper.GetUserEquipmentById(battle_right_equipment_id);
                        if (equipmentDda.equipment.star_level >= conditions[0])
                        {
                            count++;
                        }
                    }
                    if (count < conditions[1])
                    {
                        isActivite = false;
                    }
                    BattleEnable = false;
                }
                else if (trigger_type == 6) //梅花
                {
                    // Each of the three condition values, zeros included, is looked up as a
                    // cottage type. Any one not found makes the skill inactive.
                    foreach (int id in conditions)
                    {
                        int level = id;
                        UserCottage uc = Helper.GetUserCottageByType(level);
                        if (uc == null)
                        {
                            isActivite = false;
                            break;
                        }
                    }
                    BattleEnable = false;
                }
                else if (trigger_type == 7)
                {
                    // Needs at least conditions[0] cottages in total.
                    if (GlobalData.UserCottageList.Count < conditions[0])
                    {
                        isActivite = false;
                    }
                    BattleEnable = false;
                }
                else if (trigger_type == 8) //简雍张梁梅花
                {
                    // Needs a cottage of type conditions[0] at level conditions[1] or higher.
                    UserCottage uc = Helper.GetUserCottageByType(conditions[0]);
                    if (uc == null || uc.level < conditions[1])
                    {
                        isActivite = false;
                    }
                    BattleEnable = false;
                }
				
                if (isActivite)
                {
                    // Active skills are shown in red, and inactive ones in dark grey (24 of 255).
                    labels[i + 6].color = new Color(1, 0, 0, 1);
                    labels[i + 12].color = new Color(1, 0, 0, 1);
                }
                else
                {
                    labels[i + 6].color = new Color32(24, 24, 24, 255);
                    labels[i + 12].color = new Color32(24, 24, 24, 255);
                    // Only inactive skills whose missing parts are all in the bag become
                    // candidates.
                    if (BattleEnable)
                    {
                        ids.Add(setskill_data);
                    }
                }
            }
            else
            {
                labels[i + 6].text = string.Empty;
                labels[i + 12].text = string.Empty;
            }
        }

        if (ids.Count > 0)
        {
            // The integer Random.Range excludes the upper bound, so the pick is an index from 0 to
            // Count - 1.
            int index = Random.Range(0, ids.Count);
            SetSkil setskill_data = ids[index];
            bool isInbag = false;
            foreach (CheckBagSetSkill cbss in checkBagGroup)
            {
                // Finds the tracker for the picked skill. If two slots share a set-skill id, the
                // later tracker's text is the one that remains.
                if (cbss.setskill_id == setskill_data.id)
                {
                    if (cbss.ids.Count > 0)
                    {
                        isInbag = true;

                        if (cbss.type == 0)
                        {
                            // Names are joined with the ideographic comma, and the trailing
                            // separator is cut by Substring. For example, two heroes A and B give
                            // A、B.
                            string hero_heads = string.Empty;
                            foreach (int id in cbss.ids)
                            {
                                CsvData cd = (CsvData)GlobalData.csvTable[id.ToString()];
                                hero_heads += cd.name + "、";
                            }
                            hero_heads = hero_heads.Substring(0, hero_heads.Length - 1);
                            // hint_3 is used for heroes, hint_1 for main-slot equipment and hint_2
                            // for off-slot equipment. Each is formatted with the names and the
                            // skill name.
                            labels[11].text = string.Format(Helper.GetLocalizationValue("set_skill_hint_3"), hero_heads, setskill_data.name);
                        }
                        else if (cbss.type == 1)
                        {
                            string hero_heads = string.Empty;
                            foreach (int id in cbss.ids)
                            {
                                Equipment uec = (Equipment)GlobalData.equipmentList[id.ToString()];
                                hero_heads += uec.name + "、";
                            }
                            hero_heads = hero_heads.Substring(0, hero_heads.Length - 1);
                            labels[11].text = string.Format(Helper.GetLocalizationValue("set_skill_hint_1"), hero_heads, setskill_data.name);
                        }
                        else if (cbss.type == 2)
                        {
                            string hero_heads = string.Empty;
                            foreach (int id in cbss.ids)
                            {

                                Equipment uec = (Equipment)GlobalData.equipmentList[id.ToString()];
                                hero_heads += uec.name + "、";
                            }
                            hero_heads = hero_heads.Substring(0, hero_heads.Length - 1);
                            labels[11].text = string.Format(Helper.GetLocalizationValue("set_skill_hint_2"), hero_heads, setskill_data.name);
                        }
                    }
                }
            }
            // If no tracker for the picked skill has recorded ids, the generic hint_4 is shown.
            if (!isInbag)
            {
                labels[11].text = Helper.GetLocalizationValue("set_skill_hint_4");
            }
        }
        else
        {
            // With no candidate at all, the generic hint_4 is shown.
            labels[11].text = Helper.GetLocalizationValue("set_skill_hint_4");
        }
    }
    /// <summary>
    /// 检查背包集结技能
    /// </summary>
    private struct CheckBagSetSkill
    {
        public ArrayList ids;   //顺序武将uhs的id
        public int type;        //0-武将，1-武器，2-坐骑
        /// <summary>
        /// Matched against the picked SetSkil.id in UpdateSetSkill.
        /// </summary>
        public int setskill_id; 

        /// <summary>
        /// The trackers live in an array, so writes like checkBagGroup[i].type change the element
        /// itself. A copy held in a local variable would not be updated.
        /// </summary>
        public CheckBagSetSkill(int ss_id)
        {
            ids = new ArrayList();
            type = 0;
            setskill_id = ss_id;
        }
    }
    #endregion
    #endregion

    #region 添加武将界面
    /// <summary>
    /// Closes this page and opens the hero bag line-up page in mode 1 with no hero, for the current
    /// line-up. OnReplaceAction uses the same page in mode 2 with the selected hero.
    /// </summary>
    protected virtual void OnAddHeroAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, false);
        HeroBagLineUpUI heroUI = (HeroBagLineUpUI)BaseUI.OpenPage(Tags.heroBagLineUpUI, true);
        heroUI.Initialize(null, 1, GlobalData.userInfo.cur_line_up);
    }

    protected virtual void OnHeroInfoAction(GameObject sender)
    {
        // The parent slot's name is the hero id set in UpdateHeroItem.
        int id = int.Parse(sender.transform.parent.name);
        UserHero uh = Helper.GetUserHeroById(id, GlobalData.UserHeroList);
        // Clicking the hero that is already selected does nothing.
        if (uh != this.selectedHero)
        {
            // Redraws the old slot without its halo. Type 0 locates the slot by battle order, so
            // the ref index is only advanced.
            this.UpdateHeroItem(this.selectedHero, ref this.lastSelectedIndex, 0, false);
            // Finds the clicked slot so its index becomes the new halo slot.
            for (int i = 0; i < this.heroSpaces.Length; i++)
            {
                if (sender.transform.parent == this.heroSpaces[i])
                {
                    this.lastSelectedIndex = i;
                    break;
                }
            }
            this.selectedHero = uh;
            this.UpdateHeroItem(uh, ref this.lastSelectedIndex, 0, true);
            this.UpdateSelectedHeroInfo(uh);
        }
    }

	/// <summary>
	/// Ons the click lock space action.
	/// </summary>
	/// <param name="sender">Sender.</param>
    protected virtual void OnClickLockSpaceAction(GameObject sender)
    {
        // Works out which level unlocks the clicked lock and shows it in a toast.
        Level levelData = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];
        int closeNum = levelData.open_battle_space_num;
        // Stays at 1 if no Level row matches.
        int openLevel = 1;
        foreach (System.Collections.DictionaryEntry de in GlobalData.LevelList)
        {
            Level ld = (Level)de.Value;
            // While two spaces are open, the slot named hero_4 asks for the level that opens four
            // spaces. Any other lock asks for one more than is open now. The first matching row in
            // the dictionary's enumeration order is used.
            if (closeNum == 2 && sender.transform.parent.name == "hero_4")
            {
                if (ld.open_battle_space_num == closeNum + 2)
                {
                    openLevel = ld.level;
                    break;
                }
            }
            else
            {
                if (ld.open_battle_space_num == closeNum + 1)
                {
                    openLevel = ld.level;
                    break;
                }
            }
        }
        UIToast.Create(string.Format(Helper.GetLocalizationValue("Sz_open_level"), openLevel));
    }

    /// <summary>
    /// 点击一键上阵按钮回调
    /// </summary>
    protected virtual void OnSwitchLineUpAction(GameObject sender)
    {
        // Uses the Nor visibility set by Initialize as the unlocked state.
        Transform nor = sender.transform.Find("Nor");
        if (nor.gameObject.activeInHierarchy)
        {
            BaseUI.CloseCurrentPage(false, Config.IsDestroy);
            HeroAdjustLineUpUI adjustUI = (HeroAdjustLineUpUI)BaseUI.OpenPage(Tags.adjustLineUpUI, true);
            adjustUI.Initialize();
        }
        else
        {
            // The locked state only shows the pay_toast message.
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }
    }
    #endregion

    #region 装备界面

    /// <summary>
    /// Opens the equipment bag for the selected hero in mode 1, with the slot type that UpdateEquip
    /// stored on the empty button.
    /// </summary>
    private void OnAddEquipAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, false);
        HeroBagEquipUI equipUI = (HeroBagEquipUI)BaseUI.OpenPage(Tags.heroBagEquipUI, true);
        UIButton equipButton = sender.GetComponent<UIButton>();
        int type = (int)equipButton.Data;
        equipUI.Initialize(this.selectedHero, 1, type);
    }

    /// <summary>
    /// 装备丰富功能，卸下，查看信息
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnEquipFunctionsAction(GameObject sender)
    {
        // The parent name is the user-equipment id. EquipUI opens on top of this page without
        // closing it, with its depth set above this one.
        int ueId = int.Parse(sender.transform.parent.name);
        EquipUI equipUI = (EquipUI)BaseUI.OpenPage(Tags.equipUI, true);
        BaseUI.SetCoverUIDepth(this, equipUI);
        UserEquipment equipmentData = Helper.GetUserEquipmentById(ueId);
        equipUI.Initialize(this.selectedHero, equipmentData);
    }

    #endregion

    #region 技能界面

    private void OnSkillInfoAction(GameObject sender)
    {
        // The parent name is the skill id written by UpdateSkill.
        int skillId = int.Parse(sender.transform.parent.name);
        SkillUI skillUI = (SkillUI)BaseUI.OpenPage(Tags.skillUI, true);
        BaseUI.SetCoverUIDepth(this, skillUI);
        skillUI.Initialize(this.selectedHero, skillId);
    }
    #endregion

    #region 功能按钮
    /// <summary>
    /// 替换武将
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnReplaceAction(GameObject sender)
    {
		// Uses the same stage 8 gate that Initialize applies to the replace button.
		if (NewGuideMain.Instance.Complete_tutorial >= 8)
        {
            BaseUI.CloseCurrentPage(false, false);
            HeroBagLineUpUI heroUI = (HeroBagLineUpUI)BaseUI.OpenPage(Tags.heroBagLineUpUI, true);
            heroUI.Initialize(this.selectedHero, 2, GlobalData.userInfo.cur_line_up);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }
    }
	
	/// <summary>
	/// Ons the quian xiu action.
	/// </summary>
	/// <param name="sender">Sender.</param>
    private void OnQianXiuAction(GameObject sender)
    {
        // Uses the same stage 7 gate as Initialize. beginHero is set before Initialize runs on the
        // inherit page.
        if (NewGuideMain.Instance.Complete_tutorial >= 7)
        {
            BaseUI.CloseCurrentPage(false, Config.IsDestroy);
            InheriteUI qianXiuUI = (InheriteUI)BaseUI.OpenPage(Tags.inheritPage, true);
            qianXiuUI.beginHero = this.selectedHero;
            qianXiuUI.Initialize(null, this.selectedHero);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }
    }

    private void OnIntensifyAction(GameObject sender)
    {
		// The intensify page is opened without closing this one and is activated explicitly before
		// Initialize.
		if (NewGuideMain.Instance.Complete_tutorial >= 4 && GlobalData.userInfo.level >= 3)
        {
            IntensifyByItemUI ui = (IntensifyByItemUI)BaseUI.OpenPage(Tags.intensifyByItemUI, false);
            ui.gameObject.SetActive(true);
            ui.Initialize(IntensifyByItemUI.IntensifyType.HERO, this.selectedHero, null);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }
    }
    #endregion
}
