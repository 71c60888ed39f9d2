/*
 * Lays out the announcement list as a vertical stack of notice_item rows under a scroll view's
 * grid. Initialize sorts GlobalData.AnnouncementList by its sort field, finds the grid and scroll
 * view once, then calls UpdateListItem for each entry in order. Each call places its row at the
 * running height field and then lowers that field by the row's measured extent, so rows must be
 * built in index order. GoToSignInAction separately decides whether the main page should open its
 * check-in.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;


public class GameAnnouncement : MonoBehaviour {

	private float height = 280;
	private Transform uigrid;
	private UIScrollView mScrollView;

	public void Initialize(){
		// Restarting at 210 on every call overrides the field's initial 280, so re-running
		// Initialize lays rows out from the same top instead of below the previous pass.
		height = 210;
		GlobalData.AnnouncementList.Sort(delegate(Announcement x, Announcement y) {
			return x.sort.CompareTo(y.sort);
		});
		if(uigrid == null)
			uigrid = transform.Find ("box/scrollview/uigrid");
		if(mScrollView == null)
			mScrollView = transform.Find ("box/scrollview").GetComponent<UIScrollView> ();
		for (int i = 0; i < GlobalData.AnnouncementList.Count; i++) {
						UpdateListItem (GlobalData.AnnouncementList [i], i);
				}
	}

	private void UpdateListItem(Announcement data,int i){
		// Rows are looked up by their index used as a name, so a repeated Initialize reuses and
		// repositions existing rows rather than instantiating new ones.
		Transform tran = uigrid.transform.Find(i+string.Empty); 
		GameObject go = null;
		if (tran == null) {
			go = (Instantiate (Resources.Load ("Prefabs/UI/item/notice_item")) as GameObject);
		} else {
			go = tran.gameObject;
		}
		go.name = i+string.Empty;
		go.transform.parent = uigrid.transform;
		Debug.Log ("height" + height);
		go.transform.localPosition = new Vector3 (0, height, 0);
		go.transform.localScale = Vector3.one;

		go.SetActive(true);

		float delta_height = 0;
		UILabel title_txt = go.transform.Find ("title").GetComponent<UILabel> ();
		// fontSize is an int, so these halves and quarters are integer divisions: a title size of
		// 24 puts the title at 12 and then drops the offset to 12 - 12 - 6 = -6.
		delta_height =  title_txt.fontSize/2;
		title_txt.transform.localPosition = new Vector3 (title_txt.transform.localPosition.x, delta_height, title_txt.transform.localPosition.z);
		title_txt.text = data.title; 

		delta_height = delta_height - title_txt.fontSize/2 - title_txt.fontSize/4;

		UILabel time_1 = go.transform.Find ("time_1").GetComponent<UILabel> ();
		delta_height = delta_height - time_1.fontSize/2;
		time_1.transform.localPosition = new Vector3 (time_1.transform.localPosition.x, delta_height, time_1.transform.localPosition.z);

		UILabel time_2 = go.transform.Find ("time_2").GetComponent<UILabel> ();
		time_2.transform.localPosition = new Vector3 (time_2.transform.localPosition.x, delta_height, time_2.transform.localPosition.z);
		time_2.text = data.time;
		// From here each text block lowers the offset by its label's rendered height plus one font
		// size, so longer text pushes every later element down.
		delta_height = delta_height - time_2.height - time_2.fontSize;

		UILabel content_1 = go.transform.Find ("content_1").GetComponent<UILabel> ();
		content_1.transform.localPosition = new Vector3 (content_1.transform.localPosition.x, delta_height, content_1.transform.localPosition.z);

		UILabel content_2 = go.transform.Find ("content_2").GetComponent<UILabel> ();
		content_2.transform.localPosition = new Vector3 (content_2.transform.localPosition.x, delta_height, content_2.transform.localPosition.z);
		content_2.text = data.content;
		delta_height = delta_height - content_2.height-content_2.fontSize;

		UILabel strategy_1 = go.transform.Find ("strategy_1").GetComponent<UILabel> ();
		strategy_1.transform.localPosition = new Vector3 (strategy_1.transform.localPosition.x, delta_height, strategy_1.transform.localPosition.z);
		
		UILabel strategy_2 = go.transform.Find ("strategy_2").GetComponent<UILabel> ();
		strategy_2.transform.localPosition = new Vector3 (strategy_2.transform.localPosition.x, delta_height, strategy_2.transform.localPosition.z);
		strategy_2.text = data.strategy;
		delta_height = delta_height - strategy_2.height-strategy_2.fontSize;

		Transform line = go.transform.Find ("line");
		line.transform.localPosition = new Vector3 (line.transform.localPosition.x, delta_height, line.transform.localPosition.z);

		delta_height = delta_height - title_txt.fontSize-title_txt.fontSize/2-title_txt.fontSize/4;

		// delta_height is negative by now, so adding it moves the next row below this one.
		height = height + delta_height;
	}
	

	public void GoToSignInAction(){
		//活动
		Debug.Log ("NewGuideMain.Instance.IsGuideEnd" + NewGuideMain.Instance.IsGuideEnd);
		if (NewGuideMain.Instance.IsGuideEnd) {
			int lastSignInTime = GlobalData.userInfo.last_sign_in_time;
			int duration = Helper.GetNowadayZeroDate () - lastSignInTime;
			bool canSign = false;
			Debug.Log ("lastSignInTime" + lastSignInTime);
			Debug.Log ("duration" + duration);
			// Together the branches allow signing unless a sign-in is recorded at or after the
			// Helper.GetNowadayZeroDate value; e.g. zero-date 1000 and last sign-in 1500 give
			// duration -500 and no check-in.
			if (lastSignInTime <= 0 || duration > 60 * 60 * 24) {
				canSign = true;
			} else if (lastSignInTime > 0 && duration > 0 && duration <= 60 * 60 * 24) {
				canSign = true;
			}
			Debug.Log ("canSign" + canSign);
			if (canSign) {
				MainPageUI mainPage = (MainPageUI)BaseUI.OpenPage (Tags.mainPage, true);
				mainPage.OnCheckIn ();
			}
		}
	}
	
	//跳转到签到活动按钮
	private void OnGoToSignInAction(ISFSObject dt){
		// Ignores its argument and triggers the gift page's sign-in handler with null.
		GiftPage page = (GiftPage)BaseUI.OpenFunctionPage(Tags.giftPage);
		page.OnSignInGiftAction(null);
	}

}
