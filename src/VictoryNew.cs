/*
 * Drives the battle victory screen. It plays the win animation, shows up to three hero cards,
 * counts reward numbers up on labels, and adds the rewards to the player's global data. UpdateInfo
 * is the entry point: it sets the cards, waits on InitReplay for the animation, then reads the
 * reward list from ControlFight's server data. It also branches on battle type for arena, plunder,
 * fragment-robbing and guild results. When no ControlFight exists or it is in test mode, Awake
 * builds sample data and a new ControlFight, and IsTest then skips all reward handling.
 * PlayPosition, PlayScale and PlayLable are static coroutines for simple per-frame tweens.
 */
using UnityEngine;
using System.Collections;

public class VictoryNew : BaseUI {
	//0奖励银币数目，1经验值，2宝箱，3/4竞技场
	public UILabel[] m_Label;
	public UIButton m_AgainBtn;
	public UIButton[] m_Btn;
	public Transform ListInfo;
	public Transform uigrid;
	
	/// <summary>
	/// Result data last passed to UpdateInfo.
	/// </summary>
	public BattleEndData mBattleEndData;
	System.Collections.Generic.List<EnBattleReward> ListItem;
	Transform mFight;
	Transform Main;
	bool IsBool;
	
	int m_CardId;
	int mindex;
	
	public VictoryStyle mVictoryStyle;
	public Transform[] m_Hero=new Transform[3];
	public ControlFight.BattleType mType;
	public Victory_Fanpai mVictory_Fanpai;
	public UISprite mAni;
	bool IsTest;

	protected void Awake() {
		Main=transform.Find("Main");
		mFight=Main.Find("1");
		// Sample path: every reward field is 1, the battle type is WgPve, and UpdateInfo runs at
		// once with two cards.
		if(ControlFight.mControlFight==null||ControlFight.mControlFight.IsTest)
		{
			mBattleEndData=new BattleEndData();
			mBattleEndData.frag_id=1;
			mBattleEndData.free_count_cost_gold=1;
			mBattleEndData.new_rank=1;
			mBattleEndData.plunder_silver=1;
			mBattleEndData.rank_up=1;
			mBattleEndData.reward_exp=1;
			mBattleEndData.reward_exploits=1;
			mBattleEndData.reward_silver=1;
			
			
			
			ControlFight.mControlFight=new ControlFight();//用于测试
			ControlFight.mControlFight.mType=ControlFight.BattleType.WgPve;
			ControlFight.mControlFight.mVictoryNew=this;
			IsTest=true;
			
			System.Collections.Generic.List<int> list=new System.Collections.Generic.List<int>();
			list.Add(1);list.Add(2);
			
			mVictoryStyle.Init(Main);
			StartCoroutine(UpdateInfo(mBattleEndData,2,list));
		}
		
		for(int i=0;i<mVictoryStyle.transform.childCount;i++)//方便检查特效上递面板
		{		
			UIWidget a=mVictoryStyle.transform.GetChild(i).gameObject.GetComponent<UIWidget>();//把widget改小
			if(a!=null)
			{
				a.width=1;
				a.height=1;
			}
		}
		// In the sample path this is the second call to Init, after the one above.
		mVictoryStyle.Init(Main);
	}
	
	public void RegisterDel(){
		for(int i = 0; i < m_Btn.Length; i++){
			// Every result button routes to ControlFight.OnEnd; RegisterDel must run after
			// ControlFight.mControlFight exists.
			UIEventListener.Get(m_Btn[i].gameObject).onClick = ControlFight.mControlFight.OnEnd;
		}
		UIEventListener.Get(m_AgainBtn.gameObject).onClick=OnAgain;
		
		mVictory_Fanpai.RegisterDel();
	}
	//将reward对应的数据增加到玩家数据
	public static void GiveReward(EnBattleReward data)
	{
		// Type 0 adds a hero, type 1 an item, and type 2 equipment; any other type changes
		// nothing.
		Debug.Log(data.object_type+","+data.object_id);
		if(data.object_type==0)//卡牌
		{
			GlobalData.UserHeroList.Add(data.Hero);
		}
		else if(data.object_type==1)//道具
		{			
			UserBag item=GlobalData.userBagList.Find(
				delegate (UserBag p){return p.id == data.id;});
			if(item!=null)
			{
				Debug.Log("item.num"+item.num);
				// The stored count is replaced by the reward's num, not increased by it.
				item.num=data.num;
			}
			else
			{
				Debug.Log("data.num"+data.num);
				GlobalData.userBagList.Add(data.Item);
			}
		}
		else if(data.object_type==2)//装备
		{
			GlobalData.userEquipmentList.Add(data.Equipment);
		}
			
	}
	//打开界面
	public void OpenUi()
	{
		ControlFight.mControlFight.mVictoryNew.mVictoryStyle.m_Win.gameObject.gameObject.SetActive(false);
		
		//打开翻牌
		mVictory_Fanpai.OpenUi();
	}
	
