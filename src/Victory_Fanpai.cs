/*
 * Runs the card-flip reward screen shown after a battle. OpenUi resets the flip state and calls
 * Init, which restores the cards and background and publishes the static Instance. Init then calls
 * InitAni to deal four rewards from the server list into shuffled slots and start the shuffle
 * animation. PlayAni plays one card's flip, and Fanpai2's end handler sets mIndex to 1. After
 * that, clicking a card asks the player to pay gold; confirming sends buy_pve_reward, and CallCard
 * applies the reply by reshuffling, copying the new user data and granting the drop.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
/// <summary>
/// /翻牌展示界面
/// </summary>
public class Victory_Fanpai : BaseUI
{
    Victory_Fanpai mVictory_Fanpai;
    static Victory_Fanpai instance;
    public GameObject mbg;
    GameObject mobj;
    List<EnReward> mbonus_list = null;//奖池
    public UIButton[] mbtn;
    bool Isbool = false;
    public UILabel m_Cost;
    public Ani_Fanpai[] m_Pai;
    public Vvictory_shuffle mVvictory_shuffle;
    public GameObject mBack;
    int Ring = 2;
    /// <summary>
    /// 0 until the first flip's end handler runs, then 1. It decides whether a card click asks for
    /// gold and whether reward 0 keeps its slot when the cards are reshuffled.
    /// </summary>
    public int mIndex = 0;//当前跳转状态
	public bool Is_Play = false;

    /// <summary>
    /// Slots that hold reward 0 and reward 1 after the last shuffle.
    /// </summary>
    public int[] List = new int[2];
    int[] RandList = new int[4];
    public static Victory_Fanpai Instance
    {
        // Null until Init has run; Fanpai2 reaches this screen through it.
        get { return instance; }
    }
    public GameObject notice;//至少翻一张的提示
    public void RegisterDel()
    {
        // Button 0 closes this screen; button 1 calls ControlFight's OnEnd.
        UIEventListener.Get(mbtn[0].gameObject).onClick = OnClose;
        UIEventListener.Get(mbtn[1].gameObject).onClick = ControlFight.mControlFight.OnEnd;
    }
    public UIButton mbtn_fan;
    public void Init()
    {

        mVvictory_shuffle.m_Ani.enabled = false;
        // Depth 11 keeps the background under the cards, which Fanpai2.Init sets to 12.
        mbg.GetComponent<UIPanel>().depth = 11;
        for (int i = 0; i < m_Pai.Length; i++)
        {
            m_Pai[i].mFanpai2.Init();
        }
        for (int i = 0; i < 2; i++)
        {
            mbtn[i].gameObject.SetActive(false);
        }
        instance = this;
        mbtn_fan.gameObject.SetActive(false);
        Isbool = false;
        mBack.gameObject.SetActive(false);
        InitAni();
    }
    /// <summary>
    /// 初始化奖池
    /// </summary>
    /// <returns></returns>
    public void InitAni()
    {
        //随机卡牌
        mbonus_list = new List<EnReward>();
        if (ControlFight.mControlFight.mData != null)
        {
            // Fills the pool from "PveReward_List" in the battle data. The loop below reads it
            // through slots 0 to 3, so it needs at least four entries, and m_Pai needs four cards.
            Helper.UpdateList<EnReward>(ControlFight.mControlFight.mData, "PveReward_List", mbonus_list);
            Debug.Log(ControlFight.mControlFight.mData.GetDump());
            
            RandList = RandomList();
            for (int i = 0; i < RandList.Length; i++)
            {
                // Records which slot got rewards 0 and 1. Once mIndex is 1, RandomList has kept
                // reward 0 in its previous slot, so only that card is highlighted: if reward 0 sat
                // in slot 2, it is still in slot 2.
                if (RandList[i] == 0)
                    List[0] = i;
                else if (RandList[i] == 1)
                    List[1] = i;
                if (mIndex == 1)
                {
                    if (i == List[0])
                        m_Pai[i].UpdateCard(i, mbonus_list[RandList[i]], true);
                    else
                        m_Pai[i].UpdateCard(i, mbonus_list[RandList[i]], false);
                }
                else
                {
                    m_Pai[i].UpdateCard(i, mbonus_list[RandList[i]], false);
                }
            }
        }
        else
        {
            // Without battle data, four placeholder rewards (type 1, bonus 2) are dealt, all
            // highlighted.
            for (int i = 0; i < 4; i++)
            {
                EnReward ensData = new EnReward();
                ensData.bonus = 2;
                ensData.type = 1;
                mbonus_list.Add(ensData);
                m_Pai[i].UpdateCard(i, ensData, true);
            }
        }
        // All cards start hidden; the shuffle state then plays from its start on layer 0.
        for (int i = 0; i < 4; i++)
        {
            m_Pai[i].gameObject.SetActive(false);
        }
        mVvictory_shuffle.m_Ani.enabled = true;
        Debug.Log("mVvictory_shuffle.m_Ani.layerCount:" + mVvictory_shuffle.m_Ani.layerCount);
        mVvictory_shuffle.m_Ani.CrossFade("zhandouslidz", 0f, 0, 0f);
    }
    public void PlayAni(int index)
    {
        mbg.gameObject.SetActive(true);
        // Depth 14 lifts the flipping card above the background at 11 and the other cards at 12.
        m_Pai[index].mPanel.depth = 14;
        m_Pai[index].mFanpai2.m_Ani2.enabled = true;
        m_Pai[index].mFanpai2.m_Ani2.CrossFade("yihuodedz", 0f, 0, 0f);
    }
    /// <summary>
    /// 最简单的乱序函数
    /// </summary>
    private int[] RandomList()
    {
        // Each position is swapped with a random one, so the result is always a permutation of 0
        // to 3.
        int[] temp = new int[] { 0, 1, 2, 3 };
        for (int i = 0; i < temp.Length; i++)
        {
            //取两个相对应的随机数      
            int C = UnityEngine.Random.Range(0, temp.Length);
            int c = 0;
            //相同的随机值，同时赋值      
            c = temp[C];
            temp[C] = temp[i];
            temp[i] = c;
        }
        if (mIndex == 1)
        {
            // After the first flip, reward 0 is swapped back into slot List[0]. With List[0] = 1
            // and temp {3,2,0,1}, slots 1 and 2 swap to give {3,0,2,1}.
            if (temp[List[0]] != 0)
            {
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i] == 0)
                    {
                        int f = 0;
                        f = temp[List[0]];
                        temp[List[0]] = temp[i];
                        temp[i] = f;
                    }
                }

            }
        }
        return temp;
    }
    public void OpenUi()
    {
        for (int i = 0; i < 4; i++)
        {
            m_Pai[i].Isbool = false;
        }
        // With mIndex at 0, InitAni shuffles without pinning reward 0 and OnCard shows no gold
        // prompt.
        mIndex = 0;
        gameObject.SetActive(true);
        Init();
    }
    public void OnClose(GameObject obj)
    {
        for (int i = 0; i < m_Pai.Length; i++)
        {
            m_Pai[i].mFanpai2.Init();
        }
        ControlFight.mControlFight.mVictoryNew.mVictoryStyle.m_Win.gameObject.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
        // Button 1 of the victory view is renamed "3" and given the Battle_back text.
        ControlFight.mControlFight.mVictoryNew.m_Btn[1].name = "3";
        ControlFight.mControlFight.mVictoryNew.m_Btn[1].transform.Find("Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("Battle_back");
    }

    /// <summary>
    /// 回调 翻牌
    /// </summary>
    /// <param name="dt"></param>
    public void CallCard(ISFSObject dt)
    {
        if (dt != null)
        {
            // Only sync_error 0 applies the purchase. Any other value hides mBack, and 10 also
            // shows a tip box.
            int sync_error = dt.GetInt("sync_error");
            if (sync_error == 0)
            {
                // Reshuffles first; with mIndex at 1, reward 0 stays in its slot.
                InitAni();
                int Result = dt.GetInt("Result");
                ControlFight.Log("Result:" + Result);
                ISFSObject bonus_drop = dt.GetSFSObject("bonus_drop");
                ISFSObject userinfo = dt.GetSFSObject("userinfo");
                // The server's userinfo replaces the copy held in the battle data.
                ControlFight.mControlFight.mData.PutSFSObject("userinfo", userinfo);
                UserInfo UserBean = null;
                if (userinfo != null)
                {
                    UserBean = new UserInfo(userinfo);
                    // Currency and counters are copied whenever userinfo is present; the longer
                    // list below is copied only when the VIP level changed.
                    GlobalData.userInfo.wheat_count = UserBean.wheat_count;
                    GlobalData.userInfo.shiqi_count = UserBean.shiqi_count;
                    GlobalData.userInfo.gold_count = UserBean.gold_count;
                    GlobalData.userInfo.silver_count = UserBean.silver_count;
                    GlobalData.userInfo.ycls_attack_count = UserBean.ycls_attack_count;
                    GlobalData.userInfo.expendamount = UserBean.expendamount;
                }
                if (UserBean != null)
                {
                    if (GlobalData.userInfo.vip_lv != UserBean.vip_lv)
                    {
                        GlobalData.userInfo.vip_lv = UserBean.vip_lv;
                        GlobalData.userInfo.expendamount = UserBean.expendamount;
                        GlobalData.userInfo.experience_vip_lv = UserBean.experience_vip_lv;
                        GlobalData.userInfo.experience_vip_time = UserBean.experience_vip_time;
                        GlobalData.userInfo.special_item_1_count = UserBean.special_item_1_count;
                        GlobalData.userInfo.special_item_2_count = UserBean.special_item_2_count;
                        GlobalData.userInfo.special_item_3_count = UserBean.special_item_3_count;
                        GlobalData.userInfo.special_item_4_count = UserBean.special_item_4_count;
                        GlobalData.userInfo.special_item_5_count = UserBean.special_item_5_count;
                        GlobalData.userInfo.special_item_6_count = UserBean.special_item_6_count;
                        GlobalData.userInfo.special_item_7_count = UserBean.special_item_7_count;
                        GlobalData.userInfo.special_item_8_count = UserBean.special_item_8_count;
                        GlobalData.userInfo.special_item_9_count = UserBean.special_item_9_count;
                        GlobalData.userInfo.special_item_10_count = UserBean.special_item_10_count;
                        GlobalData.userInfo.free_fragment_is_get = UserBean.free_fragment_is_get;
                        GlobalData.userInfo.free_slotmachine_count = UserBean.free_slotmachine_count;
                        GlobalData.userInfo.free_recruit_is_get = UserBean.free_recruit_is_get;
                        GlobalData.userInfo.free_special_bag_is_get = UserBean.free_special_bag_is_get;
                        GlobalData.userInfo.free_revive_count = UserBean.free_revive_count;
                    }
                }
                if (bonus_drop == null)
                {
                    ControlFight.Log("null");
                }
                // The drop is built and granted even when bonus_drop was null, after the log
                // above.
                EnBattleReward ebr = new EnBattleReward();
                ebr.ISFSObjectToBean(bonus_drop);
                ebr.InitData();
                VictoryNew.GiveReward(ebr);
                // The buy button and notice are hidden; mBack stays as OnCard left it.
                mbtn_fan.gameObject.SetActive(false);
                notice.gameObject.SetActive(false);
            }
            else
            {
                if (sync_error == 10)
                {
                    ISFSObject memo = new SFSObject();
                    memo.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
                    memo.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_28"));
                    SmallUI.Instance.PopUpTipBox(memo, null, null, null, 1);
                }
                mBack.gameObject.SetActive(false);
                return;
            }
        }
    }
    public void OnCard(GameObject obj)
    {
        // mBack is shown first and is hidden again only by cancel or a failed purchase.
        mBack.gameObject.SetActive(true);
        mobj = obj;
        UIButton btn = obj.GetComponent<UIButton>();
        // Only when mIndex is 1 does a click open the gold confirmation, showing
        // free_count_cost_gold. Confirm goes to MsgUi and cancel to MsgUiCancel.
        if (mIndex == 1)
        {

            ISFSObject memo = new SFSObject();
            memo.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            memo.PutUtfString("message", string.Format(Helper.GetLocalizationValue("Tip_box_pve_callcard"), ControlFight.mControlFight.mVictoryNew.mBattleEndData.free_count_cost_gold));
            SmallUI.Instance.PopUpTipBox(memo, btn, new SmallUI.VoidDelegate(MsgUi), new SmallUI.VoidDelegate(MsgUiCancel), 3);
        }
    }
    public void MsgUi(object obj)
    {
        // The battle type is sent as its integer value, and CallCard handles the reply.
        int Type = (int)ControlFight.mControlFight.mType;
        Debug.Log("BattleType:" + Type);
        ISFSObject dt = new SFSObject();
        dt.PutInt("type", Type);
        NetworkManager.Instance.SendRequest(dt, Comands.buy_pve_reward, true, CallCard);
    }
    public void MsgUiCancel(object obj)
    {
        mBack.gameObject.SetActive(false);
    }
}
