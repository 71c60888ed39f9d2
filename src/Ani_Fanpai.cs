/*
 * Fills one flip card on the reward screen with a hero, item or equipment and switches its
 * highlight background on or off. UpdateCard tags the card's button with its slot index and finds
 * the card's "Nor" node. It then passes that node to the static SetItemInfo, which activates one
 * of the Hero, Item or Equip children and fills it from the global table for that type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 翻牌子控制
/// </summary>
public class Ani_Fanpai : MonoBehaviour {
    public UIPanel mPanel;//当前面板
    public Transform nor;//普通牌
    public bool Isbool = false;
    public UISprite mBg;//靠前bgs

    public Fanpai2 mFanpai2;//类型2面板
    /// <summary>
    /// Passes index and data on to UpdateCard with the highlight left off.
    /// </summary>
    public void PlayAnimation(int index, EnReward data, bool IsNor = true)
    {
        UpdateCard(index, data);
    }
    public void SetAnimation(bool isbool)
    {
        this.gameObject.SetActive(isbool);
    }
    /// <summary>
    /// 出牌
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayShow()
    {
        yield return CommAnimation.WaitForSeconds(0.2f);
    }
    /// <summary>
    /// 牌面类型1
    /// </summary>
    /// <param name="i"></param>
    /// <param name="data"></param>
    public void UpdateCard(int i, EnReward data, bool Isb = false)
    {
        ControlFight.Log("bonus:" + data.bonus + ",type" + data.type);
        UIButton a = this.GetComponent<UIButton>();
        // The slot index is kept on the button so the clicked slot can be read back from it.
        a.Data = i;
        Transform card_item = transform.Find("card/card_item");
        card_item.gameObject.SetActive(true);
        // Looked up once and cached in nor, so later calls reuse the same node.
        if (nor == null)
            nor = card_item.transform.Find("Nor");
        Transform parent = null;
        parent = nor;
        Transform itemTransform = SetItemInfo(parent, data.bonus, data.type);
        // Clears any rotation left on the card.
        this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        if (Isb)
        {
            mBg.gameObject.SetActive(true);
        }
        else
        {
            mBg.gameObject.SetActive(false);
        }
    }
    public static Transform SetItemInfo(Transform Transform, int id, int type)
    {
        Transform parent = Transform;
        // The array index is the type code: 0 hero, 1 item, 2 equipment. Callers must pass one of
        // these, because any other type hides all three and the return then indexes past the
        // array.
        Transform[] mTran = new Transform[3];
        mTran[0] = parent.Find("Hero");
        mTran[1] = parent.Find("Item");
        mTran[2] = parent.Find("Equip");
        for (int i = 0; i < 3; i++)
        {
            if (i == type)
                mTran[i].gameObject.SetActive(true);
            else
                mTran[i].gameObject.SetActive(false);
        }
        if (type == 0)
        {
            // Hero id 0 is replaced with 1 before the lookup; ids are used as string keys, so id 5
            // reads key "5".
            if (id == 0)
                id = 1;
            CsvData csv = (CsvData)GlobalData.csvTable[id.ToString()];
            Helper.UpdateHero(mTran[0], csv, 0, false);
        }
        else if (type == 1)
        {
            Item item = (Item)GlobalData.ItemList[id.ToString()];
            Helper.UpdateItem(mTran[1], item, 0);
        }
        else if (type == 2)
        {
            Equipment equip = (Equipment)GlobalData.equipmentList[id.ToString()];
            Helper.UpdateEquip(mTran[type], equip, false, 0);
        }
        return mTran[type];
    }
}
