/*
 * Shows a VIP level-up popup. Awake caches the two level labels. OnEnable wires the black
 * background and the button to close the page, and OnDisable unwires them. Initialize scales the
 * page in from zero and fills in the old and new level text plus one row for each description
 * segment of the new level. Closing runs the optional OnPageClose callback and then hides the
 * object instead of destroying it.
 */
using UnityEngine;
using System;


public class VipLevelUpPage : BaseUI
{
    public delegate void VoidDeleage();

    #region 对象属性
    private UILabel vip_ago;
    private UILabel vip_later;
    private UILabel label_1;
    private UILabel label_2;
    private UILabel label_4;
    private UILabel label_5;
    public VoidDeleage OnPageClose;
    #endregion

    protected override void Awake()
    {
        base.Awake();

        Transform boxs = thisTrans.Find("boxs");

        vip_ago = thisTrans.Find("vip_ago").GetComponent<UILabel>();
        vip_later = thisTrans.Find("vip_later").GetComponent<UILabel>();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Handlers are added with += on every enable and removed in OnDisable, so each
        // reopen keeps one call per click.
        UIEventListener.Get(thisTrans.Find("Background_black").gameObject).onClick += OnClosePageAction;
        UIEventListener.Get(thisTrans.Find("Button").gameObject).onClick += OnClosePageAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UIEventListener.Get(thisTrans.Find("Background_black").gameObject).onClick -= OnClosePageAction;
        UIEventListener.Get(thisTrans.Find("Button").gameObject).onClick -= OnClosePageAction;
    }

    public void Initialize(int preLv,int curLv)
    {
        
        Debug.Log("NewGuideMain.Instance.Isbool" + NewGuideMain.Instance.Isbool + "NewGuideMain.Instance.IsGuideIng" +NewGuideMain.Instance.IsGuideIng);
        // While the guide is running, its Isbool flag is cleared before the popup animates in.
        if (NewGuideMain.Instance.IsGuideIng)
        {
            NewGuideMain.Instance.Isbool = false;
        }
        // Scale is set to zero first so the 0.2 second tween grows the page from nothing to full
        // size, even when a hidden page is reopened.
        this.thisTrans.localScale = Vector3.zero;     
        TweenScale.Begin(gameObject, 0.2f, Vector3.one);

        vip_ago.text = "VIP" + preLv;
        vip_later.text = "VIP" + curLv;
        VipLevel preVip = (VipLevel)GlobalData.viplevelList[preLv + "_1"];
        VipLevel curVip = (VipLevel)GlobalData.viplevelList[curLv + "_1"];
        VipLevel vip = (VipLevel)GlobalData.viplevelList[curLv + "_1"];

        // The new level's localized description is split on '-'. For example, a text with three
        // parts fills rows 1, 2 and 3 under boxs/uigrid, while every other row stays hidden by the
        // loop below.
        string[] descArr = Helper.GetLocalizationValue(vip.content_key).Split('-');
        Transform table = base.transform.Find("boxs/uigrid").GetComponent<Transform>();
        foreach (Transform t in table)
            t.gameObject.SetActive(false);
        for (int i = 0; i < descArr.Length; i++)
        {
            Transform lab = table.Find((i + 1 )+ "").GetComponent<Transform>();
            lab.gameObject.SetActive(true);
            lab.Find("1").GetComponent<UILabel>().text = descArr[i];
        }
    }

    void OnVIPDetailAction(GameObject sender)
    {
        OpenFunctionPage(Tags.vipPage);

        base.gameObject.SetActive(false);
    }

    public void OnClosePageAction(GameObject sender)
    {
        // OnPageClose is optional; with no subscriber the page only hides itself.
        if (OnPageClose != null)
            OnPageClose();

        base.gameObject.SetActive(false);
    }
}
