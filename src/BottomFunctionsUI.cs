/********************************************************************
	created:  2014-5-8
	
	purpose:  底部功能区
*********************************************************************/

using UnityEngine;

/// <summary>
/// The six grid buttons are found by name under Functions/ScrollView/UIGrid in Awake, and OnEnable
/// maps them in order to the main page, hero bag, pvp, pve, friends and mission handlers.
/// </summary>
public class BottomFunctionsUI : BaseUI
{
	protected GameObject button_1;
	protected GameObject button_2;
	protected GameObject button_3;
	protected GameObject button_4;
	protected GameObject button_5;
	protected GameObject button_6;

	UILabel noticeLabel;
	/// <summary>
	/// Used as the tween duration, so each pass of a notice takes this many seconds whatever the
	/// notice's width.
	/// </summary>
	private float scrollTime = 10;//消息滚动一屏的时间
	/// <summary>
	/// Passes completed by the notice at index 0 of the queue; it runs from 0 to 3 and goes back to
	/// 0 when that notice is removed.
	/// </summary>
	private int count = 0;
	/// <summary>
	/// True while no notice is scrolling; Update clears it when a pass starts and
	/// OnNoticeScrollFinish sets it again, so only one pass runs at a time.
	/// </summary>
	private bool startScroll = true;
	private Vector3 startPos;
	private Vector3 endPos;
	public TweenPosition mTweenPosition;

	protected override void Awake()
	{
		base.Awake();
		Transform functionTrans = thisTrans.Find("Functions/ScrollView/UIGrid");
		button_1 = functionTrans.Find("button_1").gameObject;
		button_2 = functionTrans.Find("button_2").gameObject;
		button_3 = functionTrans.Find("button_3").gameObject;
		button_4 = functionTrans.Find("button_4").gameObject;
		button_5 = functionTrans.Find("button_5").gameObject;
		button_6 = functionTrans.Find("button_6").gameObject;

		noticeLabel = thisTrans.Find("Notice/panel_label/Label").GetComponent<UILabel>();
		// Keeps a tween assigned in the inspector and falls back to the one on this GameObject
		// only when none was set.
		if (mTweenPosition == null)
		{
			mTweenPosition = this.gameObject.GetComponent<TweenPosition>();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Handlers are added with +=, while UnRegisterEvent clears each button's list by assigning
		// null.
		UIEventListener.Get(button_1).onClick += OnMainPageAction;
		UIEventListener.Get(button_2).onClick += OnHeroAction;
		UIEventListener.Get(button_3).onClick += OnHighLadderAction;
		UIEventListener.Get(button_4).onClick += OnBloodyFightingAction;
		UIEventListener.Get(button_5).onClick += OnFriendsAction;
		UIEventListener.Get(button_6).onClick += OnMissionAction;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	void Update()
	{
		//处理滚动公告
		if(GlobalData.noticeMsgList.Count > 0 && count < 3 && startScroll)
		{
			// A pass starts only with a queued notice, fewer than 3 passes done and no pass
			// running; the message shown is always the first one in the queue.
			startScroll = false;
			string labelText = GlobalData.noticeMsgList[0];
			noticeLabel.text = labelText;
			float labelWidth = noticeLabel.width;
			float windowWidth = Screen.width;
			float halfWindowWidth = (windowWidth/2);
			float halfLabelWidth = noticeLabel.width*0.5f;
			// The start sits past the right edge by half the screen, half the label and 100 more;
			// e.g. a screen of 960 and a label of 400 give 480 + 200 + 100 = 780, so the text
			// travels from x 780 to x -780.
			float horiDis = halfWindowWidth + halfLabelWidth + 100;//水平方向上的距离
			startPos = new Vector3(horiDis, 0, 0);
			endPos = -startPos;
			
			noticeLabel.transform.localPosition = startPos;
			TweenPosition tweenPos = TweenPosition.Begin(noticeLabel.gameObject, scrollTime, endPos);
			tweenPos.style = UITweener.Style.Once;
			// The true flag makes the finish callback one-shot, so starting the tween again for
			// the next pass does not stack a second call.
			EventDelegate.Add(noticeLabel.transform.GetComponent<TweenPosition>().onFinished, OnNoticeScrollFinish, true);
		}
	}

	void OnNoticeScrollFinish()
	{
		count ++;
		startScroll = true;

		// Each notice scrolls three times; after the third pass it leaves the queue and the label
		// is emptied, and the next Update starts the following notice if one is queued.
		if(count >= 3 && GlobalData.noticeMsgList.Count > 0)
		{
			GlobalData.noticeMsgList.RemoveAt(0);
			count = 0;
			noticeLabel.text = string.Empty;
		}
	}

	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
		UIEventListener.Get(button_1).onClick = null;
		UIEventListener.Get(button_2).onClick = null;
		UIEventListener.Get(button_3).onClick = null;
		UIEventListener.Get(button_4).onClick = null;
		UIEventListener.Get(button_5).onClick = null;
		UIEventListener.Get(button_6).onClick = null;
	}

	protected virtual void OnMainPageAction(GameObject sender)
	{
		MainPageUI mainPageUI = FindObjectOfType<MainPageUI>();
		// Reopens the main page when another page was opened last, or when the main page is
		// present but not on page index 1.
		if(BaseUI.GetLastPageTag() != Tags.mainPage || (mainPageUI != null && mainPageUI.curPageIndex != 1))
		{
			BaseUI.OpenFunctionPage(Tags.mainPage);
			if(mainPageUI == null)
			{
				// Looked up again after opening, so the Initialize call below has an instance when
				// none existed before.
				mainPageUI = FindObjectOfType<MainPageUI>();
			}

			mainPageUI.Initialize(true);
		}
	}

	protected virtual void OnHeroAction(GameObject sender)
	{
		// Each handler opens its page only when that page is not already the last one opened, so a
		// repeated tap does nothing.
		if(BaseUI.GetLastPageTag() != Tags.heroBagPage) {
			HeroBagUI heroBagUI = (HeroBagUI)BaseUI.OpenFunctionPage(Tags.heroBagPage);
			heroBagUI.Initialize();
		}
	}
	
	protected virtual void OnHighLadderAction(GameObject sender)
	{
		// The pvp page is opened without an Initialize call, unlike the other handlers.
		if(BaseUI.GetLastPageTag() != Tags.pvpUI) {
			BaseUI.OpenFunctionPage(Tags.pvpUI);
		}
	}
	
	protected virtual void OnBloodyFightingAction(GameObject sender)
	{
		if(BaseUI.GetLastPageTag() != Tags.pveUI) {
			BaseUI pveUI = BaseUI.OpenFunctionPage(Tags.pveUI);
			pveUI.Initialize();
		}
	}

	void OnMissionAction(GameObject sender)
	{
		if(BaseUI.GetLastPageTag() != Tags.missionPage)
		{
			BaseUI missionPage = BaseUI.OpenFunctionPage(Tags.missionPage);
			missionPage.Initialize();
		}
	}

	void OnFriendsAction(GameObject sender)
	{
		if(BaseUI.GetLastPageTag() != Tags.friendsPage)
		{
			BaseUI missionPage = BaseUI.OpenFunctionPage(Tags.friendsPage);
			missionPage.Initialize();
		}
	}
}
