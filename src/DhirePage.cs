/*
 * Runs the premium hire screen: a button sends a hire request, the server response fills a
 * vertical reel of 30 hero cards, and the reel spins until the won hero stops at the centre, after
 * which a full-screen result card appears. HandleDhire parses the response into three parts: the
 * reel list, the won hero, and a queue of further heroes from a multi-hire. UpdateHireResult fills
 * the reel and sets startMove, and Update then runs StartQuickMove, then StartSlowDownSpeed, then
 * PopUpHireResultPage. Dismissing the result card calls UpdateUI, which adds the hero to a
 * scrolling strip and, after a delay, spins again for the next queued hero until the queue is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class DhirePage : BaseUI
{
    public Transform displayAreaTrans;
    public GameObject displayHeroPrefab;
    /// <summary>
    /// Reel card transforms; card i starts at y = (29 - i) * step, so the 30 cards stack 140 apart
    /// from 4060 down to 0 and the whole reel spans 30 * 140 = 4200 units, the wrap distance used
    /// while moving.
    /// </summary>
    public Transform[] heros = new Transform[30];
    public ISFSObject dt;
    public NewGuide.VoidDel mNewGuide;
    /// <summary>
    /// Set by HandleDhire when a response raises the VIP level; UpdateCostGold opens the level-up
    /// page from these once the multi-hire queue is empty.
    /// </summary>
    public bool isVipPlus;
    public int last_vip_lv;
    public int new_vip_lv;   

    private const int step = 140;
    /// <summary>
    /// A card at or below bottomYpos is moved up by 4200, the reel height, to the top of the reel.
    /// </summary>
    private const float bottomYpos = -140f;
    /// <summary>
    /// The result card stops at centerYpos; after landing this is the y of the 29th card laid out.
    /// </summary>
    private const float centerYpos = 140f; 
    /// <summary>
    /// Equals 28 * step; the result card passing it arms the one-turn countdown in StartQuickMove.
    /// </summary>
    private const float slowDownYpos = 3920f;
    /// <summary>
    /// Speed of the slow phase; StartQuickMove resets it to speed every frame, so deceleration
    /// begins at full speed.
    /// </summary>
    private float c_speed;
    private UserHero hireResultHero = null;
    public UserHero HireResultHero
    {
        get
        {
            return hireResultHero;
        }
    }
    private bool startMove;
    private bool startSlowMove;
    public float speed = 10f;
    public float slowSpeed = 5f;
    public float slowDownSpeed = 50f;
    private float moveDistance;
    private bool startCountDistance;
    /// <summary>
    /// Reel contents from the response's d_heros, in reel order; UpdateHireResult writes entry k
    /// onto heros[k], so it is expected to hold no more than 30 entries.
    /// </summary>
    private List<CsvData> userHeroList = new List<CsvData>(30);
    private int cycle;
    /// <summary>
    /// Position in userHeroList of the hero being revealed, or -1 when none matches; a spin only
    /// starts when it is not -1.
    /// </summary>
    private int resultIndex = -1;
    /// <summary>
    /// One-shot flag shared by both motion phases: StartQuickMove uses it to arm the distance count
    /// and StartSlowDownSpeed uses it to compute targets once; each phase sets it back to true when
    /// it hands off.
    /// </summary>
    private bool isFirst = true;

    private Sprite[] ui_3_sprites;
    /// <summary>
    /// Heroes from a multi-hire still waiting to be spun; UpdateHireResult pops the front whenever
    /// hireResultHero is null.
    /// </summary>
    private List<UserHero> continueHireResultList = new List<UserHero>(5);
    /// <summary>
    /// Per-card destinations for the deceleration phase, indexed like heros.
    /// </summary>
    private Vector3[] targetPoses = new Vector3[30];

    public GameObject[] m_AniList;
    public Animator m_Ani;
    private Hire dHire;
    //显示抽献的动画
    void SetAniPlayState(bool Isbool)
    {
        // Only the first two entries are toggled; entries 2 and 3 get their rotation zeroed on
        // stop, so the next start plays from an unrotated pose.
        for (int i = 0; i < 2; i++)
        {
            m_AniList[i].gameObject.SetActive(Isbool);
        }

        if (Isbool==false)
        {
            m_AniList[2].transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_AniList[3].transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        Debug.Log("SetAniPlayState" + Isbool);
        m_Ani.enabled = Isbool;

    }
    protected override void Awake()
    {
        base.Awake();
        // Clicks on the result effect's background are routed through buttons[2], so dismissing
        // the result card runs OnContinueHireAction.
        buttons[2] = UIManager.Instance.highGradeCardEffect.transform.Find("Background").gameObject;
        ui_3_sprites = Resources.LoadAll<Sprite>("UI_Atlas/UI_3(Ipad)");
        // Single and multi-hire costs, counts and discount all come from the hire table entry
        // keyed "4".
        dHire = (Hire)GlobalData.HireList["4"];
    }

    protected override void OnEnable()
    {
        mNewGuide = new NewGuide.VoidDel(NewGuideMain.Instance.gameObject.GetComponent<HireGuide>().DhirePage);
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnHireAction;
        UIEventListener.Get(buttons[1]).onClick += OnHireOverAction;
        UIEventListener.Get(buttons[2]).onClick += OnContinueHireAction;
        UIEventListener.Get(buttons[3]).onClick += OnManyHireAction;
        // Resets the reel layout on every enable: heros[0] at the top (y 4060) and heros[29] at y
        // 0.
        for (int i = 0; i < heros.Length; i++)
        {
            Transform hero = heros[i];
            hero.localPosition = new Vector3(0f, (29 - i) * step, 0f);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clears all spin and queue state so a page reopened after closing mid-spin does not
        // resume or reveal a stale hero.
        userHeroList.Clear();
        resultIndex = -1;
        startMove = false;
        startSlowMove = false;
        continueHireResultList.Clear();
        hireResultHero = null;
    }

    protected override void Update()
    {
        base.Update();
        // StartQuickMove may set startSlowMove, and the second check runs in the same frame, so
        // deceleration follows without a gap.
        if (startMove)
        {
            StartQuickMove();
        }
        if (startSlowMove)
        {
            StartSlowDownSpeed();
        }
    }

    private void StartQuickMove()
    {
        c_speed = speed;
        // Moves every card down by speed * deltaTime; a card reaching bottomYpos jumps up by 4200,
        // so the 30 cards loop endlessly.
        for (int i = 0; i < heros.Length; i++)
        {
            Transform hero = heros[i];
            hero.localPosition = new Vector3(0f, hero.localPosition.y - speed * Time.deltaTime, 0f);
            if (hero.localPosition.y <= bottomYpos)
            {
                hero.localPosition = new Vector3(0f, hero.localPosition.y - -4200f, 0f);
            }
        }
        // Arms the countdown when the result card comes within one frame's step of slowDownYpos;
        // isFirst limits this to once per spin.
        if (Mathf.Abs(heros[resultIndex].localPosition.y - slowDownYpos) < speed * Time.deltaTime && isFirst)
        {
            isFirst = false;
            startCountDistance = true;
        }
        if (startCountDistance)
        {
            moveDistance += speed * Time.deltaTime;
            // After 4200 units, one full turn of the reel, the result card is back near
            // slowDownYpos and the fast phase ends.
            if (moveDistance >= 4200f)
            {
                moveDistance = 0f;
                cycle++;
            }
        }
        // Hands off to deceleration with the counters reset for the next spin.
        if (cycle >= 1)
        {
            cycle = 0;
            isFirst = true;
            startCountDistance = false;
            startMove = false;
            startSlowMove = true;
        }
    }

    private void StartSlowDownSpeed()
    {
        // Mathf.Lerp clamps its factor to 1, so c_speed moves most of the way to slowSpeed each
        // frame; with slowDownSpeed 50 at 60 fps the factor is about 0.83.
        c_speed = Mathf.Lerp(c_speed, slowSpeed, slowDownSpeed * Time.deltaTime);
        if (isFirst)
        {
            isFirst = false;
            // On the first slow frame, stores for every card its current position shifted by dis,
            // the offset that puts the result card at centerYpos; for example, a result card at y
            // 3900 gives dis = 140 - 3900 = -3760.
            Transform heroTrans = heros[resultIndex];
            float y = heroTrans.localPosition.y;
            float dis = centerYpos - y;
            for (int i = 0; i < heros.Length; i++)
            {
                Transform hero = heros[i];
                targetPoses[i] = hero.localPosition + new Vector3(0f, dis, 0f);
            }
        }
        // Exact float equality; landing depends on the branch below placing the cards on their
        // targets, which it does once a step covers the remaining gap.
        if (heros[resultIndex].localPosition.y == targetPoses[resultIndex].y)
        {
            startSlowMove = false;
            isFirst = true;
            // Re-lays out the whole reel around the result. Layout starts two slots past
            // resultIndex, wraps after 29, and gives the cards y 4060, 3920, ... down to 0. The
            // result card is placed at i = 28 and lands at 140, the centre. For example,
            // resultIndex 5 starts at heros[7] at 4060, puts heros[5] at 140 and heros[6] at 0;
            // the 28 and 29 cases are that same wrap written out.
            int index = -1;
            if (resultIndex == 29)
            {
                index = 1;
            }
            else if (resultIndex == 28)
            {
                index = 0;
            }
            else
            {
                index = resultIndex + 2;
            }
            for (int i = 0; i < heros.Length; i++)
            {
                Transform hero = heros[index];
                hero.localPosition = new Vector3(0, (29 - i) * step, 0);
                if (index == 29)
                {
                    index = 0;
                }
                else
                {
                    index = index + 1;
                }
            }
            PopUpHireResultPage();
        }
        else if (Mathf.Abs(heros[resultIndex].localPosition.y - targetPoses[resultIndex].y) < c_speed * Time.deltaTime)
        {
            // When the remaining gap is under one frame's step, targets are recomputed from
            // current positions and every card is placed on them directly; this puts the result
            // card exactly at centerYpos so the equality branch fires on the next frame.
            for (int i = 0; i < heros.Length; i++)
            {
                Transform hero = heros[i];
                targetPoses[i] = hero.localPosition + new Vector3(0f, centerYpos - heros[resultIndex].localPosition.y, 0f);
                hero.localPosition = targetPoses[i];
            }
        }
        else
        {
            // Otherwise keeps scrolling down at the decaying c_speed, with the same bottom wrap as
            // the fast phase.
            for (int i = 0; i < heros.Length; i++)
            {
                Transform hero = heros[i];
                hero.localPosition = new Vector3(0f, hero.localPosition.y - c_speed * Time.deltaTime, 0f);
                if (hero.localPosition.y <= bottomYpos)
                {
                    hero.localPosition = new Vector3(0f, hero.localPosition.y - -4200f, 0f);
                }
            }
        }
    }

    #region display result
    private void UpdateUI()
    {
        // Runs when the result card is dismissed: blocks input, shifts every entry already in the
        // display strip 130 to the right, and adds the just-revealed hero as a new entry.
        CanNotClick(true);
        UpdateCostGold();
        sprites[0].gameObject.SetActive(false);
        displayAreaTrans.parent.GetComponent<UIScrollView>().ResetPosition();
        foreach (Transform item in displayAreaTrans)
        {
            UIPanel panel = item.GetComponent<UIPanel>();
            if (panel != null)
            {
                Destroy(panel);
            }
            TweenPosition tween = TweenPosition.Begin(item.gameObject, .1f, item.localPosition + Vector3.right * 130f);
            tween.style = UITweener.Style.Once;
        }

        GameObject obj = (GameObject)Instantiate(displayHeroPrefab, new Vector3(150f, -315f, 0f), Quaternion.identity);
        obj.transform.localScale = Vector3.one;
        obj.transform.parent = displayAreaTrans;
        obj.name = hireResultHero.id.ToString();
        Transform trans = obj.transform;
        UpdateHireResult(trans, hireResultHero);

        // After 0.3 s, longer than the 0.1 s tween, CheckHireResultMargin trims the strip and
        // moves on; clearing hireResultHero here lets UpdateHireResult pop the next queued hero.
        Invoke("CheckHireResultMargin", 0.3f);
        hireResultHero = null;
    }

    private void CheckHireResultMargin()
    {
        // Stops each entry's Animator, which UpdateHireResult(Transform, UserHero) started, and
        // destroys entries pushed past x 1170.
        CanNotClick(false);
        foreach (Transform item in displayAreaTrans)
        {
            item.GetComponent<Animator>().enabled = false;
            Vector3 pos = item.localPosition;
            if (pos.x > 1170f)
            {
                Destroy(item.gameObject);
            }
        }
        // Spins for the next queued hero, or releases input if none remain.
        UpdateHireResult();
    }

    private void UpdateHireResult(Transform trans, UserHero uh)
    {
        // Fills one display-strip entry from the hero's table data; the frame and star-back sprite
        // names are built from grade, for example grade 5 gives card_frame_5.
        trans.gameObject.SetActive(true);

        UISprite portrait = trans.Find("portrait").GetComponent<UISprite>();
        portrait.spriteName = uh.hero.portrait;

        UISprite five_element = trans.Find("five_element").GetComponent<UISprite>();
        SetHeroFiveElementIcon(uh, five_element, 1);

        Transform stars = trans.Find("stars");
        SetHeroStarLevel(uh.hero.grade, stars);

        UISprite frame = trans.Find("frame").GetComponent<UISprite>();
        frame.spriteName = "card_frame_" + uh.hero.grade;

        UISprite star_back = trans.Find("star_back").GetComponent<UISprite>();
        star_back.spriteName = "battle_7_" + uh.hero.grade;
        

        trans.GetComponent<Animator>().enabled = true;
    }
    #endregion

    #region get hire result
    public override void Initialize()
    {
        // Stops the reel animation first, then shows costs; a response preloaded into dt is
        // handled immediately, which can start a spin.
        SetAniPlayState(false);
        base.Initialize();
        UpdateCostGold();
        if (dt != null)
        {
            HandleDhire(dt);
        }
        // Empties the display strip and shows sprites[0], which UpdateUI hides again when an entry
        // is added.
        ClearHireResultArea();
    }

    private void UpdateCostGold()
    {
        Transform btn = buttons[0].transform;
        Transform vipSprite = btn.Find("vip");
        Transform gold = btn.Find("gold");
        vipSprite.gameObject.SetActive(false);
        gold.gameObject.SetActive(false);
        int freeTime = Helper.GetFreeDhire();
        // A positive free count shows the vip badge with that count instead of the gold price;
        // otherwise the gold price turns red when the user holds less gold than cost_gold.
        if (freeTime > 0)
        {
            vipSprite.gameObject.SetActive(true);
            vipSprite.Find("label").GetComponent<UILabel>().text = freeTime.ToString();
        }
        else
        {
            gold.gameObject.SetActive(true);
            labels[0].text = dHire.cost_gold.ToString();
            if (GlobalData.userInfo.gold_count < dHire.cost_gold)
            {
                labels[0].color = Color.red;
            }
            else
            {
                labels[0].color = Color.white;
            }
        }

        // The multi-hire price is cost_gold * continue_hire_count * continue_hire_discount; the
        // price is shown first and then read back from the label text for the affordability check.
        labels[1].text = (dHire.cost_gold * dHire.continue_hire_count * dHire.continue_hire_discount).ToString();
        if (GlobalData.userInfo.gold_count < int.Parse(labels[1].text))
        {
            labels[1].color = Color.red;
        }
        else
        {
            labels[1].color = Color.white;
        }

        UserHire uh = Helper.GetUserHireByGrade(4);
        // The remaining count shown is must_five_grade_count minus the luck_value of the grade-4
        // hire record.
        labels[2].text = (dHire.must_five_grade_count - uh.luck_value).ToString();

        // The VIP level-up page is held back until the multi-hire queue is empty, and isVipPlus is
        // cleared so the page opens once.
        if (continueHireResultList.Count == 0 && isVipPlus == true)
        {
            isVipPlus = false;
            VipLevelUpPage page = (VipLevelUpPage)BaseUI.OpenPage(Tags.viplevelupPage, false);
            page.Initialize(last_vip_lv, new_vip_lv);
        }
    }

    private void HandleDhire(ISFSObject dt)
    {
        // Handles the response to every hire request; errors 3 and 4 show a tip and close the page
        // without touching hire state.
        int error = dt.GetInt("sync_error");

        if (error == 3)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", null, null, null, 1, null);
            OnClosePageAction(null);
            return;
        }
        if (error == 4)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_28", null, null, null, 1, null);
            OnClosePageAction(null);
            return;
        }
        // Error 5 refreshes user info, keeping the locally held wheat and shiqi counts, and offers
        // a retry: StartHire receives temp, whose isf flag becomes isfirsthire, and
        // OnClosePageAction is passed as the other callback.
        if (error == 5)
        {
            int wheatCount = GlobalData.userInfo.wheat_count;
            int shiqiCount = GlobalData.userInfo.shiqi_count;
            ISFSObject userInfo = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userInfo);
            GlobalData.userInfo.wheat_count = wheatCount;
            GlobalData.userInfo.shiqi_count = shiqiCount;
            UpdateCostGold();
            ISFSObject temp = SFSObject.NewInstance();
            temp.PutBool("isf", true);
            SmallUI.Instance.PopUpTipBox(
                "Tip_box_title_2",
                "dhire_require_gold",
                temp,
                StartHire,
                null,
                1,
                OnClosePageAction);
            return;
        }

        // When present, d_heros replaces the reel contents; when absent, the previous list is
        // kept.
        if (dt.ContainsKey("d_heros"))
        {
            ISFSArray d_hero_array = dt.GetSFSArray("d_heros");
            userHeroList.Clear();
            for (int i = 0; i < d_hero_array.Size(); i++)
            {
                ISFSObject d_hero = d_hero_array.GetSFSObject(i);
                CsvData csv = new CsvData(d_hero);
                userHeroList.Add(csv);
            }
        }

        // Resets the previous result before reading the new one, so a response with neither
        // result_hero nor herolist starts no spin.
        hireResultHero = null;
        resultIndex = -1;
        continueHireResultList.Clear();
        if (dt.ContainsKey("result_hero"))
        {
            ISFSObject result_hero = dt.GetSFSObject("result_hero");
            hireResultHero = new UserHero(result_hero);
            GlobalData.UserHeroList.Add(hireResultHero);

            // resultIndex becomes the first reel position whose id equals the won hero's hero_id;
            // with duplicates the earliest wins, and with no match it stays -1.
            int index = -1;
            foreach (CsvData csv in userHeroList)
            {
                index++;
                if (csv.id == hireResultHero.hero_id)
                {
                    resultIndex = index;
                    break;
                }
            }
        }

        // herolist holds multi-hire results; all of them join the owned-hero list now but are
        // revealed one at a time from continueHireResultList.
        if (dt.ContainsKey("herolist"))
        {
            ISFSArray herolist = dt.GetSFSArray("herolist");
            for (int i = 0; i < herolist.Size(); i++)
            {
                ISFSObject temp = herolist.GetSFSObject(i);
                UserHero uh = new UserHero(temp);
                continueHireResultList.Add(uh);
                GlobalData.UserHeroList.Add(uh);
            }
        }
        // The new userinfo replaces the global user record, but wheat and shiqi counts carry over
        // from the old one; comparing VIP levels before and after sets isVipPlus.
        int last_wheatCount = GlobalData.userInfo.wheat_count;
        int last_shiqiCount = GlobalData.userInfo.shiqi_count;
        ISFSObject temp_userinfo = dt.GetSFSObject("userinfo");
        last_vip_lv = GlobalData.userInfo.vip_lv;
        GlobalData.userInfo = new UserInfo(temp_userinfo);
        new_vip_lv = GlobalData.userInfo.vip_lv;
        isVipPlus = new_vip_lv > last_vip_lv;
        GlobalData.userInfo.wheat_count = last_wheatCount;
        GlobalData.userInfo.shiqi_count = last_shiqiCount;
        Helper.UpdateList<UserHire>(dt, "userhire", GlobalData.userHireList);
        if (hireResultHero != null || continueHireResultList.Count > 0)
        {
            UpdateHireResult();
        }
        else
        {
            CanNotClick(false);
        }

        // The guide callback runs after each non-error response, whether or not a spin started.
        if (mNewGuide != null)
        {
            mNewGuide();
        }
    }

    private void UpdateHireResult()
    {
        CanNotClick(true);
        int index = 0;
        // Writes reel entry k onto heros[k]; cards beyond the list length keep their previous
        // contents.
        foreach (CsvData csv in userHeroList)
        {
            Transform hero = heros[index];
            UpdateHero(hero, csv, index);
            index++;
        }
        // For a multi-hire, takes the first queued hero as the current result and finds its reel
        // position the same way HandleDhire does.
        if (hireResultHero == null && continueHireResultList.Count > 0)
        {
            hireResultHero = continueHireResultList[0];
            continueHireResultList.Remove(hireResultHero);
            int index_1 = -1;
            foreach (CsvData csv in userHeroList)
            {
                index_1++;
                if (csv.id == hireResultHero.hero_id)
                {
                    resultIndex = index_1;
                    break;
                }
            }
        }
        // Spins only when both a hero and a reel position exist; otherwise input is released and
        // nothing is revealed.
        if (hireResultHero != null && resultIndex != -1)
        {
            startMove = true;

            SetAniPlayState(true);
        }
        else
        {
            CanNotClick(false);
        }
    }

    private void UpdateHero(Transform heroTrans, CsvData csv, int index)
    {
        // Renames the card to its reel index and fills its sprites from the UI_3 atlas by name.
        heroTrans.name = index.ToString();
        heroTrans.gameObject.SetActive(true);
        Texture tex = ui_3_sprites[0].texture;
        SpriteRenderer portrait = heroTrans.Find("hero/portrait").GetComponent<SpriteRenderer>();
        // sharedMaterial changes the material used by every renderer sharing it, not just this
        // card.
        portrait.sharedMaterial.mainTexture = tex;
        portrait.sprite = Helper.GetSprite(ui_3_sprites, csv.portrait);

        SpriteRenderer five_element = heroTrans.Find("hero/five_element").GetComponent<SpriteRenderer>();
        UserHero uh = new UserHero();
        uh.hero = csv;
        string fiveElementSpriteName = GetHeroFiveElementIconName(csv.five_element, 1);
        five_element.sprite = Helper.GetSprite(ui_3_sprites, fiveElementSpriteName);

        TextMesh label_1 = heroTrans.Find("Label_1").GetComponent<TextMesh>();
        label_1.text = csv.nickname;
        TextMesh label_2 = heroTrans.Find("Label_2").GetComponent<TextMesh>();
        label_2.text = csv.name;
        if (csv.nickname == string.Empty)
        {
            label_2.transform.localPosition = new Vector3(-30, -180, 0);
        }
        else
        {
            label_2.transform.localPosition = new Vector3(-30, -180, 0);
        }

        Transform stars = heroTrans.Find("stars");
        stars.GetChild(0).GetComponent<SpriteRenderer>().sharedMaterial.mainTexture = tex;

        // Each star slot first gets the herobag_8 sprite at scale 70, then SetHeroStarLevel
        // applies the hero's grade.
        Sprite star_back_sprite = Helper.GetSprite(ui_3_sprites, "herobag_8");
        foreach (Transform child in stars)
        {
            child.localScale = new Vector3(70f, 70f, 1f);
            SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
            sr.sprite = star_back_sprite;
        }
        SetHeroStarLevel(csv.grade, stars);

        SpriteRenderer frame = heroTrans.Find("hero/frame").GetComponent<SpriteRenderer>();
        string frameSpriteName = "card_frame_" + csv.grade;
        frame.sprite = Helper.GetSprite(ui_3_sprites, frameSpriteName);
    }
    #endregion

    #region hire
    private void OnHireAction(GameObject sender)
    {
        StartHire(null);
    }

    private void StartHire(ISFSObject dt)
    {
        CanNotClick(true);
        // dt is the tip-box payload when called as the error 5 retry and null from the hire
        // button, so only the retry can set isfirsthire; this local isFirst hides the field and
        // does not affect the reel.
        bool isFirst = false;
        if (dt != null)
        {
            if (dt.ContainsKey("isf"))
            {
                isFirst = dt.GetBool("isf");
            }
        }
        ISFSObject temp = SFSObject.NewInstance();
        // Whether the request is free is decided from the locally known free count.
        temp.PutBool("isfree", Helper.GetFreeDhire() > 0);
        temp.PutBool("iscontinue", false);
        temp.PutBool("isfirsthire", isFirst);
        NetworkManager.Instance.SendRequest(temp, Comands.dHire, false, HandleDhire);
    }

    private void OnManyHireAction(GameObject sender)
    {
        // A multi-hire is never sent as free; its results come back as herolist.
        CanNotClick(true);
        ISFSObject temp = SFSObject.NewInstance();
        temp.PutBool("isfree", false);
        temp.PutBool("iscontinue", true);
        temp.PutBool("isfirsthire", false);
        NetworkManager.Instance.SendRequest(temp, Comands.dHire, false, HandleDhire);
    }

    private void OnHireOverAction(GameObject sender)
    {
        OnClosePageAction(null);
    }

    /// <summary>
    /// Closes this page and re-initializes the page beneath it; also used as the exit for errors
    /// and for declining the retry.
    /// </summary>
    private void OnClosePageAction(ISFSObject dt)
    {
        CanNotClick(false);
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        BaseUI page = BaseUI.OpenPreviousPage();
        page.Initialize();
    }

    private void OnContinueHireAction(GameObject sender)
    {
        // Hides the result card, then UpdateUI moves the shown hero into the display strip and
        // continues the queue.
        UIManager.Instance.highGradeCardEffect.SetActive(false);
        UpdateUI();
    }
    #endregion

    private void PopUpHireResultPage()
    {
        // Reached when the reel lands; passing this as hireUI lets DhireResultAnimation read
        // HireResultHero's grade for the star display.
        SetAniPlayState(false);
        CanNotClick(false);
        UIManager.Instance.highGradeCardEffect.SetActive(true);
        Transform parent = UIManager.Instance.highGradeCardEffect.transform;
        Transform cardTrans = parent.Find("Card");
        DhireResultAnimation Result = cardTrans.GetComponent<DhireResultAnimation>();
        Result.hireUI = this;
        cardTrans.GetComponent<Animator>().enabled = true;
        UpdateResultPageCard();
    }

    private void UpdateResultPageCard()
    {
        Transform parent = UIManager.Instance.highGradeCardEffect.transform;
        UITexture portrait = parent.Find("Card/portrait").GetComponent<UITexture>();
        CsvData csv = hireResultHero.hero;
        BaseUI.UpdateCard(csv.card, portrait, new Vector3(320f, 320f, 1f));

        Transform infoTrans = parent.Find("Info");
        infoTrans.Find("name/Label_1").GetComponent<UILabel>().text = csv.name;
        UISprite fiveElement = parent.Find("Card/Sprite").GetComponent<UISprite>();
        SetHeroFiveElementIcon(csv, fiveElement, 2);
        UITexture frame = parent.Find("Card/frame").GetComponent<UITexture>();
        // cardFrames is indexed by grade - 1, so grade 1 uses element 0.
        frame.mainTexture = UIManager.Instance.cardFrames[csv.grade - 1];
    }

    /// <summary>
    /// 清除抽将结果区域将领
    /// </summary>
    private void ClearHireResultArea()
    {
        // Destroy takes effect at the end of the frame, so destroying children while iterating the
        // transform skips none.
        foreach (Transform item in displayAreaTrans)
        {
            Destroy(item.gameObject);
        }
        sprites[0].gameObject.SetActive(true);
    }
}
