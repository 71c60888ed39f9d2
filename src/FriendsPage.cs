/*
 * Builds a friend panel from server data and sends each friend action to the server through
 * NetworkManager.Instance.SendRequest, reacting in the matching callback. Enabling the page
 * requests the friend list. HandleFriend fills FriendsList and selects the friends tab, which
 * draws one pooled row per friend with resource totals summed from that friend's cottages. A steal
 * on a row requests a card result that is stored on three cards, and picking one flips it to show
 * the gain. The search panel lists matched or searched users for inviting. Deleting goes through
 * TipBox confirmation and then refetches the whole list.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public class FriendsPage : BaseUI {

    /// <summary>
    /// Values held in curTab; it starts at None until a tab button is handled by OnSelectTabAction.
    /// </summary>
    public enum MsgTab : byte {
        None,
        Frieneds,
        Furu,
    };

    //道友界面
    public Transform friendsParent;
    //翻牌界面
    public Transform fanpaiParent;
    //查找道友界面
    public Transform friendsearchParent;

    /// <summary>
    /// Holds the friend rows, each named by its list index so UpdateList can find and reuse it
    /// instead of creating a new one.
    /// </summary>
    public Transform friendsItemParent;
    /// <summary>
    /// Same index-named row pooling as friendsItemParent, for search results drawn by
    /// UpdateFindFriendsList.
    /// </summary>
    public Transform findfriendsItemParent;

    public Transform target;
    public UIInput searchInput;     //输入的道友id
    /// <summary>
    /// Lets OnSelectTabAction skip redrawing the Furu tab when it is already selected; the Frieneds
    /// tab is redrawn on every press.
    /// </summary>
    private MsgTab curTab;

    private List<Transform> friendsItemList = new List<Transform>();   //道友列表
    /// <summary>
    /// Set only in InitializeFriendLogPage and reused by the search panel label, so if the search
    /// panel opens before the friend list was drawn it shows the default 0.
    /// </summary>
    private int numOfFriends;       //道友数量

    /// <summary>
    /// Filled from the VIP level table in InitializeFriendLogPage; like numOfFriends, it keeps its
    /// previous or default value until that runs.
    /// </summary>
    public int max_friends_count;   //最大道友数量
    /// <summary>
    /// Cleared and refilled only when a getfriend reply contains "friends"; a successful reply
    /// without that key leaves the previous entries in place.
    /// </summary>
    public List<UserFriends> FriendsList = new List<UserFriends>();         //道友列表
    /// <summary>
    /// Replaced with a fresh list on every successful search or match reply.
    /// </summary>
    public List<FindFriends> FindFriendsList = new List<FindFriends>();     //查找道友列表

    private Transform TipBox;
    /// <summary>
    /// Remembers the friend chosen for deletion between the row click and the TipBox confirm; a
    /// later row click overwrites it before confirm.
    /// </summary>
    private int friend_uid;

    protected override void OnEnable() {
        base.OnEnable();
        // Initialize only sends the getfriend request; the list is drawn later in HandleFriend, so
        // the lookups and handlers below are in place before any reply arrives.
        Initialize();
        //界面右上角提示框
        TipBox = transform.Find("TipBox");

        ///////////////点击事件///////////////
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;//退出
        // Both tab buttons share one handler, which tells them apart by comparing the sender with
        // buttons[1] and buttons[2].
        UIEventListener.Get(buttons[1]).onClick += OnSelectTabAction;//选项卡
        UIEventListener.Get(buttons[2]).onClick += OnSelectTabAction;//选项卡
    }

    protected override void OnDisable() {
        base.OnDisable();
    }

    //界面初始化
    public override void Initialize() {
        // Each call re-requests the full friend list; deleteFriendback also calls this to redraw
        // after a removal.
        base.Initialize();
        //请求道友数据
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.getfriend, true, HandleFriend);
    }

    //获取道友数据后的操作			
    void HandleFriend(ISFSObject dt) {
        // A sync_error of 0 draws the list, 2 switches straight to the search panel, and any other
        // value changes nothing on screen.
        var data_1 = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + data_1);
        if (data_1 == 0) {
            if (dt.ContainsKey("friends")) {
                // The list is cleared here, inside the key check, so every entry comes from this
                // reply and none are duplicated from an earlier one.
                FriendsList.Clear();
                var friendsInfo = dt.GetSFSArray("friends");
                for (int i = 0; i < friendsInfo.Size(); i++) {
                    var sfsItem = friendsInfo.GetSFSObject(i);
                    UserFriends uf = new UserFriends();
                    uf.fuserinfo = sfsItem.GetSFSObject("fuserinfo");
                    uf.cottagesList = sfsItem.GetSFSObject("cottagesList");
                    uf.isSteal = sfsItem.GetBool("isSteal");
                    uf.is_captured = sfsItem.GetInt("is_captured");
                    FriendsList.Add(uf);
                }
            }
            // Passing buttons[1] goes through the tab handler, which sets the tab visuals and then
            // calls InitializeFriendLogPage to draw the rows.
            OnSelectTabAction(buttons[1]);
        }
        else if (data_1 == 2) {
            // The null sender is accepted because OnOpenFindFriendsAction never reads it.
            OnOpenFindFriendsAction(null);
        }
    }

    /// <summary>
    /// Shows only the friend panel, updates the friend count label and draws one row per
    /// FriendsList entry, reusing rows left from earlier draws.
    /// </summary>
    private void InitializeFriendLogPage() {
        //打开道友页面，并按数据赋值
        friendsParent.gameObject.SetActive(true);
        fanpaiParent.gameObject.SetActive(false);
        friendsearchParent.gameObject.SetActive(false);

        //查看道友页面中的购买力
        Transform Button_fankan = friendsParent.Find("Button_fankan");
        // This button is reactivated each time, since the panel may have been left in another
        // state.
        Button_fankan.gameObject.SetActive(true);
        //打开查找道友页面按钮
        Transform Button_searchfriend = friendsParent.Find("Button_searchfriend");
        Button_searchfriend.gameObject.SetActive(true);
        UIEventListener.Get(Button_searchfriend.gameObject).onClick = OnOpenFindFriendsAction;
        //设置道友个数/最大道友数量
        UILabel Label_renshunumber = Button_searchfriend.Find("Label_renshunumber").GetComponent<UILabel>();
        // Count and cap are cached in fields so the search panel label can show the same numbers
        // without recomputing them.
        numOfFriends = FriendsList.Count;   //道友个数
        int userlevel = GlobalData.userInfo.vip_lv;
        // The VIP table is keyed by level plus "_1"; for example vip_lv 3 looks up "3_1", and a
        // missing key yields null and fails on the next line.
        VipLevel vipl = (VipLevel)GlobalData.viplevelList[userlevel + "_1"];
        max_friends_count = vipl.max_friends_count;  //最大道友数量
        Label_renshunumber.text = numOfFriends + "/" + max_friends_count;
        // Publishes the count through GlobalData so other pages can read it.
        GlobalData.friendsCount = numOfFriends;

        //更新道友列表
        friendsItemParent.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        // Every pooled row is hidden first and only rows 0 to Count-1 are reactivated; for
        // example, with 5 rows from a previous draw and 3 friends now, rows 3 and 4 stay hidden.
        foreach (Transform item in friendsItemParent) {
            item.gameObject.SetActive(false);
        }

        // With no friends, all rows stay hidden and the scroll parent's active state is left as it
        // was.
        if (FriendsList.Count > 0) {
            friendsItemParent.parent.gameObject.SetActive(true);
            friendsItemParent.gameObject.SetActive(true);
            for (int i = 0, len = FriendsList.Count; i < len; i++) {
                UpdateList(i, FriendsList[i]);
            }
        }
    }

    /// <summary>
    /// Fills row i for one friend: name, level, captured or normal state, the steal button and the
    /// three resource totals that can be taken from the friend's cottages.
    /// </summary>
    private void UpdateList(int i, UserFriends fl) {
        // Rows are looked up by the name set below, so only a missing index loads a new prefab
        // from Resources.
        Transform item = friendsItemParent.Find(i + string.Empty);
        GameObject prefab = null;
        string path = "Prefabs/UI/item/friends_item";

        if (item == null) {
            prefab = Instantiate(Resources.Load(path)) as GameObject;
        }
        else {
            prefab = item.gameObject;
        }
        // Naming the row by its index is what lets the Find above reuse it on the next draw.
        prefab.name = i + string.Empty;
        prefab.transform.parent = friendsItemParent;
        prefab.transform.localScale = Vector3.one;
        // Rows are stacked 325 units apart downward; for example row 2 sits at y = -650.
        prefab.transform.localPosition = new Vector3(0, -325 * i, 0);
        prefab.SetActive(true);

        //名字
        UILabel Label_name1 = prefab.transform.Find("Label_name1").GetComponent<UILabel>();
        // fuserinfo is the nested user object from the getfriend reply, not the entry itself.
        Label_name1.text = fl.fuserinfo.GetUtfString("user_name");

        //等级
        UILabel Label_number = prefab.transform.Find("Label_number").GetComponent<UILabel>();
        int user_lv = fl.fuserinfo.GetInt("level");
        Label_number.text = user_lv.ToString();

        //粮草、银钉、石器     
        UILabel Label_num1= prefab.transform.Find("Label_num1").GetComponent<UILabel>();  //Silver  银钉
        UILabel Label_num2 = prefab.transform.Find("Label_num2").GetComponent<UILabel>(); //Wheat  粮草
        UILabel Label_num3 = prefab.transform.Find("Label_num3").GetComponent<UILabel>();  //Morale   石器
        //被俘or正常
        Transform zhuangtai = prefab.transform.Find("zhuangtai");
        UILabel Label_furu = zhuangtai.Find("Label_furu").GetComponent<UILabel>();
        UILabel Label_zhengchang = zhuangtai.Find("Label_zhengchang").GetComponent<UILabel>();
        UISprite furu_sprite = prefab.transform.Find("Sprite (herosys_111)_furu").GetComponent<UISprite>();
        UISprite zhengchang_sprite = prefab.transform.Find("Sprite (herosys_111)_zhengchang").GetComponent<UISprite>();
        //按钮
        Transform Button_yingjiu = prefab.transform.Find("Button_yingjiu");
        UILabel Label_qiequ = Button_yingjiu.Find("Label_qiequ").GetComponent<UILabel>();
        UILabel Label_yingjiu = Button_yingjiu.Find("Label_yingjiu").GetComponent<UILabel>();
        // A reused row may still be greyed and hold an old handler from a previous draw, so the
        // color and click handler are reset before the state branches below.
        ControlFight.mControlFight.SetColor(Button_yingjiu.gameObject, true);
        UIEventListener.Get(Button_yingjiu.gameObject).onClick = null;

        //绝交按钮
        Transform Button_juejiao = prefab.transform.Find("Button_juejiao");
        // The delete button carries the whole UserFriends entry so OnDeleteFriendsAction can read
        // the uid from it.
        Button_juejiao.GetComponent<UIButton>().Data = fl;
        Button_juejiao.gameObject.SetActive(true);
        UIEventListener.Get(Button_juejiao.gameObject).onClick = OnDeleteFriendsAction;

        //被俘or正常   可切去or已切去
        if (fl.is_captured == 0) {
            // When is_captured is 0 the row shows the normal state and the steal label; any
            // nonzero value shows the captured state and the other label.
            Label_zhengchang.gameObject.SetActive(true);
            Label_furu.gameObject.SetActive(false);
            zhengchang_sprite.gameObject.SetActive(true);
            furu_sprite.gameObject.SetActive(false);
            Label_qiequ.gameObject.SetActive(true);
            Label_yingjiu.gameObject.SetActive(false);
            if (fl.isSteal) {
                Label_qiequ.text = Helper.GetLocalizationValue("friend_steal");
                Button_yingjiu.GetComponent<UIButton>().Data = fl;
                Button_yingjiu.gameObject.SetActive(true);
                UIEventListener.Get(Button_yingjiu.gameObject).onClick = OnOpenStealFriendsAction;
            }
            else {
                Label_qiequ.text = Helper.GetLocalizationValue("friend_stolen");
                ControlFight.mControlFight.SetColor(Button_yingjiu.gameObject, false);
            }
        }
        else {
            //被俘
            Label_zhengchang.gameObject.SetActive(false);
            // In the captured state no handler is assigned, so the button stays inert.
            Label_furu.gameObject.SetActive(true);
            zhengchang_sprite.gameObject.SetActive(false);
            furu_sprite.gameObject.SetActive(true);
            Label_qiequ.gameObject.SetActive(false);
            Label_yingjiu.gameObject.SetActive(true);
        }

        //农田
        List<UserCottage> cottagesList = new List<UserCottage>();
        // The raw cottage object is wrapped under the key "cottagesList" so Helper.UpdateList can
        // read it from a parent object into typed UserCottage entries.
        ISFSObject sfsdata = SFSObject.NewInstance();
        sfsdata.PutSFSObject("cottagesList", fl.cottagesList);
        Helper.UpdateList<UserCottage>(sfsdata, "cottagesList", cottagesList);
        Debug.Log("cottagesList.Count=" + cottagesList.Count);
        Debug.Log("fl.isSteal=" + fl.isSteal);
        //田地
        var _Label_num1 = 0;      //银钉累加值
        // Running totals keyed by resource: num1 adds Silver, num2 adds Wheat and num3 adds
        // Morale, matching the label comments above.
        var _Label_num2 = 0;      //粮草累加值
        var _Label_num3 = 0;      //石器累加值
        Transform shanzhai = prefab.transform.Find("shanzhai/uigrid");
        foreach (Transform item2 in shanzhai) {
            // All cottage icons are hidden first so a row reused for a friend with fewer cottages
            // shows only that friend's icons.
            item2.gameObject.SetActive(false);
        }
        if (cottagesList.Count > 0) {
            for (int index = 0, len = cottagesList.Count; index < len; index++) {
                // Icons are named from 1, so cottage index 0 uses Sprite_shanzhai_1; a friend with
                // more cottages than icons fails on the Find.
                UISprite shanzhai_sprite = shanzhai.Find("Sprite_shanzhai_" + (index + 1)).GetComponent<UISprite>();
                shanzhai_sprite.spriteName = Helper.GetShanzhaiById(cottagesList[index].type);
                shanzhai_sprite.gameObject.SetActive(true);
            }

            foreach (UserCottage info in cottagesList) {
                // Building data is keyed by type and level, for example type 2 at level 4 reads
                // "2_4".
                Building builds = (Building)GlobalData.BuildingList[info.type + "_" + info.level];
                // The five cottage skill values are passed in this fixed order together with the
                // resource slot number.
                int[] protectArr = new[] { info.cottage_skill_1, info.cottage_skill_2, info.cottage_skill_3, info.cottage_skill_4, info.cottage_skill_5 };
                if (builds.produce_resource_1.Equals("Wheat")) {
                    var c1 = Helper.GetCottageprotect(protectArr, 1, builds);
                    // Only the amount above the Helper.GetCottageprotect value is counted; for
                    // example res_1_num 500 with c1 120 adds 380, while c1 of 500 or more adds
                    // nothing.
                    if (c1 < info.res_1_num) {
                        _Label_num2 += info.res_1_num - c1;
                    }
                }
                else if (builds.produce_resource_1.Equals("Silver")) {
                    var c1 = Helper.GetCottageprotect(protectArr, 1, builds);
                    if (c1 < info.res_1_num) {
                        _Label_num1 += info.res_1_num - c1;
                    }
                }
                else if (builds.produce_resource_1.Equals("Morale")) {
                    var c1 = Helper.GetCottageprotect(protectArr, 1, builds);
                    if (c1 < info.res_1_num) {
                        _Label_num3 += info.res_1_num - c1;
                    }
                }

                // The second produced resource is checked independently, so one cottage can add to
                // two different totals.
                if (builds.produce_resource_2.Equals("Wheat")) {
                    var c1 = Helper.GetCottageprotect(protectArr, 2, builds);
                    if (c1 < info.res_2_num) {
                        _Label_num2 += info.res_2_num - c1;
                    }
                }
                else if (builds.produce_resource_2.Equals("Silver")) {
                    var c1 = Helper.GetCottageprotect(protectArr, 2, builds);
                    if (c1 < info.res_2_num) {
                        _Label_num1 += info.res_2_num - c1;
                    }
                }
                else if (builds.produce_resource_2.Equals("Morale")) {
                    var c1 = Helper.GetCottageprotect(protectArr, 2, builds);
                    if (c1 < info.res_2_num) {
                        _Label_num3 += info.res_2_num - c1;
                    }
                }
            }
        }
        else {
            // With no cottages, a normal friend that cannot be stolen gets the empty text, which
            // replaces the stolen text set earlier.
            if (fl.is_captured == 0 && !fl.isSteal) {
                Label_qiequ.text = Helper.GetLocalizationValue("friend_steal_empty");
            }
        }

        Label_num1.text = _Label_num1.ToString();
        Label_num2.text = _Label_num2.ToString();
        Label_num3.text = _Label_num3.ToString();
    }

    //偷取道友农田产物
    private void OnOpenStealFriendsAction(GameObject sender) {
        // The button is greyed and relabelled before the request is sent, so the label stays that
        // way even if the reply reports an error.
        sender.transform.Find("Label_qiequ").GetComponent<UILabel>().text = Helper.GetLocalizationValue("friend_stolen");
        ControlFight.mControlFight.SetColor(sender, false);
        UIButton btn = sender.GetComponent<UIButton>();
        UserFriends uf = (UserFriends)btn.Data;
        //发送数据
        ISFSObject data = new SFSObject();
        // The request names the friend by the id in fuserinfo and sends the value from
        // Helper.getfinalAp as opp_user_attack.
        data.PutInt("uid", uf.fuserinfo.GetInt("id"));
        data.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(data, Comands.stealfriend, true, StealFriendback);
    }

    /// <summary>
    /// On success, opens the card panel with its result widgets hidden, stores the new resource
    /// count the reply names and sets up three face-down cards; other codes only show a toast.
    /// </summary>
    public void StealFriendback(ISFSObject dt) {
        var data_1 = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + data_1);
        //偷取道友数据
        if (data_1 == 0) {
            fanpaiParent.gameObject.SetActive(true);
            // The take button, gain icons and labels are hidden until a card is picked in
            // OnClickStealAction.
            Transform fanpai = fanpaiParent.Find("fanpai").GetComponent<Transform>();
            Transform Button_shouqu = fanpai.Find("Button_shouqu").GetComponent<Transform>();
            Button_shouqu.gameObject.SetActive(false);
            Transform huode = fanpaiParent.Find("huode").GetComponent<Transform>();
            huode.gameObject.SetActive(false);
            Transform Label_huode = fanpaiParent.Find("Label_huode").GetComponent<Transform>();
            Label_huode.gameObject.SetActive(false);
            Transform Label_number = fanpaiParent.Find("Label_number").GetComponent<Transform>();
            Label_number.gameObject.SetActive(false);
            Transform Label_tixing = fanpaiParent.Find("Label_tixing").GetComponent<Transform>();
            Label_tixing.gameObject.SetActive(false);

            var rndType = dt.GetInt("rndType");
            var percent = dt.GetInt("percentIndex");
            var result = dt.GetInt("result");

            if (rndType == 0) {
                // rndType picks which player count is updated: 0 reads player_Wheat, 1
                // player_Silver and 2 player_Morale; any other value updates none.
                GlobalData.userInfo.wheat_count = dt.GetInt("player_Wheat");
            }
            else if (rndType == 1) {
                GlobalData.userInfo.silver_count = dt.GetInt("player_Silver");
            }
            else if (rndType == 2) {
                GlobalData.userInfo.shiqi_count = dt.GetInt("player_Morale");
            }

            Transform you = fanpai.Find("you").GetComponent<Transform>();
            // Each card holds the same reply object, so whichever card is picked shows the same
            // result.
            you.GetComponent<UIButton>().Data = dt;
            you.Find("beimian").GetComponent<Transform>().gameObject.SetActive(true);
            you.Find("zhengmian").GetComponent<Transform>().gameObject.SetActive(false);
            Transform zhong = fanpai.Find("zhong").GetComponent<Transform>();
            zhong.GetComponent<UIButton>().Data = dt;
            zhong.Find("beimian").GetComponent<Transform>().gameObject.SetActive(true);
            zhong.Find("zhengmian").GetComponent<Transform>().gameObject.SetActive(false);
            Transform zuo = fanpai.Find("zuo").GetComponent<Transform>();
            zuo.GetComponent<UIButton>().Data = dt;
            zuo.Find("beimian").GetComponent<Transform>().gameObject.SetActive(true);
            zuo.Find("zhengmian").GetComponent<Transform>().gameObject.SetActive(false);

            //翻牌变灰显示
            ControlFight.mControlFight.SetColor(you.gameObject, true);
            // Rotation is reset to 0 so RotaCard, which starts from the current angle, runs a full
            // flip on the next pick.
            ControlFight.mControlFight.SetColor(zhong.gameObject, true);
            ControlFight.mControlFight.SetColor(zuo.gameObject, true);
            you.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            zhong.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            zuo.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

            // Handlers are assigned with = rather than added, so repeat steals do not stack calls
            // on the cards.
            UIEventListener.Get(you.gameObject).onClick = OnClickStealAction;
            UIEventListener.Get(zhong.gameObject).onClick = OnClickStealAction;
            UIEventListener.Get(zuo.gameObject).onClick = OnClickStealAction;
        }
        else if (data_1 == 2) { //道友不存在
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_5"));
        }
        else if (data_1 == 3) { //道友未被你俘虏
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_6"));
        }
        else if (data_1 == 4) { //道友不是你被俘道友
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_7"));
        }
        else if (data_1 == 5) { //道友已切去
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_8"));
        }
    }

    //查看偷取道友农田产物
    private void OnClickStealAction(GameObject sender) {
        // Flips the picked card, then shows the total stolen, the percentage on that card and one
        // resource icon chosen by rndType, and greys all three cards.
        Transform fanpai = fanpaiParent.Find("fanpai").GetComponent<Transform>();

        UIButton btn = sender.GetComponent<UIButton>();

        ISFSObject data = (ISFSObject)btn.Data;

        Debug.Log("ssss");
        //翻牌动作
        Transform zhengmian = sender.transform.Find("zhengmian").GetComponent<Transform>();
        // The coroutine runs over later frames while the rest of this method sets up the result
        // widgets at once.
        StartCoroutine(RotaCard(sender, zhengmian.gameObject));

        Transform Button_shouqu = fanpai.Find("Button_shouqu").GetComponent<Transform>();
        Button_shouqu.gameObject.SetActive(true);
        Transform huode = fanpaiParent.Find("huode").GetComponent<Transform>();
        huode.gameObject.SetActive(true);
        Transform liangcao = huode.Find("0_liangcao").GetComponent<Transform>();
        // All three icons, on the result area and on the card face, are hidden first, and then the
        // one matching rndType is shown.
        liangcao.gameObject.SetActive(false);
        Transform shiqi = huode.Find("1_shiqi").GetComponent<Transform>();
        shiqi.gameObject.SetActive(false);
        Transform yinding = huode.Find("2_yinding").GetComponent<Transform>();
        yinding.gameObject.SetActive(false);

        Transform liangcao1 = zhengmian.Find("0_liangcao").GetComponent<Transform>();
        liangcao1.gameObject.SetActive(false);
        Transform shiqi1 = zhengmian.Find("1_shiqi").GetComponent<Transform>();
        shiqi1.gameObject.SetActive(false);
        Transform yinding1 = zhengmian.Find("2_yinding").GetComponent<Transform>();
        yinding1.gameObject.SetActive(false);

        Transform Label_huode = fanpaiParent.Find("Label_huode").GetComponent<Transform>();
        Label_huode.gameObject.SetActive(true);
        UILabel Label_number = fanpaiParent.Find("Label_number").GetComponent<UILabel>();
        Label_number.gameObject.SetActive(true);
        Label_number.text = data.GetInt("result").ToString();  //偷取总数
        var percent = data.GetInt("percentIndex");
        int Precent = 0;
        // percentIndex maps 0 to 5, 1 to 10 and any other value to 20, shown with a % sign.
        if (percent == 0) {
            Precent = 5;
        }
        else if (percent == 1) {
            Precent = 10;
        }
        else {
            Precent = 20;
        }

        UILabel Label_number1 = sender.transform.Find("zhengmian/Label_number").GetComponent<UILabel>();
        Label_number1.text = Precent + "%";     //偷取百分比

        var rndType = data.GetInt("rndType");
        // The choice is by rndType, not by the number prefix in the child names: 1 shows 2_yinding
        // and 2 shows 1_shiqi.
        if (rndType == 0) {
            liangcao.gameObject.SetActive(true);
            liangcao1.gameObject.SetActive(true);
        }
        else if (rndType == 1) {
            yinding.gameObject.SetActive(true);
            yinding1.gameObject.SetActive(true);
        }
        else if (rndType == 2) {
            shiqi.gameObject.SetActive(true);
            shiqi1.gameObject.SetActive(true);
        }
        // The take button only hides the card panel; the resource count was already stored in
        // StealFriendback.
        UIEventListener.Get(Button_shouqu.gameObject).onClick = OnReturnToFriendsPageAction;

        Transform you1 = fanpai.Find("you").GetComponent<Transform>();
        Transform zhong1 = fanpai.Find("zhong").GetComponent<Transform>();
        Transform zuo1 = fanpai.Find("zuo").GetComponent<Transform>();
        // All three cards are greyed after one pick.
        ControlFight.mControlFight.SetColor(you1.gameObject, false);
        ControlFight.mControlFight.SetColor(zhong1.gameObject, false);
        ControlFight.mControlFight.SetColor(zuo1.gameObject, false);
    }

    /// <summary>
    /// Turns card d about y in steps of 10 degrees on each fixed update, showing face obj and
    /// hiding its sibling beimian once the angle reaches 80, and stops at 180; from the reset angle
    /// 0 this takes 18 steps.
    /// </summary>
    private IEnumerator RotaCard(GameObject d, GameObject obj) {
        int rota = 10;
        // The start angle is read from the card, so a card not reset to 0 starts its flip part way
        // through.
        int y = Mathf.FloorToInt(d.transform.localEulerAngles.y);
        ControlFight.Log(y);
        while (true) {
            if (y >= 80) {
                obj.gameObject.SetActive(true);
                obj.transform.parent.Find("beimian").gameObject.SetActive(false);
            }
            if (y >= 180) {
                break;
            }
            y += rota;
            d.transform.localRotation = Quaternion.Euler(new Vector3(0f, y, 0f));
            yield return CommAnimation.WaitForFixedUpdate();
        }
    }

    //打开查找道友界面
    private void OnOpenFindFriendsAction(GameObject sender) {
        //隐藏其他界面
        friendsParent.gameObject.SetActive(false);

        //打开查找界面
        friendsearchParent.gameObject.SetActive(true);

        // Only the friend panel is hidden here; the card panel keeps its state.
        Transform Button_search = friendsearchParent.Find("Button_search").GetComponent<Transform>();
        Transform Button_shuaxin = friendsearchParent.Find("Button_shuaxin").GetComponent<Transform>();
        Button_search.gameObject.SetActive(true);
        Button_shuaxin.gameObject.SetActive(true);


        //设置道友个数/最大道友数量
        UILabel Label_renshunumber = friendsearchParent.Find("Button_shuaxin/Label_renshunumber").GetComponent<UILabel>();
        // Shows the values cached by InitializeFriendLogPage, which are 0 if the friend list was
        // never drawn.
        Label_renshunumber.text = numOfFriends + "/" + max_friends_count;

        UIEventListener.Get(Button_search.gameObject).onClick = OnFindFriendAction;
        UIEventListener.Get(Button_shuaxin.gameObject).onClick = OnMatchingFriendsAction;

        // A random match is requested as soon as the panel opens, so the list is filled without a
        // press.
        OnMatchingFriendsAction(null);
        Debug.Log("OnOpenFindFriendsAction!!!!!!");
    }

    //查找道友
    private void OnFindFriendAction(GameObject sender) {
        // A blank or whitespace-only input shows a toast and sends nothing.
        if (searchInput.text.Trim().Equals(string.Empty)) {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_9"));
            return;
        }
        //发送数据  
        ISFSObject data = new SFSObject();
        // The id goes out trimmed as a string under "suid"; the reply uses the same callback as
        // random matching.
        data.PutUtfString("suid", searchInput.text.Trim());
        NetworkManager.Instance.SendRequest(data, Comands.findfriend, true, MatchingFriendback);

        Debug.Log("OnFindFriendAction!!!!!!");
    }

    //随机道友
    private void OnMatchingFriendsAction(GameObject sender) {
        //发送数据
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.matchingfriend, true, MatchingFriendback);

        // Shares MatchingFriendback with the search, so both replies are drawn the same way.
        Debug.Log("OnMatchingFriendsAction!!!!!!");
    }

    //获取搜索结果后的操作
    public void MatchingFriendback(ISFSObject dt) {
        // The input is cleared on every reply, whatever its error code.
        var data_1 = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + data_1);
        searchInput.text = string.Empty;
        //查找道友
        if (data_1 == 0) {
            var findfriend_sfs = dt.GetSFSArray("findfriend_sfs");
            //重置道友列表
            findfriendsItemParent.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
            // All pooled result rows are hidden before redrawing, as in InitializeFriendLogPage.
            foreach (Transform item in findfriendsItemParent) {
                item.gameObject.SetActive(false);
            }
            FindFriendsList = new List<FindFriends>();
            for (int i = 0; i < findfriend_sfs.Size(); i++) {
                var sfsItem = findfriend_sfs.GetSFSObject(i);
                FindFriends ff = new FindFriends();
                // For search results the whole entry is the user object, unlike friend entries,
                // where it is nested under fuserinfo.
                ff.fuserinfo = sfsItem;
                FindFriendsList.Add(ff);
            }
            // A successful reply with an empty array shows the same toast as error code 2.
            if (FindFriendsList.Count > 0) {
                Debug.Log("FindFriendsList.Count=" + FindFriendsList.Count);
                findfriendsItemParent.parent.gameObject.SetActive(true);
                findfriendsItemParent.gameObject.SetActive(true);
                for (int i = 0, len = FindFriendsList.Count; i < len; i++) {
                    UpdateFindFriendsList(i, FindFriendsList[i]);
                }
            }
            else {
                UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_10"));
            }
        }
        else if (data_1 == 2) { //随机的道友已被你俘虏或者搜索不到任何道友
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_10"));
        }
        else if (data_1 == 3) { //输入的道友ID不合理
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_11"));
        }
    }

    /// <summary>
    /// Fills search row i with name, level and captured state and resets its invite button, reusing
    /// rows by index name like UpdateList.
    /// </summary>
    private void UpdateFindFriendsList(int i, FindFriends ff) {
        Transform item = findfriendsItemParent.Find(i + string.Empty);
        GameObject prefab = null;

        string path = "Prefabs/UI/item/friendsearch_item";

        if (item == null) {
            prefab = Instantiate(Resources.Load(path)) as GameObject;
        }
        else {
            prefab = item.gameObject;
        }
        prefab.name = i + string.Empty;
        prefab.transform.parent = findfriendsItemParent;
        prefab.transform.localScale = Vector3.one;
        // Search rows are 69 units apart; for example row 3 sits at y = -207.
        prefab.transform.localPosition = new Vector3(0, -69 * i, 0);
        prefab.SetActive(true);

        //名字
        UILabel Label_name = prefab.transform.Find("Label_name").GetComponent<UILabel>();
        Label_name.text = ff.fuserinfo.GetUtfString("user_name");

        //等级
        UILabel Label_number = prefab.transform.Find("Label_number").GetComponent<UILabel>();
        Label_number.text = ff.fuserinfo.GetInt("level").ToString();

        //正常or被俘
        UILabel Label_furu = prefab.transform.Find("zhuangtai/Label_furu").GetComponent<UILabel>();
        UILabel Label_zhengchang = prefab.transform.Find("zhuangtai/Label_zhengchang").GetComponent<UILabel>();

        // is_captured is read from the user object itself; a value of 0 shows the normal label and
        // any other value shows the captured one.
        if (ff.fuserinfo.GetInt("is_captured") == 0) {
            Label_furu.gameObject.SetActive(false);
            Label_zhengchang.gameObject.SetActive(true);
        }
        else {
            Label_furu.gameObject.SetActive(true);
            Label_zhengchang.gameObject.SetActive(false);
        }

        //邀请or已邀请
        Transform Button_yaoqing = prefab.transform.Find("yaoqing/Button_yaoqing").GetComponent<Transform>();
        Button_yaoqing.GetComponent<UIButton>().Data = ff;
        // The invite button is reshown and the invited label hidden because the row may be reused
        // from a row that was already invited.
        Button_yaoqing.gameObject.SetActive(true);
        Transform Label_yiyaoqing = prefab.transform.Find("yaoqing/Label_yiyaoqing").GetComponent<Transform>();
        Label_yiyaoqing.gameObject.SetActive(false);
        UIEventListener.Get(Button_yaoqing.gameObject).onClick = OnAddFriendsAction;
    }

    //添加道友
    private void OnAddFriendsAction(GameObject sender) {
        // The button is swapped for the invited label before the request is sent and is not
        // restored if the reply reports an error.
        sender.gameObject.SetActive(false);
        sender.transform.parent.Find("Label_yiyaoqing").GetComponent<UILabel>().gameObject.SetActive(true);
        UIButton btn = sender.GetComponent<UIButton>();
        //发送数据
        FindFriends ff = (FindFriends)btn.Data;
        ISFSObject data = new SFSObject();
        data.PutInt("uid", ff.fuserinfo.GetInt("id"));
        data.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(data, Comands.addfriend, true, AddFriendsback);
    }

    /// <summary>
    /// Only shows a toast; the friend list is not refetched after an add.
    /// </summary>
    public void AddFriendsback(ISFSObject dt) {
        var data_1 = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + data_1);
        if (data_1 == 0) {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_12"));
        }
        else if (data_1 == 2) { //道友不存在
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_5"));
        }
        else if (data_1 == 3) { //道友已经是好友
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_3"));
        }
    }

    //删除/绝交道友
    private void OnDeleteFriendsAction(GameObject sender) {
        // Only opens the confirmation; the uid is kept in friend_uid until SureButton runs
        // OnDeleteAction.
        TipBox.gameObject.SetActive(true);
        //发送数据
        UIButton btn = sender.GetComponent<UIButton>();
        UserFriends uf = (UserFriends)btn.Data;
        friend_uid = uf.fuserinfo.GetInt("id");
        // Handlers are assigned with = so opening the box again does not stack calls.
        UIEventListener.Get(TipBox.transform.Find("Close").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
        UIEventListener.Get(TipBox.transform.Find("3/CancelButton").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
        UIEventListener.Get(TipBox.transform.Find("3/SureButton").GetComponent<Transform>().gameObject).onClick = OnDeleteAction;
    }

    /// <summary>
    /// A successful delete calls Initialize, which refetches and redraws the whole list through
    /// HandleFriend.
    /// </summary>
    public void deleteFriendback(ISFSObject dt) {
        var data_1 = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + data_1);
        if (data_1 == 0) {
            Initialize();
        }
        else if (data_1 == 2) { //道友不存在
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_5"));
        }
    }

    /// <summary>
    /// Sends the remembered uid with the getfinalAp value and closes the box without waiting for
    /// the reply.
    /// </summary>
    private void OnDeleteAction(GameObject sender) {
        ISFSObject data = new SFSObject();
        data.PutInt("uid", friend_uid);
        data.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(data, Comands.deletefriend, true, deleteFriendback);
        TipBox.gameObject.SetActive(false);
    }

    private void OnCloseAction(GameObject sender) {
        TipBox.gameObject.SetActive(false);
    }

    //关闭翻牌界面
    private void OnReturnToFriendsPageAction(GameObject sender) {
        // Only the card panel is closed; the friend panel beneath it is left as it was.
        fanpaiParent.gameObject.SetActive(false);
    }

    //选项卡
    void OnSelectTabAction(GameObject sender) {
        //道友按钮
        GameObject framesBig1 = buttons[1].transform.Find("Background_big").gameObject;
        // Both tab buttons are switched between big and small frame and label states; whichever
        // tab is chosen shows its big pair and the other shows its small pair.
        GameObject labelsBig1 = buttons[1].transform.Find("Label_friend_big").gameObject;
        GameObject framesSmall1 = buttons[1].transform.Find("Background_small").gameObject;
        GameObject labelsSmall1 = buttons[1].transform.Find("Label_friend_small").gameObject;
        //查看道友按钮
        GameObject framesBig2 = buttons[2].transform.Find("Background_big").gameObject;
        GameObject labelsBig2 = buttons[2].transform.Find("Label_furu_big").gameObject;
        GameObject framesSmall2 = buttons[2].transform.Find("Background_small").gameObject;
        GameObject labelsSmall2 = buttons[2].transform.Find("Label_furu_small").gameObject;
        //道友按钮点击事件
        if (sender == buttons[1]) {
            // This branch runs on every press of buttons[1], including from HandleFriend, and
            // rebuilds the friend rows each time.
            curTab = MsgTab.Frieneds;
            //设置大小按钮
            framesBig1.SetActive(true);
            labelsBig1.SetActive(true);
            framesSmall1.SetActive(false);
            labelsSmall1.SetActive(false);
            //设置大小按钮
            framesBig2.SetActive(false);
            labelsBig2.SetActive(false);
            framesSmall2.SetActive(true);
            labelsSmall2.SetActive(true);
            InitializeFriendLogPage();
        }
        else if (sender == buttons[2] && curTab != MsgTab.Furu) {//仇敌按钮
            // Selecting the Furu tab only swaps the tab visuals; no panel or list is changed here.
            curTab = MsgTab.Furu;
            //设置大小按钮
            framesBig1.SetActive(false);
            labelsBig1.SetActive(false);
            framesSmall1.SetActive(true);
            labelsSmall1.SetActive(true);
            //设置大小按钮
            framesBig2.SetActive(true);
            labelsBig2.SetActive(true);
            framesSmall2.SetActive(false);
            labelsSmall2.SetActive(false);
        }
    }

    //退出当前界面
    void OnReturnAction(GameObject sender) {
        // Closes this page and opens the main page, initializing it with true.
        CloseCurrentPage(false, Config.IsDestroy);
        MainPageUI pageUI = (MainPageUI)OpenFunctionPage(Tags.mainPage);
        pageUI.Initialize(true);
    }
}
