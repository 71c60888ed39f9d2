/*
 * Fills the player stat strip with attack, defense and a "current/max" count. Awake caches the
 * labels found under the "shuxing" child, sets the icon sprite and clears the inherited isRefresh
 * flag. Initialize takes attack and defense from GetAPandDP, and the cap from the Level entry
 * keyed by the player's level as a string.
 */
using UnityEngine;

public class PvpUinfoFunctionsUI : BaseUI
{
    protected UILabel ap;
    protected UILabel dp;
    protected UILabel shiqi;
    protected UISprite icon;
    public TweenPosition mTweenPosition;

    protected override void Awake()
    {
        if (this.mTweenPosition == null)
        {
            this.mTweenPosition = this.gameObject.GetComponent<TweenPosition>();
        }
        base.Awake();

        Transform shuxing = thisTrans.Find("shuxing");

        icon = shuxing.Find("food/icon").GetComponent<UISprite>();
        icon.spriteName = "money_4";

        
        ap = shuxing.Find("ap/Label").GetComponent<UILabel>();
        dp = shuxing.Find("dp/Label").GetComponent<UILabel>();
        shiqi = shuxing.Find("food/Label").GetComponent<UILabel>();

        isRefresh = false;
    }

    public override void Initialize()
    {
        // Index 0 of the returned array is shown as attack and index 1 as defense.
        int[] peijinzhi = GlobalData.userInfo.GetAPandDP;
        ap.text = peijinzhi[0].ToString();
        dp.text = peijinzhi[1].ToString();

        Level userlevel = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];
        shiqi.text = GlobalData.userInfo.shiqi_count + "/" + userlevel.max_shiqi_count;
    }

    protected override void RefreshUI()
    {
        base.RefreshUI();

        UserInfo userInfo = GlobalData.userInfo;

        Level userlevel = (Level)GlobalData.LevelList[userInfo.level.ToString()];

        // When wheat_count equals the level's max_wheat_count, isRefresh is cleared and the labels
        // are left unchanged. Otherwise they are rewritten from attack_count, defense_count and
        // shiqi_count, giving for example "3/10".
        if (userInfo.wheat_count == userlevel.max_wheat_count)
        {
            isRefresh = false;
            return;
        }
        else
        {
            ap.text = GlobalData.userInfo.attack_count.ToString();
            dp.text = GlobalData.userInfo.defense_count.ToString();

            shiqi.text = GlobalData.userInfo.shiqi_count + "/" + userlevel.max_shiqi_count;
        } 
    }
}
