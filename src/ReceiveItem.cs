/*
 * Shows a popup for one received item. Initialize places and fills the item, rewinds the scale
 * tween and stores a close callback. OnClose runs that callback before hiding the popup.
 */
using UnityEngine;

public class ReceiveItem : BaseUI
{
	public GameObject mItem;
	public TweenScale mUITweener;
	public UIPanel mPanel;
	public BoxCollider mBoxCollider;
	
	private UIEventListener.VoidDelegate mDel;
	
	public void Initialize(int id, int type,UIEventListener.VoidDelegate Del, int Depth = -1,float x = 0, float y = 0){
		// The default Depth of -1 leaves the panel and collider as they are. Any other value sets
		// the panel depth and moves the collider's z centre to the same number.
		if(Depth != -1)
		{
			mPanel.depth = Depth;
			mBoxCollider.center = new Vector3(mBoxCollider.center.x,mBoxCollider.center.y,Depth);
		}
		mDel = null;
		if(Del != null)
		{
			mDel = Del;
		}
		mUITweener.tweenFactor = 0;
		
		mItem.transform.localPosition = new Vector3(x,y,mItem.transform.localPosition.z);
		
		VictoryNew.SetItemInfo(mItem.transform, id, type);
		
		base.Initialize();
	}
	
	public void  OnClose(GameObject sender){
		if(mDel != null)
		{
			mDel(sender);
		}
		gameObject.SetActive(false);
	}
}