	/// <summary>
	/// Hides the win sprite and Main, starts the animator with Type 1, and waits until the animator
	/// disables itself. It then moves the view to the centre and pops Main from scale 0 to 1.1 and
	/// back to 1.
	/// </summary>
	public IEnumerator InitReplay(bool Isbool=false)
	{
		mVictoryStyle.m_Win.gameObject.SetActive(false);
		Main.gameObject.SetActive(false);
		//再战一场
		if(!Isbool){
			// Unless Isbool is true, button 1 is renamed "1" and given the "Battle_ok" text.
			m_Btn[1].name = "1";
			ControlFight.mControlFight.mVictoryNew.m_Btn[1].transform.Find("Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("Battle_ok");
		}
		Main.localScale=new Vector3(0,0,1);
		
		//战斗胜利，载入动画
		mVictoryStyle.mAnimator.enabled=true;
		mVictoryStyle.mAnimator.SetInteger("Type",1);
		
		// Checks once per fixed update and proceeds only after something else disables the
		// animator.
		while(mVictoryStyle.mAnimator.enabled)
		{
			yield return CommAnimation.WaitForFixedUpdate();
		}
		
		//移到中心
		yield return StartCoroutine(mVictoryStyle.MoveY());

		mVictoryStyle.m_Win.gameObject.SetActive(true);
		Main.gameObject.SetActive(true);
		StartCoroutine(ControlFight.mTileAni.mSkillAni.UIPlaySound("Sound/effect/zhandoushengli2",0.1f));
		// Overshooting to 1.1 in 0.4 s, then settling to 1 in 0.1 s, produces a pop.
		yield return StartCoroutine(PlayScale(Main.transform,new Vector2(1.1f,1.1f),0.4f));
		yield return StartCoroutine(PlayScale(Main.transform,new Vector2(1,1),0.1f));
		
	}
	
	/// <summary>
	/// 根据数据，播放，卡牌站在那个位置，获得什么奖励
	/// </summary>
	
	public IEnumerator UpdateInfo(BattleEndData Data,int Box,System.Collections.Generic.List<int> ListCard)
	{
		mBattleEndData=Data;
		
		// Slots beyond the card count are hidden, and cards beyond three are not shown.
		for(int i=0;i<3;i++)//设置卡牌
		{
			if(i<ListCard.Count)
			{
				UpdateHead(m_Hero[i].gameObject,uigrid,i,ListCard[i]);
			}
			else
			{
				m_Hero[i].gameObject.gameObject.SetActive(false);//隐藏
			}
		}
		// Only the first eight labels are reset; branches below also write labels 8 to 10.
		for(int i = 0;i<8;i++)
		{
			m_Label[i].text="0";
		}
		//有卡牌
		mVictoryStyle.InitUiBg(ListCard.Count>0?true:false);
		yield return StartCoroutine(InitReplay());
	
		// With sample data the method ends after the animation, and no reward is given.
		if(!IsTest)
		{
			Sfs2X.Entities.Data.ISFSObject dt=ControlFight.mControlFight.mData;
			
			System.Collections.Generic.List<EnReward> bonus_list=new System.Collections.Generic.List<EnReward>();
			
			ListItem=new System.Collections.Generic.List<EnBattleReward>();
			
			if(dt!=null)
			{

					ControlFight.Log(dt.GetDump());
					// Fills ListItem from the "Rewards_List" entry of the server data; with no
					// data the list stays empty.
					Helper.UpdateList<EnBattleReward>(dt, "Rewards_List", ListItem);		
			}
		
			//将奖励加入玩家数据
			foreach(EnBattleReward data in ListItem)
			{
				// Rewards with object_id 0 are skipped, and nothing is given while userBagList is
				// null.
				if(data.object_id!=0&&GlobalData.userBagList!=null)
					GiveReward(data);
			}
			
			// UI控件处理，播放动画
			//打开按钮
			for(int i=0;i<m_Btn.Length;i++)
			{
				m_Btn[i].gameObject.SetActive(true);
			}
			
			IsBool=true;
			mindex=0;
			ControlFight.Log("bonus_list"+bonus_list.Count);
			int silver=Data.reward_silver;
			
			float time=0.5f;
			StartCoroutine(PlayLable(m_Label[0],silver,time));
			//有星钻
			if(ControlFight.mControlFight.mType==ControlFight.BattleType.Ycls)
			{
				StartCoroutine(PlayLable(m_Label[1],Data.reward_star,time));
			}
			else
			{//有经验
				StartCoroutine(PlayLable(m_Label[1],Data.reward_exp,time));
			}
			StartCoroutine(PlayLable(m_Label[2],Box,time));
			
			mVictory_Fanpai.m_Cost.text=string.Format(Helper.GetLocalizationValue("cost_new_1"),Data.free_count_cost_gold);
			
			
			// Experience and silver are added to the player right away, while the labels only
			// animate toward the values.
			GlobalData.userInfo.exp += Data.reward_exp;
			GlobalData.userInfo.silver_count += silver;
			//竞技场
			if(ControlFight.mControlFight.mType==ControlFight.BattleType.Pvp)
			{
				// The rank sprite is a sibling of label 6.
				Transform t=m_Label[6].transform.parent;
				UISprite sp=t.Find("rank").GetComponent<UISprite>();
				//掠夺和名次
				StartCoroutine(PlayLable(m_Label[3],Data.reward_exploits,time));
				StartCoroutine(PlayLable(m_Label[4],Data.plunder_silver,time));
				StartCoroutine(PlayLable(m_Label[5],Data.new_rank,time));
				StartCoroutine(PlayLable(m_Label[6],Data.rank_up,time));
				
				if(Data.rank_up<Data.new_rank)//排名有上升，播放该动画
				{
					// The rank sprite and label 6 are shown only when rank_up is less than
					// new_rank.
					sp.gameObject.SetActive(true);
					m_Label[6].gameObject.SetActive(true);
				}
				else//不显示
				{
					sp.gameObject.SetActive(false);
					m_Label[6].gameObject.SetActive(false);
				}
				//排名更新
				GlobalData.userInfo.attack_top =Data.new_rank;
				GlobalData.userInfo.silver_count += Data.plunder_silver;
				GlobalData.userInfo.exploits += Data.reward_exploits;
			}
			else if(ControlFight.mControlFight.mType==ControlFight.BattleType.JfPvp)
			{//掠夺
				StartCoroutine(PlayLable(m_Label[7],Data.plunder_silver,time));
				GlobalData.userInfo.silver_count += Data.plunder_silver;
				GlobalData.userInfo.plunder_silver+= Data.plunder_silver;
			}
			else if(ControlFight.mControlFight.mType==ControlFight.BattleType.LdPvp)
			{
				object obj=ControlFight.mControlFight.mObject;
				// mObject must be an ArrayList with the cottage type at index 1 and the location
				// at index 3, both boxed ints.
				System.Collections.ArrayList list=(System.Collections.ArrayList)obj;
				int cottage_type=(int)list[1];
				int location =(int)list[3];
				
				if(Data.frag_id!=0)
				{
					// Label 8 shows a won fragment and label 9 shows none. Both are built from a
					// localized format keyed by the cottage type and filled with the location.
					m_Label[8].text=Helper.GetLocalizationValue("awarded")+string.Format(Helper.GetLocalizationValue("victoryRobChips_new_"+cottage_type),location);
					//重新设定碎片数量
					if(dt.ContainsKey("fragobject"))
					{
						Sfs2X.Entities.Data.ISFSObject info=dt.GetSFSObject("fragobject");
						
						UserBag bag=new UserBag();
						bag.ISFSObjectToBean(info);
						bag.InitData();
						// An existing bag entry gets num and cottage_id replaced; otherwise the
						// new bag is added.
						UserBag item=GlobalData.userBagList.Find(delegate(UserBag p){ return p.id ==bag.id;});
						if(item!=null)
						{
							item.num=bag.num;
							item.cottage_id=bag.cottage_id;
							
						}else{
							GlobalData.userBagList.Add(bag);
						}
					}
				}
				else{
					m_Label[9].text=Helper.GetLocalizationValue("noawarded")+string.Format(Helper.GetLocalizationValue("victoryRobChips_new_"+cottage_type),location);
				}

			}
			else if(ControlFight.mControlFight.mType==ControlFight.BattleType.WgPve
					||ControlFight.mControlFight.mType==ControlFight.BattleType.WgPvp)
			{//公会
				// Guild battles show only activity_silver.
				m_Label[10].text=Data.activity_silver+"";//公会的时候银币增加显示
				
			}
			
		}
	}
	
	void UpdateHead(GameObject item,Transform uigrid,int i,int id)
	{
		item.SetActive(true);
		// Looks up the hero's CSV row by id and fills the card through Helper.UpdateHero.
		CsvData hero
			=GlobalData.csvTable[id.ToString()] as CsvData;
		Helper.UpdateHero(item.transform,hero,0,false);
	}
	
	/// <summary>
	/// 卡牌物品显示
	/// </summary>
	static public Transform UpdateItemInfo(Transform objd,int id,int type)
	{
		// Shows only the child that matches type (0 Hero, 1 Item, 2 Equip), fills it from the
		// matching table, and sets its "name" label when one exists. Returns the child shown; type
		// must be 0, 1 or 2.
		Transform[] list=new Transform[3];
		list[0]=objd.Find("Hero");
		list[1]=objd.Find("Item");
		list[2]=objd.Find("Equip");
		for(int i=0;i<3;i++)
		{
			if(i==type)
			{
				list[i].gameObject.SetActive(true);
				
			}
			else
			{
				list[i].gameObject.SetActive(false);
			}
		}
		
		string name=string.Empty;
		if(type==0)
		{
			if(id==0)
			{
				// Hero id 0 is replaced with 1 before the lookup.
				id=1;
			}
			CsvData hero
				=(CsvData)GlobalData.csvTable[id.ToString()];
			
			name=hero.name;
			Helper.UpdateHero(list[0],hero,0,false);
		}
		else if(type==1)
		{
			Item item=(Item)GlobalData.ItemList[id.ToString()];
			name=item.name;
			Helper.UpdateItem(list[1],item,0);
		}
		else if(type==2)
		{
			Equipment equip=(Equipment)GlobalData.equipmentList[id.ToString()];
			name=equip.name;
			Helper.UpdateEquip(list[type],equip,false,0);
		}
		Transform objItem=list[type].Find("name");
		
		//设置名称
		if(objItem!=null)
		{
			UILabel label=objItem.GetComponent<UILabel>();
			label.text=name;
		}
		return list[type];
	}
	
	static public Transform SetItemInfo(Transform Transform,int id,int type)
	{
		// Finds the "card_item" child and fills it through UpdateItemInfo.
		Transform orgin=Transform.Find("card_item");
		
		
		return UpdateItemInfo(orgin,id,type);
	}
	
	void OnAgain(GameObject d)
	{
		// Always starts an LdPvp battle with the stored object and delegate, whatever type the
		// last battle was.
		ControlFight.mControlFight.OnFight(ControlFight.BattleType.LdPvp,ControlFight.mControlFight.mObject,ControlFight.mControlFight.mDel);
	}
	/// <summary>
	/// 移动
	/// </summary>
	static public IEnumerator PlayPosition(Transform obj,Vector2 Start,Vector2 End,float time)
	{
		// Step size comes from the current deltaTime: 100 units over 0.5 s at 0.02 s per frame
		// gives 25 steps of 4. The final assignment snaps to End to absorb any frame-rate drift.
		Vector2 speed=(End-Start)/(1*time)*(Time.deltaTime);
		int index=Mathf.CeilToInt(time/(Time.deltaTime*1));
		
		Debug.Log("index"+index+"speed"+speed);
		for(int i=0;i<index;i++)
		{
			obj.localPosition=new Vector3(obj.localPosition.x
				+speed.x,obj.localPosition.y+speed.y,0);
			yield return null;
		}
		obj.localPosition=new Vector3(End.x,End.y,0);
	}
	
	/// <summary>
	/// 倍数
	/// </summary>
	public static IEnumerator PlayScale(Transform obj,Vector2 target,float time)
	{
		// Uses a fixed 0.02 s step: scaling from 0 to 1.1 over 0.4 s gives 20 steps of 0.055 each,
		// one per fixed update. The loop stops early on overshoot, then snaps to the target.
		float _Time=0.02f;
		Vector2 speed=(target-(Vector2)obj.localScale)/(1*time)*(_Time);
		int index=Mathf.CeilToInt(time/(_Time*1));
		
		Debug.Log("index"+index+"speed"+speed);
		for(int i=0;i<index;i++)
		{
			obj.localScale=new Vector3(obj.localScale.x
				+speed.x,obj.localScale.y+speed.y,1);
			if(speed.x>0)
			{
				if(obj.localScale.x>target.x)
					break;
				
			}
			else if(obj.localScale.x<target.x){
				break;
			}
			yield return CommAnimation.WaitForFixedUpdate();
		}
		obj.localScale=new Vector3(target.x,target.y,1);
	}

	public static IEnumerator PlayLable(UILabel Label,int number,float time)
	{
		// A label not active in the hierarchy gets the final number at once, with no animation.
		if(Label.gameObject.activeInHierarchy)
		{
			if(number!=0)
			{
				float times=Time.deltaTime;
				// Counting 1000 over 0.5 s at deltaTime 0.02 gives speed 40 and 25 steps: 40, 80,
				// ... 1000. Rounding can miss the total, so the last line writes the exact number.
				int speed=Mathf.RoundToInt((number)/(1*time)*(times));
				Debug.Log(speed);
				int index=Mathf.CeilToInt(time/(times*1));
				Debug.Log("number"+number+"index"+index+"speed"+speed+"times"+times);
				int x=0;
				for(int i=0;i<index;i++)
				{
					x+=speed;
					Label.text=x+"";
					yield return null;
				}
				Label.text=number+"";
				
			}
			else{
				Label.text="0";
			}
		}
		else {
			Label.text=number+"";
		}
	}
}
