/*
 * Holds the shared state and scene references that every guide reads through the lazily found
 * singleton Instance. Tutorial and step progress are not stored here; they are read and written
 * through GlobalData.userInfo. ControlEvents starts the guide component on this GameObject that
 * matches Complete_tutorial, or re-runs the current guide through UpPage when one is already
 * running. UpLv starts DbattleGuide after a Pve battle whose Result is 0, once all numbered guides
 * are done. Isbool and mType are set before each Init so that MainControl and UpPage act on the
 * new guide.
 */
using System.Collections.Generic;
using UnityEngine;
public class NewGuideMain:MonoBehaviour
{
    /// <summary>
    /// Values 0 to 7 equal the Complete_tutorial number that ControlEvents maps to each guide;
    /// DbattleGuide is set only by UpLv.
    /// </summary>
    public enum Type
    {
        NoGuide=-1,
        PveGuide = 0,         //pve引导
        HireGuide = 1,        // 酒馆引导
        HeroAddGuide = 2,     // 英雄添加引导
        EquipAddGuide = 3,    // 装备添加引导
        HeroUpgradeGuide = 4,    // 英雄升级引导
        BuildingGuide = 5,       // 建筑引导
        PlunderGuide = 6,        // 掠夺引导
        InheriteGuide = 7,        //传承引导
        DbattleGuide =8,          // 只用于第一次的pve战斗
    }
    /// <summary>
    /// Filled on the first access to Instance and reused afterwards.
    /// </summary>
    static NewGuideMain s_instance = null;

    public GameObject mJiantou;
    /// <summary>
    /// Indices 0 and 1 are the dialog panels, and 2 is the overlay that holds the highlight copies
    /// and mDepth, as NewGuide uses them.
    /// </summary>
    public GameObject[] mObjList;
    public GameObject mBtn;
    /// <summary>
    /// The highlight: NewGuide.Depth and Tip use its BoxCollider, UIWidget, UITexture and UIPanel.
    /// </summary>
    public BoxCollider mDepth;

    /// <summary>
    /// Replaced by each guide's Init and indexed by Complete_Step.
    /// </summary>
    public List<GuideData> GuideDataList;
    public GuideData mGuideData;
    /// <summary>
    /// Set by NewGuide.Depth for the current highlight step and cleared by MainControl and
    /// CleanData.
    /// </summary>
    public UIButton mBtnNext;

    

    public GameObject mTran_back;

    public GameObject mMain;
    /// <summary>
    /// Gate for MainControl and UpPage. It is set when a guide starts or resumes and cleared by
    /// CleanData.
    /// </summary>
    public bool Isbool;

    public Type mType = Type.NoGuide;
    private bool IsGuide;

    /// <summary>
    /// True once Complete_tutorial reaches 8, the value after the last numbered guide, 7,
    /// completes.
    /// </summary>
    public bool IsGuideEnd
    {
        get 
        {
            if ( Instance.Complete_tutorial >= 8)
                return true;
            else
                return false;
        }

    }

    public bool IsGuideIng
    {
        get { return this.IsGuide; }
        set {
            // mTran_back is toggled only when the value actually changes.
            if ( this.IsGuide != value )
            {
                this.mTran_back.gameObject.SetActive( value );
            }
            this.IsGuide = value;
        }

    }

    public int Complete_tutorial
    {
        get
        {
            // Reads and writes go straight to GlobalData.userInfo, so progress changes there as
            // soon as it changes here.
            return GlobalData.userInfo.complete_tutorial;
        }
        set
        {
            GlobalData.userInfo.complete_tutorial = value;
        }

    }
    public int Complete_Step
    {
        get
        {
            return GlobalData.userInfo.complete_step;
        }
        set
        {
            GlobalData.userInfo.complete_step = value;
        }

    }

    public void ControlEvents()
    {
        Debug.Log("IsGuide" + IsGuide+ "Complete_tutorial" + Complete_tutorial);
            // Each branch sets Isbool before Init, because Init calls MainControl, which returns
            // early while Isbool is false.
            if (IsGuide== false) {
            
                if (this.Complete_tutorial == 0) {
                Instance.Isbool = true;

                this.IsGuideIng = true;
                this.mType = Type.PveGuide;
                
                this.gameObject.GetComponent<PveGuide>().Init();
            } else if (this.Complete_tutorial == 1) {
                Instance.Isbool = true;

                this.IsGuideIng = true;
                this.mType = Type.HireGuide;
                this.gameObject.GetComponent<HireGuide>().Init();
            } else if (this.Complete_tutorial == 2) {
                Instance.Isbool = true;
                this.IsGuideIng = true;
                this.mType = Type.HeroAddGuide;
                this.gameObject.GetComponent<HeroAddGuide>().Init();
            } else if (this.Complete_tutorial == 3) {
                Instance.Isbool = true;
                this.IsGuideIng = true;
                this.mType = Type.EquipAddGuide;
                this.gameObject.GetComponent<EquipAddGuide>().Init();
            } else if (this.Complete_tutorial == 4 && GlobalData.userInfo.level >= 3) {
                Instance.Isbool = true;
                this.IsGuideIng = true;
                this.mType = Type.HeroUpgradeGuide;
                this.gameObject.GetComponent<HeroUpgradeGuide>().Init();
            } else if (this.Complete_tutorial == 5 && GlobalData.userInfo.level >= 5) {
                Instance.Isbool = true;
                this.IsGuideIng = true;
                this.mType = Type.BuildingGuide;
                this.gameObject.GetComponent<BuildingGuide>().Init();
            } else if (this.Complete_tutorial == 6) {
                Instance.Isbool = true;
                this.IsGuideIng = true;
                this.mType = Type.PlunderGuide;
                this.gameObject.GetComponent<PlunderGuide>().Init();
            } else if (this.Complete_tutorial == 7) {
                Instance.Isbool = true;
                this.IsGuideIng = true;
                this.mType = Type.InheriteGuide;
                this.gameObject.GetComponent<InheriteGuide>().Init();
            }
            }
        else
        {
            // With a guide already running, the current guide's MainEvent runs again through
            // UpPage.
            if (Instance.IsGuideIng)
            {
                Instance.Isbool = true;
                this.UpPage();
            }
          
            

        }
      

    }

