using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Issue 14: the tutorial (NewGuideMain.ControlEvents and the guides), tutorial by tutorial.
public class Issue14GuideTests
{
	const string Page = "Main Camera/UI Root/mainPage/";

	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json.Replace('\'', '"'));
	}

	static void Frames(GameRun run, int n)
	{
		run.Host.RunUntil(() => false, n);
	}

	static bool Shown(string path)
	{
		return GameObject.Find(path).activeSelf;
	}

	static string L(string key)
	{
		return Helper.GetLocalizationValue(key);
	}

	[Fact]
	public void NewPlayerTutorialRunsToItsEndAndTheTavernTutorialStarts()
	{
		using (GameRun run = new GameRun())
		{
			run.Host.Server.Replies["load"].GetSFSObject("userinfo").PutInt("complete_tutorial", 0);
			run.LogIn();
			// The first section's second stage is the tutorial's wheel stage, still open.
			Pve wheel = PveMainPage.GetPveList[0].mPvePlot[0].List[1];
			wheel.show_id = 0;
			wheel.user_pve.state = 1;
			NewGuideMain guide = NewGuideMain.Instance;
			Assert.Equal(NewGuideMain.Type.PveGuide, guide.mType);
			Assert.False(Shown(Page + "buttons22"));
			Assert.False(Shown(Page + "mGame_Announcement"));
			// Two dialogs: each click on the dialog's button moves one step.
			for (int step = 0; step < 2; step++)
			{
				Assert.Equal(step, GlobalData.userInfo.complete_step);
				GameObject dialog = guide.mObjList[step];
				Assert.True(dialog.activeSelf);
				Assert.Equal(L("new_guide_0_" + step), dialog.transform.Find("content").GetComponent<UILabel>().text);
				UICamera.Click(dialog.transform.Find("Button").gameObject);
			}
			// Step 2 highlights the bottom bar's PVE button: its copy opens the PVE page and moves on.
			Assert.Equal(2, GlobalData.userInfo.complete_step);
			Assert.True(guide.mObjList[2].activeSelf);
			UICamera.Click(guide.mBtnNext.gameObject);
			Frames(run, 3);
			Assert.Equal(Tags.pveUI, BaseUI.GetLastPageTag());
			Assert.Equal(3, GlobalData.userInfo.complete_step);
			Assert.Equal("0", guide.mBtnNext.name);
			// Step 3: the first chapter's copy opens its stages; step 4 points at the first fight.
			UICamera.Click(guide.mBtnNext.gameObject);
			Frames(run, 3);
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
			Assert.Equal(4, GlobalData.userInfo.complete_step);
			Assert.Equal("Button_fight", guide.mBtnNext.name);
			// The fight: its copy starts the battle; leaving the victory moves on to step 5's dialog.
			Reply(run, Comands.Battle, "{'sync_error':0,'Result':1,'Attack_List':[{'id':101,'hero_id':1,'level':5}],"
				+ "'Defend_List':[{'id':1,'hero_id':3,'level':1}],'a_potency':[500],'d_potency':[300],"
				+ "'BattleList':[{'type':0,'attack_potency':500,'defend_potency':300,'attack_hit_dps':-50,'defend_hit_dps':-300,'silver_count':40}],"
				+ "'userinfo':{'wheat_count':58,'shiqi_count':25,'gold_count':300,'silver_count':12040},"
				+ "'Rewards_List':[],'PveReward_List':[{'bonus':1,'type':1},{'bonus':2,'type':1},{'bonus':1,'type':0},{'bonus':2,'type':0}]}");
			Frames(run, 20);
			UICamera.Click(guide.mBtnNext.gameObject);
			VictoryNew victory = ControlFight.mControlFight.mVictoryNew;
			Assert.True(run.Host.RunUntil(() => victory.gameObject.activeSelf, 900));
			Assert.Equal(4, GlobalData.userInfo.complete_step);
			UICamera.Click(victory.m_Btn[1].gameObject);
			Victory_Fanpai flip = victory.mVictory_Fanpai;
			Assert.True(run.Host.RunUntil(() => flip.mIndex == 1 && flip.mbtn[0].gameObject.activeSelf, 300));
			UICamera.Click(flip.mbtn[0].gameObject);
			UICamera.Click(victory.m_Btn[1].gameObject);
			Frames(run, 20);
			Assert.Equal(5, GlobalData.userInfo.complete_step);
			Assert.True(guide.mObjList[0].activeSelf);
			Assert.Equal(L("new_guide_0_2"), guide.mObjList[0].transform.Find("content").GetComponent<UILabel>().text);
			UICamera.Click(guide.mObjList[0].transform.Find("Button").gameObject);
			Assert.Equal(6, GlobalData.userInfo.complete_step);
			Assert.Equal("pveItemUI/uigrid0/1/Button_fight", guide.mGuideData.path);
			Assert.Equal("Button_fight", guide.mBtnNext.name);
			// Step 6: the wheel stage's copy spins the wheel; when it stops, step 7 points at its close button.
			Reply(run, Comands.Turnplate, "{'sync_error':0,'result':1,'resultValue':0,'newUserLv':0}");
			UICamera.Click(guide.mBtnNext.gameObject);
			Assert.True(run.Host.RunUntil(() => GlobalData.userInfo.complete_step == 7, 600));
			Assert.Equal(Tags.TurnPlateUI, BaseUI.GetLastPageTag());
			Assert.Equal("mbtn", guide.mBtnNext.name);
			UICamera.Click(guide.mBtnNext.gameObject);
			Frames(run, 3);
			Assert.Equal(Tags.pveItemUI, BaseUI.GetLastPageTag());
			// Step 8's dialog ends tutorial 0: the main page opens and tutorial 1 (the tavern) starts.
			Assert.Equal(8, GlobalData.userInfo.complete_step);
			Assert.Equal(L("new_guide_0_3"), guide.mObjList[1].transform.Find("content").GetComponent<UILabel>().text);
			UICamera.Click(guide.mObjList[1].transform.Find("Button").gameObject);
			Assert.Equal(1, GlobalData.userInfo.complete_tutorial);
			Assert.Equal(NewGuideMain.Type.HireGuide, guide.mType);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			Assert.Equal("button_1", guide.mBtnNext.name);
		}
	}
}
