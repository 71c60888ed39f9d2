/*
 * Drives the animation and draw order of one hero card in battle. Start saves each widget's NGUI
 * depth, so SetDepth can lift them all by 7 and ResetDepth can put them back; both need Start to
 * have run first. YieldSetAnimatorState turns an AniType into a trigger name through GetType. It
 * then either freezes the Animator or fires that trigger, and an overload waits before doing so.
 * IsAttack picks the side, which selects both the hero data list and the particle effect used by
 * Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 绑定到英雄UI面板上，控制英雄动画
/// </summary>
public class BoundUI : UpdateHeroInfo
{
    public const string Stop = "Stop";
    public const string Nor = "Nor";
    public const string Rotate = "Rotate";
    public const string Buff = "Buff";
    public const string GongJi = "GongJi";
    public const string ShouJi = "ShouJi";
    public const string MoFa = "MoFa";
    /// <summary>
    /// Static, so every BoundUI shares one buff sound source; PlaySound's result is stored back
    /// here for the next call.
    /// </summary>
    public static AudioSource audiobuff;
    public GameObject Obj;//父类
    public UILabel Level;
    public UILabel HeroName;
    public UILabel Hp;
    public UITexture Hero;
    public UISprite Sx;
    public UITexture Bg;
    public UISprite SjBg;
    public UILabel PlayerName;
    public UILabel[] HeroNum;
    public GameObject HeadBg;
    public UISprite[] mStars;
    public UIPanel mPanel;
    public bool IsAttack;//是否是攻击英雄
    public Animator mAnimator;//动画管理

    /// <summary>
    /// 动作状态
    /// </summary>
    public enum AniType
    {
        Stop,
        Nor,
        Rotate,
        Buff,
        GongJi,
        ShouJi,
        MoFa,
    }
    /// <summary>
    /// 深度调整
    /// </summary>
    List<int> ListDepth;
    public HeroData GetHeroData
    {
        get
        {
            // Only the first hero in the chosen side's list is returned.
            if (IsAttack)//1.进攻 2.防守       
                return ControlFight.mControlFight.mAttackList[0];
            else
                return ControlFight.mControlFight.mDefendList[0];
        }
    }
    /// <summary>
    /// Depths are stored in a fixed order: Hero, Level, HeroName, Hp, Sx, Bg, then one per star, so
    /// star i sits at index 6 + i. With three stars the list holds nine entries, and mStars must
    /// not change length afterwards.
    /// </summary>
    void Start()
    {
        ListDepth = new List<int>();
        ListDepth.Add(Hero.depth);
        ListDepth.Add(Level.depth);
        ListDepth.Add(HeroName.depth);
        ListDepth.Add(Hp.depth);
        ListDepth.Add(Sx.depth);
        ListDepth.Add(Bg.depth);
        for (int i = 0; i < mStars.Length; i++)
        {
            ListDepth.Add(mStars[i].depth);
        }
    }
    public void SetDepth()
    {
        // Each depth is computed from the saved value, so calling SetDepth twice still lifts by 7
        // and not 14; a saved depth of 3 becomes 10.
        Hero.depth = ListDepth[0] + 7;
        Level.depth = ListDepth[1] + 7;
        HeroName.depth = ListDepth[2] + 7;
        Hp.depth = ListDepth[3] + 7;
        Sx.depth = ListDepth[4] + 7;
        Bg.depth = ListDepth[5] + 7;
        for (int i = 0; i < mStars.Length; i++)
        {
            mStars[i].depth = ListDepth[6 + i] + 7;
        }
    }
    public void ResetDepth()
    {
        Hero.depth = ListDepth[0];
        Level.depth = ListDepth[1];
        HeroName.depth = ListDepth[2];
        Hp.depth = ListDepth[3];
        Sx.depth = ListDepth[4];
        Bg.depth = ListDepth[5];
        for (int i = 0; i < mStars.Length; i++)
        {
            mStars[i].depth = ListDepth[6 + i];
        }
    }
    /// <summary>
    /// 动画类型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    string GetType(AniType type)
    {
        string ss;
        // Any value without a matching case yields an empty string.
        switch (type)
        {
            case AniType.Stop:
                ss = Stop;
                break;
            case AniType.Nor:
                ss = Nor;
                break;
            case AniType.Rotate:
                ss = Rotate;
                break;
            case AniType.Buff:
                ss = Buff;
                break;
            case AniType.GongJi:
                ss = GongJi;
                break;
            case AniType.ShouJi:
                ss = ShouJi;
                break;
            case AniType.MoFa:
                ss = MoFa;
                break;
            default:
                ss = string.Empty;
                break;
        }
        return ss;
    }
    public IEnumerator YieldSetAnimatorState(float time, AniType type)
    {
        yield return CommAnimation.WaitForSeconds(time);
        // Runs the single-argument overload after the delay and waits for it to finish.
        yield return StartCoroutine(YieldSetAnimatorState(type));
    }
    /// <summary>
    /// 控制动画状态
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public IEnumerator YieldSetAnimatorState(AniType type)
    {
        // The Animator is switched off first so Stop leaves it frozen; every other type turns it
        // back on before setting its trigger.
        mAnimator.enabled = false;
        string name = GetType(type);
        Debug.Log("Obj" + Obj.transform.parent.name + "name" + name);
        // Both branches wait one fixed update before the coroutine ends.
        if (type == AniType.Stop)
        {
            mAnimator.enabled = false;
            yield return CommAnimation.WaitForFixedUpdate();
        }
        else
        {
            mAnimator.enabled = true;
            mAnimator.SetTrigger(name);
            yield return CommAnimation.WaitForFixedUpdate();
        }
    }
    public void PlayAudiobuff()
    {
        audiobuff = ControlFight.PlaySound(audiobuff, transform, "Sound/effect/jiaxie");
    }
    public void Play()
    {
        // The effect path and its numeric argument both follow IsAttack.
        if (IsAttack)
            AttackAnimation.PlayParticle("Effect1/Per/Red_Card_chuxian", 5);
        else
            AttackAnimation.PlayParticle("Effect1/Per/Bule_Card_chuxian", 6);
    }
    public void PlayEnd()
    {
        // Returns the card to the Nor trigger.
        StartCoroutine(YieldSetAnimatorState(AniType.Nor));
    }
}
