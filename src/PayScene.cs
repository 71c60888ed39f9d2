/*
 * Builds and runs the recharge screen. Initialize fills the first-recharge reward slots, one row
 * per GlobalData.PaylList entry, and the VIP progress block from GlobalData.userInfo. A buy click
 * stores the chosen Pay entry in mData. Depending on which payment path is configured, it then
 * either sends a payorder request whose reply goes to PayCall or LjPayCall, or opens a web view
 * with a query-string URL. The callbacks read mData to price the purchase, so it must still hold
 * the row that triggered the request. The static canPay flag makes OnPay ignore clicks while it is
 * set to false, and each of OnPay's three branches sets it back to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;
using System.Text;

public class PayScene : BaseUI
{
    /// <summary>
    /// Container whose children named "0", "1" and "2" are the reward slots that
    /// UpdatePayRewardList fills.
    /// </summary>
    Transform Pay;

    /// <summary>
    /// Grid holding the recharge rows; rows are named by their index so later calls find and reuse
    /// them instead of creating new ones.
    /// </summary>
    UIGrid uigrid;

    Transform mClickBack;

    /// <summary>
    /// Pay entry of the last clicked row, read by PayCall and LjPayCall when the server reply
    /// arrives.
    /// </summary>
    Pay mData;

    /// <summary>
    /// Static, so every instance shares it; OnPay clears it on entry and sets it again after
    /// dispatching.
    /// </summary>
    public static bool canPay = true;

    /// <summary>
    /// Resolves child objects by fixed hierarchy paths and wires the close and VIP buttons before
    /// handing over to the base Awake.
    /// </summary>
    protected override void Awake()
    {
        uigrid = transform.Find("Centre/boxs/content/uigrid").GetComponent<UIGrid>();

        Pay = transform.Find("Centre/shouchongjiangli/reward");

        mClickBack = transform.Find("Centre/Button_close");
        UIEventListener.Get(mClickBack.gameObject).onClick = ClickBack;

        Transform mClickVIP = transform.Find("Centre/boxs/vip/Button");
        UIEventListener.Get(mClickVIP.gameObject).onClick = OnVIPDetailAction;

        base.Awake();
    }

    void Start()
    {

    }

    public override void Initialize()
    {
        ///初始化充值条目奖励列表
        UpdatePayRewardList();

        UpdatePayList();

        {
            //充值VIP升级进度
            int level = GlobalData.userInfo.vip_lv;
            thisTrans.Find("Centre/boxs/vip/vip").gameObject.GetComponent<UILabel>().text = "VIP" + level;

            VipLevel vipLevel = (VipLevel)GlobalData.viplevelList[level + "_1"];

            // Starts as the current level's entry, so at level 9 and above the bar and label
            // measure against the current level's own threshold.
            VipLevel next_vipLevel = (VipLevel)GlobalData.viplevelList[level + "_1"];
            if (level < 9)
            {
                // Table keys are the level followed by "_1"; at level 3 the next entry is read
                // from "4_1".
                next_vipLevel = (VipLevel)GlobalData.viplevelList[(level + 1) + "_1"];
            }
            /// 需要的金额
            int vip_next_gold = next_vipLevel.gold;
            int expendamount = GlobalData.userInfo.expendamount;

            // Example: expendamount 300 and a next threshold of 1000 give the label "300/1000" and
            // a slider value of 0.3.
            UISlider mUISlider = thisTrans.Find("Centre/boxs/vip/Progress Bar").GetComponent<UISlider>();
            UILabel lbpoint = mUISlider.transform.Find("Label").GetComponent<UILabel>();
            //vip 经验
            lbpoint.text = expendamount + "/" + vip_next_gold;
            //vip 进度条
            mUISlider.sliderValue = (expendamount * 1.0f) / vip_next_gold * 1.0f;

            //vip 说明
            if (level < 9)
            {
                // Shows the amount still needed, followed by the next level number; with 1000
                // needed and 300 spent, the text starts with 700.
                thisTrans.Find("Centre/boxs/vip/explain").gameObject.GetComponent<UILabel>().text = (vip_next_gold - expendamount) + "，你将成为VIP" + next_vipLevel.level;
            }
            else
            {
                // At level 9 and above, the remaining-amount and gold elements are hidden and a
                // localized message is shown instead.
                thisTrans.Find("Centre/boxs/vip/explain").GetComponent<UnityEngine.Transform>().gameObject.SetActive(false);

                thisTrans.Find("Centre/boxs/vip/gold").GetComponent<UnityEngine.Transform>().gameObject.SetActive(false);

                thisTrans.Find("Centre/boxs/vip/explain0").gameObject.GetComponent<UILabel>().text = Helper.GetLocalizationValue("vip_1");
            }
        }
        base.Initialize();
    }

    /// <summary>
    /// 更新充值条目的奖励列表
    /// </summary>
    void UpdatePayRewardList()
    {
        // Takes the first type-3 gift met while enumerating GlobalData.giftList; Hashtable
        // enumeration order is not defined, so with several such gifts the pick is not fixed.
        Gift gift = null;
        foreach (DictionaryEntry data in GlobalData.giftList)
        {
            Gift mg = (Gift)data.Value;

            if (mg.type == 3)
            {
                gift = mg;
                break;
            }
        }

        // Collects up to three rewards from the gift's thing slots, skipping a slot whose id is 0
        // or whose type ToType maps to -1.
        List<EnReward> rewards = new List<EnReward>();

        if (gift.thing_1_id != 0)
        {
            EnReward reward = new EnReward();
            reward.bonus = gift.thing_1_id;
            reward.type = ToType(gift.thing_1_type);
            if (reward.type != -1)
            {
                rewards.Add(reward);
            }
        }

        if (gift.thing_2_id != 0)
        {
            EnReward reward = new EnReward();
            reward.bonus = gift.thing_2_id;
            reward.type = ToType(gift.thing_2_type);
            if (reward.type != -1)
            {
                rewards.Add(reward);
            }
        }

        if (gift.thing_3_id != 0)
        {
            EnReward reward = new EnReward();
            reward.bonus = gift.thing_3_id;
            reward.type = ToType(gift.thing_3_type);
            if (reward.type != -1)
            {
                rewards.Add(reward);
            }
        }

        // Fills the slots in order and hides the rest; with rewards only from things 1 and 3,
        // slots "0" and "1" show them and slot "2" is hidden.
        for (int i = 0; i < 3; i++)
        {
            Transform rewardSlot = Pay.Find(i + string.Empty);

            if (i < rewards.Count)
            {
                rewardSlot.gameObject.SetActive(true);
                VictoryNew.SetItemInfo(rewardSlot, rewards[i].bonus, rewards[i].type);
            }
            else
            {
                rewardSlot.gameObject.SetActive(false);
            }

        }

    }

    /// <summary>
    /// Maps a gift thing type to the value stored in EnReward.type: 0 and 1 swap, 2 stays 2, and
    /// any other value gives -1, which the caller uses to drop the reward.
    /// </summary>
    int ToType(int type)
    {
        if (type == 0) //銀幣
        {
            return 1;
        }
        else if (type == 1)//金幣
        {
            return 0;
        }
        else if (type == 2)//道具
        {
            return 2;
        }

        return -1;
    }

    /// <summary>
    /// Lays out one row per GlobalData.PaylList entry, reusing a child named by the index or
    /// instantiating the Pay/item prefab, then lets Helper.HideSurplusItem deal with rows beyond
    /// the list count.
    /// </summary>
    void UpdatePayList(bool IsPayReward = true)
    {
        Debug.Log(GlobalData.PaylList.Count);
        for (int i = 0; i < GlobalData.PaylList.Count; i++)
        {
            Transform items = uigrid.transform.Find(i + string.Empty);
            GameObject item = null;
            if (items == null)
            {
                item = Instantiate(Resources.Load("Pay/item")) as GameObject;
            }
            else
            {
                item = items.gameObject;
            }

            item.name = i + string.Empty;
            item.transform.parent = uigrid.transform;

            // Rows are stacked 190 units apart downward, so row 2 sits at y = -380.
            item.transform.localPosition = new Vector3(0, -190 * i, 0);

            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            Debug.Log("index" + i + "," + item.transform.localPosition);
            UILabel num0 = item.transform.Find("0_Gold/Label").GetComponent<UILabel>();
            // The base gold shown is price times gold_num; price 6 and gold_num 10 show 60.
            num0.text = GlobalData.PaylList[i].price * GlobalData.PaylList[i].gold_num + string.Empty;

            UILabel num1 = item.transform.Find("1_Gold/Label").GetComponent<UILabel>();
            // The bonus column uses gold_f while is_first_recharge is 1 and gold_g otherwise, both
            // multiplied by price.
            if (GlobalData.userInfo.is_first_recharge == 1)
            {
                num1.text = GlobalData.PaylList[i].price * GlobalData.PaylList[i].gold_f + string.Empty;
            }
            else
            {
                num1.text = GlobalData.PaylList[i].price * GlobalData.PaylList[i].gold_g + string.Empty;
            }

            UILabel price = item.transform.Find("price/Label").GetComponent<UILabel>();
            price.text = GlobalData.PaylList[i].price + string.Empty;

            UIButton btn_buy = item.transform.Find("Button_top-up").GetComponent<UIButton>();
            // The Pay entry is stored on the button so OnPay can read back which row was clicked.
            btn_buy.Data = GlobalData.PaylList[i];
            UIEventListener.Get(btn_buy.gameObject).onClick = OnPay;
        }

        Helper.HideSurplusItem(uigrid.gameObject, GlobalData.PaylList.Count);
    }

    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="obj"></param>
    void OnPay(UnityEngine.GameObject obj)
    {
        // Re-entry guard: a click is ignored while canPay is false.
        if (!canPay) { return; }
        canPay = false;
        UIButton button = obj.GetComponent<UIButton>();
        Pay item = (Pay)button.Data;
        mData = item;
        string path = GlobalData.curServer.ip;

        // Query-string URL, used only by the web-view branch below; the user name is escaped and
        // the other values are appended as they are.
        string url = "http://" + GlobalData.curServer.payurl + "/lym/sdk/index.php?"
            + "user_id=" + GlobalData.userInfo.id +
            "&user_name=" + WWW.EscapeURL(GlobalData.userInfo.user_name) +
            "&code=" + item.product_id +
            "&serverid=" + GlobalData.curServer.id
            + "&sqlurl=" + GlobalData.curServer.sqlurl;

        // Branches are tried in order: a current channel info first, then SystemConfig.IsSdk, then
        // Config.is_wap_pay. The first two ask the server for an order with the row's id and
        // continue in their callback.
        if (ChannelIDPool.Instance.GetCurInfo() != null)//360支付
        {

            #region 360
            ISFSObject dt = new SFSObject();
            dt.PutInt("id", item.id);
            NetworkManager.Instance.SendRequest(dt, Comands.payorder, true, PayCall);
            #endregion

            canPay = true;
        }
        else if (SystemConfig.IsSdk)
        {
            #region LjSdk
            ISFSObject dt = new SFSObject();
            dt.PutInt("id", item.id);
            NetworkManager.Instance.SendRequest(dt, Comands.payorder, true, LjPayCall);
            #endregion

            canPay = true;
        }
        else if (Config.is_wap_pay)
        {
            EtceteraAndroid.showWebView(url);
            canPay = true;
        }

    }

    void PayCall(ISFSObject dt)
    {
        // A sync_error of 0 means the server returned an order; any other value only shows a
        // toast.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            string order_id = dt.GetUtfString("order_id");
            // Notification address built from the server's payurl and SystemConfig.SDKName, passed
            // inside the JSON payload.
            string url = "http://" + GlobalData.curServer.payurl + "/" + SystemConfig.SDKName + "pay";
            string loadPara = GetSdkPayInfo(mData, order_id, url);

            Debug.Log("Url:" + url);
            int gold_num = 0;
            gold_num = mData.price * mData.gold_num;
            // The amount passed is price times 100, so price 6 sends 600.
            ThirdSDK.Instance.StartPayment(mData.price * 100, Helper.GetLocalizationValue("Gold"), loadPara);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("toast_pay_order"));
        }
    }

    void LjPayCall(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            string order_id = dt.GetUtfString("order_id");

            // Notification address on port 8913 of the current server's ip; it goes both into the
            // payload string and as its own argument.
            string url = "http://" + GlobalData.curServer.ip + ":8913/ljpay";
            string loadPara = GetLjPayInfo(mData, order_id, url, Helper.GetLocalizationValue("Gold"));

            Debug.Log("Url:" + url);
            int gold_num = 0;
            gold_num = mData.price * mData.gold_num;
            // With price 6 and gold_num 10, this passes 600 as the amount, "60" followed by the
            // localized gold word as the product name, and 60 as the count.
            XMGameProxy.Instance.Pay(mData.price * 100, gold_num + Helper.GetLocalizationValue("Gold"), gold_num, loadPara, url);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("toast_pay_order"));
        }
    }

    /// <summary>
    /// Packs order, player, server and faction details into a JSON string; a player with no faction
    /// gets the localized "wu" entry as the faction name.
    /// </summary>
    string GetSdkPayInfo(Pay data, string order_id, string url)
    {
        JSONObject json = new JSONObject();
        json.AddField("order_id", order_id);
        json.AddField("player_uid", GlobalData.userInfo.player_uid);
        json.AddField("Server", GlobalData.curServer.id);
        json.AddField("user_id", GlobalData.userInfo.id);
        json.AddField("gold_count", GlobalData.userInfo.gold_count);
        json.AddField("vip_lv", GlobalData.userInfo.vip_lv);
        json.AddField("level", GlobalData.userInfo.level);
        if (GlobalData.myUserFaction != null)
        {
            json.AddField("faction_name", GlobalData.myUserFaction.faction_name);
        }
        else
        {
            json.AddField("faction_name", Helper.GetLocalizationValue("wu"));
        }
        json.AddField("ServerName", GlobalData.curServer.name);
        json.AddField("user_name", GlobalData.userInfo.user_name);
        json.AddField("ip", GlobalData.curServer.ip);
        json.AddField("server_zone", GlobalData.curServer.server_zone);
        json.AddField("url", url);
        return json.ToString();
    }

    /// <summary>
    /// Builds a key=value string joined with ampersands from order, user and server fields, then
    /// appends url directly after the server_zone value.
    /// </summary>
    string GetLjPayInfo(Pay data, string order_id, string url, string productName)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("order_id=");
        sb.Append(order_id);

        sb.Append("&Server=");
        sb.Append(GlobalData.curServer.id);

        sb.Append("&user_id=");
        sb.Append(GlobalData.userInfo.id);

        sb.Append("&user_name=");
        sb.Append(GlobalData.userInfo.user_name);

        sb.Append("&ip=");
        sb.Append(GlobalData.curServer.ip);

        sb.Append("&url=");
        sb.Append(GlobalData.curServer.ip);
        sb.Append("&server_zone=");
        sb.Append(GlobalData.curServer.server_zone);

        sb.Append(url);

        return sb.ToString();
    }

    /// <summary>
    /// Closes this page and reopens the previous one, reinitializing it unless it is tagged as the
    /// main page.
    /// </summary>
    void ClickBack(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        BaseUI backUI = OpenPreviousPage();
        if (backUI.tag != Tags.mainPage)
        {
            backUI.Initialize();
        }
    }

    /// <summary>
    /// Switches to the VIP page and initializes it; the current page is closed with false as the
    /// first flag, unlike in ClickBack.
    /// </summary>
    void OnVIPDetailAction(GameObject sender)
    {
        CloseCurrentPage(false, Config.IsDestroy);
        VipPage vp = (VipPage)OpenPage(Tags.vipPage, true);
        vp.Initialize();
    }
}
