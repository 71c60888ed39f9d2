/*
 * Shows up to eight opponents for the PVP battle mode or another mode, loaded from the server with
 * a "load_attack_top" request, plus tabs that switch to an exchange panel and a ranking panel.
 * Initialize chooses the mode and starts a Timer that counts down the refresh cooldown. It then
 * either redraws the cached ItemList or sends the request. HandleAttackItem parses the reply into
 * ItemList and HeroList, updates the player's rank and silver values in GlobalData.userInfo, and
 * calls showItemList to fill fixed child slots of uigrid. Clicking an opponent starts a fight
 * through ControlFight, and CallFight then runs Initialize again.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvpAttackItemUI : BaseUI {

    public UILabel user_attack_top;
    public UILabel ranking;
    public Transform uigrid;
    public UIButton mbtnBack;
    public UIButton mRefresh;
    public UILabel mRefreshLabel;
    public UIButton[] mBtnTab;
    /// <summary>
    /// Settings for the current mode, looked up in GlobalData.PvpList by the mode number as a
    /// string key. It is only assigned while null, so later Initialize calls keep the first value.
    /// </summary>
    private Pvp mPvp;

    public UILabel mLabel_3;

    /// <summary>
    /// Opponents from the last reply. HandleAttackItem clears it first thing, and Initialize uses
    /// whether it is empty to choose between a redraw and a request.
    /// </summary>
    public List<PveInfo> ItemList = new List<PveInfo>();
    /// <summary>
    /// Heroes of every listed opponent; showItemList matches them to an opponent by user_id.
    /// </summary>
    public List<UserHero> HeroList = new List<UserHero>();
    public UISprite[] OnDown;
    public UISprite[] OnDownfont;
    public UISprite[] OnUp;
    public UISprite[] OnUpfont;
    public GameObject[] TabGame;
    /// <summary>
    /// Selected tab. It equals the integer name of that tab's button GameObject and the index into
    /// the OnDown, OnUp and TabGame arrays.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Opponent button of the current fight, kept so CallFight can read its Data when the fight
    /// reports back.
    /// </summary>
    private UIButton mbtn;
    public ControlFight.BattleType mType;
    private bool IsRefresh;
    public PvpRank mPvpRank;
    public PvpExchangeItemUI mPvpExchangeItemUI;

    /// <summary>
    /// Seconds left on the refresh cooldown, set from the reply's "time" and lowered by TimeDel.
    /// </summary>
    public int m_time;
    public UIScrollView mPanel;
    UIItemAnimation mAnimation;

    Timer mTimer;

    /// <summary>
    /// Set by Initialize so the reply handler knows whether to clear the first-visit flag.
    /// </summary>
    bool mPvp_tip;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(mbtnBack.gameObject).onClick = OnClickBack;
        UIEventListener.Get(mRefresh.gameObject).onClick = OnClickRefresh;
        // A UIItemAnimation already on the grid keeps its own timing; only a newly added one gets
        // 0.1 and 0.2.
        this.mAnimation = this.uigrid.gameObject.GetComponent<UIItemAnimation>();
        if (this.mAnimation == null)
        {
            this.mAnimation = this.uigrid.gameObject.AddComponent<UIItemAnimation>();
            this.mAnimation.interval = 0.1f;
            this.mAnimation.duration = 0.2f;
        }

        if (this.mPvpExchangeItemUI == null)
        {
            this.mPvpExchangeItemUI = this.gameObject.GetComponent<PvpExchangeItemUI>();
        }
        foreach (UIButton o in this.mBtnTab)
        {
            UIEventListener.Get(o.gameObject).onClick = this.OnTab;
        }
    }
    /// <summary>
    /// Tab buttons must be named "0", "1" or "2"; int.Parse throws on any other name. Example:
    /// moving from tab 0 to tab 2 hides tab 0's pressed sprites and content, shows tab 2's, then
    /// initializes mPvpRank.
    /// </summary>
    public void OnTab(GameObject obj)
    {
        int Text = int.Parse(obj.name);
        // Clicking the tab that is already selected does nothing.
        if (this.m_index == Text)
        {
            return;
        }
        this.SetBtnState(false, this.m_index);
        this.m_index = Text;
        this.SetBtnState(true, this.m_index);

        if (Text == 0)
        {
            this.Initialize(mType,false,false);
        }
        else if (Text == 1)
        {
            this.mPvpExchangeItemUI.Initialize((int)mType);
        }
        else if (Text == 2)
        {
            this.mPvpRank.Initialize(this.mType);
        }
    }
    /// <summary>
    /// index must be valid in all five arrays. Pressed sprites and the tab content show when IsBool
    /// is true, and released sprites show otherwise.
    /// </summary>
    public void SetBtnState(bool IsBool, int index)
    {
        this.OnDown[index].gameObject.SetActive(IsBool);
        this.OnDownfont[index].gameObject.SetActive(IsBool);
        this.OnUp[index].gameObject.SetActive(!IsBool);
        this.OnUpfont[index].gameObject.SetActive(!IsBool);
        this.TabGame[index].gameObject.SetActive(IsBool);
    }

    protected void OnClickBack(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage();
    }

    /// <summary>
    /// Isbool only matters when ItemList is empty, where it routes the request through
    /// OnClickRefresh. pvp_tip adds "is_first_go_pvp" to Pvp-mode requests.
    /// </summary>
    public void Initialize(ControlFight.BattleType type,bool Isbool = false, bool pvp_tip = false)
    {
        base.Initialize();
        mPvp_tip = pvp_tip;
        // Destroys the previous Timer before adding a new one, so repeated calls leave only one
        // timer ticking TimeDel.
        if (mTimer != null)
        {
            GameObject.DestroyObject(mTimer);
            mTimer = null;
        }
        mPvpRank.enabled = true;
        mTimer = gameObject.AddComponent<Timer>();
        mTimer.StartTimer(gameObject, new Timer.TimeTickDel(TimeDel));

        mType = type;
        m_index = 0;
        if (mPvp == null)
        {
            mPvp = (Pvp)GlobalData.PvpList[((int)mType).ToString()];
        }
        // Resets the tab visuals so tab 0 is pressed and every other tab is released.
        for (int i = 0; i < this.OnDown.Length; i++)
        {
            if (i != m_index)
            {
                this.SetBtnState(false, i);
            }
            else
            {
                this.SetBtnState(true, i);
            }
        }
        this.IsRefresh = false;
        // With cached opponents, non-Pvp modes redraw straight from GlobalData without a request.
        // Pvp mode always asks for a fresh list.
        if (this.ItemList.Count > 0)
        {

            if (mType != ControlFight.BattleType.Pvp)
            {

                this.user_attack_top.text = GlobalData.userInfo.silver_count.ToString();
                this.ranking.text = GlobalData.userInfo.plunder_silver.ToString();
                this.showItemList();
                base.Initialize();
            }
            else
            {
                ISFSObject sync = new SFSObject();
                sync.PutInt("type", (int)this.mType);
                sync.PutInt("refresh", 1);
                if (mType == ControlFight.BattleType.Pvp && pvp_tip)
                {
                    sync.PutInt("is_first_go_pvp", 0);
                }
                NetworkManager.Instance.SendRequest(sync, "load_attack_top", true, this.HandleAttackItem);
            }
        }
        else
        {
            // The grid stays hidden until a successful reply shows it again.
            this.uigrid.transform.gameObject.SetActive(false);
            if (Isbool)
            {
                // OnClickRefresh sends "refresh" 1 but never "is_first_go_pvp", whatever pvp_tip
                // is.
                this.OnClickRefresh(null);
            }
            else
            {
                ISFSObject sync = new SFSObject();
                sync.PutInt("type", (int)this.mType);
                if (mType == ControlFight.BattleType.Pvp)
                {
                    sync.PutInt("refresh", 1);
                    if (pvp_tip)
                    {
                        sync.PutInt("is_first_go_pvp", 0);
                    }
                }
                NetworkManager.Instance.SendRequest(sync, "load_attack_top", true, this.HandleAttackItem);
            }

        }
    }

    /// <summary>
    /// Does nothing while the label is not active in the hierarchy. Only Pvp mode enables or
    /// disables the button. Example: time 5 shows "5" and disables it; time 0 shows the localized
    /// "refresh" text and enables it.
    /// </summary>
    void SetTime(int time)
    {
        if(mRefreshLabel.gameObject.activeInHierarchy){
            if(time <= 0){
                if(mType == ControlFight.BattleType.Pvp){
                    mRefresh.isEnabled = true;
                }
                mRefreshLabel.text = Helper.GetLocalizationValue("refresh");
            }else{
                if(mType == ControlFight.BattleType.Pvp){
                    mRefresh.isEnabled = false;
                }
                mRefreshLabel.text = time + "";
            }
        }
    }

    /// <summary>
    /// sync_error 0 means success; 2 shows a toast and 3 a tip box. In every error case ItemList
    /// has already been cleared, but the grid is not redrawn.
    /// </summary>
    void HandleAttackItem(ISFSObject dt)
    {
        int _i = dt.GetInt("sync_error");
        ItemList.Clear();
        if (_i == 0)
        {
            Debug.Log("mPvp_tip"+mPvp_tip);
            if (mPvp_tip){
                GlobalData.userInfo.is_first_go_pvp = 0;
            }
            m_time = dt.GetInt("time");
            SetTime(m_time);
            ISFSArray Array = dt.GetSFSArray("item_list");
            for (int i = 0; i < Array.Size(); i++)
            {
                ISFSObject data = Array.GetSFSObject(i);
                PveInfo Pve = new PveInfo(data);
                ItemList.Add(Pve);
            }
            // This level sort is followed by a sort on the mode's rank field, so the final order
            // is by rank.
            ItemList.Sort(delegate(PveInfo x, PveInfo y)
            {
                return x.level.CompareTo(y.level);
            });
            if (mType == ControlFight.BattleType.Pvp)
            {
                GlobalData.userInfo.exploits = dt.GetInt("exploits");
                GlobalData.userInfo.attack_top = dt.GetInt("attack_top");
                // Picks the type 1 reward row whose ranking_top..ranking_bottom range contains the
                // player's rank; for example, rank 15 matches a 11..20 row. With no match, the
                // label shows 10.
                PvpReward reward = GlobalData.pvpRewardList.Find(p => p.type == 1 && GlobalData.userInfo.attack_top >= p.ranking_top && GlobalData.userInfo.attack_top <= p.ranking_bottom);
                if (reward != null)
                {
                    mLabel_3.text = reward.reward_value + "";
                }
                else
                {
                    mLabel_3.text = "10";
                }
                ItemList.Sort(delegate(PveInfo x, PveInfo y)
                {
                    return x.attack_top.CompareTo(y.attack_top);
                });

                this.user_attack_top.text = GlobalData.userInfo.exploits.ToString();
                this.ranking.text = GlobalData.userInfo.attack_top.ToString();
            }
            else
            {
                ItemList.Sort(delegate(PveInfo x, PveInfo y)
                {
                    return x.plunder_top.CompareTo(y.plunder_top);
                });
                GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
                GlobalData.userInfo.plunder_top = dt.GetInt("plunder_top");
                GlobalData.userInfo.plunder_silver = dt.GetInt("plunder_silver");
                // Same lookup as in Pvp mode, but on type 2 rows and the player's plunder_top.
                PvpReward reward = GlobalData.pvpRewardList.Find(p => p.type == 2 && GlobalData.userInfo.plunder_top >= p.ranking_top && GlobalData.userInfo.plunder_top <= p.ranking_bottom);
                if (reward != null)
                {
                    mLabel_3.text = string.Format(Helper.GetLocalizationValue("jiefujipin_convert_3"), reward.reward_value);
                }
                else
                {
                    mLabel_3.text = string.Format(Helper.GetLocalizationValue("jiefujipin_convert_3"), 10);
                }


                this.user_attack_top.text = GlobalData.userInfo.silver_count.ToString();
                this.ranking.text = GlobalData.userInfo.plunder_silver.ToString();
            }
            Debug.Log(dt.GetDump());
            Helper.UpdateList<UserHero>(dt, "hero_list", HeroList);
            Debug.Log(HeroList.Count);

            this.uigrid.transform.gameObject.SetActive(true);
            this.showItemList();
            // The base re-initialization and the item animation run only when the reply listed at
            // least one opponent.
            if (ItemList.Count > 0)
            {
                IsRefresh = false;
                base.Initialize();
                mAnimation.PlayAnimation();
            }
        }
        else if (_i == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("pvp_nolevel"));
        }else if (_i == 3)
	    { 
            ISFSObject _po = new SFSObject();
            _po.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            _po.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_27"));
            SmallUI.Instance.PopUpTipBox(_po);
        }
    }

    /// <summary>
    /// Uses eight fixed children of uigrid named "0" to "7"; each must exist, since the Find result
    /// is used unchecked. Slots are placed 305 units apart downward, so slot 3 sits at y = -915.
    /// Slots past ItemList.Count are hidden.
    /// </summary>
    private void showItemList()
    {
        for (int i = 0; i < 8; i++)
        {
            Transform tt = uigrid.Find(i + "");
            GameObject m_PvpAttackItem = tt.gameObject;
            if (i < ItemList.Count)
            {
                PveInfo data = this.ItemList[i];
                m_PvpAttackItem.transform.parent = uigrid;
                m_PvpAttackItem.transform.localPosition = new Vector3(0f, (float)(-305 * i), 0f);
                m_PvpAttackItem.SetActive(true);
                UIButton m_PvpAttackItemButton = m_PvpAttackItem.transform.Find("Button").GetComponent<UIButton>();
                m_PvpAttackItemButton.Data = data;
                UIEventListener.Get(m_PvpAttackItemButton.gameObject).onClick = OnPvpItem;
                // A max_be_attack_count of 0 means no cap; otherwise the button is disabled once
                // the opponent's attack_count reaches the cap.
                if (mPvp.max_be_attack_count != 0 && data.attack_count >= mPvp.max_be_attack_count)
                {
                    m_PvpAttackItemButton.isEnabled = false;
                }
                else
                {
                    m_PvpAttackItemButton.isEnabled = true;
                }
                UILabel rank = m_PvpAttackItem.transform.Find("rank").GetComponent<UILabel>();
                UILabel notice = m_PvpAttackItem.transform.Find("notice").GetComponent<UILabel>();
                if (mType == ControlFight.BattleType.Pvp)
                {
                    rank.text = data.attack_top.ToString();
                    PvpReward reward = GlobalData.pvpRewardList.Find(p => p.type == 1 && data.attack_top >= p.ranking_top && data.attack_top <= p.ranking_bottom);
                    if (reward != null)
                    {
                        notice.text = string.Format(  Helper.GetLocalizationValue("gongchengbazhai_4"),reward.reward_value);                  
                    }
                    else
                    {
                        notice.text = string.Format(  Helper.GetLocalizationValue("gongchengbazhai_4"),10);
                    }
                }
                else
                {
                    rank.text = data.plunder_top.ToString();
                    // Type 3 rows match on the opponent's silver_count, with ranking_bottom as the
                    // lower bound and ranking_top as the upper bound.
                    PvpReward reward = GlobalData.pvpRewardList.Find(p => p.type == 3 && data.silver_count >= p.ranking_bottom&&data.silver_count <= p.ranking_top);
                    if (reward != null)
                    {
                        notice.text = reward.reward_str;
                    }
                    else
                    {
                        notice.text = Helper.GetLocalizationValue("jiefujipin_yprx");
                    }
                    // Three or more attacks only recolor the button through SetBtnColor; this is
                    // separate from the isEnabled cap above.
                    if (data.attack_count>=3)
                    {
                        Helper.SetBtnColor( m_PvpAttackItemButton, false);
                    }
                    else
                    {
                        Helper.SetBtnColor( m_PvpAttackItemButton, true);
                    }

                }
                UILabel userName = m_PvpAttackItem.transform.Find("title/name").GetComponent<UILabel>();
                userName.text = data.user_name;
                UILabel lv = m_PvpAttackItem.transform.Find("title/lv").GetComponent<UILabel>();
                lv.text = "Lv" + data.level;

                int userID = data.id;

                // Shows up to three of this opponent's heroes and hides any icon slot with no
                // hero.
                List<UserHero> list = HeroList.FindAll(p => p.user_id == userID);

                for (int k = 0; k < 3; k++)
                {
                    Transform HeroIcon1 = m_PvpAttackItem.transform.Find("heros/" + k);
                    if (k < list.Count)
                    {
                        Helper.UpdateHero(HeroIcon1, list[k].hero, 0, true);
                    }
                    else
                    {
                        HeroIcon1.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                m_PvpAttackItem.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Subtracts the tick value rounded to whole seconds and clamps at 0. For example, m_time 3
    /// with a tick of 1.0 becomes 2, and the label is refreshed on every tick.
    /// </summary>
    void TimeDel(float time)
    {
        if (m_time > 0)
        {
            m_time -= (int)Mathf.Round(time);
        }
        if (m_time <= 0)
        {
            m_time = 0;
        }
        SetTime(m_time);
    }

    protected void OnPvpItem(GameObject sender)
    {
        // If the player has less shiqi_count than the mode requires, the shortage page opens and
        // no fight starts.
        if (GlobalData.userInfo.shiqi_count < mPvp.shiqi_count)
        {
            LackOfFoodUI LackOfFoodUI = OpenPage(Tags.lackOfFoodUI, true) as LackOfFoodUI;
            LackOfFoodUI.Initialize(4,false);
            return;
        }
        UIButton btn = sender.GetComponent<UIButton>();
        mbtn = btn;
        PveInfo data = (PveInfo)btn.Data;
        // CallFight is passed as the callback and reads the opponent back from mbtn.
        ControlFight.mControlFight.OnFight(mType, data, CallFight);
    }

    /// <summary>
    /// obj must be a boxed int. A value of 1 clears the cooldown before the page re-initializes
    /// with Isbool true.
    /// </summary>
    public void CallFight(object obj)
    {
        PveInfo data = (PveInfo)mbtn.Data;
        Debug.Log("data.attack_count" + data.attack_count + "mPvp.max_be_attack_count" + mPvp.max_be_attack_count);
        // Repeats the attack-cap check from showItemList so this button reflects the opponent's
        // current attack_count.
        if (mPvp.max_be_attack_count != 0 && data.attack_count >= mPvp.max_be_attack_count)
        {
            mbtn.isEnabled = false;
        }
        else
        {
            mbtn.isEnabled = true;
        }
        int i = (int)obj;
        if (i == 1)
        {
            this.m_time = 0;
        }
        Initialize(mType,true);
    }

    /// <summary>
    /// sender is not read, which lets Initialize call this with null.
    /// </summary>
    public void OnClickRefresh(GameObject sender)
    {
        ISFSObject sync = new SFSObject();
        sync.PutInt("type", (int)this.mType);
        sync.PutInt("refresh", 1);
        NetworkManager.Instance.SendRequest(sync, "load_attack_top", true, this.HandleAttackItem);
    }

    private void MoneyRefresh(object obj)
    {
        // Sets IsRefresh; HandleAttackItem resets it to false after a reply that lists opponents.
        this.IsRefresh = true;
        ISFSObject sync = new SFSObject();
        sync.PutInt("type", (int)this.mType);
        sync.PutInt("refresh", 1);
        NetworkManager.Instance.SendRequest(sync, "load_attack_top", true, this.HandleAttackItem);
    }

    protected void OnClickExchange(GameObject sender)
    {
        // Closes this page with false as its first argument, unlike OnClickBack, then opens the
        // exchange page.
        CloseCurrentPage(false, Config.IsDestroy);
        OpenPage(Tags.pvpExchangeItemUI, true);
    }
}
