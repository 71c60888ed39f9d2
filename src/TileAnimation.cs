/*
 * Drives the per-round battle presentation between one attacking and one defending hero panel.
 * FightAnimation is the round coroutine. It refreshes the cards and plays an entrance for any side
 * whose index changed since the last round. It then rebuilds both panels through InitFightInfo and
 * plays, in order, restraint, first skills, a normal attack and second skills before telling
 * ControlFight to advance. DpsHp applies the stored BattleDps values to the first entries of
 * ControlFight's attack and defend lists and moves a side's index on when its value drops to zero
 * or below. ResurgenceHero moves those indices back when heroes are revived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileAnimation : CommAnimation
{
    public BoundUI mAttackUI;
    public BoundUI mDefendUI;
    public UILabel[] mItemList = new UILabel[3];
    public UITexture mBai;
    public UITexture mHei;
    public UITexture mDeath_bai_A;
    public UITexture mDeath_bai_D;
    public BattleDps mBattleDps;
    public RestrainUI mRestrainUI;
    public SkillAnimation mSkillAni;
    /// <summary>
    /// Position of the current hero in each side's list. DpsHp advances it when that side's first
    /// entry reaches zero, ResurgenceHero moves it back, and GetIndex compares it with the list
    /// counts.
    /// </summary>
    public int mAttackIndex = 0;
    public int mDefendIndex = 0;
    /// <summary>
    /// Set by DpsHp when a side dies this round. While either flag is set, FightAnimation skips the
    /// normal attack; InitFightInfo clears both.
    /// </summary>
    private bool IsAttackDeath = false;
    private bool IsDefendDeath = false;
    public Vector3 mInitAv3 = new Vector3(-160, -35, 0);
    public Vector3 mInitDv3 = new Vector3(160, 75, 0);
    /// <summary>
    /// Indices recorded at the end of the previous FightAnimation round. Starting at -1 makes the
    /// first round differ from index 0, so both entrance animations play.
    /// </summary>
    public int mRAttackIndex = -1;
    public int mRDefendIndex = -1;
    /// <summary>
    /// Index into mSkillAni.TestSkill, advanced once per round in the test branch of
    /// FightAnimation.
    /// </summary>
    public int mIndex;
    private int m_type;

    // Use this for initialization
    void Start()
    {
        mIndex = 0;
    }

    public void Init()
    {
    }

    /// <summary>
    /// 挂机归位动画
    /// </summary>
    public IEnumerator LeaveMoveHero(GameObject d, GameObject obj)
    {
        // Slides d right and obj left by 32 units per fixed step until the running total passes
        // 185. Steps one to five move the panels, 160 units each way. On the sixth step the total
        // is 192, so both panels are hidden and reset by InitPosition(false) instead of moving.
        float moveL = 0;
        float moveX = 32;
        while (true)
        {
            moveL += moveX;
            if (Mathf.Abs(moveL) > 185)
            {
                InitPosition(false);
                moveL = Mathf.Abs(moveL);
                break;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x + moveX, d.transform.localPosition.y, 0);
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x - moveX, obj.transform.localPosition.y, 0);
            yield return WaitForFixedUpdate();
        }
    }



    private IEnumerator FiveRestrain(int type)
    {
        // Plays the restraint banner for type 1 (passing true) or type 2 (passing false), waits
        // one fixed step for any other type, and hides the restraint UI in every case.
        ControlFight.Log(type);
        if (type == 1)
        {

            yield return StartCoroutine(mRestrainUI.SetRestrain(true));
        }
        else if (type == 2)
        {
            yield return StartCoroutine(mRestrainUI.SetRestrain(false));
        }
        else
        {
            yield return WaitForFixedUpdate();
        }
        mRestrainUI.gameObject.SetActive(false);
    }

    private int[] GetDps(Dpstype type, bool ISbool)
    {
        // Picks an attack/defend pair from mBattleDps: the plain hit pair for dps, or, for skill1
        // and skill2, the pair of the side chosen by ISbool (true reads the attack_skill fields).
        // The pair is added to fc of the first entry in each ControlFight list and clamped at
        // zero, but the unclamped pair is returned. For example, fc 50 with attack -80 leaves fc
        // at 0 while -80 is returned for display. Each call applies the values again.
        int attack = 0;
        int defend = 0;
        if (type == Dpstype.dps)
        {
            attack = mBattleDps.attack_hit_dps;
            defend = mBattleDps.defend_hit_dps;
        }
        else if (type == Dpstype.skill1)
        {
            if (ISbool)
            {
                attack = mBattleDps.attack_skill_attack_dps1;
                defend = mBattleDps.attack_skill_defend_dps1;
            }
            else
            {
                attack = mBattleDps.defend_skill_attack_dps1;
                defend = mBattleDps.defend_skill_defend_dps1;
            }
            ControlFight.Log("ISbool" + ISbool);
            ControlFight.Log("mBattleDps.attack_skill_attack_dps1" + mBattleDps.attack_skill_attack_dps1);
            ControlFight.Log("mBattleDps.attack_skill_defend_dps1" + mBattleDps.attack_skill_defend_dps1);

            ControlFight.Log("mBattleDps.defend_skill_attack_dps1" + mBattleDps.defend_skill_attack_dps1);
            ControlFight.Log("mBattleDps.defend_skill_defend_dps1" + mBattleDps.defend_skill_defend_dps1);
        }
        else if (type == Dpstype.skill2)
        {
            if (ISbool)
            {
                attack = mBattleDps.attack_skill_attack_dps2;
                defend = mBattleDps.attack_skill_defend_dps2;
            }
            else
            {
                attack = mBattleDps.defend_skill_attack_dps2;
                defend = mBattleDps.defend_skill_defend_dps2;
            }
        }
        ControlFight.Log("attack" + attack + "sss" + ControlFight.mControlFight.mAttackList[0].fc);
        ControlFight.Log("defend" + defend + "sss" + ControlFight.mControlFight.mDefendList[0].fc);
        ControlFight.mControlFight.mAttackList[0].fc += attack;
        ControlFight.mControlFight.mDefendList[0].fc += defend;
        if (ControlFight.mControlFight.mAttackList[0].fc < 0)
        {
            ControlFight.mControlFight.mAttackList[0].fc = 0;
        }
        if (ControlFight.mControlFight.mDefendList[0].fc < 0)
        {
            ControlFight.mControlFight.mDefendList[0].fc = 0;
        }
        return new int[] { attack, defend };
    }
    public void ShowDps(Dpstype type, bool ISbool, float attacktime = 0, float defendtime = 0, bool IsAttackbool = true, bool IsDefendbool = true)
    {
        // Applies the values through GetDps, then starts both HP popups without waiting for them,
        // each after its own delay.
        int[] DpsNumber = GetDps(type, ISbool);
        int attack = DpsNumber[0];
        int defend = DpsNumber[1];
        StartCoroutine(ShowHP(mAttackUI, attack, attacktime, IsAttackbool));
        StartCoroutine(ShowHP(mDefendUI, defend, defendtime, IsDefendbool));
    }
    /// <summary>
    /// 小队血量计算
    /// </summary>
    public IEnumerator DpsHp(Dpstype type, bool ISbool, bool IsCalculateDps = true, float attacktime = 0, float defendtime = 0, bool IsAttackbool = true, bool IsDefendbool = true, bool IsDeathAni = true)
    {
        Debug.Log("Skill");

        // Optionally applies the damage, then refreshes both HP labels from fc. Any side whose
        // first entry is at or below zero gets its index advanced, its death flag set and
        // DeathUpdate called. With IsDeathAni its shake and fade play; otherwise SetRound is
        // called directly.
        if (IsCalculateDps)
        {
            ShowDps(type, ISbool, attacktime, defendtime, IsAttackbool, IsDefendbool);
        }
        mAttackUI.Hp.text = ControlFight.mControlFight.mAttackList[0].fc + string.Empty;
        mDefendUI.Hp.text = ControlFight.mControlFight.mDefendList[0].fc + string.Empty;
        if (ControlFight.mControlFight.mAttackList[0].fc <= 0 && ControlFight.mControlFight.mDefendList[0].fc <= 0)
        {
            mDefendIndex++;
            mAttackIndex++;
            mAttackUI.DeathUpdate(ControlFight.mControlFight.mAttackList[0], true);
            mDefendUI.DeathUpdate(ControlFight.mControlFight.mDefendList[0], false);
            IsAttackDeath = true;
            IsDefendDeath = true;
            if (IsDeathAni)
            {
                // When both sides die, this coroutine waits only on the attacker's animations, so
                // the defender's run alongside them.
                StartCoroutine(HeroJoggle(mDefendUI.gameObject, false));
                yield return StartCoroutine(HeroJoggle(mAttackUI.gameObject, true));
                StartCoroutine(HeroDisappear(mDefendUI, 1f));
                yield return StartCoroutine(HeroDisappear(mAttackUI, 1f));
            }
            else
            {
                ControlFight.mControlFight.SetRound(mAttackUI);
                ControlFight.mControlFight.SetRound(mDefendUI);
            }
        }
        else if (ControlFight.mControlFight.mAttackList[0].fc <= 0)
        {
            mAttackIndex++;
            IsAttackDeath = true;
            mAttackUI.DeathUpdate(ControlFight.mControlFight.mAttackList[0], true);
            if (IsDeathAni)
            {
                yield return StartCoroutine(HeroJoggle(mAttackUI.gameObject, true));
                yield return StartCoroutine(HeroDisappear(mAttackUI, 1f));
            }
            else
            {
                ControlFight.mControlFight.SetRound(mAttackUI);
            }
        }
        else if (ControlFight.mControlFight.mDefendList[0].fc <= 0)
        {
            mDefendIndex++;
            mDefendUI.DeathUpdate(ControlFight.mControlFight.mDefendList[0], false);
            IsDefendDeath = true;
            if (IsDeathAni)
            {
                yield return StartCoroutine(HeroJoggle(mDefendUI.gameObject, false));
                yield return StartCoroutine(HeroDisappear(mDefendUI, 1f));
            }
            else
            {
                ControlFight.mControlFight.SetRound(mDefendUI);
            }
        }
        yield return WaitForFixedUpdate();
    }

    public IEnumerator ShowHP(BoundUI obj, int dps, float time = 0f, bool Isbool = true)
    {
        // A delay above 0.02 seconds is waited out first. A negative value is shown through HpShow
        // and a positive one through AddHpShow, both on the ControlFight.mTileAni instance; zero
        // shows nothing.
        if (time <= 0.02f)
        {
            WaitForFixedUpdate();
        }
        else
        {
            yield return WaitForSeconds(time);
        }
        if (dps != 0)
        {
            ControlFight.Log("dps" + dps);
            if (dps < 0)
            {
                yield return StartCoroutine(ControlFight.mTileAni.HpShow(obj, dps, -10f, Isbool));
            }
            else
            {
                yield return StartCoroutine(ControlFight.mTileAni.AddHpShow(obj, dps, -10f, Isbool));
            }
        }
    }

    public int GetIndex(bool ISbool)
    {
        // Returns the side's current index, or a sentinel once it runs past that side's list: -1
        // for the attack side and -2 for the defend side, so callers can tell which side ran out.
        // With three attackers and mAttackIndex 3 the result is -1.
        if (ISbool)
        {
            if (mAttackIndex >= ControlFight.mControlFight.mAttackList.Count)
            {
                return -1;
            }
            return mAttackIndex;
        }
        if (mDefendIndex >= ControlFight.mControlFight.mDefendList.Count)
        {
            return -2;
        }
        return mDefendIndex;
    }

    //实现左右交替打击
    public IEnumerator FightAnimation(BattleDps Battledata, HeroData d, HeroData obj)
    {
        if (d != null)
        {
            BaseUI.UpdateCard(d.hero.card, mAttackUI.Hero, new Vector3(218, 218, 0));
        }
        if (obj != null)
        {
            BaseUI.UpdateCard(obj.hero.card, mDefendUI.Hero, new Vector3(218, 218, 0));
        }
        // Stored so GetDps reads this round's values.
        mBattleDps = Battledata;
        yield return WaitForSeconds(0.5f);
        Debug.Log("mRAttackIndex" + mRAttackIndex + ",mAttackIndex" + mAttackIndex);
        Debug.Log("mRDefendIndex" + mRDefendIndex + ",mDefendIndex" + mDefendIndex);
        // A side whose index differs from last round's has a new hero, which gets its entrance. A
        // side that kept its hero instead shows the change between its new potency and its current
        // fc.
        if (mRAttackIndex != mAttackIndex && mRDefendIndex != mDefendIndex)
        {
            StartCoroutine(Appearance(mAttackUI));
            yield return StartCoroutine(Appearance(mDefendUI));
        }
        else if (mRAttackIndex != mAttackIndex)
        {
            yield return StartCoroutine(Appearance(mAttackUI));
            // This delta is read before InitFightInfo overwrites fc with the potency, so the order
            // matters. A difference of exactly 1 either way is shown as 0: potency 101 against fc
            // 100 gives 1, which becomes 0 and shows no popup.
            int Defend = (Battledata.defend_potency - obj.fc);
            if (Mathf.Abs(Defend) == 1)
            {
                Defend = 0;
            }
            Debug.Log("Battledata.defend_potency" + Battledata.defend_potency + "obj.fc" + obj.fc);
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mDefendUI, Defend, -10, true));
        }
        else if (mRDefendIndex != mDefendIndex)
        {
            yield return StartCoroutine(Appearance(mDefendUI));
            int Attack = (Battledata.attack_potency - d.fc);
            // 1强制伤害为0
            Debug.Log("Battledata.attack_potency" + Battledata.attack_potency + "d.fc" + d.fc);
            if (Mathf.Abs(Attack) == 1)
            {
                Attack = 0;
            }
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mAttackUI, Attack, -10, true));
        }
        else
        {
            int Attack = (Battledata.attack_potency - d.fc);
            Debug.Log("Battledata.attack_potency" + Battledata.attack_potency + "d.fc" + d.fc);
            if (Mathf.Abs(Attack) == 1)
            {
                Attack = 0;
            }
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mAttackUI, Attack, -10, true));
            int Defend = (Battledata.defend_potency - obj.fc);
            Debug.Log("Battledata.defend_potency" + Battledata.defend_potency + "obj.fc" + obj.fc);
            if (Mathf.Abs(Defend) == 1)
            {
                Defend = 0;
            }
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mDefendUI, Defend, -10, true));
        }
        // Animators are enabled and the panels rebuilt only after the entrances and delta popups
        // have started.
        mAttackUI.mAnimator.enabled = true;
        mDefendUI.mAnimator.enabled = true;
        InitFightInfo(Battledata, d, obj);

        yield return WaitForSeconds(1f);

        // Recording the indices now lets the next round detect any index change from deaths or
        // revivals during this round.
        mRAttackIndex = mAttackIndex;
        mRDefendIndex = mDefendIndex;
        #region 测试动画
        //测试动画
        if (ControlFight.mControlFight.IsTest)
        {
            // Test mode overwrites this round's skill values and ids with fixed ones. It plays the
            // next id from mSkillAni.TestSkill on the defend side and then the attack side,
            // wrapping mIndex to 0 at the end of the array.
            Battledata.attack_skill_defend_dps1 = -111;
            Battledata.attack_skill_attack_dps1 = 111;
            Battledata.defend_skill_attack_dps1 = -111;
            Battledata.defend_skill_defend_dps1 = 111;
            Battledata.attack_skill_defend_dps2 = -111;
            Battledata.defend_skill_attack_dps2 = -111;
            Battledata.attack_skillid2 = 11;
            Battledata.attack_skillid1 = 11;
            Battledata.defend_skillid1 = 11;
            Battledata.defend_skillid2 = 11;
            yield return StartCoroutine(FiveRestrain(Battledata.type));
            if (mIndex >= mSkillAni.TestSkill.Length)
            {
                mIndex = 0;
            }
            int id = mSkillAni.TestSkill[mIndex];
            Debug.Log(mIndex);
            SkillPath.Type type = mSkillAni.GetObjType(id);
            Debug.Log("mIndex" + mIndex + "id" + id);

            yield return StartCoroutine(mSkillAni.GetSkill(id, SkillPath.AttackHero.Defend, type, Dpstype.skill1));
            yield return StartCoroutine(mSkillAni.GetSkill(id, SkillPath.AttackHero.Attack, type, Dpstype.skill1,true));

            mIndex++;
        }
        #endregion
        else
        {
            ControlFight.Log("Huihe" + ControlFight.mControlFight.mIndex + "Battledata.type" + Battledata.type);

            // Round order: restraint banner, the attacker's then the defender's first skill, the
            // normal attack if neither side died, then both second skills. A skill id of 0 skips
            // that skill.
            yield return StartCoroutine(FiveRestrain(Battledata.type));

            //连击被动技能释放
            if (Battledata.attack_skillid1 != 0)
            {
                SkillPath.Type type = mSkillAni.GetObjType(Battledata.attack_skillid1);
                yield return StartCoroutine(mSkillAni.GetSkill(Battledata.attack_skillid1, SkillPath.AttackHero.Attack, type, Dpstype.skill1));
            }
            if (Battledata.defend_skillid1 != 0)
            {
                SkillPath.Type type = mSkillAni.GetObjType(Battledata.defend_skillid1);
                yield return StartCoroutine(mSkillAni.GetSkill(Battledata.defend_skillid1, SkillPath.AttackHero.Defend, type, Dpstype.skill1));
            }
            if (!IsAttackDeath && !IsDefendDeath)
            {
                //普通攻击
                yield return StartCoroutine(HeroAttack(mAttackUI, mDefendUI, d, obj));

                yield return WaitForSeconds(0.2f);
            }
            if (Battledata.attack_skillid2 != 0)
            {
                SkillPath.Type type = mSkillAni.GetObjType(Battledata.attack_skillid2);
                yield return StartCoroutine(mSkillAni.GetSkill(Battledata.attack_skillid2, SkillPath.AttackHero.Attack, type, Dpstype.skill2));
            }
            if (Battledata.defend_skillid2 != 0)
            {
                SkillPath.Type type = mSkillAni.GetObjType(Battledata.defend_skillid2);
                yield return StartCoroutine(mSkillAni.GetSkill(Battledata.defend_skillid2, SkillPath.AttackHero.Defend, type, Dpstype.skill2));
            }
        }
        // After the round the button is re-enabled, the round counter advanced and ControlFight
        // moves on to the next round.
        ControlFight.mControlFight.SetBtn(true);
        yield return WaitForSeconds(0.2f);
        ControlFight.mControlFight.mIndex++;
        ControlFight.mControlFight.UpdateInfo();
        ControlFight.mControlFight.NextRound();
    }

    #region 更新双队伍列表
    /// <summary>
    /// 初始化面板
    /// </summary>
    public void InitFightInfo(BattleDps Battledata, HeroData d, HeroData obj)
    {
        #region 初始化界面部分

        // Death flags reset here so the next round's normal attack is allowed again.
        IsAttackDeath = false;
        IsDefendDeath = false;
        InitPosition(true);

        if (d != null)
        {
            BaseUI.UpdateCard(d.hero.card, mAttackUI.Hero, new Vector3(218, 218, 0));
            mAttackUI.Bg.mainTexture = Resources.Load("Card/" + GetQuality(d.hero.grade)) as Texture;
            // fc is overwritten with the round's potency, which is why FightAnimation computes its
            // delta before calling this.
            d.fc = Battledata.attack_potency;
            mAttackUI.Hp.text = d.fc + string.Empty;
            mAttackUI.Level.text = "LV" + d.level + string.Empty;
            mAttackUI.HeroName.text = d.hero.name + string.Empty;
            Debug.Log("mAttackUI" + d.hero.five_element);
            mAttackUI.Sx.spriteName = "five_element_back_" + RestrainUI.RestrainType(d.hero.five_element);
            mAttackUI.Hero.gameObject.SetActive(true);
            mAttackUI.gameObject.SetActive(true);
            mAttackUI.Sx.gameObject.SetActive(true);
            mAttackUI.mPanel.alpha = 1;
            // One star per grade, up to five: grade 3 activates stars 0 to 2 and hides stars 3 and
            // 4.
            for (int i = 0; i < 5; i++)
            {
                if (i < d.hero.grade)
                {
                    mAttackUI.mStars[i].gameObject.SetActive(true);
                }
                else
                {
                    mAttackUI.mStars[i].gameObject.SetActive(false);
                }
            }

            mAttackUI.Bg.gameObject.SetActive(true);
        }
        else
        {
            // With no hero, the side's texts are cleared and its panel parts hidden.
            mAttackUI.Hp.text = string.Empty;
            mAttackUI.Level.text = string.Empty;
            mAttackUI.HeroName.text = string.Empty;
            mAttackUI.gameObject.SetActive(false);
            mAttackUI.Hero.gameObject.SetActive(false);
            mAttackUI.Bg.gameObject.SetActive(false);
            mAttackUI.Sx.gameObject.SetActive(false);
        }
        if (obj != null)
        {
            BaseUI.UpdateCard(obj.hero.card, mDefendUI.Hero, new Vector3(218, 218, 0));
            mDefendUI.Bg.mainTexture = Resources.Load("Card/" + GetQuality(obj.hero.grade)) as Texture;
            obj.fc = Battledata.defend_potency;
            mDefendUI.Hp.text = obj.fc + string.Empty;
            mDefendUI.Level.text = "LV" + obj.level + string.Empty;
            mDefendUI.HeroName.text = obj.hero.name + string.Empty;
            Debug.Log("mDefendUI" + obj.hero.five_element);
            mDefendUI.Sx.spriteName = "five_element_back_" + RestrainUI.RestrainType(obj.hero.five_element);
            mDefendUI.Hero.gameObject.SetActive(true);
            mDefendUI.gameObject.SetActive(true);
            mDefendUI.Sx.gameObject.SetActive(true);
            mDefendUI.mPanel.alpha = 1;
            for (int i = 0; i < 5; i++)
            {
                if (i < obj.hero.grade)
                {
                    mDefendUI.mStars[i].gameObject.SetActive(true);
                }
                else
                {
                    mDefendUI.mStars[i].gameObject.SetActive(false);
                }
            }

            mDefendUI.Bg.gameObject.SetActive(true);
        }
        else
        {
            mDefendUI.Hp.text = string.Empty;
            mDefendUI.Level.text = string.Empty;
            mDefendUI.HeroName.text = string.Empty;
            mDefendUI.gameObject.SetActive(false);
            mDefendUI.Hero.gameObject.SetActive(false);
            mDefendUI.Bg.gameObject.SetActive(false);
            mDefendUI.Sx.gameObject.SetActive(false);
        }

        // The defender's level label is hidden for the Pve, WgPve and Ycls battle types and shown
        // for all others.
        if (ControlFight.mControlFight.mType == ControlFight.BattleType.Pve ||
            ControlFight.mControlFight.mType == ControlFight.BattleType.WgPve ||
            ControlFight.mControlFight.mType == ControlFight.BattleType.Ycls)
        {
            mDefendUI.Level.gameObject.SetActive(false);
        }
        else
        {
            mDefendUI.Level.gameObject.SetActive(true);
        }

        #endregion
    }


    public static string GetQuality(int type)
    {
        // Maps grades 1 to 5 to a card background name loaded from Resources under Card/; any
        // other value falls back to card_white.
        if (type == 1)
        {
            return "card_white";
        }
        else if (type == 2)
        {
            return "card_green";
        }
        else if (type == 3)
        {
            return "card_blue";
        }
        else if (type == 4)
        {
            return "card_purple";
        }
        else if (type == 5)
        {
            return "card_orange";
        }
        return "card_white";
    }

    public void InitPosition(bool Isbool = true)
    {
        // true shows both panels with color 1; false hides them with color 0. In both cases the
        // panels return to fixed positions with unit scale and no rotation, which undoes
        // LeaveMoveHero's slide.
        float color = Isbool ? 1f : 0f;
        SetHeroColor(mAttackUI, color);
        SetHeroColor(mDefendUI, color);
        mAttackUI.gameObject.SetActive(Isbool);
        mDefendUI.gameObject.SetActive(Isbool);

        mAttackUI.gameObject.transform.localPosition = new Vector3(-190.5577f, 9f, 0);
        mAttackUI.gameObject.transform.localScale = new Vector3(1, 1, 1);
        mAttackUI.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        mDefendUI.gameObject.transform.localPosition = new Vector3(189.6812f, 119f, 0);
        mDefendUI.gameObject.transform.localScale = new Vector3(1, 1, 1);
        mDefendUI.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }

    public void ResurgenceHero(bool ISbool, List<int> ListIndex)
    {
        // Revives each hero in the chosen side's mList whose id is in ListIndex. It sets fc to 100
        // and moves the hero just after the last hero with fc above zero, so revived heroes queue
        // in order behind the living. AttackHeroIndex is -1 when none is alive, which sends the
        // first revived hero to the front.
        ControlFight.Log(ListIndex.Count);
        List<HeroData> List = ISbool ? ControlFight.mTileAni.mAttackUI.mList : ControlFight.mTileAni.mDefendUI.mList;
        int AttackHeroIndex = List.FindLastIndex(p => p.fc > 0);
        for (int k = 0; k < ListIndex.Count; k++)
        {
            for (int i = 0; i < List.Count; i++)
            {
                ControlFight.Log("List[i].id" + List[i].id + ",ListIndex[k]" + ListIndex[k]);
                if (List[i].id == ListIndex[k])
                {
                    HeroData s = List[i];
                    s.fc = 100;
                    // Removing an entry at or before the insertion point shifts that point down by
                    // one. Example: reviving A in [A 0, B 40, C 0] gives last living index 1,
                    // which becomes 0 after removal. A goes to index 1, giving [B, A, C], and the
                    // next revived hero goes to 2.
                    List.Remove(s);
                    if (i <= AttackHeroIndex)
                    {
                        AttackHeroIndex--;
                    }
                    List.Insert(AttackHeroIndex + 1, s);

                    if (ISbool)
                    {
                        // The attack side plays the rebirth effect on the slot the hero moved to,
                        // the defend side on the slot it came from; both are bounds-checked
                        // against HeroUIList.
                        if (AttackHeroIndex + 1 < mAttackUI.HeroUIList.Length)
                        {
                            StartCoroutine(mSkillAni.RebirthSkill(mAttackUI.HeroUIList[AttackHeroIndex + 1].gameObject, true));
                        }
                        // Each revival moves the side's index and its recorded copy back by one
                        // together, so FightAnimation's comparison between them is unchanged by
                        // the revival.
                        mAttackIndex--;
                        mRAttackIndex--;
                    }
                    else
                    {
                        if (i < mDefendUI.HeroUIList.Length)
                        {
                            StartCoroutine(mSkillAni.RebirthSkill(mDefendUI.HeroUIList[i].gameObject, false));
                        }
                        mDefendIndex--;
                        mRDefendIndex--;
                    }
                    AttackHeroIndex++;
                    // Only the first entry with a matching id is revived per id.
                    break;
                }
            }
        }
        if (ISbool)
        {
            // The side's sprite list and round display are refreshed once, after all revivals.
            mAttackUI.UpdateSpriteList(true);
            ControlFight.mControlFight.SetRound(mAttackUI);
        }
        else
        {
            mDefendUI.UpdateSpriteList(false);
            ControlFight.mControlFight.SetRound(mDefendUI);
        }
    }
    #endregion

    /// <summary>
    /// Selects which pair GetDps reads: the plain hit values, or the first or second skill values.
    /// </summary>
    public enum Dpstype
    {
        skill1,
        dps,
        skill2,
    }
}
