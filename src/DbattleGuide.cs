using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// One-off guide after the first lost fight at a defence stage, once tutorials 0-7 are done: it
/// points at the stage card's defence mark (the path is given by the caller) and explains it.
/// Ending it adds one to Complete_tutorial, so it never runs again.
/// </summary>
public class DbattleGuide : NewGuide
{
	public void Init(string path)
	{
		this.mMainControlDel = new VoidDel(this.MainEvent);
		this.mExitGuideDel = new VoidDel(this.ExitGuideDel);
		this.mEndDel = new VoidDel(this.GuiDe);
		NewGuideMain.Instance.GuideDataList = new List<GuideData>();

		GuideData item = new GuideData();
		item.type = GuideData.Type.LeftDialog;
		item.gender = GuideData.Gender.Gift;
		item.content = Helper.GetLocalizationValue("new_guide_8_0");
		NewGuideMain.Instance.GuideDataList.Add(item);

		// Dialog and highlight together; x and y 0 take the size from the mark's collider.
		item = new GuideData();
		item.type = GuideData.Type.LeftDepth;
		item.gender = GuideData.Gender.Gift;
		item.direction = GuideData.Direction.Down;
		item.content = Helper.GetLocalizationValue("new_guide_8_1");
		item.path = path;
		NewGuideMain.Instance.GuideDataList.Add(item);

		item = new GuideData();
		item.type = GuideData.Type.RightDialog;
		item.gender = GuideData.Gender.Boy;
		item.content = Helper.GetLocalizationValue("new_guide_8_2");
		NewGuideMain.Instance.GuideDataList.Add(item);

		NewGuideMain.Instance.Complete_Step = 0;
		MainEvent();
	}

	public override void MainEvent()
	{
		Debug.Log("DbattleGuide");
		MainControl();
	}

	public override void ExitGuideDel()
	{
		NewGuideMain.Instance.mBtn.gameObject.SetActive(true);
	}

	public override void GuiDe()
	{
		Debug.Log("DbattleGuideEnd");
		DeleteObj();
	}
}
