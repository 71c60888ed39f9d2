/*
 * Runs the hero inherit page: Initialize receives the two heroes, sets canInherit, fills both card
 * slots and shows the silver cost. The start button checks the heroes and silver and asks for
 * confirmation when their skills differ by name_key, after which StartInherit deducts silver and
 * sends the inherit request. HandleInherit toasts error codes or, on success, drops one hero,
 * refreshes the other from the server and enables mAnimator. StartAnimation, registered as
 * mInheritAnimation's end callback, plays an effect, empties the buttons[2] slot and 1.6 seconds
 * later shows the new skill in buttons[1].
 */
using UnityEngine;
using System.Collections;

public class InheriteUI : BaseUI {
    public Texture[] texes;
    /// <summary>
    /// Shown in the buttons[2] slot (UpdateHero type 1); set to null after a successful inherit.
    /// </summary>
    public UserHero inheritHero;
    /// <summary>
    /// Shown in the buttons[1] slot (UpdateHero type 2); its grade and level pick the cost row, and
    /// a successful inherit overwrites it with the server's copy.
    /// </summary>
    public UserHero beInheritHero;
    /// <summary>
    /// These four are zeroed in Initialize and then filled by reference by CheckCanWxSkillInherit.
    /// </summary>
    private int five_id_1;
    private int five_lv_1;
    private int five_id_2;
    private int five_lv_2;
    private bool canInherit;

    private UserHero newHero;

    /// <summary>
    /// Bound in OnEnable to the InheriteGuide component's Inherite method and invoked at the end of
    /// StartAnimation.
    /// </summary>
    public NewGuide.VoidDel mNewGuide;

    public Animator mAnimator;

    private GameObject EFF_modify;

    public UserHero beginHero;

    public InheritAnimation mInheritAnimation;

