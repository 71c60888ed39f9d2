using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Tutorial 0 (first PVE fight). The player goes to the PVE chapters, fights the first stage,
/// then spins the wheel of the next stage. The fight and the wheel move the steps on from outside:
/// ControlFight adds one to Complete_Step when the fight ends and calls MainEvent; TurnPlate calls
/// NewStep(null) when the wheel stops at step 6.
/// </summary>
public class PveGuide : NewGuide
{
	public void Init()
	{
		this.mMainControlDel = new VoidDel(this.MainEvent);
		this.mExitGuideDel = new VoidDel(this.ExitGuideDel);
		this.mEndDel = new VoidDel(this.GuiDe);
		NewGuideMain.Instance.GuideDataList = new List<GuideData>();

		GuideData item = new GuideData();
		item.type = GuideData.Type.LeftDialog;
		item.gender = GuideData.Gender.Gift;
		item.content = Helper.GetLocalizationValue("new_guide_0_0");
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_0_1");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// Bottom bar button 4 opens the PVE chapters.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4";
		item.x = 95;
		item.y = 95;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/PveUI/iconlist/0";
		item.x = 300;
		item.y = 400;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The fight button of the first stage. IsNext keeps the step at 4 through the fight;
		// ControlFight moves it to 5 when the fight ends.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/PveItemUI/centre/1/uigrid1/0/Button_fight";
		item.IsNext = true;
		item.x = 150;
		item.y = 70;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.LeftDialog;
		item.gender = GuideData.Gender.Gift;
		item.content = Helper.GetLocalizationValue("new_guide_0_2");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The wheel button of the second stage; the step stays at 6 until the wheel stops.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/PveItemUI/centre/1/uigrid1/1/Button_fight";
		item.IsNext = true;
		item.x = 150;
		item.y = 70;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// Closing the wheel page.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_contents/TurnPlateUI/mbtn";
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_0_3");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The steps after the fight need the stage page as the fight left it, so an interrupted
		// tutorial starts again from the main page.
		NewGuideMain.Instance.Complete_Step = 0;
		MainPageUI MainPage = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		MainPage.Initialize(true);

		MainEvent();
	}

	public override void MainEvent()
	{
		Debug.Log("PveGuide");
		MainControl();
	}

	public override void ExitGuideDel()
	{
		NewGuideMain.Instance.mBtn.gameObject.SetActive(true);
	}

	public override void GuiDe()
	{
		Debug.Log("PveGuideEnd");
		MainPageUI MainPage = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		MainPage.Initialize(true);
		NewGuideMain.Instance.ControlEvents();
	}
}
