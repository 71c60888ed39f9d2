/*
 * Defeat screen offering a revive. It shows silver and box counts, either the free revives left or
 * the gold cost of a revive, and up to three hero cards. After RegisterDel, every button calls
 * ControlFight.OnRebirthEnd.
 */
using UnityEngine;

public class WakeOfDeath : BaseUI
{
	public UILabel[] m_Label;
	public GameObject[] Obj;
	public Transform uigrid;
    public UIButton[] m_Btn;
    public Transform[] m_Item;
    public Pve mPve;





    public void Start()
    {
    }

    public void RegisterDel()
    {
        for (int i = 0; i < m_Btn.Length; i++)
        {
            UIEventListener.Get(m_Btn[i].gameObject).onClick = ControlFight.mControlFight.OnRebirthEnd;
        }
    }



    //物品目前只处理银币,经验,宝箱
    public void UpdateInfo(Pve pve, int Silver, int Box, System.Collections.Generic.List<int> ListCard)
    {
        Debug.Log("Box" + Box);

        mPve = pve;
		// Silver shown is the battle's reward_silver plus the extra amount passed in.
		m_Label[0].text=(mPve.reward_silver+Silver).ToString();
		m_Label[1].text=Box+"";
        //复活花费灵玉数目
		int freeNum =IsFreeRebirth();
		// A positive count shows the free revives left in Obj[1]; otherwise Obj[0] and the gold
		// cost on label 2 are shown.
		if (freeNum > 0)
		{
			Obj[0].gameObject.SetActive(false);
			Obj[1].gameObject.SetActive(true);
			Obj[1].GetComponent<UILabel>().text=Helper.GetLocalizationValue("rebirth_num")+  freeNum;
		}
		else
		{
			Obj[0].gameObject.SetActive(true);
			Obj[1].gameObject.SetActive(false);
			m_Label[2].text = mPve.revive_cost_gold+Helper.GetLocalizationValue("rebirth");
		}
        for (int i =0; i < 3; i++)
        {
            if (i < ListCard.Count)
            {
                m_Item[i].gameObject.SetActive(true);
                ControlFight.UpdateHerd(uigrid, m_Item[i].gameObject, i, ListCard[i], false);
            }
            else
            {
                m_Item[i].gameObject.SetActive(false);
            }
        }
    }

	int IsFreeRebirth()
	{
		// A trial VIP level above the real one, with time remaining, uses key "<level>_0";
		// otherwise the real level uses key "<level>_1". Returns the maximum free revives minus
		// those already used: max 3 with 1 used gives 2, and 0 or less means none are left.
		VipLevel level=new VipLevel();
		int vipLevel=0;
		UserInfo user=GlobalData.userInfo;
		if(user.experience_vip_lv>user.vip_lv
		   &&user.experience_vip_time>Helper.GetCurrentTime())
		{
			vipLevel=user.experience_vip_lv;
			level=GlobalData.viplevelList[ vipLevel+"_0"] as VipLevel;
		}
		else
		{
			vipLevel=user.vip_lv;
			level=GlobalData.viplevelList[ vipLevel+"_1"] as VipLevel;
		}

		return level.max_free_revive_count- user.free_revive_count;

	}
}
