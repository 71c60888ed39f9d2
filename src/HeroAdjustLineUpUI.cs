/*
 * A two-tab screen for arranging a player's hero lineups. The first tab lists the current lineup's
 * heroes sorted by battle order: one click selects a hero, and the arrow button on another hero
 * swaps their battle orders. The second tab shows a summary card for each lineup and lets the
 * player mark another lineup as current. Hero slots and lineup cards store a user hero id or a
 * lineup number in their GameObject name, and the click handlers parse that name to find the data.
 * A swap changes the local battle order fields, redraws the page, then sends both ids to the
 * server.
 */
using UnityEngine; 
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class HeroAdjustLineUpUI : BaseUI
{
    /// <summary>
    /// None means no tab is shown, so the guard in OnSelectTabAction lets either tab rebuild its
    /// page.
    /// </summary>
    public enum TabPage : byte
    {
        None=0,
        AdjustLineUp=1,
        QuickSwitch=2
    }
	/// <summary>
	/// One slot per hero in the current lineup, indexed by sorted position, so it needs at least as
	/// many entries as the lineup can hold heroes.
	/// </summary>
	public Transform[]heroTransforms;
	/// <summary>
	/// Slot i shows lineup i+1, and UpdateLineUp overwrites its name with that number.
	/// </summary>
	public Transform[]lineUpTransforms;

	public GameObject adjustLineUpPage;
	public GameObject QuickSwitchPage;


	private  TabPage curTabPage;

	/// <summary>
	/// Hero picked by the first click; null means nothing is selected. It is compared by reference
	/// with the entries of freshly built hero lists.
	/// </summary>
	private UserHero selectedUserHero;

	protected override void OnEnable()
	{
		base.OnEnable ();
		
		// buttons[0] and buttons[1] are the tabs and share one handler, which tells them apart by
		// sender; buttons[2] is the return button.
		UIEventListener.Get (buttons[0]).onClick += OnSelectTabAction;
		UIEventListener.Get (buttons[1]).onClick += OnSelectTabAction;
		
		UIEventListener.Get (buttons[2]).onClick += OnReturnAction;
		
		foreach (Transform heroTrans in heroTransforms)
		{
			// A click on the slot itself selects or deselects that hero, while its child "Button"
			// is the swap arrow.
			UIEventListener.Get(heroTrans.gameObject).onClick += OnSelectHeroAction;
			
			GameObject button=heroTrans.Find("Button").gameObject;
			UIEventListener.Get(button).onClick +=OnChangePosAction;
		}
		
		foreach (Transform lineUpTrans in lineUpTransforms)
		{
			GameObject button=lineUpTrans.Find("Button").gameObject;
			UIEventListener.Get(button).onClick +=OnSwitchCurLineUpAction;
		}
	}
	
	protected override void OnDisable()
	{
		base.OnDisable ();
		
		// Without this reset, reopening on the tab that was last shown would hit the guard in
		// OnSelectTabAction and skip the rebuild.
		curTabPage=TabPage.None;
	}
	
	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent ();
		
		foreach (Transform heroTrans in heroTransforms)
		{
			// Assigning null clears every handler on these listeners, not only the ones added in
			// OnEnable.
			UIEventListener.Get(heroTrans.gameObject).onClick = null;
			
			GameObject button=heroTrans.Find("Button").gameObject;
			UIEventListener.Get(button).onClick =null;
		}
		
		foreach (Transform lineUpTrans in lineUpTransforms)
		{
			GameObject button=lineUpTrans.Find("Button").gameObject;
			UIEventListener.Get(button).onClick = null;
		}
	}
	
	public void Initialize()
	{
		Initialize (0);

	}
	
	/// <summary>
	/// index picks the starting tab: 0 for adjusting the lineup, 1 for quick switching.
	/// </summary>
	public void Initialize(int index)
	{
		base.Initialize ();

		// Cleared first, so no halo or arrows from an earlier visit are drawn.
		selectedUserHero = null;
		
		OnSelectTabAction (buttons[index]);

	}

	
	void OnSelectTabAction(GameObject sender)
	{
		GameObject adjustLineUpToggleBackBig=buttons[0].transform.Find("Background_big").gameObject;
		GameObject adjustLineUpToggleWordBig=buttons[0].transform.Find("Sprite _word_big").gameObject;
		GameObject adjustLineUpToggleBackSmall=buttons[0].transform.Find("Background_small").gameObject;
		GameObject adjustLineUpToggleWordSmall=buttons[0].transform.Find("Sprite _word_small").gameObject;
		
		GameObject quickSwitchToggleBackBig=buttons[1].transform.Find("Background_big").gameObject;
		GameObject quickSwitchToggleWordBig=buttons[1].transform.Find("Sprite _word_big").gameObject;
		GameObject quickSwitchToggleBackSmall=buttons[1].transform.Find("Background_small").gameObject;
		GameObject quickSwitchToggleWordSmall=buttons[1].transform.Find("Sprite _word_small").gameObject;

		// Clicking the tab that is already active does nothing, because of the curTabPage checks.
		if (sender == buttons[0])
		{
			if(curTabPage!=TabPage.AdjustLineUp)
			{
				curTabPage=TabPage.AdjustLineUp;

				adjustLineUpToggleBackBig.SetActive(true);
				adjustLineUpToggleWordBig.SetActive(true);
				
				adjustLineUpToggleBackSmall.SetActive(false);
				adjustLineUpToggleWordSmall.SetActive(false);
				
				quickSwitchToggleBackBig.SetActive(false);
				quickSwitchToggleWordBig.SetActive(false);
				
				quickSwitchToggleBackSmall.SetActive(true);
				quickSwitchToggleWordSmall.SetActive(true);

				
				adjustLineUpPage.SetActive(true);
				QuickSwitchPage.SetActive(false);

				UpdateAdjustLineUpPage();
			}
			
		}
		else if (sender ==buttons[1])
		{
			if(curTabPage!=TabPage.QuickSwitch)
			{
				curTabPage=TabPage.QuickSwitch;

				adjustLineUpToggleBackBig.SetActive(false);
				adjustLineUpToggleWordBig.SetActive(false);
				
				adjustLineUpToggleBackSmall.SetActive(true);
				adjustLineUpToggleWordSmall.SetActive(true);
				
				quickSwitchToggleBackBig.SetActive(true);
				quickSwitchToggleWordBig.SetActive(true);
				
				quickSwitchToggleBackSmall.SetActive(false);
				quickSwitchToggleWordSmall.SetActive(false);
				
				adjustLineUpPage.SetActive(false);
				QuickSwitchPage.SetActive(true);

				UpdateQuickSwitchPage();
			}
		}
	}
	
	/// <summary>
	/// The click handlers pass false, so redrawing after a selection or a swap skips
	/// Helper.UpdateSetSkillPlusFactor.
	/// </summary>
	void UpdateAdjustLineUpPage(bool updateSetskillFactor=true)
	{
		int curOnLineLevel=GlobalData.userInfo.cur_line_up;
		
		List<UserHero>heroList = Helper.GetUserHeroListByLineup(curOnLineLevel);

		UserHeroBattleOrderComparer ubhc = new UserHeroBattleOrderComparer ();
		
		heroList.Sort (ubhc);
		
		// All slots are hidden first, so slots past the hero count stay hidden; for example, 3
		// heroes and 5 slots leave slots 3 and 4 off.
		foreach(Transform heroTrans in heroTransforms)
		{
			heroTrans.gameObject.SetActive(false);
		}

		if (updateSetskillFactor)
		{
		    Helper.UpdateSetSkillPlusFactor(curOnLineLevel);
		}

		for (int i=0; i<heroList.Count;i++)
		{
			Transform heroTrans = heroTransforms[i];
			UserHero uh = heroList[i];
			UpdateAdjustLineUpHeroItem(heroTrans,uh);
		}
	}
	
	void UpdateAdjustLineUpHeroItem(Transform heroTrans,UserHero uh)
	{
		// The name holds the user hero id, which OnSelectHeroAction and OnChangePosAction parse
		// back.
		heroTrans.name=uh.id+"";
	    heroTrans.gameObject.SetActive(true);
		
		bool isSelelct=false;
		if(selectedUserHero==uh)
		{
			isSelelct=true;
		}
		GameObject halo=heroTrans.Find("halo").gameObject;
		halo.SetActive(isSelelct);
		GameObject arrowBottom=heroTrans.Find("Button").gameObject;

		// Arrows appear only while a hero is selected, and on every hero except that one; these
		// are the possible swap targets.
		if(selectedUserHero == null || selectedUserHero == uh)
		{
			arrowBottom.SetActive(false);
		}
		else
		{
			arrowBottom.SetActive(true);
		}
	
		Transform heroItemTrans=heroTrans.Find("hero");
        UpdateHeroItem (heroItemTrans, uh,1); 
		

		UILabel nameLb=heroTrans.Find("Label").GetComponent<UILabel>();
		nameLb.text=uh.hero.name;
		
		UILabel onMarkAtk=heroTrans.Find("ap/Label").GetComponent<UILabel>();
		UILabel onMarkDef=heroTrans.Find("dp/Label").GetComponent<UILabel>();
		int atk=0;int def=0;
		Helper.GetUserHeroProperties (ref atk, ref def, uh,Skill_System_SetStatus.Battle_Power);
		onMarkAtk.text=atk+"";
		onMarkDef.text=def+"";
		
		UILabel skill1Lb = heroTrans.Find("skill_intro/Label").GetComponent<UILabel>();
		// An id of 0 or less means no skill. Otherwise the id, as a string, is the key into
		// WxSkilList.
		if(uh.wx_skill_id>0)
		{
			WxSkill wxSkill=(WxSkill)GlobalData.WxSkilList[uh.wx_skill_id+""];
			skill1Lb.text=wxSkill.name+":"+wxSkill.desc;
		}
		else
		{
			skill1Lb.text=string.Empty;
		}

	}
	
	void UpdateHeroItem(Transform heroTrans,UserHero uh,int type=1)
	{
		heroTrans.gameObject.SetActive (true);
		//display portrait
		UISprite portrait=heroTrans.Find ("portrait").GetComponent<UISprite> ();
		portrait.spriteName = uh.hero.portrait;
		//display five element
		UISprite fiveElement = heroTrans.Find ("five_element").GetComponent<UISprite> ();
		SetHeroFiveElementIcon (uh,fiveElement,1);
		//display star level
		Transform starSeats = heroTrans.Find ("stars");
		SetHeroStarLevel (uh.hero.grade, starSeats);
		//display hero level
		UILabel heroLv=heroTrans.Find ("lv").GetComponent<UILabel> ();
		heroLv.text = "Lv" + uh.level;
		//display frame
		UISprite frameSp=heroTrans.Find ("frame").GetComponent<UISprite> ();
		// Frame and star background sprites are named by grade; grade 3 gives "card_frame_3" and
		// "battle_7_3".
		frameSp.spriteName = "card_frame_" + uh.hero.grade;
		//display starBack
		UISprite starBackSp=heroTrans.Find("star_back").GetComponent<UISprite>();
		starBackSp.spriteName="battle_7_"+uh.hero.grade;
		
	}
	
	void UpdateQuickSwitchPage()
	{
		int curOnLineLevel=GlobalData.userInfo.cur_line_up;
	
		for(int i=0;i<lineUpTransforms.Length;i++)
		{
			Transform lineUpTrans=lineUpTransforms[i];
			// Lineups are numbered from 1, so the first card shows lineup 1.
			UpdateLineUp(lineUpTrans, i+1,curOnLineLevel);
		}
	}
	
	/// <summary>
	/// Fills one lineup card: hero count, summed stats, a current-or-not button, hero seats and
	/// empty seats.
	/// </summary>
	void UpdateLineUp(Transform lineUpTrans, int lineUp,int cur_line_up,bool updateSetskillFactor=true)
	{

		lineUpTrans.name=lineUp+"";
		List<UserHero>heroList = Helper.GetUserHeroListByLineup(lineUp);
	    UserHeroBattleOrderComparer ubhc = new UserHeroBattleOrderComparer ();
		heroList.Sort (ubhc);

		if (updateSetskillFactor)
		{
		    Helper.UpdateSetSkillPlusFactor(lineUp);
		}

		UILabel numLb=lineUpTrans.Find("Label").GetComponent<UILabel> ();
		Level level = (Level)GlobalData.LevelList[GlobalData.userInfo.level+""];
		// Shows heroes over open slots for the player's level, for example "3/5".
		string lineupNumStr=heroList.Count+"/"+level.open_battle_space_num;
		numLb.text = lineupNumStr;
		
		
		UILabel atkLb=lineUpTrans.Find("ap/Label").GetComponent<UILabel>();
		UILabel defLb=lineUpTrans.Find ("dp/Label").GetComponent<UILabel>();
		int atk = 0;
		int def = 0;
		
		// The card's totals are the sums of each hero's battle power attack and defence.
		foreach (UserHero uh in heroList)
		{
			int oneAtk=0;int oneDef=0;
			Helper.GetUserHeroProperties(ref oneAtk,ref oneDef,uh,Skill_System_SetStatus.Battle_Power);
			atk+=oneAtk;
			def+=oneDef;
		}
		atkLb.text=atk+"";
		defLb.text=def+"";
		
		UISprite backSp = lineUpTrans.Find ("Button/Background").GetComponent<UISprite> ();
		GameObject word = lineUpTrans.Find ("Button/Label").gameObject;
		GameObject word1 = lineUpTrans.Find ("Button/Label1").gameObject;
		// The current lineup gets the "other_26" background and Label1; every other lineup gets
		// "other_2" and Label.
		if(lineUp==cur_line_up)
		{
			backSp.spriteName = "other_26";
			word.SetActive(false);
			word1.SetActive(true);
		}
		else
		{
			backSp.spriteName = "other_2";
			word.SetActive(true);
			word1.SetActive(false);
		}
		
		Transform alreadySeats = lineUpTrans.Find("heros");
		
		// Every seat is hidden, then the first heroList.Count seats are filled in battle order.
		foreach(Transform heroTr in alreadySeats)
		{
			heroTr.gameObject.SetActive(false);
		}
		
		for(int i=0; i<heroList.Count;i++)
		{
			Transform heroTr = alreadySeats.GetChild(i);
			UserHero uh = heroList[i];
			UpdateHeroItem(heroTr, uh,2);
		}
		Level level1 =(Level) GlobalData.LevelList[GlobalData.userInfo.level+""];
		int alreadyNum = heroList.Count;
		
		Transform totalSeats = lineUpTrans.Find("bases");
		// Empty seats from the hero count up to the level's maximum get a sprite based on whether
		// they are open. With 2 heroes, 4 open and 6 max, seats 2 and 3 get "maipage_100" and
		// seats 4 and 5 get "maipage_25".
		for(int i=alreadyNum;i<level1.max_battle_space_num;i++)
		{
		
			UISprite seatSp = totalSeats.GetChild(i).GetComponent<UISprite>();
			if( i<level1.open_battle_space_num)
			{
				seatSp.spriteName = "maipage_100";
			}
			else
			{
				seatSp.spriteName = "maipage_25";
			}
		}
			
	}
	
	/// <summary>
	/// Closes this page and reopens the previous one. If that page is a HeroLineUpUI, it selects
	/// the hero with battle order 1 in the current lineup and then reinitializes.
	/// </summary>
	void OnReturnAction(GameObject sender)
	{
		CloseCurrentPage (true,Config.IsDestroy);
		
		BaseUI bui =OpenPreviousPage ();
		HeroLineUpUI hlui = bui.GetComponent<HeroLineUpUI> ();
		if (hlui != null)
		{
			UserHero uh1 = Helper.GetUserHeroByLineUpAndBattleOrder(GlobalData.userInfo.cur_line_up,1);
			hlui.selectedHero = uh1;
		    hlui.Initialize();	
		}
		
	}
	/// <summary>
	/// Clicking the selected hero again deselects it, and clicking another hero replaces the
	/// selection. Either way the slots are redrawn.
	/// </summary>
	void OnSelectHeroAction(GameObject sender)
	{
		int userHeroId = int.Parse (sender.name);

		UserHero seleHero = Helper.GetUserHeroById (userHeroId,GlobalData.UserHeroList);
		if(selectedUserHero==seleHero)
		{
		 selectedUserHero = null;
		}
		else
		{
		 selectedUserHero =seleHero;
		}

		UpdateAdjustLineUpPage (false);
	
	}
	
	/// <summary>
	/// The sender is the arrow button, so its parent's name holds the target hero id. The arrow is
	/// shown only while a different hero is selected.
	/// </summary>
	void OnChangePosAction(GameObject sender)
	{
		UserHero user2 = Helper.GetUserHeroById (int.Parse (sender.transform.parent.name), GlobalData.UserHeroList);


		// Lineup 1 uses battle_order_1 and any other lineup uses battle_order_2. For example,
		// orders 2 and 4 become 4 and 2.
		if (GlobalData.userInfo.cur_line_up == 1)
		{
			int order = user2.battle_order_1;

			user2.battle_order_1 = selectedUserHero.battle_order_1;
			
			selectedUserHero.battle_order_1 = order;
		
		}
		else
		{
			int order = user2.battle_order_2;
			
			user2.battle_order_2 = selectedUserHero.battle_order_2;
			
			selectedUserHero.battle_order_2 = order;
			
		}

		// The ids are read before the selection is cleared below.
		int id1 = selectedUserHero.id;

		int id2 = user2.id;

		selectedUserHero = null;

		// The redraw sorts by the new orders, so the two heroes trade slots on screen before the
		// request is sent.
		UpdateAdjustLineUpPage (false);

		ISFSObject data = SFSObject.NewInstance ();
		data.PutInt ("id_1",id1);
		data.PutInt ("id_2",id2);
		data.PutInt ("lineup",GlobalData.userInfo.cur_line_up);
		NetworkManager.Instance.SendRequest (data, Comands.transPosition, true, null);
	}
	
	void OnSwitchCurLineUpAction(GameObject sender)
	{

		UserInfo ui = GlobalData.userInfo;

		// UpdateLineUp set the parent card's name to its lineup number.
		int clickedLineUp = int.Parse (sender.transform.parent.name);

		if (clickedLineUp != ui.cur_line_up)
		{
			// The current lineup flips between 1 and 2 instead of taking clickedLineUp.
			if (ui.cur_line_up == 1)
			{
				ui.cur_line_up=2;
			}
			else
			{
				ui.cur_line_up=1;
			}
			
			// Only the local userInfo and the button visuals change here; counts and totals are
			// not recomputed.
			foreach(Transform lineUpTrans in lineUpTransforms)
			{
				UISprite backSp = lineUpTrans.Find ("Button/Background").GetComponent<UISprite> ();
				GameObject word = lineUpTrans.Find ("Button/Label").gameObject;
				GameObject word1 = lineUpTrans.Find ("Button/Label1").gameObject;

				if (int.Parse(lineUpTrans.name) ==  ui.cur_line_up)
				{
					backSp.spriteName = "other_26";
					word.SetActive(false);
					word1.SetActive(true);
				}
				else
				{
					backSp.spriteName = "other_2";
					word.SetActive(true);
					word1.SetActive(false);
				}

			}
		}
	}
}
