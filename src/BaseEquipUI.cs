/*
 * Shows the details of one piece of equipment for a hero: icon, star frame, attack and defence at
 * its current level, level, description, and up to four hero cards linked to the equipment. Call
 * Initialize with the hero and equipment before the page is useful; it fills labels and sprites
 * from the equipment record, then lays out the hero cards. Clicking a hero card opens a level-1
 * hero detail page drawn above this one. The return button closes this page and reinitializes the
 * previous page when it is the lineup or hero bag page.
 */
using UnityEngine;

public class BaseEquipUI : BaseUI
{

    public UISlider lv_bar;

    public Transform stars;

    public Transform lv_effect;

    /// <summary>
    /// Hero that owns the equipment, set by Initialize; subclasses read it when they send requests.
    /// </summary>
    protected UserHero cur_uh;

    /// <summary>
    /// 0-武器,1-防具
    /// </summary>
    protected int equip_type;

    protected UserEquipment cur_ue;

    /// <summary>
    /// Card slots matched by index to hero_1..hero_4 of the equipment; UpdateHero renames each
    /// shown slot to its hero id, which OnHeroInfoAction parses back.
    /// </summary>
    public Transform[] heros = new Transform[4];

    protected override void OnEnable()
    {
        base.OnEnable();
        // buttons[0] is the return button; subclasses attach their handlers to buttons[1] and
        // buttons[2].
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        foreach (Transform hero in heros)
        {
            UIEventListener.Get(hero.gameObject).onClick += OnHeroInfoAction;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        foreach (Transform hero in heros)
        {
            // Assigning null removes every click handler on the hero cards, not only the one added
            // in OnEnable.
            UIEventListener.Get(hero.gameObject).onClick = null;
        }
    }

    public void Initialize(UserHero uh, UserEquipment ue)
    {
        cur_uh = uh;
        cur_ue = ue;

        // The equipment record is read through ue, so both ue and ue.equipment must be non-null.
        Equipment equip = cur_ue.equipment;

        equip_type = equip.type;

        //weaponicon
        sprites[0].spriteName = equip.icon;

        //onestar
        SetHeroStarLevel(equip.star_level, stars);

        //weaponname
        labels[0].text = equip.name;

        // The frame and star_back sprites are found as siblings of the stars transform, so the
        // prefab must keep them under the same parent.
        UISprite frame = stars.transform.parent.Find("skill_frame").GetComponent<UISprite>();
        frame.spriteName = "card_frame_" + equip.star_level;

        UISprite star_back = stars.transform.parent.Find("star_back").GetComponent<UISprite>();
        star_back.spriteName = "battle_7_" + equip.star_level;

        int ap = 0, dp = 0;
        // The stat grows linearly from its base value at level 1: base_ap 100, upgrade_plus_ap
        // 12.5 and level 5 give 100 + 4 * 12.5 = 150. The cast truncates any fraction.
        ap = (int)(equip.base_ap + (cur_ue.level - 1) * equip.upgrade_plus_ap);
        dp = (int)(equip.base_dp + (cur_ue.level- 1) * equip.upgrade_plus_dp);

        //weaponatk
        if (ap == 0)
        {
            // A zero stat is shown as "--" instead of 0.
            labels[1].text = "--";
        }
        else
        {
            labels[1].text = ap.ToString();
        }

        //weapondef
        if (dp == 0)
        {
            labels[2].text = "--";
        }
        else
        {
            labels[2].text = dp.ToString();
        }

        //level
        labels[3].text = cur_ue.level.ToString();

        //description

        labels[4].text = equip.desc;

        // Runs last, so the hero cards reflect the equipment just assigned.
        UpdateSetSkillHeros(equip);
    }
    
    /// <summary>
    /// Hides all four cards, then shows the slot for each id above zero. Shown cards are packed
    /// left to right 122 units apart, while each keeps its own slot index: ids {5, 0, 7, 0} put
    /// slot 0 at x=0 and slot 2 at x=122, with slots 1 and 3 hidden.
    /// </summary>
    private void UpdateSetSkillHeros(Equipment equip)
    {
        foreach (Transform heroTrans in heros)
        {
            heroTrans.gameObject.SetActive(false);
        }
        var list = new int[] { equip.hero_1, equip.hero_2, equip.hero_3, equip.hero_4 };
        Vector3 pos = Vector3.zero;

        for (int i = 0; i < list.Length; i++)
        {

            int heroID = list[i];

            //卡牌数据
            if (heroID > 0)
            {
                // Hero ids are looked up in the shared CSV table by their string form.
                CsvData csv = GlobalData.csvTable[heroID.ToString()] as CsvData;
                Transform tempGo = heros[i];
                tempGo.localPosition = pos;
                pos += Vector3.right * 122;
                UpdateHero(tempGo, csv);
            }
        }

    }

    private void UpdateHero(Transform heroTrans, CsvData csv)
    {
        heroTrans.gameObject.SetActive(true);
        heroTrans.name = csv.id.ToString();
        UISprite portrait = heroTrans.Find("portrait").GetComponent<UISprite>();
        portrait.spriteName = csv.portrait;

        Transform stars = heroTrans.Find("stars");
        SetHeroStarLevel(csv.grade, stars);

        UISprite five_element = heroTrans.Find("five_element").GetComponent<UISprite>();
        SetHeroFiveElementIcon(csv, five_element, 1);

        UILabel name = heroTrans.Find("Label_name").GetComponent<UILabel>();
        name.text = csv.name;

        UISprite frame = heroTrans.Find("frame").GetComponent<UISprite>();
        frame.spriteName = "card_frame_" + csv.grade;

        UISprite star_back = heroTrans.Find("star_back").GetComponent<UISprite>();
        star_back.spriteName = "battle_7_" + csv.grade;
    }


    private void OnReturnAction(GameObject sender)
    {

        // Closes this page before reopening the previous one. The last-page tag decides which page
        // type the result is cast to and reinitialized as.
        CloseCurrentPage(true, Config.IsDestroy);

        BaseUI last_ui = OpenPreviousPage();

        if (GetLastPageTag() == Tags.heroLineUpUI)
        {

            HeroLineUpUI heroline_ui = (HeroLineUpUI)last_ui;
            heroline_ui.gameObject.SetActive(true);
            heroline_ui.Initialize();
        }

        if (GetLastPageTag() == Tags.heroBagPage)
        {
            HeroBagUI heroBag_ui = (HeroBagUI)last_ui;
            heroBag_ui.Initialize();
        }

    }

    private void OnHeroInfoAction(GameObject sender)
    {
        // Builds a new level-1 UserHero from the CSV row whose id is the clicked card's name,
        // rather than using one of the player's own heroes.
        BaseHeroDetail heroDetail = (BaseHeroDetail)OpenPage(Tags.heroDetailPage3, true);
        UserHero uh = new UserHero();
        uh.hero = GlobalData.csvTable[int.Parse(sender.name).ToString()] as CsvData;
        uh.level = 1;
        heroDetail.selectedUserHero = uh;
        heroDetail.Initialize();
        SetCoverUIDepth(this, heroDetail);
        UIPanel[] panels = heroDetail.GetComponentsInChildren<UIPanel>(true);
        // Raising every panel's sortingOrder by 2 draws the detail page above this one.
        foreach (var panel in panels)
        {
            panel.sortingOrder += 2;
        }
    }
}
