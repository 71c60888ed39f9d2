/*
 * Shows the player's VIP status and the per-level VIP gift list, and handles server replies for
 * claiming or buying those gifts. Initialize reads GlobalData to fill the level label, spending
 * progress, the free special bag button and privilege rows 1 to 9, reusing rows by name or
 * instantiating the vip_item prefab. Click handlers send SmartFox requests through NetworkManager.
 * Each Handle method reads sync_error and shows a toast for the codes it knows, or on success
 * updates GlobalData and the matching row. HandleBuyVipBag redraws the page by calling Initialize
 * again, so Initialize has to cope with repeated runs.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

//VIP信息页面
public class VipPage : BaseUI
{
    private Transform mClickBack;           //点击物体返回按钮
    private Transform mGetFreeSpecialBagClick;            //点击领取免费赠送VIP礼包按钮
    private Transform mVipPrivilege;        //VIP特权列表
    /// <summary>
    /// Reward popup found by Initialize. The claim and buy reply handlers show it and wire its
    /// close buttons, so Initialize must have run before any reply arrives.
    /// </summary>
    private Transform TipBox;
    private int mViplevel;                  //玩家Vip等级
    /// <summary>
    /// Found once in Awake so that OnEnable and OnDisable work on the same object.
    /// </summary>
    private GameObject payBtn ;
    protected override void Awake()
    {
        base.Awake();
        payBtn = thisTrans.Find("Centre/PayButton").gameObject;
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(payBtn).onClick += OnGotoRechargeAction;        //监听充值商城点击事件
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Assigning null clears every click handler on the pay button, not only the one OnEnable
        // added, so the next enable starts again with a single handler.
        UIEventListener.Get(payBtn).onClick = null;
    }

    public override void Initialize()
    {
        base.Initialize();
        mClickBack = base.transform.Find("Centre/Button_close");
        TipBox = base.transform.Find("VipTipBox");

        // Initialize assigns listeners with = rather than +=, so the repeated call from
        // HandleBuyVipBag replaces handlers instead of stacking them.
        UIEventListener.Get(mClickBack.gameObject).onClick = OnReturnAction;//监听返回按钮点击事件
        mViplevel = GlobalData.userInfo.vip_lv;
        thisTrans.Find("Centre/boxs/vip/vip").gameObject.GetComponent<UILabel>().text = "VIP" + mViplevel;
        VipLevel currVip = (VipLevel)GlobalData.viplevelList[mViplevel + "_1"];
        // nextVip starts as the current level and moves up only below level 9, so at the top level
        // the bar is measured against the current level's gold.
        VipLevel nextVip = (VipLevel)GlobalData.viplevelList[mViplevel + "_1"];
        if (mViplevel < 9)
        {
            nextVip = (VipLevel)GlobalData.viplevelList[(mViplevel + 1) + "_1"];
        }
        int Vipgold = nextVip.gold;
        int amount =GlobalData.userInfo.expendamount;

        UISlider slider = thisTrans.Find("Centre/boxs/vip/Progress Bar").GetComponent<UISlider>();
        UILabel lable = slider.transform.Find("Label").GetComponent<UILabel>();
        lable.text = amount  + "/" + Vipgold;
        // The float multiplication avoids integer division. For example, 300 spent against 500
        // gives 0.6 instead of 0.
        slider.sliderValue = amount * 1f / Vipgold * 1f;
        if (mViplevel < 9)
        {
            // Below level 9 the label shows the remaining amount (500 - 300 = 200 in the example
            // above), followed by fixed text and the next level's number.
            thisTrans.Find("Centre/boxs/vip/explain").gameObject.GetComponent<UILabel>().text = (Vipgold - amount) + "，你将成为VIP" + nextVip.level;
        }
        else
        {
            // At level 9 the explain and gold widgets are hidden and a localized line takes their
            // place.
            thisTrans.Find("Centre/boxs/vip/explain").GetComponent<Transform>().gameObject.SetActive(false);
            thisTrans.Find("Centre/boxs/vip/gold").GetComponent<Transform>().gameObject.SetActive(false);
            thisTrans.Find("Centre/boxs/vip/explain0").gameObject.GetComponent<UILabel>().text = Helper.GetLocalizationValue("vip_1");
        }

        mGetFreeSpecialBagClick = thisTrans.Find("Centre/boxs/vip/Button");
        // A value of 0 leaves the button clickable. Any other value gives it the same label and
        // SetColor(false) state that a successful claim sets in HandleGetFreeSpecialBag.
        if (GlobalData.userInfo.free_special_bag_is_get == 0)
        {
            mGetFreeSpecialBagClick.transform.Find("Label").GetComponent<UILabel>().text =Helper.GetLocalizationValue("vip_2");
            UIEventListener.Get(mGetFreeSpecialBagClick.gameObject).onClick = OnGetFreeSpecialBagAction;
        }
        else
        {
            mGetFreeSpecialBagClick.transform.Find("Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("vip_3");
            ControlFight.mControlFight.SetColor(mGetFreeSpecialBagClick.GetComponent<Transform>().gameObject, false);
        }

        mVipPrivilege = thisTrans.Find("Centre/tequan/scrollview/Table");
        Debug.Log("mVipPrivilege" + mVipPrivilege);
        // Claim flags indexed by VIP level 0 to 9. The row loop reads entries 1 to 9 only, so
        // entry 0 is not used here.
        int[] VipArray = { GlobalData.userInfo.vipbag_0_is_get, 
                           GlobalData.userInfo.vipbag_1_is_get, 
                           GlobalData.userInfo.vipbag_2_is_get, 
                           GlobalData.userInfo.vipbag_3_is_get,  
                           GlobalData.userInfo.vipbag_4_is_get, 
                           GlobalData.userInfo.vipbag_5_is_get,  
                           GlobalData.userInfo.vipbag_6_is_get, 
                           GlobalData.userInfo.vipbag_7_is_get, 
                           GlobalData.userInfo.vipbag_8_is_get, 
                           GlobalData.userInfo.vipbag_9_is_get };
        // The scroll view is reset before rows are shown so the list starts at its top.
        mVipPrivilege.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

        // Rows are looked up by the name i. On a repeated Initialize, rows made earlier are reused
        // rather than instantiated again.
        for (int i = 1; i < 10; i++)
        {
            Transform item = mVipPrivilege.transform.Find("" + i + "");
            GameObject instance = null;
            if (item == null)
            {
                // A missing row is created from the vip_item prefab and renamed below, so later
                // lookups by name find it.
                instance = Instantiate(Resources.Load("Prefabs/UI/item/vip_item")) as GameObject;
            }
            else
            {
                instance = item.gameObject;
            }

            instance.name = i + "";                                          //设置物品实例名称
            instance.transform.parent = mVipPrivilege.transform;             //设置物品实例父对象
            instance.transform.localScale = Vector3.one;                    //设置物品实例缩放为1
            instance.SetActive(true);                                        //显示物品实例
            instance.transform.Find("label").GetComponent<UILabel>().text = i + "";
            VipLevel temptVip = (VipLevel)GlobalData.viplevelList[i + "_1"];
            instance.transform.parent.GetComponent<UITable>().Reposition();
            // Only the player's own level and the next one start expanded. For example, at VIP 3
            // rows 3 and 4 show Content and print_3, and all other rows collapse.
            if (i == mViplevel || i == mViplevel + 1)
            {
                instance.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(true);
                instance.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(true);
            }
            else
            {
                instance.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(false);
                instance.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(false);
            }
            // print_2 toggles the row open or closed through OnVipPrivilegeAction.
            UIEventListener.Get(instance.transform.Find("print_2").GetComponent<Transform>().gameObject).onClick = OnVipPrivilegeAction;
            // The draw button's label shows that level's vipbag_gold.
            instance.transform.Find("draw/Label").GetComponent<UILabel>().text = temptVip.vipbag_gold + "";

              
            // An unclaimed bag shows the draw button, wired to OnBuyVipBagAction. Levels above the
            // player's get SetColor(false) and sprite other_26, and levels at or below it get
            // SetColor(true) and other_2. The handler is attached in both cases, so the server
            // reply's error code decides the outcome.
            if (VipArray[i] == 0)
            {
                instance.transform.Find("draw").GetComponent<Transform>().gameObject.SetActive(true);
                instance.transform.Find("alreadydraw").GetComponent<Transform>().gameObject.SetActive(false);
                UIEventListener.Get(instance.transform.Find("draw").GetComponent<Transform>().gameObject).onClick = OnBuyVipBagAction;
                if (i > mViplevel)
                {
                    ControlFight.mControlFight.SetColor(instance.transform.Find("draw").GetComponent<Transform>().gameObject, false);
                    instance.transform.Find("draw/Background").GetComponent<UISprite>().spriteName = "other_26";
                }
                else
                {
                    ControlFight.mControlFight.SetColor(instance.transform.Find("draw").GetComponent<Transform>().gameObject, true);
                    instance.transform.Find("draw/Background").GetComponent<UISprite>().spriteName = "other_2";
                }
                
            }
            else
            {
                instance.transform.Find("draw").GetComponent<Transform>().gameObject.SetActive(false);
                instance.transform.Find("alreadydraw").GetComponent<Transform>().gameObject.SetActive(true);
            }
            // Each '-' segment of the level's description fills a child of Content named 1, 2, 3
            // and so on in order, after all children are hidden.
            string[] descArr = Helper.GetLocalizationValue(temptVip.content_key).Split('-');
            Transform table = instance.transform.Find("Content").GetComponent<Transform>();
            foreach (Transform t in table)
                t.gameObject.SetActive(false);
            for (int j = 0;j < descArr.Length; j++)
            {
                Transform lab = table.Find((j + 1)+"").GetComponent<Transform>();
                lab.gameObject.SetActive(true);
                lab.Find("1").GetComponent<UILabel>().text = descArr[j];
            }

            // Up to three gift slots, named 0 to 2, are shown, one for each thing id greater than
            // zero; a slot whose id is zero stays hidden.
            Gift vipbag = (Gift)GlobalData.giftList[temptVip.vipbag_id.ToString()];
            Transform galleryIcon = instance.transform.Find("reward/uigrid").GetComponent<Transform>();
            foreach (Transform t in galleryIcon)
                t.gameObject.SetActive(false);

            if (vipbag.thing_1_id > 0)
            {
                UpdateGiftThingItem(galleryIcon.Find("0").GetComponent<Transform>(), vipbag.thing_1_id, vipbag.thing_1_type, vipbag.thing_1_num);
                galleryIcon.Find("0").GetComponent<Transform>().gameObject.SetActive(true);
            }

            if (vipbag.thing_2_id > 0)
            {
                UpdateGiftThingItem(galleryIcon.Find("1").GetComponent<Transform>(), vipbag.thing_2_id, vipbag.thing_2_type, vipbag.thing_2_num);
                galleryIcon.Find("1").GetComponent<Transform>().gameObject.SetActive(true);
            }

            if (vipbag.thing_3_id > 0)
            {
                UpdateGiftThingItem(galleryIcon.Find("2").GetComponent<Transform>(), vipbag.thing_3_id, vipbag.thing_3_type, vipbag.thing_3_num);
                galleryIcon.Find("2").GetComponent<Transform>().gameObject.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// Dispatches on type. Type 0 looks up ItemList, 1 looks up csvTable and 2 looks up
    /// equipmentList, each keyed by the id as a string, and the record goes to the matching
    /// base-class fill method. Any other type leaves the slot untouched.
    /// </summary>
    void UpdateGiftThingItem(Transform giftItem, int id, int type, int num)
    {
        if (type == 0)              //物品
        {
            Item itemData = (Item)GlobalData.ItemList[id.ToString()];
            if (itemData == null)
            {
                Debug.Log(id);
            }
            UpdateBagItem(giftItem, itemData, num, false);
        }
        else if (type == 1)         //宠物
        {
            CsvData csvHero = (CsvData)GlobalData.csvTable[id.ToString()];
            UpdateHeroItems(giftItem, csvHero, false);
        }
        else if (type == 2)           //装备
        {
            Equipment euipData = (Equipment)GlobalData.equipmentList[id.ToString()];
            UpdateEquipItems(giftItem, euipData, false);           
        }
    }

    /// <summary>
    /// Reply to getfreeitem. On success the returned bag entries are merged into userBagList: an
    /// entry whose id matches is overwritten in place with CopyFrom, otherwise the new entry is
    /// appended. The button then takes its claimed label and color. Codes without a branch produce
    /// no feedback.
    /// </summary>
    void HandleGetFreeSpecialBag(ISFSObject dt)   //领取免费VIP物品
    {
        int error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + error);
        if (error == 0)//成功
        {
            TipBox.gameObject.SetActive(true);
            UIEventListener.Get(TipBox.transform.Find("Close").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
            UIEventListener.Get(TipBox.transform.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
            ISFSArray GetItems = dt.GetSFSArray("items");
            for (int bag = 0; bag < GetItems.Size(); bag++)
            {
                ISFSObject bagVO = GetItems.GetSFSObject(bag);
                UserBag userbag = new UserBag(bagVO);
                UserBag tmpbag = null;
                foreach (UserBag item in GlobalData.userBagList)
                {
                    if (item.id == userbag.id)
                    {
                        tmpbag = item;
                        item.CopyFrom(userbag);
                        break;
                    }
                }
                if (tmpbag == null)
                    GlobalData.userBagList.Add(userbag);
            }
            
            mGetFreeSpecialBagClick.transform.Find("Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("vip_3");
            ControlFight.mControlFight.SetColor(mGetFreeSpecialBagClick.GetComponent<Transform>().gameObject, false);
        }
        else if (error == 2)    //错误数值
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_4"));
        }
        else if (error == 3)    //该礼包已经领取
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
        }
    }


    /// <summary>
    /// Reply to getfreefrag. Success changes nothing on screen; only codes 2 and 3 show a toast.
    /// </summary>
    void HandleGetFreeFragment(ISFSObject dt)   //领取免费碎片
    {
        int error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + error);
        if (error == 0)//成功
        {
        }
        else if (error == 2)    //错误数值
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_4"));
        }
        else if (error == 3)    //该碎片已经领取
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_5"));
        }
    }

    /// <summary>
    /// Reply to getfreevipbag. On success the server's baglevel is marked in userInfo through
    /// UpdateVipbag, and the row whose name equals that level is switched from draw to alreadydraw.
    /// </summary>
    void HandleGetFreeVipBag(ISFSObject dt)   //获的免费获得VIP礼包
    {
        int error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + error);
        if (error == 0)//成功
        {
            TipBox.gameObject.SetActive(true);
            UIEventListener.Get(TipBox.transform.Find("Close").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
            UIEventListener.Get(TipBox.transform.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = OnCloseAction;

            int baglevel = dt.GetInt("baglevel");
            UpdateVipbag(baglevel);
            mVipPrivilege.transform.Find(baglevel + "/draw").GetComponent<Transform>().gameObject.SetActive(false);
            mVipPrivilege.transform.Find(baglevel + "/alreadydraw").GetComponent<Transform>().gameObject.SetActive(true);
        }
        else if (error == 2)    //错误数值
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (error == 3)	//该物品已经购买
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_3"));
        }
    }

    /// <summary>
    /// Reply to buyvipbag. On success the TipBox slots 0 to 3 are filled from the bag's four
    /// things, local user, bag, hero and equipment data are updated from the reply, the bag's row
    /// is marked drawn, and Initialize redraws the whole page.
    /// </summary>
    void HandleBuyVipBag(ISFSObject dt)   //购买VIP礼包
    {
        int error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + error);
        if (error == 0)//成功
        {
            int baglevel = dt.GetInt("baglevel");
            VipLevel temptVip = (VipLevel)GlobalData.viplevelList[baglevel + "_1"];
            Gift vipbag = (Gift)GlobalData.giftList[temptVip.vipbag_id.ToString()];
            Transform galleryIcon = TipBox.transform.Find("tequan/item").GetComponent<Transform>();
            foreach (Transform t in galleryIcon)
                t.gameObject.SetActive(false);

            if (vipbag.thing_1_id > 0)
            {
                UpdateGiftThingItem(galleryIcon.Find("0").GetComponent<Transform>(), vipbag.thing_1_id, vipbag.thing_1_type, vipbag.thing_1_num);
                galleryIcon.Find("0").GetComponent<Transform>().gameObject.SetActive(true);
            }

            if (vipbag.thing_2_id > 0)
            {
                UpdateGiftThingItem(galleryIcon.Find("1").GetComponent<Transform>(), vipbag.thing_2_id, vipbag.thing_2_type, vipbag.thing_2_num);
                galleryIcon.Find("1").GetComponent<Transform>().gameObject.SetActive(true);
            }

            if (vipbag.thing_3_id > 0)
            {
                UpdateGiftThingItem(galleryIcon.Find("2").GetComponent<Transform>(), vipbag.thing_3_id, vipbag.thing_3_type, vipbag.thing_3_num);
                galleryIcon.Find("2").GetComponent<Transform>().gameObject.SetActive(true);
            }

            if (vipbag.thing_4_id > 0)
            {
                UpdateGiftThingItem(galleryIcon.Find("3").GetComponent<Transform>(), vipbag.thing_4_id, vipbag.thing_4_type, vipbag.thing_4_num);
                galleryIcon.Find("3").GetComponent<Transform>().gameObject.SetActive(true);
            }

            // Both explanatory labels in the popup are hidden for a bought bag.
            TipBox.gameObject.SetActive(true);
            TipBox.transform.Find("tequan/label").gameObject.SetActive(false);
            TipBox.transform.Find("tequan/label_1").gameObject.SetActive(false);
            UIEventListener.Get(TipBox.transform.Find("Close").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
            UIEventListener.Get(TipBox.transform.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = OnCloseAction;


            // wheat_count and shiqi_count are saved before userInfo is rebuilt from the reply and
            // written back afterwards, so those two values keep their local numbers.
            int wheat_count = GlobalData.userInfo.wheat_count;
            int shiqi_count = GlobalData.userInfo.shiqi_count;

            ISFSObject obj = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(obj);
            GlobalData.userInfo.wheat_count = wheat_count;
            GlobalData.userInfo.shiqi_count = shiqi_count;

            // Bag entries merge by id as in HandleGetFreeSpecialBag, while heroes and equipment
            // from the reply are always appended.
            ISFSArray GetItems = dt.GetSFSArray("items");
            for (int bag = 0; bag < GetItems.Size(); bag++)
            {
                ISFSObject bagVO = GetItems.GetSFSObject(bag);
                UserBag userbag = new UserBag(bagVO);
                UserBag tmpbag = null;
                foreach (UserBag item in GlobalData.userBagList)
                {
                    if (item.id == userbag.id)
                    {
                        tmpbag = item;
                        item.CopyFrom(userbag);
                        break;
                    }
                }
                if (tmpbag == null)
                    GlobalData.userBagList.Add(userbag);
            }

            ISFSArray herosList = dt.GetSFSArray("heros");
            for (int hero = 0; hero < herosList.Size(); hero++)
            {
                ISFSObject heroVO = herosList.GetSFSObject(hero);
                UserHero herolist = new UserHero(heroVO);
                GlobalData.UserHeroList.Add(herolist);
            }

            ISFSArray equipsList = dt.GetSFSArray("equips");
            for (int equip = 0; equip < equipsList.Size(); equip++)
            {
                ISFSObject equipVO = equipsList.GetSFSObject(equip);
                UserEquipment equiplist = new UserEquipment(equipVO);
                GlobalData.userEquipmentList.Add(equiplist);
            }
            mVipPrivilege.transform.Find(baglevel + "/draw").GetComponent<Transform>().gameObject.SetActive(false);
            mVipPrivilege.transform.Find(baglevel + "/alreadydraw").GetComponent<Transform>().gameObject.SetActive(true);

            // Initialize runs last so the progress bar, claim flags and rows reflect the new
            // userInfo; it reuses the existing rows by name.
            Initialize();
        }
        else if (error == 2)    //错误数值
        {
            // Codes 2, 4 and 5 share one localized message. Codes without a branch, such as 1,
            // show nothing.
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (error == 3)	//该物品已经购买
        {
            UIToast.Create(Helper.GetLocalizationValue("已购买"));
        }
        else if (error == 4)	//VIP等级不够
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (error == 5)    //砖石不够
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (error == 6)  //包裹剩余格子数量不足
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
        }
        else if (error == 7)    //背包已满
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
    }

    void OnGetFreeFragAction(GameObject sender)      //获得免费VIP碎片事件响应
    {
        // The free-claim requests carry an empty SFSObject, and the server reply goes to the
        // matching Handle method.
        NetworkManager.Instance.SendRequest(new SFSObject(), Comands.getfreefrag, true, HandleGetFreeFragment);
    }

    void OnGetFreeSpecialBagAction(GameObject sender)   //获得免费VIP物品响应
    {
        NetworkManager.Instance.SendRequest(new SFSObject(), Comands.getfreeitem, true, HandleGetFreeSpecialBag);    //向后台发送获取免费的VIP物品
    }

    void OnGetFreeVipBagAction(GameObject sender)   //获得免费VIP礼包事件响应
    {
        SFSObject playerObj = new SFSObject();              //创建一个用来存储向后台发送信息的SFS类型的对象
        playerObj.PutInt("baglevel", int.Parse(sender.transform.parent.name));      //添加信息（参数为VIP礼包等级）
        NetworkManager.Instance.SendRequest(playerObj, Comands.getfreevipbag, true, HandleGetFreeVipBag);    //向后台发送获取礼包的命令
    }

    void OnBuyVipBagAction(GameObject sender)   //购买VIP礼包事件响应
    {
        // Nothing is sent when Helper.isfull() returns true.
        if (!Helper.isfull())
        {
            SFSObject playerObj = new SFSObject();
            // The clicked draw button's parent is a row that Initialize named with its level, so
            // int.Parse receives a value from 1 to 9.
            playerObj.PutInt("baglevel", int.Parse(sender.transform.parent.name));
            NetworkManager.Instance.SendRequest(playerObj, Comands.buyvipbag, true, HandleBuyVipBag);    //向后台发送购买礼包的命令
        }
    }

    void OnVipPrivilegeAction(GameObject sender)    //VIP特权列表--点击展开或收回
    {
        // print_3's visibility serves as the open flag. If it is shown, Content and print_3 are
        // hidden, otherwise both are shown. Then the parent UITable repositions its rows for the
        // new height.
        if (sender.transform.parent.transform.Find("print_3").GetComponent<Transform>().gameObject.activeSelf)
        {
            sender.transform.parent.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(false);
            sender.transform.parent.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(false);
        }
        else
        {
            sender.transform.parent.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(true);
            sender.transform.parent.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(true);
        }
        sender.transform.parent.parent.GetComponent<UITable>().Reposition();
    }

    void OnCloseAction(GameObject sender)           //关闭提示界面
    {
        TipBox.gameObject.SetActive(false);
    }

    void OnReturnAction(GameObject sender)      //返回到上一个页面  
    {
        // Opens the main page directly and initializes it with true.
        MainPageUI page =  (MainPageUI)OpenFunctionPage(Tags.mainPage);
        page.Initialize(true);//返回上一页面
    }

    /// <summary>
    /// Sets the free_vipbag flag for level n to 1, for n from 0 to 9; any other n changes nothing.
    /// </summary>
    void UpdateVipbag(int n)
    { 
        if(n == 0){
            GlobalData.userInfo.free_vipbag_0_is_get = 1;
        }else if(n == 1){
             GlobalData.userInfo.free_vipbag_1_is_get = 1;
        }
        else if(n == 2){
             GlobalData.userInfo.free_vipbag_2_is_get = 1;
        }
        else if(n == 3){
             GlobalData.userInfo.free_vipbag_3_is_get = 1;
        }
        else if(n == 4){
             GlobalData.userInfo.free_vipbag_4_is_get = 1;
        }
        else if(n == 5){
             GlobalData.userInfo.free_vipbag_5_is_get =1;
        }
        else if(n == 6){
             GlobalData.userInfo.free_vipbag_6_is_get = 1;
        }
        else if(n == 7){
             GlobalData.userInfo.free_vipbag_7_is_get= 1;
        }
        else if(n == 8){
             GlobalData.userInfo.free_vipbag_8_is_get = 1;
        }
        else if(n == 9){
             GlobalData.userInfo.free_vipbag_9_is_get = 1;
        }
    }

    /// <summary>
    /// Opens the recharge page, then calls its Initialize on the instance OpenFunctionPage returns.
    /// </summary>
    void OnGotoRechargeAction(GameObject sender)
    {
        PayScene rechargePage = (PayScene)OpenFunctionPage(Tags.pay);
        rechargePage.Initialize();
    }
}
