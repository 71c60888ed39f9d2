/*
 * Runs a page that lists the player's heroes in paged grids of eight tiles under otherParent and
 * lets one be picked to add to a slot or to swap with another hero. Initialize stores the hero to
 * exchange and the mode, clears the selection, calls GetHeroData to load lists, then DisplayHeros
 * asks SetUserfulData which list, tile array, page and labels belong to each group child. Tile
 * clicks go through OnSelectAction, which keeps lastSelectedItem and lastSelectedHero in step and
 * then calls SetAfterSelected. The detail button depends on that selection. Paging, add/replace,
 * data loading and per-group wiring are empty here for derived pages to override.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddReplaceHero : BaseUI {

	/// <summary>
	/// 独立出的部分父物体
	/// </summary>
	public Transform otherParent;

	/// <summary>
	/// 可选择的暴将列表
	/// </summary>
	protected List<UserHero> starFourHeroList;
	
	/// <summary>
	/// 可选择的红将列表
	/// </summary>
	protected List<UserHero> starFiveHeroList; 
	
	/// <summary>
	/// 上一次被选择的武将
	/// </summary>
	protected Transform lastSelectedItem = null;
	/// <summary>
	/// Hero behind the tile whose halo is on; it is cleared and set together with lastSelectedItem.
	/// </summary>
	protected UserHero lastSelectedHero = null;
	/// <summary>
	/// Mode passed to Initialize: 1 labels button 11 "add", and any other value labels it
	/// "Replace".
	/// </summary>
	protected int cur_type = 0;

	/// <summary>
	/// Hero passed to Initialize as the one to be added or replaced; this class only stores it.
	/// </summary>
	protected UserHero beExchangeHero = null;
	//位置替换所有的武将类别列表---
    public Transform[] heroTransforms_1 = new Transform[8];
    public Transform[] heroTransforms_2 = new Transform[8];
    protected int curPage_1 = 1;
    protected int maxPage_1 = 1;
    protected int curPage_2 = 1;
    protected int maxPage_2 = 1;
	#region 基类实现
	/// <summary>
	/// * 页面初始化
	/// </summary>
	protected override void OnEnable () {
		base.OnEnable();
		base.Initialize();

		//add
		UIEventListener.Get(buttons[0]).onClick += OnPreviousPageAction;
		UIEventListener.Get(buttons[1]).onClick += OnNextPageAction;

		UIEventListener.Get(buttons[2]).onClick += OnPreviousPageAction;
		UIEventListener.Get(buttons[3]).onClick += OnNextPageAction;

		//detail
		UIEventListener.Get(buttons[10]).onClick += OnDetailAction;

		//add or replace
		UIEventListener.Get(buttons[11]).onClick += OnAddOrReplaceAction;

		//return
		UIEventListener.Get(buttons[12]).onClick += OnReturnAction;

        //select
        foreach (Transform heroTransform in heroTransforms_1)
        {
            // Every tile in both arrays routes to OnSelectAction, which reads the tile's UIButton
            // Data as the user hero id.
            UIEventListener.Get(heroTransform.gameObject).onClick += OnSelectAction;
        }
        foreach (Transform heroTransform in heroTransforms_2)
        {
            UIEventListener.Get(heroTransform.gameObject).onClick += OnSelectAction;
        }
	}
	
	protected override void OnDisable () {
		base.OnDisable();
	}
	
	/// <summary>
	/// * 层的事件反注册 
	/// </summary>
	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
        foreach (Transform heroTransform in heroTransforms_1)
        {
            // Assigning null removes every click handler on the tile, not only the one added in
            // OnEnable.
            UIEventListener.Get(heroTransform.gameObject).onClick = null;
        }
        foreach (Transform heroTransform in heroTransforms_2)
        {
            UIEventListener.Get(heroTransform.gameObject).onClick = null;
        }
	}
	#endregion

	//移位点击---
	public virtual void Initialize(UserHero uh,int type){
		base.Initialize();
		cur_type = type;
		beExchangeHero = uh;

		lastSelectedItem = null;
		lastSelectedHero = null;

		// GetHeroData runs before DisplayHeros so the lists exist when groups are filled; passing
		// true also schedules ResetPanel.
		GetHeroData();
		DisplayHeros(true);

		// Button 11 needs a child named "Label" carrying a UILabel.
		UILabel addlabel = buttons[11].transform.Find("Label").GetComponent<UILabel>();
		if(type == 1) addlabel.text = Helper.GetLocalizationValue("add");
		else addlabel.text = Helper.GetLocalizationValue("Replace");

	}

	#region event
	/// <summary>
	/// 返回---
	/// </summary>
	/// <param name="sender"></param>
	protected virtual void OnReturnAction(GameObject sender)
	{
        CloseCurrentPage(true, Config.IsDestroy);

        // The previous page is initialized again after it is reopened.
        BaseUI bui = OpenPreviousPage();
        bui.Initialize();
	}

	/// <summary>
	/// 上一页
	/// </summary>
	/// <param name="sender"></param>
	protected virtual void OnPreviousPageAction(GameObject sender) {

	}

	/// <summary>
	/// 下一页
	/// </summary>
	/// <param name="sender"></param>
	protected virtual void OnNextPageAction(GameObject sender) {

	}

	/// <summary>
	/// 经验分解---
	/// </summary>
	/// <param name="sender"></param>
	protected void OnDetailAction(GameObject sender) {
		if(lastSelectedHero != null) {
			// The selected hero is handed to the detail page before its Initialize runs; with
			// nothing selected a toast is shown instead.
			CloseCurrentPage(false, false);
			BaseHeroDetail heroDetailPage3 = (BaseHeroDetail)OpenPage(Tags.heroDetailPage3, true);
			heroDetailPage3.selectedUserHero = lastSelectedHero;
			heroDetailPage3.Initialize();
		} else {
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
		}
	}

  
    //添加或者替换武将
    protected virtual void OnAddOrReplaceAction(GameObject sender) { 
        
    }

	protected virtual void OnSelectAction(GameObject sender)
	{
		UIButton button = sender.GetComponent<UIButton>();
		// The unboxing cast needs Data to hold a boxed int; any other type throws
		// InvalidCastException.
		int userHeroId = (int)button.Data;

		// Clicking the already selected hero does nothing, so its halo stays on and
		// SetAfterSelected is not run again.
		if(lastSelectedHero == null || lastSelectedHero != Helper.GetUserHeroById(userHeroId, GlobalData.UserHeroList)) {
			GameObject go = null;
			
			if (lastSelectedItem != null)
			{
				// Both the previous and the new tile need a child named "halo".
				go = lastSelectedItem.Find("halo").gameObject;
				go.SetActive(false);
				lastSelectedHero = null;
			}
			
			go = sender.transform.Find("halo").gameObject;
			go.SetActive(true);

			lastSelectedItem = sender.transform;
			lastSelectedHero = Helper.GetUserHeroById(userHeroId, GlobalData.UserHeroList);
            SetAfterSelected();
		}
	}

    //选择之后的显示内容,由子类定义---
    protected virtual void SetAfterSelected()
    {

    }
	#endregion

	/// <summary>
	/// 获取武将数据---
	/// </summary>
	protected virtual void GetHeroData() {
	}

	/// <summary>
	/// Walks each child of otherParent as one group, hides groups with no heroes, hides all tiles
	/// of a visible group and passes the current page's heroes to UpdateHeroItems with a flag
	/// marking the selected one.
	/// </summary>
	protected virtual void DisplayHeros(bool isReset = false) {
        //相关数据初始化
        List<UserHero> curHeroList = new List<UserHero>();

        UILabel pageLabel = null;
        UILabel numLabel = null;
        UnityEngine.Transform[] heroTransforms = null;
        int curPage = 1;
        for (int i = 0; i < otherParent.childCount; i++)
        {
            Transform parentTransform = otherParent.GetChild(i);

            // The same local variables carry over from child to child, so the loop uses whatever
            // SetUserfulData leaves in them for this child.
            SetUserfulData(parentTransform, ref curHeroList, ref heroTransforms, heroTransforms_1, heroTransforms_2, null, null, null, 
                ref curPage, ref pageLabel, ref numLabel);
            if (curHeroList.Count == 0)
            {
                parentTransform.gameObject.SetActive(false);
                continue;
            }

            parentTransform.gameObject.SetActive(true);

            //隐藏不需要的头像框
            foreach (Transform heroTransform in heroTransforms)
            {
                heroTransform.gameObject.SetActive(false);
            }

            // Example: 19 heroes on page 3 give startIndex 16 and endIndex 16 + Clamp(3, 0, 8) =
            // 19, filling tiles 0 to 2.
            int startIndex = (curPage - 1) * 8;
            // The clamp's lower bound is 0, so a curPage past the data shows no tiles.
            int endIndex = startIndex + Mathf.Clamp(curHeroList.Count - startIndex, 0, 8);
            for (int j = startIndex; j < endIndex; j++)
            {
                Transform heroTransform = heroTransforms[j - startIndex];

                bool isSelected = false;
                UserHero userHero = curHeroList[j];
                if (lastSelectedHero != null && lastSelectedHero == userHero)
                {
                    isSelected = true;
                }

                UpdateHeroItems(heroTransform, userHero, isSelected);
            }
            if (curHeroList.Count > 8)
            {
                pageLabel.transform.parent.gameObject.SetActive(true);

                // Example: 19 heroes give CeilToInt(2.375) = 3, so the label reads "3/3"; the
                // result is kept between 1 and 999.
                int maxPage = Mathf.Clamp(Mathf.CeilToInt(curHeroList.Count / (float)8), 1, 999);
                pageLabel.text = curPage + "/" + maxPage;

                // Lets a derived page keep the computed page count for this group.
                SetMaxPage(parentTransform, ref maxPage);

                numLabel.text = string.Format(Helper.GetLocalizationValue("own_card"), curHeroList.Count);
            }
            else
            {
                // With eight or fewer heroes the page bar is hidden and numLabel is not updated.
                pageLabel.transform.parent.gameObject.SetActive(false);
            }
            if (isReset)
            {
                // Scheduled by name once for each visible group, so ResetPanel runs after a 0.02
                // second delay.
                Invoke("ResetPanel", 0.02f);
            }
        }
	}
	
	protected void ResetPanel() {
        // The scroll view is reset only while the list is active, but the table is always
        // repositioned; otherParent's parent needs a UIScrollView and otherParent a UITable.
        if(otherParent.gameObject.activeInHierarchy){
		    otherParent.parent.GetComponent<UIScrollView>().ResetPosition();
        }
		otherParent.GetComponent<UITable>().Reposition();
	}
	/// <summary>
	/// 填充界面数据---
	/// </summary>
	/// <param name="curHeroList"></param>
	/// <param name="heroTransforms"></param>
	/// <param name="curPage"></param>
	/// <param name="pageLable"></param>
	/// <param name="numLabel"></param>
	protected virtual void SetUserfulData(Transform trans, ref List<UserHero> curHeroList, ref Transform[] heroTransforms, 
        Transform[] heroTransforms_1, Transform[] heroTransforms_2, Transform[] heroTransforms_3, Transform[] heroTransforms_4, Transform[] heroTransforms_5, 
        ref int curPage, ref UILabel pageLable, ref UILabel numLabel) {
	}
    //根据父类设置最大页码
    protected virtual void SetMaxPage(Transform trans, ref int maxPage){ }
}
