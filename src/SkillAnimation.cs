/*
 * Coroutines that spawn skill-effect prefabs from Resources, place and orient them in the battle
 * UI by side, set their UISkillAnimation playback and wait out its play time. CommonAttack and
 * CommonAttackList wrap CommonSkill and CommonSkillList: they may play the screen flash and show
 * the dimming overlay mHei, start the caster's recoil, wait for the inner coroutine, then hide the
 * overlay. The inner coroutines split play time across combo hits and apply skill1 or skill2
 * damage from mBattleDps to fc of the first entry in mAttackList and mDefendList. All of them work
 * through the shared statics ControlFight.mTileAni and ControlFight.mControlFight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SkillAnimation : SkillPath  {
    /// <summary>
    /// 不透明层级
    /// </summary>
    private const int m_depth = 35;
    
    /// <summary>
    /// 普通攻击动画
    /// A_Skill_attapdp
    /// /// D_Skill_hp
    /// </summary>
    /// <param name="d">参数 :提供ismove 主角色 嗑药X轴移动</param>
    /// <param name="obj">生成对象带BoundUI</param>
    /// <param name="path">prefab 路径</param>
    /// <param name="v3">隔断</param>
    /// <param name="type">计算单双伤害</param>
    /// <param name="Rotation">旋转</param>
    /// <param name="Scale">缩放</param>
    /// <param name="frames">播放速度</param>
    /// <param name="combo">连击断开</param>
    /// <param name="time"></param> 
    public IEnumerator CommonAttack(BoundUI d, BoundUI obj, string path, Vector3 v3,
                                   TileAnimation.Dpstype type, Vector3 Rotation, float Scale,
                                    int frames, int combo, float time, bool Isbool = true, bool IsReversePlay = false, bool IsSkill = false)
    {
        {
            // With Isbool the flash must finish before the overlay appears; with false no overlay
            // is turned on here, yet it is still turned off after the skill.
            if (Isbool)
            {
                yield return StartCoroutine(ControlFight.mTileAni.SplashScreen());
                // Keeps the overlay's RGB and sets alpha to 200/255, about 0.78.
                ControlFight.mTileAni.mHei.color = new Color(ControlFight.mTileAni.mHei.color.r, ControlFight.mTileAni.mHei.color.g, ControlFight.mTileAni.mHei.color.b, 200.0f / 255.0f);
                ControlFight.mTileAni.mHei.gameObject.SetActive(true);
            }
        }

        //动画后坐
        if (d != null)
        {
            // Recoil is started without waiting, so it runs alongside the effect.
            StartCoroutine(ControlFight.mTileAni.HeroJoggle(d.gameObject, d.IsAttack));
        }
        // Waits for the whole skill, including the one-second tail at the end of CommonSkill, so
        // the overlay stays up until then.
        yield return StartCoroutine(CommonSkill(d, obj, path, v3, type, Rotation, Scale, frames, combo, IsReversePlay, IsSkill, time));
        ControlFight.mTileAni.mHei.gameObject.SetActive(false);
    }

    /// <summary>
    /// 单个攻击动画
    /// </summary>
    /// <param name="obj">所属对象</param>
    /// <param name="parent">父对象</param>
    /// <param name="v3">局部偏移</param>
    /// <param name="path">文件路径</param>
    /// <param name="Rotation">局部角度</param>
    /// <param name="Scale">缩放</param>
    /// <param name="frames">播放速度</param>
    /// <returns></returns>
    public IEnumerator Play(GameObject obj, GameObject parent, bool Isbool, Vector3 v3, string path, Vector3 Rotation, float Scale = 1f, int frames = 20, bool isReverse = false)
    {
        //0.1初始化
        UISprite Skill = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<UISprite>();
        // The prefab at path must carry a UISprite at its root and a UISkillAnimation, since both
        // are used directly.
        Skill.depth = m_depth;
        //0.2生成子类
        if (parent == null)
        {
            // Without a parent the effect goes under the shared mDps container.
            Skill.transform.parent = ControlFight.mTileAni.mDps.transform;
        }
        else
        {
            Skill.transform.parent = parent.transform;
        }

        //0.3设置生成位置
        if (obj != null)
        {
            // The offset is added to obj's local position but applied in the new parent's space;
            // e.g. obj at (100,0,0) with v3 (0,20,-8) gives (100,20,-8).
            Skill.transform.localPosition = obj.transform.localPosition + v3;
        }
        else
        {
            Skill.transform.localPosition = v3;
        }

        //0.4设置角度
        Quaternion Euler;
        if (Isbool)
        {
            // A zero Y becomes -180 and the result is negated, so Rotation.y 0 gives Y 180 and
            // Rotation.y 90 gives Y -90; without Isbool, Y is forced to 0.
            float RotationY = Rotation.y != 0 ? Rotation.y : -180;
            Euler = Quaternion.Euler(new Vector3(Rotation.x, -RotationY, Rotation.z));
        }
        else
        {
            Euler = Quaternion.Euler(new Vector3(Rotation.x, 0, Rotation.z));
        }
        Skill.transform.localRotation = Euler;

        //1添加动画
        UISkillAnimation Animation = Skill.gameObject.GetComponent<UISkillAnimation>();

        //2播放动画
        Animation.scale = Scale;
        Animation.framesPerSecond = frames;
        Animation.isDestroy = true;
        Animation.isReverse = isReverse;
        //3减去偏移
        float time = Animation.GetPlayTime();

        Debug.Log(time);
        // The coroutine ends after one full play time, as reported after the scale and frame rate
        // were set.
        yield return CommAnimation.WaitForSeconds(time);
    }

    /// <summary>
    /// 技能播放动画器(适合技能0,1，2,3
    /// </summary>
    /// <param name="d"></param>
    /// <param name="obj"></param>
    /// <param name="path"></param>
    /// <param name="v3"></param>
    /// <param name="type"></param>
    /// <param name="Rotation"></param>
    /// <param name="Scale"></param>
    /// <param name="frames"></param>
    /// <param name="combo"></param>
    /// <param name="timed"></param>
    /// <returns></returns>
    public IEnumerator CommonSkill(BoundUI d, BoundUI obj, string path, Vector3 v3,
                                TileAnimation.Dpstype type, Vector3 Rotation, float Scale = 3f,
                                int frames = 20, int combo = 1, bool IsReversePlay = false, bool IsSkill = false, float timed = 0)
    {
        //0动画播放哪边
        bool Isbool = d == null ? true : d.IsAttack;

        Debug.Log(path );
        //0.1初始化
        UISprite Skill = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<UISprite>();
        // Isbool is d.IsAttack, or true when d is null; it picks the facing below and which
        // mBattleDps fields supply damage.
        Skill.depth = m_depth;
        //0.2生成子类
        Skill.transform.parent = ControlFight.mTileAni.mDps.transform;
       
        //0.3设置生成位置
        if (obj != null)
        {
            Skill.transform.localPosition = obj.transform.localPosition + v3;
        }
        else
        {
            Skill.transform.localPosition = v3;
        }
        Debug.Log("Skill.transform.localPosition" + Skill.transform.localPosition + ",Isbool" + Isbool);
        //0.3设置角度
        bool iis;
        // A nonzero Rotation.y flips the side flag: Isbool true with Y 0 gives Y -180; Isbool
        // false with Y 90 gives Y 90; Isbool true with Y 90 gives Y 0. Unlike Play, Y is not
        // negated.
        if (Rotation.y != 0)
        {
            iis = !Isbool;
        }
        else
        {
            iis = Isbool;
        }
        Quaternion Euler;
        if (iis)
        {
            float RotationY = Rotation.y != 0 ? Rotation.y : -180;
            Euler = Quaternion.Euler(new Vector3(Rotation.x, RotationY, Rotation.z));
        }
        else
        {
            Euler = Quaternion.Euler(new Vector3(Rotation.x, 0, Rotation.z));
        }
        Skill.transform.localRotation = Euler;

        //1添加动画
        UISkillAnimation Animation;
        Animation = Skill.gameObject.GetComponent<UISkillAnimation>();
        Animation.isReverse = IsReversePlay;

        //2播放动画
        Animation.scale = Scale;
        // Frame rate is raised to at least 15: 10 becomes 15, 20 stays 20.
        frames = frames > 15 ? frames : 15;
        Animation.framesPerSecond = frames;
        Animation.isDestroy = true;

        //3减去偏移
        float time = Animation.GetPlayTime() / (combo * 1.0f);

        // Damage for any type other than skill1 or skill2 stays 0, so no hit point change or
        // number is shown for it.
        int attack = 0; int defend = 0;
        //4判断是否是单双伤害
        if (type == TileAnimation.Dpstype.skill1)
        {
            // The caster's side picks the attack_skill_* or defend_skill_* pair; "attack" is later
            // applied to the head of mAttackList and "defend" to the head of mDefendList.
            if (Isbool)//先攻打
            {
                attack = ControlFight.mTileAni.mBattleDps.attack_skill_attack_dps1;
                defend = ControlFight.mTileAni.mBattleDps.attack_skill_defend_dps1;
            }
            else
            {
                attack = ControlFight.mTileAni.mBattleDps.defend_skill_attack_dps1;
                defend = ControlFight.mTileAni.mBattleDps.defend_skill_defend_dps1;
            }
        }
        else if (type == TileAnimation.Dpstype.skill2)
        {
            if (Isbool)//先攻打
            {
                attack = ControlFight.mTileAni.mBattleDps.attack_skill_attack_dps2;
                defend = ControlFight.mTileAni.mBattleDps.attack_skill_defend_dps2;
            }
            else
            {
                attack = ControlFight.mTileAni.mBattleDps.defend_skill_attack_dps2;
                defend = ControlFight.mTileAni.mBattleDps.defend_skill_defend_dps2;
            }
        }

        //5时间偏移
        if (combo == 1)
        {
            // time here is play time over combo, e.g. 2 s and combo 4 wait 0.5 s before each hit;
            // only a single hit has timed subtracted, so 2 s with timed 0.5 waits 1.5 s.
            time -= timed;
        }
        //6总共血量
        int intAttack = ControlFight.mControlFight.mAttackList[0].fc + attack; int intDefend = ControlFight.mControlFight.mDefendList[0].fc + defend;
        //7平均血量
        attack = Mathf.RoundToInt((attack / (combo * 1.0f)));
        // Totals were taken before rounding so the last hit lands exactly on them. Example: defend
        // -100, combo 3, fc 100: each share rounds to -33, the first two hits bring fc to 34, the
        // last sets fc to 0 and shows -34.
        defend = Mathf.RoundToInt((defend / (combo * 1.0f)));
        //8播放动画
        for (int i = 0; i < combo; i++)
        {
            // The wait comes before each hit, so the first hit lands one interval after the effect
            // starts.
            yield return CommAnimation.WaitForSeconds(time);
            //动画方位
            if (obj != null)
            {
                // With obj null the hits still wait, but no movement, shake, fc change or label
                // update happens.
                Debug.Log("attack" + attack + "Isbool" + Isbool + "IsSkill" + IsSkill);
                //主角色后退与静止2
                if (Isbool)//当攻打时候
                {
                    // Knock-back runs only when the side being hit takes negative damage (defend
                    // while attacking, attack while defending) and IsSkill is false.
                    if (defend < 0 && !IsSkill)//防守对象为主角的时候 & 没有技能
                    {
                        StartCoroutine(ControlFight.mTileAni.HeroMoveX(obj));
                    }
                }
                else//当被攻打
                {
                    if (attack < 0 && !IsSkill)
                    {
                        Debug.Log("attackattack");
                        StartCoroutine(ControlFight.mTileAni.HeroMoveX(obj));
                    }
                }
                //伤害显示
                StartCoroutine(ControlFight.mTileAni.HeroSj(obj, 0.47f));//再这里抖动
                //显示攻击方血量打击方
                if (attack != 0)
                {
                    // A negative fc is reset to 0 before the share is added; the final hit ignores
                    // the running value and sets fc to the total captured before the loop, showing
                    // the remaining difference.
                    if (ControlFight.mControlFight.mAttackList[0].fc < 0)
                    {
                        ControlFight.mControlFight.mAttackList[0].fc = 0;
                    }
                    if (i == combo - 1)
                    {
                        attack = intAttack - ControlFight.mControlFight.mAttackList[0].fc;
                        Debug.Log("End" + attack);
                        ControlFight.mControlFight.mAttackList[0].fc = intAttack;
                    }
                    else
                    {
                        ControlFight.mControlFight.mAttackList[0].fc += attack;
                    }
                    StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mAttackUI, attack, -10, true));
                    // The label shows fc after this hit's change.
                    ControlFight.mTileAni.mAttackUI.Hp.text = ControlFight.mControlFight.mAttackList[0].fc + "";
                }

                //显示防守方血量受打击
                if (defend != 0)
                {
                    if (ControlFight.mControlFight.mDefendList[0].fc < 0)
                    {
                        ControlFight.mControlFight.mDefendList[0].fc = 0;
                    }
                    if (i == combo - 1)
                    {
                        defend = intDefend - ControlFight.mControlFight.mDefendList[0].fc;
                        ControlFight.mControlFight.mDefendList[0].fc = intDefend;
                    }
                    else
                    {
                        ControlFight.mControlFight.mDefendList[0].fc += defend;
                    }
                    StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mDefendUI, defend, -10, true));
                    ControlFight.mTileAni.mDefendUI.Hp.text = ControlFight.mControlFight.mDefendList[0].fc + "";
                }
            }
        }
        // A one-second tail after the last hit, which delays the caller's overlay hide.
        yield return CommAnimation.WaitForSeconds(1f);//技能播放完成时间
    }


    /// <summary>
    /// 技能播放动画器(适合技能0,1，2,3
    /// </summary>
    /// <param name="d"></param>
    /// <param name="obj"></param>
    /// <param name="path"></param>
    /// <param name="v3"></param>
    /// <param name="type"></param>
    /// <param name="List"></param>
    /// <param name="Scale"></param>
    /// <param name="frames"></param>
    /// <param name="combo"></param>
    /// <param name="time"></param>
    /// <param name="Isbool"></param>
    /// <returns></returns>
    public IEnumerator CommonAttackList(BoundUI d, BoundUI obj, string path, Vector3 v3,
                                   TileAnimation.Dpstype type, List<string> List,float Scale,
                                    int frames = 20, int combo = 1, bool Isbool = true, bool IsReversePlay = false, float time = 0)
    {
        {
            // Same sequence as CommonAttack, except that a frame name list is forwarded and no
            // IsSkill flag is passed on.
            if (Isbool)
            {
                yield return StartCoroutine(ControlFight.mTileAni.SplashScreen());
                ControlFight.mTileAni.mHei.color = new Color(ControlFight.mTileAni.mHei.color.r, ControlFight.mTileAni.mHei.color.g, ControlFight.mTileAni.mHei.color.b, 200.0f / 255.0f);
                ControlFight.mTileAni.mHei.gameObject.SetActive(true);
            }
        }

        //动画后坐
        if (d != null)
        {
            StartCoroutine(ControlFight.mTileAni.HeroJoggle(d.gameObject,d.IsAttack));
        }
        yield return StartCoroutine(CommonSkillList(d, obj, path, v3, type, List, Scale , frames, combo, IsReversePlay,time));
        // Hidden after the skill whether or not the overlay was shown above.
        ControlFight.mTileAni.mHei.gameObject.SetActive(false);
    }


    /// <summary>
    /// 技能播放动画器(适合技能0,1，2,3
    /// </summary>
    /// <param name="d"></param>
    /// <param name="obj"></param>
    /// <param name="path"></param>
    /// <param name="v3"></param>
    /// <param name="type"></param>
    /// <param name="list"></param>
    /// <param name="Scale"></param>
    /// <param name="frames"></param>
    /// <param name="combo"></param>
    /// <param name="timed"></param>
    /// <returns></returns>
    public IEnumerator CommonSkillList(BoundUI d, BoundUI obj, string path, Vector3 v3,
                                TileAnimation.Dpstype type, List<string> list, float Scale = 3f,
                                int frames = 20, int combo = 1, bool IsReversePlay = false,float timed = 0)
    {
        //0动画播放哪边
        bool Isbool = d == null ? true : d.IsAttack;

        //0.1初始化
        UISprite Skill = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<UISprite>();
        // Unlike CommonSkill, the effect is parented under obj when given, so v3 is relative to
        // obj; rotation comes only from the side, and frame rate is not raised to 15.
        Skill.depth = m_depth;
        //0.2生成子类
        if (obj != null)
        {
            Skill.transform.parent = obj.transform;
        }
        else
        {
            Skill.transform.parent = ControlFight.mTileAni.mDps.transform;
        }

        //0.3设置生成位置
        Skill.transform.localPosition = v3;

        //0.3设置角度
        Quaternion Euler = Quaternion.Euler(new Vector3(0, 0, 0));

        // The caster's side faces Y -180; the other side keeps the identity rotation.
        if (Isbool)
        {
            Euler = Quaternion.Euler(new Vector3(0, -180, 0));
        }

        Skill.transform.localRotation = Euler;

        //1添加动画
        UISkillAnimation Animation;
        Animation = Skill.gameObject.GetComponent<UISkillAnimation>();

        Animation.isReverse = IsReversePlay;
        //2播放动画
        Animation.scale = Scale;
        Animation.framesPerSecond = frames;
        Animation.isDestroy = true;
        // A null list leaves the prefab's own FrameList in place.
        if (list!= null)
        {
            Animation.FrameList = list;
        }

        //3减去偏移
        float time = Animation.GetPlayTime() / (combo * 1.0f);


        // No totals are captured here, so the rounding loss stays: defend -100 over combo 3
        // applies -33 three times, -99 in all.
        int attack = 0; int defend = 0;
        //4判断是否是单双伤害
        if (type == TileAnimation.Dpstype.skill1)
        {
            if (Isbool)//先攻打
            {
                attack = ControlFight.mTileAni.mBattleDps.attack_skill_attack_dps1;
                defend = ControlFight.mTileAni.mBattleDps.attack_skill_defend_dps1;
            }
            else
            {
                attack = ControlFight.mTileAni.mBattleDps.defend_skill_attack_dps1;
                defend = ControlFight.mTileAni.mBattleDps.defend_skill_defend_dps1;
            }
            Debug.Log("mBattleDps.attack_skill_attack_dps1" + ControlFight.mTileAni.mBattleDps.attack_skill_attack_dps1);
            Debug.Log("mBattleDps.attack_skill_defend_dps1" + ControlFight.mTileAni.mBattleDps.attack_skill_defend_dps1);
            Debug.Log("mBattleDps.defend_skill_attack_dps1" + ControlFight.mTileAni.mBattleDps.defend_skill_attack_dps1);
            Debug.Log("mBattleDps.defend_skill_defend_dps1" + ControlFight.mTileAni.mBattleDps.defend_skill_defend_dps1);
        }
        else if (type == TileAnimation.Dpstype.skill2)
        {
            if (Isbool)//先攻打
            {
                attack = ControlFight.mTileAni.mBattleDps.attack_skill_attack_dps2;
                defend = ControlFight.mTileAni.mBattleDps.attack_skill_defend_dps2;
            }
            else
            {
                attack = ControlFight.mTileAni.mBattleDps.defend_skill_attack_dps2;
                defend = ControlFight.mTileAni.mBattleDps.defend_skill_defend_dps2;
            }
        }
       
        //5时间偏移
        if (combo == 1)
        {
            // Same single-hit timing offset as in CommonSkill.
            time -= timed;
        }
        //6连击平均血量
        attack = Mathf.RoundToInt((attack / (combo * 1.0f)));
        defend = Mathf.RoundToInt((defend / (combo * 1.0f)));
        Debug.Log( "attack"+attack+",defend"+defend);
        //8播放动画
        for (int i = 0; i < combo; i++)
        {
            yield return CommAnimation.WaitForSeconds(time);
            Debug.Log("attack" + attack);
            //主角色后退与静止2
            if (obj != null)
                StartCoroutine(ControlFight.mTileAni.HeroJoggle(obj.gameObject, !Isbool));

            //伤害显示
            if (obj != null)
                StartCoroutine(ControlFight.mTileAni.HeroSj(obj,0.47f));//再这里抖动
            // HP numbers pop on obj itself rather than on mAttackUI or mDefendUI, while fc and
            // both labels still change even when obj is null.
            if (attack != 0)
            {
                if (obj != null)
                    StartCoroutine(ControlFight.mTileAni.ShowHP(obj, attack, -10, true));
                // The reset to 0 happens before adding, so after a hit fc can be negative and
                // shown that way: fc 20 plus -33 shows -13 until the next hit resets it.
                if (ControlFight.mControlFight.mAttackList[0].fc < 0 )
                {
                    ControlFight.mControlFight.mAttackList[0].fc = 0;
                }
                ControlFight.mControlFight.mAttackList[0].fc += attack;
                ControlFight.mTileAni.mAttackUI.Hp.text = ControlFight.mControlFight.mAttackList[0].fc + "";
            }

            //显示防守方血量受打击
            if (defend != 0)
            {
                if (obj != null)
                    StartCoroutine(ControlFight.mTileAni.ShowHP(obj, defend, -10, true));
                if (ControlFight.mControlFight.mDefendList[0].fc < 0)
                {
                    ControlFight.mControlFight.mDefendList[0].fc = 0;
                }
                ControlFight.mControlFight.mDefendList[0].fc += defend;
                ControlFight.mTileAni.mDefendUI.Hp.text = ControlFight.mControlFight.mDefendList[0].fc + "";
            }
        }
        // Half-second tail after the last hit.
        yield return CommAnimation.WaitForSeconds(0.5f);//技能播放完成时间
    }

    /// <summary>
    /// Unlike CommonAttack the flash always plays and the recoil starts before the overlay shows; d
    /// and obj are dereferenced directly, so both must be non-null.
    /// </summary>
    public IEnumerator FengleiSkillAttack(BoundUI d, BoundUI obj, bool Isbool)
    {
        yield return StartCoroutine(ControlFight.mTileAni.SplashScreen());
        StartCoroutine(ControlFight.mTileAni.HeroJoggle(d.gameObject, Isbool));
        ControlFight.mTileAni.mHei.color = new Color(ControlFight.mTileAni.mHei.color.r, ControlFight.mTileAni.mHei.color.g, ControlFight.mTileAni.mHei.color.b, 200.0f / 255.0f);
        ControlFight.mTileAni.mHei.gameObject.SetActive(true);
        yield return StartCoroutine(FengleiSkill(obj, Isbool));
        ControlFight.mTileAni.mHei.gameObject.SetActive(false);
    }

    /// <summary>
    /// 风雷技能
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="Isbool"></param>
    /// <returns></returns>
    public IEnumerator FengleiSkill(BoundUI obj, bool Isbool)
    {
        //0初始化
        UISprite Skill = (Instantiate(Resources.Load("Battle/Skill/Prefabs/Skill_leifeng")) as GameObject).GetComponent<UISprite>();
        // Fixed prefab, parented under obj at (0,0,-8), 25 fps, scale 2.5.
        Skill.depth = m_depth;
        Skill.transform.parent = obj.transform;
        Skill.transform.localPosition = new Vector3(0, 0, -8);
        //2添加动画
        UISkillAnimation Animation = Skill.gameObject.GetComponent<UISkillAnimation>();

        //1播放动画
        Animation.framesPerSecond = 25;
        Animation.scale = 2.5f;
        Animation.isDestroy = true;

        float time = Animation.GetPlayTime();
        //动画方位
        //技能
        for (int i = 0; i < 4; i++)
        {
            //主角色后退与静止
            StartCoroutine(ControlFight.mTileAni.HeroJoggle(obj.gameObject, !Isbool));

            //伤害显示
            StartCoroutine(ControlFight.mTileAni.HeroSj(obj,0.47f));
            StartCoroutine(ControlFight.mTileAni.HpShow(obj, 88, -10, true));
            // Each of the four hits fires its recoil, shake and number first, then waits one full
            // play time, so hits occur at 0, t, 2t and 3t and the coroutine ends at 4t; no fc is
            // changed.
            yield return CommAnimation.WaitForSeconds(time);
        }
    }
    /// <summary>
    /// 太极技能
    /// </summary>
    /// <returns></returns>
    public IEnumerator TaijiSkill()
    {
        //0图片资源
        UISprite Skill = (Instantiate(Resources.Load("Battle/Skill/Prefabs/taijiSkill")) as GameObject).GetComponent<UISprite>();
        Skill.depth = m_depth;
        
        // Fixed placement under mDps at (4,121,-8), tilted -37 degrees about Z, 15 fps, scale 4;
        // the coroutine waits one play time.
        Skill.transform.parent = ControlFight.mTileAni.mDps.transform;
        Quaternion Euler = Quaternion.Euler(new Vector3(0, 0, -37f));
        Skill.transform.localPosition = new Vector3(4f, 121, -8);
        Skill.transform.localRotation = Euler;
        //添加动画
        UISkillAnimation Animation = Skill.gameObject.GetComponent<UISkillAnimation>();

        //1播放动画
        Animation.framesPerSecond = 15;
        Animation.scale = 4;
        Animation.isDestroy = true;
        float time = Animation.GetPlayTime();
        yield return CommAnimation.WaitForSeconds(time);
    }

    /// <summary>
    /// 在选人时候播放选人的动画
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="ISbool"></param>
    /// <param name="Scale"></param>
    /// <param name="frames"></param>
    /// <param name="depth"></param>
    /// <returns></returns>
    public IEnumerator PlaySkill(GameObject obj, string path, bool ISbool =true,float Scale = 1f, int frames = 30,int depth =35)
    {
        //0初始化
        UISprite Skill = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<UISprite>();
        // Uses the depth argument rather than m_depth.
        Skill.depth = depth;
        Skill.transform.parent = obj.transform;

        if (ISbool)
        {
            // Y 180 is the same rotation as the -180 used by the other methods.
            Quaternion Euler = Quaternion.Euler(new Vector3(0, 180, 0));
            Skill.transform.localRotation = Euler;
        }
        else
        {
             Skill.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        // Assigning transform.parent keeps the world scale, so the local scale is reset to one
        // after the reparent.
        Skill.transform.localScale = Vector3.one;

        Skill.transform.localPosition = new Vector3(0, 0, -8);
        //添加动画
        UISkillAnimation Animation = Skill.gameObject.GetComponent<UISkillAnimation>();

        //1播放动画
        Animation.scale = Scale;
        Animation.isDestroy = true;
        Animation.framesPerSecond = frames;

        float time = Animation.GetPlayTime();

        yield return CommAnimation.WaitForSeconds(time);//技能播放完成时间
    }
    /// <summary>
    /// 重生
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="isbool"></param>
    /// <returns></returns>
    public IEnumerator RebirthSkill(GameObject obj,bool isbool)
    {
        GameObject d = null;
        if (isbool)
        {
            // The effect's parent is the head background of the side chosen by isbool.
            d = ControlFight.mTileAni.mAttackUI.HeadBg;
        }else
        {
            d = ControlFight.mTileAni.mDefendUI.HeadBg;
        }
        Vector3 v3 = new Vector3(0,20,-8);
        // With zero rotation, Play turns the effect to Y 180 when isbool is true and 0 otherwise;
        // it sits at obj's local position in the head background's space, or at the origin when
        // obj is null.
        yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.Play(obj,d,isbool,Vector3.zero, "Battle/Skill/Prefabs/Skill_fuhuo",Vector3.zero,1.95f,10,false));
    }


    #region 技能资源类型


    /// <summary>
    /// 资源类型
    /// </summary>
    public enum Type
    {
        L_apdp,
        A_apdp,
        LA_apdp,
        A_apdp_R_hp,
        D_hp,
        L_equip,
        C_apdp,
        A_equip,
        R_Hero,
        P_apdp,
        RA_apdp,
        R_apdp,
        RAll_Hero,
        R_Skill,
        C_Skill,
    }
    #endregion
}
