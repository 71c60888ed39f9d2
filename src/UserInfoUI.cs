/********************************************************************
	created:  2014-5-8
	
	purpose:  玩家信息界面
*********************************************************************/

using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class UserInfoUI : BaseUI
{
	protected UILabel name_lbl;
	protected UILabel silverCount_lbl;
	protected UILabel wheatCount_lbl;
	protected UILabel max_wheat_cont_lbl;	
	protected UILabel goldCount_lbl;
	protected UILabel shiqiCount_lbl;
	protected UILabel max_shiqi_count_lbl;
	protected UILabel lv_lbl;
	protected UILabel vip_lbl;
	protected UILabel exp_lbl;
	protected UISlider exp_slider;
	protected GameObject playerInfo_btn;
	protected GameObject vip_btn;
	protected Transform exp_effect;

	//资源变化后要有缩放动画，记录变化后的资源记为缩放动画加在哪个label上
	public List<string> changeResList = new List<string>();
	public TweenPosition mTweenPosition;
	protected UIButton mButton_plus;

	protected override void Awake() 
	{
		base.Awake();
		name_lbl 		= thisTrans.Find("name/Label").GetComponent<UILabel>();
		silverCount_lbl	= thisTrans.Find("silver/Label").GetComponent<UILabel>();
		wheatCount_lbl	= thisTrans.Find("wheat/Label_1").GetComponent<UILabel>();
		max_wheat_cont_lbl = thisTrans.Find("wheat/Label_2").GetComponent<UILabel>();
		goldCount_lbl	= thisTrans.Find("gold/Label").GetComponent<UILabel>();
		shiqiCount_lbl	= thisTrans.Find("shiqi/Label_1").GetComponent<UILabel>();
		max_shiqi_count_lbl	= thisTrans.Find("shiqi/Label_2").GetComponent<UILabel>();
		lv_lbl			= thisTrans.Find("lv_lbl").GetComponent<UILabel>();
		vip_lbl			= thisTrans.Find("vip/Label").GetComponent<UILabel>();
		exp_lbl			= thisTrans.Find("lv_bar/Label").GetComponent<UILabel>();
		mButton_plus 	= thisTrans.Find("Button_plus").GetComponent<UIButton>();
		// Assigned with = in Awake, so this handler survives OnEnable and UnRegisterEvent, which
		// touch only the player info and VIP buttons.
		UIEventListener.Get(mButton_plus.gameObject).onClick = OnPay;
		exp_slider = thisTrans.Find("lv_bar").GetComponent<UISlider>();
		exp_effect = exp_slider.transform.Find("Sprite");
		playerInfo_btn = thisTrans.Find("Background").gameObject;
		vip_btn = vip_lbl.transform.parent.gameObject;
		if (mTweenPosition == null)
		{
			mTweenPosition = this.gameObject.GetComponent<TweenPosition>();
		}
	}

	protected override void OnEnable() 
	{
		base.OnEnable();
		UIEventListener.Get(playerInfo_btn).onClick += OnPlayerInfoAction;
		UIEventListener.Get(vip_btn).onClick += OnVipDetailAction;
		// Clears leftover pulses and, while active, asks the server for fresh silver and gold.
		StopAllResEffect();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		StopAllResEffect();
	}

	protected override void UnRegisterEvent()
	{
		base.UnRegisterEvent();
		UIEventListener.Get(playerInfo_btn).onClick = null;
		UIEventListener.Get(vip_btn).onClick = null;
	}
	
	//should be called when player enters game 
	public void Initialize()
	{
		// Returns before touching any label when no user is loaded.
		if(GlobalData.userInfo == null)
		{
			return;
		}
		UserInfo ui = GlobalData.userInfo;
		Level levelData = null;
		name_lbl.text = ui.user_name;

		//处理等级经验
		levelData = (Level)GlobalData.LevelList[ui.level.ToString()];
		#region 处理金钱、粟米、士气及上限
		wheatCount_lbl.text = ui.wheat_count.ToString();
		max_wheat_cont_lbl.text = "/" + levelData.max_wheat_count;

		shiqiCount_lbl.text = ui.shiqi_count.ToString();
		max_shiqi_count_lbl.text = "/" + levelData.max_shiqi_count;
		string silverStr = string.Empty;
		// An amount above the level's cap shows the fixed text instead of the number; an amount
		// equal to the cap still prints as is.
		if(ui.silver_count > levelData.max_silver_num)
		{
			silverStr = "999999...";
		}
		else
		{
			silverStr = ui.silver_count.ToString();
		}
		silverCount_lbl.text = silverStr;
			
		string goldStr = string.Empty;
		if(ui.gold_count > levelData.max_gold_num)
		{
			goldStr = "999999...";
		}
		else
		{
			goldStr = ui.gold_count.ToString();
		}
		goldCount_lbl.text = goldStr.ToString();
		#endregion

		lv_lbl.text   = ui.level.ToString();
		vip_lbl.text  = "VIP " + ui.vip_lv;

		Level exp_level = null;
		// Below max level the bar measures against the next level's require_exp; e.g. exp 150
		// toward 300 shows 150/300, a slider value of 0.5 and the effect at x 315.
		if(ui.level < levelData.max_level)
		{
			exp_level = (Level)GlobalData.LevelList[(ui.level + 1).ToString()];
		}
		else
		{
			exp_level = (Level)GlobalData.LevelList[levelData.max_level.ToString()];
			// At max level the shared user info's exp is set to 0, so the bar shows empty.
			ui.exp = 0;
		}
		exp_lbl.text  = ui.exp + "/" + exp_level.require_exp;
		exp_slider.value = ui.exp * 1f / (exp_level.require_exp * 1f);
		exp_effect.localPosition = new Vector3(exp_slider.value * 630, exp_effect.localPosition.y, exp_effect.localPosition.z);

		//档资源变化后加动画
		Transform silverIcon = silverCount_lbl.transform.parent.Find("Sprite (icon_silver)");
		// Each resource icon, silver's included, is the child named Sprite (icon_silver) under its
		// label's parent.
		Transform wheatIcon = wheatCount_lbl.transform.parent.Find("Sprite (icon_silver)");
		Transform sqIcon = shiqiCount_lbl.transform.parent.Find("Sprite (icon_silver)");
		foreach(string changeRes in changeResList)
		{
			if(changeRes == "Silver")
			{
				TweenScale ts = silverIcon.GetComponent<TweenScale>();
				// An existing tween means the icon is already pulsing, so it is not restarted;
				// otherwise it jumps to scale 1.5 and ping-pongs to 1 every 0.05 seconds until
				// StopResEffect destroys the tween.
				if(ts == null)
				{
					silverIcon.transform.localScale = new Vector3(1.5f, 1.5f, 1);
					ts = TweenScale.Begin(silverIcon.gameObject, 0.05f, new Vector3(1, 1, 1));
					ts.style = UITweener.Style.PingPong;
				}
			}
			else if(changeRes == "Wheat")
			{
				if(wheatIcon.GetComponent<TweenScale>() == null)
				{
					wheatIcon.transform.localScale = new Vector3(1.5f, 1.5f, 1);
					TweenScale ts = TweenScale.Begin(wheatIcon.gameObject, 0.05f, new Vector3(1, 1, 1));
					ts.style = UITweener.Style.PingPong;
				}
			}
			else if(changeRes == "Morale")
			{
				if(sqIcon.GetComponent<TweenScale>() == null)
				{
					sqIcon.transform.localScale = new Vector3(1.5f, 1.5f, 1);
					TweenScale ts = TweenScale.Begin(sqIcon.gameObject, 0.05f, new Vector3(1, 1, 1));
					ts.style = UITweener.Style.PingPong;
				}
			}
		}
	}

	/// <summary>
	/// Maps a resource name to its label, destroys that icon's tween and restores scale 1, then
	/// drops the name from changeResList; an unknown name only gets the list removal.
	/// </summary>
	public void StopResEffect(string resName)
	{
		UILabel lbl = null;
		Vector3 normalScale = Vector3.one;
		if(resName == "Silver")
		{
			lbl = silverCount_lbl;
		}
		else if(resName == "Wheat")
		{
			lbl = wheatCount_lbl;
		}
		else if(resName == "Morale")
		{
			lbl = shiqiCount_lbl;
		}
		
		if(lbl != null)
		{
			Transform icon_temp = lbl.transform.parent.Find("Sprite (icon_silver)");
			TweenScale ts = icon_temp.GetComponent<TweenScale>();
			if(ts != null)
			{
				Destroy(ts);
				icon_temp.localScale = normalScale;
			}
		}

		if(changeResList.Contains(resName))
		{
			changeResList.Remove(resName);
		}
	}

	void HandleHasNewMsg (ISFSObject dt)
	{
		// The reply refreshes only silver and gold; Initialize then redraws every label if the
		// panel is still active.
		GlobalData.userInfo.silver_count = dt.GetInt("silvercount");
		GlobalData.userInfo.gold_count = dt.GetInt("goldcount");
		if(this.gameObject.activeInHierarchy)
		{
			Initialize();
		}
	}

	//更新粟米
	public void UpdateWheat()
	{
		// Updates only the wheat count and leaves the cap label as it is.
		wheatCount_lbl.text = GlobalData.userInfo.wheat_count + string.Empty;
	}

	//更新粟米 士气
	public void UpdateWheatAndShiqi(UserInfo u, Level levelData)
	{
		wheatCount_lbl.text = u.wheat_count.ToString();
		max_wheat_cont_lbl.text = "/" + levelData.max_wheat_count;
		
		shiqiCount_lbl.text = u.shiqi_count.ToString();
		max_shiqi_count_lbl.text = "/" + levelData.max_shiqi_count;
	}

	public void OnSystem(GameObject sender)
	{
		SystemOption so = (SystemOption)BaseUI.OpenPage(Tags.system_option, false);
		so.Initialize();
	}

	protected virtual void OnPlayerInfoAction(GameObject sender)
	{
		BaseUI pui = BaseUI.OpenPage(Tags.playerInfoPage, true);
		pui.Initialize();
	}

	protected virtual void OnPay(GameObject sender)
	{
		// Closes the current page before moving to recharge.
		BaseUI.CloseCurrentPage(false, false);
		Helper.OnGoToRechargeAction(null);
	}
	#region 处理新提示信息
	public void StopAllResEffect()
	{
		// Iterates a copy because StopResEffect removes from changeResList, and changing a List
		// during foreach throws InvalidOperationException.
		string[] tempArr = new string[changeResList.Count];
		changeResList.CopyTo(tempArr);
		foreach(var aa in tempArr)
		{
			StopResEffect(aa);
		}
		if(this.gameObject.activeInHierarchy)
		{
			// The request sends an empty object under the command hasnewmsg; HandleHasNewMsg
			// applies the reply.
			ISFSObject dt = Sfs2X.Entities.Data.SFSObject.NewInstance();
			NetworkManager.Instance.SendRequest(dt, "hasnewmsg", false, HandleHasNewMsg);
		}
	}

	void OnVipDetailAction (GameObject go)
	{
		VipPage vip = (VipPage)BaseUI.OpenFunctionPage(Tags.vipPage);
		vip.Initialize();
		
	}
	#endregion
}
