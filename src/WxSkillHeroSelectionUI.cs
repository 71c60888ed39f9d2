/*
 * Shows one item per distinct skill name_key in a centered horizontal strip and, for the centered
 * skill, enables the level slots that have heroes and lists the player's heroes holding that skill
 * at the chosen level. Centering a name item updates selecteWxSkill, refreshes the level slots and
 * auto-selects the first slot with heroes; selecting a level swaps selecteWxSkill to the
 * same-name_key entry of that level and rebuilds the hero grid. Clicking a hero opens its detail
 * page. Fetching heroes, first alignment and hero clicks are virtual so derived pages can change
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WxSkillHeroSelectionUI : BaseUI
{
    /// <summary>
    /// Level slots; each element's name is its level, parsed with int.Parse and used in the grade_
    /// localization key, and each holds normal (with halo) and disable children.
    /// </summary>
    public Transform[] wxSkillTransArr = new Transform[5];
    public Transform itemTargetTrans;
    public GameObject heroItemPrefab;
    public GameObject skillNameItemPrefab;
    public Transform skillNameParent;
    public Transform skillHeroParent;
    /// <summary>
    /// Set to the first listed skill's id each time the name strip is rebuilt.
    /// </summary>
    public static int Id;
    protected Transform firstItem;//无论有没有武将，都要保存的武将数据
    /// <summary>
    /// First name item whose skill has any heroes, queried with the literal 全部 as level; FirstAlign
    /// prefers it after the guide.
    /// </summary>
    protected Transform isFirstHasItem;
    /// <summary>
    /// Raised after each rebuild and lowered by the first FirstAlign, so automatic alignment
    /// happens once per rebuild.
    /// </summary>
    protected bool firstAlign;
    /// <summary>
    /// Its id decides which name item starts in the on state; both name and level selection replace
    /// its wxskill.
    /// </summary>
    protected SelectedWxSkill selecteWxSkill = new SelectedWxSkill(new WxSkill(), null);

    protected override void OnEnable()
    {
        base.OnEnable();
        base.Initialize();
        skillNameParent.GetComponent<UICenterOnChild>().onCenter = OnSelectSkillNameAction;
        foreach (var item in wxSkillTransArr)
        {
            GameObject wxskill = item.Find("normal").gameObject;
            UIEventListener.Get(wxskill).onClick += OnSelectSkillLevelAction;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Assigning null removes every onClick handler on the level buttons, not only the one OnEnable
    /// added.
    /// </summary>
    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        skillNameParent.GetComponent<UICenterOnChild>().onCenter = null;
        foreach (var item in wxSkillTransArr)
        {
            GameObject wxskill = item.Find("normal").gameObject;
            UIEventListener.Get(wxskill).onClick = null;
        }
    }
    public override void Initialize()
    {
        base.Initialize();
        UpdateSkillSelectionPage();
    }

    public void UpdateSkillSelectionPage()
    {
        FillWxSkillName();
        // Recenter runs only if some item was centered before the rebuild.
        if (skillNameParent.GetComponent<UICenterOnChild>().centeredObject != null)
        {
            skillNameParent.GetComponent<UICenterOnChild>().Recenter();
        }
    }

    private void FillWxSkillName()
    {
        foreach (Transform item in skillNameParent)//destroy the old items.
        {
            Destroy(item.gameObject);
        }
        //get diff wxskill by name
        ArrayList tempArr = new ArrayList(15);
        // Keeps the first entry met for each name_key in the table's enumeration order, so five
        // levels of one skill yield one item whose level depends on that order.
        foreach (DictionaryEntry item in GlobalData.WxSkilList)
        {
            WxSkill wxs = (WxSkill)item.Value;
            bool listed = false;
            foreach (WxSkill listedSkill in tempArr)
            {
                if (listedSkill.name_key == wxs.name_key)
                {
                    listed = true;
                    break;
                }
            }
            if (!listed)
            {
                tempArr.Add(wxs);
            }
        }
        InstantiateAllSkillItems(tempArr);
    }
    /// <summary>
    /// 同时初始化全部的name和level
    /// </summary>
    /// <param name="wxskillList">Wxskill list.</param>
    protected virtual void InstantiateAllSkillItems(ArrayList wxskillList)
    {
        // i starts at -1 and is raised before use, so items sit at x 0, 105, 210 and so on from
        // initPos.
        int i = -1;
        Vector3 initPos = Vector3.zero;
        // Reads element 0 unconditionally, so the list must hold at least one skill.
        WxSkill defaultSkill = (WxSkill)wxskillList[0];
        Id = defaultSkill.id;
        bool isFirstSkillHasHero = true;
        foreach (WxSkill wxSkill in wxskillList)
        {
            i++;
            GameObject temp = Helper.Instantiate(skillNameItemPrefab,
                    skillNameParent, itemTargetTrans, skillNameItemPrefab.name);
            // The id is stored as a string; OnSelectSkillNameAction casts Data back to string as
            // the table key.
            temp.GetComponent<UIButton>().Data = wxSkill.id.ToString();
            temp.transform.localPosition = initPos + i * new Vector3(105, 0, 0);
            temp.SetActive(true);

            if (i == 0)
            {
                firstItem = temp.transform;
            }

            List<UserHero> tempAL = Helper.GetUserHeroListBySkillNameAndLevel(wxSkill.name, "全部");
            if (isFirstSkillHasHero && tempAL.Count > 0)
            {
                isFirstSkillHasHero = false;
                // Records the first item with heroes for FirstAlign.
                isFirstHasItem = temp.transform;
            }

            Transform tempTransOn = temp.transform.Find("on");
            Transform tempTransOff = temp.transform.Find("off");
            UILabel tempSkillName = temp.transform.Find("SkillName/name").GetComponent<UILabel>();
            tempSkillName.text = wxSkill.name;
            UISprite tempIcon_on = tempTransOn.Find("SkillIcon/Icon").GetComponent<UISprite>();
            tempIcon_on.spriteName = wxSkill.icon;
            UISprite tempIcon_off = tempTransOff.Find("SkillIcon/Icon").GetComponent<UISprite>();
            tempIcon_off.spriteName = wxSkill.icon;
            // Only the item whose id matches the current selection starts in the on state; all
            // others start off.
            if (selecteWxSkill.wxskill.id != wxSkill.id)
            {
                tempTransOn.gameObject.SetActive(false);
                tempTransOff.gameObject.SetActive(true);
            }
            else//This is only use when first open this ui.
            {
                tempTransOn.gameObject.SetActive(true);
                tempTransOff.gameObject.SetActive(false);
            }
        }
        firstAlign = true;
    }
   
    public void SelectFirstSkill()
    {
        if(firstItem != null)
            firstItem.GetComponent<UICenterOnClick>().manualClick();
    }

    void OnDetailAction(GameObject sender)
    {

        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        HeroDetailUITwo heroDetailScreenScript = (HeroDetailUITwo)BaseUI.OpenPage(Tags.heroDetailPage2, true);
        // Data must hold a boxed int hero id; the unboxing cast fails for any other type.
        int userHeroId = (int)(sender.GetComponent<UIButton>().Data);
        UserHero userHero = Helper.GetUserHeroById(userHeroId, GlobalData.UserHeroList);
        heroDetailScreenScript.selectedUserHero = userHero;
        heroDetailScreenScript.Initialize();

    }
    /// <summary>
    /// A mutable struct held in a field, so assigning selecteWxSkill.wxskill updates the stored
    /// value directly.
    /// </summary>
    protected struct SelectedWxSkill
    {
        public WxSkill wxskill;
        public GameObject lastSelectedObj;

        public SelectedWxSkill(WxSkill s, GameObject obj)
        {
            wxskill = s;
            lastSelectedObj = obj;
        }
    }

    /// <summary>
    /// Ignores a null object. Marks only the centered item on, then checks each level slot in array
    /// order: slots with heroes are enabled and the first of them is selected; if none have heroes
    /// the grid stays empty.
    /// </summary>
    private void OnSelectSkillNameAction(GameObject selectedObj)
    {
        if (selectedObj != null)
        {
            foreach (Transform item in skillNameParent)//hiden all
            {
                Transform skillLongTitleCenterOnTrans = item.Find("on");
                Transform skillLongTitleCenterOffTrans = item.Find("off");
                skillLongTitleCenterOnTrans.gameObject.SetActive(false);
                skillLongTitleCenterOffTrans.gameObject.SetActive(true);
            }

            UIButton tempUIButton = selectedObj.GetComponent<UIButton>();
            //1 set selectedWxskill data
            selecteWxSkill.wxskill = (WxSkill)GlobalData.WxSkilList[(string)tempUIButton.Data];
            selecteWxSkill.lastSelectedObj = selectedObj;

            //2 set the skill to selected
            Transform tempTransOn = selectedObj.transform.Find("on");
            Transform tempTransOff = selectedObj.transform.Find("off");
            tempTransOn.gameObject.SetActive(true);
            tempTransOff.gameObject.SetActive(false);
            labels[0].text = selecteWxSkill.wxskill.desc;

            //3 updata the skill level
            foreach (Transform item in skillHeroParent)
            {
                Destroy(item.gameObject);//destroy the old items.
            }
            bool selectFirst = true;
            foreach (var item in wxSkillTransArr)
            {
                Transform normalTrans = item.Find("normal");
                Transform disableTrans = item.Find("disable");
                List<UserHero> tempAL = GetHeroData(item.name);
                if (tempAL.Count > 0)
                {
                    normalTrans.gameObject.SetActive(true);
                    disableTrans.gameObject.SetActive(false);
                    if (selectFirst)
                    {
                        selectFirst = false;
                        OnSelectSkillLevelAction(normalTrans.gameObject);
                    }
                }
                else
                {
                    normalTrans.gameObject.SetActive(false);
                    disableTrans.gameObject.SetActive(true);
                }
            }
            // FirstAlign runs after the level refresh and acts only on the first centering after a
            // rebuild.
            FirstAlign();
            // When the guide's tutorial and step counters read 7 and 4, centering a skill advances
            // the inherit guide.
            if (NewGuideMain.Instance.Complete_tutorial == 7 && NewGuideMain.Instance.Complete_Step == 4)
            {
                NewGuideMain.Instance.GetComponent<InheriteGuide>().Next();
            }
        }
    }

    /// <summary>
    /// After the guide, clicks the first item with heroes, else the first item; during the guide
    /// always the first item.
    /// </summary>
    protected virtual void FirstAlign()
    {
        if (firstAlign)
        {
            
            firstAlign = false;
            if (NewGuideMain.Instance.IsGuideEnd)
            {
                if (isFirstHasItem != null)
                {
                    isFirstHasItem.GetComponent<UICenterOnClick>().manualClick();
                }
                else if (firstItem != null)
                {
                    firstItem.GetComponent<UICenterOnClick>().manualClick();
                }
            }
            else
            {
                SelectFirstSkill();
            }
           
        }
    }

    protected virtual List<UserHero> GetHeroData(string lv)
    {
        // The slot name becomes a localization key: slot 3 looks up grade_3, and that text is the
        // level filter.
        return Helper.GetUserHeroListBySkillNameAndLevel(selecteWxSkill.wxskill.name, Helper.GetLocalizationValue("grade_" + lv));
    }

    private void OnSelectSkillLevelAction(GameObject sender)
    {
        if (sender != null)
        {
            foreach (var item in wxSkillTransArr)
            {
                GameObject halo = item.Find("normal/halo").gameObject;
                halo.SetActive(false);
            }

            // sender is a slot's normal child, so its parent's name gives the level; if no entry
            // of that level shares the name_key, the selection is left unchanged.
            int tempLevel = int.Parse(sender.transform.parent.name);
            foreach (WxSkill item in GlobalData.WxSkilList.Values)
            {
                if (item.level == tempLevel && item.name_key == selecteWxSkill.wxskill.name_key)
                {
                    selecteWxSkill.wxskill = item;
                    break;
                }
            }
            GameObject hale_0 = sender.transform.Find("halo").gameObject;
            hale_0.SetActive(true);
            labels[0].text = selecteWxSkill.wxskill.desc;
            foreach (Transform item in skillHeroParent)
            {
                Destroy(item.gameObject);//destroy the old items.
            }
            List<UserHero> tempAL = GetHeroData(sender.transform.parent.name);

            // Five heroes per row: x starts at -125 and steps by 125, so heroes land at 0, 125,
            // 250, 375 and 500; at 500 the next step drops 150 and returns to x 0.
            Vector3 initPos = new Vector3(-125, 0, 0);
            int i = -1;
            foreach (UserHero userHero in tempAL)
            {
                i++;
                GameObject temp = Helper.Instantiate(heroItemPrefab,
                      skillHeroParent, itemTargetTrans, "hero_" + i);
                if (Mathf.Approximately(initPos.x, 500))
                {
                    initPos -= new Vector3(500, 150, 0);
                }
                else
                {
                    initPos += new Vector3(125, 0, 0);
                }
                temp.transform.localPosition = initPos;
                UpdateHeroItems(temp.transform, userHero, false);
                SetHeroClickEvent(temp);
            }
            // Scroll position is reset after every rebuild, so the list does not keep the previous
            // offset.
            skillHeroParent.parent.GetComponent<UIScrollView>().ResetPosition();

        }
    }

    protected virtual void SetHeroClickEvent(GameObject heroItem)
    {
        // Assigning with = replaces any earlier click handler on the item; derived pages can
        // override this.
        UIEventListener.Get(heroItem).onClick = OnDetailAction;
    }
}
