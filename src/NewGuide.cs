/*
 * Base behaviour that every guide step runs through. MainControl reads the GuideData at
 * Complete_Step from NewGuideMain and shows a dialog panel, a highlighted copy of a UI control, or
 * both. Depth clones the target's collider into the overlay panel mObjList[2], layers it above a
 * sized highlight and wires the original's click handler onto it, while SetJiantou places mJiantou
 * beside it. NewStep, run by clicks, removes the copy, advances Complete_Step and then shows the
 * next step, pauses, or finishes through CleanData. State is shared through the NewGuideMain
 * singleton, plus ListObj for the copies.
 */
using System.Collections.Generic;
using UnityEngine;
public class NewGuide:MonoBehaviour
{
    /// <summary>
    /// Called by CleanData once the guide finishes; when null, the virtual GuiDe runs instead.
    /// </summary>
    protected VoidDel mEndDel;
    /// <summary>
    /// Called by NewStep to show the next step; when null, the virtual MainEvent runs instead.
    /// </summary>
    protected VoidDel mMainControlDel;
    /// <summary>
    /// Called by NewStep after a step marked IsSuspended; when null, the virtual ExitGuideDel runs
    /// instead.
    /// </summary>
    protected VoidDel mExitGuideDel;
    public delegate void VoidDel();
    /// <summary>
    /// Copies created by Depth. NewStep removes one when it is clicked, and DeleteObj destroys
    /// whatever remains.
    /// </summary>
    public List<GameObject> ListObj = new List<GameObject>();

    // 添加高亮框尺寸
    Vector2 Sise = new Vector2( 41,41 );
    /// <summary>
    /// Each call first clears mGuideData and mBtnNext, so they stay null for dialog and Tip steps;
    /// only Depth sets them again.
    /// </summary>
    public void MainControl()
    {
        
        NewGuideMain.Instance.mGuideData = null;
        NewGuideMain.Instance.mBtnNext = null;
        NewGuideMain.Instance.mJiantou.gameObject.SetActive( false );
        Debug.Log( "NewGuideMain.Instance.Isbool" + NewGuideMain.Instance.Isbool );
        // 如果没有开启引导
        if ( NewGuideMain.Instance.Isbool == false )
        {
            NewGuideMain.Instance.mBtn.gameObject.SetActive( false );
            return;
        }

        

        NewGuideMain.Instance.mBtn.gameObject.SetActive( true );
       
        Debug.Log( "GuideDataList:" + NewGuideMain.Instance.GuideDataList.Count );
        // Complete_Step is used directly as the index, so it must lie within GuideDataList when
        // this runs.
        GuideData data = NewGuideMain.Instance.GuideDataList[NewGuideMain.Instance.Complete_Step];
        // 如果配置表有此步骤
        if ( data != null)
        {
            NewGuideMain.Instance.IsGuideIng = true;
            Debug.Log("index" + NewGuideMain.Instance.Complete_Step + ",type" + data.type);
            // The step type's integer value picks which panels ShowTab turns on.
            this.ShowTab( (int)data.type);
            if ( data.type == GuideData.Type.LeftDialog || data.type == GuideData.Type.RightDialog)
            {
                // 如果是对话框
                Dialog( data );
            }
            else if (data.type == GuideData.Type.Depth)
            {
                // 高亮引导
                Depth( data );
            }
            else if (data.type == GuideData.Type.LeftDepth || data.type == GuideData.Type.RightDepth)
            {
                // 如果有对话框,处理对话框
                Dialog( data );
                // 高亮引导
                if (data.direction != GuideData.Direction.No)
                {
                    Depth(data);
                }
                else
                {
                    // With direction No there is no copy to click. Tip only places the highlight,
                    // and the dialog button, which Dialog shows for this case, advances the step.
                    Tip(data);
                }
            }
            else
            {

                Debug.LogError( "NewGuideError" );
            }

        }
    }