    public static NewGuideMain Instance
    {
        get
        {
            if ( s_instance == null )
            {
                // FindObjectOfType returns null when no NewGuideMain exists, and the lookup is
                // then tried again on the next access.
                s_instance = FindObjectOfType( typeof( NewGuideMain ) ) as NewGuideMain;
            }
            return s_instance;
        }
    }

    public static void UpLv()
    {
        Debug.Log( "UpLv:" + GlobalData.userInfo.level );
        // Requires all eight numbered guides finished and a Pve battle; otherwise this falls back
        // to ControlEvents. If this check passes but an inner check fails, nothing starts.
        if ( Instance.Complete_tutorial == 8 && ControlFight.mControlFight.mType == ControlFight.BattleType.Pve )
        {
            PveItemUI instancePveItemUI = (PveItemUI)BaseUI.cachedtagUITable[Tags.pveItemUI];

            // Result 0 and an mType other than DbattleGuide are required, so the guide is not
            // started again while it is already set.
            if ( instancePveItemUI != null && Instance != null && ControlFight.mBattleData != null && Instance.mType != Type.DbattleGuide && ControlFight.mBattleData.Result == 0 )
            {
                Transform child = instancePveItemUI.uigrid[instancePveItemUI.m_index].transform.Find(instancePveItemUI.m_BtnName + string.Empty);
                if ( child != null )
                {
                    Transform Button_fight = child.transform.Find("Button_fight");
                    if ( Button_fight != null )
                    {
                        UIButton ub = Button_fight.gameObject.GetComponent<UIButton>();
                        if ( ub != null )
                        {
                            Pve mPve = (Pve)ub.Data;
                            // The guide starts only for a Pve entry whose is_def equals 1.
                            if ( mPve != null && mPve.is_def == 1 )
                            {
                                Instance.Isbool = true;

                                Instance.IsGuideIng = true;
                                Instance.mType = Type.DbattleGuide;

                                // The scene path counts from 1: with m_index 0 it reads
                                // centre/1/uigrid1/, followed by the button name and /D/obj.
                                int index = instancePveItemUI.m_index + 1;
                                string GoName = "Panel_contents/PveItemUI/centre/" + index + "/uigrid" + index + "/" + instancePveItemUI.m_BtnName + "/D/obj";

                                Debug.Log( GoName );
                                Instance.gameObject.GetComponent<DbattleGuide>().Init( GoName );
                            }
                        }
                    }

                }
            }
        }
        else
        {

            Instance.ControlEvents();
            
        }

    }
    public void UpPage()
    {
        
        // Does nothing while Isbool is false; NoGuide and DbattleGuide match no branch.
        if ( Isbool )
        {
            if ( this.mType == Type.PveGuide )
            {
                this.gameObject.GetComponent<PveGuide>().MainEvent();
            }
            else if ( this.mType == Type.HireGuide )
            {
                this.gameObject.GetComponent<HireGuide>().MainEvent();
            }
            else if ( this.mType == Type.HeroAddGuide )
            {
                this.gameObject.GetComponent<HeroAddGuide>().MainEvent();
            }
            else if ( this.mType == Type.EquipAddGuide )
            {
                this.gameObject.GetComponent<EquipAddGuide>().MainEvent();
            }
            else if ( this.mType == Type.HeroUpgradeGuide )
            {
                this.gameObject.GetComponent<HeroUpgradeGuide>().MainEvent();
            }
            else if ( this.mType == Type.BuildingGuide )
            {
                this.gameObject.GetComponent<BuildingGuide>().MainEvent();
            }
            else if ( this.mType == Type.PlunderGuide )
            {
                this.gameObject.GetComponent<PlunderGuide>().MainEvent();
            }
            else if ( this.mType == Type.InheriteGuide )
            {
                this.gameObject.GetComponent<InheriteGuide>().MainEvent();
            }
        }
    }
    
}
