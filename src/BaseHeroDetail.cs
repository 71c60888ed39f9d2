/*
 * Fills the back-of-card detail page for one UserHero and handles its return button. Initialize
 * passes selectedUserHero to UpdateSelectedHeroInfo. That method hands the card texture and frame,
 * the stars, the level bar and six labels to the shared UpdateHeroCardInfo, then sets the
 * description, the single skill panel and the four set-skill rows. UpdateSetSkill looks each set
 * skill up in GlobalData and tests its trigger condition against a hero list, the hero's equipment
 * slots picked by GlobalData.userInfo.cur_line_up, and the user's cottages. The return button
 * closes this page, reopens the previous one and re-initializes it when it is the hero lineup or
 * hero bag page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 卡牌背面详情.
/// </summary>
public class BaseHeroDetail : BaseUI
{
    public UILabel name_1;    //名字字体
    public UILabel name_2;
    public UISprite five_element_sprite; //五行技能
    public UITexture card_tex;  //卡牌
    public UITexture card_frame; //卡牌边框
    public UILabel ap_lbl;      //ap值和dp值
    public UILabel dp_lbl;
    public Transform stars;    // 星级
    public UILabel lv_lbl;     //武将等级
    public UISlider lv_bar;    //等级进度条
    public UILabel exp_lbl;    //等级进度条显示
    public UILabel desc_lbl;    //武将详细简约信息
    public Transform skillTrans; //武将技能
    /// <summary>
    /// Eight labels in two halves: indexes 0 to 3 take the names of set skills 1 to 4 and indexes 4
    /// to 7 take their descriptions, so UpdateSetSkill needs at least eight entries here.
    /// </summary>
    public UILabel[] setskill_lbls; //套装技能的名字和对应的描述
    public GameObject background_btn; // 返回按钮
    /// <summary>
    /// Must be set before Initialize runs, because UpdateSelectedHeroInfo reads it and its hero
    /// template without a null check.
    /// </summary>
    public UserHero selectedUserHero; //选择的武将

    protected override void OnEnable()
    {
        base.OnEnable();
        // Calls the BaseUI version of Initialize, bypassing this class's override, so enabling the
        // page does not by this call refresh the hero fields.
        base.Initialize();
        if (this.background_btn != null)
        {
            // Registers the return handler; UnRegisterEvent later removes it by clearing the whole
            // delegate.
            UIEventListener.Get(this.background_btn).onClick += this.OnReturnAction;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The true argument includes panels on inactive children, so every nested panel's
        // sortingOrder goes back to 0 when the page is disabled.
        UIPanel[] panels = this.GetComponentsInChildren<UIPanel>(true);
        foreach (UIPanel panel in panels)
        {
            panel.sortingOrder = 0;
        }
    }

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        if (this.background_btn != null)
        {
            // Assigning null drops every onClick handler on this button, not only OnReturnAction.
            UIEventListener.Get(this.background_btn).onClick = null;
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        UpdateSelectedHeroInfo(selectedUserHero);
    }

    /// <summary>
    /// 更新选择的武将信息.
    /// </summary>
    /// <param name="uh">Uh.</param>
    private void UpdateSelectedHeroInfo(UserHero uh)
    {
        // UpdateHeroCardInfo receives the labels in this order: the two name labels, AP, DP,
        // level, then the experience text.
        UILabel[] lbls = new UILabel[6];
        lbls[0] = this.name_1;
        lbls[1] = this.name_2;
        lbls[2] = this.ap_lbl;
        lbls[3] = this.dp_lbl;
        lbls[4] = this.lv_lbl;
        lbls[5] = this.exp_lbl;
        UISprite[] sprites = new UISprite[1];
        sprites[0] = this.five_element_sprite;
        UpdateHeroCardInfo(uh, this.card_tex, this.card_frame, new Vector3(256f, 256f, 0f), this.stars, this.lv_bar, lbls, sprites, new Vector3(50, 13, 92));
        // The description comes from the hero template's info_key through the localization table.
        desc_lbl.text = Helper.GetLocalizationValue(uh.hero.info_key);
        // Only wx_skill_id drives this single skill panel; the four set skills are filled
        // separately by UpdateSetSkill.
        UpdateSkill(this.skillTrans, uh.wx_skill_id);
        UpdateSetSkill(uh);
    }

    /// <summary>
    /// 更新武将的技能.
    /// </summary>
    /// <param name="skillTrans">Skill trans.</param>
    /// <param name="skill_id">技能ID</param>
    private void UpdateSkill(Transform skillTrans, int skill_id)
    {
        GameObject obj = skillTrans.gameObject;
        // Hidden first, so a hero with a skill id of 0 or below leaves the panel hidden instead of
        // showing the previous hero's skill.
        obj.SetActive(false);
        if (skill_id > 0)
        {
            skillTrans.name = skill_id.ToString();
            // GlobalData.WxSkilList is keyed by the id's string form, e.g. id 12 is looked up as
            // "12".
            WxSkill data = (WxSkill)GlobalData.WxSkilList[skill_id.ToString()];
            obj.SetActive(true);
            // The children skill, lv, skill_nam and label must exist under the panel; Find returns
            // null otherwise and the GetComponent call then fails.
            UISprite skillSprite = obj.transform.Find("skill").GetComponent<UISprite>();
            skillSprite.spriteName = data.icon;
            UILabel lv_lbl = obj.transform.Find("lv").GetComponent<UILabel>();
            lv_lbl.text = data.level.ToString();
            UILabel desc = obj.transform.Find("skill_nam").GetComponent<UILabel>();
            desc.text = data.name;
            UILabel label = obj.transform.Find("label").GetComponent<UILabel>();
            label.text = data.desc;
        }
    }

    /// <summary>
    /// 更新套装技能.
    /// </summary>
    /// <param name="uh">Uh.</param>
    private void UpdateSetSkill(UserHero uh)
    {
        // The four set skill ids come from the hero template; a value of 0 or below marks an empty
        // slot whose labels are blanked.
        int[] setskills = new int[4];
        setskills[0] = uh.hero.set_skill_id_1;
        setskills[1] = uh.hero.set_skill_id_2;
        setskills[2] = uh.hero.set_skill_id_3;
        setskills[3] = uh.hero.set_skill_id_4;
        List<SetSkil> activateSetSkilList = new List<SetSkil>();
        for (int i = 0; i < setskills.Length; ++i)
        {
            if (setskills[i] > 0)
            {
                // Looked up in GlobalData.SetSkilList by the id's string form, the same way as the
                // wx skill above.
                SetSkil setskill = (SetSkil)GlobalData.SetSkilList[setskills[i].ToString()];
                setskill_lbls[i].text = setskill.name;
                setskill_lbls[i + 4].text = setskill.desc;
                // 触发条件
                int type = setskill.trigger_type;
                bool isAll = true;
                int[] conditionArray = new int[3];
                conditionArray[0] = setskill.condition_1;
                conditionArray[1] = setskill.condition_2;
                conditionArray[2] = setskill.condition_3;
                // Candidate heroes for trigger types 1 and 2, fetched by the hero's type field.
                List<UserHero> listDefence = Helper.GetUserHeroListByLineup(uh.type);
                int cur_line_up = GlobalData.userInfo.cur_line_up;
                // A cur_line_up of 0 is treated as 1. A value of 1 checks equitment_1 and
                // equitment_2, and 2 checks equitment_3 and equitment_4. Any other value matches
                // neither branch below, so type 4 cannot fail and type 5 counts no equipment.
                if (cur_line_up == 0)
                {
                    cur_line_up = 1;
                }
                bool isBlue = true;
                // Type 1: every positive condition id must be matched by a different hero in the
                // list, by hero_id or by sharing name_key with that id's csvTable entry. A matched
                // hero is removed from the copy so it cannot satisfy two conditions, e.g. two
                // conditions of 101 need two such heroes. The first unmatched id sets isAll false
                // and stops.
                if (type == 1)
                {
                    // 同伴
                    List<UserHero> listCopy = new List<UserHero>(listDefence.ToArray());
                    UserHero tempH = null;
                    foreach (int id in conditionArray)
                    {
                        if (id > 0)
                        {
                            CsvData data = (CsvData)GlobalData.csvTable[id.ToString()];
                            bool isContain = false;
                            foreach (UserHero h in listCopy)
                            {
                                if (h.hero_id == id || h.hero.name_key == data.name_key)
                                {
                                    // When several heroes match, the last one in the scan is the
                                    // one removed.
                                    tempH = h;
                                    isContain = true;
                                }
                            }
                            if (isContain)
                            {
                                listCopy.Remove(tempH);
                            }
                            else
                            {
                                isAll = false;
                                break;
                            }
                        }
                    }
                }
                else if (type == 2)
                {
                    // 武将星级
                    int star_count = 0;
                    // Type 2 counts heroes whose grade is at least condition_1 and needs
                    // condition_2 of them. For example, condition_1 4 and condition_2 3 with
                    // grades 5, 4 and 3 give a count of 2, so the condition is unmet.
                    foreach (UserHero h in listDefence)
                    {
                        if (h.hero.grade >= conditionArray[0])
                        {
                            star_count++;
                        }
                    }
                    if (star_count < conditionArray[1])
                    {
                        isAll = false;
                    }
                }
                else if (type == 3)
                {
                    // 势力相同
                }
                else if (type == 4)
                {
                    // 武器 防具
                    if (conditionArray[0] > 0 && conditionArray[1] <= 0)
                    {
                        // Type 4 with only condition_1 set: the lineup's first slot must hold
                        // equipment whose equipment.id equals condition_1, and an empty slot (0 or
                        // below) fails.
                        if ((cur_line_up == 1 && (uh.equitment_1 <= 0 || Helper.GetUserEquipmentById(uh.equitment_1).equipment.id != conditionArray[0]))
                            || (cur_line_up == 2 && (uh.equitment_3 <= 0 || Helper.GetUserEquipmentById(uh.equitment_3).equipment.id != conditionArray[0])))
                        {
                            isAll = false;
                        }
                    }
                    else if (conditionArray[0] <= 0 && conditionArray[1] > 0)
                    {
                        // Only condition_2 set: the same test runs on the lineup's second slot.
                        if ((cur_line_up == 1 && (uh.equitment_2 <= 0 || Helper.GetUserEquipmentById(uh.equitment_2).equipment.id != conditionArray[1]))
                            || (cur_line_up == 2 && (uh.equitment_4 <= 0 || Helper.GetUserEquipmentById(uh.equitment_4).equipment.id != conditionArray[1])))
                        {
                            isAll = false;
                        }
                    }
                    else
                    {
                        // Reached when both conditions are set, and also when neither is. Both
                        // slots must be filled, and the test fails only when neither slot's id
                        // matches its condition. For example, conditions 7 and 9 with slots
                        // holding 7 and 3 pass.
                        if ((cur_line_up == 1 && (uh.equitment_1 <= 0 || uh.equitment_2 <= 0 || (Helper.GetUserEquipmentById(uh.equitment_1).equipment.id != conditionArray[0] && Helper.GetUserEquipmentById(uh.equitment_2).equipment.id != conditionArray[1])))
                            || (cur_line_up == 2 && (uh.equitment_3 <= 0 || uh.equitment_4 <= 0 || (Helper.GetUserEquipmentById(uh.equitment_3).equipment.id != conditionArray[0] && Helper.GetUserEquipmentById(uh.equitment_4).equipment.id != conditionArray[1]))))
                        {
                            isAll = false;
                        }
                    }
                }
                else if (type == 5)
                {
                    // 武器 防具星级
                    int star_count = 0;
                    // Type 5 counts the lineup's two equipped pieces whose star_level is at least
                    // condition_1 and needs condition_2 of them, so a condition_2 of 2 needs both
                    // slots. For example, stars 5 and 3 with condition_1 4 count 1.
                    int equip_id1 = 0;
                    int equip_id2 = 0;
                    if (cur_line_up == 1)
                    {
                        equip_id1 = uh.equitment_1;
                        equip_id2 = uh.equitment_2;
                    }
                    else if (cur_line_up == 2)
                    {
                        equip_id1 = uh.equitment_3;
                        equip_id2 = uh.equitment_4;
                    }
                    if (equip_id1 > 0)
                    {
                        UserEquipment u = Helper.GetUserEquipmentById(equip_id1);
                        if (u.equipment.star_level >= conditionArray[0])
                            star_count++;
                    }
                    if (equip_id2 > 0)
                    {
                        UserEquipment u = Helper.GetUserEquipmentById(equip_id2);
                        if (u.equipment.star_level >= conditionArray[0])
                            star_count++;
                    }
                    if (star_count < conditionArray[1])
                    {
                        isAll = false;
                    }
                }
                else if (type == 6)
                {
                    // 庄园类型
                    foreach (int cello in conditionArray)
                    {
                        // Type 6 looks up all three condition values, zeros included; a missing
                        // cottage for any of them sets isAll false.
                        int attack_cot_id = cello;
                        UserCottage cott = Helper.GetUserCottageByType(attack_cot_id);
                        if (cott == null)
                        {
                            isAll = false;
                            break;
                        }
                    }
                }
                else if (type == 7)
                {
                    // 庄园总数
                    if (GlobalData.UserCottageList.Count < conditionArray[0])
                    {
                        // Type 7 is unmet when the user owns fewer cottages than condition_1.
                        isAll = false;
                    }
                }
                else if (type == 8)
                {
                    // 任意庄园等级
                    UserCottage cott = Helper.GetUserCottageByType(conditionArray[0]);
                    // Type 8 needs a cottage of type condition_1 whose level is at least
                    // condition_2.
                    if (cott == null || cott.level < conditionArray[1])
                    {
                        isAll = false;
                    }
                }
                // Type 3, and any type outside 1 to 8, runs no test, so isAll stays true for
                // those.
                setskill_lbls[i].color = new Color(0.0941f, 0.0941f, 0.0941f, 1f);
                setskill_lbls[i + 4].color = new Color(0.0941f, 0.0941f, 0.0941f, 1f);
                // Skills whose condition held are collected in activateSetSkilList.
                isBlue = isAll;
                if (isBlue)
                {
                    activateSetSkilList.Add(setskill);
                }
            }
            else
            {
                // Empty slot: both its name label and its description label are cleared.
                setskill_lbls[i].text = string.Empty;
                setskill_lbls[i + 4].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// 返回按钮.显示武将背包ui.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnReturnAction(GameObject sender)
    {
        // The current page is closed before the previous one is reopened; baseUI is then cast to
        // the page type that matches the tag read afterwards.
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        BaseUI baseUI = BaseUI.OpenPreviousPage();
        String lastPageTag = BaseUI.GetLastPageTag();
        if (lastPageTag == Tags.heroLineUpUI)
        {
            HeroLineUpUI lineUpUI = (HeroLineUpUI)baseUI;
            // The lineup page receives the hero shown here before it is re-initialized.
            lineUpUI.selectedHero = selectedUserHero;
            lineUpUI.Initialize();
        }
        else if (lastPageTag == Tags.heroBagPage)
        {
            HeroBagUI bagUI = (HeroBagUI)baseUI;
            bagUI.Initialize();
        }
    }
}
