/*
 * Adds intensify and inherit shortcuts to the hero detail page. Each shortcut closes the hero bag
 * and this page, then opens its target page for selectedUserHero. Both buttons appear only once
 * the new-player guide has ended.
 */
using UnityEngine;

/// <summary>
/// 我的武将查看武将细节的UI页面
/// </summary>
public class HeroDetailUITwo : BaseHeroDetail
{


    protected override void OnEnable()
    {
        base.OnEnable();
        // buttons[1] leads to the item-based intensify page and buttons[2] to the inheritance
        // page; the handlers are attached each time the page is enabled.
        UIEventListener.Get(buttons[1]).onClick += OnIntensifyAction;

        UIEventListener.Get(buttons[2]).onClick += OnQianXiuAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Initialize()
    {
        // Both shortcut buttons stay hidden while the guide is running, so a guided player cannot
        // leave this page for intensify or inherit. Visibility is set before base.Initialize runs.
        if (NewGuideMain.Instance.IsGuideEnd)
        {
            buttons[1].gameObject.SetActive(true);
            buttons[2].gameObject.SetActive(true);
        }
        else
        {
            buttons[1].gameObject.SetActive(false);
            buttons[2].gameObject.SetActive(false);
        }
        base.Initialize();
    }

    /// <summary>
    /// 英雄详细页面传承按钮
    /// 英雄详细页面->传承
    /// </summary>
    void OnQianXiuAction(GameObject sender)
    {
        BaseUI.ClosePage(Tags.heroBagPage, false, Config.IsDestroy);
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);

        InheriteUI ui = BaseUI.OpenPage(Tags.inheritPage, true) as InheriteUI;
        ui.Initialize(null, selectedUserHero);
    }

    /// <summary>
    /// 英雄详细页面强化按钮
    /// 英雄详细页面->强化
    /// </summary>
    void OnIntensifyAction(GameObject sender)
    {
        BaseUI.ClosePage(Tags.heroBagPage, false, Config.IsDestroy);
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);

        // The intensify page is opened with false and then activated explicitly before Initialize,
        // unlike the inherit page, which is opened with true.
        IntensifyByItemUI ui = BaseUI.OpenPage(Tags.intensifyByItemUI, false) as IntensifyByItemUI;
        ui.gameObject.SetActive(true);

        ui.Initialize(IntensifyByItemUI.IntensifyType.HERO, selectedUserHero, null);
    }
}
