/*
 * Builds the PvP entry page: it shows the player's attack_top value and a plunder section that is
 * gated on the level requirement of the Pvp entry stored under key "2" in GlobalData.PvpList. Each
 * time the object is enabled, OnEnable calls Initialize, which runs the base setup and then
 * RefreshUI. The three click handlers close this page and open the attack, plunder or ranking
 * page. The attack and plunder pages are initialised with their battle type.
 */
using UnityEngine;

public class PvpUI : BaseUI
{
    #region UI
    public UILabel attack_top;
    public UILabel plunder_silver_nor;
    public UILabel plunder_silver_gay;
    #endregion

    private Pvp mPvp;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        Initialize();
    }

    public override void Initialize()
    {
        base.Initialize();
        RefreshUI();
    }

    protected override void RefreshUI()
    {
        attack_top.text = GlobalData.userInfo.attack_top.ToString();

        Transform plunder = transform.Find("Top/jiefujipin");
        Transform nor = plunder.Find("Nor");
        Transform gay = plunder.Find("Gay");

        // The Pvp entry is looked up once and cached. OnClickPlunder reads mPvp without a null
        // check, so it depends on RefreshUI having run first.
        if (mPvp == null)
        {
            mPvp = (Pvp)GlobalData.PvpList["2"];
        }

        // Exactly one of the Nor and Gay children ends up active. For example, with a requirement
        // of 20, a level 15 player sees Gay with the formatted requirement text, while a level 20
        // player sees Nor with their plunder_silver.
        if (GlobalData.userInfo.level < mPvp.require_player_level)
        {
            plunder_silver_gay.text = string.Format(Helper.GetLocalizationValue("pvp_jfjp_kq"), mPvp.require_player_level);
            nor.gameObject.SetActive(false);
            gay.gameObject.SetActive(true);
        }
        else
        {
            plunder_silver_nor.text = GlobalData.userInfo.plunder_silver.ToString();
            nor.gameObject.SetActive(true);
            gay.gameObject.SetActive(false);
        }
    }

    protected void OnClickAttack( GameObject sender)
    {
        Debug.Log(sender.name);
        // The current page is closed before the next page is opened. OpenPage's result is cast to
        // PvpAttackItemUI, so the opened page must carry that component.
        CloseCurrentPage(false, Config.IsDestroy);

        PvpAttackItemUI pvpAttackItemUI = (PvpAttackItemUI)OpenPage(Tags.pvpAttackItemUI, true);
        pvpAttackItemUI.Initialize(ControlFight.BattleType.Pvp, false, false);
    }

    protected void OnClickPlunder( GameObject sender)
    {
        // Repeats the level gate from RefreshUI, so a click below the required level only shows a
        // toast and opens nothing.
        if (GlobalData.userInfo.level < mPvp.require_player_level)
        {
            UIToast.Create(string.Format(Helper.GetLocalizationValue("pvp_nolevel"), mPvp.require_player_level));
            return;
        }

        Debug.Log(sender.name);
        CloseCurrentPage(false, Config.IsDestroy);

        PvpAttackItemUI pvpAttackItemUI = (PvpAttackItemUI)OpenPage(Tags.pvpPlunderItemUI, true);
        pvpAttackItemUI.Initialize(ControlFight.BattleType.JfPvp, false, false);
    }

    protected void OnClickTop( GameObject sender)
    {
        Debug.Log(sender.name);
        CloseCurrentPage(false, Config.IsDestroy);

        OpenPage(Tags.pvpTopUI, true);
    }
}
