using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Tutorial 3 (equipping a hero): from the first hero of the main page's line-up to its first
/// equipment place and the equipment picker's add button. HeroBagEquipUI calls AddEquip after a
/// successful change, once the line-up page is open again.
/// </summary>
public class EquipAddGuide : NewGuide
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
		item.content = Helper.GetLocalizationValue("new_guide_3_0");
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

		// The add button of the first equipment place (HeroLineUpUI buttons[0]).
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_contents/HeroLineUpUI/equipTrans0/empty";
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		// The picker's first tile shown: its sections run from five stars (star_level_1) down and hide when empty; it
		// offers the first place's kind (0) less what the line-up wears.
		int star = 5;
		for (; star > 1; star--)
		{
			List<UserEquipment> equips = Helper.GetUserEquipListByStarLevelAndType(0, star);
			Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, equips);
			if (equips.Count > 0)
			{
				break;
			}
		}
		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Up;
		item.path = "Panel_contents/HeroBagEquipUI/box/equip/equip_box/box/uigrid/star_level_" + (6 - star) + "/equip_0";
		item.x = 100;
		item.y = 100;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.Depth;
		item.direction = GuideData.Direction.Down;
		item.path = "Panel_contents/HeroBagEquipUI/box/buttons/Button_replace";
		item.IsNext = true;
		item.x = 192;
		item.y = 74;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_3_1");
		NewGuideMain.Instance.GuideDataList.Add(item);

		if (NewGuideMain.Instance.Complete_Step > 2)
		{
			NewGuideMain.Instance.Complete_Step = 0;
		}
		MainEvent();
	}

	public override void MainEvent()
	{
		Debug.Log("EquipAddGuide");
		if (NewGuideMain.Instance.Complete_Step == 1 && BaseUI.GetLastPageTag() == Tags.mainPage)
		{
			NewGuideMain.Instance.Complete_Step++;
		}
		MainControl();
	}

	public void AddEquip()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 3 && NewGuideMain.Instance.mBtnNext != null)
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
		Debug.Log("EquipAddGuideEnd");
		NewGuideMain.Instance.ControlEvents();
	}
}
