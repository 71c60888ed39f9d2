using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Tutorial 6 (plunder): a plunder fight (LdPvp) for a fragment of the first building, then
/// collecting the building's resource and rerolling a building skill on the main page. The
/// fragment step keeps its place (IsNext) until its rob list loads (BuildingGuide.BuildSz), the
/// fight step until ControlFight calls NewStep(null) when the plunder fight ends; MainPageUI calls
/// ResDel after a collection and SzSkillUI calls CallDel after a reroll.
/// </summary>
public class PlunderGuide : NewGuide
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
		item.content = Helper.GetLocalizationValue("new_guide_6_0");
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
		item.v3 = new Vector3(-251.0f, -432.0f, 0.0f);
		item.x = 95;
		item.y = 95;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// A fragment of the first building; its rob list loads and BuildingGuide.BuildSz moves on.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/MainPage/buildings/build_1/bottons/frag_1";
		item.IsNext = true;
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The plunder fight (LdPvp); ControlFight moves on when it ends.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/RobFragsPage/uigrid/0/Button";
		item.IsNext = true;
		item.x = 150;
		item.y = 70;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_6_1");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// Back to the building.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_contents/RobFragsPage/mbtnBack";
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// Collecting the building's resource; ResDel moves on once the count-up is done.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/MainPage/buildings/scrollview/uigrid/2/res_1";
		item.IsNext = true;
		item.x = 120;
		item.y = 80;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/MainPage/buildings/build_1/Button_skill";
		item.x = 120;
		item.y = 80;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The reroll button of the building skill page; CallDel moves on after the reply.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/SzSkillUI/buttons1";
		item.IsNext = true;
		item.x = 190;
		item.y = 80;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.LeftDialog;
		item.gender = GuideData.Gender.Gift;
		item.content = Helper.GetLocalizationValue("new_guide_6_2");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The fight step needs the plunder page, so an interrupted tutorial starts again.
		if (NewGuideMain.Instance.Complete_Step > 2)
		{
			NewGuideMain.Instance.Complete_Step = 0;
		}
		MainEvent();
	}

	public override void MainEvent()
	{
		Debug.Log("PlunderGuide");
		// Step 1 only leads to the main page; it is skipped when that page is open.
		if (NewGuideMain.Instance.Complete_Step == 1 && BaseUI.GetLastPageTag() == Tags.mainPage)
		{
			NewGuideMain.Instance.Complete_Step++;
		}
		// The fight step's highlight is left over when the fight moves the step on.
		if (NewGuideMain.Instance.Complete_Step == 4)
		{
			DeleteObj();
		}
		// The fragment, the collection and the skill button are the first building's.
		if (NewGuideMain.Instance.Complete_Step == 2 || NewGuideMain.Instance.Complete_Step == 6)
		{
			BuildingGuide.ShowFirstBuilding();
		}
		MainControl();
	}

	/// <summary>
	/// After the resource collection of step 6.
	/// </summary>
	public void ResDel()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 6 && NewGuideMain.Instance.Complete_Step == 6 && NewGuideMain.Instance.mBtnNext != null)
		{
			NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
		}
	}

	/// <summary>
	/// After the skill reroll of step 8.
	/// </summary>
	public void CallDel()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 6 && NewGuideMain.Instance.Complete_Step == 8 && NewGuideMain.Instance.mBtnNext != null)
		{
			NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
		}
	}

	public override void ExitGuideDel()
	{
		NewGuideMain.Instance.mBtn.gameObject.SetActive(true);
	}

	public override void GuiDe()
	{
		Debug.Log("PlunderGuideEnd");
		NewGuideMain.Instance.ControlEvents();
	}
}
