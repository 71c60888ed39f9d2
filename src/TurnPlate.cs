/*
 * Shows the prize wheel after a PVE win and applies its result. OpenTurnPlate reads the server
 * "result", doubles experience or silver as it says, and adds the totals to the player data.
 * StartRota then uses a fast step while RotaAni spins; when the step returns to -20, RotaAni hands
 * over to MoveRota, which stops on the angle that GetRota gives. RotaEnd opens the follow-up page,
 * shows the dropped item or advances the tutorial, and sets Isbool, which OnClose needs before it
 * closes the page and calls the stored callback.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System.Collections;
using UnityEngine;

/// <summary>
/// PVE胜利转盘界面
/// </summary>
public class TurnPlate : BaseUI
{
    public UIButton mbtn;
    public GameObject mTP;
    bool Isbool = false;
    Pve mPve;//PVE控制
    public Transform massage;
    int mindex;
    ControlFight.VoidDelegate mdel;
    public GameObject mItem;
    public GameObject mGuang;
    UIButton mOKbtn;
    EnBattleReward md = null;
    public TweenScale mUITweener;
    ISFSObject mdt;
    /// <summary>
    /// Degrees added per fixed update; the value -20 also signals that the fast spin is over.
    /// </summary>
    int mRota = -20;//默认 每次绕z轴转动大小
    void FixedUpdate()
    {
        // Turns the glow one degree per fixed step.
        mGuang.transform.Rotate(0, 0, -1);
    }
    protected override void Awake()
    {
        base.Awake();
        hasUserInfo = true;
        hasFunctions = true;
        UIEventListener.Get(mbtn.gameObject).onClick = OnClose;
        // The dropped item's card serves as the OK button, and it closes through OnClose like the
        // close button.
        mOKbtn = mItem.transform.Find("card_item").GetComponent<UIButton>();
        UIEventListener.Get(mOKbtn.gameObject).onClick = OnClick;
    }
    public override void Initialize()
    {
        base.Initialize();
    }
    protected void OnClick(GameObject sender)
    {
        mItem.gameObject.SetActive(false);
        OnClose(null);
    }
    /// <summary>
    /// 打开界面 结算数据
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="data"></param>
    /// <param name="del"></param>
    public void OpenTurnPlate(ISFSObject dt, object data, ControlFight.VoidDelegate del)
    {
        // While the tutorial is unfinished (Complete_tutorial 0), the PVE guide objects are
        // removed and hidden first.
        if (NewGuideMain.Instance.Complete_tutorial == 0)
        {
            NewGuideMain.Instance.GetComponent<PveGuide>().DeleteObj();
            NewGuideMain.Instance.GetComponent<PveGuide>().HideAll();
        }
        mItem.gameObject.SetActive(false);
        mdel = del;
        mdt = dt;
        Isbool = false;
        mPve = (Pve)data;
        int exp = 0;
        int coin = 0;
        // Result 0 keeps base rewards, 1 doubles experience, 2 doubles silver, and 3 keeps base
        // rewards plus a drop; reward_exp 40 with result 1 gives 80. Any other value leaves both
        // at 0.
        int index = dt.GetInt("result");
        if (index == 0)
        {//失败
            exp = mPve.reward_exp;
            coin = mPve.reward_silver;
        }
        else if (index == 1)
        {//经验*2
            exp = mPve.reward_exp * 2;
            coin = mPve.reward_silver;
        }
        else if (index == 2)
        {//贸钱或其他*2
            exp = mPve.reward_exp;
            coin = mPve.reward_silver * 2;
        }
        else if (index == 3)
        {//掉落
            exp = mPve.reward_exp;
            coin = mPve.reward_silver;

            // Without a bonus_drop the drop is only logged, and md keeps whatever it held.
            ISFSObject bonus_drop = dt.GetSFSObject("bonus_drop");
            if (bonus_drop == null)
            {
                Debug.Log("null");
            }
            else
            {
                EnBattleReward ebr = new EnBattleReward();
                ebr.ISFSObjectToBean(bonus_drop);
                ebr.InitData();
                VictoryNew.GiveReward(ebr);
                md = ebr;
            }
        }
        labels[0].text = exp + "";
        labels[1].text = coin + "";
        // Rewards go into the global player data here, before the spin has ended.
        GlobalData.userInfo.exp += exp;
        GlobalData.userInfo.silver_count += coin;
        mindex = index;
        massage.gameObject.SetActive(false);
        StartCoroutine(StartRota(index));
    }
    public IEnumerator StartRota(int index)
    {
        mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        float startTime = Time.time;//转盘开始转动时间
        // Must be set before RotaAni starts, because RotaAni stops spinning as soon as it sees
        // -20.
        mRota = -30;
        StartCoroutine(RotaAni(index));
        yield return CommAnimation.WaitForSeconds(0.5f);
        // After 0.5 seconds this value tells RotaAni to hand over to MoveRota's slower 20-degree
        // steps.
        mRota = -20;
    }
    /// <summary>
    /// 转盘角度
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int GetRota(int index)
    {
        // Wheel angle for each result; any value other than 0, 1 or 2 lands on 180.
        if (index == 0)//失败
            return 90;
        else if (index == 1)//获得双倍经验
            return 270;
        else if (index == 2)//获得双倍银币
            return 0;
        else//掉落
            return 180;
    }
    IEnumerator RotaAni(int index)
    {
        int z = 0;
        int _z = GetRota(index);
        while (true)
        {
            if (mRota == -20)//停止转动
            {
                yield return StartCoroutine(MoveRota(index));
                break;
            }
            z += mRota;
            mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, z));
            yield return CommAnimation.WaitForFixedUpdate();
        }
        RotaEnd();
    }
    public IEnumerator MoveRota(int index)
    {
        int _z = GetRota(index);
        int z = Mathf.FloorToInt(mTP.transform.localEulerAngles.z);
        while (true)
        {
            int zz = Mathf.FloorToInt(mTP.transform.localEulerAngles.z);
            // Because mRota is -20, this tests whether the floored angle lies within 20 degrees of
            // the target, then snaps exactly to it; for target 270, any reading from 250 to 290
            // ends the loop.
            if (_z + mRota <= zz && zz <= _z - mRota)
            {
                mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _z));
                break;
            }
            z += mRota;
            mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, z));
            yield return CommAnimation.WaitForFixedUpdate();
        }
    }
    public void RotaEnd()
    {
        massage.gameObject.SetActive(true);
        Isbool = true;
        if (mindex == 0)
        {//遇上其他玩家
            // Result 0 opens the meet-other-players page above this one and gives it OnClose and
            // the server data.
            MeetOtherPlayers meet = (MeetOtherPlayers)OpenPage(Tags.meetOtherPlayers, true);//遇上其他玩家
            SetCoverUIDepth(this, meet);
            meet.Initialize(OnClose, mdt);
        }
        else if (mindex == 3)//装备，道具掉落
        {
            SetItem();
        }
        else
        {
            Debug.Log("End");
            Debug.Log("NewGuideMain.Instance.Complete_tutorial" + NewGuideMain.Instance.Complete_tutorial);
            Debug.Log("NewGuideMain.Instance.Complete_Step" + NewGuideMain.Instance.Complete_Step);
            // The guide advances only at tutorial step 6.
            if (NewGuideMain.Instance.Complete_tutorial == 0 && NewGuideMain.Instance.Complete_Step == 6)
            {
                NewGuideMain.Instance.GetComponent<PveGuide>().NewStep(null);
            }
        }
    }
    void SetItem()
    {
        mItem.gameObject.SetActive(true);
        mUITweener.tweenFactor = 0;
        VictoryNew.SetItemInfo(mItem.transform, md.object_id, md.object_type);
    }
    public void OnClose(GameObject obj)
    {
        string tag = BaseUI.GetLastPageTag();
        Debug.Log("Tag" + tag + ",Isbool" + Isbool);
        // Closes only when this page is on top and the spin has finished; the flag is cleared
        // first, so a second click does nothing.
        if (BaseUI.GetLastPageTag() == Tags.TurnPlateUI && Isbool)
        {
            Isbool = false;
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);

            if (mdel != null)
            {
                mdel(mPve);
                // Cleared after the call so the callback runs at most once per opening.
                mdel = null;
                Debug.Log("NewGuideMain.Instance.Complete_tutorial " + NewGuideMain.Instance.Complete_tutorial);
                Debug.Log("NewGuideMain.Instance.Complete_Step " + NewGuideMain.Instance.Complete_Step);
            }
        }
    }
}
