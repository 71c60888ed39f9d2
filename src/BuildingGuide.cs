using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Tutorial 5 (activating a building, from player level 5): rob a building fragment, win the
/// fight, then activate the building on the main page. The pages move the steps on: SzRobFragsUI
/// calls BuildSz when its target list has loaded and Plunder when the fight is over (step 4);
/// MainPageUI calls BuildActivation after every building upgrade reply. ControlFight removes the
/// highlight when the fight starts.
/// </summary>
public class BuildingGuide : NewGuide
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
		item.content = Helper.GetLocalizationValue("new_guide_5_0");
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
		item.v3 = new Vector3(-251.0f, -432.0f, 0.0f);
		item.x = 95;
		item.y = 95;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The first fragment of the building; its list loads and BuildSz moves on.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/MainPage/buildings/build_1/bottons/frag_1";
		item.IsNext = true;
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The fight for the fragment. Suspended: nothing shows until Plunder at step 4.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/RobFragsPage/uigrid/0/Button";
		item.IsSuspended = true;
		item.x = 150;
		item.y = 70;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.LeftDialog;
		item.gender = GuideData.Gender.Gift;
		item.content = Helper.GetLocalizationValue("new_guide_5_1");
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_contents/RobFragsPage/mbtnBack";
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The activation button; BuildActivation moves on after the server's reply.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/MainPage/buildings/build_1/resource/button";
		item.IsNext = true;
		item.x = 190;
		item.y = 80;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_5_2");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The fight steps need the fragment page, so an interrupted tutorial starts again.
		if (NewGuideMain.Instance.Complete_Step > 2)
		{
			NewGuideMain.Instance.Complete_Step = 0;
		}
		MainEvent();
	}

	public override void MainEvent()
	{
		Debug.Log("BuildingGuide");
		if (NewGuideMain.Instance.Complete_Step == 1 && BaseUI.GetLastPageTag() == Tags.mainPage)
		{
			NewGuideMain.Instance.Complete_Step++;
		}
		// The fragment and activation buttons are the first building's.
		if (NewGuideMain.Instance.Complete_Step == 2 || NewGuideMain.Instance.Complete_Step == 6)
		{
			ShowFirstBuilding();
		}
		MainControl();
	}

	/// <summary>
	/// Turns the main page's swipe to the first building (page 2): centred in the scroll view, so
	/// the page stays there when it is shown again, and drawn (the centring's own callback is
	/// ignored in the frame the page is initialized).
	/// </summary>
	public static void ShowFirstBuilding()
	{
		MainPageUI main = (MainPageUI)BaseUI.cachedtagUITable[Tags.mainPage];
		Transform grid = main.buildingDragablePanel.transform.Find("uigrid");
		grid.GetComponent<UICenterOnChild>().CenterOn(grid.Find("2"));
		main.OnDragFinishAction(2);
	}

	/// <summary>
	/// The fragment page reloads its list after every fight too; only the first load, at step 2,
	/// moves on: this tutorial's, or the plunder tutorial's, which robs on the same page.
	/// </summary>
	public void BuildSz()
	{
		if (NewGuideMain.Instance.Complete_Step != 2 || NewGuideMain.Instance.mBtnNext == null)
		{
			return;
		}
		if (NewGuideMain.Instance.Complete_tutorial == 5)
		{
			NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
		}
		else if (NewGuideMain.Instance.Complete_tutorial == 6)
		{
			GetComponent<PlunderGuide>().NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
		}
	}

	/// <summary>
	/// After the fight (step 4, left by the suspended fight step) the next step shows.
	/// </summary>
	public void Plunder()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 5 && NewGuideMain.Instance.Complete_Step == 4)
		{
			DeleteObj();
			MainControl();
		}
	}

	public void BuildActivation()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 5 && NewGuideMain.Instance.Complete_Step == 6 && NewGuideMain.Instance.mBtnNext != null)
		{
			NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
		}
	}

	public override void ExitGuideDel()
	{
		// Only the fight step is suspended; the fight screen follows, so nothing shows.
		Debug.Log("BuildingGuideSuspended" + NewGuideMain.Instance.Complete_Step);
	}

	public override void GuiDe()
	{
		Debug.Log("BuildingGuideEnd");
		NewGuideMain.Instance.ControlEvents();
	}
}