    public void Dialog( GuideData data)
    {
        // LeftDepth and RightDepth reuse dialog panels 0 and 1. Any other type uses its own
        // integer value as the index into mObjList.
        int idex_tab = (int)data.type;
        if(data.type == GuideData.Type.LeftDepth)
        {
            idex_tab = 0;
        }else if ( data.type == GuideData.Type.RightDepth )
        {
            idex_tab = 1;
        }
        UILabel mLabel = NewGuideMain.Instance.mObjList[idex_tab].transform.Find("content").GetComponent<UILabel>();
        mLabel.text = data.content;
        Transform Lan =  NewGuideMain.Instance.mObjList[idex_tab].transform.Find("gitf");
        Transform Lv =  NewGuideMain.Instance.mObjList[idex_tab].transform.Find("boy");
        // Any gender other than Boy shows the gitf child.
        if (data.gender == GuideData.Gender.Boy)
        {
            Lv.gameObject.SetActive(true);
            Lan.gameObject.SetActive(false);
        }
        else
        {
            Lv.gameObject.SetActive(false);
            Lan.gameObject.SetActive(true);
        }

   
        UIButton mbtn = NewGuideMain.Instance.mObjList[idex_tab].transform.Find( "Button" ).GetComponent<UIButton>();
        mbtn.Data = data;
        // Clearing first leaves NewStep as the only click handler on the shared dialog button.
        UIEventListener.Get(mbtn.gameObject).onClick = null;
        UIEventListener.Get( mbtn.gameObject ).onClick = NewStep;
        // Highlight steps with a direction hide the button, so the step advances by clicking the
        // copy instead.
        if (( data.type == GuideData.Type.LeftDialog) || ( data.type == GuideData.Type.RightDialog) || (data.direction == GuideData.Direction.No))
        {
            mbtn.gameObject.SetActive(true);
        }
        else
        {
            mbtn.gameObject.SetActive(false);
        }
    }

    public void Tip(GuideData data)
    {
        
        NewGuideMain.Instance.mJiantou.gameObject.SetActive( false );

        Transform CopyObject = NewGuideMain.Instance.mMain.transform.Find( data.path );
        Debug.Log( data.path );
        Vector3 pos = CopyObject.transform.localPosition;
    
        // mDepth is parented next to the target to take its local position, then moved under
        // mObjList[2]. Unity keeps the world position when parent is assigned, so the highlight
        // stays over the target.
        NewGuideMain.Instance.mDepth.transform.parent = CopyObject.transform.parent;
        NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3( pos.x, pos.y,-1 );
        NewGuideMain.Instance.mDepth.transform.localRotation = CopyObject.transform.localRotation;
        UIWidget depth_tiu = NewGuideMain.Instance.mDepth.GetComponent<UIWidget>();
        depth_tiu.width = data.x;
        depth_tiu.height = data.y;
        NewGuideMain.Instance.mDepth.center = new Vector3( data.x, data.y, NewGuideMain.Instance.mDepth.center.z );
        // 设置高亮变量
        NewGuideMain.Instance.mDepth.transform.parent = NewGuideMain.Instance.mObjList[2].transform;
        // A non-zero v3 overrides the position with coordinates local to mObjList[2]; Vector3.zero
        // means no override.
        if (data.v3 != Vector3.zero)
        {
            NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3(data.v3.x, data.v3.y, -1);
        }

    }

