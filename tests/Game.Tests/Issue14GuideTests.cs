using System.Linq;
using UnityEngine;
using Xunit;

// Issue 14: the tutorial (NewGuideMain.ControlEvents and the guides), tutorial by tutorial.
public class Issue14GuideTests
{
	const string Page = "Main Camera/UI Root/Panel_contents/MainPage/";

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
		return GameObject.Find(path) != null;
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
			Assert.Equal("Panel_contents/PveItemUI/centre/1/uigrid1/1/Button_fight", guide.mGuideData.path);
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

	[Fact]
	public void TavernTutorialHiresOnTheRealCards()
	{
		using (GameRun run = new GameRun())
		{
			run.Host.Server.Replies["load"].GetSFSObject("userinfo").PutInt("complete_tutorial", 1);
			run.LogIn();
			NewGuideMain guide = NewGuideMain.Instance;
			Assert.Equal(NewGuideMain.Type.HireGuide, guide.mType);
			// The bottom bar's first button, then the tavern building's button opens the tavern.
			UICamera.Click(guide.mBtnNext.gameObject);
			Frames(run, 3);
			Assert.Equal(1, GlobalData.userInfo.complete_step);
			Reply(run, "hire", "{'sync_error':0,'viplv':0,'f':1}");
			UICamera.Click(guide.mBtnNext.gameObject);
			Frames(run, 3);
			Assert.Equal(Tags.hirePage, BaseUI.GetLastPageTag());
			HirePage hire = (HirePage)BaseUI.cachedtagUITable[Tags.hirePage];
			for (int step = 2; step < 5; step++)
			{
				Assert.Equal(step, GlobalData.userInfo.complete_step);
				GameObject dialog = guide.mObjList[step < 4 ? 0 : 1];
				Assert.Equal(L("new_guide_1_" + (step - 2)), dialog.transform.Find("content").GetComponent<UILabel>().text);
				UICamera.Click(dialog.transform.Find("Button").gameObject);
			}
			// Cards 1 to 3: each copy hires one hero of its grade and moves one step.
			for (int grade = 1; grade <= 3; grade++)
			{
				Assert.Equal(grade + 4, GlobalData.userInfo.complete_step);
				Assert.Same(hire.cards[grade - 1], guide.mMain.transform.Find(guide.mGuideData.path));
				Reply(run, "hire", "{'sync_error':0,'result_hero':{'id':" + (120 + grade) + ",'hero_id':" + grade + ",'level':1},'userinfo':{'id':1,'level':5,'silver_count':11000,'complete_tutorial':1,'complete_step':" + (grade + 4) + "}}");
				UICamera.Click(guide.mBtnNext.gameObject);
				Frames(run, 3);
				Assert.Equal(grade, run.Host.Server.Requests.Last(r => r.Command == "hire").Params.GetInt("grade"));
				UICamera.Click(UIManager.Instance.highGradeCardEffect.transform.Find("Background").gameObject);
				Frames(run, 3);
			}
			Assert.Equal(8, GlobalData.userInfo.complete_step);
			Assert.Same(hire.cards[3], guide.mMain.transform.Find(guide.mGuideData.path));
			UICamera.Click(guide.mBtnNext.gameObject);
			Frames(run, 3);
			Assert.Equal("dHirePage", BaseUI.GetLastPageTag());
			// A free draw on the recruitment page leaves the guide suspended over its result.
			Reply(run, "dHire", "{'sync_error':0,'d_heros':[{'id':5,'name_key':'hero_name_5','grade':5}],'result_hero':{'id':130,'hero_id':5,'level':1},"
				+ "'userinfo':{'id':1,'level':5,'gold_count':300,'silver_count':11000,'complete_tutorial':1,'complete_step':8}}");
			DhirePage dHire = (DhirePage)BaseUI.cachedtagUITable["dHirePage"];
			UICamera.Click(dHire.buttons[0]);
			Assert.True(run.Host.RunUntil(() => UIManager.Instance.highGradeCardEffect.activeSelf, 600));
			Assert.Equal(9, GlobalData.userInfo.complete_step);
			Assert.False(guide.mObjList[1].activeSelf);
			Assert.True(guide.mTran_back.activeSelf);
			// Past the result, a tap on the backdrop shows the last dialog, which ends the tutorial: the main page and tutorial 2.
			UICamera.Click(UIManager.Instance.highGradeCardEffect.transform.Find("Background").gameObject);
			Frames(run, 20);
			UICamera.Click(guide.mTran_back);
			Assert.Equal(L("new_guide_1_3"), guide.mObjList[1].transform.Find("content").GetComponent<UILabel>().text);
			UICamera.Click(guide.mObjList[1].transform.Find("Button").gameObject);
			Assert.Equal(2, GlobalData.userInfo.complete_tutorial);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			Assert.Equal(NewGuideMain.Type.HeroAddGuide, guide.mType);
		}
	}
}