    protected override void OnEnable()
    {
        mNewGuide = new NewGuide.VoidDel(NewGuideMain.Instance.gameObject.GetComponent<InheriteGuide>().Inherite);
        // Keeps mAnimator stopped at the same resting transform that InheritAnimation.EndAnimation
        // restores, with zero y scale, until a successful inherit enables it.
        mAnimator.enabled = false;
        mAnimator.transform.localPosition = new Vector3(-1.367661f, 0.9090439f, -5f);
        mAnimator.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        mAnimator.transform.localScale = new Vector3(0.242f, 0f, 0.295f);

        base.OnEnable();
        base.Initialize();
        // buttons[0] returns, buttons[1] and buttons[2] are the two hero slots, buttons[3] starts
        // the inherit.
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[1]).onClick += OnSelectHeroAction;
        UIEventListener.Get(buttons[2]).onClick += OnSelectHeroAction;
        UIEventListener.Get(buttons[3]).onClick += OnStartQianXiuAction;
    }

    protected override void OnDisable()
    {
        // The effect and the card transform are reset here so a page closed mid-animation reopens
        // in its resting state.
        if (EFF_modify != null)
        {
            DestroyObject(EFF_modify.gameObject);
            EFF_modify = null;
        }
        mAnimator.enabled = false;
        mAnimator.transform.localPosition = new Vector3(-1.367661f, 0.9090439f, -5f);
        mAnimator.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        mAnimator.transform.localScale = new Vector3(0.242f, 0f, 0.295f);
        base.OnDisable();
    }

    /// <summary>
    /// Closes this page, reopens the previous one and refreshes it by its tag; the lineup page also
    /// gets beginHero back as its selected hero.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        BaseUI tempUI = OpenPreviousPage();
        if (GetLastPageTag() == Tags.heroLineUpUI)
        {
            HeroLineUpUI tempSc = (HeroLineUpUI)tempUI;
            tempSc.selectedHero = beginHero;
            tempSc.Initialize();
        }
        else if (GetLastPageTag() == Tags.heroBagPage)
        {
            HeroBagUI tempSc = (HeroBagUI)tempUI;
            tempSc.Initialize();
        }
    }

    private void OnSelectHeroAction(GameObject sender)
    {
        // Opens the hero bag for choosing; the clicked object's name picks the slot number passed
        // along: Card_1 gives 2, Card_2 gives 1, any other name gives 0.
        CloseCurrentPage(false, false);
        HeroBagInheritUI heroBagInheriteSc = (HeroBagInheritUI)OpenPage(Tags.heroBagInheritUI, true);
        string pos = sender.name;
        int intPos = 0;
        if (pos == "Card_1")
        {
            intPos = 2;
        }
        else if (pos == "Card_2")
        {
            intPos = 1;
        }
        heroBagInheriteSc.Initialize(inheritHero, beInheritHero, intPos);
    }

    /// <summary>
    /// Checks run in order: canInherit, both heroes present, enough silver, then a skill clash; the
    /// first failing check shows its own toast and stops.
    /// </summary>
    private void OnStartQianXiuAction(GameObject sender)
    {

        if (canInherit)
        {
            if (inheritHero != null && beInheritHero != null)
            {
                // Cost is read from the same star row that Initialize shows, from beInheritHero's
                // grade and level; the tutorial shows and charges 0.
                StarLevel starLevel = (StarLevel)GlobalData.starLevelList[beInheritHero.hero.grade + "_" + beInheritHero.level];
                int cost = NewGuideMain.Instance.IsGuideEnd ? starLevel.inherit_cost_silver : 0;
                // While the tutorial runs the silver check is skipped entirely, so the request
                // goes out even with too little silver.
                if (Helper.CheckResourceIsEnough(1, cost) || !NewGuideMain.Instance.IsGuideEnd)
                {
                    // The cost travels in key c so StartInherit reads the same amount whether
                    // called directly or as the tip box's callback.
                    Sfs2X.Entities.Data.ISFSObject toast = Sfs2X.Entities.Data.SFSObject.NewInstance();
                    toast.PutInt("c", cost);
                    bool inheritNow = true;
                    // Confirmation is asked only when both heroes have a skill id above 0 and the
                    // skills' name_key differ; the same name_key at different levels goes straight
                    // through.
                    if (beInheritHero.wx_skill_id > 0 && inheritHero.wx_skill_id > 0)
                    {
                        WxSkill s1 = (WxSkill)GlobalData.WxSkilList[beInheritHero.wx_skill_id.ToString()];
                        WxSkill s2 = (WxSkill)GlobalData.WxSkilList[inheritHero.wx_skill_id.ToString()];
                        if (s1.name_key != s2.name_key)
                        {
                            inheritNow = false;
                            // Format arguments are beInheritHero's skill name and level, then
                            // inheritHero's; StartInherit and toast go to the tip box as its
                            // callback and data.
                            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", string.Format(Helper.GetLocalizationValue("inherit_protect_hint"), s1.name, s1.level, s2.name, s2.level), toast, 
                                                         StartInherit, null, 1, null);
                        }
                    }
                    if (inheritNow)
                    {
                        StartInherit(toast);
                    }
                }
                else
                {
                    UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_12"));
                }
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_11"));
            }
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_10"));
        }
    }

    /// <summary>
    /// Silver is deducted from the local count before the request is sent, and HandleInherit
    /// receives the server's reply.
    /// </summary>
    void StartInherit(Sfs2X.Entities.Data.ISFSObject dt)
    {
        int cost = dt.GetInt("c");
        GlobalData.userInfo.silver_count -= cost;
        base.Initialize();
        int id_1 = inheritHero.id;
        int id_2 = beInheritHero.id;
        Sfs2X.Entities.Data.ISFSObject objSFS = Sfs2X.Entities.Data.SFSObject.NewInstance();
        objSFS.PutInt("id_1", id_1);
        objSFS.PutInt("id_2", id_2);
        NetworkManager.Instance.SendRequest(objSFS, Comands.inherit, true, HandleInherit);
    }

    public void Initialize(UserHero uh_1, UserHero uh_2)
    {
        mAnimator.enabled = true;
        mAnimator.enabled = false;
        base.Initialize();

        // Registers StartAnimation so it runs when mInheritAnimation reports the end of its
        // animation.
        mInheritAnimation.mEndDel = StartAnimation;
 
        inheritHero = uh_1;
        beInheritHero = uh_2;
        five_id_1 = 0;
        five_lv_1 = 0;
        five_id_2 = 0;
        five_lv_2 = 0;
        canInherit = CheckCanWxSkillInherit(ref five_id_1, ref five_lv_1, ref five_id_2, ref five_lv_2, uh_1, uh_2);
        UpdateHero(2);
        UpdateHero(1);
        // When inheriting is not allowed the cost label just reads 0 and keeps whatever color it
        // had.
        if (!canInherit)
        {
            labels[0].text = "0";
        }
        else
        {
            // Row key is grade, underscore, level: grade 3 at level 10 reads row 3_10.
            StarLevel starLevel = (StarLevel)GlobalData.starLevelList[beInheritHero.hero.grade + "_" + beInheritHero.level];
            // Red only when the cost exceeds current silver: cost 500 with 400 silver is red, with
            // exactly 500 it stays white.
            if (starLevel.inherit_cost_silver > GlobalData.userInfo.silver_count) {
                labels[0].color = Color.red;
            }
            else {
                labels[0].color = Color.white;
            }
            
            // During the tutorial the label shows 0 in white whatever the real cost, matching the
            // 0 charged at the start button.
            if (NewGuideMain.Instance.IsGuideEnd)
            {
                labels[0].text = starLevel.inherit_cost_silver.ToString();
            }
            else
            {
                labels[0].text = "0";
                labels[0].color = Color.white;
            }
        }
    }
    /// <summary>
    /// Fills one slot: type 2 uses buttons[1] and beInheritHero, type 1 uses buttons[2] and
    /// inheritHero, whose picture, frame and element icon sit on the rotating effect card while its
    /// stats stay under Card.
    /// </summary>
    void UpdateHero(int type)
    {
        UserHero uh = null;
        Transform emtryCardTrans = null;
        Transform cardTopTrans = null;
        UITexture cardIcon = null;
        UITexture cardBg = null;
        UISprite five_elementIcon = null;
        Transform cardTopTrans_2 = null;
        

        if (type == 2)
        {
            uh = beInheritHero;
            emtryCardTrans = buttons[1].transform;
            cardTopTrans = emtryCardTrans.Find("Card");
            cardIcon = cardTopTrans.Find("Card/card").GetComponent<UITexture>();
            cardBg = cardTopTrans.Find("Card/cardbg").GetComponent<UITexture>();
            five_elementIcon = cardTopTrans.Find("Card/five_element").GetComponent<UISprite>();

        }
        else if (type == 1)
        {
            uh = inheritHero;
            emtryCardTrans = buttons[2].transform;
            cardTopTrans = emtryCardTrans.Find("Card");
            cardTopTrans_2 = buttons[2].transform.Find("Effect_chuancheng/GameObject/kapai_rotate/Card");
            cardIcon = cardTopTrans_2.Find("card").GetComponent<UITexture>();
            cardBg = cardTopTrans_2.Find("cardbg").GetComponent<UITexture>();
            five_elementIcon = cardTopTrans_2.Find("five_element").GetComponent<UISprite>();
        }
        GameObject titleSprite = emtryCardTrans.Find("Sprite").gameObject;
        UITexture emptyFrame = emtryCardTrans.Find("frame").GetComponent<UITexture>();
       
        Debug.Log("uh" + uh + ",type" + type);
        // An empty slot hides the card (and, for type 1, the effect card), shows the title sprite
        // and frame texes[0]; a filled one uses texes[1].
        if (uh == null)
        {
            Debug.Log(cardTopTrans);
            
            cardTopTrans.gameObject.SetActive(false);
            titleSprite.SetActive(true);
            emptyFrame.mainTexture = texes[0];
            Debug.Log("sss");
            if (type == 1)
            {
                cardTopTrans_2.gameObject.SetActive(false);
            }
        }
        else
        {
            
            cardTopTrans.gameObject.SetActive(true);
            titleSprite.SetActive(false);
            emptyFrame.mainTexture = texes[1];
            if (type == 1)
            {
                cardTopTrans_2.gameObject.SetActive(true);
            }
            CsvData hero = uh.hero;
            BaseUI.UpdateCard(hero.card, cardIcon, new Vector3(280, 280, 1));
            // cardFrames is indexed by grade minus one, so grade 1 uses cardFrames[0].
            cardBg.mainTexture = UIManager.Instance.cardFrames[hero.grade - 1];
            SetHeroFiveElementIcon(hero, five_elementIcon,2);
            UILabel ap_value_lab = cardTopTrans.Find("ap/Label_2").GetComponent<UILabel>();
            UILabel dp_value_lab = cardTopTrans.Find("dp/Label_2").GetComponent<UILabel>();
            int apv = 0;
            int dpv = 0;
            int propertyType = 0;
            // Hero type 0 reads properties with mode 1, types 1, 2 and 4 with mode 2, and any
            // other type, such as 3, with mode 0.
            if (uh.type == 0)
                propertyType = 1;
            else if (uh.type == 1 || uh.type == 2 || uh.type == 4)
                propertyType = 2;
            Helper.GetUserHeroProperties(ref apv, ref dpv, uh, propertyType);
            ap_value_lab.text = apv.ToString();
            dp_value_lab.text = dpv.ToString();

            UILabel skill_lbl = cardTopTrans.Find("skill_label/Label_2").GetComponent<UILabel>();
            UILabel skill_lv_lbl = cardTopTrans.Find("skill_label/Label_3").GetComponent<UILabel>();
            WxSkill wxskill = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id.ToString()];
            if (wxskill == null)
            {
                skill_lbl.text = string.Empty;
                skill_lv_lbl.text = string.Empty;
            }
            else
            {
                skill_lbl.text = wxskill.name;
                // Level shows with an Lv prefix: level 3 reads Lv3.
                skill_lv_lbl.text = "Lv" + wxskill.level;
            }
        }
    }
    

    void HandleInherit(Sfs2X.Entities.Data.ISFSObject dt)
    {
        // Codes 2, 3 and 4 show their toasts and change nothing; any other value, including 0,
        // counts as success.
        int result = dt.GetInt("sync_error");

        if (result == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_9"));
        }
        else if (result == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_10"));
        }
        else if (result == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_12"));
        }
        else
        {

            // On success the hero named by del_id leaves the global list and this page's
            // inheritHero is cleared.
            int del_id = dt.GetInt("del_id");
            Helper.DeleteUserHeroById(del_id, GlobalData.UserHeroList);
            inheritHero = null;

            Sfs2X.Entities.Data.ISFSObject hero_2 = dt.GetSFSObject("hero_2");
            newHero = new UserHero(hero_2);
            Helper.UpdateUserHeroById(newHero, GlobalData.UserHeroList);
			// beInheritHero takes the server's data through CopyFrom instead of being reassigned;
			// enabling mAnimator then starts the card animation.
			beInheritHero.CopyFrom(newHero);
            mAnimator.enabled = true;
        }
    }


    public void StartAnimation()
    {
        Transform effTrans = buttons[2].transform.Find("Effect_chuancheng");
        // Setting transform.parent keeps world position, so the prefab's own local position and
        // scale are saved before parenting and written back after.
        EFF_modify = Instantiate(Resources.Load("Effect1/Per/EFF_modify")) as GameObject;
        Vector3 modifyPos = EFF_modify.transform.localPosition;
        Vector3 modifyScale = EFF_modify.transform.localScale;
        EFF_modify.transform.parent = effTrans.transform;
        EFF_modify.transform.transform.localPosition = modifyPos;
        EFF_modify.transform.transform.localScale = modifyScale;
        EFF_modify.gameObject.SetActive(true);
        // The buttons[2] slot, whose hero was consumed, loses its stat and skill text and shows
        // the empty frame and title sprite.
        Transform cardTopTrans = buttons[2].transform.Find("Card");
        UILabel skill_lbl = cardTopTrans.Find("skill_label/Label_2").GetComponent<UILabel>();
        UILabel skill_lv_lbl = cardTopTrans.Find("skill_label/Label_3").GetComponent<UILabel>();
        UILabel ap_value_lab = cardTopTrans.Find("ap/Label_2").GetComponent<UILabel>();
        UILabel dp_value_lab = cardTopTrans.Find("dp/Label_2").GetComponent<UILabel>();
        skill_lbl.text = string.Empty;
        skill_lv_lbl.text = string.Empty;
        ap_value_lab.text = string.Empty;
        dp_value_lab.text = string.Empty;

        Transform cardTopTrans_2 = cardTopTrans.Find("Effect_chuancheng/GameObject/kapai_rotate/Card");

        UITexture  titleTexture = buttons[2].transform.Find("frame").GetComponent<UITexture>();
        titleTexture.mainTexture = texes[0];
        GameObject titleSprite = buttons[2].transform.Find("Sprite").gameObject;
        titleSprite.gameObject.SetActive(true);
        // The guide callback fires right away, without waiting for the coroutine's 1.6 second
        // delay.
        StartCoroutine(PlayAni());
        if (mNewGuide != null)
        {
            mNewGuide();
        }
    }

    /// <summary>
    /// After 1.6 seconds shows beInheritHero's updated skill name and level in the buttons[1] slot;
    /// a null lookup blanks both labels.
    /// </summary>
    public IEnumerator PlayAni()
    {
        yield return new WaitForSeconds(1.6f);
        Debug.Log("Test");
        Transform cardTopTrans = buttons[1].transform.Find("Card");
        UILabel skill_lbl = cardTopTrans.Find("skill_label/Label_2").GetComponent<UILabel>();
        UILabel skill_lv_lbl = cardTopTrans.Find("skill_label/Label_3").GetComponent<UILabel>();
        WxSkill wxskill = (WxSkill)GlobalData.WxSkilList[beInheritHero.wx_skill_id.ToString()];
        if (wxskill == null)
        {
            skill_lbl.text = string.Empty;
            skill_lv_lbl.text = string.Empty;
        }
        else
        {
            skill_lbl.text = wxskill.name;
            skill_lv_lbl.text = "Lv" + wxskill.level;
        }
        
    }

    /// <summary>
    /// Flips by activeInHierarchy, so an object active under an inactive parent is set active again
    /// rather than hidden.
    /// </summary>
    public void LookInfo(GameObject obj)
    {
        obj.gameObject.SetActive(!obj.activeInHierarchy);
    }
}
