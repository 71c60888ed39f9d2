/********************************************************************
	created:  2014-5-8
	
	purpose:  队伍阵容布阵功能区
*********************************************************************/

using System.Collections.Generic;
using UnityEngine;

public class UinfoBattleFunctionsUI : BaseUI
{
	/// <summary>
	/// Fifteen slot transforms, each needing plus_button, info_button and lock_button children;
	/// OnEnable, UnRegisterEvent and UpdateHeroItemInfo all find those children by name.
	/// </summary>
	public Transform[] heroSpaces = new Transform[15];

	protected GameObject switch_line_up_btn;
	protected UILabel totalAP_lbl;
	protected UILabel totalDP_lbl;
	
	//总攻击力
	protected int totalAP;
	
	//总防御力
	protected int totalDP;

	protected override void Awake()
	{
		base.Awake();
		Transform lineUpTrans = thisTrans.Find("Contents/LineUp");
		switch_line_up_btn = lineUpTrans.Find("SwitchLineUpButton").gameObject;
		totalAP_lbl = lineUpTrans.Find("TotalAp/Label").GetComponent<UILabel>();
		totalDP_lbl = lineUpTrans.Find("TotalDp/Label").GetComponent<UILabel>();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		UIEventListener.Get(switch_line_up_btn).onClick += OnSwitchLineUpAction;
		
		//add all children's handler, the opeartions are the same
		foreach (Transform child in heroSpaces)
		{
			// Every slot gets the same three handlers, so the handlers must tell slots apart
			// through the sender, such as its parent's name or the UIButton Data set for a hero.
			GameObject btn_plus = child.Find("plus_button").gameObject;
			UIEventListener.Get(btn_plus).onClick += OnAddHeroAction;
			
			GameObject btn_info = child.Find("info_button").gameObject;
			UIEventListener.Get(btn_info).onClick += OnHeroInfoAction;
			
			GameObject btn_lock = child.Find("lock_button").gameObject;
			UIEventListener.Get(btn_lock).onClick += OnClickLockSpaceAction;
		}
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();	
	}

	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
		
		// Assigning null drops every handler on these buttons, not only the ones OnEnable added.
		UIEventListener.Get(switch_line_up_btn).onClick = null;
		
