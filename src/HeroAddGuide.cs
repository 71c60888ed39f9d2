using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Tutorial 2 (putting the hired hero in the line-up): from the main page's empty line-up slot to
/// the hero picker and its add button. HeroBagLineUpUI calls AddHero after a successful change.
/// </summary>
public class HeroAddGuide : NewGuide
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
		item.content = Helper.GetLocalizationValue("new_guide_2_0");
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
		item.v3 = new Vector3(-251.0f, -432.0f, 0.0f);
		item.x = 95;
		item.y = 95;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The second line-up place, empty for a new player.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_2/plus_button";
		item.x = 120;
		item.y = 120;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The picker's first tile shown: its sections run from five stars (star_level_1) down and hide when empty, so it
		// is the first of the best idle hero's section.
		int grade = 1;
		foreach (UserHero uh in Helper.GetUserHeroListByType(0))
		{
			grade = Mathf.Max(grade, uh.hero.grade);
		}
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_contents/HeroBagLineUpUI/box/hero/hero_box/box/uigrid/star_level_" + (6 - grade) + "/hero_0";
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The add button; the step moves on from AddHero once the server has taken the change.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/HeroBagLineUpUI/box/buttons/Button_replace";
		item.IsNext = true;
		item.x = 192;
		item.y = 74;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_2_1");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The picker steps need the page the slot opens, so an interrupted tutorial starts again.
		if (NewGuideMain.Instance.Complete_Step > 2)
		{
			NewGuideMain.Instance.Complete_Step = 0;
		}
		MainEvent();
	}

	public override void MainEvent()
	{
		Debug.Log("HeroAddGuide");
		// Step 1 only leads to the main page; it is skipped when that page is open.
		if (NewGuideMain.Instance.Complete_Step == 1 && BaseUI.GetLastPageTag() == Tags.mainPage)
		{
			NewGuideMain.Instance.Complete_Step++;
		}
		MainControl();
	}

	public void AddHero()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 2 && NewGuideMain.Instance.mBtnNext != null)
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
		Debug.Log("HeroAddGuideEnd");
		NewGuideMain.Instance.ControlEvents();
	}
}
