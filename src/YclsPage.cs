/*
 * Drives a page for a staged attack-or-defense challenge mode. Initialize splits
 * GlobalData.yclsList into sorted attack and defense stage lists and requests the player's state;
 * CallYcls stores the reply in GlobalData.userInfo and GlobalData.ycls, then UpdateInfo draws the
 * summary tab. Clicking the attack or defense entry opens the stage tab through OpenTwoPage, after
 * a YclsBuff request when ycls_type is 3. OnChallenge keeps the chosen Pve in mPve for CallBattle
 * and the reward panel. Privilege purchases run from ClickBuyStar through HandleExchangeItem to
 * UpdateEffect, and RefreshUI drives the attempt countdown held in time and passtime.
 */
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Protocol;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class YclsPage : BaseUI
{

    public UILabel mStar;
    public UILabel mG;
    public UILabel mF;
    public UILabel mRank;
    public UILabel mTime;
    public UILabel mCurrent;
    public UILabel mAgain;
    public UILabel mNum;
    public UILabel mCurrent2;
    public UILabel mAgain2;
    public UILabel mCurrent3;

    /// <summary>
    /// Found lazily by path in UpdateInfo ("1/g" and "1/f") and cached, so the lookup runs once per
    /// page instance.
    /// </summary>
    Transform mGA;
    Transform mFD;
    public GameObject mTimeObj;
    public GameObject m5uigrid;
    public GameObject mtollgate2;

    /// <summary>
    /// Seconds left on the countdown at the moment passtime was taken; UpdateTime subtracts the
    /// elapsed Time.time from it instead of decrementing it each frame.
    /// </summary>
    public int time=0;
    public float passtime;

    private int rank = 0;

    public YclsRankPage mYclsRank;

    public Texture mActivity_i;
    public Texture mActivity_h;

    /// <summary>
    /// Panels by index as the code uses them: 0 summary, 1 stage list, 2 privilege choice box, 3
    /// ranking, 4 special reward panel. ShowTab only toggles 0, 1 and 3.
    /// </summary>
    public Transform[] mTab;

    public Transform mNature;

    /// <summary>
    /// Three stage rows filled by UpdateHeroList, ordered difficulty 2, 1, 0.
    /// </summary>
    public Transform[] mHeroList;

    private Pve mPve;
	
    /// <summary>
    /// Stage entries with difficulty 0, built once in Initialize and sorted by pve_item_id, which
    /// GetNextRewardId relies on to find the lowest qualifying id.
    /// </summary>
    List<Pve> ListDef = new List<Pve>();
    List<Pve> ListAtk = new List<Pve>();
	
	
    public UILabel[] mInfo;//privilege
    public UILabel[] mInfo3;//privilege
    /// <summary>
    /// Index 0 is shown for ycls_type 0 and index 1 for ycls_type 1; OpenTwoPage keeps exactly one
    /// of them active.
    /// </summary>
    public GameObject[] A_F;

    int[] ListId = new int[3];
    string[] mTabName = new string[3]{string.Empty,string.Empty,string.Empty};

	/// <summary>
	/// Defaults that Awake replaces with the configured values; UpdateInfo and UpdateTime compare
	/// ycls_attack_count against their difference.
	/// </summary>
	int MaxAttack_count =  2;
	int LessAttack_count = 2;
	protected override void Awake()
	{
		MaxAttack_count = ((GameConfig)GlobalData.gameConfigList["Ycls_MaxAttack_count"]).Value;
		LessAttack_count = ((GameConfig)GlobalData.gameConfigList["LessAttack_count"]).Value;
    }
	
    /// <summary>
    /// Hides every panel, builds the stage lists on the first call only, then asks the server for
    /// the current state; CallYcls does the drawing when the reply arrives.
    /// </summary>
    public void Initialize()
    {
        isRefresh = true;

        for (int i=0;i< mTab.Length;i++)
        {
            mTab[i].gameObject.SetActive(false);
        }
       
        // The Count checks keep repeated calls from adding the same entries twice, since both
        // lists live as long as the page.
        if (ListAtk.Count == 0)
        {
            foreach (System.Collections.DictionaryEntry de in GlobalData.yclsList)
            {
                Pve data = (Pve)de.Value;
                if (data.is_def == 0 && data.difficulty == 0)
                {
                    ListAtk.Add(data);
                }
            }
        }

        if (ListDef.Count == 0)
        {
            foreach (System.Collections.DictionaryEntry de in GlobalData.yclsList)
            {
                Pve data = (Pve)de.Value;
                if (data.is_def == 1 && data.difficulty == 0)
                {
                    ListDef.Add(data);
                }
            }
        }
        // Sorting runs on every call but is a no-op after the first, because the lists are not
        // rebuilt.
        ListAtk.Sort((x, y) => x.pve_item_id.CompareTo(y.pve_item_id));//排序
        ListDef.Sort((x, y) => x.pve_item_id.CompareTo(y.pve_item_id));

        NetworkManager.Instance.SendRequest(null, Comands.Ycls, true, CallYcls);
      
    }

    /// <summary>
    /// The clicked object's name picks the side: "g" means type 0, anything else type 1. With
    /// ycls_type 3 the server is asked to set the type first and OpenCall opens the page from its
    /// reply; otherwise OpenTwoPage opens it directly.
    /// </summary>
    public void OnClickH(GameObject obj)
    {
        Debug.Log("ycls_type" + GlobalData.ycls.ycls_type);
        if (obj.name=="g")
        {
            if (GlobalData.ycls.ycls_type == 3)
            {
                SFSObject data = new SFSObject();
                data.PutInt("type", 0);
                NetworkManager.Instance.SendRequest(data, Comands.YclsBuff, true, OpenCall);
            }
            else
            {
                OpenTwoPage(0);
            }
           
        }
        else
        {
            if (GlobalData.ycls.ycls_type == 3)
            {
                SFSObject data = new SFSObject();
                data.PutInt("type", 1);
                NetworkManager.Instance.SendRequest(data, Comands.YclsBuff, true, OpenCall);
            }
            else
            {
                OpenTwoPage(1);
            }
        }
    }

    /// <summary>
    /// On success replaces GlobalData.ycls with the server copy and opens the page for the type the
    /// server now reports, not the one the player clicked.
    /// </summary>
    void OpenCall(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log(dt.GetDump());
        if (sync_error == 0)
        {
            ISFSObject data = dt.GetSFSObject("ycls");
			GlobalData.ycls = new UserYcls(data);
            Debug.Log("OpenCallycls_type"+GlobalData.ycls.ycls_type);
            OpenTwoPage(GlobalData.ycls.ycls_type);
			
        }
        else if (sync_error == 15)
        {
            // Error 15 gets its own localized tip box; any other nonzero code goes to the generic
            // server error handler.
            ISFSObject dd = new SFSObject();
            dd.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
            dd.PutUtfString("message", Helper.GetLocalizationValue("ycls_cs_bz"));
            SmallUI.Instance.PopUpTipBox(dd, null, null, null);
        }
        else
        {
            NetworkManager.ServerError();
        }
    }
  
    /// <summary>
    /// Only the side matching the current ycls_type can be opened. For example, with ycls_type 1 a
    /// click on type 0 shows a toast and returns without changing any panel.
    /// </summary>
    void OpenTwoPage(int type)
    {

        if (type != GlobalData.ycls.ycls_type)
        {
            if (type == 0)
            {
                UIToast.Create("当前正处于防御关卡中。");
            }
            else
            {
                UIToast.Create("当前正处于攻击关卡中。");
            }
            return;
        }

        // Both branches do the same work on different ids: type 0 uses ycls_attack_id, type 1 uses
        // ycls_defense_id, and A_F shows the matching marker.
        if (type == 0)
        {
            ShowTab(1);
            UpdateHeroList(GlobalData.ycls.ycls_attack_id, 0);
            UpdateBuff(GlobalData.ycls);
            UpdatePrivilege(GlobalData.ycls.ycls_attack_id, type);
            A_F[0].gameObject.SetActive(true);
            A_F[1].gameObject.SetActive(false);
        }
        else if(type == 1)
        {
            ShowTab(1);
            UpdateHeroList(GlobalData.ycls.ycls_defense_id, 1);
            UpdateBuff(GlobalData.ycls);
            UpdatePrivilege(GlobalData.ycls.ycls_defense_id, type);
            A_F[0].gameObject.SetActive(false);
            A_F[1].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Index 4 opens the ranking panel stored in mTab[3]; indices other than 0, 1 and 4 change
    /// nothing. Index 1 also reopens mNature.
    /// </summary>
    void ShowTab(int index)
    {
        if (index == 0)
        {
            mTab[0].gameObject.SetActive(true);
            mTab[1].gameObject.SetActive(false);
            mTab[3].gameObject.SetActive(false);
        }
        else if (index == 1)
        {
            mTab[0].gameObject.SetActive(false);
            mTab[1].gameObject.SetActive(true);
            mTab[3].gameObject.SetActive(false);
            mNature.gameObject.SetActive(true);
        }
        else if (index == 4)
        {
            mTab[0].gameObject.SetActive(false);
            mTab[1].gameObject.SetActive(false);
            mTab[3].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Nothing is drawn on a nonzero sync_error. On success the summary tab is shown and both
    /// global state objects are replaced from the reply.
    /// </summary>
    public void CallYcls(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error:"+sync_error);
        if (sync_error==0)
        {
            ShowTab(0);
            // wheat_count and shiqi_count are saved before userInfo is rebuilt and written back
            // afterwards, so the local values survive even though the reply carries a full
            // userinfo object.
            int wheat_count = GlobalData.userInfo.wheat_count;
            int shiqi_count = GlobalData.userInfo.shiqi_count;

			ISFSObject user_info = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(user_info);
            GlobalData.userInfo.wheat_count = wheat_count;
            GlobalData.userInfo.shiqi_count = shiqi_count;

			ISFSObject u = dt.GetSFSObject("ycls");
			GlobalData.ycls = new UserYcls(u);
		
            UpdateInfo(dt);
        }
    }

	/// <summary>
	/// Refreshes the star total, the attempt counter against MaxAttack_count, and the attack and
	/// defense values from GetAPandDP (index 0 and 1).
	/// </summary>
	void UpdateTitle()
	{
		mStar.text = GlobalData.ycls.ycls_star + "/" + 99;
		mNum.text = GlobalData.userInfo.ycls_attack_count + "/" + MaxAttack_count;
		int[] ap_dp = GlobalData.userInfo.GetAPandDP;
		mG.text = ap_dp[0] + "";
		mF.text = ap_dp[1] + "";
	}
    void UpdateInfo(ISFSObject dt)
    {
		UpdateTitle();
		// A missing "rank" key shows "--" instead of a number.
		if(dt == null || ! dt.ContainsKey("rank"))
		{
			mRank.text = "--";
		}else
		{
			mRank.text = dt.GetInt("rank") + "";
		}
       

        // The countdown is shown only while the attempt count exceeds MaxAttack_count minus
        // LessAttack_count; with both at 2, any count above 0 shows it.
        if (GlobalData.userInfo.ycls_attack_count > (MaxAttack_count - LessAttack_count))
        {
            mTimeObj.gameObject.SetActive(true);
        }
        else 
        {
            mTimeObj.gameObject.SetActive(false); 
        }

        // Negative times from the server are clamped to 0, and passtime anchors the countdown to
        // this moment.
        time = dt.GetInt("time");
		passtime = Time.time;
        if (time <= 0)
        {
            time = 0;
        }

		mTime.text = Helper.TimeToString(time);
        if (mGA == null)
        {
            mGA = transform.Find("1/g");
        }
        if (mFD == null)
        {
            mFD = transform.Find("1/f");
        }

        UpdateGuanKaInfo(mCurrent, mAgain);

        // Type 0 enables the attack entry and greys the defense one, type 1 the reverse; any other
        // type, such as 3, hides the progress labels and leaves both entries enabled.
        if (GlobalData.ycls.ycls_type == 0)
        {
            UpdateGfState(mGA, true);
            UpdateGfState(mFD, false);
        }
        else if (GlobalData.ycls.ycls_type == 1)
        {
            UpdateGfState(mGA, false);
            UpdateGfState(mFD, true);
        }
        else
        {
            mCurrent.gameObject.SetActive(false);
            mAgain.gameObject.SetActive(false);
            UpdateGfState(mGA, true);
            UpdateGfState(mFD, true);
        }
    }

    /// <summary>
    /// Fills the current-stage label and, when a special reward lies ahead, a label with how many
    /// stages it takes to reach it. Returns that count, or 0 when none is found or the type is
    /// neither 0 nor 1.
    /// </summary>
    int UpdateGuanKaInfo(UILabel Current, UILabel Again)
    {
        int ZjHeroCount = 0;
        if (GlobalData.ycls.ycls_type == 0)
        {
            if (GlobalData.ycls.ycls_attack_id != 0)
            {
                mtollgate2.gameObject.SetActive(false);
                Current.gameObject.SetActive(true);
                Current.text = string.Format(Helper.GetLocalizationValue("ycls_di_guan"), GlobalData.ycls.ycls_attack_id);

                int next = GetNextRewardId(GlobalData.ycls.ycls_attack_id, GlobalData.ycls.ycls_attack_max_id, 1);
                ZjHeroCount = next;
                if (next > 0)
                {
                    Again.gameObject.SetActive(true);
                    Again.text = string.Format(Helper.GetLocalizationValue("ycls_jixu_guan"), next);
                }
                else
                {
                    Again.gameObject.SetActive(false);
                }
            }
            else
            {
                Current.gameObject.SetActive(false);
                Again.gameObject.SetActive(false);

                // mtollgate2 is only toggled on the attack side, shown when no attack stage has
                // been reached yet.
                mtollgate2.gameObject.SetActive(true);
            }
        }
        else if (GlobalData.ycls.ycls_type == 1)
        {
            if (GlobalData.ycls.ycls_defense_id != 0)
            {
                Current.gameObject.SetActive(true);
                Current.text = string.Format(Helper.GetLocalizationValue("ycls_di_guan"), GlobalData.ycls.ycls_defense_id);
                int next = GetNextRewardId(GlobalData.ycls.ycls_defense_id, GlobalData.ycls.ycls_defense_max_id, 0);
                ZjHeroCount = next;
                if (next > 0)
                {
                    Again.gameObject.SetActive(true);
                    Again.text = string.Format(Helper.GetLocalizationValue("ycls_jixu_guan"), next);
                }
                else
                {
                    Again.gameObject.SetActive(false);
                }
            }
            else
            {
                Current.gameObject.SetActive(false);
                Again.gameObject.SetActive(false);
            }
        }
        return ZjHeroCount;
    }

    /// <summary>
    /// Called by BaseUI on its refresh cycle; here it only advances the countdown.
    /// </summary>
    protected override void RefreshUI()//TIme update
    {
        UpdateTime();
    }

    /// <summary>
    /// Works only while the countdown object is visible. Example: time 600 set when Time.time was
    /// 100; at Time.time 160 passCount is 60 and the label shows 540 seconds.
    /// </summary>
    public void UpdateTime()
    {
        if (mTimeObj.gameObject.activeInHierarchy)
        {
			int passCount = (int)(Time.time - passtime);
			int remainTime = time - passCount;
			if(remainTime > 0)
			{
				mTime.text = Helper.TimeToString(time - passCount);
			}else
			{
				// When the countdown expires one attempt count is removed locally. A new
				// 36000-second countdown starts only if the count minus one still exceeds the
				// MaxAttack_count minus LessAttack_count threshold; otherwise the timer is hidden.
				GlobalData.userInfo.ycls_attack_count --;
				if(GlobalData.userInfo.ycls_attack_count - 1 > (MaxAttack_count - LessAttack_count))
				{
					time = 36000;
					passtime = Time.time;
					mTimeObj.gameObject.SetActive(true);
				}else 
				{
					mTimeObj.gameObject.SetActive(false);
				}
				
				mNum.text = GlobalData.userInfo.ycls_attack_count + "/" + MaxAttack_count;
			}
        }
    }

    /// <summary>
    /// is_def 0 searches ListDef and any other value searches ListAtk. Returns the number of stages
    /// from id to the first entry above max that carries a special reward, counting both ends.
    /// Example: id 12, max 10, first match 15 gives 15 - 12 + 1 = 4; no match gives 0.
    /// </summary>
    int GetNextRewardId(int id, int max, int is_def)
    {
        Pve data = null;
        if (is_def == 0)
        {
            data = ListDef.Find(p => p.pve_item_id > max && p.pve_item_id >= id && p.is_specific_reward == 1);
        }
        else
        {
            data = ListAtk.Find(p => p.pve_item_id > max && p.pve_item_id >= id && p.is_specific_reward == 1);
        }
        if (data != null)
        {
            Debug.Log("max" + max);
            Debug.Log("id " + id);
            Debug.Log("p.pve_item_id " + data.pve_item_id);
            Debug.Log("p.is_specific_reward " + data.is_specific_reward);
            return data.pve_item_id - id + 1;
        }
        return 0;
    }

    /// <summary>
    /// The transform's name picks the progress value: "g" reads ycls_attack_max_id, anything else
    /// ycls_defense_max_id. is_nor chooses between the normal and disable children, and the label
    /// inside the visible one is filled.
    /// </summary>
    void UpdateGfState(Transform t,bool is_nor)
    {
        Transform nor = t.Find("normal");
        Transform dis = t.Find("disable");
        Transform renturn = null;
        int max_id = 0;
        if (t.name == "g")
        {
            max_id = GlobalData.ycls.ycls_attack_max_id;
        }
        else
        {
            max_id = GlobalData.ycls.ycls_defense_max_id;
        }
        if (is_nor)
        {
            nor.gameObject.SetActive(true);
            dis.gameObject.SetActive(false);
            renturn = nor;
        }
        else
        {
            nor.gameObject.SetActive(false);
            dis.gameObject.SetActive(true);
            renturn = dis;
        }

        UILabel numb = renturn.Find("Label/numb").GetComponent<UILabel>();
        UILabel zj = renturn.Find("Label/zj").GetComponent<UILabel>();
        Debug.Log("max" + max_id);
        // A max id of 0 means no stage has been cleared on that side, so a start text replaces the
        // stage number.
        if (max_id != 0)
        {
            numb.text = string.Format(Helper.GetLocalizationValue("ycls_di_guan"), max_id);
        }
        else
        {
            numb.text = Helper.GetLocalizationValue("ycls_kstz");
        }
    }
   

    /// <summary>
    /// Closes this page and opens the lineup page with argument 1.
    /// </summary>
    public void HuanZhen(GameObject obj)
    {
        CloseCurrentPage(false, Config.IsDestroy);
        HeroAdjustLineUpUI add = (HeroAdjustLineUpUI)OpenPage(Tags.adjustLineUpUI, true);
        add.Initialize(1);
    }

    /// <summary>
    /// Opens the ranking panel on the division derived from the player's level.
    /// </summary>
    public void LookRank(GameObject obj)
    {
        ShowTab(4);
        mYclsRank.gameObject.SetActive(true);
        mYclsRank.Initialize(YclsRankPage.GetLevelType(GlobalData.userInfo.level));
    }
    public void OnClickBtn(GameObject obj)
    {
        // Button names must be numeric; int.Parse throws on anything else. Clicking the division
        // already shown does nothing.
        int type = int.Parse(obj.name);
        if (mYclsRank.mDivision == type)
        {
            return;
        }
        mYclsRank.Initialize(type);
    }

    /// <summary>
    /// Fills one stage row from a Pve entry. The vs label repeats battle_num on both sides
    /// (battle_num 5 gives "5vs5"), and the button keeps the Pve so OnChallenge can read it back.
    /// </summary>
    void UpdateItem(Transform t,Pve data)
    {
		UILabel difficulty = t.Find ("difficulty/Child").GetComponent<UILabel>();
		UILabel vs = t.Find ("vs").GetComponent<UILabel>();
		UILabel star = t.Find ("star/numb").GetComponent<UILabel>();
		star.text = data.reward_star + "";
		vs.text = GlobalData.ycls.battle_num + "vs" + GlobalData.ycls.battle_num;

		Transform hero = t.Find ("hero");
		CsvData csv = (CsvData)GlobalData.csvTable[data.show_id.ToString()];
		Helper.UpdateHero (hero, csv,0);

		UIButton btn = t.Find ("button").GetComponent<UIButton> ();
		btn.Data = data;
    }

    /// <summary>
    /// Counts the non-zero hero_1 to hero_20 slots, so the result is between 0 and 20.
    /// </summary>
    int GetHeroNum(Pve data)
    {
        int k=0;
        if (data.hero_1 != 0)
        {
           k++;
        }
        if (data.hero_2 != 0)
        {
           k++;
        }
        if (data.hero_3 !=0)
        {
           k++;
        }
        if (data.hero_4 !=0)
        {
            k++;
        }
        if (data.hero_5 !=0)
        {
            k++;
        }
        if (data.hero_6 !=0)
        {
            k++;
        }
        if (data.hero_7 !=0)
        {
            k++;
        }
        if (data.hero_8 !=0)
        {
            k++;
        }
        if (data.hero_9 !=0)
        {
            k++;
        }
        if (data.hero_10 !=0)
        {
            k++;
        }
        if (data.hero_11 !=0)
        {
            k++;
        }
        if (data.hero_12 !=0)
        {
            k++;
        }
        if (data.hero_13 !=0)
        {
            k++;
        }
        if (data.hero_14 !=0)
        {
            k++;
        }
        if (data.hero_15 !=0)
        {
            k++;
        }
        if (data.hero_16 !=0)
        {
            k++;
        }
        if (data.hero_17 !=0)
        {
            k++;
        }
        if (data.hero_18 !=0)
        {
            k++;
        }
        if (data.hero_19 !=0)
        {
            k++;
        }
        if (data.hero_20 !=0)
        {
            k++;
        }
        return k;
    }

    /// <summary>
    /// Keys have the form item_is_def_difficulty, so item 5 on defense reads "5_1_2", "5_1_1" and
    /// "5_1_0". An item id of 0 is treated as stage 1 before any stage is cleared.
    /// </summary>
    void UpdateHeroList(int item_id,int is_def)
    {
        if (item_id == 0)
        {
            item_id = 1;
        }
        string zb = item_id + "_" + is_def+"_";
        Debug.Log(zb);
        Pve[] data = new Pve[] { (Pve)GlobalData.yclsList[zb+"2"], (Pve)GlobalData.yclsList[zb + "1"], (Pve)GlobalData.yclsList[zb+"0"] };
		for (int i=0;i<3;i++)
        {
            // A lookup that yields null hides that row instead of failing in UpdateItem.
            if (data[i] != null)
            {
                UpdateItem(mHeroList[i], data[i]);
                mHeroList[i].gameObject.SetActive(true);
            }
            else
            {
                mHeroList[i].gameObject.SetActive(false);
            }
        }

        Debug.Log("UpdateGuanKaInfoTwo");


        // With no upcoming special reward the current-stage text moves into mCurrent3 and both
        // two-label fields are hidden; otherwise the two-label layout is used.
        int ZjHeroCount = UpdateGuanKaInfo(mCurrent2, mAgain2);
            if (ZjHeroCount <= 0)
            {
                mCurrent3.gameObject.SetActive(true);
                mCurrent3.text = mCurrent2.text;
                mCurrent2.gameObject.SetActive(false);
                mAgain2.gameObject.SetActive(false);
            }
            else
            {
                mAgain2.gameObject.SetActive(true);
                mCurrent2.gameObject.SetActive(true);
                mCurrent3.gameObject.SetActive(false);
            }

    }

    /// <summary>
    /// Writes the eight privilege values as percentages into both label sets, so mInfo and mInfo3
    /// need at least eight entries each. A value of 0.5 shows as "50%".
    /// </summary>
    void UpdateBuff(UserYcls ycls)
    {
        float[] fn = new float[] { ycls.ycls_privilege_0,ycls.ycls_privilege_1,ycls.ycls_privilege_2,ycls.ycls_privilege_3,
                                  ycls.ycls_privilege_4,ycls.ycls_privilege_5,ycls.ycls_privilege_6,ycls.ycls_privilege_7
                                };
		for (int i=0;i < fn.Length; i++)
        {
			mInfo[i].text = (fn[i] * 100) + "%";
			mInfo3[i].text = mInfo[i].text;
		}
    }

    /// <summary>
    /// Shows the privilege choice box only when a choice is pending (ycls_current_privilege_0 not
    /// 0) and the stage entry keyed item_type_0 has is_privilege set. The three pending ids fill
    /// the boxes named "1", "2" and "3".
    /// </summary>
    void UpdatePrivilege(int item_id,int type)
    {
        Debug.Log("item_id = " + item_id);
        Debug.Log("type = " + type);

        if (GlobalData.ycls.ycls_current_privilege_0 == 0)
            return;
        string zb = item_id + "_" + type+"_0";
        if (GlobalData.yclsList.ContainsKey(zb))
        {
            Pve pve = (Pve)GlobalData.yclsList[zb];
            if (pve != null && pve.is_privilege != 0)
            {
                int[] set = new int[] { GlobalData.ycls.ycls_current_privilege_0, GlobalData.ycls.ycls_current_privilege_1, GlobalData.ycls.ycls_current_privilege_2 };
                Transform t = mTab[2].transform.Find("boxs");
                for (int i = 0; i < set.Length; i++)
                {
                    Debug.Log("id:" + set[i]);
                    YclsPrivilege data = (YclsPrivilege)GlobalData.privilegeList[set[i].ToString()];
                    Transform tt = t.Find((i + 1) + "");
                    UpdatePrivilegeInfo(tt, data);
                }
                mTab[2].gameObject.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Draws one privilege option. Effect types 0 and 1 get the mActivity_i tag and a minus sign,
    /// the others mActivity_h and a plus sign; effect type 0 with effect 0.5 reads "-50%".
    /// </summary>
    void UpdatePrivilegeInfo(Transform t, YclsPrivilege d)
    {
      
        UITexture apo = t.Find("tag").GetComponent<UITexture>();
        apo.mainTexture = GetYclsPrivilegeTag(d);

        UILabel nature = t.Find("nature").GetComponent<UILabel>();
        nature.text = Helper.GetLocalizationValue("ycls_privilege_" + d.effect_type);

        string symbol = GetSymbol(d.effect_type);
        
        string numb = symbol + (d.effect * 100) + "%";
        UILabel numbs = t.Find("numb").GetComponent<UILabel>();
        numbs.text = numb;
      
        UILabel star = t.Find("star").GetComponent<UILabel>();
        star.text = string.Format(Helper.GetLocalizationValue("ycls_privilege_star"),d.expend_star);

        UIButton btn = t.Find("buttons").GetComponent<UIButton>();
        btn.Data = d;
        Transform nor = btn.transform.Find("normal");
        Transform dis = btn.transform.Find("disable");
		// The button looks enabled only when the player has enough stars; for example 12 stars
		// against a cost of 10 shows the normal state. ClickBuyStar repeats the check.
		if (GlobalData.ycls.ycls_star >= d.expend_star)
        {
            nor.gameObject.SetActive(true);
            dis.gameObject.SetActive(false);
        }
        else
        {
            nor.gameObject.SetActive(false);
            dis.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Sends an exchange request of type 4 for the privilege stored on the button; with too few
    /// stars only a toast is shown and nothing is sent.
    /// </summary>
    public void ClickBuyStar(GameObject obj)
    {
        UIButton btn = obj.GetComponent<UIButton>();
        YclsPrivilege d = (YclsPrivilege)btn.Data;
		if (GlobalData.ycls.ycls_star >= d.expend_star)
        {
            SFSObject data = new SFSObject();
            data.PutInt("id", d.id);
            data.PutInt("type", 4);
            NetworkManager.Instance.SendRequest(data, "exchange_item_list", true, HandleExchangeItem);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("ycls_privilege_failure"));
        }
    }
    public void OnAttribute()
    {
        mNature.gameObject.SetActive(!mNature.gameObject.activeInHierarchy);
    }
    /// <summary>
    /// On success the server's star total and effect are applied through UpdateEffect. On failure a
    /// tip box keyed by the error code is shown (error 3 reads "Tip_box_exchange_item_3") and the
    /// choice box closes.
    /// </summary>
    void HandleExchangeItem(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error");
        if (sync_error == 0)
        {
            UpdateEffect(dt.GetInt("user_star"), dt.GetInt("effect_type"), dt.GetFloat("effect"));
            UIToast.Create(Helper.GetLocalizationValue("ycls_privilege_succee"));
        }
        else
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_exchange_item_" + sync_error, null, null, null, 1);
            mTab[2].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clears the pending choice so UpdatePrivilege will not reopen the box, stores the server's
    /// star count, and writes the effect into the slot named by effect_type. A type outside 0 to 7
    /// changes no slot, but the stars and labels are still refreshed.
    /// </summary>
    void UpdateEffect(int user_star, int effect_type, float effect)
    {
        Debug.Log("user_star:" + user_star + ",effect_type:" + effect_type + ",effect" + effect);
        GlobalData.ycls.ycls_current_privilege_0 = 0;
        GlobalData.ycls.ycls_star = user_star;
        if (effect_type == 0)
        {
            GlobalData.ycls.ycls_privilege_0 = effect;
        }
        else if (effect_type == 1)
        {
            GlobalData.ycls.ycls_privilege_1 = effect;
        }
        else if (effect_type == 2)
        {
            GlobalData.ycls.ycls_privilege_2 = effect;
        }
        else if (effect_type == 3)
        {
            GlobalData.ycls.ycls_privilege_3 = effect;
        }
        else if (effect_type == 4)
        {
            GlobalData.ycls.ycls_privilege_4 = effect;
        }
        else if (effect_type == 5)
        {
            GlobalData.ycls.ycls_privilege_5 = effect;
        }
        else if (effect_type == 6)
        {
            GlobalData.ycls.ycls_privilege_6 = effect;
        }
        else if (effect_type == 7)
        {
            GlobalData.ycls.ycls_privilege_7 = effect;
        }
        UpdateBuff(GlobalData.ycls);
		UpdateTitle();
        mTab[2].gameObject.SetActive(false);
    }

    string GetSymbol(int effect_type)
    {
        if (Is_Jd(effect_type))
            return "-";
        return "+";
    }

    /// <summary>
    /// Effect types 0 and 1 are the only ones treated this way; GetSymbol and GetYclsPrivilegeTag
    /// both branch on this result.
    /// </summary>
    bool Is_Jd(int effect_type)
    {
        if (effect_type == 0 || effect_type == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    Texture GetYclsPrivilegeTag(YclsPrivilege d)
    {
        if (Is_Jd(d.effect_type))
        {
            return mActivity_i;
        }
        else
        {
            return mActivity_h;
        }
    }
   
    /// <summary>
    /// mPve must be set before the fight starts, because CallBattle and the reward panel read it
    /// rather than the button.
    /// </summary>
    public void OnChallenge(GameObject obj)
    {
        UIButton zb = obj.GetComponent<UIButton>();
        Pve data = (Pve)zb.Data;
        mPve = data;
        ControlFight.mControlFight.OnFight(ControlFight.BattleType.Ycls, data, CallBattle);
    }

    /// <summary>
    /// The result is unboxed as an int. A win (1) while ycls_type is not 3 redraws the stage list;
    /// every other case shows a toast and hands control to EventPage.
    /// </summary>
    public void CallBattle(object obj)
    {
        int is_win = (int)obj;
        Pve pveData = mPve;
        if (GlobalData.ycls.ycls_type != 3 && is_win == 1)
        {
            // If the fight data lacks the flag it counts as true, so only the stage's own
            // is_specific_reward decides. The reward panel opens only when both are set; otherwise
            // the privilege choice is offered directly.
            bool is_specific_reward = true;
            if (ControlFight.mControlFight.mData.ContainsKey("is_specific_reward"))
            {
                is_specific_reward = ControlFight.mControlFight.mData.GetBool("is_specific_reward");
            }
            else
            {
                Debug.Log("is_specific_reward = null");
            }
            Debug.Log("is_specific_reward = " + is_specific_reward);
            
			UpdateTitle();

            if (GlobalData.ycls.ycls_type == 0)
            {
                UpdateHeroList(GlobalData.ycls.ycls_attack_id, 0);
                UpdateBuff(GlobalData.ycls);
                if (pveData.is_specific_reward != 0 && is_specific_reward)
                {
                    OpenPrivilegeReward();
                }
                else
                {
                    UpdatePrivilege(GlobalData.ycls.ycls_attack_id, GlobalData.ycls.ycls_type);
                }
            }
            else
            {
                UpdateHeroList(GlobalData.ycls.ycls_defense_id, 1);
                UpdateBuff(GlobalData.ycls);
                if (pveData.is_specific_reward != 0 && is_specific_reward)
                {
                    OpenPrivilegeReward();
                }
                else
                {
                    UpdatePrivilege(GlobalData.ycls.ycls_defense_id, GlobalData.ycls.ycls_type);
                }
            }
        }
        else
        {
            // 2 selects one localized message and any other value the other; either way
            // EventPage.OnYclsAction is called through the cached page table.
            if (is_win == 2)
            {
                UIToast.Create(Helper.GetLocalizationValue("ycls_shibai"));
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("ycls_chenggong"));
            }
            EventPage ep = (EventPage)cachedtagUITable[Tags.eventPage];
            ep.OnYclsAction(null);
        }
    }

    /// <summary>
    /// Opens the special reward panel with the stage's gold and silver amounts, then lays out its
    /// item rewards.
    /// </summary>
    void OpenPrivilegeReward()
    {
        mTab[4].gameObject.SetActive(true);
        mTab[4].Find("gold/Label").GetComponent<UILabel>().text = mPve.specific_gold + "";
        mTab[4].Find("silver/Label").GetComponent<UILabel>().text = mPve.specific_silver + "";
        UpdatePrivilegeInfo();
    }

    /// <summary>
    /// Lays out up to five reward slots under m5uigrid. Each slot reuses the child named by its
    /// index or loads the prefab once, and is placed at x = 60 + i * 142 (slot 2 lands at 344).
    /// Slots past the reward count are hidden, not destroyed.
    /// </summary>
    void UpdatePrivilegeInfo()
    {
        List<EnBattleReward> BR = SetListEnBattleRewardData();
        for (int i = 0; i < 5; i++)
        {
            Transform tsec = m5uigrid.transform.Find(i + "");
            if (i < BR.Count)
            {
                GameObject ttt = null;
                if (tsec == null)
                {
                    ttt = Instantiate(Resources.Load("Prefabs/UI/item/ycls_privilege_reward")) as GameObject;
                }
                else
                {
                    ttt = tsec.gameObject;
                }

                ttt.name = i + "";
                ttt.transform.parent = m5uigrid.transform;
                ttt.transform.localPosition = new Vector3(60 + i * 142, 0, 0);
                ttt.transform.localScale = Vector3.one;
                ttt.SetActive(true);
                UpdatePrivilegeItem(ttt.transform, i, BR[i]);
            }
            else
            {
                Debug.Log("sssssss" + i);
                if (tsec != null)
                {
                    tsec.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Only non-zero item ids are added, in order 1 to 5, so the list is compacted: if item 2 is 0,
    /// item 3 fills the second slot.
    /// </summary>
    List<EnBattleReward> SetListEnBattleRewardData()
    {
        List<EnBattleReward> BR = new List<EnBattleReward>();
        if (mPve.specific_item_1 != 0)
        {
            BR.Add(SetnBattleRewardData(mPve.specific_item_1, mPve.specific_type_1, mPve.specific_num_1));
        }
        if (mPve.specific_item_2 != 0)
        {
            BR.Add(SetnBattleRewardData(mPve.specific_item_2, mPve.specific_type_2, mPve.specific_num_2));
        }
        if (mPve.specific_item_3 != 0)
        {
            BR.Add(SetnBattleRewardData(mPve.specific_item_3, mPve.specific_type_3, mPve.specific_num_3));
        }
        if (mPve.specific_item_4 != 0)
        {
            BR.Add(SetnBattleRewardData(mPve.specific_item_4, mPve.specific_type_4, mPve.specific_num_4));
        }
        if (mPve.specific_item_5 != 0)
        {
            BR.Add(SetnBattleRewardData(mPve.specific_item_5, mPve.specific_type_5, mPve.specific_num_5));
        }
        return BR;
    }
    EnBattleReward SetnBattleRewardData(int id,int type,int num)
    {
        EnBattleReward ZB = new EnBattleReward();
        ZB.object_id = id;
        ZB.object_type = type;
        ZB.num = num;
        return ZB;
    }

    /// <summary>
    /// object_type 0 draws a hero, 1 an item and 2 an equipment piece, each from its own table
    /// keyed by id as a string. Any other type leaves the slot's children as they were.
    /// </summary>
    void UpdatePrivilegeItem(Transform t, int i, EnBattleReward data)
    {
        Transform[] tt = new Transform[3];
        tt[0] = t.Find("Hero");
        tt[1] = t.Find("Item");
        tt[2] = t.Find("Equip");
        if (data.object_type == 0)
        {
            CsvData csv = (CsvData)GlobalData.csvTable[data.object_id.ToString()];
            Helper.UpdateHero(tt[0], csv,0);
        }
        else if (data.object_type == 1)
        {
            Item csv = (Item)GlobalData.ItemList[data.object_id.ToString()];
            Helper.UpdateItem(tt[1], csv, 0);
        }
        else if (data.object_type == 2)
        {
            Equipment csv = (Equipment)GlobalData.equipmentList[data.object_id.ToString()];
            Helper.UpdateEquip(tt[2], csv);
        }
    }

    /// <summary>
    /// Closing the reward panel leads into the privilege choice for the current side, which
    /// UpdatePrivilege may still skip if nothing is pending.
    /// </summary>
    public void OnClosePrivilege(GameObject obj)
    {
        Debug.Log("mTab[4],Close");
        mTab[4].gameObject.SetActive(false);

        Debug.Log("GlobalData.ycls.ycls_type" + GlobalData.ycls.ycls_type);
        Debug.Log("mPve.is_privilege" + mPve.is_privilege);

        if (GlobalData.ycls.ycls_type == 0)
        {
            UpdatePrivilege(GlobalData.ycls.ycls_attack_id, GlobalData.ycls.ycls_type);
        }
        else
        {
            UpdatePrivilege(GlobalData.ycls.ycls_defense_id, GlobalData.ycls.ycls_type);
        }
    }
    /// <summary>
    /// Toggles the clicked object itself, so an info popup wired to this handler hides itself when
    /// clicked.
    /// </summary>
    public void LookInfo(GameObject obj)
    {
        obj.gameObject.SetActive(!obj.activeInHierarchy);
    }

}
