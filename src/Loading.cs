/*
 * Drives a loading bar. Init resets the state, sets the label and places the panel clip at x and
 * the animation at mX. UpdateSprite then scales both offsets by one minus progress. Update counts
 * whole seconds while Isbool is false.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;

using UnityEngine;

public class Loading : MonoBehaviour {

	public UITexture mBg;
	public UIPanel mPanel;
	public UILabel mLable;
	public GameObject Huo;
	public GameObject Meizi;
	public GameObject mAnimation;
	public static string mbagName;
	private float mValue;
	private float mTime;
	private int index;
	private int mSeconds;
	public bool Isbool;
	public void Init() {
		if (mBg != null) {
			mBg.IsDestroy = false;
		}
		index = 0;
		mValue = 0;
		mTime = Time.time;
		mbagName=Localization.Get("Tip_box_down_2");
		mLable.text=mbagName;
		// x and mX are field initializers, so they are already set when Init runs.
		mPanel.baseClipRegion = new Vector4(x, mPanel.baseClipRegion.y, mPanel.baseClipRegion.z, mPanel.baseClipRegion.w);
		mAnimation.transform.localPosition = new Vector3(mX, mAnimation.transform.localPosition.y, mAnimation.transform.localPosition.z);
		mAnimation.gameObject.SetActive(true); 
	}
	
	private float mX = -545;
	private float x = -573;
	public void UpdateSprite(float value) {
		// Progress that is not above the last accepted value is ignored. For example, 0.5 gives f
		// = 0.5, a clip x of -286.5 and an animation x of -272.5.
		if (mValue < value) {
			mValue = value;
			float f = 1- value;
			// At 1 or above, f is forced to 0, so the offsets never pass zero and the animation is
			// hidden.
			if(value>=1){
				mAnimation.gameObject.SetActive(false);
				f=0;
			}

			mLable.text=mbagName;

			mPanel.baseClipRegion = new Vector4(x * f, mPanel.baseClipRegion.y, mPanel.baseClipRegion.z, mPanel.baseClipRegion.w);
			if(mAnimation.activeInHierarchy){
			mAnimation.transform.localPosition = new Vector3(mX * f, mAnimation.transform.localPosition.y, mAnimation.transform.localPosition.z);
			}
		}
	}
	
	void Update() {
		
		if (Isbool) {
			return;
		}
		
		// mSeconds grows by at most one per frame, each time more than a second has passed.
		if(Time.time-mTime>1){
			mTime=Time.time;
			mSeconds++;
		}

	}

	private bool isbool=true;
	private string[] linelist = new string[]{
		".","..","..."
	};
}
