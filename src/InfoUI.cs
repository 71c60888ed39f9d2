/*
 * Dialog whose first button closes this page, reopens the previous page and re-initializes the
 * cached main page with false; its handler is added each time the page is enabled.
 */
using UnityEngine;

//信息弹出对话框，现在只有提示错误代码用
//在这个对话框中加载图片和文字，并指明图片和文字的位置
public class InfoUI : BaseUI
{
    public InfoUI() { }
        

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }




    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage();
        MainPageUI mainUI = (MainPageUI)cachedtagUITable[Tags.mainPage];
        mainUI.Initialize(false);
    }
}
