/*
 * Fills the defeat screen for the current battle type and applies its rewards and losses to
 * GlobalData.userInfo. UpdateInfo first calls SetGameObj, which shows exactly one TypeObj panel: 0
 * for PVE, 1 for PVP, 2 for every other type. It then hides both mUItab tabs and shows one,
 * depending on the branch taken. WgPve, WgPvp and Ycls show the third panel but change no labels
 * or counts. RegisterDel separately points every m_btn button at ControlFight's OnEnd.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class MissionFailNew : BaseUI
{
    public GameObject[] TypeObj;
	/// <summary>
	/// Index 0 is shown for PVE, PVP and the fallback branch; index 1 for WgPve, WgPvp and Ycls.
	/// </summary>
	public GameObject[] mUItab;
    public GameObject mBtn;
    public GameObject[] m_btn;
    
    //Public member data
    public BattleEndData mBattleEndData;
    
    private void Start()
    {
    }
    
    public void RegisterDel()
    {
        for(int i =0;i<m_btn.Length;i++)
        {
            UIEventListener.Get(m_btn[i].gameObject).onClick = ControlFight.mControlFight.OnEnd;
        }
    }
    
    
    public void SetGameObj()
    {
        if(ControlFight.mControlFight.mType == ControlFight.BattleType.Pve)
        {
            TypeObj[0].gameObject.SetActive(true);
            TypeObj[1].gameObject.SetActive(false);
            TypeObj[2].gameObject.SetActive(false);
        }
        else if(ControlFight.mControlFight.mType == ControlFight.BattleType.Pvp)
        {
            TypeObj[0].gameObject.SetActive(false);
            TypeObj[1].gameObject.SetActive(true);
            TypeObj[2].gameObject.SetActive(false);
        }
        else
        {
            TypeObj[0].gameObject.SetActive(false);
            TypeObj[1].gameObject.SetActive(false);
            TypeObj[2].gameObject.SetActive(true);
        }
        
    }
    
	public void UpdateInfo(BattleEndData Data, int Silver)
	{
		mBattleEndData = Data;
        SetGameObj();
		mUItab[0].gameObject.SetActive(false);
		mUItab[1].gameObject.SetActive(false);
        if(ControlFight.mControlFight.mType == ControlFight.BattleType.Pve)
        {
            UILabel Exp = TypeObj[0].transform.Find("exp/ExpLabel").GetComponent<UILabel>();
            Exp.text = Data.reward_exp+string.Empty;
            // The extra Silver argument is added to the reward; e.g. 50 + 20 shows "70" and adds
            // 70.
            int silver = Data.reward_silver + Silver;
            UILabel Silver1 = TypeObj[0].transform.Find("silver/silverLabel").GetComponent<UILabel>();
            Silver1.text = silver+string.Empty;
            
            GlobalData.userInfo.exp +=  Data.reward_exp;
            GlobalData.userInfo.silver_count += silver;
            

            mBtn.gameObject.transform.localPosition = new Vector3(0,-340,0);
			mUItab[0].gameObject.SetActive(true);
        }
        else if(ControlFight.mControlFight.mType == ControlFight.BattleType.Pvp)
        {
            UILabel Exp = TypeObj[1].transform.Find("exp/ExpLabel").GetComponent<UILabel>();
            Exp.text = Data.reward_exp+string.Empty;
            UILabel exploits = TypeObj[1].transform.Find("exploits/exploitsLabel").GetComponent<UILabel>();
            // Exploits are lost on a PVP defeat: a reward of 15 shows "-15", and 15 is subtracted.
            exploits.text = -Data.reward_exploits+string.Empty;
            
            
            GlobalData.userInfo.exp +=  Data.reward_exp;
            GlobalData.userInfo.exploits -=  Data.reward_exploits;
            
            mBtn.gameObject.transform.localPosition = new Vector3(0,-340,0);
			mUItab[0].gameObject.SetActive(true);
        }
        else if (ControlFight.mControlFight.mType == ControlFight.BattleType.WgPve || ControlFight.mControlFight.mType == ControlFight.BattleType.WgPvp
            || ControlFight.mControlFight.mType == ControlFight.BattleType.Ycls)
        {
            // These types move the button to y = -300 instead of -340 and apply no rewards.
            mBtn.gameObject.transform.localPosition = new Vector3(0, -300, 0);
            mUItab[1].gameObject.SetActive(true);
        }
        else
        {
            
			mUItab[0].gameObject.SetActive(true);
            UILabel Exp = TypeObj[2].transform.Find("exp/ExpLabel").GetComponent<UILabel>();
            Exp.text = Data.reward_exp+string.Empty;
            UILabel Silver1 = TypeObj[2].transform.Find("silver/silverLabel").GetComponent<UILabel>();
            Silver1.text = -Data.reward_silver+string.Empty;
            
			GlobalData.userInfo.exp +=  Data.reward_exp;
            // The label shows only the negated reward, while the count also adds Silver. With a
            // reward of 30 and Silver of 10, the label reads "-30" and the count drops by 20.
            GlobalData.userInfo.silver_count = GlobalData.userInfo.silver_count - Data.reward_silver + Silver;
            
			mBtn.gameObject.transform.localPosition = new Vector3(0,-340,0);
        }


        
    }


	
}