    public void Depth( GuideData data)
    {

        Transform CopyObject = NewGuideMain.Instance.mMain.transform.Find( data.path );
        Debug.Log( data.path );
        // 找到碰撞框
        BoxCollider b = NGUITools.FindInParents<BoxCollider>(CopyObject.gameObject);
        // 克隆碰撞框
        BoxCollider delet = Object.Instantiate( b ) as BoxCollider;
        // Clearing scrollView stops drags on the copy from moving the original list.
        UIDragScrollView Dr = delet.GetComponent<UIDragScrollView>();
        if (Dr != null)
        {
            Dr.scrollView = null;
        }
    

        int depth = 0;
        // 设置克隆框的层级为父亲的层级
        Transform fun = b.transform;

      
          // Walks up from the original collider to the first UIPanel, which gives the depth for the highlight
          // panel. If no panel is found, depth 2 is used.
          while (true)
        {
            UIPanel funDepth = fun.GetComponent<UIPanel>();
            if (funDepth != null)
            {
                depth = funDepth.depth;
                break;
            }
            else
            {
               
                    fun = fun.transform.parent;
                if (fun == null)
                {
                    depth = 2;
                    break;
                }
            }
        }
        
        // 碰撞框有panle ，破坏，让背景板 有高亮
        UIPanel panlst = delet.gameObject.GetComponent<UIPanel>();
        if (panlst != null)
        {
             Object.DestroyObject(panlst);
        }
      
        int DepthBig = NewGuideMain.Instance.mDepth.GetComponent<UITexture>().depth;
        // 获取所有的组件，设置层级为当前的基本增大层级
        Component[] all = delet.transform.GetComponentsInChildren(typeof(UIWidget), true);
        // Example: with the highlight texture at depth 10, a copied widget at depth 3 becomes 13,
        // so the copied widgets are shifted above the texture's depth.
        foreach (UIWidget item in all)
        {
            item.depth += DepthBig;
        }

        Debug.Log("data.v3 " + data.v3);
        Vector3 pos = b.transform.localPosition;
        delet.transform.parent = b.transform.parent;
        // z of -2 puts the copy in front of the highlight at -1. Scale is reset before the copy
        // moves under mObjList[2], which keeps its world placement.
        delet.transform.localPosition = new Vector3( pos.x, pos.y, -2);
        delet.transform.localRotation = b.transform.localRotation;
        delet.transform.localScale = Vector3.one;
        delet.center = new Vector3( delet.center.x, delet.center.y, NewGuideMain.Instance.mDepth.center.z - 10 );
        // 设置高亮变量
        delet.transform.parent = NewGuideMain.Instance.mObjList[2].transform;
        // Tracked so that NewStep or DeleteObj can destroy it later.
        this.ListObj.Add( delet.gameObject );

        NewGuideMain.Instance.mDepth.gameObject.SetActive( true );
        NewGuideMain.Instance.mDepth.transform.parent = b.transform.parent;
        // The highlight is centred on the original collider: its local position plus the
        // collider's center offset.
        NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3( pos.x +b.center.x ,pos.y+ b.center.y, -1);
        NewGuideMain.Instance.mDepth.transform.localRotation = b.transform.localRotation;
        UIWidget depth_ti = NewGuideMain.Instance.mDepth.GetComponent<UIWidget>();
        NewGuideMain.Instance.mDepth.size = delet.size;
        // With no configured size, the highlight takes the collider's size and writes it back into
        // data, so SetJiantou and later visits to this step use it. For example, a 120 by 80
        // collider sets data.x to 120 and data.y to 80.
        if ((data.x == 0) && (data.y == 0))
        {
            depth_ti.width = (int)NewGuideMain.Instance.mDepth.size.x;
            depth_ti.height = (int)NewGuideMain.Instance.mDepth.size.y;
            data.x = depth_ti.width;
            data.y = depth_ti.height;
            NewGuideMain.Instance.mDepth.center = new Vector3(delet.center.x, delet.center.y, NewGuideMain.Instance.mDepth.center.z);
        }
        else
        {
            depth_ti.width = data.x;
            depth_ti.height = data.y;
            NewGuideMain.Instance.mDepth.center = new Vector3(data.x, data.y, NewGuideMain.Instance.mDepth.center.z);
        };

        // 改变引导的层级
        UIPanel panle_g = NewGuideMain.Instance.mDepth.gameObject.GetComponent<UIPanel>();
        // The highlight panel takes the depth found for the target's panel, or 2 when there is
        // none.
        panle_g.depth = depth;
        
        // 设置高亮变量
        NewGuideMain.Instance.mDepth.transform.parent = NewGuideMain.Instance.mObjList[2].transform;


        UIButton mBtn = delet.GetComponent<UIButton>();
        // A copy without a UIButton gets one, so NewStep and Next have a button to act on. An
        // existing one takes the original's Data.
        if (mBtn == null)
        {
            mBtn = delet.gameObject.AddComponent<UIButton>();
        }
        else
        {
            mBtn.Data = b.GetComponent<UIButton>().Data;
        }

        // When the button has no tweenTarget, a UITexture at DepthBig + 20 is added to the copy.
        if ( mBtn.tweenTarget == null )
        {
            UITexture Do =  delet.gameObject.AddComponent<UITexture>();
            Do.depth = DepthBig + 20;
        }

        // Stored for NewStep, which checks this step's type, IsDelete and IsSuspended, and for
        // Next, which clicks mBtnNext.
        NewGuideMain.Instance.mGuideData = data;
        NewGuideMain.Instance.mBtnNext = mBtn;
        // Gives the copy's GameObject the original's name.
        mBtn.name = b.name;
        // 设置调整 
        if (data.v3 != Vector3.zero)
        {
            // v3 moves both the copy and the highlight in mObjList[2] coordinates, the highlight
            // again offset by the collider center.
            delet.transform.localPosition = new Vector3(data.v3.x, data.v3.y, -2);
            NewGuideMain.Instance.mDepth.transform.localPosition = new Vector3(data.v3.x + b.center.x, data.v3.y + b.center.y, -1);
        }

        NewGuideMain.Instance.mJiantou.gameObject.SetActive( true );

        UIScrollView UIDrag = delet.transform.GetComponent<UIScrollView>();
        if (UIDrag != null)
        {
            Object.Destroy(UIDrag);
        }
        
        
        // Passing b.center shifts mJiantou by the same offset as the highlight.
        SetJiantou( delet.gameObject, data, b.center );

        // 添加事件
        UIEventListener.Get( mBtn.gameObject ).onClick += UIEventListener.Get(b.gameObject).onClick;
        // 添加下一步事件
        if ( !data.IsNext )
        {
            // Added after the original's handler, so the copied action runs before NewStep removes
            // the copy and moves on.
            UIEventListener.Get( mBtn.gameObject ).onClick += NewStep;
        }
    }
    /// <summary>
    /// 挂机或者切换页面是讲所有的画面隐藏
    /// </summary>
    public void SetHiddenGameObj()
    {
        // Only these three are hidden; the tab panels and any copies stay as they are.
        NewGuideMain.Instance.mJiantou.gameObject.SetActive( false );
        NewGuideMain.Instance.mDepth.gameObject.SetActive( false );
        NewGuideMain.Instance.mBtn.gameObject.SetActive( false );
    }

