/*
 * Runs one battle screen from request to exit. OnFight builds a request for the chosen BattleType
 * and sends it to the server. CallbackFight either loads the reply into the static mBattleData or
 * shows a popup for its sync_error code. Init resets the panels and hero lists, slides them in,
 * and hands off to NextRound, which starts one BattleList round at a time through mTileAni and
 * settles the result once mIndex reaches the end. A revival appends the server's extra rounds
 * through CallRebirth and InitRebirth, and OnEnd leaves the battle, syncs user data and calls
 * mDel. Start must run before OnFight, because it sets mControlFight and mTileAni.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Sfs2X.Entities.Data;
using LitJson;


/// <summary>
/// State is shared across the battle's phases: mIndex, mAttackList, mDefendList, IsReplay,
/// ListRebirth and mData are read and rewritten by the request callbacks, the coroutines and the
/// result-screen buttons.
/// </summary>
public class ControlFight : BaseUI
{


    /// <summary>
    /// InitSkill(true) hides this object when a battle starts, and InitSkill(false) shows it again
    /// in Start and on exit through OnEnd case 3.
    /// </summary>
    public GameObject hideBg; //需要隐藏的背景物
    /// <summary>
    /// When true, Start starts a Pvp battle from TestData right away. OnFight then skips the
    /// Helper.isfull check and sends no server request.
    /// </summary>
    public bool IsTest = false;

    /// <summary>
    /// Taken in Start from the TileAnimation on this same GameObject. It holds the attack and
    /// defend UIs, the camera and the per-side hero indices that every phase reads.
    /// </summary>
    public static TileAnimation mTileAni;
    /// <summary>
    /// Set to this instance in Start. SetRound is called through this reference.
    /// </summary>
    public static ControlFight mControlFight;
    /// <summary>
    /// Built from mBattleData.IntAttackList. Element 0 is the attacker passed to FightAnimation for
    /// the current round.
    /// </summary>
    public List<HeroData> mAttackList;
    /// <summary>
    /// Built from mBattleData.IntDefendList. CallRebirth rotates it, so element 0 is always the
    /// defender still fighting.
    /// </summary>
    public List<HeroData> mDefendList;
    /// <summary>
    /// Holds the mIndex values at which a revival's rounds began. During a replay, NextRound
    /// restores the full attacker team at each of these indices.
    /// </summary>
    public List<int> ListRebirth = new List<int>();
    /// <summary>
    /// Replaced with a new BattleData on every successful CallbackFight and on each test start.
    /// Result 1 is treated as a victory by NextRound and EndRes.
    /// </summary>
    public static BattleData mBattleData;
    /// <summary>
    /// Position in mBattleData.BattleList of the round being played. It equals BattleList.Count
    /// once the battle has finished or been skipped.
    /// </summary>
    public int mIndex;
    public GameObject attackInfo;
    public GameObject defendInfo;
    public MissionFailNew mMissionFailNew;
    public VictoryNew mVictoryNew;
    public WakeOfDeath mWakeOfDeath;
    public ArrayCompare mArrayCompare;
    /// <summary>
    /// Holds the latest server reply. CallbackFight stores the fight reply and CallRebirth replaces
    /// it with the revival reply. Failure, ExpendRes and OnEnd read rewards and userinfo from
    /// whichever reply is current.
    /// </summary>
    public ISFSObject mData;
    /// <summary>
    /// Stores the caller's argument from OnFight.
    /// </summary>
    public object mObject;
    public GameObject AHeroXinxi;
    public GameObject FHeroXinxi;
    /// <summary>
    /// The page that was open when the battle started. It is hidden in CallbackFight and shown
    /// again in OnEnd case 3.
    /// </summary>
    public BaseUI BackObj;
	bool IsRebirth = false;
    // IsReplay表示是否重播
    bool IsReplay = false;
    // 本场战斗的失败结算是否已经完成
    bool mFailResDone = false;

    public delegate void VoidDelegate(object go);

    /// <summary>
    /// Set by OnFight and invoked by OnEnd case 3 with mBattleData.Result boxed as an object. When
    /// null, nothing is called back.
    /// </summary>
    public VoidDelegate mDel;

    /// <summary>
    /// Each member's integer value is sent to the server as attack_type, and its string form is the
    /// key into GlobalData.PvpList. Reordering the members therefore changes both.
    /// </summary>
    public enum BattleType
    {
        Pve,
        Pvp,
        JfPvp,
        LdPvp,
        Ycls,
        WgPve,
        WgPvp,
        BzPvp
    }

    /// <summary>
    /// Stores in InitY where the two hero info panels should rest, 86 units beyond their anchored
    /// positions, then pins them there. Example: an attacker panel anchored at y -300 rests at
    /// -214. mTime starts here, so an OnFight call within 0.2 s of Awake is ignored.
    /// </summary>
    void Awake()
    {
		InitY[0] = AHeroXinxi.transform.localPosition.y + 86;
		InitY[1] = FHeroXinxi.transform.localPosition.y - 86;

		mTime = Time.time;
		Debug.Log(InitY[0]);
		Debug.Log(InitY[1]);

		// The anchors are switched off after their positions are read. After that, the positions
		// set here, in Init, in HeroListMove and in SetPosition stay as this class sets them.
		AHeroXinxi.GetComponent<UIAnchor>().enabled=false;
		FHeroXinxi.GetComponent<UIAnchor>().enabled=false;
        AHeroXinxi.transform.localPosition = new Vector3(AHeroXinxi.transform.localPosition.x, InitY[0], AHeroXinxi.transform.localPosition.z);
        FHeroXinxi.transform.localPosition = new Vector3(FHeroXinxi.transform.localPosition.x, InitY[1], FHeroXinxi.transform.localPosition.z);

    }

    public BattleType mType = BattleType.Pve;

    /// <summary>
    /// Reset to false at the start of every Init.
    /// </summary>
    public bool IsSkipn = false; //是否直接开启战斗
    /// <summary>
    /// Set by OnFight for Pve and Ycls battles. The revival request, the Pve and Ycls rewards, and
    /// EndRes all read it.
    /// </summary>
    public Pve mPve; //攻击类型,关卡，PVE

    /// <summary>
    /// Set by OnFight for the Pvp, JfPvp, LdPvp, WgPvp and BzPvp battle types.
    /// </summary>
    PveInfo mPvp;

    /// <summary>
    /// Tag of the page that was last open when OnFight ran. It is used to look up BackObj.
    /// </summary>
    string m_Tag = "";

    /// <summary>
    /// Wires the skip button, registers the result screens' delegates, fetches the TileAnimation
    /// and shows the background again. In test mode it starts a battle immediately.
    /// </summary>
    void Start()
    {

		// Copies the inspector flag into a static field so that the static Log method can read it.
		IsDebug = IsShowLog;


        mControlFight = this;

        UIEventListener.Get(mbtn.gameObject).onClick = OnSkipn;
        mVictoryNew.RegisterDel();
        mMissionFailNew.RegisterDel();
        mWakeOfDeath.RegisterDel();
        mArrayCompare.RegisterDel();
        mTileAni = gameObject.GetComponent<TileAnimation>();


        InitSkill(false);

        if (IsTest)
        {
            // Moves mTime two seconds back. Time.time - mTime is then 2, which passes the 0.2 s
            // check in OnFight even though Awake has only just set mTime.
            mTime = Time.time - 2;
            OnFight(BattleType.Pvp, null, null);

        }
    }

	public bool IsShowLog = false;
	static bool IsDebug = false;
	/// <summary>
	/// Prints only when IsShowLog was set on the instance whose Start has run.
	/// </summary>
	public static void Log(object obj)
	{
		if(IsDebug)
		{
			Debug.Log(obj);
		}
	}
    /// <summary>
    /// Player level taken from the reply's newUserLv. SetLevel applies it in OnEnd case 3 for the
    /// Pve, Pvp, JfPvp and LdPvp types.
    /// </summary>
    int m_NewUserLv = 0;

    /// <summary>
    /// item_name is the opponent's display name, which SetName shows for the defending side.
    /// item_level holds the opponent's level as text for Pvp, JfPvp and LdPvp, and is empty for Pve
    /// and Ycls.
    /// </summary>
    public string item_name = "";
    public string item_level = "";


    /// <summary>
    /// Time of the last OnFight call that passed the throttle, or of Awake.
    /// </summary>
    float mTime = 0;

	/// <summary>
	/// mDel 回调函数 返回战斗结果
	/// </summary>
    public void OnFight(BattleType type, object obj, VoidDelegate del)
    {
		Debug.Log("Time.time:" + Time.time + ",hhhh:" + mTime);
		if((Time.time - mTime) < 0.2f)
		{
			return;
		}

		// mTime is updated before the Helper.isfull check. A call rejected there therefore still
		// restarts the 0.2 s window.
		mTime = Time.time;
		
        if (IsTest == false && Helper.isfull() == true)
        {
            return;
        }

        mDel = del;
        mObject = obj;

        // This is the default command. Ycls, WgPve, WgPvp and BzPvp each replace it in their
        // branches.
        string path = Comands.Battle;
        if (IsTest == false)
        {
            mType = type;
            ISFSObject dt = new SFSObject();
            m_Tag = GetLastPageTag();
            // BackObj must be registered in tagToUITable under the last page's tag, because
            // CallbackFight later deactivates it without a null check.
            BackObj = (BaseUI)tagToUITable[m_Tag];
            if (this.mType == BattleType.Pve)
            {

                mPve = (Pve)obj;

                dt.PutInt("attack_type", (int)mType);

                dt.PutUtfString("pve_uid", PveMainPage.GetPveKey(mPve));

                item_name = mPve.pve_item_name;
                item_level = "";

            }
            else if (mType == BattleType.Pvp || mType == BattleType.JfPvp)
            {
                mPvp = (PveInfo)obj;

                dt.PutInt("attack_type", (int)mType);

                dt.PutInt("enemy_uid", mPvp.id);
                item_name = mPvp.user_name;
                item_level = mPvp.level + "";


            }
            else if (mType == BattleType.LdPvp)
            {
                // Element 0 is sent as frag_id, element 1 as cottage_type, and element 2 is the
                // opponent's PveInfo.
                ArrayList List = (ArrayList)obj;
                mPvp = (PveInfo)List[2];
                Debug.Log("is_dummy" + mPvp.is_dummy);

                dt.PutInt("attack_type", (int)mType);
                dt.PutInt("frag_id", (int)List[0]);
                dt.PutInt("cottage_type", (int)List[1]);
                dt.PutInt("enemy_uid", mPvp.id);
                dt.PutInt("is_dummy", mPvp.is_dummy);


                item_name = mPvp.user_name;
                item_level = mPvp.level + "";

            }
            else if (mType == BattleType.Ycls)
            {

                mPve = (Pve)obj;
                // Ycls sends type and difficulty instead of attack_type.
                dt.PutInt("type", GlobalData.ycls.ycls_type);

                dt.PutInt("difficulty", mPve.difficulty);

                item_name = mPve.pve_item_name;
                item_level = "";
                path = Comands.YclsBattle;
            }
            else if (mType == BattleType.WgPve)
            {
                path = Comands.worshipbattle;
                item_name = Helper.GetLocalizationValue("worshipbattle_pve");
                dt.PutInt("attack_type", (int)mType);
            }
            else if (mType == BattleType.WgPvp)
            {
                mPvp = (PveInfo)obj;
                path = Comands.worshipbattle;
                dt.PutInt("attack_type", (int)mType);
                dt.PutInt("enemy_uid", mPvp.id);
                item_name = mPvp.user_name;
            }
            else if (mType == BattleType.BzPvp)
            {
                mPvp = (PveInfo)obj;
                path = Comands.battlefaction;
                dt.PutInt("attack_type", (int)mType);
                dt.PutInt("enemy_uid", mPvp.id);

                item_name = mPvp.user_name;
            }

            Debug.Log(mType);

			// The reply comes back to CallbackFight.
			NetworkManager.Instance.SendRequest(dt, path, true, CallbackFight);
        }
        else
        {
            // The test path copies TestData straight into a fresh BattleData and starts Init.
            // CallbackFight never runs, so colors, music and the reward data from the reply are
            // not set up.
            TestData mTestData = new TestData();
            mTestData.Init();
            mBattleData = new BattleData();
            mBattleData.Init();
            mBattleData.Result = mTestData.mBattleData.Result;
            mBattleData.BattleList = mTestData.mBattleData.BattleList;
            mBattleData.IntAttackList = mTestData.mAttackList;
            mBattleData.IntDefendList = mTestData.mDefendList;
            Debug.Log("kkkkkkkkkk");
            StartCoroutine(Init());
        }
    }

    /// <summary>
    /// true hides hideBg for battle and false shows it again. Either way,
    /// Resources.UnloadUnusedAssets then releases assets that nothing references any more.
    /// </summary>
    void InitSkill(bool isbool)
    {
        if (hideBg != null)
        {
            hideBg.gameObject.SetActive(!isbool);
        }

        Resources.UnloadUnusedAssets();
    }

	/// <summary>
	/// Read from the reply's is_def key and false when the key is missing. When true, the attack
	/// and defense look of the two panels is swapped.
	/// </summary>
	public bool is_def = false;

	/// <summary>
	/// The label loop in CallbackFight indexes mAtkLabel and mDefLabel together by
	/// mAtkLabel.Length, so both arrays need the same length. Each texture array needs two entries
	/// and each sprite array at least one.
	/// </summary>
	public UILabel[] mAtkLabel;
	public UISprite[] mAtkSprite;
	public UITexture[] mAtkTexture;
	public UILabel[] mDefLabel;
	public UISprite[] mDefSprite;
	public UITexture[] mDefTexture;

    /// <summary>
    /// Code 0 prepares the battle and starts Init. The listed nonzero codes each show a localized
    /// popup, a toast or a page, and any other code goes to NetworkManager.ServerError. InitRound
    /// runs first so that animators left over from a previous battle are stopped before the panels
    /// are restyled.
    /// </summary>
    public void CallbackFight(ISFSObject dt)
    {
        int bothError = dt.GetInt("sync_error");
        Debug.Log(dt.GetDump());
        if (bothError == 0)
        {
            InitRound();

			is_def = false;
			if(dt.ContainsKey("is_def"))
			{
				is_def = dt.GetBool("is_def");
			}
			Debug.Log("is_def:"+is_def);
			// Colors are given as 0–255 RGB divided by 255 for Unity's 0–1 range.
			Color mDefColor = new Color(66 / 255f, 185 / 255f, 219 / 255f);
			Color mAtkColor = new Color(254 / 255f, 239 / 255f, 173 / 255f);
			// On defense, the attack-side labels take the attack color, its icon becomes the 36×42
			// defense sprite, and the second texture of each pair is shown. The else branch is the
			// mirror image.
			if(is_def)
			{
				for(int i =0;i<mAtkLabel.Length;i++)
				{
					mAtkLabel[i].color = mAtkColor;
					mDefLabel[i].color = mDefColor;
				}

				mAtkSprite[0].spriteName = "defense";
				mAtkSprite[0].width = 36;
				mAtkSprite[0].height = 42;
				mDefSprite[0].spriteName = "attack";
				mDefSprite[0].width = 40;
				mDefSprite[0].height = 38;



				mAtkTexture[0].gameObject.SetActive(false);
				mAtkTexture[1].gameObject.SetActive(true);
				mDefTexture[0].gameObject.SetActive(false);
				mDefTexture[1].gameObject.SetActive(true);
			}
			else
			{
				for(int i =0;i<mAtkLabel.Length;i++)
				{
					mAtkLabel[i].color = mDefColor;
					mDefLabel[i].color = mAtkColor;
				}

				mAtkSprite[0].spriteName = "attack";
				mAtkSprite[0].width = 40;
				mAtkSprite[0].height = 38;
				mDefSprite[0].spriteName = "defense";
				mDefSprite[0].width = 36;
				mDefSprite[0].height = 42;

				mAtkTexture[0].gameObject.SetActive(true);
				mAtkTexture[1].gameObject.SetActive(false);
				mDefTexture[0].gameObject.SetActive(true);
				mDefTexture[1].gameObject.SetActive(false);
			}

			// A Ycls stage's id is incremented by one on every accepted battle, before any round
			// plays.
			if(mType == BattleType.Ycls)
			{
				mPve.id++;
			}

            InitSkill(true);
            // Per-battle flags are reset here. IsReplay false lets the first playthrough settle
            // rewards, ListRebirth is emptied, and mFailResDone false allows Failure to settle
            // once.
            IsReplay = false;
            ListRebirth.Clear();
            mFailResDone = false;

            StstemAudio.SetMusic(StstemAudio.Music.battle);

            mBattleData = new BattleData();
            mBattleData.Init();
            mBattleData.Result = dt.GetInt("Result");

            // Cottage lists are read for every type except Pve.
            if (mType != BattleType.Pve)
            {
                Helper.UpdateList<UserCottage>(dt, "usercottage", mBattleData.mUserCottageList);

                Helper.UpdateList<UserCottage>(dt, "enemycottage", mBattleData.mEnemyCottageList);
                // At tutorial step 5, an LdPvp battle removes the BuildingGuide's objects.
                if (NewGuideMain.Instance.Complete_tutorial == 5 && mType == BattleType.LdPvp)
                {
                    NewGuideMain.Instance.GetComponent<BuildingGuide>().DeleteObj();
                }

            }
            else
            {
                // At tutorial step 0, a Pve battle clears and hides the PveGuide.
                if (NewGuideMain.Instance.Complete_tutorial == 0)
                {
                    NewGuideMain.Instance.GetComponent<PveGuide>().DeleteObj();
                    NewGuideMain.Instance.GetComponent<PveGuide>().HideAll();
                }
                // The lookup may return null, which is checked before the page is hidden.
                PveItemUI mUI = (PveItemUI)tagToUITable[Tags.pveItemUI];
                if (mUI != null)
                {
                    mUI.gameObject.SetActive(false);
                }
            }

            Initialize();
            mVictoryNew.gameObject.SetActive(false);
            mMissionFailNew.gameObject.SetActive(false);
            mWakeOfDeath.gameObject.SetActive(false);
            mArrayCompare.gameObject.SetActive(false);

            mData = dt;
            if (dt.ContainsKey("newUserLv"))
            {
                m_NewUserLv = dt.GetInt("newUserLv");
            }

            BackObj.gameObject.SetActive(false);

            mTileAni.mCamera.gameObject.SetActive(true);

            Debug.Log("FightFightFightFight:" + bothError);
            Debug.Log("BattleList");
            // Helper.UpdateList fills each list from the reply array stored under the given key.
            Helper.UpdateList<BattleDps>(dt, "BattleList", mBattleData.BattleList);
            Debug.Log("Attack_List");
            Helper.UpdateList<HeroData>(dt, "Attack_List", mBattleData.IntAttackList);
            Debug.Log("Defend_List");
            Helper.UpdateList<HeroData>(dt, "Defend_List", mBattleData.IntDefendList);
            // a_potency is matched to the attacker list by position and overwrites each hero's fc.
            // The array must be at least as long as IntAttackList or an IndexOutOfRangeException
            // follows. Example: [1200, 900] gives the first hero 1200 and the second 900.
            int[] mAtSXAr = dt.GetIntArray("a_potency");
            for (int i = 0; i < mBattleData.IntAttackList.Count; i++)
            {
                Debug.Log("a_potency" + mAtSXAr[i]);
                mBattleData.IntAttackList[i].fc = mAtSXAr[i];
            }
            // d_potency is applied to the defender list in the same way.
            int[] mDefSXAr = dt.GetIntArray("d_potency");

            for (int i = 0; i < mBattleData.IntDefendList.Count; i++)
            {
                Debug.Log("d_potency" + mDefSXAr[i]);

                mBattleData.IntDefendList[i].fc = mDefSXAr[i];
            }

            // When the reply carries a ycls object, it replaces GlobalData.ycls.
            if (mData.ContainsKey("ycls"))
            {
                ISFSObject mSFSObject = mData.GetSFSObject("ycls");
                GlobalData.ycls = new UserYcls(mSFSObject);
            }
            // StartCoroutine runs Init up to its first yield straight away, so the lists and
            // counters are reset before SetName writes the names.
            StartCoroutine(Init());
            SetName();
            IsRebirth = false;
        }
        else if (bothError == 4)
        {
            ISFSObject mSf = new SFSObject();
            mSf.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            mSf.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_60"));
            SmallUI.Instance.PopUpTipBox(mSf, null, null, null, 1);
        }
        else if (bothError == 5)
        {
            ISFSObject mSf = new SFSObject();
            mSf.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_message_32"));
            mSf.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_14"));
            mSf.PutUtfString("icon", Helper.GetLocalizationValue("battle_10"));
            mSf.PutUtfString("num", mPve.free_count_cost_gold.ToString());
            PveItemUI mBtn = (PveItemUI)tagToUITable[Tags.pveItemUI];
            SmallUI.Instance.PopUpTipBox(mSf, mPve, mBtn.BuyNum, null, 2);

        }
        else if (bothError == 6)
        {
            // When the reply includes wheat_count, the stored value and the display are refreshed
            // before LackOfFoodUI opens in mode 1. Code 8 opens it in mode 4 without the refresh.
            if (dt.ContainsKey("wheat_count"))
            {
                GlobalData.userInfo.wheat_count = dt.GetInt("wheat_count");
				UIManager.Instance.userinfoUI.UpdateWheat();
            }

            LackOfFoodUI mLackOfFoodUI = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI, true);
            mLackOfFoodUI.Initialize(1);
        }
        else if (bothError == 8)
        {
            LackOfFoodUI mLackOfFoodUI = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI, true);
            mLackOfFoodUI.Initialize(4);
        }
        else if (bothError == 10)
        {
            ISFSObject mSf = new SFSObject();
            mSf.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
            mSf.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_28"));
            SmallUI.Instance.PopUpTipBox(mSf, null, null, null, 1);

        }
        else if (bothError == 11)
        {
            ISFSObject mSf = new SFSObject();
            mSf.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
            mSf.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_pvp_a3"));
            SmallUI.Instance.PopUpTipBox(mSf, null, null, null, 1);
        }
        else if (bothError == 15)
        {
            ISFSObject mSf = new SFSObject();
            mSf.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
            mSf.PutUtfString("message", Helper.GetLocalizationValue("ycls_cs_bz"));
            SmallUI.Instance.PopUpTipBox(mSf, null, null, null, 1);
        }
        else if (bothError == 16)
        {
            // Codes 16 and 17 both show a toast and reopen the player top page with this reply.
            // Only the toast text differs.
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_wglc_1"));
            EventPage mPlayerPage = (EventPage)cachedtagUITable[Tags.eventPage];
            mPlayerPage.OnOpenPlayerTopPage(dt);

        }
        else if (bothError == 17)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_wglc_2"));
            EventPage mPlayerPage = (EventPage)cachedtagUITable[Tags.eventPage];
            mPlayerPage.OnOpenPlayerTopPage(dt);
        }
        else if (bothError == 18)
        {
            ISFSObject mSf = new SFSObject();
            mSf.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
            mSf.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_wglc_3"));
            SmallUI.Instance.PopUpTipBox(mSf, null, null, null, 1);
        }
        else if (bothError == 19)
        {
            ISFSObject mSf = new SFSObject();
            mSf.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
            mSf.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_wglc_4"));
            SmallUI.Instance.PopUpTipBox(mSf, null, null, null, 1);
        }
        else if (bothError == 30)
        {
            ISFSObject sfso = new SFSObject();
            sfso.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
            sfso.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_title_9"));
            SmallUI.Instance.PopUpTipBox(sfso, null, null, null, 1);
        }
        else if (bothError == 20 || bothError == 21)
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_1"));
            CloseCurrentPage(true, Config.IsDestroy);
            FactionPageUI f2 = (FactionPageUI)OpenFunctionPage(Tags.factionPage);
            f2.Initialize();
        }
        else if (bothError == 22)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_title_10"));
            Faction_fight_g faction_F = (Faction_fight_g)OpenPage(Tags.faction_fight_g, true);
            faction_F.Initialize(dt);
        }
        else if (bothError == 23)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_title_11"));
            Faction_fight_g faction_F = (Faction_fight_g)OpenPage(Tags.faction_fight_g, true);
            faction_F.Initialize(dt);
        }
        else
        {
            NetworkManager.ServerError();
        }
    }

    /// <summary>
    /// The attacking side always shows the local user's name. The defending side shows item_name
    /// from OnFight.
    /// </summary>
    public void SetName()
    {

        mTileAni.mAttackUI.PlayerName.text = GlobalData.userInfo.user_name;
        mTileAni.mDefendUI.PlayerName.text = item_name;

    }

    /// <summary>
    /// Sends a revival request. It always includes mPve's key and resurrection_type 1, whatever
    /// mType is. It is reached from OnRebirthEnd, whose WakeOfDeath screen NextRound only shows
    /// after a first-playthrough Pve defeat.
    /// </summary>
    public void OnRebirth(GameObject sender)
    {
        ISFSObject dt = new SFSObject();

        dt.PutInt("attack_type", (int)mType);
        dt.PutUtfString("pve_uid", PveMainPage.GetPveKey(mPve));
        dt.PutInt("resurrection_type", 1);
        NetworkManager.Instance.SendRequest(dt, Comands.Battle, true, CallRebirth);
    }

    /// <summary>
    /// On success, user resources are synced, reward totals are recounted, and the server's extra
    /// rounds are appended to BattleList. The defender list is then rotated past the already beaten
    /// heroes and playback continues from mIndex. Any nonzero code shows a toast and falls through
    /// to Failure.
    /// </summary>
    public void CallRebirth(ISFSObject dt)
    {
        int bothError = dt.GetInt("sync_error");
        Debug.Log("sync_error:" + bothError);

        mWakeOfDeath.gameObject.SetActive(false);

        if (bothError == 0)
        {
            IsReplay = false;
            InitRound();

            UserInfo mUserInfo = null;
            // mData still holds the original fight reply at this point, because it is replaced by
            // dt further down. The userinfo copied here therefore comes from that earlier reply.
            if (mData.ContainsKey("userinfo"))
            {
                ISFSObject mSFSObject = mData.GetSFSObject("userinfo");
                mUserInfo = null;
                if (mSFSObject != null)
                {
                    mUserInfo = new UserInfo(mSFSObject);
                    GlobalData.userInfo.wheat_count = mUserInfo.wheat_count;
                    GlobalData.userInfo.shiqi_count = mUserInfo.shiqi_count;
                    GlobalData.userInfo.gold_count = mUserInfo.gold_count;
                    GlobalData.userInfo.silver_count = mUserInfo.silver_count;
                    GlobalData.userInfo.ycls_attack_count = mUserInfo.ycls_attack_count;
                    GlobalData.userInfo.expendamount = mUserInfo.expendamount;

                }
            }

            if (mUserInfo != null && GlobalData.userInfo.vip_lv != mUserInfo.vip_lv)
            {
                GlobalData.userInfo.vip_lv = mUserInfo.vip_lv;
                GlobalData.userInfo.experience_vip_lv = mUserInfo.experience_vip_lv;
                GlobalData.userInfo.experience_vip_time = mUserInfo.experience_vip_time;
                GlobalData.userInfo.special_item_1_count = mUserInfo.special_item_1_count;
                GlobalData.userInfo.special_item_2_count = mUserInfo.special_item_2_count;
                GlobalData.userInfo.special_item_3_count = mUserInfo.special_item_3_count;
                GlobalData.userInfo.special_item_4_count = mUserInfo.special_item_4_count;
                GlobalData.userInfo.special_item_5_count = mUserInfo.special_item_5_count;

                GlobalData.userInfo.special_item_6_count = mUserInfo.special_item_6_count;

                GlobalData.userInfo.special_item_7_count = mUserInfo.special_item_7_count;

                GlobalData.userInfo.special_item_8_count = mUserInfo.special_item_8_count;

                GlobalData.userInfo.special_item_9_count = mUserInfo.special_item_9_count;

                GlobalData.userInfo.special_item_10_count = mUserInfo.special_item_10_count;

                GlobalData.userInfo.free_fragment_is_get = mUserInfo.free_fragment_is_get;

                //碎片
                //招财
                GlobalData.userInfo.free_slotmachine_count = mUserInfo.free_slotmachine_count;
                GlobalData.userInfo.free_recruit_is_get = mUserInfo.free_recruit_is_get;
                GlobalData.userInfo.free_special_bag_is_get = mUserInfo.free_special_bag_is_get;

                GlobalData.userInfo.free_revive_count = mUserInfo.free_revive_count;
            }


            // Incremented after the copy above, so when the VIP level changed, the copied count
            // goes up by one.
            GlobalData.userInfo.free_revive_count++;

            Debug.Log("mTileAni.mDefendIndex" + mTileAni.mDefendIndex);
            // Recounts totals from the rounds already in BattleList, before the new rounds are
            // appended. UpdateInfo then adds each new round as it plays.
            UpdateShowInfo();

            mData = dt;


            mTileAni.mCamera.gameObject.SetActive(true);

            Debug.Log("FightFightFightFight:" + bothError);

            mBattleData.Result = dt.GetInt("Result");

            // Number of defenders already beaten, as given by the server.
            mTileAni.mDefendIndex = dt.GetInt("DefendIndex");

            List<BattleDps> mBatt = new List<BattleDps>();

            Helper.UpdateList<BattleDps>(dt, "BattleList", mBatt);

            Helper.UpdateList<HeroData>(dt, "Defend_List", mDefendList);
            mBattleData.BattleList.AddRange(mBatt);
            // mDefendList is rebuilt from the battle's original defender data before the rotation
            // below.
            mDefendList = BattleData.GetHeroDataList(mBattleData.IntDefendList);

            Debug.Log("BattleList:" + mBatt.Count);

            for (int i = 0; i < mDefendList.Count; i++)
            {
                Debug.Log("InItHero:" + mDefendList[i].id);
            }

            // Moves the front hero to the back DefendIndex times and zeroes its fc. Example:
            // [A,B,C] with DefendIndex 2 becomes [C,A,B], with A and B at fc 0, and C then takes
            // defend_potency_end.
            for (int i = 0; i < mTileAni.mDefendIndex; i++)
            {
                HeroData mHero = mDefendList[0];
                mHero.fc = 0;

                mDefendList.Remove(mHero);
                mDefendList.Add(mHero);

                Debug.Log(i + ":" + mHero.id);
            }

            for (int i = 0; i < mDefendList.Count; i++)
            {
                Debug.Log("Hero:" + mDefendList[i].id);
            }

            mDefendList[0].fc = dt.GetInt("defend_potency_end");
            mTileAni.mDefendUI.Hp.text = mDefendList[0].fc + "";
            Debug.Log(mDefendList[0].fc);

			// mIndex is not reset, so the rounds appended above are the next to play.
			StartCoroutine(InitRebirth());

			IsRebirth = false;
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
            Failure();
        }
    }


    /// <summary>
    /// Stops every coroutine on this object, including the round animation in progress, and jumps
    /// mIndex to the end so that NextRound settles the battle at once. Skipped rounds still count,
    /// because the end-of-battle paths call Settlement over the whole list. The button is disabled
    /// whether or not it was enabled.
    /// </summary>
    private void OnSkipn(GameObject obj)
    {
        if (mbtn.isEnabled)
        {
            StopAllCoroutines();

            InitRound();
            AttackAnimation.Init();

            mIndex = mBattleData.BattleList.Count;
            NextRound();
        }
        SetBtn(false);
    }

    /// <summary>
    /// false hides the mDps container and RestrainUI and deactivates mDps's children. true shows
    /// the container and deletes all its children. DestroyImmediate is needed there because a
    /// deferred Destroy would not lower childCount, and the while loop would never end.
    /// </summary>
    void SetSkill(bool Isbool)
    {
        mTileAni.mDps.gameObject.SetActive(Isbool);
        if (Isbool == false)
        {
            mTileAni.mRestrainUI.gameObject.SetActive(false);

            for (int i = 0; i < mTileAni.mDps.transform.childCount; i++)
            {
                mTileAni.mDps.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            while (mTileAni.mDps.transform.childCount > 0)
            {
                DestroyImmediate(mTileAni.mDps.transform.GetChild(0).gameObject);
            }
        }

    }

    /// <summary>
    /// Resumes after a revival. The full attacker team is rebuilt and mAttackIndex reset to 0,
    /// while the defender side keeps the index and list set in CallRebirth. mIndex is recorded in
    /// ListRebirth so that a replay restores the attackers at the same round.
    /// </summary>
    public IEnumerator InitRebirth()
    {
        SetBtn(true);

        ListRebirth.Add(mIndex);
        mAttackList = BattleData.GetHeroDataList(mBattleData.IntAttackList);



        mTileAni.mRDefendIndex = -1;
        mTileAni.mRAttackIndex = -1;
        mTileAni.mAttackIndex = 0;

		mTileAni.InitFightInfo(null,null,null);


        mTileAni.mAttackUI.mList = mAttackList;
        mTileAni.mDefendUI.mList = mDefendList;

        mTileAni.mAttackUI.UpdateSpriteList(true);
        mTileAni.mDefendUI.UpdateSpriteList(false);

        mControlFight.SetRound(mTileAni.mAttackUI);
        mControlFight.SetRound(mTileAni.mDefendUI);

        NextRound();

        mWakeOfDeath.gameObject.SetActive(false);

        yield return CommAnimation.WaitForFixedUpdate();

    }


    public GameObject mInitSkill;
    public GameObject mInitAtlas;
    public UIFont FWDJZT_40;

    /// <summary>
    /// Used for the first playthrough, for test runs and for OnReplay. It parks the panels off
    /// screen (y ±700, x ±260), rebuilds both hero lists, zeroes the reward counters and indices,
    /// and waits one fixed update and one second. It then slides the panels in and starts the first
    /// round.
    /// </summary>
    public IEnumerator Init()
    {
		Debug.Log("ssssssssssss");
        IsSkipn = false;

		AHeroXinxi.transform.localPosition = new Vector3(0, -700, 0);
		FHeroXinxi.transform.localPosition = new Vector3(0, 700, 0);
        defendInfo.transform.localPosition = new Vector3(260, 0);
        attackInfo.transform.localPosition = new Vector3(-260, 0);

        SetBtn(true);
        mAttackList = BattleData.GetHeroDataList(mBattleData.IntAttackList);
        mDefendList = BattleData.GetHeroDataList(mBattleData.IntDefendList);

        mBattleData.ListCard.Clear();
        mBattleData.ListBox.Clear();
        mBattleData.mSilver = 0;
        // m_label[0] shows silver, [1] the card count and [2] the box count.
        m_label[1].text = mBattleData.ListCard.Count + "";
        m_label[2].text = mBattleData.ListBox.Count + "";
        m_label[0].text = mBattleData.mSilver + "";

        mTileAni.InitFightInfo(null,null,null);


        mTileAni.mAttackUI.mList = mAttackList;
        mTileAni.mDefendUI.mList = mDefendList;

        mTileAni.mAttackUI.UpdateSpriteList(true);
        mTileAni.mDefendUI.UpdateSpriteList(false);
        mTileAni.mRAttackIndex = -1;
        mTileAni.mRDefendIndex = -1;
        mTileAni.mAttackIndex = 0;
        mTileAni.mDefendIndex = 0;
        mTileAni.mIndex = 1;
        mIndex = 0;

        mControlFight.SetRound(mTileAni.mAttackUI);
        mControlFight.SetRound(mTileAni.mDefendUI);


        yield return CommAnimation.WaitForFixedUpdate();

        yield return WaitForSeconds(1f);


        yield return StartCoroutine(HeroListMove());
        NextRound();

    }

    /// <summary>
    /// Shows remaining and total heroes for the given side. Example: 5 attackers with mAttackIndex
    /// 2 show 3 and 5. When the list is null, the labels are left unchanged.
    /// </summary>
    public void SetRound(BoundUI d)
    {
        if (d.IsAttack)
        {
            if (mControlFight.mAttackList != null)
            {
                mTileAni.mAttackUI.HeroNum[0].text = (mControlFight.mAttackList.Count - mTileAni.mAttackIndex) + "";
                mTileAni.mAttackUI.HeroNum[1].text = mControlFight.mAttackList.Count + "";
            }
        }
        else
        {
            if (mControlFight.mDefendList != null)
            {
                mTileAni.mDefendUI.HeroNum[0].text = (mControlFight.mDefendList.Count - mTileAni.mDefendIndex) + "";
                mTileAni.mDefendUI.HeroNum[1].text = mControlFight.mDefendList.Count + "";
            }
        }
    }

	/// <summary>
	/// [0] is the attacker panel's resting Y and [1] the defender panel's, both set in Awake.
	/// </summary>
	float[] InitY = new float[2];

    /// <summary>
    /// Slides the two hero panels together, then the two info panels, 0.2 s each. Only the second
    /// tween of each pair is waited on, and both have the same length. SetPosition then writes the
    /// exact end positions.
    /// </summary>
    public IEnumerator HeroListMove()
    {
		StartCoroutine(VictoryNew.PlayPosition(FHeroXinxi.transform,
			new Vector2(FHeroXinxi.transform.localPosition.x, FHeroXinxi.transform.localPosition.y),
			new Vector2(0, InitY[1]), 0.2f));
		yield return StartCoroutine(VictoryNew.PlayPosition(AHeroXinxi.transform,
			new Vector2(AHeroXinxi.transform.localPosition.x, AHeroXinxi.transform.localPosition.y),
			new Vector2(0, InitY[0]), 0.2f));
		StartCoroutine(VictoryNew.PlayPosition(defendInfo.transform,
			new Vector2(defendInfo.transform.localPosition.x, defendInfo.transform.localPosition.y), 
			new Vector2(0, 0), 0.2f));
		yield return StartCoroutine(VictoryNew.PlayPosition(attackInfo.transform,
			new Vector2(attackInfo.transform.localPosition.x, attackInfo.transform.localPosition.y), 
			new Vector2(0, 0), 0.2f));
        SetPosition();
    }

    public void SetPosition()
    {
		FHeroXinxi.transform.localPosition = new Vector3(0, InitY[1], FHeroXinxi.transform.localPosition.z);
		AHeroXinxi.transform.localPosition = new Vector3(0, InitY[0], AHeroXinxi.transform.localPosition.z);
		defendInfo.transform.localPosition = new Vector3(0, 0, defendInfo.transform.localPosition.z);
		attackInfo.transform.localPosition = new Vector3(0, 0, attackInfo.transform.localPosition.z);
    }

    /// <summary>
    /// On a replay, the attacker team is restored at every recorded revival index. Past the last
    /// round, the battle is settled: Result 1 goes to ExpendRes. A loss on a replay or in a non-Pve
    /// battle goes to Failure. A first-playthrough Pve loss instead settles totals and offers
    /// revival through WakeOfDeath. Otherwise one round's animation is started.
    /// </summary>
    public void NextRound()
    {
        Debug.Log("mIndex" + mIndex + ",Count" + mBattleData.BattleList.Count);

        if (IsReplay)
        {
            // FindIndex returns -1 when mIndex is not one of the recorded revival points.
            int mNum = ListRebirth.FindIndex(p => { return p == mIndex; });
            if (mNum != -1)
            {
                mAttackList = BattleData.GetHeroDataList(mBattleData.IntAttackList);
                for (int i = 0; i < mAttackList.Count; i++)
                {
                    Log("id:" + mAttackList[i].id);
                }

                mTileAni.mRAttackIndex = -1;
                mTileAni.mAttackIndex = 0;
            
                mTileAni.mAttackUI.mList = mAttackList;
                mTileAni.mAttackUI.UpdateSpriteList(true);
                mControlFight.SetRound(mTileAni.mAttackUI);
            }
        }



        if (mIndex >= mBattleData.BattleList.Count)
        {
            SetPosition();
            SetBtn(false);




            // Pinned to the count so that any later call lands in this branch again.
            mIndex = mBattleData.BattleList.Count;
            Debug.Log("huihe" + mIndex + "mBattleData.BattleList.Count" + mBattleData.BattleList.Count);

            if (mBattleData.Result == 1)
            {
                ExpendRes();
            }
            else
            {

                if (IsReplay == true || mType != BattleType.Pve)
                {
                    Failure();
                }
                else
                {
                    Settlement();
                    mWakeOfDeath.gameObject.SetActive(true);
                    mWakeOfDeath.UpdateInfo(mPve, mBattleData.mSilver, mBattleData.ListBox.Count, mBattleData.ListCard);
                }

            }

            // Set after settling, so OnReplay's playback skips settlement. CallRebirth sets it
            // back to false for a revival.
            IsReplay = true;

            // mIndex equals the count here, so this call changes nothing.
            UpdateInfo();

        }
        else
        {
            // Both hero lists must be non-empty. This call starts one round and does not change
            // mIndex.
            StartCoroutine(mTileAni.FightAnimation(mBattleData.BattleList[mIndex], mAttackList[0], mDefendList[0]));
        }
    }
	//卡片箱子
    public void UpdateInfo()
    {
        if (mIndex < mBattleData.BattleList.Count)
        {

            if (mBattleData.BattleList[mIndex].item_id != 0)
            {
                if (mBattleData.BattleList[mIndex].item_type == 0)
                {
                    mBattleData.ListCard.Add(mBattleData.BattleList[mIndex].item_id);
                    m_label[1].text = mBattleData.ListCard.Count + "";
                }
                else
                {
                    mBattleData.ListBox.Add(mBattleData.BattleList[mIndex].item_id);
                    m_label[2].text = mBattleData.ListBox.Count + "";
                }

            }

            if (mBattleData.BattleList[mIndex].silver_count != 0)
            {

                mBattleData.mSilver += mBattleData.BattleList[mIndex].silver_count;
                m_label[0].text = mBattleData.mSilver + "";
            }


        }
    }

    public UILabel[] m_label;

    /// <summary>
    /// Recounts all totals with Settlement and refreshes the three labels.
    /// </summary>
    private void UpdateShowInfo()
    {

        Settlement();

        m_label[1].text = mBattleData.ListCard.Count + "";
        m_label[2].text = mBattleData.ListBox.Count + "";
        m_label[0].text = mBattleData.mSilver + "";
    }

    /// <summary>
    /// Clears the totals, then recounts them over every round in BattleList. The result does not
    /// depend on how many rounds were animated, and calling it again never double counts.
    /// </summary>
    public void Settlement()
    {
        mBattleData.ListBox.Clear();
        mBattleData.ListCard.Clear();
        mBattleData.mSilver = 0;
        foreach (BattleDps msb in mBattleData.BattleList)
        {
            if (msb.item_id != 0)
            {
                if (msb.item_type == 0)
                {
                    mBattleData.ListCard.Add(msb.item_id);
                }
                else
                {
                    mBattleData.ListBox.Add(msb.item_id);
                }

            }

            if (msb.silver_count != 0)
            {
                mBattleData.mSilver += msb.silver_count;

            }

        }
    }

    public UIAtlas[] mUIAtlas;
    public UIAtlas[] mUIAtlasGray;
    public UIFont[] mUIFont;
	/// <summary>
	/// 是否复活
	/// </summary>
    public void OnRebirthEnd(GameObject obj)
    {
        int mNum = int.Parse(obj.name);
        Log(mNum);
        if (mNum == 0)
        {
            mWakeOfDeath.gameObject.SetActive(false);

            Failure();
        }
        else if (mNum == 1)
        {
            OnRebirth(obj);
        }
        else
        {
            mWakeOfDeath.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the fail screen on every call, but settles only once per battle.
    /// </summary>
    public void Failure()
    {

        mMissionFailNew.gameObject.SetActive(true);
        // IsRebirth is never set to true in this class, so here the result is settled once per
        // battle; a replay's defeat only shows the screen again.
        if (IsRebirth == false && mFailResDone == false)
        {
            mFailResDone = true;

            Settlement();

            // Pve and Ycls take their figures from mPve, and the wheat cost is passed in the
            // free_count_cost_gold field. Other types read PvpExp, Silver and Exploits from mData.
            if (mType == BattleType.Pve || mType == BattleType.Ycls)
            {
                BattleEndData endData = new BattleEndData();
                endData.free_count_cost_gold = mPve.cost_wheat_count;
                endData.reward_exp = mPve.reward_exp;
                endData.reward_silver = mPve.reward_silver;
                mMissionFailNew.UpdateInfo(endData, mBattleData.mSilver);

            }
            else
            {
                BattleEndData endData = new BattleEndData();
                endData.reward_exp = mData.GetInt("PvpExp");
                endData.reward_silver = mData.GetInt("Silver");
                endData.reward_exploits = mData.GetInt("Exploits");
                mMissionFailNew.UpdateInfo(endData, mBattleData.mSilver);
            }
            EndRes();
        }
    }
    /// <summary>
    /// 胜利
    /// </summary>
    void ExpendRes()
    {
        BattleEndData endData = null;
        SetVictoryNew(true);

        if (IsReplay == true)
        {
            StartCoroutine(mVictoryNew.InitReplay(true));
        }
        else
        {
            Settlement();
            if (mType == BattleType.Pve)
            {
                endData = new BattleEndData();
                endData.free_count_cost_gold = 20;
                endData.reward_exp = mPve.reward_exp;
                endData.reward_silver = mBattleData.mSilver + mPve.reward_silver;
            }
            else if (mType == BattleType.Ycls)
            {
                endData = new BattleEndData();
                endData.free_count_cost_gold = 20;
                endData.reward_star = mPve.reward_star;
                endData.reward_silver = mBattleData.mSilver + mPve.reward_silver;
            }
            else if (mType == BattleType.WgPve || mType == BattleType.WgPvp)
            {
                endData = new BattleEndData();
                endData.free_count_cost_gold = 20;
                endData.reward_silver = mData.GetInt("addSilver");
                endData.activity_silver = mData.GetInt("mSilver");
            }
            else if (mType == BattleType.Pvp)
            {
                // PvpList is keyed by the enum's integer as a string, so Pvp looks up "1".
                Pvp mSweep = (Pvp)GlobalData.PvpList[((int)mType).ToString()];
                
                endData = new BattleEndData();
                endData.free_count_cost_gold = mSweep.again_card_price;
                endData.reward_exp = mData.GetInt("PvpExp");
                endData.reward_silver = mBattleData.mSilver;
                endData.plunder_silver = mData.GetInt("Silver");
                endData.reward_exploits = mData.GetInt("Exploits");
                // new_rank keeps the user's current attack_top and rank_up the opponent's.
                // Example: user 120 and opponent 45 make attack_top 45, while an opponent at 130
                // leaves it at 120.
                endData.new_rank = GlobalData.userInfo.attack_top;
                endData.rank_up = mPvp.attack_top;
                if (endData.rank_up < GlobalData.userInfo.attack_top)
                {
                    GlobalData.userInfo.attack_top = endData.rank_up;
                }
            }
            else if (mType == BattleType.JfPvp)
            {
                Pvp mSweep = (Pvp)GlobalData.PvpList[((int)mType).ToString()];

                endData = new BattleEndData();
                endData.free_count_cost_gold = mSweep.again_card_price;
                endData.reward_exp = mData.GetInt("PvpExp");
                endData.reward_silver = mBattleData.mSilver;
                endData.plunder_silver = mData.GetInt("Silver");
            }
            else if (mType == BattleType.LdPvp)
            {
                Pvp mSweep = (Pvp)GlobalData.PvpList[((int)mType).ToString()];

                endData = new BattleEndData();
                endData.free_count_cost_gold = mSweep.again_card_price;
                endData.reward_exp = mData.GetInt("PvpExp");
                // LdPvp adds the collected silver to the reply's Silver. frag_id falls back to 0
                // when the reply has no frag_id.
                endData.reward_silver = mBattleData.mSilver + mData.GetInt("Silver");
                if (mData.ContainsKey("frag_id"))
                {
                    endData.frag_id = mData.GetInt("frag_id");
                }
                else
                {
                    endData.frag_id = 0;
                }
            }
            else if (mType == BattleType.BzPvp)
            {
                endData=new BattleEndData();
                endData.free_count_cost_gold = 20;
                endData.reward_silver = mBattleData.mSilver;
            }
            EndRes();
            StartCoroutine(mVictoryNew.UpdateInfo(endData,mBattleData.ListBox.Count,mBattleData.ListCard));
        }
    }

    /// <summary>
    /// For Pve, wheat is deducted. A win sets state 2 and uses up one remaining attack, never going
    /// below 0. A loss uses one only when state is already 2. Every other type deducts shiqi and
    /// counts an attack when its PvpList entry exists.
    /// </summary>
    private void EndRes()
    {
        if (mType == BattleType.Pve)
        {
            GlobalData.userInfo.wheat_count -= mPve.cost_wheat_count;

            if (mBattleData.Result == 1)
            {
                mPve.user_pve.state = 2;
                if (mPve.user_pve.remain_attack_count >= 1)
                {
                    mPve.user_pve.remain_attack_count -= 1;
                }

            }
            else
            {
                if (mPve.user_pve.state == 2)
                {
                    if (mPve.user_pve.remain_attack_count >= 1)
                    {
                        mPve.user_pve.remain_attack_count -= 1;
                    }
                }
            }

        }
        else
        {
            Pvp mSweep = (Pvp)GlobalData.PvpList[((int)mType).ToString()];
            if (mSweep != null)
            {
                GlobalData.userInfo.shiqi_count -= mSweep.shiqi_count;
                mPvp.attack_count++;
            }

        }
    }

    /// <summary>
    /// Sends Stop to both side UIs' animators, resets the attack animation to Normal and disables
    /// its animator, so that an earlier battle's animation does not carry over.
    /// </summary>
    public void InitRound()
    {
        mTileAni.mAttackUI.mAnimator.SetTrigger("Stop");
        mTileAni.mDefendUI.mAnimator.SetTrigger("Stop");

        mTileAni.mAttackAnimation.mAnimator.Play("Normal");
        mTileAni.mAttackAnimation.mAnimator.enabled = false;
    }
    /// <summary>
    /// 重所有动画。
    /// </summary>
    public void OnEnd(GameObject obj)
    {
        Log(obj.name);
        int mCound = int.Parse(obj.name);
        if (mCound == 0)
        {
            OnReplay(obj);
        }
        else if (mCound == 2)
        {
            mArrayCompare.gameObject.SetActive(true);
            mArrayCompare.Init();
        }
        else if (mCound == 1)
        {
            mVictoryNew.OpenUi();
        }
        else if (mCound == 3)
        {
            // Reads userinfo from the current mData. After a revival, that is the revival reply.
            ISFSObject mSFSObject = mData.GetSFSObject("userinfo");
            UserInfo mUserInfo = null;
            InitRound();
            if (mSFSObject != null)
            {
                mUserInfo = new UserInfo(mSFSObject);
                GlobalData.userInfo.wheat_count = mUserInfo.wheat_count;
                GlobalData.userInfo.shiqi_count = mUserInfo.shiqi_count;
                GlobalData.userInfo.gold_count = mUserInfo.gold_count;
                GlobalData.userInfo.silver_count = mUserInfo.silver_count;
                GlobalData.userInfo.ycls_attack_count = mUserInfo.ycls_attack_count;
                GlobalData.userInfo.expendamount = mUserInfo.expendamount;

                if (GlobalData.userInfo.vip_lv != mUserInfo.vip_lv)
                {
                    GlobalData.userInfo.vip_lv = mUserInfo.vip_lv;
                    GlobalData.userInfo.experience_vip_lv = mUserInfo.experience_vip_lv;
                    GlobalData.userInfo.experience_vip_time = mUserInfo.experience_vip_time;
                    GlobalData.userInfo.special_item_1_count = mUserInfo.special_item_1_count;
                    GlobalData.userInfo.special_item_2_count = mUserInfo.special_item_2_count;
                    GlobalData.userInfo.special_item_3_count = mUserInfo.special_item_3_count;
                    GlobalData.userInfo.special_item_4_count = mUserInfo.special_item_4_count;
                    GlobalData.userInfo.special_item_5_count = mUserInfo.special_item_5_count;

                    GlobalData.userInfo.special_item_6_count = mUserInfo.special_item_6_count;

                    GlobalData.userInfo.special_item_7_count = mUserInfo.special_item_7_count;

                    GlobalData.userInfo.special_item_8_count = mUserInfo.special_item_8_count;

                    GlobalData.userInfo.special_item_9_count = mUserInfo.special_item_9_count;

                    GlobalData.userInfo.special_item_10_count = mUserInfo.special_item_10_count;

                    GlobalData.userInfo.free_fragment_is_get = mUserInfo.free_fragment_is_get;

                    //碎片
                    //招财
                    GlobalData.userInfo.free_slotmachine_count = mUserInfo.free_slotmachine_count;
                    GlobalData.userInfo.free_recruit_is_get = mUserInfo.free_recruit_is_get;
                    GlobalData.userInfo.free_special_bag_is_get = mUserInfo.free_special_bag_is_get;

                    GlobalData.userInfo.free_revive_count = mUserInfo.free_revive_count;
                }
            }
            StstemAudio.SetMusic(StstemAudio.Music.main);

            mVictoryNew.mVictory_Fanpai.gameObject.SetActive(false);
            mTileAni.mCamera.gameObject.SetActive(false);
            mMissionFailNew.gameObject.SetActive(false);
            mVictoryNew.gameObject.SetActive(false);
            UIManager.Instance.functionsUI.gameObject.SetActive(true);
            if (mType == BattleType.Pve)
            {
                // Applies the level from the fight reply. SetLevel does nothing unless that level
                // is above the current one.
                SetLevel(m_NewUserLv);

                UIManager.Instance.userinfoUI.gameObject.SetActive(true);
                // At tutorial step 0, a Pve exit advances the guide by one step.
                if (NewGuideMain.Instance.Complete_tutorial == 0)
                {
                    NewGuideMain.Instance.Complete_Step++;
                    NewGuideMain.Instance.GetComponent<PveGuide>().MainEvent();
                }
                Log("PvenewUserLv" + m_NewUserLv);
            }
            else if (mType == BattleType.JfPvp || mType == BattleType.LdPvp || mType == BattleType.Pvp)
            {

                SetLevel(m_NewUserLv);
                if (mType == BattleType.LdPvp && NewGuideMain.Instance.Complete_tutorial == 6)
                {
                    NewGuideMain.Instance.GetComponent<PlunderGuide>().NewStep(null);

                }
                UIManager.Instance.PvpFunctionsUI.gameObject.SetActive(true);
            }
            if (mUserInfo != null)
            {
                // Copied after SetLevel, so when userinfo is present, the server's exp replaces
                // the exp that SetLevel deducted.
                GlobalData.userInfo.exp = mUserInfo.exp;

            }

            BackObj.gameObject.SetActive(true);
            AttackAnimation.Init();
            if (mDel != null)
            {
                // The caller receives Result as a boxed int.
                mDel(mBattleData.Result);
            }

            InitSkill(false);
        }
    }

    /// <summary>
    /// Restarts playback of the same battle data. IsReplay stays true and ListRebirth is kept, so
    /// no reward is settled again and the attackers are restored at the same revival points.
    /// </summary>
    public void OnReplay(GameObject obj)
    {

        mMissionFailNew.gameObject.SetActive(false);
        SetVictoryNew(false);


        InitRound();

        StartCoroutine(Init());
    }
    /// <summary>
    /// 初始化胜利失败界面。
    /// </summary>
    public void SetVictoryNew(bool Isbool, bool Initbool = false)
    {
        if (Isbool)
        {
            mVictoryNew.gameObject.SetActive(true);
        }
        else
        {
            mVictoryNew.gameObject.SetActive(false);
        }

    }

    public UIButton mbtn;
    /// <summary>
    /// Enables or disables the skip button. OnSkipn only acts while it is enabled.
    /// </summary>
    public void SetBtn(bool isbool)
    {
        mbtn.isEnabled = isbool;
    }
    public UISprite mtg;

    /// <summary>
    /// Hands the wait to CommAnimation. Init uses it for its one-second pause.
    /// </summary>
    public WaitForSeconds WaitForSeconds(float seconds)
    {
        return CommAnimation.WaitForSeconds(seconds);
    }
	/// <summary>
	/// 战斗败了复活表格
	/// </summary>
    public static void UpdateHead(Transform uigrid, int i, int id)
    {

        GameObject item = Instantiate(Resources.Load("Battle/Prefabs/UI/WakeOfDeath/card_item")) as GameObject;
        item.name = i + "";
        item.transform.parent = uigrid;
        item.transform.localPosition = new Vector3(142 * i, 0, 0);
        item.transform.localScale = Vector3.one;
        item.SetActive(true);
        CsvData msd = (CsvData)GlobalData.csvTable[id.ToString()];
        UILabel mLabel = item.transform.Find("Label").GetComponent<UILabel>();
        mLabel.text = msd.name;
        Helper.UpdateHero(item.transform, msd, 0, true);
    }

	/// <summary>
	/// 更新战斗列表
	/// </summary>
    public static void UpdateHerd(Transform uigrid, GameObject item, int i, int id, bool IsUpdateStar = true)
    {
        item.name = i + "";
        item.transform.parent = uigrid;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);
        CsvData msd = (CsvData)GlobalData.csvTable[id.ToString()];
        UILabel mLabel = item.transform.Find("Label").GetComponent<UILabel>();
        Debug.Log(mLabel);
        mLabel.text = msd.name;
        Helper.UpdateHero(item.transform, msd, 0, IsUpdateStar);
    }
	/// <summary>
	/// 更新主将
	/// </summary>
    public void UpdateHerd(Transform uigrid, GameObject item, int i, List<PvePlot> pveplot)
    {
        item.name = i + "";
        item.transform.parent = uigrid;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);
        UIButton mBtn = item.gameObject.GetComponent<UIButton>();
        mBtn.Data = pveplot;
        CsvData msd = (CsvData)GlobalData.csvTable[pveplot[i].pve_section_show_id.ToString()];
        UILabel mLabel = item.transform.Find("Label").GetComponent<UILabel>();
        mLabel.text = msd.name;

        UISprite mLabel2 = item.transform.Find("portrait").GetComponent<UISprite>();
        mLabel2.spriteName = msd.portrait;


        UISprite mLabel3 = item.transform.Find("five_element").GetComponent<UISprite>();
        mLabel3.spriteName = "five_element_" + RestrainUI.RestrainType(msd.five_element);

        // Stars 1 to 5 are shown while the star number is at or below grade. Example: grade 3
        // shows star_1 to star_3 and hides star_4 and star_5.
        for (int star = 1; star < 6; star++)
        {
            UISprite mLabel4 = item.transform.Find("stars/star_" + star).GetComponent<UISprite>();
            if (star <= msd.grade)
            {
                mLabel4.gameObject.SetActive(true);
            }
            else
            {
                mLabel4.gameObject.SetActive(false);
            }

        }

    }
	/// <summary>
	/// 更新物品
	/// </summary>
    public void UpdateIcon(Transform uigrid, GameObject item, int i, List<PvePlot> pveplot)
    {
        if (uigrid != null)
        {
            item.name = i + "";
            item.transform.parent = uigrid;

            item.transform.localScale = Vector3.one;
            item.SetActive(true);

        }

        UIButton mBtn = item.gameObject.GetComponent<UIButton>();
        mBtn.Data = pveplot;
        int point = pveplot[i].pve_section_show_type;
        Transform[] mHeand = new Transform[3];
        mHeand[0] = item.transform.Find("Hero");
        mHeand[1] = item.transform.Find("Item");
        mHeand[2] = item.transform.Find("Equip");
        for (int kind = 0; kind < 3; kind++)
        {
            if (kind == point)
            {
                mHeand[kind].gameObject.SetActive(true);
            }
            else
            {
                mHeand[kind].gameObject.SetActive(false);
            }
        }

        if (point == 0)
        {
            CsvData msd = (CsvData)GlobalData.csvTable[pveplot[i].pve_section_show_id.ToString()];
            Helper.UpdateHero(mHeand[point], msd, 0, true);
        }
        else if (point == 1)
        {
            Item msd = (Item)GlobalData.ItemList[pveplot[i].pve_section_show_id.ToString()];
            Helper.UpdateItem(mHeand[point], msd, 0);
        }
        else if (point == 2)
        {
            Equipment msd = (Equipment)GlobalData.equipmentList[pveplot[i].pve_section_show_id.ToString()];
            Helper.UpdateEquip(mHeand[point], msd, true);
        }

    }

    /// <summary>
    /// Only active widgets are changed. true enables the button and sets white, with the widget
    /// named name tinted. false disables the button and greys widgets to half brightness, with name
    /// at half alpha. If no widget is active, the button's state is left alone.
    /// </summary>
    public void SetColor(GameObject item, bool Isbool)
    {
        Component[] Data = item.GetComponentsInChildren(typeof(UIWidget), true);

        foreach (UIWidget d in Data)
        {
            if (NGUITools.GetActive(d.gameObject) == true)
            {
                if (Isbool == true)
                {
                    UIButton mBtn = item.gameObject.GetComponent<UIButton>();
                    mBtn.isEnabled = true;
                    if (d.gameObject.name != "name")
                    {
                        d.color = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        d.color = new Color(0.88f, 0.85f, 0.57f, 1f);
                    }
                }
                else
                {
                    UIButton mBtn = item.gameObject.GetComponent<UIButton>();
                    mBtn.isEnabled = false;
                    if (d.gameObject.name != "name")
                    {
                        d.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    }
                    else
                    {
                        d.color = new Color(1, 1, 1, 0.5f);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Does nothing unless _level is above the current level. The target is capped at max_level
    /// from the current level's row. The require_exp of each level from the target down to one
    /// above the current one is subtracted from exp. Example: level 10 to 12 subtracts the
    /// require_exp of levels 12 and 11.
    /// </summary>
    public void SetLevel(int _level)
    {
        UserInfo mUserInfo = GlobalData.userInfo;
		if(mUserInfo.level>=_level)
		{
			return;
		}
        Level mLevel = (Level)GlobalData.LevelList[mUserInfo.level.ToString()];
        int targetLevel = _level > mLevel.max_level ? mLevel.max_level : _level;
        Level mdataLevel = (Level)GlobalData.LevelList[targetLevel.ToString()];
        for (int i = targetLevel; i > mUserInfo.level; i--)
        {
            Level mDataLevel = (Level)GlobalData.LevelList[i.ToString()];
            Log("exp" + mUserInfo.exp + "Data.require_exp" + mDataLevel.require_exp);
            mUserInfo.exp -= mDataLevel.require_exp;
        }

        if (targetLevel > GlobalData.userInfo.level)
        {
            // StartCoroutine runs UpLevel's body at once, before level is assigned below, so the
            // level-up page receives the old and new levels.
            StartCoroutine(UpLevel(targetLevel));
        }
        Log(targetLevel);

        // Wheat and shiqi are raised to the target level's maximum only when they are below it,
        // and are never lowered.
        if (mUserInfo.wheat_count < mdataLevel.max_wheat_count)
        {
            mUserInfo.wheat_count = mdataLevel.max_wheat_count;
        }

        if (mUserInfo.shiqi_count < mdataLevel.max_shiqi_count)
        {
            mUserInfo.shiqi_count = mdataLevel.max_shiqi_count;
        }
        mUserInfo.level = targetLevel;
    }

    public IEnumerator UpLevel(int newlevel)
    {
        UIManager.Instance.levelUpPage.gameObject.SetActive(true);
        UIManager.Instance.levelUpPage.Initialize(GlobalData.userInfo.level, newlevel);
        yield return null;
    }
    /// <summary>
    /// 播放声音。
    /// </summary>
    public static AudioSource PlaySound(AudioSource Audio, Transform parent, string path)
    {
        if (StstemAudio.GetSoundEffectSwitch() == 0)
        {
            return null;
        }

        if (Audio == null)
        {
            Audio = parent.gameObject.AddComponent<AudioSource>();
            Audio.clip = (AudioClip)Resources.Load(path);
            Audio.playOnAwake = false;
            Audio.dopplerLevel = 0;
            Audio.panLevel = 0;
            Audio.rolloffMode = AudioRolloffMode.Linear;

        }

        Audio.Play();
        return Audio;
    }
}
