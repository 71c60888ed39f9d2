/*
 * Runs a reward window with four panels: daily sign-in, level gifts, first-recharge gift and a
 * novice-card page. Each panel handler sets pageType, shows only its own panel and rebuilds it
 * from Helper.GetUserGiftListByType. UpdateGiftItem chooses each gift's button state, and
 * UpdateAward lays out up to three reward icons taken from per-kind pools. A claim sends the gift
 * id to the server. HandleGetGiftAward then writes the result into GlobalData and rebuilds the
 * panel that pageType names. pageType is the shared state that ties these steps together: it
 * decides where the claim button finds the gift id, whether reward icons open info pages, and
 * which panel is redrawn after a claim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;


	public class GiftPage : BaseUI
	{
		/// <summary>
		/// The four panel roots; each tab handler activates exactly one of them and hides the other
		/// three.
		/// </summary>
		public GameObject signInGiftPage;
		public GameObject lvGiftPage;
		public GameObject firstRechargePage;
		public GameObject NoviceCardPage;
        /// <summary>
        /// gift_lv_item_prefab is the row template for both the sign-in and the level lists; the
        /// other three prefabs are reward icons for items, heroes and equipment.
        /// </summary>
        public GameObject gift_lv_item_prefab;
        public GameObject gift_hero_prefab;
        public GameObject gift_equip_prefab;
        public GameObject gift_item_prefab;


        public Transform signInItemParent;
        public Transform lvGiftItemParent;
		public Transform firstRechargeItemParent;
        public Transform normalizeTrans;

        /// <summary>
        /// Pools passed to Helper.GetNewItem, one per prefab. giftBigItemList is shared by the
        /// sign-in and level lists.
        /// </summary>
        private List<Transform> giftBigItemList;
        private List<Transform> giftHeroList;
        private List<Transform> giftEquipList;
        private List<Transform> giftItemList;
       
        /// <summary>
        /// 0 sign-in, 1 level gifts, 2 first recharge, 3 novice card. Set by each tab handler and
        /// read later by UpdateAward, OnGetGiftAction and HandleGetGiftAward.
        /// </summary>
        private int pageType;

		/// <summary>
		/// Renamed to the first-recharge gift id in OnFirstRechargeAction. On that panel
		/// OnGetGiftAction parses the id from the name of the claim button's grandparent.
		/// </summary>
		private Transform giftTrans;
		private UIGrid signInGrid;
		private UIGrid lvGrid;

		public Cdkey mCdkey;

		protected override void Awake() 
		{
			base.Awake();

			// These lookups run once here, before OnEnable, which needs both grids to attach their
			// sort callbacks.
			giftBigItemList = new List<Transform>();
			giftHeroList = new List<Transform>();
			giftEquipList = new List<Transform>();
			giftItemList = new List<Transform>();
			giftTrans = firstRechargePage.transform.Find("giftTrans");
			signInGrid = signInItemParent.GetComponent<UIGrid>();
			lvGrid = lvGiftItemParent.GetComponent<UIGrid>();
		}
        protected override void OnEnable()
        {
            base.OnEnable();

            base.Initialize();

            // Button index mapping: 0 sign-in tab, 1 level tab, 2 first-recharge tab, 3 go to
            // recharge, 4 claim the first-recharge gift, 5 novice-card tab.
            UIEventListener.Get(buttons[0]).onClick += OnSignInGiftAction;
			UIEventListener.Get(buttons[1]).onClick += OnLevelGiftAction;
			UIEventListener.Get(buttons[2]).onClick += OnFirstRechargeAction;
			UIEventListener.Get(buttons[3]).onClick += OnOpenRechargePageAction;
			UIEventListener.Get(buttons[4]).onClick += OnGetGiftAction;
			UIEventListener.Get(buttons[5]).onClick += OnNovice_CardAction;

			// The numeric sort is attached only while the page is enabled and is removed again in
			// OnDisable.
			signInGrid.onCustomSort = GridSortFunctions.NumComPareFunc;
			lvGrid.onCustomSort = GridSortFunctions.NumComPareFunc;
        }
		
		protected override void OnDisable()
		{
			base.OnDisable();

			signInGrid.onCustomSort = null;
			lvGrid.onCustomSort = null;
		}

        public override void Initialize()
        {
            base.Initialize();

            // Opening the page always starts on the first-recharge panel, then refreshes the
            // red-dot badges on the tabs.
            OnFirstRechargeAction(null);
            IniteffectAni();
        }

        /// <summary>
        /// 初始化动画是否显示
        /// </summary>
        private void IniteffectAni()
        {
            //等级礼包
            int a = Helper.IsLevelGif();
            // The level tab badge shows the number returned by Helper.IsLevelGif, and only when it
            // is above 0. The sign-in badge is shown when Helper.IsSignInGif returns false.
            Transform ani = buttons[1].transform.Find("Ani");
            if (a > 0)
            {
                UILabel lb = ani.Find("Label").GetComponent<UILabel>();
                lb.text = a + "";
                ani.gameObject.SetActive(true);
            }
            else
            {
                ani.gameObject.SetActive(false);
            }
            //每日签到
            bool b = Helper.IsSignInGif();

            ani = buttons[0].transform.Find("Ani");
            if (!b)
            {
                ani.gameObject.SetActive(true);
            }
            else
            {
                ani.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 首冲礼包
        /// </summary>
        private void OnFirstRechargeAction(GameObject sender)
        {
            pageType = 2;
            signInGiftPage.SetActive(false);
			lvGiftPage.SetActive(false);
			NoviceCardPage.gameObject.SetActive(false);
			firstRechargePage.SetActive(true);

            // Reads only the first gift of type 3. An empty list makes list[0] throw
            // ArgumentOutOfRangeException.
            List<UserGift> list = Helper.GetUserGiftListByType(3);
            UserGift ugift = list[0];

            giftTrans.name = ugift.gift_id.ToString();

            // Hides every old reward icon first; UpdateAward re-activates only the slots whose id
            // is above 0.
            foreach (Transform go in firstRechargeItemParent)
            {
                go.gameObject.SetActive(false);
            }

            Gift giftObj = ugift.gift;

            // The three reward slots sit at x = 0, 125 and 250. This page never greys them.
            UpdateAward(firstRechargeItemParent, giftObj.thing_1_id, giftObj.thing_1_type, giftObj.thing_1_num, Vector3.zero,false);
            UpdateAward(firstRechargeItemParent, giftObj.thing_2_id, giftObj.thing_2_type, giftObj.thing_2_num, new Vector3(125, 0, 0), false);
            UpdateAward(firstRechargeItemParent, giftObj.thing_3_id, giftObj.thing_3_type, giftObj.thing_3_num, new Vector3(250, 0, 0), false);

            // Not recharged shows the recharge button (3). Not yet claimed shows an active claim
            // button (4). Already claimed keeps button 4 visible but in its "disable" look with
            // its collider off, so it cannot be clicked.
            if (ugift.is_get == (int)Config.GiftStatus.NotRecharge)
            {
                buttons[3].SetActive(true);
                buttons[4].SetActive(false);
            }
            else if (ugift.is_get == (int)Config.GiftStatus.NotGet)
            {
                buttons[3].SetActive(false);
                buttons[4].SetActive(true);

                buttons[4].GetComponent<BoxCollider>().enabled = true;

                GameObject button_able = buttons[4].transform.Find("normal").gameObject;
                GameObject button_disable = buttons[4].transform.Find("disable").gameObject;

                button_able.SetActive(true);
                button_disable.SetActive(false);
            }
            else if (ugift.is_get == (int)Config.GiftStatus.Got)
            {
                buttons[3].SetActive(false);
                buttons[4].SetActive(true);

                buttons[4].GetComponent<BoxCollider>().enabled = false;

                GameObject button_able = buttons[4].transform.Find("normal").gameObject;
                GameObject button_disable = buttons[4].transform.Find("disable").gameObject;

                button_able.SetActive(false);
                button_disable.SetActive(true);
            }
        }

        /// <summary>
        /// 每日签到
        /// </summary>
        public void OnSignInGiftAction(GameObject sender)
        {
            pageType = 0;
            signInGiftPage.SetActive(true);
			lvGiftPage.SetActive(false);
			firstRechargePage.SetActive(false);
			NoviceCardPage.gameObject.SetActive(false);

            // The last sign-in time and last sign-in gift id feed the day-by-day state logic in
            // UpdateGiftItem.
            int lastDate = GlobalData.userInfo.last_sign_in_time;
            int lastSignId = GlobalData.userInfo.last_get_sigin_in_gift_id;

            List<UserGift> list = Helper.GetUserGiftListByType(2);

            // Deactivates all rows; each row is then activated again by UpdateGiftItem. A row for
            // a gift no longer in the list stays hidden.
            foreach (Transform go in signInItemParent)
            {
                go.gameObject.SetActive(false);
            }

            foreach (UserGift ugift in list)
            {
                Transform item = Helper.GetNewItem(giftBigItemList, gift_lv_item_prefab, signInItemParent, normalizeTrans, ugift.gift_id.ToString());
                UpdateGiftItem(item, ugift, lastDate, lastSignId);
            }
            // Reposition runs after all rows are set up so the grid lays out only the active rows,
            // in the order given by the numeric sort.
            signInGrid.Reposition();
        }

		/// <summary>
		/// 更新通用的礼包格子
		/// </summary>
		private void UpdateGiftItem(Transform item, UserGift ug, int lastSignInTime = 0, int lastSignId = 0)
		{
            // Sets up one list row. lastSignInTime and lastSignId are used only for sign-in gifts;
            // level gifts use the defaults. Each branch picks one of the "others/normal" or
            // "others/disable" containers as statusTrans and then fills that container's level or
            // day label.
            Gift giftObj = ug.gift;

            item.gameObject.SetActive(true);

            Transform awardTrans = item.Find("award");

            Transform button_able = item.Find("others/normal");
            Transform button_disable = item.Find("others/disable");

            Transform statusTrans = null;
            Transform lvTrans = null;
            Transform nowadayTrans = null;

            // Both containers start hidden; SetSignInGetState activates the one chosen below.
            button_able.gameObject.SetActive(false);
            button_disable.gameObject.SetActive(false);

			//1为等级礼包,2每日签到
            if (ug.type == (int)Config.GiftType.LevelGift)
            {
                int userLv = GlobalData.userInfo.level;

                bool isGray = false;

                // Level gift states: user level below condition gives "not yet" (state 1). At or
                // above the condition, an unclaimed gift is claimable (state 0), and a claimed
                // gift is hidden from the list entirely.
                if (userLv >= giftObj.condition)
                {
                    if (ug.is_get == (int)Config.GiftStatus.Got) //领取
                    {
                        isGray = true;
                        statusTrans = button_disable;

                        SetSignInGetState(2, statusTrans);

                        item.gameObject.SetActive(false);
                    }
                    else if (ug.is_get == (int)Config.GiftStatus.NotGet)
                    {
                        isGray = false;
                        statusTrans = button_able;

                        SetSignInGetState(0, statusTrans);
                    }
                }
                else
                {
                    isGray = false;
                    statusTrans = button_disable;

                    SetSignInGetState(1, statusTrans);
                }

                lvTrans = statusTrans.Find("LvDisplay");
                nowadayTrans = statusTrans.Find("SignInDisplay");

                lvTrans.gameObject.SetActive(true);
                nowadayTrans.gameObject.SetActive(false);

                UILabel giftDesc = lvTrans.Find("Lv").GetComponent<UILabel>();
                giftDesc.text = giftObj.condition.ToString();

                foreach (Transform go in awardTrans)
                {
                    go.gameObject.SetActive(false);
                }

                UpdateAward(awardTrans, giftObj.thing_1_id, giftObj.thing_1_type, giftObj.thing_1_num, Vector3.zero, isGray);
                UpdateAward(awardTrans, giftObj.thing_2_id, giftObj.thing_2_type, giftObj.thing_2_num, new Vector3(125, 0, 0), isGray);
                UpdateAward(awardTrans, giftObj.thing_3_id, giftObj.thing_3_type, giftObj.thing_3_num, new Vector3(250, 0, 0), isGray);

            }
            else if (ug.type == (int)Config.GiftType.SignInGift)
            {
                bool isGray = false;
                // This is the difference between Helper.GetNowadayZeroDate() and the stored last
                // sign-in time, compared with one day of 86400 (3600 * 24) units. Over one day, or
                // no sign-in yet, restarts the cycle. Between 0 and one day continues it. 0 or
                // less means the user already signed in after that point today.
                int lastMillseconds = Helper.GetNowadayZeroDate() - lastSignInTime; ;


                // When the cycle restarts, only the day-1 gift (condition 1) is claimable and
                // every other day shows "not yet". The view scrolls to the day-1 row.
                if (lastSignInTime <= 0 || lastMillseconds > (3600 * 24))
                {
                    if (giftObj.condition == 1)
                    {
                        isGray = false;
                        statusTrans = button_able;
                        SetSignInGetState(0, statusTrans);

                        UIScrollView scroll = signInItemParent.parent.GetComponent<UIScrollView>();
                        scroll.ScrollToItem(signInGrid, giftObj.condition - 1, 12);
                    }
                    else
                    {
                        isGray = false;
                        statusTrans = button_disable;
                        SetSignInGetState(1, statusTrans);
                    }
                }
                else if (lastSignInTime > 0 && lastMillseconds > 0 && lastMillseconds <= (3600 * 24))
                {
                    // Looks up the last claimed sign-in gift to get its day number. The gift id
                    // and the day number are separate values.
                    Gift giftObjLast = GlobalData.giftList[lastSignId.ToString()] as Gift;
                    int giftObjLastCondition = giftObjLast.condition;

                    // Every day up to and including the last claimed day shows as claimed and
                    // greyed.
                    if (giftObj.condition <= giftObjLastCondition)
                    {
                        isGray = true;
                        statusTrans = button_disable;
                        SetSignInGetState(2, statusTrans);
                    }

                    // The next claimable gift id is lastSignId + 1. When the last day is 7 or
                    // higher the id stays at lastSignId. Example: last claim id 103 with day 3
                    // makes id 104 claimable; last claim on day 7 keeps id 103 claimable.
                    int LastId = giftObjLastCondition < 7 ? lastSignId + 1 : lastSignId;

                    if (giftObj.id == LastId)
                    {
                        isGray = false;
                        statusTrans = button_able;

                        // The claimed branch above may already have activated the disable
                        // container for this same gift (this happens when the last day is 7), so
                        // it is hidden again here.
                        button_disable.gameObject.SetActive(false);

                        SetSignInGetState(0, statusTrans);

                        UIScrollView scroll = signInItemParent.parent.GetComponent<UIScrollView>();
                        scroll.ScrollToItem(signInGrid, giftObj.condition - 1, 12);
                    }

                    // Only when the last day is 5 or less are days two or more ahead marked "not
                    // yet". Example: last day 3 marks days 5, 6 and 7 as not yet, while day 4 is
                    // left to the id match above.
                    if (giftObjLastCondition <= 5 && giftObj.condition >= giftObjLastCondition + 2)
                    {
                        isGray = false;
                        statusTrans = button_disable;
                        SetSignInGetState(1, statusTrans);
                    }
                }
                else if (lastSignInTime > 0 && lastMillseconds <= 0)
                {
                    Gift giftObjLast = GlobalData.giftList[lastSignId.ToString()] as Gift;
                    int giftObjLastCondition = giftObjLast.condition;

                    if (giftObj.condition <= giftObjLastCondition)
                    {
                        isGray = true;
                        statusTrans = button_disable;
                        SetSignInGetState(2, statusTrans);
                    }

                    if (giftObj.condition > giftObjLastCondition)
                    {
                        isGray = false;
                        statusTrans = button_disable;
                        SetSignInGetState(1, statusTrans);
                    }
                }

                lvTrans = statusTrans.Find("LvDisplay");
                nowadayTrans = statusTrans.Find("SignInDisplay");

                lvTrans.gameObject.SetActive(false);
                nowadayTrans.gameObject.SetActive(true);

                UILabel giftDesc = nowadayTrans.Find("Label").GetComponent<UILabel>();
                // The day label shows the gift's condition value, passed through GetChineseNum.
                giftDesc.text = GetChineseNum(giftObj.condition.ToString());

                foreach (Transform go in awardTrans)
                {
                    go.gameObject.SetActive(false);
                }

                UpdateAward(awardTrans, giftObj.thing_1_id, giftObj.thing_1_type, giftObj.thing_1_num, Vector3.zero, isGray);
                UpdateAward(awardTrans, giftObj.thing_2_id, giftObj.thing_2_type, giftObj.thing_2_num, new Vector3(125, 0, 0), isGray);
                UpdateAward(awardTrans, giftObj.thing_3_id, giftObj.thing_3_type, giftObj.thing_3_num, new Vector3(250, 0, 0), isGray);
            }
		}

        /// <summary>
        /// 设置签到礼的领取状态
        /// </summary>
        /// <param name="state">0可领取, 1未到日期 2已领取</param>
        /// <param name="othersTrans"></param>
        private void SetSignInGetState(int state, Transform othersTrans)
        {
            // States: 0 claimable, 1 not yet, 2 claimed. The collider is turned off first, and
            // only state 0 turns it back on. The click handler is set with =, so redrawing a row
            // does not stack handlers.
            othersTrans.gameObject.SetActive(true);
            GameObject button = othersTrans.Find("Button_lingqu").gameObject;
            UILabel btn_lb = button.transform.Find("Label").GetComponent<UILabel>();
            BoxCollider bc = button.GetComponent<BoxCollider>();

            bc.enabled = false;

            if (state == 2)
            {
                btn_lb.text = Helper.GetLocalizationValue("mission_page_12");// "已领取";
            }
            else
            {
                btn_lb.text = Helper.GetLocalizationValue("message_attack_1");// "领取";

                if (state == 0)
                {
                    bc.enabled = true;
                    UIEventListener.Get(button).onClick = OnGetGiftAction;
                }
            }
        }

		/// <summary>
		/// Places one reward icon. A slot with id 0 or below is skipped and stays hidden. The type
		/// chooses the prefab and pool, and the icon object is named after the reward id, which the
		/// info handlers parse back. isGray chooses whether the "disable" or the "normal" child is
		/// drawn.
		/// </summary>
		private void UpdateAward(Transform awardTrans, int id, int type, int num, Vector3 pos, bool isGray)
		{
            if (id > 0)
            {
                GameObject prefab = null;
                List<Transform> itemList = null;

                if (type == (int)Config.ItemType.Property)
                {
                    prefab = gift_item_prefab;
                    itemList = giftItemList;
                }
                else if (type == (int)Config.ItemType.Heros)
                {
                    prefab = gift_hero_prefab;
                    itemList = giftHeroList;
                }
                else if (type == (int)Config.ItemType.Equip)
                {
                    prefab = gift_equip_prefab;
                    itemList = giftEquipList;
                }


                Transform item = Helper.GetNewItem(itemList, prefab, awardTrans, normalizeTrans, id.ToString());

                Transform giftItem = null;

                Transform button_able = item.Find("normal");
                Transform button_disable = item.Find("disable");

                button_able.gameObject.SetActive(false);
                button_disable.gameObject.SetActive(false);

                

                if (isGray)
                {
                    giftItem = button_disable;
                }
                else
                {
                    giftItem = button_able;
                }

                UpdateGiftThingItem(giftItem, id, type, num);

                item.localPosition = pos;

                // Only the first-recharge panel opens item, hero or equipment details on click.
                // Elsewhere the handler is cleared with =, so an icon that was set up before on
                // the first-recharge panel loses it.
                if (pageType == 2)
                {
                    if (type == (int)Config.ItemType.Property)
                    {
                        UIEventListener.Get(item.gameObject).onClick = OnItemInfoAction;
                    }
                    else if (type == (int)Config.ItemType.Heros)
                    {
                        UIEventListener.Get(item.gameObject).onClick = OnHeroInfoAction;
                    }
                    else if (type == (int)Config.ItemType.Equip)
                    {
                        UIEventListener.Get(item.gameObject).onClick = OnEquipInfoAction;
                    }
                }
                else
                {
                    UIEventListener.Get(item.gameObject).onClick = null;
                }
            }
		}

        private void OnItemInfoAction(GameObject sender)
        {
            int id = 0;
            // The icon's name is the reward id set in UpdateAward. A name that does not parse does
            // nothing.
            if (Int32.TryParse(sender.name, out id))
            {
                Item item = GlobalData.ItemList[id.ToString()] as Item;

                if (item != null)
                {
                    SmallUI.Instance.PopUpTipBox(item.name, item.desc);
                }
            }
        }

        private void OnHeroInfoAction(GameObject sender)
        {
            int id = 0;

            if (Int32.TryParse(sender.name, out id))
            {
                CsvData hero = GlobalData.csvTable[id.ToString()] as CsvData;

                if (hero != null)
                {
                    // Wraps the static hero record in a fresh UserHero so the detail page can show
                    // it. selectedUserHero must be set before page.Initialize runs.
                    UserHero userHero = new UserHero();
                    userHero.hero = hero;

                    BaseHeroDetail page = OpenPage(Tags.heroDetailPage3, true) as BaseHeroDetail;
                    page.selectedUserHero = userHero;
                    page.Initialize();
                }
            }
        }
        private void OnEquipInfoAction(GameObject sender)
        {
            int id = 0;
            if (Int32.TryParse(sender.name, out id))
            {
                Equipment equipment = GlobalData.equipmentList[id.ToString()] as Equipment;

                if (equipment != null)
                {
                    // Shows the equipment at level 1, paired with an empty UserHero.
                    UserEquipment userEquipment = new UserEquipment();
                    userEquipment.equipment = equipment;
                    userEquipment.level = 1;

                    BaseEquipUI page = OpenPage(Tags.equipUI3, true) as BaseEquipUI;
                    page.Initialize(new UserHero(), userEquipment);
                }
            }
        }

        /// <summary>
        /// 更换礼品道具
        /// </summary>
        private void UpdateGiftThingItem(Transform giftItem, int id, int type, int num)
        {
            // Sends the reward to the matching inherited renderer based on its type. A missing
            // item id is logged, but the null item is still passed on.
            if (type == (int)Config.ItemType.Property)
            {
                //道具
                Item item = GlobalData.ItemList[id.ToString()] as Item;
                if (item == null)
                {
                    Debug.Log(id);
                }

                UpdateBagItem(giftItem, item, num);
            }
            else if (type == (int)Config.ItemType.Heros)
            {
                //英雄
                CsvData hero = GlobalData.csvTable[id.ToString()] as CsvData;

                UpdateHeroItems(giftItem, hero);
            }
            else if (type == (int)Config.ItemType.Equip)
            {
                //装备
                Equipment equipment = GlobalData.equipmentList[id.ToString()] as Equipment;

                UpdateEquipItems(giftItem, equipment);
            }
        }

        /// <summary>
        /// 数字转中文
        /// </summary>
        /// <param name="numStr"></param>
        /// <returns></returns>
        private string GetChineseNum(string numStr)
        {
            Dictionary<int, string> numDic = new Dictionary<int, string>();
            numDic.Add(1, "1");
            numDic.Add(2, "2");
            numDic.Add(3, "3");
            numDic.Add(4, "4");
            numDic.Add(5, "5");
            numDic.Add(6, "6");
            numDic.Add(7, "7");
            numDic.Add(8, "8");
            numDic.Add(9, "9");
            numDic.Add(0, "0");

            string chineseNumStr = string.Empty;

            foreach (char c in numStr.ToCharArray())
            {
                foreach (int num in numDic.Keys)
                {
                    if (num.ToString() == c.ToString())
                    {
                        chineseNumStr += numDic[num];
                        break;
                    }
                }
            }

            return chineseNumStr;
        }

        /// <summary>
        /// 等级礼包
        /// </summary>
        public void OnLevelGiftAction(GameObject sender)
        {
            pageType = 1;
            signInGiftPage.SetActive(false);
			lvGiftPage.SetActive(true);
			firstRechargePage.SetActive(false);
			NoviceCardPage.gameObject.SetActive(false);

            // Builds the rows the same way as the sign-in panel. UpdateGiftItem gets no sign-in
            // arguments, because the level branch does not use them.
            List<UserGift> list = Helper.GetUserGiftListByType(1);

            foreach (Transform go in lvGiftItemParent)
            {
                go.gameObject.SetActive(false);
            }

            foreach (UserGift ugift in list)
            {
                Transform item = Helper.GetNewItem(giftBigItemList, gift_lv_item_prefab, lvGiftItemParent, normalizeTrans, ugift.gift_id.ToString());
                UpdateGiftItem(item, ugift);
            }

            lvGrid.Reposition();

        }

        /// <summary>
        /// 领取礼包
        /// </summary>
        /// <param name="sender"></param>
        private void OnGetGiftAction(GameObject sender)
        {
            // Does nothing when Helper.isfull() returns true.
            if (Helper.isfull())
            {
                return;
            }

            int gift_id = 0;

            // The gift id is read from an ancestor's name. The first-recharge claim button uses
            // its grandparent. A list row's Button_lingqu sits under others/normal, so its
            // great-grandparent is the row, which Helper.GetNewItem was given the gift id as its
            // name.
            if (pageType == 2)
            {
                gift_id = int.Parse(sender.transform.parent.parent.name);
            }
            else
            {
               gift_id = int.Parse(sender.transform.parent.parent.parent.name);
            }

            ISFSObject data = SFSObject.NewInstance();
            data.PutInt("id", gift_id);

            NetworkManager.Instance.SendRequest(data, Comands.getGiftAward, true, HandleGetGiftAward);
        }

		/// <summary>
		/// 新手卡页
		/// </summary>
		/// <param name="sender"></param>
		private void OnNovice_CardAction(GameObject sender) 
		{
			pageType = 3;
			signInGiftPage.SetActive(false);
			lvGiftPage.SetActive(false);
			firstRechargePage.SetActive(false);
			NoviceCardPage.gameObject.SetActive(true);
			// The novice-card panel does its own setup through mCdkey. It is not rebuilt after a
			// claim.
			mCdkey.Initialize();
		}

		private void HandleGetGiftAward(ISFSObject dt)
		{
			int error = dt.GetInt("sync_error");

            // Error codes 2 to 7 only show a toast and return before any local data changes. Any
            // other value goes on to apply the reward.
            if (error == 2)
            {
                UIToast.Create(Helper.GetLocalizationValue("gift_page_1"));//礼包已经发放
                return;
            }
            else if (error == 3)
            {
                UIToast.Create(Helper.GetLocalizationValue("mission_page_12"));//礼包已领取
                return;
            }
            else if (error == 4)
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));//背包存储量不足，请到个人设置扩张背包
                return;
            }
			else if (error == 5)
			{
				UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_41"));//您已是VIP用户
				return;
			}
			else if (error == 6)
			{
				UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));//未到签到时间
				return;
			}
			else if (error == 7) 
			{
				UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_44"));
			    return;
			}

			int gift_id = dt.GetInt("gift_id");

            // Sets is_get to 1 on the first user gift with this id; the panels redraw from that
            // value below.
            foreach (UserGift ugift in GlobalData.userGiftList)
            {
                if (ugift.gift_id == gift_id)
                {
                    ugift.is_get = 1;
                    break;
                }
            }

            // Sign-in fields are updated only when the reply carries them, which is what drives
            // the sign-in day logic on the redraw.
            if (dt.ContainsKey("lastsignintime"))
            {
                int lastSignInTime = dt.GetInt("lastsignintime");
                int lastSignId = dt.GetInt("lastsigninid");

                GlobalData.userInfo.last_sign_in_time = lastSignInTime;
                GlobalData.userInfo.last_get_sigin_in_gift_id = lastSignId;
            }

            // A returned bag item replaces the stored entry with the same id through CopyFrom, or
            // is added if no entry has that id. Heroes and equipment below are always appended.
            ISFSArray itemArray = dt.GetSFSArray("items");
            for (int i = 0; i < itemArray.Size(); i++)
            {
                ISFSObject json = itemArray.GetSFSObject(i);
                UserBag usegagitem = new UserBag(json);

                UserBag userBagItem = null;
                foreach (UserBag ub in GlobalData.userBagList)
                {
                    if (ub.id == usegagitem.id)
                    {
                        userBagItem = ub;
                        ub.CopyFrom(usegagitem);
                        break;
                    }
                }

                if (userBagItem == null)
                {
                    GlobalData.userBagList.Add(usegagitem);
                }
            }

            ISFSArray heroArray = dt.GetSFSArray("heros");
            for (int i = 0; i < heroArray.Size(); i++)
            {
                ISFSObject json = heroArray.GetSFSObject(i);
                UserHero userHero = new UserHero(json);
                GlobalData.UserHeroList.Add(userHero);
            }

            ISFSArray equipArray = dt.GetSFSArray("equips");
            for (int i = 0; i < equipArray.Size(); i++)
            {
                ISFSObject json = equipArray.GetSFSObject(i);
                UserEquipment userEquipment = new UserEquipment(json);
                GlobalData.userEquipmentList.Add(userEquipment);
            }

            // The currency array is read in the order gold, silver, wheat, shiqi and replaces the
            // stored totals; it must hold at least four values.
            int[] moneyArray = dt.GetIntArray("nums");
            int gold_count = moneyArray[0];
            int silver_count = moneyArray[1];
            int wheat_count = moneyArray[2];
            int shiqi_count = moneyArray[3];
            GlobalData.userInfo.gold_count = gold_count;
            GlobalData.userInfo.silver_count = silver_count;
            GlobalData.userInfo.wheat_count = wheat_count;
            GlobalData.userInfo.shiqi_count = shiqi_count;

            // Redraws the panel that was open, using pageType. Panel 3 is not redrawn.
            if (pageType == 0)
            {
                OnSignInGiftAction(null);

            }
            else if (pageType == 1)
            {
                OnLevelGiftAction(null);
            }
            else if (pageType == 2)
            {
                OnFirstRechargeAction(null);
            }


            Gift giftObj = GlobalData.giftList[gift_id.ToString()] as Gift;


            // Claiming the level gift with condition 12 offers a jump to the first-recharge panel.
            // Claiming the one with condition 4 offers a jump to the event page.
            if (giftObj.type == (int)Config.GiftType.LevelGift && giftObj.condition == 12)
            {
                ISFSObject settlementData = SFSObject.NewInstance();
                settlementData.PutUtfString("sure_btn_lbl_key", "go_to_get");
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_63", settlementData, OnGoToFirstRechargeAction);
            }

            if (giftObj.type == (int)Config.GiftType.LevelGift && giftObj.condition == 4)
            {
                ISFSObject settlementData = SFSObject.NewInstance();
                settlementData.PutUtfString("sure_btn_lbl_key", "go_to_choujiang");
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_64", settlementData, OnGoToChouJiangAction);
            }


            // Badges are refreshed last, after the local gift and sign-in data above have been
            // updated.
            IniteffectAni();
        }

        private void OnGoToFirstRechargeAction(ISFSObject dt)
        {
            // Initialize reopens this window on its first-recharge panel.
            Initialize();
        }

        private void OnGoToChouJiangAction(ISFSObject dt)
        {
            // This page is closed before the event page opens, which is then initialized by hand.
            CloseCurrentPage(false, Config.IsDestroy);

            EventPage page = OpenPage(Tags.eventPage, true) as EventPage;
            page.Initialize();
        }

        /// <summary>
        /// 打开充值页面
        /// </summary>
        /// <param name="sender"></param>
        private void OnOpenRechargePageAction(GameObject sender)
        {
            // This page is closed before going to the recharge flow.
            CloseCurrentPage(false, Config.IsDestroy);

            Helper.OnGoToRechargeAction(null);
        }
	}
