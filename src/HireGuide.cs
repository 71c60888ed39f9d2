/*
 * Builds the hire tutorial as an ordered list of ten GuideData steps in NewGuideMain and wires
 * this class's handlers into the NewGuide callback slots. Init opens the hire page or the main
 * page depending on the saved Complete_Step, then runs MainEvent at once. MainEvent hands control
 * to the base MainControl. HirePage and DhirePage move the tutorial on through NewStep. GuiDe
 * closes the guide by returning to the main page and calling NewGuideMain.ControlEvents.
 */
using UnityEngine;
using System.Collections.Generic;
public class HireGuide : NewGuide
{

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init()
	{
		//初始化GuideDataList
		NewGuideMain.Instance.GuideDataList = new List<GuideData>();

		// Hooks the main, exit and end handlers into the delegate fields inherited from NewGuide.
		mMainControlDel = MainEvent;
		mExitGuideDel = SuspendedGuideDel;
		mEndDel = GuiDe;
		
		//----------------------------------------------------------数据初始化
		GuideData data = new GuideData ();
		data.direction = GuideData.Direction.Up;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
		// Only this first step sets v3; every other step keeps the default zero vector.
		data.v3= new Vector3(-251, -432, 0);
		data.x = 95;
		data.y = 95;
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.direction = GuideData.Direction.Up;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_contents/MainPage/buildings/scrollview/uigrid/1/kuaihuolin";
		data.x = 464;
		data.y = 332;
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.type = GuideData.Type.LeftDialog;
		data.gender = GuideData.Gender.Gift;
		data.content = Helper.GetLocalizationValue("new_guide_1_0");
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.type = GuideData.Type.LeftDialog;
		data.gender = GuideData.Gender.Gift;
		data.content = Helper.GetLocalizationValue("new_guide_1_1");
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Boy;
		data.content = Helper.GetLocalizationValue("new_guide_1_2");
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		// The four card steps share direction, x, y and IsNext, and differ only in their card
		// path.
		data = new GuideData();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.IsNext = true;
		data.path = "Panel_contents/HirePage/cards/1/";
		data.x = 140;
		data.y = 320;
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.IsNext = true;
		data.path = "Panel_contents/HirePage/cards/2/";
		data.x = 140;
		data.y = 320;
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.IsNext = true;
		data.path = "Panel_contents/HirePage/cards/3/";
		data.x = 140;
		data.y = 320;
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.IsNext = true;
		// Only the fourth card step sets IsSuspended.
		data.IsSuspended = true ;
		data.path = "Panel_contents/HirePage/cards/4/";
		data.x = 140;
		data.y = 320;
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData();
		data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
		data.content = Helper.GetLocalizationValue("new_guide_1_3");
		NewGuideMain.Instance.GuideDataList.Add (data);
		//----------------------------------------------------------
		
		Debug.Log ("HireStart");
		
		// A saved step from 2 to 8 reopens the hire page directly. Any other value, such as 0 or
		// 9, resets the step to 0 and opens the main page.
		if(NewGuideMain.Instance.Complete_Step >= 2 && NewGuideMain.Instance.Complete_Step <= 8)
		{
			HirePage hirepage =(HirePage)BaseUI.OpenFunctionPage (Tags.hirePage);
			hirepage.Initialize();
		}
		else
		{
			NewGuideMain.Instance.Complete_Step = 0;
			MainPageUI MainPage = (MainPageUI)BaseUI.OpenFunctionPage (Tags.mainPage);
			MainPage.Initialize (true);
		}
		
		// Runs the first guide event immediately, after the target page is open.
		MainEvent ();
	}

	public void MainEvent()
	{

		Debug.Log ("HireMain");

		MainControl ();

		// At tutorial 1, step 1, the next button's texture is cleared after MainControl has run.
		if (NewGuideMain.Instance.Complete_tutorial == 1 && NewGuideMain.Instance.Complete_Step == 1 && NewGuideMain.Instance.mBtnNext != null) {
			NewGuideMain.Instance.mBtnNext.GetComponent<UITexture> ().mainTexture = null;
		}

	}

	public void SuspendedGuideDel ()
	{
		Debug.Log ("SuspendedGuideDel_Step"+NewGuideMain.Instance.Complete_Step);
		// The back transform is reactivated only when the guide is suspended at step 9.
		if (NewGuideMain.Instance.Complete_Step == 9) 
		{
			NewGuideMain.Instance.mTran_back.gameObject.SetActive(true);
		}
	}

	public void HirePage()
	{
		// Advances only while tutorial 1 is active and the next button exists; DhirePage has the
		// same body.
		if (NewGuideMain.Instance.Complete_tutorial == 1 && NewGuideMain.Instance.mBtnNext != null) {
			NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
		}
	}

	public void DhirePage()
	{
		if (NewGuideMain.Instance.Complete_tutorial == 1 && NewGuideMain.Instance.mBtnNext != null) {
			NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
		}
	}

	private void GuiDe()
	{
		Debug.Log ("HireEnd");

		// Logs every open page tag before the guide leaves for the main page.
		for(int i = 0;i < BaseUI.pageTagList.Count;i++)
		{
			Debug.Log(BaseUI.pageTagList[i]);
		}

		// Hides the high grade card effect so it does not stay visible over the main page.
		UIManager.Instance.highGradeCardEffect.gameObject.SetActive(false);

		MainPageUI MainPage = (MainPageUI)BaseUI.OpenFunctionPage (Tags.mainPage); 	//主页
		MainPage.Initialize (true);

		NewGuideMain.Instance.ControlEvents();
	}

}
