/*
 * Shows a catalogue of heroes, weapons and armor, plus a recommended line-up view, and marks which
 * entries the player has unlocked. Initialize asks the server for the player's catalogue records.
 * HandleTuJian stores them in GlobalData.userTujianList, turns on the gold element toggle and
 * opens the hero tab. Tab buttons, star buttons and element toggles all lead to OnSelectTabAction
 * or the Display methods, which add one star-grade header per grade from grade 5 down and fill it
 * with cells obtained through Helper.GetNewItem. The hero and equipment lists are built from
 * GlobalData tables on first display and reused, while curTab and curStar carry the selection
 * between handlers.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TuJianPage : BaseUI
{
    /// <summary>
    /// Which catalogue tab is showing. None holds until the server reply in HandleTuJian switches
    /// to Hero; while it is None, element toggle events are ignored and star picks redraw nothing.
    /// </summary>
    public enum Tab : byte
    {
        None,
        Hero,
        Weapon,
        Armor,
        RecommendLineUp,
    }
    /// <summary>
    /// Star filter values. They also serve as the grade numbers passed to the Fill methods and as
    /// indexes into starNames; All at 0 means no grade filter.
    /// </summary>
    public enum Star : byte
    {
        All = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5
    }

    public GameObject heroItemPrefab;
    public GameObject equipItemPrefab;
    public GameObject starPrefab;
    public GameObject giftHeroPrefab;

    public GameObject heroScrollView;
    public GameObject weaponScrollView;
    public GameObject armorScrollView;

    public Transform heroItemParent;
    public Transform weaponItemParent;
    public Transform armorItemParent;

    public GameObject tujianRegion;
    public GameObject recommendRegion;
    public GameObject filterPage;

    public UIToggle goldToggle;
    public UIToggle woodToggle;
    public UIToggle waterToggle;
    public UIToggle fireToggle;
    public UIToggle earthToggle;
    public UIToggle allToggle;

    public Transform normalTarget;

    private Tab curTab = Tab.None;
    private Star curStar = Star.All;
    /// <summary>
    /// Upper bound on heroes per recommended column: FillRecommendLineUpHeros stops when this count
    /// is reached, and DisplayRecommendLineUp uses it as the list capacity.
    /// </summary>
    public int recommendLineUpHeroCount = 15;

    /// <summary>
    /// Labels for each Star value, indexed by the enum. SetStarName matches the filter button text
    /// against these entries, and the first equal entry wins.
    /// </summary>
    public string[] starNames = new string[6];
    /// <summary>
    /// Built on the first DisplayHero from every row of GlobalData.csvTable and reused after that;
    /// an empty list means it has not been built yet.
    /// </summary>
    private List<UserHero> heroList = new List<UserHero>();
    /// <summary>
    /// Built on the first weapon or armor display from GlobalData.equipmentList entries of that
    /// type, then kept for later tab switches.
    /// </summary>
    private List<UserEquipment> weaponList = new List<UserEquipment>();
    private List<UserEquipment> armorLIst = new List<UserEquipment>();

    /// <summary>
    /// Header lists handed to Helper.GetNewItem, one list per tab.
    /// </summary>
    private List<Transform> heroStarObjList = new List<Transform>();
    private List<Transform> weaponStarObjList = new List<Transform>();
    private List<Transform> armorStarObjList = new List<Transform>();
    /// <summary>
    /// Cell lists handed to Helper.GetNewItem. FillEquip picks the weapon or armor list by each
    /// equipment's own type.
    /// </summary>
    private List<Transform> heroItemList = new List<Transform>();
    private List<Transform> weaponItemList = new List<Transform>();
    private List<Transform> armorItemList = new List<Transform>();

    protected override void OnEnable()
    {
        base.OnEnable();
        // This calls base.Initialize non-virtually, so the server request in this class's
        // Initialize override is not sent from here.
        base.Initialize();
        // Tab Button Event Register
        UIEventListener.Get(buttons[(int)UIButtons.HeroButton]).onClick += OnSelectTabAction;
        UIEventListener.Get(buttons[(int)UIButtons.WeaponButton]).onClick += OnSelectTabAction;
        UIEventListener.Get(buttons[(int)UIButtons.ArmorButton]).onClick += OnSelectTabAction;

        // Return Button
        UIEventListener.Get(buttons[(int)UIButtons.ReturnButton]).onClick += OnReturnAction;

        // Filter Button
        UIEventListener.Get(buttons[(int)UIButtons.FilterButton]).onClick += OnFilterAction;

        // Select Star Level Buttons
        UIEventListener.Get(buttons[(int)UIButtons.AllStarButton]).onClick += OnSelecteStarAction;
        // All six star buttons share one handler, which reads the chosen star from each button's
        // Label text rather than from which button was clicked.
        UIEventListener.Get(buttons[(int)UIButtons.OneStarButton]).onClick += OnSelecteStarAction;
        UIEventListener.Get(buttons[(int)UIButtons.TwoStarButton]).onClick += OnSelecteStarAction;
        UIEventListener.Get(buttons[(int)UIButtons.ThreeStarButton]).onClick += OnSelecteStarAction;
        UIEventListener.Get(buttons[(int)UIButtons.FourStarButton]).onClick += OnSelecteStarAction;
        UIEventListener.Get(buttons[(int)UIButtons.FiveStarButton]).onClick += OnSelecteStarAction;

        // Close Filter Page Button
        UIEventListener.Get(buttons[(int)UIButtons.CloseFilterButton]).onClick += OnCloseFilterPageAction;

        // Recommend Line Up Page Button
        UIEventListener.Get(buttons[(int)UIButtons.RecommendLineUpPageButton]).onClick += OnSelectTabAction;

        // Hero Tab Toggle
        EventDelegate.Add(woodToggle.onChange, OnHeroFiveElementToggleChanged);
        // The gold toggle is not subscribed here. HandleTuJian subscribes it after its first
        // manual refresh, while OnDisable removes all six toggles.
        EventDelegate.Add(waterToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Add(fireToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Add(earthToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Add(allToggle.onChange, OnHeroFiveElementToggleChanged);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventDelegate.Remove(goldToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Remove(woodToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Remove(waterToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Remove(fireToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Remove(earthToggle.onChange, OnHeroFiveElementToggleChanged);
        EventDelegate.Remove(allToggle.onChange, OnHeroFiveElementToggleChanged);
    }

    public override void Initialize()
    {
        base.Initialize();
        // Requests the player's catalogue records. Nothing is drawn until HandleTuJian runs on the
        // reply.
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.tujian, true, HandleTuJian);    
    }

    private void HandleTuJian(ISFSObject dt)
    {
        // Refreshes the shared record list that GetActiveNumQuery reads, so it has to run before
        // any hero header is counted.
        Helper.UpdateList<UserTujian>(dt, "usertujian", GlobalData.userTujianList);

        curTab = Tab.Hero;
        // OnHeroFiveElementToggleChanged reads UIToggle.current, so it is pointed at gold to make
        // the manual call below act as if gold had just been switched on.
        UIToggle.current = goldToggle;
        goldToggle.value = true;

        woodToggle.value = false;
        waterToggle.value = false;
        fireToggle.value = false;
        earthToggle.value = false;

        // With curTab already Hero and gold on, this clears the other element toggles and redraws
        // the hero tab through OnSelectTabAction.
        OnHeroFiveElementToggleChanged();

        // Clears the static current toggle, which was set only for the manual call, so later
        // readers do not see gold left over.
        UIToggle.current = null;
        // Subscribed only now, after gold was already set on, so setting its value above could not
        // call the handler.
        EventDelegate.Add(goldToggle.onChange, OnHeroFiveElementToggleChanged);

        // Resets curStar to All and puts the All label on the filter button.
        SetStarName(starNames[(int)Star.All]);
    }

    //type: 类型 0武器 1防具
    private void DisplayEquip(int type)
    {
        // Shows the weapon or armor tab; type must be EquipType.Weapon or EquipType.Armor, the
        // only values that pick a list and a table. It hides the hero view and the old headers,
        // builds the equipment list on first use, adds headers for grade 5 down to 1 (or only
        // curStar), and writes the tab summary.
        heroScrollView.SetActive(false);

        //Equip数据初始化
        List<UserEquipment> equipList = null;
        string totalKey = string.Empty;
        Transform itemParent = null;
        if (type == (int)EquipType.Weapon)
        {
            equipList = weaponList;
            totalKey = "total_weapon_num";
            itemParent = weaponItemParent;
            weaponScrollView.SetActive(true);
            armorScrollView.SetActive(false);
        }
        else if (type == (int)EquipType.Armor)
        {
            equipList = armorLIst;
            totalKey = "total_armor_num";
            itemParent = armorItemParent;
            weaponScrollView.SetActive(false);
            armorScrollView.SetActive(true);
        }

        //隐藏之前显示的装备
        foreach(Transform child in itemParent)
        {
            child.gameObject.SetActive(false);
        }

        //将要显示的装备，数据存在容器中
        if (equipList.Count == 0)
        {
            foreach (DictionaryEntry de in GlobalData.equipmentList)
            {
                Equipment equip = (Equipment)de.Value;
                if (equip.type == type)
                {
                    UserEquipment ue = new UserEquipment();
                    ue.equipment = equip;
                    equipList.Add(ue);
                }
            }
        }

        int star = -1;
        if (curStar == Star.All)
        {
            // i runs from 0 to 4, giving grades 5, 4, 3, 2, 1, so the highest grade is filled
            // first.
            for (int i = 0; i < (int)Star.Five; ++i)
            {
                star = (int)Star.Five - i;
                FillEquipByGrade(type, star);
            }
        }
        else
        {
            star = (int)curStar;
            FillEquipByGrade(type, star);
        }
        // Asks the UITable to lay out the headers again, since their number and heights may have
        // changed.
        itemParent.GetComponent<UITable>().repositionNow = true;

        int currentCount = Helper.GetTuJianActivCount(type + 1); //这里由于enum Element为Hero, Weapon, Armor, 既hero, weapon, armor分别对应0, 1, 2，所以判断武器为1, 类型也应为1，这里需要type+1
        // The total counts every equipment of this type regardless of the star filter. For
        // example, it still reads 40 for 40 weapons when only the grade 3 header is shown.
        int totalCount = equipList.Count;
        // The Info label and count sit two levels above the gold toggle, so these paths depend on
        // that hierarchy.
        goldToggle.transform.parent.parent.Find("Info/label").GetComponent<UILabel>().text = Helper.GetLocalizationValue(totalKey);
        goldToggle.transform.parent.parent.Find("Info/numb").GetComponent<UILabel>().text = currentCount + "/" + totalCount;
    }

    /// <summary>
    /// Shows the hero tab. It hides the equipment views and old headers, builds heroList from every
    /// csvTable row on first use, then adds one header per grade from 5 down to 1 (or only
    /// curStar). The element filter is applied inside FillHeroByGrade.
    /// </summary>
    private void DisplayHero()
    {
        heroScrollView.SetActive(true);
        weaponScrollView.SetActive(false);
        armorScrollView.SetActive(false);

        foreach(Transform child in heroItemParent)
        {
            child.gameObject.SetActive(false);
        }

        if (heroList.Count == 0)
        {
            foreach (DictionaryEntry de in GlobalData.csvTable)
            {
                CsvData data = (CsvData)de.Value;
                UserHero uh = new UserHero();
                uh.hero = data;
                heroList.Add(uh);
            }
        }
        
        int star = -1;
        if (curStar == Star.All)
        {
            for (int i = 0; i < (int)Star.Five; ++i)
            {
                star = (int)Star.Five - i;
                FillHeroByGrade(star);
            }
        }
        else
        {
            star = (int)curStar;
            FillHeroByGrade(star);
        }

        // Lays the hero headers out again after their number and heights changed.
        heroItemParent.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// 获取查询到的激活数量
    /// </summary>
    /// <param name="queryList">用于查询的列表</param>
    /// <returns>查询到的激活数量</returns>
    private List<UserHero> GetActiveNumQuery(List<UserHero> queryList)
    {
        // Returns the heroes of queryList that have a matching hero_id in
        // GlobalData.userTujianList; callers use only its Count. A hero is added once per matching
        // record, and a null queryList gives an empty list.
        List<UserHero> list = new List<UserHero>();
        if (queryList != null)
        {
            foreach (UserHero hero in queryList)
            {
                foreach (UserTujian userTujian in GlobalData.userTujianList)
                {
                    if (hero.hero.id == userTujian.hero_id)
                    {
                        list.Add(hero); 
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Only heroes of this grade whose five_element equals the selected toggle's value are shown, or
    /// all heroes of this grade for the "all" toggle. A grade with no such hero adds no header.
    /// </summary>
    private void FillHeroByGrade(int grade)
    {
        // Helper supplies the heroes of this grade from heroList; the loop below then keeps those
        // that match the active element toggle.
        List<UserHero> list = Helper.GetUserHeroListByGrade(grade, heroList);

        //添加五行筛选
        int fiveElement = GetCurrentHeroToggleFiveElement();
        List<UserHero> res = new List<UserHero>();
        foreach (UserHero hero in list)
        {
            // This is an exact match, except that the "all" toggle gives 6 and keeps every hero.
            if (fiveElement == 6 || hero.hero.five_element == fiveElement)
            {
                res.Add(hero);
            }
        }
        // UserHeroTujianComparer decides the cell order inside the header.
        res.Sort(new UserHeroTujianComparer());
        list = res;

        if (list.Count != 0)
        {
            // The header is named 5 - grade, so grade 5 gives "0" and grade 1 gives "4".
            Transform starObj = Helper.GetNewItem(heroStarObjList, starPrefab, heroItemParent, normalTarget, (5 - grade).ToString());
            FillHero(starObj, grade, list);
            // Element.Hero picks the hero background set, and list.Count sets its height.
            SetBackground((int)Element.Hero, grade, starObj, list.Count);

            // Both counts follow the element filter. For example, "3/7" means 3 of the 7 filtered
            // heroes of this grade have catalogue records.
            int currentCount = GetActiveNumQuery(list).Count;
            int totalCount = list.Count;
            starObj.Find("label").GetComponent<UILabel>().text = currentCount + "/" + totalCount;
        }
    }

    /// <summary>
    /// Maps the active toggle of NGUI toggle group 1 to an element code by its GameObject name:
    /// gold 1, wood 2, water 3, fire 4, earth 5, all 6. Any other name falls back to 1, the same as
    /// gold.
    /// </summary>
    private int GetCurrentHeroToggleFiveElement()
    {
        UIToggle curToggle = UIToggle.GetActiveToggle(1);
        int fiveElement = 1;
        if (curToggle.name == "gold")
        {
            fiveElement = 1;
        }
        else if (curToggle.name == "wood")
        {
            fiveElement = 2;
        }   
        else if(curToggle.name == "water")
        {
            fiveElement = 3;
        }
        else if (curToggle.name == "fire")
        {
            fiveElement = 4;
        }
        else if (curToggle.name == "earth")
        {
            fiveElement = 5;
        }
        else if (curToggle.name == "all")
        {
            fiveElement = 6;
        }
        return fiveElement;
    }

    /// <summary>
    /// 填充装备
    /// </summary>
    /// <param name="type">0-武器，1-防具</param>
    /// <param name="grade"></param>
    private void FillEquipByGrade(int type, int grade)
    {
        // Picks the list, the header parent and the header list by type, keeps the entries whose
        // star_level equals grade, and adds a header only when at least one remains.
        List<UserEquipment> equipList = null;
        Transform itemParent = null;
        List<Transform> starObjList = null;
        if (type == (int)EquipType.Weapon)
        {
            equipList = this.weaponList;
            itemParent = weaponItemParent;
            starObjList = weaponStarObjList;
        }
        else if (type == (int)EquipType.Armor)
        {
            equipList = this.armorLIst;
            itemParent = armorItemParent;
            starObjList = armorStarObjList;
        }
        List<UserEquipment> list = new List<UserEquipment>();
        foreach (UserEquipment ue in equipList)
        {
            if (ue.equipment.star_level == grade)
            {
                list.Add(ue);
            }
        }
        if (list.Count != 0)
        {
            // Named 5 - grade like the hero headers, e.g. "0" for grade 5.
            Transform starObj = Helper.GetNewItem(starObjList, starPrefab, itemParent, normalTarget, (5 - grade).ToString());
            FillEquip(starObj, grade, list);
            SetBackground(type + 1, grade, starObj, list.Count); //这里由于enum Element为Hero, Weapon, Armor, 既hero, weapon, armor分别对应0, 1, 2，所以判断武器为1, 类型也应为1，这里需要type+1
            // Unlike the hero header, both numbers come from Helper and cover this type and grade,
            // rather than being counted from list.
            int currentCount = Helper.GetStarTuJianActiveCount(type + 1, grade);
            int totalCount = Helper.GetStarEquipCount(type, grade);
            starObj.Find("label").GetComponent<UILabel>().text = currentCount + "/" + totalCount;
        }
    }

    /// <summary>
    /// Shows exactly one background under the header's bg1: the "{grade}_bg" child of the hero,
    /// weapon or armor set chosen by type, an Element value. It then stretches that background to
    /// fit the rows of cells.
    /// </summary>
    private void SetBackground(int type, int grade, Transform starObj, int itemCount)
    {
        Transform heroBgParent = starObj.Find("bg1/BgHero");
        Transform weaponBgParent = starObj.Find("bg1/BgWeapon");
        Transform armorBgParent = starObj.Find("bg1/BgArmor");

        foreach(Transform child in heroBgParent)
        {
            child.gameObject.SetActive(false);
        }
        foreach (Transform child in weaponBgParent)
        {
            child.gameObject.SetActive(false);
        }
        foreach (Transform child in armorBgParent)
        {
            child.gameObject.SetActive(false);
        }

        Transform t = null;
        if (type == (int)Element.Hero)
        {
            t = heroBgParent.Find(grade + "_bg");
            t.gameObject.SetActive(true);
        }
        else if (type == (int)Element.Weapon)
        {
            t = weaponBgParent.Find(grade + "_bg");
            t.gameObject.SetActive(true);
        }
        else if (type == (int)Element.Armor)
        {
            t = armorBgParent.Find(grade + "_bg");
            t.gameObject.SetActive(true);
        }
        if (itemCount > 0)
        {
            UISprite frame = t.Find("frame").GetComponent<UISprite>();
            UISprite bg = t.Find("bg").GetComponent<UISprite>();
            UISprite bg1 = t.Find("bg1").GetComponent<UISprite>();
            // Four cells per row, matching the wrap in FillHero and FillEquip. For example, 6
            // items give row 2, so frame is 85 + 337 = 422, bg is 402 and bg1 is 337.
            int row = Mathf.CeilToInt((itemCount * 1.0f / 4));

            frame.height = 85 + Mathf.RoundToInt(168.5f * row);
            bg.height = 65 + Mathf.RoundToInt(168.5f * row);
            bg1.height = Mathf.RoundToInt(168.5f * row);
        }
    }

    /// <summary>
    /// Activates the header, places its star row and fills Items with one cell per hero. Cells are
    /// named by hero id, which OnHeroDetailAction reads back from the clicked child's parent.
    /// </summary>
    private void FillHero(Transform starObj, int grade, List<UserHero> heroList)
    {
        starObj.gameObject.SetActive(true);
        Transform starItems = starObj.Find("stars");
        // Each missing star moves the star row 14 to the right. For example, grade 5 gives x = 17
        // and grade 3 gives x = 45.
        starItems.localPosition = new Vector3(((5 - grade) * 14 + 17), 1, 0);

        SetHeroStarLevel(grade, starItems);
        Transform tr = starObj.Find("Items");
        // Hides the cells left over from the header's previous contents.
        foreach (Transform child in tr)
        {
            child.gameObject.SetActive(false);
        }
        Vector3 pos = Vector3.zero;
        foreach (UserHero hero in heroList)
        {
            Transform item = Helper.GetNewItem(heroItemList, heroItemPrefab, tr, normalTarget, hero.hero.id.ToString());
            item.localPosition = pos;
            Transform empty = item.Find("empty");
            Transform notEmpty = item.Find("not_empty");

            bool bActive = Helper.CheckTuJianIsActive(hero.hero.id, -1);

            Transform active = null;
            // Unlocked heroes use the not_empty variant and locked ones the empty variant; the
            // click handler and content go to whichever is shown.
            if (bActive)
            {
                empty.gameObject.SetActive(false);
                notEmpty.gameObject.SetActive(true);
                active = notEmpty;
            }
            else
            {
                empty.gameObject.SetActive(true);
                notEmpty.gameObject.SetActive(false);
                active = empty;
            }
            // Assigned with = rather than +=, so a reused cell keeps a single handler.
            UIEventListener.Get(active.gameObject).onClick = OnHeroDetailAction;

            UISprite headPortrait = active.Find("portrait").GetComponent<UISprite>();
            headPortrait.spriteName = hero.hero.portrait;

            UILabel name = active.Find("Label").GetComponent<UILabel>();
            name.text = hero.hero.name;

            UISprite fiveElement = active.Find("Sprite (five_element_fire)").GetComponent<UISprite>();
            SetHeroFiveElementIcon(hero.hero, fiveElement, 1);

            UISprite frame = active.Find("frame").GetComponent<UISprite>();
            frame.spriteName = "card_frame_" + hero.hero.grade;

            // Cells step 125 to the right from x = 0. After the fourth cell at 375, the next row
            // starts again at x = 0 and 160 lower, which gives four cells per row.
            if (Mathf.Approximately(375f, pos.x))
            {
                pos = new Vector3(0, pos.y - 160, 0);
            }
            else
            {
                pos += Vector3.right * 125;
            }
        }

    }

    /// <summary>
    /// Same layout as FillHero but for equipment; the heroList parameter holds equipment. Cells are
    /// named by equipment id, which OnEquipDetailAction reads from the clicked child's parent.
    /// </summary>
    private void FillEquip(Transform starObj, int grade, List<UserEquipment> heroList)
    {
        starObj.gameObject.SetActive(true);
        Transform starItems = starObj.Find("stars");
        starItems.localPosition = new Vector3(((5 - grade) * 14 + 17), 1, 0);

        SetHeroStarLevel(grade, starItems);
        Transform tr = starObj.Find("Items");
        foreach (Transform child in tr)
        {
            child.gameObject.SetActive(false);
        }
        Vector3 pos = Vector3.zero;
        foreach (UserEquipment equip in heroList)
        {
            List<Transform> tmp = null;
            if (equip.equipment.type == (int)EquipType.Weapon)
            {
                tmp = weaponItemList;
            }
            else if (equip.equipment.type == (int)EquipType.Armor)
            {
                tmp = armorItemList;
            }
            Transform item = Helper.GetNewItem(tmp, equipItemPrefab, tr, normalTarget, equip.equipment.id.ToString());
            item.localPosition = pos;
            Transform empty = item.Find("empty");
            Transform notEmpty = item.Find("not_empty");

            bool bActive = Helper.CheckTuJianIsActive(-1, equip.equipment.id);

            Transform active = null;
            if (bActive)
            {
                empty.gameObject.SetActive(false);
                notEmpty.gameObject.SetActive(true);
                active = notEmpty;
            }
            else
            {
                empty.gameObject.SetActive(true);
                notEmpty.gameObject.SetActive(false);
                active = empty;
            }

            UIEventListener.Get(active.gameObject).onClick = OnEquipDetailAction;

            UISprite headPortrait = active.Find("portrait").GetComponent<UISprite>();
            headPortrait.spriteName = equip.equipment.icon;

            UILabel name = active.Find("Label").GetComponent<UILabel>();
            name.text = equip.equipment.name;

            UISprite frame = active.Find("frame").GetComponent<UISprite>();
            // The frame follows star_level, where hero cells use the hero's grade.
            frame.spriteName = "card_frame_" + equip.equipment.star_level;

            if (Mathf.Approximately(375f, pos.x))
            {
                pos = new Vector3(0, pos.y - 160, 0);
            }
            else
            {
                pos += Vector3.right * 125;
            }
        }
    }

    /// <summary>
    /// Switches tabs by comparing sender's name with each tab button's name, so the four buttons
    /// need distinct names. Each branch sets curTab, shows the Big child of the chosen tab and the
    /// Small child of the others, switches regions and scroll views, and redraws. The element
    /// toggle handler also calls this to redraw the hero tab.
    /// </summary>
    private void OnSelectTabAction(GameObject sender)
    {
        GameObject heroTabBig = buttons[(int)UIButtons.HeroButton].transform.Find("Big").gameObject;
        GameObject heroTabNormal = buttons[(int)UIButtons.HeroButton].transform.Find("Small").gameObject;
        GameObject armorTabBig = buttons[(int)UIButtons.ArmorButton].transform.Find("Big").gameObject;
        GameObject armorTabNormal = buttons[(int)UIButtons.ArmorButton].transform.Find("Small").gameObject;
        GameObject weaponTabBig = buttons[(int)UIButtons.WeaponButton].transform.Find("Big").gameObject;
        GameObject weaponTabNormal = buttons[(int)UIButtons.WeaponButton].transform.Find("Small").gameObject;
        GameObject recommendLineUpTabBig = buttons[(int)UIButtons.RecommendLineUpPageButton].transform.Find("Big").gameObject;
        GameObject recommendLineUpTabNormal = buttons[(int)UIButtons.RecommendLineUpPageButton].transform.Find("Small").gameObject;
        Transform infoTransform = goldToggle.transform.parent.parent.Find("Info");
        GameObject naturePartName = infoTransform.parent.Find("nature").gameObject;

        // Shown for every tab, then hidden again in the hero branch.
        infoTransform.gameObject.SetActive(true);
        if (sender.name == buttons[(int)UIButtons.HeroButton].name)
        {
            curTab = Tab.Hero;
            heroTabBig.SetActive(true);
            heroTabNormal.SetActive(false);
            weaponTabBig.SetActive(false);
            weaponTabNormal.SetActive(true);
            armorTabBig.SetActive(false);
            armorTabNormal.SetActive(true);
            recommendLineUpTabBig.SetActive(false);
            recommendLineUpTabNormal.SetActive(true);

            tujianRegion.SetActive(true);
            recommendRegion.SetActive(false);
            heroScrollView.SetActive(true);
            weaponScrollView.SetActive(false);
            armorScrollView.SetActive(false);
            infoTransform.gameObject.SetActive(false);
            infoTransform.localPosition = new Vector3(-245, -270, 0);
            // The nature object is shown only on the hero tab, the only tab where the element
            // filter applies.
            naturePartName.SetActive(true);
            DisplayHero();
        }
        else if (sender.name == buttons[(int)UIButtons.WeaponButton].name)
        {
            curTab = Tab.Weapon;
            heroTabBig.SetActive(false);
            heroTabNormal.SetActive(true);
            weaponTabBig.SetActive(true);
            weaponTabNormal.SetActive(false);
            armorTabBig.SetActive(false);
            armorTabNormal.SetActive(true);
            recommendLineUpTabBig.SetActive(false);
            recommendLineUpTabNormal.SetActive(true);

            tujianRegion.SetActive(true);
            recommendRegion.SetActive(false);
            heroScrollView.SetActive(false);
            weaponScrollView.SetActive(true);
            armorScrollView.SetActive(false);
            infoTransform.localPosition = new Vector3(-25, -270, 0);
            naturePartName.SetActive(false);
            DisplayEquip((int)EquipType.Weapon);
        }
        else if (sender.name == buttons[(int)UIButtons.ArmorButton].name)
        {
            curTab = Tab.Armor;
            heroTabBig.SetActive(false);
            heroTabNormal.SetActive(true);
            weaponTabBig.SetActive(false);
            weaponTabNormal.SetActive(true);
            armorTabBig.SetActive(true);
            armorTabNormal.SetActive(false);
            recommendLineUpTabBig.SetActive(false);
            recommendLineUpTabNormal.SetActive(true);

            tujianRegion.SetActive(true);
            recommendRegion.SetActive(false);
            heroScrollView.SetActive(false);
            weaponScrollView.SetActive(false);
            armorScrollView.SetActive(true);
            infoTransform.localPosition = new Vector3(-25, -270, 0);
            naturePartName.SetActive(false);
            DisplayEquip((int)EquipType.Armor);
        }
        else if (sender.name == buttons[(int)UIButtons.RecommendLineUpPageButton].name)
        {
            curTab = Tab.RecommendLineUp;
            heroTabBig.SetActive(false);
            heroTabNormal.SetActive(true);
            weaponTabBig.SetActive(false);
            weaponTabNormal.SetActive(true);
            armorTabBig.SetActive(false);
            armorTabNormal.SetActive(true);
            recommendLineUpTabBig.SetActive(true);
            recommendLineUpTabNormal.SetActive(false);

            tujianRegion.SetActive(false);
            recommendRegion.SetActive(true);
            heroScrollView.SetActive(false);
            weaponScrollView.SetActive(false);
            armorScrollView.SetActive(false);
            // This branch leaves the info panel active and draws no catalogue headers.
            DisplayRecommendLineUp();
        }
    }

    private void OnReturnAction(GameObject sender)
    {
        // Closes this page, returns to the previous one, and re-initializes the main page with
        // false. The main page must already be cached in cachedtagUITable under Tags.mainPage.
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage();
        MainPageUI mainPage = (MainPageUI)cachedtagUITable[Tags.mainPage];
        mainPage.Initialize(false);
    }

    private void OnFilterAction(GameObject sender)
    {
        filterPage.SetActive(true);
    }

    /// <summary>
    /// The star comes from the clicked button's Label text. Only the hero, weapon and armor tabs
    /// are redrawn; on the recommended tab, a pick only updates curStar and the filter label.
    /// </summary>
    private void OnSelecteStarAction(GameObject sender)
    {
        string newStar = sender.transform.Find("Label").GetComponent<UILabel>().text;
        SetStarName(newStar);
        OnCloseFilterPageAction(null);
        if (curTab == Tab.Hero)
        {
            DisplayHero();
        }
        else if (curTab == Tab.Weapon)
        {
            DisplayEquip((int)EquipType.Weapon);
        }
        else if (curTab == Tab.Armor)
        {
            DisplayEquip((int)EquipType.Armor);
        }
    }

    /// <summary>
    /// Sets curStar from the first starNames entry equal to star. Text that matches no entry keeps
    /// the old curStar but still becomes the filter button's label.
    /// </summary>
    private void SetStarName(string star)
    {
        if (star == starNames[(int)Star.All])
        {
            curStar = Star.All;
        }
        else if (star == starNames[(int)Star.One])
        {
            curStar = Star.One;
        }
        else if (star == starNames[(int)Star.Two])
        {
            curStar = Star.Two;
        }
        else if (star == starNames[(int)Star.Three])
        {
            curStar = Star.Three;
        }
        else if (star == starNames[(int)Star.Four])
        {
            curStar = Star.Four;
        }
        else if (star == starNames[(int)Star.Five])
        {
            curStar = Star.Five;
        }
        buttons[(int)UIButtons.FilterButton].transform.Find("Label").GetComponent<UILabel>().text = star;
    }

    /// <summary>
    /// Builds a level 1 hero from GlobalData.csvTable for the detail page. The id comes from the
    /// parent's name when it parses as an integer, as in catalogue cells, where the click lands on
    /// empty or not_empty inside a cell named by id. Recommended cells are themselves named by id
    /// and sit under "heros", so the sender's own name is used.
    /// </summary>
    private void OnHeroDetailAction(GameObject sender)
    {
        BaseHeroDetail heroDetail = (BaseHeroDetail)BaseUI.OpenPage(Tags.heroDetailPage3, true);
        UserHero hero = new UserHero();
        string csvId = string.Empty;
        int temp = 0;
        if (int.TryParse(sender.transform.parent.name, out temp))
        {
            csvId = sender.transform.parent.name;
        }
        else
        {
            csvId = sender.name;
        }
        hero.hero = (CsvData)GlobalData.csvTable[csvId];
        hero.level = 1;
        heroDetail.selectedUserHero = hero;
        heroDetail.Initialize();
    }

    /// <summary>
    /// Unlike the hero detail, this closes the catalogue page first. The equipment is looked up by
    /// the parent's name, which is the id-named cell around the clicked empty or not_empty child,
    /// and passed at level 1.
    /// </summary>
    private void OnEquipDetailAction(GameObject sender)
    {
        CloseCurrentPage(false, Config.IsDestroy);
        BaseEquipUI equipDetail = (BaseEquipUI)OpenPage(Tags.equipUI3, true);
        UserEquipment equip = new UserEquipment();
        equip.equipment = (Equipment)GlobalData.equipmentList[sender.transform.parent.name];
        equip.level = 1;
        equipDetail.Initialize(null, equip);
    }

    private void OnCloseFilterPageAction(GameObject sender)
    {
        filterPage.SetActive(false);
    }

    /// <summary>
    /// Rebuilds each column under recommendRegion's uigrid. It removes the old hero objects, reads
    /// the line-up type from the column's name, fills up to recommendLineUpHeroCount heroes for
    /// RaceFirst or LevelFirst columns, and lays them out.
    /// </summary>
    private void DisplayRecommendLineUp()
    {
        foreach (Transform column in recommendRegion.transform.Find("uigrid"))
        {
            Transform body = column.Find("heros");
            foreach (Transform hero in body)
            {
                // Unity's Destroy takes effect at the end of the frame, so removing children while
                // iterating over them does not disturb the loop.
                GameObject.Destroy(hero.gameObject);
            }

            List<UserHero> heros = new List<UserHero>(recommendLineUpHeroCount);
            int isRecommend = 0;
            // A name that does not parse leaves 0. Any value other than the two line-up types
            // leaves the column empty.
            int.TryParse(column.name, out isRecommend);
            if (isRecommend == (int)RecommendLineUpType.RaceFirst || isRecommend == (int)RecommendLineUpType.LevelFirst)
            {
                FillRecommendLineUpHeros(heros, isRecommend);
            }

            Vector3 pos = new Vector3(-118, 0, 0);
            for (int i = 0; i < heros.Count; ++i)
            {
                UserHero hero = heros[i];
                GameObject heroGo = Helper.Instantiate(giftHeroPrefab, body, normalTarget, hero.hero.id.ToString());
                heroGo.SetActive(true);
                // pos moves before each use, so x runs 0, 118, 236, 354, 472. Once x reaches 472,
                // it drops back to 0 and 128 lower, giving five per row; 15 heroes fill three
                // rows.
                if (pos.x < 472f)
                {
                    pos += new Vector3(118, 0, 0);
                }
                else
                {
                    pos -= new Vector3(472, 128, 0);
                }
                heroGo.transform.localPosition = pos;

                Transform normal = heroGo.transform.Find("normal");
                Transform disable = heroGo.transform.Find("disable");
                disable.gameObject.SetActive(false);

                UpdateHeroItems(normal, hero.hero, false);
                normal.Find("Label").gameObject.SetActive(false);
                normal.Find("Sprite (five_element_fire)").gameObject.SetActive(false);
                // The collider lets the click reach OnHeroDetailAction, which reads heroGo's own
                // name as the hero id.
                heroGo.GetComponent<BoxCollider>().enabled = true;
                UIEventListener.Get(heroGo).onClick = OnHeroDetailAction;
            }
        }
    }

    /// <summary>
    /// Adds the heroes from GlobalData.csvTable whose is_recommend equals type, each repeated
    /// is_recommend_num times, in the enumeration order of csvTable.Values. A null list logs an
    /// error and adds nothing.
    /// </summary>
    private void FillRecommendLineUpHeros(List<UserHero> heroList, int type)
    {
        if (heroList != null)
        {
            foreach (CsvData data in GlobalData.csvTable.Values)
            {
                if (data.is_recommend > 0)
                {
                    for (int i = 0; i < data.is_recommend_num; ++i)
                    {
                        if (type == data.is_recommend)
                        {
                            UserHero hero = new UserHero();
                            hero.hero = data;
                            heroList.Add(hero);
                            // Stops exactly at the cap. For example, a hero with is_recommend_num
                            // 3 reached at count 14 adds only one copy.
                            if (heroList.Count == recommendLineUpHeroCount)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("heroList is null!");
        }
    }

    /// <summary>
    /// Acts only when a toggle is switched on while the hero tab is active. An element toggle turns
    /// the other four element toggles off, and the all toggle turns none off. Events from toggles
    /// set false here fail the value check, so only the toggle switched on triggers a redraw.
    /// </summary>
    private void OnHeroFiveElementToggleChanged()
    {
        UIToggle toggle = UIToggle.current;
        if (curTab == Tab.Hero && toggle.value == true)
        {
            if (toggle.name == "gold")
            {
                woodToggle.value = false;
                waterToggle.value = false;
                fireToggle.value = false;
                earthToggle.value = false;


            }
            else if (toggle.name == "wood")
            {

                goldToggle.value = false;
                waterToggle.value = false;
                fireToggle.value = false;
                earthToggle.value = false;


            }
            else if (toggle.name == "water")
            {
                goldToggle.value = false;
                woodToggle.value = false;
                fireToggle.value = false;
                earthToggle.value = false;


            }
            else if (toggle.name == "fire")
            {
                goldToggle.value = false;
                woodToggle.value = false;
                waterToggle.value = false;
                earthToggle.value = false;


            }
            else if (toggle.name == "earth")
            {
                goldToggle.value = false;
                woodToggle.value = false;
                waterToggle.value = false;
                fireToggle.value = false;


            }
            // Redraws through the tab handler rather than DisplayHero, so tab visuals, regions and
            // the info panel are reset too.
            OnSelectTabAction(buttons[(int)UIButtons.HeroButton]);
        }
    }

  
}
