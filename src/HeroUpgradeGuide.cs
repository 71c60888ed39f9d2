using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Tutorial 4 (levelling a hero, from player level 3): from the first hero of the main page's
/// line-up to its intensify button and the intensify page's button. The intensify pages call
/// Upgrade after a successful upgrade (HeroBagIntensifyUI also when its result page closes).
/// </summary>
public class HeroUpgradeGuide : NewGuide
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
		item.content = Helper.GetLocalizationValue("new_guide_4_0");
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
		item.v3 = new Vector3(-251.0f, -432.0f, 0.0f);
		item.x = 95;
		item.y = 95;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_1/info_button";
		item.x = 120;
		item.y = 120;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// HeroLineUpUI buttons[6], beside the inheritance button of tutorial 7.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_contents/HeroLineUpUI/Centre/buttons/Button_qianghua";
		item.x = 170;
		item.y = 80;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The intensify button; the step moves on from Upgrade.
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/IntensifyByItemUI/buttons3";
		item.IsNext = true;
		item.x = 190;
		item.y = 80;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_4_1");
		NewGuideMain.Instance.GuideDataList.Add(item);

		if (NewGuideMain.Instance.Complete_Step > 2)
		{
			NewGuideMain.Instance.Complete_Step = 0;
		}
		MainEvent();
	}

	public override void MainEvent()
	{
		Debug.Log("HeroUpgradeGuide");
		if (NewGuideMain.Instance.Complete_Step == 1 && BaseUI.GetLastPageTag() == Tags.mainPage)
		{
			NewGuideMain.Instance.Complete_Step++;
		}
		MainControl();
	}

	public void Upgrade()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 4 && NewGuideMain.Instance.mBtnNext != null)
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
		Debug.Log("HeroUpgradeGuideEnd");
		NewGuideMain.Instance.ControlEvents();
	}
}
