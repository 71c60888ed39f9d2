/*
 * Requests one division's ranking and fills a grid of rank rows. Initialize sends Comands.YclsRank
 * with CallRank as the callback. CallRank marks the tab, shows the player's own rank if their name
 * appears in the list, and reuses or creates numbered rows up to the Ycls_Rank_Reward count.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System;

public class YclsRankPage : MonoBehaviour
{
    public Transform uigrid;
	public List<YclsRank> UserList = new List<YclsRank>();
	public Transform mNoRank;
	public Transform mMyRank;
	public int mDivision;
	public UILabel mRank;
	
	public UIButton[] YclsRankBtn;
	public Transform[] Btn1;
	public Transform[] Btn2;
	public Transform[] Btn3;

	public void Initialize(int division)
	{
		Debug.Log("division"+division);
		mDivision=division;
		ISFSObject parm = new SFSObject ();
		parm.PutInt ("division", mDivision);
		NetworkManager.Instance.SendRequest (parm, Comands.YclsRank, true,CallRank);
	}
	/// <summary>
	/// Levels 1–29 give 0 and 30–44 give 1. Everything else, including 0, negatives and 45 or more,
	/// gives 2.
	/// </summary>
	public static int GetLevelType(int level){
		int type = 0;
		if (level >= 1 && level <= 29) {
			type = 0;
		} else if (level >= 30 && level <= 44) {
			type = 1;
		} else {
			type = 2;
		}
		return type;
	}
	/// <summary>
	/// Shows element 0 and hides element 1 of the chosen tab's array, and does the reverse for the
	/// other two tabs. Indexes other than 0–2 change nothing.
	/// </summary>
	private void ShowTab(int index){
			if(index==0){
			Btn1[0].gameObject.SetActive(true);
			Btn1[1].gameObject.SetActive(false);
			Btn2[0].gameObject.SetActive(false);
			Btn2[1].gameObject.SetActive(true);
			Btn3[0].gameObject.SetActive(false);
			Btn3[1].gameObject.SetActive(true);
			
		}
		else if(index==1){
			Btn1[0].gameObject.SetActive(false);
			Btn1[1].gameObject.SetActive(true);
			Btn2[0].gameObject.SetActive(true);
			Btn2[1].gameObject.SetActive(false);
			Btn3[0].gameObject.SetActive(false);
			Btn3[1].gameObject.SetActive(true);
		}
		else if(index==2){
			Btn1[0].gameObject.SetActive(false);
			Btn1[1].gameObject.SetActive(true);
			Btn2[0].gameObject.SetActive(false);
			Btn2[1].gameObject.SetActive(true);
			Btn3[0].gameObject.SetActive(true);
			Btn3[1].gameObject.SetActive(false);
		}
	}
	
	public void CallRank(ISFSObject dt)
	{
		int sync_error = dt.GetInt ("sync_error");
	      Debug.Log ("sync_error:"+sync_error);
		if (sync_error == 0) {
			ShowTab(mDivision);
			// The configured count, not the list length, sets how many rows exist. Rows past
			// UserList.Count are hidden.
			int showCount=((GameConfig)GlobalData.gameConfigList["Ycls_Rank_Reward"]).Value;
			Debug.Log(showCount);
			UserList.Clear();
			Helper.UpdateList<YclsRank>(dt,"UserList",UserList);

			int division=dt.GetInt("division");

			// The first entry whose user_name equals the signed-in player's name is used.
			YclsRank rankInfo=UserList.Find(delegate(YclsRank p) {
				return p.user_name==GlobalData.userInfo.user_name;
			});
			if(rankInfo==null){
				mNoRank.gameObject.SetActive(true);
				mMyRank.gameObject.SetActive(false);
			}
			else
			{
				mMyRank.gameObject.SetActive(true);
				mRank.text=rankInfo.ycls_rank+"";
				mNoRank.gameObject.SetActive(false);
			}
			// Rows are named "0", "1" and so on, so later calls find and reuse them. New rows are
			// stacked 60 units apart downwards, so row 3 sits at y = -180.
			for(int i=0;i<showCount;i++){
				Transform t=uigrid.Find(i+"");
				if(t==null)
				{
					GameObject myGrid= Instantiate(Resources.Load("Prefabs/UI/item/Ycls/Item")) as GameObject;
					myGrid.name=i+"";
					myGrid.transform.parent=uigrid.transform;
					myGrid.transform.localPosition=new Vector3(0,-60*i,0);
					myGrid.transform.localScale=Vector3.one;
					t=myGrid.transform;
				}
				if(i<UserList.Count)
				{
					UpdateItem(t,UserList[i],i,division);
				}
				else
				{
					t.gameObject.SetActive(false);
				}
			}
		}
	}
	private void UpdateItem(Transform t,YclsRank item,int index,int division){
		// Only the first three rows switch on their kuang4 child. This method never switches it
		// off.
		if (index <= 2) {
			Transform kuang4 = t.Find ("kuang4");
			kuang4.gameObject.SetActive(true);
		}
		UILabel rank = t.Find("rank").GetComponent<UILabel>();
		rank.text=item.ycls_rank+"";
		UILabel name = t.Find("name").GetComponent<UILabel>();
		name.text=item.user_name+"";
		
		UILabel star = t.Find("star").GetComponent<UILabel>();
		star.text=item.ycls_sum_star+"";
		
		UILabel item_num=t.Find("item_num").GetComponent<UILabel>();
		item_num.text=Getdivision(item,division)+"";
		
		t.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Uses the division sent back in the response. 0 and 1 pick their own field, and any other
	/// value picks ycls_rank_id_2.
	/// </summary>
	public static int Getdivision(YclsRank Item,int division)
	{
		if(division==0){
			return Item.ycls_rank_id_0;
		}else if(division==1){
			return Item.ycls_rank_id_1;
		}
		else{
			return Item.ycls_rank_id_2;
		}
	}
	
}
