/*
 * Shows a level-up popup: it plays a sound, scales the page in, shows the old and new level, and
 * lists what grew between the two level configs. Awake caches the level labels and the reward
 * rows. OnEnable hides the page at zero scale, sets the close callback and hooks the black
 * background click, which OnDisable unhooks. Initialize fills the page. A background click runs
 * the callback and then deactivates the page.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;

public class LevelUpPage : BaseUI {
	private UILabel pre_lv_lbl;
	private UILabel cur_lv_lbl;
    public Animator mAnimator;

	private Transform battleSpace;
	private Transform wheatTopLimit;
	private Transform newFunction;

    public static AudioSource audioClip = null;

	public VoidDeleage OnPageClose;
    public delegate void VoidDeleage();

    protected override void Awake()
    {
        base.Awake();

		Transform tr = thisTrans.Find ("box/lv");
		pre_lv_lbl = tr.Find ("Label_0").GetComponent<UILabel> ();
		cur_lv_lbl = tr.Find ("Label_1").GetComponent<UILabel> ();

		Transform pr = thisTrans.Find ("box/property");
		battleSpace = pr.Find ("shanzhenlanwei");
		wheatTopLimit = pr.Find ("1");
		newFunction = pr.Find ("function");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        gameObject.transform.localScale = Vector3.zero;

        // Assigned with "=", so each enable replaces any callback set before.
        UIManager.Instance.levelUpPage.OnPageClose = NewGuideMain.UpLv;

        // Paired with the "-=" in OnDisable, so repeated enables don't stack handlers.
        UIEventListener.Get(thisTrans.Find("Background_black").gameObject).onClick += this.OnClosePageAction;

        mAnimator.enabled = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UIEventListener.Get(thisTrans.Find("Background_black").gameObject).onClick -= this.OnClosePageAction;
    }

	public void Initialize(int preLv, int curLv)
    {
        Debug.Log("NewGuideMain.Instance.Isbool" + NewGuideMain.Instance.Isbool + "NewGuideMain.Instance.IsGuideIng" + NewGuideMain.Instance.IsGuideIng);
        if (NewGuideMain.Instance.IsGuideIng)
        {
            NewGuideMain.Instance.Isbool = false;
        }
        // The source returned is kept in the shared static field and passed back on the next
        // level-up.
        audioClip = ControlFight.PlaySound(audioClip, this.transform, "Sound/effect/renwushengji");

		thisTrans.localScale = Vector3.zero;
		TweenScale.Begin (gameObject, 0.2f, Vector3.one);

		pre_lv_lbl.text = "Lv"+preLv;
		cur_lv_lbl.text = "Lv"+curLv;

		Level preLvCfg = null, curLvCfg = null;
		preLvCfg = (Level)GlobalData.LevelList [preLv.ToString ()];
		curLvCfg = (Level)GlobalData.LevelList [curLv.ToString ()];

		// If either config is null, no row is touched, so the rows keep their earlier visibility.
		if (null != preLvCfg && null != curLvCfg) {
			// Counts the rows shown so far, and each shown row goes at y = shownNum * -42. With no
			// battle-space gain but a wheat gain, the wheat row sits at y = 0 and the function row
			// at y = -42.
			int shownNum = 0;

			int battleSpaceInc = curLvCfg.open_battle_space_num - preLvCfg.open_battle_space_num;
			if (battleSpaceInc > 0) {
				battleSpace.localPosition = new Vector3 (30, shownNum * -42);
				battleSpace.gameObject.SetActive (true);
				UILabel lbl = battleSpace.Find ("Label_1").GetComponent <UILabel>();
				lbl.text = "+"+battleSpaceInc;

				++shownNum;
			}
			else {
				battleSpace.gameObject.SetActive (false);
			}

			int wheatTopLimitInc = curLvCfg.max_wheat_count - preLvCfg.max_wheat_count;
			if(wheatTopLimitInc > 0){
				wheatTopLimit.localPosition = new Vector3 (30, shownNum * -42);
				wheatTopLimit.gameObject.SetActive(true);
				UILabel lbl = wheatTopLimit.Find("Label_1").GetComponent<UILabel>();
				lbl.text = "+"+wheatTopLimitInc;

				++shownNum;
			}
			else{
				wheatTopLimit.gameObject.SetActive(false);
			}

			// Shows only when the jump crosses level 25: 24 to 26 shows it, 25 to 26 doesn't.
			if (preLv < 25 && curLv >= 25) {
				newFunction.localPosition = new Vector3 (0, shownNum * -42);
				newFunction.gameObject.SetActive (true);
				++shownNum;
			}
			else{
				newFunction.gameObject.SetActive(false);
			}
		}
	}

    void OnClosePageAction(GameObject sender)
    {
        // The callback runs before the page deactivates, which triggers OnDisable.
        if (OnPageClose != null)
            OnPageClose();

		gameObject.SetActive (false);
	}

    void OnGoToLvGiftAction(ISFSObject dt)
    {
        GiftPage gp = (GiftPage)OpenFunctionPage(Tags.giftPage);

        gp.OnLevelGiftAction(null);
    }

    /// <summary>
    /// Turns off the animator that OnEnable switched on.
    /// </summary>
    public void PlayEnd() {
        mAnimator.enabled = false;
    }
}