    /// <param name="CopyObject">高亮的物体</param>
    /// <param name="data">高亮配置</param>
    void SetJiantou( GameObject CopyObject, GuideData data ,Vector3 Move)
    {
        // Example for Up: a copy at y 0 with data.y 100 and no center offset puts mJiantou at y 0
        // + 50 + 41 = 91, rotated 270 degrees. The other directions mirror this on their own side
        // and axis.
        if ( data.direction == GuideData.Direction.Up )
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 270 ) );
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3( CopyObject.transform.localPosition.x +Move.x, CopyObject.transform.localPosition.y + data.y / 2 + Sise.y+ Move.y, -1 );
        }
        else if ( data.direction == GuideData.Direction.Down )
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 90 ) );
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3( CopyObject.transform.localPosition.x + Move.x, CopyObject.transform.localPosition.y - data.y / 2 - Sise.y+ Move.y, -1 );
        }
        else if ( data.direction == GuideData.Direction.Left )
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3( CopyObject.transform.localPosition.x - data.x / 2 - Sise.x+ Move.x, CopyObject.transform.localPosition.y+ Move.y, -1 );
        }
        else if ( data.direction == GuideData.Direction.Right )
        {
            NewGuideMain.Instance.mJiantou.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 180 ) );
            NewGuideMain.Instance.mJiantou.transform.localPosition = new Vector3( CopyObject.transform.localPosition.x + data.x / 2 + Sise.x+ Move.x, CopyObject.transform.localPosition.y+ Move.y, -1 );
        }
    }

    public void NewStep( GameObject obj )
    {
       
        // A null obj skips the cleanup but still advances the step.
        if ( obj != null )
        {
            UIButton Btn = obj.GetComponent<UIButton>();
            if ( NewGuideMain.Instance.mGuideData != null )
            {
                // Only highlight steps own a copy. mGuideData stays null for dialogs, so dialog
                // buttons are never destroyed here.
                if ( ( NewGuideMain.Instance.mGuideData.type == GuideData.Type.Depth ) || ( NewGuideMain.Instance.mGuideData.type == GuideData.Type.LeftDepth ) || ( NewGuideMain.Instance.mGuideData.type == GuideData.Type.RightDepth ) )
                {

                    if ( NewGuideMain.Instance.mGuideData.IsDelete == false )
                    {
                        Debug.Log( this.ListObj.Count );
                        this.ListObj.Remove( obj );

                        Object.DestroyObject( obj );
                        Debug.Log( this.ListObj.Count );
                    }
                    else
                    {
                        // With IsDelete the copy stays on screen but disabled.
                        Btn.isEnabled = false;
                    }


                }

            }
          
        }
        // The step is counted before any branch, so a suspended step later resumes at the
        // following index.
        NewGuideMain.Instance.Complete_Step++;
        Debug.Log( "NewGuideMain.Instance.index" + NewGuideMain.Instance.Complete_Step );
        // 如果是引导完毕
        Debug.Log( "NewGuideMain.Instance.GuideDataList.Count" + NewGuideMain.Instance.GuideDataList.Count );
        // Example: InheriteGuide's list has 10 entries, so leaving index 9 makes Complete_Step 10
        // and the guide ends.
        if ( NewGuideMain.Instance.Complete_Step >= NewGuideMain.Instance.GuideDataList.Count )
        {
            Debug.Log( "CleanData" );
            this.CleanData();
        }
        else if ( NewGuideMain.Instance.mGuideData == null )
        {
            Debug.Log( "MainControl" );
            if ( this.mMainControlDel != null )
                this.mMainControlDel( );
            else
                this.MainEvent( );
        }
        else if ( !NewGuideMain.Instance.mGuideData.IsSuspended )
        {
            Debug.Log( "MainControl" );
            if ( this.mMainControlDel != null )
                this.mMainControlDel( );
            else
                this.MainEvent( );
        }else
        {
            // A suspended step hides the guide UI without showing the next step; Complete_Step
            // already points past it for whoever resumes.
            Debug.Log( "Clear" );
            this.HideAll();
            if ( this.mExitGuideDel != null )
                this.mExitGuideDel( );
            else
                this.ExitGuideDel( );
        }
    }

    public virtual void MainEvent()
    {
        
    }

    public virtual void GuiDe()
    {

    }

    public virtual void ExitGuideDel()
    {

    }

    /// <summary>
    /// 隐藏所有
    /// </summary>
    public void HideAll()
    {
        // Copies and mDepth are parented under mObjList[2], so hiding the panels hides them too.
        for (int i = 0; i < NewGuideMain.Instance.mObjList.Length; i++)
        {
            NewGuideMain.Instance.mObjList[i].gameObject.SetActive(false);
        }

        NewGuideMain.Instance.mTran_back.gameObject.SetActive(false);
        NewGuideMain.Instance.mJiantou.gameObject.SetActive(false);
       
        NewGuideMain.Instance.mBtn.gameObject.SetActive( false );
    }

    public void CleanData()
    {
        NewGuideMain.Instance.mGuideData = null;
        NewGuideMain.Instance.mBtnNext = null;

        NewGuideMain.Instance.GuideDataList.Clear();
        HideAll();


        // With Isbool false, MainControl and UpPage do nothing until ControlEvents sets it again.
        NewGuideMain.Instance.Isbool = false;

        NewGuideMain.Instance.mJiantou.gameObject.SetActive( false );
        // Setting IsGuideIng to false also hides mTran_back through the setter.
        NewGuideMain.Instance.IsGuideIng = false;
        NewGuideMain.Instance.Complete_Step = 0;
     
        NewGuideMain.Instance.mType = NewGuideMain.Type.NoGuide; // 更换状态

        // Complete_tutorial is raised before mEndDel runs, so an end handler that calls
        // ControlEvents starts the following guide.
        NewGuideMain.Instance.Complete_tutorial = NewGuideMain.Instance.Complete_tutorial + 1;
        Debug.Log("TuiChuYinDao");
        if (this.mEndDel != null)
            this.mEndDel();
        else
            this.GuiDe();
    }
    // 删除无用的物体
    public void DeleteObj()
    {
        // The count is taken once and the front item is removed on each pass, so every tracked
        // copy is destroyed. Unity carries out the destruction at the end of the frame.
        for ( int i = this.ListObj.Count ; i > 0; i-- )
        {
            Object.DestroyObject( this.ListObj[0].gameObject );
            this.ListObj.RemoveAt( 0 );
        }
        this.ListObj.Clear();
        NewGuideMain.Instance.mTran_back.gameObject.SetActive( false );
        NewGuideMain.Instance.mJiantou.gameObject.SetActive( false );
        NewGuideMain.Instance.mBtn.gameObject.SetActive( false );
    }

    // 显示这个剧情对话
    public void ShowTab(int inde)
    {
        for (int i = 0; i < NewGuideMain.Instance.mObjList.Length; i++)
        {
            NewGuideMain.Instance.mObjList[i].gameObject.SetActive(false);
        }

        // 0 and 1 show one dialog panel, 2 shows the overlay alone, and 3 and 4 show a dialog
        // panel together with the overlay. Any other value leaves all panels hidden.
        if(inde == 0)
        {
            NewGuideMain.Instance.mObjList[0].gameObject.SetActive(true);
        }else if(inde == 1)
        {
            NewGuideMain.Instance.mObjList[1].gameObject.SetActive(true);
        }else if( inde == 2)
        {
            NewGuideMain.Instance.mObjList[2].gameObject.SetActive(true);
        }else if (inde == 3)
        {
            NewGuideMain.Instance.mObjList[0].gameObject.SetActive(true);
            NewGuideMain.Instance.mObjList[2].gameObject.SetActive(true);
        }else if (inde == 4)
        {
            NewGuideMain.Instance.mObjList[1].gameObject.SetActive(true);
            NewGuideMain.Instance.mObjList[2].gameObject.SetActive(true);
        }
        



    }



}