		//remove all children's handler, the opeartions are the same
		foreach (Transform child in heroSpaces)
		{
			GameObject btn_plus = child.Find("plus_button").gameObject;
			UIEventListener.Get(btn_plus).onClick = null;
			
			GameObject btn_info = child.Find("info_button").gameObject;
			UIEventListener.Get(btn_info).onClick = null;
			
			GameObject btn_lock = child.Find("lock_button").gameObject;
			UIEventListener.Get(btn_lock).onClick = null;
		}
	}

	/// <summary>
	/// Redraws all slots for the current lineup in three runs, placed heroes, then open empty slots
	/// with plus buttons, then locks, and finally refreshes the hero count and power labels.
	/// </summary>
	protected void UpdateBattleHeroSpace()
	{
		//current line up index
		int curLineIndex = GlobalData.userInfo.cur_line_up;
		// A lineup of 0 is treated as lineup 1 and written back to the user info, so later reads
		// see 1.
		if(curLineIndex == 0)
		{
			curLineIndex = 1;
			GlobalData.userInfo.cur_line_up = 1;
		}
		UISprite switchButton = switch_line_up_btn.transform.Find("Background").GetComponent<UISprite>();
		if(curLineIndex == 1)
		{
			switchButton.spriteName = "mainpage_24";
		}
		else
		{
			switchButton.spriteName = "mainpage_26";
		}
		List<UserHero> btlUserHeroList = Helper.GetUserHeroListByLineup(curLineIndex);
		int index = 0;
		//display hero image
		foreach(UserHero uh in btlUserHeroList)
		{
			// Heroes go to the slot their battle order names, but index only counts them, so the
			// runs below start right after the hero count and rely on the heroes filling the first
			// slots.
			UpdateHeroItemInfo(uh, ref index, 0);
		}

		Level curLevel = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];
		//display add button
		int needAdd = curLevel.open_battle_space_num - btlUserHeroList.Count;
		// E.g. 5 open slots and 3 heroes give needAdd 2, so slots 3 and 4 show plus buttons and
		// index ends at 5.
		if(needAdd > 0)
		{
			int addStartIndex = index;
			for(int i = addStartIndex ; i < addStartIndex + needAdd ; i++)
			{
				heroSpaces[index].gameObject.SetActive(true);
				// UpdateHeroItemInfo advances index, so the loop counter i only counts
				// repetitions.
				UpdateHeroItemInfo(null, ref index, 1);
			}
		}

		//display lock(.....)
		int locked = heroSpaces.Length - curLevel.open_battle_space_num;
		// Only the first locked slot is shown as a lock, plus the next one when exactly 2 slots
		// are open; every later slot is hidden.
		if(locked > 0)
		{
			int lockStartIndex = index;
			Level maxLevel = (Level)GlobalData.LevelList[curLevel.max_level.ToString()];
			for(int i = lockStartIndex ; i < heroSpaces.Length ; i ++)
			{
				if(i == lockStartIndex || (i == lockStartIndex + 1 && curLevel.open_battle_space_num == 2))
				{
					// A lock shows only if the max level opens more slots than lockStartIndex;
					// e.g. with 5 open, a max of 8 shows a lock at slot 5, while a max of 5 hides
					// it.
					if(maxLevel.open_battle_space_num > lockStartIndex)
					{
						heroSpaces[i].gameObject.SetActive(true);
						UpdateHeroItemInfo(null, ref index, 2);
					}
					else 
					{
						heroSpaces[i].gameObject.SetActive(false);
					}
				}
				else 
				{
					heroSpaces[i].gameObject.SetActive(false);
				}
			}
		}

		//刷新阵容的攻防值
		UISprite icon_sprite = totalDP_lbl.transform.parent.Find("Sprite").GetComponent<UISprite>();
		// Shows placed heroes against open slots, e.g. 3/5.
		totalAP_lbl.text = btlUserHeroList.Count + "/" + curLevel.open_battle_space_num;
		totalAP = 0;
		totalDP = 0;
		Helper.UpdateSetSkillPlusFactor(curLineIndex);
		foreach(UserHero uh in btlUserHeroList)
		{
			int ap = 0;
			int dp = 0;
			Helper.GetUserHeroProperties(ref ap, ref dp, uh, Skill_System_SetStatus.Battle_Power);
			totalAP += ap;
			totalDP += dp;
		}

		// Lineup 1 shows total attack and lineup 2 total defense, both in totalDP_lbl with a
		// matching icon; MakePixelPerfect then resizes the icon to the new sprite.
		if(curLineIndex == 1)
		{
			icon_sprite.spriteName = "attack";
			totalDP_lbl.text = totalAP.ToString();
		}
		else
		{
			icon_sprite.spriteName = "defense";
			totalDP_lbl.text = totalDP.ToString();
		}
		icon_sprite.MakePixelPerfect();
	}

	//0：表示已经上阵的英雄；1：表示可以添加的卡槽；2：表示未解锁的卡槽
	void UpdateHeroItemInfo(UserHero uh, ref int index, int type)
	{
		int curLineIndex = GlobalData.userInfo.cur_line_up;
		List<UserHero> btlUserHeroList = Helper.GetUserHeroListByLineup(curLineIndex);

		Transform heroSpace = null;
		// Empty and locked slots use the running index, while hero slots use the 1-based battle
		// order for the current lineup, so order 1 lands in heroSpaces[0].
		if(type != 0)
		{
			heroSpace = heroSpaces[index];
		}
		else
		{
			if(GlobalData.userInfo.cur_line_up == 1)
			{
				heroSpace = heroSpaces[uh.battle_order_1 - 1];
			}
			else
			{
				heroSpace = heroSpaces[uh.battle_order_2 - 1];
			}
		}
		GameObject btn_plus = heroSpace.Find("plus_button").gameObject;
		GameObject btn_info = heroSpace.Find("info_button").gameObject;
		GameObject btn_lock = heroSpace.Find("lock_button").gameObject;
		// All three buttons are hidden first so a reused slot ends up showing only the one that
		// fits its type.
		btn_info.SetActive(false);
		btn_plus.SetActive(false);
		btn_lock.SetActive(false);
		
		if(type == 0)
		{
			btn_info.SetActive(true);
			UISprite hero_image = btn_info.transform.Find("portrait").GetComponent<UISprite>();
			hero_image.spriteName = uh.hero.portrait;
			
			Transform star_obj = btn_info.transform.Find("stars");
			SetHeroStarLevel(uh.hero.grade, star_obj);
			
			UISprite wx_image = btn_info.transform.Find("five_element").GetComponent<UISprite>();
			SetHeroFiveElementIcon(uh, wx_image, 1);
			
			UISprite cardframe = btn_info.transform.Find("frame").GetComponent<UISprite>();
			cardframe.spriteName = "card_frame_" + uh.hero.grade;
			
			UISprite star_back = btn_info.transform.Find("star_back").GetComponent<UISprite>();
			star_back.spriteName = "battle_7_" + uh.hero.grade;
			
			UIButton btn = btn_info.GetComponent<UIButton>();
			// Stores the hero record id on the button so a click handler can tell which hero was
			// picked.
			btn.Data = uh.id;
		}
		else if(type == 1)
		{
			btn_plus.SetActive(true);
		}
		else if(type == 2)
		{
			btn_lock.SetActive(true);
		}
		
		// Advanced for every type, heroes included, so the caller's index counts every slot
		// filled.
		index++;
	}

	//添加英雄到阵容
	protected virtual void OnAddHeroAction(GameObject sender)
	{

	}

	//选中英雄，查看英雄信息
	protected virtual void OnHeroInfoAction(GameObject sender)
	{

	}

	//提示下个英雄位还没解锁
	protected virtual void OnClickLockSpaceAction(GameObject sender)
	{
		//按规则阵容都有两路，开启辅助阵容以后正常来说开启英雄位置数为 2 + 3 * x，但是漂浮地的辅助阵容开启却有些不同
		//领主等级既能影响主线队伍可开启位置也能影响辅助队开启位置，所以我们这做了对二号位置名称的区分
		Level curLevel = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];
		// Example: with 2 open slots, tapping the lock in hero_4 looks for a level that opens 4
		// slots; every other case looks for openBtlNum + 1, here 3.
		int openBtlNum = curLevel.open_battle_space_num;//当前开启位置
		int requireLv = 1;//下一位置开启所需要的领主等级
		// Takes the first matching level the table's enumeration meets; if none matches, requireLv
		// stays 1.
		foreach(System.Collections.DictionaryEntry de in GlobalData.LevelList)
		{
			Level l = (Level)de.Value;
			//正常来说第二位置所开启的位置数不在主线队伍开启位置的常规算法内
			if(openBtlNum == 2 && sender.transform.parent.name == "hero_4")
			{
				if(l.open_battle_space_num == openBtlNum + 2)
				{
					requireLv = l.level;
					break;
				}
			}
			else
			{
				if(l.open_battle_space_num == openBtlNum + 1)
				{
					requireLv = l.level;
					break;
				}
			}
		}
		
		string lockedTips = Helper.GetLocalizationValue("Sz_open_level");
		// The localized template receives the required level as its first format argument.
		string tipValue = string.Format(lockedTips, requireLv);
		UIToast.Create(tipValue);
	}

	//切换阵容
	protected virtual void OnSwitchLineUpAction(GameObject sender)
	{
		UserInfo ui = GlobalData.userInfo;
		// Any lineup other than 1 switches to 1, so a 0 also becomes 1; the slots are then redrawn
		// at once.
		if(ui.cur_line_up == 1)
		{
			ui.cur_line_up = 2;
		}
		else
		{
			ui.cur_line_up = 1;
		}
		UpdateBattleHeroSpace();
	}
}
