/*
 * Shows nine timed gifts in a grid whose children are named "1" to "9". Each gift becomes
 * available at open_time + item_time. Initialize reads the server's open time and received flags,
 * and UpdateItem builds each slot and records its countdown label in GiftDataList. Once IsInit is
 * set, Update calls RefreshUI about once per second. RefreshUI counts down the waiting slots and
 * switches the others to claimable or claimed. A claim sends the 1-based slot number, and
 * CallReceive marks that slot received and merges the returned bag item.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public class KeepTimeGiftPage : MonoBehaviour
{
    public GameObject uigrid;
    /// <summary>
    /// Per-slot state: the gift, its countdown label, and IsTime, which is true while the slot is
    /// still counting down.
    /// </summary>
    public class GiftData
    {
        public EnTimingGift data;
        public UILabel time;
        public bool IsTime;
    }

    /// <summary>
    /// Starts as nine null entries. UpdateItem fills each one, so RefreshUI must not run before
    /// UpdateList.
    /// </summary>
    public GiftData[] GiftDataList = new GiftData[9];

    public ISFSObject mDt;

    /// <summary>
    /// Loaded from Helper.GetTimingGift on the first Initialize and reused afterwards. It must hold
    /// at least nine gifts.
    /// </summary>
    public List<EnTimingGift> mEnTimingGiftList;

    public Transform closebutton;
    protected float updatePeriod = 1.0f;

    EnTimingGift mdata;
    protected float timer = 0.0f;

    bool IsInit = false;

    int open_time;

    int mTime;
    public void Initialize(ISFSObject dt)
    {
        // IsInit stays false while the slots are rebuilt, so Update cannot refresh half-built
        // data.
        IsInit = false;
        gameObject.SetActive(true);
        if (mEnTimingGiftList == null)
        {
            mEnTimingGiftList = Helper.GetTimingGift();
        }
        mDt = dt;

        UpdateList(dt);
        IsInit = true;
        closebutton = transform.Find("button_back");
        UIEventListener.Get(closebutton.gameObject).onClick = OnClose;
    }

    void Update()
    {
        if (IsInit)
        {
            // The timer adds frame time until it reaches updatePeriod (1 second), then resets and
            // refreshes. This gives about one refresh per second.
            if (timer >= updatePeriod)
            {
                timer = 0.0f;
                RefreshUI();
            }
            else
            {
                timer += Time.deltaTime;
            }
        }
    }

    void RefreshUI()
    {
        for (int i = 0; i < GiftDataList.Length; i++)
        {
            GiftData mdata = GiftDataList[i];
            if (mdata.IsTime)
            {
                int dqtime = Helper.GetCurrentTime();
                // Remaining time is open_time + item_time - now. Example: open_time 1000,
                // item_time 600, now 1500 shows 100. Once the value drops below 0, IsTime turns
                // false and the next tick shows the slot's buttons.
                mdata.time.text = (Helper.GetFormatTime(open_time + mdata.data.item_time - dqtime));
                if (open_time + mdata.data.item_time - dqtime < 0)
                {
                    mdata.IsTime = false;
                }
            }
            else
            {
                // Slots that are not counting down are re-checked every tick: received shows the
                // grey button, otherwise the claim button.
                Transform root = uigrid.transform.Find((i+1)+"/buttons");
                Transform graybutton = root.Find("button_gray");
                Transform tiptime = root.Find("time");
                UIButton lingquAble = root.Find("button_nor").GetComponent<UIButton>();
                if (mdata.data.isReceive == 1)
                {
                    tiptime.gameObject.SetActive(false);
                    lingquAble.gameObject.SetActive(false);
                    graybutton.gameObject.SetActive(true);
                }
                else
                {
                    tiptime.gameObject.SetActive(false);
                    lingquAble.gameObject.SetActive(true);
                    graybutton.gameObject.SetActive(false);
                }
            }
        }

    }

    void UpdateList(ISFSObject dt)
    {
        ISFSObject dtobj = dt.GetSFSObject("giftobj");

        open_time = dtobj.GetInt("open_time");

        int[] isgettiminggiftArray = Helper.isgettiminggift(dtobj);
        Debug.Log("mEnTimingGiftList[i]" + mEnTimingGiftList.Count);
        for (int i = 0; i < 9; i++)
        {
            Debug.Log("list[i]" + isgettiminggiftArray[i]);
            mEnTimingGiftList[i].isReceive = isgettiminggiftArray[i];
            UpdateItem(mEnTimingGiftList[i], i);
        }


    }

    void UpdateItem(EnTimingGift data, int i)
    {
        Transform item = uigrid.transform.Find((i + 1) + "");

        data.index = i;

        Transform award = item.transform.Find("icon");
        

        Transform nor = award.transform.Find("Nor");
        UILabel NumNor = nor.transform.Find("Item/numb").GetComponent<UILabel>();
        NumNor.text = (data.item_num + "");
        // The quantity label is hidden when the amount is 1.
        if (data.item_num == 1)
        {
            NumNor.gameObject.SetActive(false);
        }
        else
        {
            NumNor.gameObject.SetActive(true);
        }
        // The same icon is drawn into both the normal and the grey versions.
        VictoryNew.UpdateItemInfo(nor, data.item, data.item_type);

        Debug.Log(i + ",,,,item_3");
        Transform gray = award.transform.Find("Gray");
       
        Debug.Log(i + ",,,,item_3" + gray.name);
        VictoryNew.UpdateItemInfo(gray, data.item, data.item_type);
        

        Transform root = item.transform.Find("buttons");
        Transform graybutton = root.Find("button_gray");
        Transform tiptime = root.Find("time");
        UILabel tTime = tiptime.Find("time").GetComponent<UILabel>();
        UIButton lingquAble = root.Find("button_nor").GetComponent<UIButton>();
        // The gift is stored on the button so OnClickReceive can recover it from the click.
        lingquAble.Data = data;
        UIEventListener.Get(lingquAble.gameObject).onClick = OnClickReceive;

        GiftDataList[i] = new GiftData();
        GiftDataList[i].data = data;
        GiftDataList[i].time = tTime;

        int dqtime = Helper.GetCurrentTime();
        Debug.Log("data.isReceive " + data.isReceive);
        if (data.isReceive == 1)
        {
            GiftDataList[i].IsTime = false;
            tiptime.gameObject.SetActive(false);
            lingquAble.gameObject.SetActive(false);
            graybutton.gameObject.SetActive(true);
        }
        else
        {
            // Already available shows the claim button. Otherwise only the countdown container is
            // shown, and RefreshUI fills in its label on the next tick.
            if (open_time + data.item_time < dqtime)
            {
                GiftDataList[i].IsTime = false;
                tiptime.gameObject.SetActive(false);
                lingquAble.gameObject.SetActive(true);
                graybutton.gameObject.SetActive(false);
            }
            else
            {
                string time = (Helper.GetFormatTime(open_time + data.item_time - dqtime));

                GiftDataList[i].IsTime = true;
                tiptime.gameObject.SetActive(true);
                lingquAble.gameObject.SetActive(false);
                graybutton.gameObject.SetActive(false);
            }

        }

    }

    void OnClickReceive(GameObject obj)
    {
        UIButton button = obj.GetComponent<UIButton>();
        EnTimingGift data = (EnTimingGift)button.Data;
        // Kept in mdata for CallReceive. Only the most recent click is remembered.
        mdata = data;
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutInt("id", data.index + 1);
        NetworkManager.Instance.SendRequest(dt, Comands.gettiminggift, true, CallReceive);
    }

    private void CallReceive(ISFSObject dt)
    {

        int error = dt.GetInt("sync_error");

        // Only a reply with sync_error 0 is applied. The slot is redrawn as received, and the
        // returned bag item replaces the entry with the same id or is added if none has that id.
        if (error == 0)
        {
            mdata.isReceive = 1;
            GiftDataList[mdata.index].IsTime = false;
            UpdateItem(mdata, mdata.index);
            ISFSObject itemdt = dt.GetSFSObject("itemobj");
            UserBag userBagItem = new UserBag(itemdt);
            int num = 0;
            UserBag ubs = null;
            foreach (UserBag ub in GlobalData.userBagList)
            {
                if (ub.id == userBagItem.id)
                {
                    num = userBagItem.num - ub.num;
                    ubs = ub;
                    ub.CopyFrom(userBagItem);
                    break;
                }
            }

            if (ubs == null)
            {
                GlobalData.userBagList.Add(userBagItem);
                num = userBagItem.num;
            }
            UIToast.Create(Helper.GetLocalizationValue("message_attack_6"));
        }

    }

    public void OnClose(GameObject obj)
    {
        gameObject.SetActive(false);
    }
}
