/*
 * Sets up and drives a ten-step guide on the shared NewGuideMain singleton. Init fills
 * GuideDataList with dialog and highlight steps, points the base class's three delegates at this
 * class's handlers, then shows the step that Complete_Step indexes. NewStep in the base class
 * moves forward through mMainControlDel into MainEvent. The step at index 7 pauses the guide until
 * Inherite is called, and the step at index 4 advances only through Next.
 */
using System.Collections.Generic;
using UnityEngine;
public class InheriteGuide:NewGuide
{
    public InheriteGuide()
    {
    }

    public void Init()
    {
        // The delegates must be set before MainEvent runs, because NewStep and CleanData call
        // through them and fall back to the base class's empty virtual methods when they are null.
        this.mMainControlDel = new VoidDel(this.MainEvent);
        this.mExitGuideDel = new VoidDel(this.ExitGuideDel);
        this.mEndDel = new VoidDel(this.GuiDe);
        // A new list replaces any earlier guide's steps. Entries are read back by position, so the
        // order of the Add calls below is the step order that Complete_Step counts through.
        NewGuideMain.Instance.GuideDataList = new List<GuideData>();
        GuideData item = new GuideData();
        item.type = GuideData.Type.RightDialog;
        item.gender = GuideData.Gender.Gift;
        item.content = Helper.GetLocalizationValue("new_guide_7_1");
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.direction = GuideData.Direction.Up;
        item.type = GuideData.Type.Depth;
        item.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
        // A non-zero v3 makes Depth and Tip place the highlight at these coordinates inside the
        // overlay panel instead of at the target's own position.
        item.v3 = new Vector3(-251.0f, -432.0f, 0.0f);
        item.x = 95;
        item.y = 95;
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.type = GuideData.Type.Depth;
        item.direction = GuideData.Direction.Down;
        item.x = 120;
        item.y = 120;
        item.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_1/info_button";
        NewGuideMain.Instance.GuideDataList.Add(item);

        item = new GuideData();
        item.type = GuideData.Type.Depth;
        item.direction = GuideData.Direction.Up;
        item.path = "Panel_contents/HeroLineUpUI/Centre/buttons/Button_chuancheng";
        item.x = 170;
        item.y = 80;
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.type = GuideData.Type.Depth;
        item.direction = GuideData.Direction.Up;
        item.path = "Panel_contents/InheritPage/Centre/Card_2";
        // IsNext keeps Depth from adding NewStep to the copy's click, so this step advances only
        // when Next is called.
        item.IsNext = true;
        item.x = 290;
        item.y = 500;
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.type = GuideData.Type.Depth;
        item.direction = GuideData.Direction.Up;
        item.path = "Panel_contents/HeroBagInheritUI/box/skill/skill_box/box/uigrid/hero_0";
        item.x = 100;
        item.y = 100;
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.type = GuideData.Type.Depth;
        item.direction = GuideData.Direction.Down;
        item.x = 192;
        item.y = 74;
        item.path = "Panel_contents/HeroBagInheritUI/box/buttons/Button_replace";
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.type = GuideData.Type.Depth;
        item.direction = GuideData.Direction.Down;
        item.x = 190;
        item.y = 80;
        item.path = "Panel_contents/InheritPage/Centre/Button_chuancheng";
        // IsSuspended makes NewStep hide the guide and call ExitGuideDel after this click.
        // Complete_Step is left at 8 until Inherite resumes the guide.
        item.IsSuspended = true;
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.type = GuideData.Type.RightDialog;
        item.gender = GuideData.Gender.Gift;
        item.content = Helper.GetLocalizationValue("new_guide_7_2");
        NewGuideMain.Instance.GuideDataList.Add(item);
        item = new GuideData();
        item.type = GuideData.Type.LeftDialog;
        item.gender = GuideData.Gender.Boy;
        item.content = Helper.GetLocalizationValue("new_guide_7_3");
        NewGuideMain.Instance.GuideDataList.Add(item);


        // Shows the step at the current Complete_Step, which is not zero when the guide resumes
        // partway through.
        MainEvent();
        
        
    }

    public void Next()
    {
        // mBtnNext is set only by Depth and cleared by MainControl, so this advances only while a
        // highlight step is on screen.
        if ( NewGuideMain.Instance.mBtnNext != null)
            NewStep( NewGuideMain.Instance.mBtnNext.gameObject );
    }

    public void MainEvent()
    {
        Debug.Log( "InheriteGuide" );
        // At step 1 with the main page as the last page, the button_1 step is skipped:
        // Complete_Step becomes 2 and the info_button step shows.
        if (NewGuideMain.Instance.Complete_Step == 1 && BaseUI.GetLastPageTag () == Tags.mainPage) {
            NewGuideMain.Instance.Complete_Step++;
        } else if (NewGuideMain.Instance.Complete_Step == 7) {
            // Entering step 7 destroys the copies left by earlier highlight steps before the new
            // highlight is built.
            DeleteObj ();
        }
        MainControl ();
    }

    private void ExitGuideDel()
    {
        // Runs after the suspended step at index 7 is clicked. HideAll has just hidden mBtn, and
        // this shows it again.
        NewGuideMain.Instance.mBtn.gameObject.SetActive( true );
    }
    private void GuiDe()
    {
        // CleanData raises Complete_tutorial before calling this, so ControlEvents looks for the
        // guide after this one.
        Debug.Log( "InheriteGuideEnd" );
        // 引导结束
        NewGuideMain.Instance.ControlEvents();
        
    }
    public void Inherite()
    {
        // Resumes only from the pause at step 8: the remaining copies are destroyed and the dialog
        // at index 8 is shown.
        if ((NewGuideMain.Instance.Complete_tutorial == 7) && (NewGuideMain.Instance.Complete_Step == 8))
        {
            DeleteObj();
            MainControl();
        }
        // Clearing IsGuideIng also hides mTran_back through its setter. It lets ControlEvents take
        // its branch for a guide that is not running.
        NewGuideMain.Instance.IsGuideIng = false;
        NewGuideMain.Instance.ControlEvents ();

    }
}
