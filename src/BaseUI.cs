/*
 * Base behaviour for widget-based pages. It calls subclasses' refresh hook on a timer and shows or
 * hides the shared user-info, functions and PvP bars when a page initializes. It also fills hero,
 * equipment and item tiles from data records, and shifts widget depths so one page draws over
 * another. Its static part is shared by every page: a navigation stack of page tags in pageTagList
 * and two tag-to-instance Hashtables. OpenPage finds or instantiates a page, activates it and can
 * push its tag. ClosePage deactivates a page and can pop its tag. OpenFunctionPage empties the
 * stack before opening, and OpenPreviousPage reopens the top tag or falls back to the main page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BaseUI : BaseMono
{
	/// <summary>
	/// When true, Update calls RefreshUI about once every updatePeriod seconds; when false, the
	/// timer is frozen.
	/// </summary>
	public bool     isRefresh;
	public UILabel[]    labels;
	public UISprite[]   sprites;
	public GameObject[] buttons;
	/// <summary>
	/// Read only by Initialize, which sets the shared user-info bar active to match; hasFunctions
	/// and PvpFunctions do the same for the functions and PvP bars.
	/// </summary>
	public bool     hasUserInfo;
	public bool     hasFunctions;
    public bool     PvpFunctions;
	/// <summary>
	/// Seconds between refreshes; timer collects frame time toward this value and is set back to
	/// zero on each refresh.
	/// </summary>
	protected float updatePeriod = 1f;
	protected float timer;
	/// <summary>
	/// Cached in Awake; the parameterless GetMaxDepth uses it, so it must not be called before
	/// Awake has run.
	/// </summary>
	protected Transform thisTrans;
	/// <summary>
	/// Static and shared by all pages: the main UI panel transform, set in every Awake and lazily
	/// by GetuiParent so the static page methods work before any page has awoken.
	/// </summary>
	protected static Transform uiParent;

	/// <summary>
	/// Navigation stack of page tags; the last element is the current page, and AddPageTag keeps
	/// entries unique.
	/// </summary>
	public static List<string> pageTagList  = new List<string>();
	/// <summary>
	/// Tags registered by OpenPage with isAdd; ClosePage with isRemove drops the entry again.
	/// </summary>
	public static Hashtable    tagToUITable = new Hashtable();
	/// <summary>
	/// Instances cached when opened with isAdd; nothing here removes entries, so a closed page is
	/// found and reactivated instead of being instantiated again.
	/// </summary>
	public static Hashtable cachedtagUITable = new Hashtable();


	protected virtual void Awake()
	{
		thisTrans = transform;
		// FindGameObjectWithTag returns null when no object carries the main-panel tag, and
		// reading .transform then throws.
		uiParent  = GameObject.FindGameObjectWithTag(Tags.mainUIPanel).transform;
	}

	static Transform GetuiParent(){
		if(uiParent==null){
            uiParent = GameObject.FindGameObjectWithTag(Tags.mainUIPanel).transform;
		}
		return uiParent;
	}

	/// <summary>
	/// Click handlers are cleared on every enable and disable, so a subclass must attach its button
	/// listeners after calling base.OnEnable or they are wiped.
	/// </summary>
	protected virtual void OnEnable()
	{
		UnRegisterEvent();
	}

	protected virtual void OnDisable()
	{
		UnRegisterEvent();
	}

	protected virtual void Update()
	{
		if(isRefresh)
		{
			// With updatePeriod 1 at 60 fps, timer grows by about 0.0167 per frame; the first
			// frame that finds it at 1 or more calls RefreshUI and resets it, and that frame's
			// delta is not added.
			if( timer >= updatePeriod )
			{
				timer = 0;
				RefreshUI();
			}
			else
			{
				timer += Time.deltaTime;
			}
		}
	}

    /// <summary>
    /// Empty hook for subclasses; called only from Update while isRefresh is true.
    /// </summary>
    protected virtual void RefreshUI()
    {

    }	

	virtual public void Initialize()
	{
        // Index 0 flags the user-info bar and index 1 the PvP bar as hidden before this call, so
        // it needs the slide-in tween; a bar that was already visible keeps its position.
        bool[] needmove = new bool[2] { false, false };
        // Only one bar can be flagged: when hasUserInfo is true the PvP branch is skipped even if
        // that bar is hidden.
        if (this.hasUserInfo )
        {
            if (!UIManager.Instance.userinfoUI.gameObject.activeInHierarchy)
            {
                // Snapping to the tween's start position before activation lets the later Play
                // move the bar in from there.
                UIManager.Instance.userinfoUI.transform.localPosition = UIManager.Instance.userinfoUI.mTweenPosition.from;
                needmove[0] = true;
            }
        }
        else if (this.PvpFunctions && !UIManager.Instance.PvpFunctionsUI.gameObject.activeInHierarchy)
        {
            UIManager.Instance.PvpFunctionsUI.transform.localPosition = UIManager.Instance.PvpFunctionsUI.mTweenPosition.from;
            needmove[1] = true;
        }


		// Bars are activated before their tweens start so the tweens run on active objects.
		UIManager.Instance.userinfoUI.gameObject.SetActive(hasUserInfo);
		if(hasUserInfo)
			UIManager.Instance.userinfoUI.Initialize();
		UIManager.Instance.functionsUI.gameObject.SetActive(hasFunctions);
		UIManager.Instance.PvpFunctionsUI.gameObject.SetActive(PvpFunctions);
		if(PvpFunctions)
            UIManager.Instance.PvpFunctionsUI.Initialize();

        if (needmove[0]==true)
        {
            UIManager.Instance.userinfoUI.mTweenPosition.duration = 0.2f;
            // Resetting tweenFactor to 0 makes Play(true) run forward through the full 0.2
            // seconds.
            UIManager.Instance.userinfoUI.mTweenPosition.tweenFactor = 0;
            UIManager.Instance.userinfoUI.mTweenPosition.Play(true);
            // z is lowered by 1 while the bar slides in; ResetPanel adds the 1 back after 0.2 + 1
            // = 1.2 seconds.
            UIManager.Instance.userinfoUI.transform.localPosition = new Vector3(UIManager.Instance.userinfoUI.transform.localPosition.x, UIManager.Instance.userinfoUI.transform.localPosition.y, UIManager.Instance.userinfoUI.transform.localPosition.z - 1);
            StartCoroutine(ResetPanel(0.2f));
        }

        if (PvpFunctions && needmove[1] == true)
        {
            UIManager.Instance.PvpFunctionsUI.mTweenPosition.duration = 0.2f;
            UIManager.Instance.PvpFunctionsUI.mTweenPosition.tweenFactor = 0;
            UIManager.Instance.PvpFunctionsUI.mTweenPosition.Play(true);
            // ResetPvpFunctions raises the PvP bar's z by 1 after 0.2 + 1 = 1.2 seconds.
            StartCoroutine(ResetPvpFunctions(0.2f));
        }
    }

    /// <summary>
    /// Waits time + 1 seconds through CommAnimation.WaitForSeconds, then adds 1 to the PvP bar's
    /// local z.
    /// </summary>
    IEnumerator ResetPvpFunctions(float time)
    {
        yield return CommAnimation.WaitForSeconds(time + 1);
        UIManager.Instance.PvpFunctionsUI.transform.localPosition = new Vector3(UIManager.Instance.PvpFunctionsUI.transform.localPosition.x, UIManager.Instance.PvpFunctionsUI.transform.localPosition.y, UIManager.Instance.PvpFunctionsUI.transform.localPosition.z + 1);
    }

    /// <summary>
    /// Waits time + 1 seconds, then adds 1 to the user-info bar's z, undoing the offset set in
    /// Initialize.
    /// </summary>
    IEnumerator ResetPanel(float time)
    {
        yield return CommAnimation.WaitForSeconds(time+1);
        UIManager.Instance.userinfoUI.transform.localPosition = new Vector3(UIManager.Instance.userinfoUI.transform.localPosition.x, UIManager.Instance.userinfoUI.transform.localPosition.y, UIManager.Instance.userinfoUI.transform.localPosition.z + 1);
    }

    /// <summary>
    /// Scans every UIWidget under this page, inactive ones included, and returns the highest depth;
    /// with no widgets the result stays Int32.MinValue.
    /// </summary>
    public int GetMaxDepth()
    {
        Component[] widgets = thisTrans.GetComponentsInChildren(typeof(UIWidget), true);
        int max_depth = System.Int32.MinValue;
        foreach (UIWidget widget in widgets)
        {
            if (widget.depth > max_depth)
            {
                max_depth = widget.depth;
            }
        }
        return max_depth;
    }

    /// <summary>
    /// Same scan as above, rooted at trans instead of this page.
    /// </summary>
    public int GetMaxDepth(Transform trans)
    {
        Component[] widgets = trans.GetComponentsInChildren(typeof(UIWidget), true);
        int max_depth = System.Int32.MinValue;
        foreach (UIWidget widget in widgets)
        {
            if (widget.depth > max_depth)
            {
                max_depth = widget.depth;
            }
        }
        return max_depth;
    }

    /// <summary>
    /// Lowest widget depth under this page, inactive widgets included; Int32.MaxValue when there
    /// are none.
    /// </summary>
    public int GetMinDepth()
    {
        Component[] widgets = this.transform.GetComponentsInChildren(typeof(UIWidget), true);
        int min_depth = System.Int32.MaxValue;
        foreach (UIWidget widget in widgets)
        {
            if (widget.depth < min_depth)
            {
                min_depth = widget.depth;
            }
        }
        return min_depth;
    }

    public int GetMinDepth(Transform trans)
    {
        Component[] widgets = trans.GetComponentsInChildren(typeof(UIWidget), true);
        int min_depth = System.Int32.MaxValue;
        foreach (UIWidget widget in widgets)
        {
            if (widget.depth < min_depth)
            {
                min_depth = widget.depth;
            }
        }
        return min_depth;
    }

    /// <summary>
    /// Adds plusdepth to every widget under this page, inactive ones included, so the order inside
    /// the page is kept.
    /// </summary>
    public void PlusAllWidgetsDepth(int plusdepth)
    {
        Component[] widgets = this.transform.GetComponentsInChildren(typeof(UIWidget), true);
        foreach (UIWidget widget in widgets)
        {
            widget.depth = widget.depth + plusdepth;
        }
    }

    public void PlusAllWidgetsDepth(Transform trans,int plusdepth)
    {
        Component[] widgets = trans.GetComponentsInChildren(typeof(UIWidget), true);
        foreach (UIWidget widget in widgets)
        {
            widget.depth = widget.depth + plusdepth;
        }
    }

    /// <summary>
    /// Places openUI directly above previousUI. For example, a previous max of 10 and an open min
    /// of 3 give plus_depth 10 + 1 - 3 = 8, so open widgets at 3..6 move to 11..14. A negative
    /// result moves the page down in the same way.
    /// </summary>
    public static void SetCoverUIDepth(BaseUI previousUI, BaseUI openUI)
    {
        int previous_max_depth = previousUI.GetMaxDepth();
        int open_min_depth = openUI.GetMinDepth();
        int plus_depth = previous_max_depth + 1 - open_min_depth;
        openUI.PlusAllWidgetsDepth(plus_depth);
    }

    /// <summary>
    /// Precondition: stars has children named star_1 through star_grade; Find returns null for a
    /// missing one and SetActive then throws. A grade of 0 or less leaves all stars hidden.
    /// </summary>
    protected void SetHeroStarLevel(int grade, Transform stars)
	{
        stars.gameObject.SetActive(true);
        // Hiding every star first keeps a reused tile from showing stars left over from a higher
        // grade.
        foreach (Transform star in stars)
        {
            if (star.name.StartsWith("star_"))
            {
                star.gameObject.SetActive(false);
            }
        }
		for( int i = 1; i <= grade; i++)
		{
			stars.Find("star_"+i).gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// Maps element codes 1 to 6 to a sprite name, with type 1 and type 2 picking different sprite
    /// sets; any other element or type returns string.Empty.
    /// </summary>
    protected string GetHeroFiveElementIconName(int five_element, int type = 1)
    {
        string element = string.Empty;

        if (five_element == 1)
        {
            if (type == 1)
            {
                element = "five_element_gold";
            }
            else if (type == 2)
            {
                element = "herosys_79";
            }
        }
        else if (five_element == 2)
        {
            if (type == 1)
            {
                element = "five_element_wood";
            }
            else if (type == 2)
            {
                element = "herosys_86";
            }
        }
        else if (five_element == 3)
        {
            if (type == 1)
            {
                element = "five_element_water";
            }
            else if (type == 2)
            {
                element = "herosys_87";
            }
        }
        else if (five_element == 4)
        {
            if (type == 1)
            {
                element = "five_element_fire";
            }
            else if (type == 2)
            {
                element = "herosys_84";
            }
        }
        else if (five_element == 5)
        {
            if (type == 1)
            {
                element = "five_element_earth";
            }
            else if (type == 2)
            {
                element = "herosys_85";
            }
        }
        else if (five_element == 6)
        {
            if (type == 1)
            {
                element = "five_element_all";
            }
            else if (type == 2)
            {
                element = "herosys_90";
            }
        }

        return element;
    }

	/// <summary>
	/// The two overloads differ only in where five_element is read from: the owned hero's record or
	/// a CSV record.
	/// </summary>
	protected void SetHeroFiveElementIcon(UserHero uh, UISprite five_element_sprite, int type = 1)
	{
        five_element_sprite.spriteName = GetHeroFiveElementIconName(uh.hero.five_element, type);
    }

    protected void SetHeroFiveElementIcon(CsvData csv, UISprite five_element_sprite, int type = 1)
    {
        five_element_sprite.spriteName = GetHeroFiveElementIconName(csv.five_element, type);
    }

	/**
	 * 更新用来展示玩家拥有的武将的控件，包括：英雄头图、英雄等级、英雄名称、英雄五行属性、英雄品阶星级及边框、
	 * 英雄是否已上阵及是否是白板
	 * heroTrans：包含有瓦片精灵（预制：HeroItem）的Transform对象
	 * uh：用户的一个武将
	 * isSelected：HeroItem是否选中
	 */
	protected void UpdateHeroItems(Transform heroTrans, UserHero uh, bool isSelected=false)
	{
		// Children are found by name. portrait, "Sprite (five_element_fire)", Label and frame must
		// exist, or Find returns null and the call throws; halo, lv, stars, star_frame and
		// yishangzheng are optional.
		heroTrans.gameObject.SetActive(true);
		Transform halo = heroTrans.Find("halo");
		if(halo != null)
		{
			halo.gameObject.SetActive(isSelected);
		}
		
		UISprite portrait = heroTrans.Find("portrait").GetComponent<UISprite>();
        portrait.spriteName = uh.hero.portrait;
		
		UIButton heroBtn = heroTrans.GetComponent<UIButton>();
		if(heroBtn != null)
		{
			// The button carries the user hero id, so a click handler can tell which owned hero
			// the tile shows.
			heroBtn.Data = uh.id;
		}
		
		UISprite five_element_fire = heroTrans.Find("Sprite (five_element_fire)").GetComponent<UISprite>();
	    SetHeroFiveElementIcon(uh, five_element_fire, 1);

        UILabel LabelName = heroTrans.Find("Label").GetComponent<UILabel>();
		LabelName.text = uh.hero.name;
		Transform lv = heroTrans.Find("lv");
		if(lv != null)
		{
			UILabel LabelLv = lv.GetComponent<UILabel>();
			LabelLv.width = 100;
            LabelLv.text = "Lv" + uh.level;
		}
		//英雄的品阶星级
		Transform stars = heroTrans.Find("stars");
		if(stars != null)
		{
		    SetHeroStarLevel(uh.hero.grade, stars);
		}
		//英雄的品阶对应的方框
		UISprite frame = heroTrans.Find("frame").GetComponent<UISprite>();
        // Frame sprites are named by grade, e.g. grade 3 gives "card_frame_3" here and
        // "battle_7_3" for the star frame.
        frame.spriteName = "card_frame_" + uh.hero.grade;
		//品阶对应的星框
		Transform star_frame = heroTrans.Find("star_frame");
		if(star_frame != null)
		{
			UISprite star_frame_sp = star_frame.GetComponent<UISprite>();
			star_frame_sp.spriteName = "battle_7_"+uh.hero.grade;
		}
		//上阵及白板字样
		Transform yishangzheng = heroTrans.Find("yishangzheng");
		if(yishangzheng != null)
		{
			UISprite yishangzhengSprite = yishangzheng.GetComponent<UISprite>();
			// For types 1, 2 and 4 the badge is always shown, and base_ap and base_dp both zero
			// select tag_3 over the type-specific sprite. For any other type the badge appears
			// only when both stats are zero.
			if(uh.type == 1 || uh.type == 2 || uh.type == 4)
			{
				yishangzheng.gameObject.SetActive(true);
				if(uh.hero.base_ap == 0 && uh.hero.base_dp==0)
				{
					yishangzhengSprite.spriteName = "tag_3";
				}
				else
				{
					if(uh.type == 1)
					{
						yishangzhengSprite.spriteName = "tag_6_2";
					}
					else if(uh.type == 2)
					{
						yishangzhengSprite.spriteName = "tag_6_3";
					}
					else if(uh.type == 4)
					{
						yishangzhengSprite.spriteName = "tag_6_1";
					}
				}
			}
			else
			{
				if(uh.hero.base_ap == 0 && uh.hero.base_dp==0)
				{
					yishangzheng.gameObject.SetActive(true);
					yishangzhengSprite.spriteName = "tag_1";
				}
				else
				{
					yishangzheng.gameObject.SetActive(false);
				}
			}
		}
	}
	
    /**
     * 更新用来展示CSV表中武将数据的控件，主要包含下述信息：
     * 头图、星级、品阶对应的方框、名字、五行属性、等级
     * heroTrans：包含有瓦片精灵（预制：HeroItem）的Transform对象
     * hero：CSV表中提取的武将数据
     * isSelected：HeroItem是否选中
     */
	protected void UpdateHeroItems(Transform heroTrans, CsvData hero, bool isSelected=false)
	{
		// Catalogue variant: the level label is fixed at "Lv1", Label is optional here, the button
		// carries the CSV id and no badge is set.
		heroTrans.gameObject.SetActive(true);
		Transform halo = heroTrans.Find("halo");
		if(halo != null)
		{
			halo.gameObject.SetActive(isSelected);
		}
		
		UISprite portrait = heroTrans.Find("portrait").GetComponent<UISprite>();
        portrait.spriteName = hero.portrait;
		
		UIButton heroBtn = heroTrans.GetComponent<UIButton>();
		if(heroBtn != null)
		{
			heroBtn.Data = hero.id;
		}
		
		UISprite five_element_fire = heroTrans.Find("Sprite (five_element_fire)").GetComponent<UISprite>();
	    SetHeroFiveElementIcon(hero, five_element_fire, 1);
        Transform LabelName = heroTrans.Find("Label");
		if(LabelName != null)
		{
			UILabel LabelNameLabel = LabelName.GetComponent<UILabel>();
			LabelNameLabel.text = hero.name;
		}

        Transform lv = heroTrans.Find("lv");
		if(lv != null)
		{
			UILabel LabelLv = lv.GetComponent<UILabel>();
			LabelLv.width = 100;
			LabelLv.text = "Lv1";
		}
		//英雄的品阶星级
		Transform stars = heroTrans.Find("stars");
		if(stars != null)
		{
		    SetHeroStarLevel(hero.grade, stars);
		}
		//英雄的品阶对应的方框
		UISprite frame = heroTrans.Find("frame").GetComponent<UISprite>();
        frame.spriteName = "card_frame_" + hero.grade;
		//品阶对应的星框
		Transform star_frame = heroTrans.Find("star_frame");
		if(star_frame != null)
		{
			UISprite star_frame_sp = star_frame.GetComponent<UISprite>();
			star_frame_sp.spriteName = "battle_7_"+hero.grade;
		}
	}
	
    /**
     * 更新用来展示玩家拥有的装备的控件，装备主要包含下述信息：
     * 头图、星级、品阶对应的方框、名字、等级、是否已被人装备、是否是白板
     * equipTrans：包含有瓦片精灵（预制：EuipItem）的Transform对象
     * ue：用户拥有的装备
     * isSelected：EuipItem是否选中
     */
	protected void UpdateEquipItems(Transform equipTrans, UserEquipment ue, bool isSelected=false)
	{
		// Label, icon and frame must exist; halo, lv, stars, star_frame and yizhuangbei are
		// optional. The equipment's star_level drives the stars and both frame sprites.
		equipTrans.gameObject.SetActive(true);
		UIButton equipBtn = equipTrans.GetComponent<UIButton>();
		if(equipBtn != null)
		{
			equipBtn.Data = ue.id;
		}
		Equipment euq = ue.equipment;
		Transform halo = equipTrans.Find("halo");
		if(halo != null)
		{
			halo.gameObject.SetActive(isSelected);
		}
		
		UILabel LabelName = equipTrans.Find("Label").GetComponent<UILabel>();
		LabelName.text = euq.name;

		Transform lv = equipTrans.Find("lv");
		if(lv != null)
		{
			UILabel LabelLv = lv.GetComponent<UILabel>();
			LabelLv.width = 100;
            LabelLv.text = "Lv" + ue.level;
		}

        UISprite icon = equipTrans.Find("icon").GetComponent<UISprite>();
		icon.spriteName = euq.icon;

		Transform stars = equipTrans.Find("stars");
		if(stars != null)
		{
		    SetHeroStarLevel(euq.star_level, stars);
		}
		
		UISprite frame = equipTrans.Find("frame").GetComponent<UISprite>();
        frame.spriteName = "card_frame_" + ue.equipment.star_level;
		
		//品阶对应的星框
		Transform star_frame = equipTrans.Find("star_frame");
		if(star_frame != null)
		{
			UISprite star_frame_sp = star_frame.GetComponent<UISprite>();
			star_frame_sp.spriteName = "battle_7_"+euq.star_level;
		}
		//已装备及白板字样
		Transform yizhuangbei = equipTrans.Find("yizhuangbei");
		if(yizhuangbei != null)
		{
			UISprite yizhuangbeiSprite = yizhuangbei.GetComponent<UISprite>();
			// Each of hero_id and hero_id_1 counts as equipped when greater than zero. Zero base
			// stats select tag_5 in any case; otherwise only hero_id gives tag_9_2, only hero_id_1
			// gives tag_9_3, and both give tag_9_1.
			if(ue.hero_id>0 || ue.hero_id_1>0)
			{
				yizhuangbei.gameObject.SetActive(true);
				if(ue.equipment.base_ap == 0 && ue.equipment.base_dp==0)
				{
					yizhuangbeiSprite.spriteName = "tag_5";
				}
				else
				{
				    if (ue.hero_id > 0 && ue.hero_id_1 <= 0)
				    {
				        yizhuangbeiSprite.spriteName = "tag_9_2";
				    }
				    else if (ue.hero_id <= 0 && ue.hero_id_1 > 0)
				    {
				        yizhuangbeiSprite.spriteName = "tag_9_3";
				    }
				    else
				    {
                        yizhuangbeiSprite.spriteName = "tag_9_1";
				    }
				}
			}
			else
			{
				// Unequipped items show the badge only when both base stats are zero.
				if(ue.equipment.base_ap == 0 && ue.equipment.base_dp==0)
				{
					yizhuangbei.gameObject.SetActive(true);
					yizhuangbeiSprite.spriteName = "tag_1";
				}
				else
				{
					yizhuangbei.gameObject.SetActive(false);
				}
			}
		}
	}
	
    /**
     * 更新用来展示CSV表中装备数据的控件，主要包含下述信息：
     * 头图、星级、品阶对应的方框、名字
     * equipTrans：包含有瓦片精灵（预制：EuipItem）的Transform对象
     * equip：CSV表中提取的装备数据
     * isSelected：EuipItem是否选中
     */
	protected void UpdateEquipItems(Transform equipTrans, Equipment equip, bool isSelected=false)
	{
		// Catalogue variant: the button carries the equipment id, the level label always reads
		// "Lv1" with its width left as is, and no badge is set.
		equipTrans.gameObject.SetActive(true);
		UIButton equipBtn = equipTrans.GetComponent<UIButton>();
		if(equipBtn != null)
		{
			equipBtn.Data = equip.id;
		}
		Transform halo = equipTrans.Find("halo");
		if(halo != null)
		{
			halo.gameObject.SetActive(isSelected);
		}
		
		UILabel LabelName = equipTrans.Find("Label").GetComponent<UILabel>();
		LabelName.text = equip.name;

        Transform lv = equipTrans.Find("lv");
		if(lv != null)
		{
			UILabel LabelLv = lv.GetComponent<UILabel>();
			LabelLv.text = "Lv1";
		}

        UISprite icon = equipTrans.Find("icon").GetComponent<UISprite>();
		icon.spriteName = equip.icon;

		Transform stars = equipTrans.Find("stars");
		if(stars != null)
		{
		    SetHeroStarLevel(equip.star_level, stars);
		}
		
		UISprite frame = equipTrans.Find("frame").GetComponent<UISprite>();
        frame.spriteName = "card_frame_" + equip.star_level;
		
		//品阶对应的星框
		Transform star_frame = equipTrans.Find("star_frame");
		if(star_frame != null)
		{
			UISprite star_frame_sp = star_frame.GetComponent<UISprite>();
			star_frame_sp.spriteName = "battle_7_"+equip.star_level;
		}
	}
	
    /**
     * 更新用来展示玩家拥有的道具（丹药、灵药、宝箱等）的控件，主要包含下述信息：
     * 头图、名字、数量
     * itemTrans：包含有道具图元的Transform对象
     * ub：用户拥有的道具
     * isSelected：道具是否选中
     */
	protected void UpdateBagItem(Transform itemTrans, UserBag ub, bool isSelected=false)
	{
		// Label, number, portrait and background must exist; the button carries the bag entry id
		// rather than the item id.
		itemTrans.gameObject.SetActive(true);
		Item it = ub.item;
		UIButton taBtn = itemTrans.GetComponent<UIButton>();
		if(taBtn!=null)
		{
			taBtn.Data = ub.id;
		}
		Transform halo = itemTrans.Find("halo");
		if(halo != null)
		{
			halo.gameObject.SetActive(isSelected);
		}
		
		UILabel LabelName = itemTrans.Find("Label").GetComponent<UILabel>();
		LabelName.text = it.name;
		
		UILabel LabelNumber = itemTrans.Find("number").GetComponent<UILabel>();
        LabelNumber.text = ub.num.ToString();

        UISprite icon = itemTrans.Find("portrait").GetComponent<UISprite>();
		icon.spriteName = it.icon;
		
		GameObject labelNumberGo = itemTrans.Find("number").gameObject;
		GameObject backgroundGo = itemTrans.Find("background").gameObject;
		// The count and its background show only above one: num 1 hides both, while num 5 shows
		// "5".
		if(ub.num > 1)
		{
			labelNumberGo.SetActive(true);
			backgroundGo.SetActive(true);
		}
		else
		{
			labelNumberGo.SetActive(false);
			backgroundGo.SetActive(false);
		}
	}
	
    /**
     * 更新用来展示道具（丹药、灵药、宝箱等）的控件，主要包含下述信息：
     * 头图、名字、数量
     * itemTrans：包含有道具图元的Transform对象
     * it：CSV表中提取出来的道具数据
     * num：玩家拥有的道具的个数
     * isSelected：道具是否选中
     */
	protected void UpdateBagItem(Transform itemTrans, Item it, int num, bool isSelected=false)
	{
		// Same layout as the bag-entry overload, but the count is passed in and the button carries
		// the item id.
		itemTrans.gameObject.SetActive(true);
		UIButton taBtn = itemTrans.GetComponent<UIButton>();
		if(taBtn!=null)
		{
			taBtn.Data = it.id;
		}
		Transform halo = itemTrans.Find("halo");
		if(halo != null)
		{
			halo.gameObject.SetActive(isSelected);
		}
		
		UILabel LabelName = itemTrans.Find("Label").GetComponent<UILabel>();
		LabelName.text = it.name;
		
		UILabel LabelNumber = itemTrans.Find("number").GetComponent<UILabel>();
		LabelNumber.text = num.ToString();
		
		UISprite icon = itemTrans.Find("portrait").GetComponent<UISprite>();
		icon.spriteName = it.icon;
		
		GameObject labelNumberGo = itemTrans.Find("number").gameObject;
		GameObject backgroundGo = itemTrans.Find("background").gameObject;
		if(num > 1)
		{
			labelNumberGo.SetActive(true);
			backgroundGo.SetActive(true);
		}
		else
		{
			labelNumberGo.SetActive(false);
			backgroundGo.SetActive(false);
		}
	}
		
		
	 /// <summary>
	 /// Loads the texture from Resources at "Card/" + cardname; an unknown name leaves mainTexture
	 /// null. Vector3.zero means a default 256 by 256; otherwise x and y are truncated, e.g.
	 /// (300.7, 400, 0) gives 300 by 400. The scale is reset to one so size comes only from width
	 /// and height.
	 /// </summary>
	 public static void UpdateCard(string cardname, UITexture card, Vector3 cardScale)
	{
		card.mainTexture = Resources.Load("Card/"+cardname) as Texture;
		if(cardScale == Vector3.zero)
		{
			card.width = 256;
			card.height = 256;
		}
		else
		{
			card.width = (int)cardScale.x;
			card.height = (int)cardScale.y;
		}
        card.transform.localScale = Vector3.one;
	}
	 
    /// <summary>
    /// Path is a full Resources path; Vector3.zero selects MakePixelPerfect, which sizes the widget
    /// from the texture itself.
    /// </summary>
    public static void UpdateBuild(string Path, UITexture build, Vector3 buildScale)
    {
        build.mainTexture = Resources.Load(Path) as Texture;
        if(buildScale == Vector3.zero)
        {
            build.MakePixelPerfect();
        }
        else
        {
            build.width = (int)buildScale.x;
            build.height = (int)buildScale.y;
        }
        build.transform.localScale = Vector3.one;
    }
	
    /**
     * 更新武将界面中武将相关信息，说明如下：
     * UITexture card：用于展示武将的大图
     * UITexture card_frame：承载card的那个边框
     * Vector3 cardScale：大图的X,Y分辨率
     * Transform stars：星级对应的图元
     * UISlider lv_bar：相当于经验进度条
     * UILabel[] labels：（0）：称号；（1）：武将名称；（2）：武力；（3）：智力；（4）：等级；（5）：经验
     * UISprite[] sprites：（0）：五行属性对应图元
     * Vector3 starsFactor：星级的位置，该参数与stars配合
     */
    protected void UpdateHeroCardInfo(UserHero uh, UITexture card, UITexture card_frame, Vector3 cardScale, Transform stars, UISlider lv_bar, UILabel[] labels, UISprite[] sprites, Vector3 starsFactor)
    {
        // Preconditions: hero.grade lies between 1 and the length of cardFrames, since the index
        // is grade - 1; labels has at least 6 entries, sprites at least 1, and stars has a parent.
        CsvData hero = uh.hero;
        UpdateCard(hero.card, card, cardScale);//获取武将的大图
        card_frame.mainTexture = UIManager.Instance.cardFrames[hero.grade - 1];
        labels[0].text = hero.nickname;
        labels[1].text = hero.name;
        SetHeroFiveElementIcon(uh, sprites[0], 2);

        int basic_ap = 0;
        int basic_dp = 0;
        // The attack and defence shown come from Helper.GetUserHeroProperties with the
        // Battle_Power status, not from the raw base values.
        Helper.GetUserHeroProperties(ref basic_ap, ref basic_dp, uh, Skill_System_SetStatus.Battle_Power);
        labels[2].text = basic_ap+"";
        labels[3].text = basic_dp+"";
        SetHeroStarLevel(hero.grade, stars);
        // Stars shift by starsFactor.y for each grade below 5: starsFactor (-100, 20, 50) with
        // grade 3 gives x = -100 + 2 * 20 = -60 and y = 50.
        stars.localPosition = new Vector3(starsFactor.x+(5-hero.grade)*starsFactor.y,starsFactor.z,0);
		
		//武将阵容底灯
		Transform star_bg = stars.parent.Find("StarBg");
		if(star_bg!=null)
		{
            UITexture star_bg_texture = star_bg.GetComponent<UITexture>();
			string prefix = "BgStar_";
			string argus = prefix;
			// Grades 1 to 5 map to the white, green, blue, purple and orange background textures
			// under Card/.
			if(hero.grade == 1)
			{
                argus += "white";
			}
			else if(hero.grade == 2)
			{
                argus += "green";
			}
			else if(hero.grade == 3)
			{
                argus += "blue";
			}
			else if(hero.grade == 4)
			{
                argus += "purple";
			}
			else if(hero.grade == 5)
			{
                argus += "orange";
			}
			star_bg_texture.mainTexture = Resources.Load<Texture>("Card/"+argus);
		}
        // This writes back to the UserHero: a level of zero or less is stored as 1 before it is
        // shown.
        if (uh.level <= 0)
        {
            uh.level = 1;
        }
        labels[4].text = (uh.level).ToString();
		
        StarLevel sl = null;
        // The experience target is the next level's, keyed "grade_level". Grade 3 at level 7 with
        // max 40 reads "3_8", and at level 40 it reads "3_40"; a missing key yields null and
        // sl.require_exp then throws.
        if (uh.level < hero.max_level)
        {
            sl = (StarLevel)GlobalData.starLevelList[hero.grade + "_" + (uh.level+1)];
        }
        else
        {
            sl = (StarLevel)GlobalData.starLevelList[hero.grade + "_" + hero.max_level];
        }

        labels[5].text = uh.exp + "/" + sl.require_exp;
        // Fill is exp divided by the requirement as floats, e.g. 50 / 200 = 0.25, and the full_1
        // highlight then sits at x = 24 + 0.25 * 211 = 76.75.
        lv_bar.value = uh.exp * 1.0f / (sl.require_exp*1.0f);
        Transform hight_light = lv_bar.transform.Find("full_1");
        hight_light.localPosition = new Vector3(24 + lv_bar.value * 211, -63, 0);
    }

    /// <summary>
    /// Returns false when either hero is null or hero_1 has no skill (id 0 or less). Skills with
    /// the same name allow inheritance only if level 1 is at least level 2 and level 2 is not 5: 3
    /// and 3 pass, while 2 and 3 or 5 and 5 fail. A different name or no skill on hero_2 passes.
    /// The ref outputs are filled only as far as the checks get.
    /// </summary>
    protected bool CheckCanWxSkillInherit(ref int five_id_1, ref int five_lv_1, ref int five_id_2, ref int five_lv_2, UserHero hero_1, UserHero hero_2)
    {
        bool canInherit = true;
 
        canInherit = canInherit && (hero_1!=null && hero_2!=null);
        if (!canInherit)
        {
            return canInherit;
        }
        five_id_1 = hero_1.wx_skill_id;
        canInherit = canInherit && (five_id_1 > 0);

        if (canInherit)
        {

            WxSkill wx_Skill_1 = (WxSkill)GlobalData.WxSkilList[five_id_1.ToString()];
            five_lv_1 = wx_Skill_1.level;
            five_id_2 = hero_2.wx_skill_id;
            if (five_id_2 > 0)
            {
                WxSkill wx_Skill_2 = (WxSkill)GlobalData.WxSkilList[five_id_2.ToString()];
                five_lv_2 = wx_Skill_2.level;
                if (wx_Skill_1.name == wx_Skill_2.name)
                {
                    canInherit = canInherit && (five_lv_1 >= five_lv_2 && five_lv_2!=5);
                }
            }
        }
        return canInherit;
    }

    /// <summary>
    /// Top of the stack, or string.Empty when the stack is empty; callers treat that as no page
    /// open.
    /// </summary>
    public static string GetLastPageTag()
    {
        if(pageTagList.Count >0)
        {
            return pageTagList[pageTagList.Count-1];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Pops the top tag; the list must not be empty, or RemoveAt throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static void RemoveLastPageTag()
    {
        pageTagList.RemoveAt(pageTagList.Count-1);
    }

    /// <summary>
    /// List.Remove drops only the first match, which is the only one because AddPageTag keeps tags
    /// unique.
    /// </summary>
    public static void RemovePageTag(string t)
    {
        pageTagList.Remove(t);
    }

    /// <summary>
    /// A tag already on the stack keeps its old position; reopening it does not move it to the top.
    /// </summary>
    public static void AddPageTag(string currentPageTag)
    {
        if(!pageTagList.Contains(currentPageTag))
        {
            pageTagList.Add(currentPageTag);
        }
    }

	/// <summary>
	/// Looks in the cache, then the registry, then for a child of the main panel named exactly t.
	/// The Hashtable indexer yields null for a missing key, and null is returned when all three
	/// fail.
	/// </summary>
	static BaseUI GetUIByTag(string t)
	{
		BaseUI baseui = cachedtagUITable[t] as BaseUI;
		if(baseui == null)
		{
		    baseui = tagToUITable[t] as BaseUI;
		    if(baseui == null)
		    {
                Transform baseUiP = GetuiParent().Find(t);
				if(baseUiP != null)
				{
					baseui = baseUiP.GetComponent<BaseUI>();
				}
		    }
		}

		return baseui;
	}

    /// <summary>
    /// Closes whatever page is on top of the stack; nothing happens when the stack is empty.
    /// </summary>
    public static void CloseCurrentPage(bool isRemove, bool isDestroy=true)
    {
        string t = GetLastPageTag();
        if(t != string.Empty)
        {
            ClosePage(t,isRemove,isDestroy);
        }
    }

	public static void ClosePage(string t,bool isRemove,bool isDestroy = false)
	{
        BaseUI baseui = GetUIByTag(t);
        isDestroy = false; //卸载UI没被真正卸载！
        if(baseui!=null)
        {
            // The main page is only ever deactivated here, never destroyed.
            if (t != Tags.mainPage)
            {
                if (!isDestroy)
                {
                    baseui.gameObject.SetActive(false);
                }
                else
                {
                    Destroy(baseui.gameObject);
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
            }
            else
            {
                baseui.gameObject.SetActive(false);
            }
        }
        else
        {
            // Without an instance the tag is still removed below when isRemove is set.
            Debug.Log("This is not a baseui, try other method to close it!");
        }

		// The tag leaves the registry and the stack but stays in cachedtagUITable, so a later
		// OpenPage reactivates the same instance.
		if(isRemove)
		{
			tagToUITable.Remove(t);
            RemovePageTag(t);
		}
	}

    /// <summary>
    /// Reopens the top tag without pushing it again. If the stack is empty or no page is returned,
    /// it clears the stack and opens the main page, which must be a MainPageUI or the cast throws,
    /// then initializes it.
    /// </summary>
    public static BaseUI OpenPreviousPage()
    {
        string t = GetLastPageTag();
        BaseUI baseui = OpenPage(t, false);
        if (baseui == null)
        {
            baseui = (MainPageUI)OpenFunctionPage(Tags.mainPage);
            baseui.Initialize();
        }
        return baseui;
    }

	/// <summary>
	/// An empty tag returns null. Otherwise an existing instance from GetUIByTag is used, or one is
	/// instantiated under the main panel by Helper.InstantiateGameObjectByTag. With isAdd the page
	/// is also cached, registered and pushed; without it, it is only activated.
	/// </summary>
	public static BaseUI OpenPage(string t,bool isAdd)
	{
		if(t == string.Empty)
		{
			return null;
		}
		BaseUI baseui = GetUIByTag(t);
		GameObject go = null;

        if (baseui == null)
        {
            go = Helper.InstantiateGameObjectByTag(t, GetuiParent());
            baseui = go.GetComponent<BaseUI>();
        }
		if(baseui!=null)
		{

            if (isAdd)
            {
                if (!cachedtagUITable.ContainsKey(t))
                {
                    cachedtagUITable.Add(t, baseui);
                }
            }	
			
			// Activating the page runs its OnEnable, which clears and then lets the subclass set
			// up its button handlers.
			baseui.gameObject.SetActive(true);
		}
		else
		{
            Debug.LogError("there is no this ui!");
		}
        if (isAdd)
        {
            if (!tagToUITable.ContainsKey(t))
            {
                tagToUITable.Add(t, baseui);
            }
            AddPageTag(t);
        }

        return baseui;
	}

    /// <summary>
    /// Each CloseCurrentPage with isRemove true pops one tag, so running it once per original entry
    /// empties the stack. For example, [main, bag, hero] closes hero, bag and main, and the stack
    /// then holds only t.
    /// </summary>
    public static BaseUI OpenFunctionPage(string t)
    {
        int count = pageTagList.Count;
        for (int i = 0; i < count;i++)
        {
            CloseCurrentPage(true, Config.IsDestroy);
        }
        
        return OpenPage( t ,true);
    }

	/// <summary>
	/// Clears onClick on each non-null entry of buttons; null entries are skipped.
	/// </summary>
	protected virtual void UnRegisterEvent()
	{
		foreach(GameObject button in buttons)
		{
			if(button != null)
			{
				UIEventListener.Get(button).onClick = null;
			}
		}
	}

	/// <summary>
	/// Sets SmallUI's cannotClick object active to match isCan, and does nothing when SmallUI or
	/// that object is absent.
	/// </summary>
	protected void CanNotClick(bool isCan)
	{
		if(SmallUI.Instance != null && SmallUI.Instance.cannotClick != null)
		SmallUI.Instance.cannotClick.SetActive(isCan);
	}

}
