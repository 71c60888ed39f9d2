/*
 * Lets the player pick a hero from a paged, grade-sorted bag to add to a battle line-up or to
 * replace a hero already in one. GetHeroData splits the candidate heroes into five grade lists,
 * and SetUserfulData and SetMaxPage tie each list to a "star_level_N" section with its own page
 * counters. On each selection, SetAfterSelected works out the line-up's attack and defence totals
 * as if the pick were applied, and compares them with the baseline from UpdateTotalProperties.
 * OnAddOrReplaceAction sends the swap to the server and keeps input locked until
 * HandleUpdateHeroSpace has synced the hero and equipment data and either returned to the previous
 * page or refreshed this one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

public class HeroBagLineUpUI : AddReplaceHero
{
	/// <summary>
	/// Filled and sorted by GetHeroData on each reload. Grade 3 is shown in section star_level_3,
	/// grade 2 in star_level_4 and grade 1 in star_level_5.
	/// </summary>
	private List<UserHero> starOneHeroList;
	private List<UserHero> starTwoHeroList;
	private List<UserHero> starThreeHeroList;
    //Total current power of hero list.
    private int totalAP;
    /// <summary>
    /// Together with totalAP, this is the baseline that SetAfterSelected compares its preview
    /// against. UpdateTotalProperties is the only place that sets it.
    /// </summary>
    private int totalDP;
    /// <summary>
    /// Index of the line-up being edited. It is sent to the server as "type" and chooses which
    /// heroes count toward the power totals.
    /// </summary>
    private int cur_line_up;
    /// <summary>
    /// Clickable hero slots for section star_level_3; the _4 and _5 arrays do the same for sections
    /// 4 and 5. Each array holds eight slots.
    /// </summary>
    public Transform[] heroTransforms_3 = new Transform[8];
    public Transform[] heroTransforms_4 = new Transform[8];
    public Transform[] heroTransforms_5 = new Transform[8];

    /// <summary>
    /// Page numbers start at 1. Each maxPage_N is overwritten by SetMaxPage from the value the base
    /// class computes.
    /// </summary>
    private int curPage_3 = 1;
	private int maxPage_3 = 1;

    private int curPage_4 = 1;
    private int maxPage_4 = 1;

    private int curPage_5 = 1;
    private int maxPage_5 = 1;

    /// <summary>
    /// Declared with 'new', so it hides any inherited member with the same name. It is called after
    /// a successful swap in HandleUpdateHeroSpace.
    /// </summary>
    new public NewGuide.VoidDel mNewGuide;

    protected override void OnEnable()
    {
        // The guide callback is bound before base.OnEnable runs. This lookup needs
        // NewGuideMain.Instance to have a HeroAddGuide component.
        mNewGuide = NewGuideMain.Instance.gameObject.GetComponent<HeroAddGuide>().AddHero;
        base.OnEnable();


        // Buttons 4/5, 6/7 and 8/9 are the previous/next pairs for three of the sections. All
        // pairs share one handler, which finds its section through the sender's grandparent name.
        UIEventListener.Get(buttons[4]).onClick += OnPreviousPageAction;
        UIEventListener.Get(buttons[5]).onClick += OnNextPageAction;


		UIEventListener.Get(buttons[6]).onClick += OnPreviousPageAction;
		UIEventListener.Get(buttons[7]).onClick += OnNextPageAction;

        UIEventListener.Get(buttons[8]).onClick += OnPreviousPageAction;
        UIEventListener.Get(buttons[9]).onClick += OnNextPageAction;

		// Wires the slots of sections 3 to 5 to selection. The '+=' adds a handler each time the
		// object is enabled, and UnRegisterEvent clears them again.
		foreach (Transform trans in heroTransforms_3)
		{
			UIEventListener.Get(trans.gameObject).onClick += this.OnSelectAction;
		}

        foreach (Transform trans in heroTransforms_4)
        {
            UIEventListener.Get(trans.gameObject).onClick += this.OnSelectAction;
        }

        foreach (Transform trans in heroTransforms_5)
        {
            UIEventListener.Get(trans.gameObject).onClick += this.OnSelectAction;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
		foreach (Transform trans in heroTransforms_3)
		{
			// Assigning null removes every click handler on the slot, including any added outside
			// this class.
			UIEventListener.Get(trans.gameObject).onClick = null;
		}

        foreach (Transform trans in heroTransforms_4)
        {
            UIEventListener.Get(trans.gameObject).onClick = null;
        }

        foreach (Transform trans in heroTransforms_5)
        {
            UIEventListener.Get(trans.gameObject).onClick = null;
        }

    }

    public void Initialize(UserHero uh, int type, int line_up)
    {
        // A line_up of 0 means the player's current line-up from GlobalData is used.
        if(line_up == 0){
            line_up = GlobalData.userInfo.cur_line_up;
            Debug.Log("line up:" + line_up);
        }
        // Stored before base.Initialize so that the line-up-dependent code in this class sees the
        // new value. UpdateTotalProperties then sets the baseline totals.
        cur_line_up = line_up;
		base.Initialize(uh, type);

        UpdateTotalProperties();
    }

	/// <summary>
	/// Sums attack and defence over the heroes of cur_line_up to get the baseline. It hides both
	/// comparison arrows, because nothing is selected yet to compare against.
	/// </summary>
	private void UpdateTotalProperties()
	{
        // we need to update the skill factors first
        List<UserHero> hero_list = Helper.GetUserHeroListByLineup(cur_line_up);
        totalAP = 0;
        totalDP = 0;
        // Set-skill factors are refreshed before the per-hero sums, as the comment above says, so
        // that each hero's battle power includes them.
        Helper.UpdateSetSkillPlusFactor(cur_line_up);

        foreach (UserHero hero in hero_list)
        {
            int TAP = 0;
            int TDP = 0;
            Helper.GetUserHeroProperties(ref TAP, ref TDP, hero, Skill_System_SetStatus.Battle_Power);
            totalAP += TAP;
            totalDP += TDP;
        }

        labels[10].text = totalAP.ToString();
        labels[11].text = totalDP.ToString();
        sprites[0].gameObject.SetActive(false);
        sprites[1].gameObject.SetActive(false);
	}

	override protected void OnPreviousPageAction(GameObject sender)
	{
		base.OnPreviousPageAction(sender);

		// The section is identified by the name of the button's grandparent, which must match a
		// "star_level_N" section name.
		string tempStr = sender.transform.parent.parent.name;

		bool init = false;

		if(tempStr == "star_level_1")
		{
			// Paging back happens only when not already on page 1. For example, with curPage_3 = 2
			// and maxPage_3 = 4 the page becomes 1, and a further click does nothing.
			if(curPage_1 > 1)
			{
				curPage_1 = Mathf.Clamp(curPage_1 - 1, 1, maxPage_1);
				init = true;
			}
		}
		else if (tempStr == "star_level_2")
		{
			if(curPage_2 > 1)
			{
				curPage_2 = Mathf.Clamp(curPage_2 - 1, 1, maxPage_2);
				init = true;
			}
		}
        else if (tempStr == "star_level_3")
        {
            if (curPage_3 > 1)
            {
                curPage_3 = Mathf.Clamp(curPage_3 - 1, 1, maxPage_3);
                init = true;
            }
        }
        else if (tempStr == "star_level_4")
        {
            if (curPage_4 > 1)
            {
                curPage_4 = Mathf.Clamp(curPage_4 - 1, 1, maxPage_4);
                init = true;
            }
        }
        else if (tempStr == "star_level_5")
        {
            if (curPage_5 > 1)
            {
                curPage_5 = Mathf.Clamp(curPage_5 - 1, 1, maxPage_5);
                init = true;
            }
        }
        
		// When the page changes, the selection is cleared and the baseline is recomputed, so the
		// arrows are hidden before the new page is drawn.
		if(init)
		{
			lastSelectedHero = null;
			lastSelectedItem = null;
			UpdateTotalProperties();
            sprites[0].gameObject.SetActive(false);
            sprites[1].gameObject.SetActive(false);

			DisplayHeros();
		}
	}

	override protected void OnNextPageAction(GameObject sender)
	{
		base.OnNextPageAction(sender);

		string tempStr = sender.transform.parent.parent.name;

		bool init = false;

		if(tempStr == "star_level_1")
		{
			// Mirrors the previous-page check. With curPage_1 = 3 and maxPage_1 = 3 the click is
			// ignored; the clamp keeps the page within 1..maxPage even if the fields disagree.
			if(curPage_1 < maxPage_1)
			{
				curPage_1 = Mathf.Clamp(curPage_1 + 1, 1, maxPage_1);
				init = true;
			}
		}
		else if (tempStr == "star_level_2")
		{
			if(curPage_2 < maxPage_2)
			{
				curPage_2 = Mathf.Clamp(curPage_2 + 1, 1, maxPage_2);
				init = true;
			}
		}
        else if (tempStr == "star_level_3")
        {
            if (curPage_3 < maxPage_3)
            {
                curPage_3 = Mathf.Clamp(curPage_3 + 1, 1, maxPage_3);
                init = true;
            }
        }
        else if (tempStr == "star_level_4")
        {
            if (curPage_4 < maxPage_4)
            {
                curPage_4 = Mathf.Clamp(curPage_4 + 1, 1, maxPage_4);
                init = true;
            }
        }
        else if (tempStr == "star_level_5")
        {
            if (curPage_5 < maxPage_5)
            {
                curPage_5 = Mathf.Clamp(curPage_5 + 1, 1, maxPage_5);
                init = true;
            }
        }
        
		if(init)
		{
			lastSelectedHero = null;
			lastSelectedItem = null;
			UpdateTotalProperties();
            sprites[0].gameObject.SetActive(false);
            sprites[1].gameObject.SetActive(false);

			DisplayHeros();
		}
	}

    override protected void OnAddOrReplaceAction(GameObject sender)
    {
        base.OnAddOrReplaceAction(sender);
        // Input stays locked until HandleUpdateHeroSpace finishes, or until the missing-selection
        // branch below unlocks it.
        CanNotClick(true);

        if (lastSelectedHero != null)
        {
            ISFSObject sendObject = SFSObject.NewInstance();

            if (cur_type == (int)HeroCurType.HERO_BAG)
            {// the open place is the hero bag
                // id_1 holds the hero being replaced. When opened from the bag there is none, so 0
                // is sent; when opened from a line-up it is beExchangeHero's id.
                sendObject.PutInt("id_1", 0);
            }
            else if (cur_type == (int)HeroCurType.LINE_UP)
            {// the open place is the hero line up or brother line up or override line up
                sendObject.PutInt("id_1", beExchangeHero.id);
            }

            sendObject.PutInt("id_2", lastSelectedHero.id);
            sendObject.PutInt("type", cur_line_up);

            NetworkManager.Instance.SendRequest(sendObject, Comands.updateHeroSpace, true, HandleUpdateHeroSpace);
        }
        else
        {
            // No hero is selected, so the player sees a toast and input is unlocked at once,
            // because no request was sent.
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
            CanNotClick(false);
        }
    }

    private void HandleUpdateHeroSpace(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        // On any non-zero sync_error, the hero and equipment data the server returned is copied
        // into the local objects and the page is rebuilt. Error codes 2 and 3 then stop with a
        // toast.
        if (sync_error != 0)
        {
            if (dt.ContainsKey("heros"))
            {
                ISFSArray heros = dt.GetSFSArray("heros");
                for (int i = 0; i < heros.Size(); i++)
                {
                    ISFSObject heroData = heros.GetSFSObject(i);
                    UserHero tempHero = new UserHero(heroData);
                    UserHero hero = Helper.GetUserHeroById(tempHero.id, GlobalData.UserHeroList);

                    if (hero != null && tempHero != null)
                    {
                        hero.CopyFrom(tempHero);

                    }
                }
            }

            if (dt.ContainsKey("equips"))
            {
                ISFSArray equips = dt.GetSFSArray("equips");

                for (int i = 0; i < equips.Size(); i++)
                {
                    ISFSObject equipData = equips.GetSFSObject(i);
                    UserEquipment temp_ue = new UserEquipment(equipData);
                    UserEquipment ue = Helper.GetUserEquipmentById(temp_ue.id);

                    if (ue != null && temp_ue != null)
                    {
                        ue.CopyFrom(temp_ue);
                    }

                }
            }
            Initialize(beExchangeHero, cur_type, cur_line_up);
            CanNotClick(false);
        }

        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("greater_than_max_herocount"));
            return;
        }

        if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("pos_is_not_enough"));
            return;
        }

        // success depends only on whether a "heros" array is present. Each returned hero updates
        // the matching object in GlobalData.UserHeroList in place, and heroes not found locally
        // are skipped.
        bool success = false;
        if (dt.ContainsKey("heros"))
        {
            success = true;
            ISFSArray heros = dt.GetSFSArray("heros");
            for (int i = 0; i < heros.Size(); i++)
            {
                ISFSObject heroData = heros.GetSFSObject(i);
                UserHero tempHero = new UserHero(heroData);
                UserHero hero = Helper.GetUserHeroById(tempHero.id, GlobalData.UserHeroList);

                if (hero != null)
                {
                    hero.CopyFrom(tempHero);
                    
                }
            }
        }

        if (dt.ContainsKey("equips"))
        {
            ISFSArray equips = dt.GetSFSArray("equips");

            for (int i = 0; i < equips.Size(); i++)
            {
                ISFSObject equipData = equips.GetSFSObject(i);
                UserEquipment temp_ue = new UserEquipment(equipData);
                UserEquipment ue = Helper.GetUserEquipmentById(temp_ue.id);
                
                if (ue != null)
                {
                    ue.CopyFrom(temp_ue);
                }
                
            }
        }

        // After a success, this page is closed and the previous one is reopened. That page is
        // refreshed according to its tag, with the chosen hero passed to the line-up page, and
        // then the guide callback runs.
        if (success)
        {
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            BaseUI ui = BaseUI.OpenPreviousPage();
            
            if (BaseUI.GetLastPageTag() == Tags.heroLineUpUI)
            {
                HeroLineUpUI heroLineUpUI = (HeroLineUpUI)ui;
                heroLineUpUI.selectedHero = lastSelectedHero;
                heroLineUpUI.Initialize();
            }
            else if (BaseUI.GetLastPageTag() == Tags.mainPage)
            {
                MainPageUI mainPageUI = (MainPageUI)ui;
                mainPageUI.Initialize(true);
            }

            if (mNewGuide != null)
            {
                mNewGuide();
            }
        }
        else
        {
            // A response without "heros" keeps this page open and rebuilds it for the same hero,
            // type and line-up.
            Initialize(beExchangeHero, cur_type, cur_line_up);
        }

        CanNotClick(false);
    }

	override protected void OnSelectAction(GameObject sender)
	{
		base.OnSelectAction(sender);
	}

    /// <summary>
    /// Previews the swap without changing any saved data. The selected hero's type is briefly set
    /// to cur_line_up so it is counted in the line-up. In LINE_UP mode the replaced hero's type is
    /// briefly set to 0 so it is not counted. Both values are restored afterwards.
    /// </summary>
    override protected void SetAfterSelected()
    {
        base.SetAfterSelected();    

        int last_type = lastSelectedHero.type;
        lastSelectedHero.type = this.cur_line_up;

        // These locals hide the fields, so this.totalAP and this.totalDP below still refer to the
        // baseline.
        int totalAP = 0;
        int totalDP = 0;

        if (cur_type == (int)HeroCurType.HERO_BAG)
        {
            Helper.UpdateSetSkillPlusFactor(cur_line_up);
            foreach (UserHero hero in Helper.GetUserHeroListByType(cur_line_up, (int)SpaceType.BATTLE))
            {
                    int TAP = 0;
                    int TDP = 0;
                    Helper.GetUserHeroProperties(ref TAP, ref TDP, hero, Skill_System_SetStatus.Battle_Power);
                    totalAP += TAP;
                    totalDP += TDP;
            }
        }
        else if (cur_type == (int)HeroCurType.LINE_UP)
        {
            int old_type = beExchangeHero.type;
            beExchangeHero.type = 0;
            
            Helper.UpdateSetSkillPlusFactor(cur_line_up);
            foreach (UserHero hero in Helper.GetUserHeroListByType(cur_line_up, (int)SpaceType.BATTLE))
            {
                    int TAP = 0;
                    int TDP = 0;
                    Helper.GetUserHeroProperties(ref TAP, ref TDP, hero, Skill_System_SetStatus.Battle_Power);
                    totalAP += TAP;
                    totalDP += TDP;

            }

            beExchangeHero.type = old_type;
        }

        labels[10].text = totalAP.ToString();
        labels[11].text = totalDP.ToString();

        lastSelectedHero.type = last_type;

        // Example: with a baseline of 1200 and a preview of 1350, sprites[0] shows "inherit_4". A
        // preview of 1100 shows "inherit_8", and a preview equal to the baseline hides the arrow.
        if (totalAP > this.totalAP)
        {
            sprites[0].gameObject.SetActive(true);
            sprites[0].spriteName = "inherit_4";
        }
        else if (totalAP == this.totalAP)
        {
            sprites[0].gameObject.SetActive(false);
        }
        else
        {
            sprites[0].gameObject.SetActive(true);
            sprites[0].spriteName = "inherit_8";
        }

        if (totalDP > this.totalDP)
        {
            sprites[1].gameObject.SetActive(true);
            sprites[1].spriteName = "inherit_4";
        }
        else if (totalDP == this.totalDP)
        {
            sprites[1].gameObject.SetActive(false);
        }
        else
        {
            sprites[1].gameObject.SetActive(true); 
            sprites[1].spriteName = "inherit_8";
        }
    }
    protected override void GetHeroData()
    {
        base.GetHeroData();

        // Candidates are looked up with the space type of the other line-up: SECOND_LINE_UP when
        // editing the first line-up, and FIRST_LINE_UP in every other case.
        int type = -1;
        if (cur_line_up == (int)BattleIndex.FIRST_LINE_UP)
        {
            type = (int)SpaceType.SECOND_LINE_UP;
        }
        else
        {
            type = (int)SpaceType.FIRST_LINE_UP;
        }

        
        List<UserHero> AllUserHeroList = Helper.GetUserHeroListByType(0, type);

        UserHeroBagComparer c = new UserHeroBagComparer();

        // The lists run from grade 5 down to grade 1, and each is sorted with UserHeroBagComparer.
        // The grade-5 list is shown in section star_level_1.
        starFiveHeroList = Helper.GetUserHeroListByGrade(5, AllUserHeroList);
        starFiveHeroList.Sort(c);
        starFourHeroList = Helper.GetUserHeroListByGrade(4, AllUserHeroList);
        starFourHeroList.Sort(c);
        starThreeHeroList = Helper.GetUserHeroListByGrade(3, AllUserHeroList);
        starThreeHeroList.Sort(c);
        starTwoHeroList = Helper.GetUserHeroListByGrade(2, AllUserHeroList);
        starTwoHeroList.Sort(c);
        starOneHeroList = Helper.GetUserHeroListByGrade(1, AllUserHeroList);
        starOneHeroList.Sort(c);

        //***** Current & Max page*******/
        curPage_1 = 1;
        curPage_2 = 1;
        curPage_3 = 1;
        curPage_4 = 1;
        curPage_5 = 1;

        // With no candidate heroes at all, a tip box appears, and its confirm button calls
        // OpenHirePage.
        if (AllUserHeroList.Count == 0)
        {
            ISFSObject data = SFSObject.NewInstance();

            // dont have any heros, display a box to tip the player that player have to ge to Hire page
            data.PutUtfString("sure_btn_lbl_key", "go_to_hire");
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_48", data, OpenHirePage, null, 1, null);

        }
    }

    void OpenHirePage(ISFSObject data)
    {
        // The hire page is opened only if it is not already the last page, so it is not stacked
        // twice.
        if (BaseUI.GetLastPageTag() != Tags.hirePage)
        {// if is not come from the HirePage
            HirePage opendPage = (HirePage)BaseUI.OpenFunctionPage(Tags.hirePage);
            opendPage.Initialize();
        } 

    }

    protected override void DisplayHeros(bool isReset = false)
	{
		base.DisplayHeros(isReset); 
	}


	/// <summary>
	/// Fills the ref outputs for the section named trans.name with its hero list, slot array,
	/// current page and the two labels. The page number is copied by value, so changing curPage
	/// here does not change curPage_N.
	/// </summary>
	protected override void SetUserfulData(Transform trans, ref List<UserHero> curHeroList, ref Transform[] heroTransforms, Transform[] heroTransforms_1, Transform[] heroTransforms_2, Transform[] heroTransforms_3, Transform[] heroTransforms_4, Transform[] heroTransforms_5, ref int curPage, ref UILabel pageLable, ref UILabel numLabel)
	{
		base.SetUserfulData(trans, ref curHeroList, ref heroTransforms, heroTransforms_1, heroTransforms_2, heroTransforms_3, heroTransforms_4, heroTransforms_5, ref curPage, ref pageLable, ref numLabel);

		// These parameters hide the fields of the same name. When the caller passes null for
		// sections 3 to 5, this class's own slot arrays are used instead.
		if(heroTransforms_3 == null)
		{
			heroTransforms_3 = this.heroTransforms_3;
		}

        if (heroTransforms_4 == null)
        {
            heroTransforms_4 = this.heroTransforms_4;
        }

        if (heroTransforms_5 == null)
        {
            heroTransforms_5 = this.heroTransforms_5;
        }

        // Label pairs follow section order: star_level_1 uses labels 0/1 and star_level_5 uses
        // labels 8/9. Labels 10 and 11 hold the power totals.
        if (trans.name == "star_level_1")
		{
			curHeroList = starFiveHeroList;
			heroTransforms = heroTransforms_1;

			curPage = this.curPage_1;
			pageLable = labels[0];
			numLabel = labels[1];
		}
		else if (trans.name == "star_level_2")
		{
			curHeroList = starFourHeroList;
			heroTransforms = heroTransforms_2;

			curPage = this.curPage_2;
			pageLable = labels[2];
			numLabel = labels[3];
		}
		else if(trans.name == "star_level_3")
		{
			curHeroList = starThreeHeroList;
			heroTransforms = heroTransforms_3;

			curPage = this.curPage_3;
			pageLable = labels[4];
			numLabel = labels[5];
		}
        else if (trans.name == "star_level_4")
        {
            curHeroList = starTwoHeroList;
            heroTransforms = heroTransforms_4;

            curPage = this.curPage_4;
            pageLable = labels[6];
            numLabel = labels[7];
        }
        else if (trans.name == "star_level_5")
        {
            curHeroList = starOneHeroList;
            heroTransforms = heroTransforms_5;

            curPage = this.curPage_5;
            pageLable = labels[8];
            numLabel = labels[9];
        }

    }

	/// <summary>
	/// Records the page count that the base class computed for a section, so the paging handlers
	/// can clamp against it. Names that match no section leave all fields unchanged.
	/// </summary>
	protected override void SetMaxPage(Transform trans, ref int maxPage)
	{
		base.SetMaxPage(trans, ref maxPage);

		if(trans.name == "star_level_1")
        {
            maxPage_1 = maxPage;
        }
        else if (trans.name == "star_level_2")
        {
            maxPage_2 = maxPage;
        }
        else if (trans.name == "star_level_3")
        {
            maxPage_3 = maxPage;
        }
        else if (trans.name == "star_level_4")
        {
            maxPage_4 = maxPage;
        }
        else if (trans.name == "star_level_5")
        {
            maxPage_5 = maxPage;
        }
        
	}
}
