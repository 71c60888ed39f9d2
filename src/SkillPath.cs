/*
 * Plays the battle presentation of a skill cast as Unity coroutines. GetSkill turns a skill id
 * into a name key, either from the GlobalData skill table or from the local TestSkillKey fallback.
 * It then picks the caster and target panels from ControlFight.mTileAni, runs the caster pose and
 * the skill banner, and switches on the key to a per-skill sequence of sounds, target reactions
 * and effect prefabs. Sounds and target reactions start without being awaited, so they overlap the
 * effect that is awaited. Two keys revive heroes from comma-separated id lists, and one re-enters
 * GetSkill for the defender.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillPath : MonoBehaviour
{
    /// <summary>
    /// Sixteen skill ids filled by Init; 21 appears twice, and every id in it has its own case in
    /// TestSkillKey.
    /// </summary>
    public int[] TestSkill ;
    /// <summary>
    /// Plays the skill name banner; GetSkill awaits it before any effect, so a null reference here
    /// stops the coroutine with an exception.
    /// </summary>
    public SkillShow mSkillShow;
    /// <summary>
    /// Which side casts: Attack uses mAttackUI as caster and shows the banner on the Letf side,
    /// Defend uses mDefendUI and the Right side.
    /// </summary>
    public enum AttackHero
    {
        Attack = 1,
        Defend = 2,
    }

    /// <summary>
    /// Whom the skill lands on: Myself makes the caster its own target and plays the Buff pose,
    /// Rival targets the opposite panel and plays the GongJi pose.
    /// </summary>
    public enum Type
    {
        Myself = 1,
        Rival = 2,
    }

    /// <summary>
    /// Must run before TestSkill is read, since the field stays null until it is assigned here.
    /// </summary>
    public void Init()
    {
        TestSkill=new int[16]{21 ,21,46,6,11,16,26,36,31,41,56,51,66,61,71,1};
    }

    /// <summary>
    /// Ids 11-15, 26-35, 41-45, 61-65 and 71-80 give Myself, and everything else gives Rival; for
    /// example, 31 gives Myself while 36 and 21 give Rival.
    /// </summary>
    public Type GetObjType(int id)
    {
        switch (id)
        {
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 61:
            case 62:
            case 63:
            case 64:
            case 65:
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 78:
            case 79:
            case 80:
                return Type.Myself;
            default:
                return Type.Rival;
        }
    }

    /// <summary>
    /// Gives the name key when the skill table yields no WxSkill; any id without a case falls to
    /// five_elements_skill_1, the same key as id 1.
    /// </summary>
    string TestSkillKey(int id)
    {
        switch (id)
        {
            case 21:
                return "five_elements_skill_5";
            case 46:
                return "five_elements_skill_10";
            case 6:
                return "five_elements_skill_2";
            case 11:
                return "five_elements_skill_3";
            case 16:
                return "five_elements_skill_4";
            case 26:
                return "five_elements_skill_6";
            case 36:
                return "five_elements_skill_8";
            case 31:
                return "five_elements_skill_7";
            case 41:
                return "five_elements_skill_9";
            case 56:
                return "five_elements_skill_12";
            case 51:
                return "five_elements_skill_11";
            case 66:
                return "five_elements_skill_14";
            case 61:
                return "five_elements_skill_13";
            case 71:
                return "five_elements_skill_15";
            case 1:
                return "five_elements_skill_1";
            default:
                return "five_elements_skill_1";
        }

    }

    /// <summary>
    /// Runs in three awaited stages (caster pose, banner, then the key-specific effect), each
    /// finishing before the next starts. Isbool reaches only the skill_1 effect; the nested call
    /// for skill_11 passes none, so it gets false.
    /// </summary>
    public IEnumerator GetSkill(int id, AttackHero AttackHero, Type type, TileAnimation.Dpstype Dpstype,bool Isbool=false)
    {

        Debug.Log("AttackHero" + AttackHero + "type" + type);
        // Default effect offset, kept by the cases that don't reassign it.
        Vector3 v3 = new Vector3(0, 0, -8);

        // The as cast yields null when the entry is not a WxSkill, which sends the key lookup to
        // TestSkillKey.
        WxSkill cs = GlobalData.WxSkilList[id.ToString()] as WxSkill;
        string SkillName = string.Empty;

        if (cs != null)
        {
            SkillName = cs.name_key;
        }
        else
        {
            SkillName = TestSkillKey(id);
        }

            BoundUI myobj;
            BoundUI otherObj;
        // Both branches await the caster pose and then the banner, so the effect below starts only
        // after both have finished.
        if (AttackHero == AttackHero.Attack)
        {
            myobj = ControlFight.mTileAni.mAttackUI;
            if (type == Type.Myself)
            {
                // A self-targeted skill uses the caster panel as its target too, so reactions and
                // effects land on it.
                otherObj = myobj;
                yield return StartCoroutine(myobj.YieldSetAnimatorState(BoundUI.AniType.Buff));
            }
            else
            {
                otherObj = ControlFight.mTileAni.mDefendUI;
                yield return StartCoroutine(myobj.YieldSetAnimatorState(BoundUI.AniType.GongJi));
            }
            yield return StartCoroutine(mSkillShow.YieldSkillAnimatorState(SkillName, SkillShow.SkillName.Letf));
        }
        else
        {
            myobj = ControlFight.mTileAni.mDefendUI;
            if (type == Type.Myself)
            {
                otherObj = myobj;
                yield return StartCoroutine(myobj.YieldSetAnimatorState(BoundUI.AniType.Buff));
            }
            else
            {
                otherObj = ControlFight.mTileAni.mAttackUI;
                yield return StartCoroutine(myobj.YieldSetAnimatorState(BoundUI.AniType.GongJi));
            }
            yield return StartCoroutine(mSkillShow.YieldSkillAnimatorState(SkillName, SkillShow.SkillName.Right));
        }
        // The overlay is hidden before every effect; skill_9 turns it back on for its blade
        // strike, and this method does not hide it again afterwards.
        ControlFight.mTileAni.mHei.gameObject.SetActive(false);

        // A key with no case here ends the coroutine after the banner, with no effect played.
        switch (SkillName)
        {
            case "five_elements_skill_1":
                // Sound and target reaction are started without being awaited, with their own
                // delays (0.5 s and 0.4 s) counted from this point; only CommonAttack is awaited,
                // so the case ends when the effect does.
                StartCoroutine(UIPlaySound("Sound/effect/quchangbuduan", 0.5f));
                StartCoroutine(otherObj.YieldSetAnimatorState(0.4f,BoundUI.AniType.MoFa));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_xueshou", new Vector3(0, -140, 0), Dpstype, Vector3.zero, 2f, 15, 1, 0.5f,true,Isbool));
                break;
            case "five_elements_skill_2":
                StartCoroutine(UIPlaySound("Sound/effect/swcl", 0.55f));
                StartCoroutine(otherObj.YieldSetAnimatorState(0.6f, BoundUI.AniType.MoFa));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_siwang", new Vector3(0, 0, 0), Dpstype, Vector3.zero, 2f, 30, 1, 0.5f,true));
                break;
            case "five_elements_skill_3":
                StartCoroutine(UIPlaySound("Sound/effect/qiannengjifa", 0.55f));
                v3 = myobj.IsAttack ? new Vector3(0, 0, -8) : new Vector3(0, 0, -8);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_dunbuff", v3, Dpstype, new Vector3(0, 180, 0), 3f, 15, 1, 0f,true));
                break;
            case "five_elements_skill_4":
                StartCoroutine(UIPlaySound("Sound/effect/quchangbuduan", 0.55f));
                StartCoroutine(otherObj.YieldSetAnimatorState(0.7f, BoundUI.AniType.MoFa));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_guishou", new Vector3(0, -140, 0), Dpstype, new Vector3(0, 180, 0), 3f, 20, 1, 0.5f));
                break;
            case "five_elements_skill_5":
                StartCoroutine(UIPlaySound("Sound/effect/guwushiqi", 0.55f));
                v3 = myobj.IsAttack ? new Vector3(0,-60, -8) : new Vector3(0, -60, -8);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_njdun", v3, Dpstype, new Vector3(0, -180, 0), 2f, 15, 1, 0.2f,true));
                break;
            case "five_elements_skill_6":
                StartCoroutine(UIPlaySound());
                v3 = myobj.IsAttack ? new Vector3(0, 20, -8) : new Vector3(0, 20, -8);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_rebirth", v3, Dpstype, new Vector3(0, -180, 0), 2.6f, 15, 1, 0f,true));
                break;
            
            case "five_elements_skill_7":
                StartCoroutine(UIPlaySound("Sound/effect/tianshenlinti", 0.9f));
                v3 = myobj.IsAttack ? new Vector3(0, 60, -8) : new Vector3(0, 60, -8);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_tianshidun", v3, Dpstype, new Vector3(0, 180, 0), 2.2f, 15, 1, 0.5f,true));
                break;
            case "five_elements_skill_8":
                StartCoroutine(UIPlaySound("Sound/effect/juedifangji", 0.38f));
                StartCoroutine(otherObj.YieldSetAnimatorState(0.5f, BoundUI.AniType.GongJi));
                // The offset depends on the side: an attacking caster uses (-10, 0, -8), a
                // defending one (10, 80, -8).
                v3 = myobj.IsAttack ? new Vector3(-10, 0, -8) : new Vector3(10, 80, -8);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_tianhuo", v3, Dpstype, Vector3.zero, 1.5f, 25, 1, 0.3f,true,false,true));
                break;
            case "five_elements_skill_9":
                StartCoroutine(UIPlaySound("Sound/effect/duyiwuer", 0.6f));
                v3 = myobj.IsAttack ? new Vector3(-60, 0, -8) : new Vector3(60, 0, -8);
                // Side-dependent vector handed to Playjr, which plays the blade prefab on the
                // opposing panel; the follow-up buff then targets the caster itself.
                Vector3 Rotation=myobj.IsAttack ? new Vector3(-20, 100, 0) : new Vector3(20, 100, 0);
                // Shows the overlay that was hidden above, for the length of the blade strike and
                // the buff.
                ControlFight.mTileAni.mHei.gameObject.SetActive(true);
                yield return StartCoroutine(Playjr(myobj, otherObj, "Battle/Skill/Prefabs/Skill_jianren3", Dpstype, Rotation, 4f));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, myobj, "Battle/Skill/Prefabs/Skill_addbuff", v3, Dpstype, new Vector3(0, 180, 0), 2f, 20, 1, 0.5f,true));
                break;
            case "five_elements_skill_10":
                StartCoroutine(UIPlaySound("Sound/effect/fudichouxing", 1.1f));
                // The target plays ShouJi after 1.4 s, later than the 1.1 s sound, while the
                // awaited hammer effect runs.
                StartCoroutine(otherObj.YieldSetAnimatorState(1.4f, BoundUI.AniType.ShouJi));
                v3 = myobj.IsAttack ? new Vector3(-220, 0, -8) : new Vector3(220, 100, -8);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_chuizi", v3, Dpstype, Vector3.zero, 2.6f, 20, 1, 0f,true));
                break;
            case "five_elements_skill_11":
                // Re-enters GetSkill with the id held in attack_skillid1, cast from the defender
                // side with the same Type and Dpstype, so a second pose, banner and effect play
                // before this case ends.
                yield return StartCoroutine(GetSkill(ControlFight.mTileAni.mBattleDps.attack_skillid1, AttackHero.Defend, type, Dpstype));
                break;
            case "five_elements_skill_12":
                StartCoroutine(UIPlaySound("Sound/effect/yanlongliejia", 0.5f));
                StartCoroutine(otherObj.YieldSetAnimatorState(0.5f, BoundUI.AniType.ShouJi));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_leifeng", new Vector3(0, 120, -8), Dpstype, Vector3.zero, 3.25f, 20, 1, 2f,true,true));
                break;
            
            case "five_elements_skill_13":
                StartCoroutine(UIPlaySound());
                v3 = myobj.IsAttack ? new Vector3(0, 0, -8) : new Vector3(0, 0, -8);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, otherObj, "Battle/Skill/Prefabs/Skill_huodun", new Vector3(0, 50, -8), Dpstype, Vector3.zero, 2f, 20, 1, 0.3f,true,false,true));
                break;
            case "five_elements_skill_14":

                StartCoroutine(UIPlaySound());
                // Revive ids come from the caster side's comma list. The loop stops before the
                // last piece and skips zeros, so "3,0,5," yields 3 and 5; int.Parse throws on any
                // non-numeric piece it reads.
                string[] strDatad;
                if (myobj.IsAttack)
                {
                    strDatad = ControlFight.mTileAni.mBattleDps.attack_reviveId.Split(',');
                }
                else
                {
                    strDatad = ControlFight.mTileAni.mBattleDps.defend_reviveId.Split(',');

                }
                Debug.Log(strDatad.Length);
                List<int> listrs = new List<int>();
                for (int i = 0; i < strDatad.Length - 1; i++)
                {
                    Debug.Log(strDatad[i]);
                    if (int.Parse(strDatad[i]) != 0)
                    {

                        listrs.Add(int.Parse(strDatad[i]));
                    }
                }
                // Revives the parsed heroes on the caster's side, then waits one second before the
                // coroutine ends.
                ControlFight.mTileAni.ResurgenceHero(myobj.IsAttack, listrs);
                yield return CommAnimation.WaitForSeconds(1);
                break;
            case "five_elements_skill_15":
                StartCoroutine(UIPlaySound("Sound/effect/fengming", 0.75f));
                // The phoenix effect is given no target panel; once it finishes, the same revive
                // parsing as skill_14 runs.
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(myobj, null, "Battle/Skill/Prefabs/Skill_fenghuang", new Vector3(0, 50, 0), Dpstype, Vector3.zero, 3f, 20, 1, 0f,true));
                string[] strData;
                if (myobj.IsAttack)
                {
                    strData = ControlFight.mTileAni.mBattleDps.attack_reviveId.Split(',');
                }
                else
                {
                    strData = ControlFight.mTileAni.mBattleDps.defend_reviveId.Split(',');

                }
                Debug.Log(strData.Length);
                List<int> listr = new List<int>();
                for (int i = 0; i < strData.Length - 1; i++)
                {
                    Debug.Log(strData[i]);
                    if (int.Parse(strData[i]) != 0)
                    {

                        listr.Add(int.Parse(strData[i]));
                    }
                }
                ControlFight.mTileAni.ResurgenceHero(myobj.IsAttack, listr);
                yield return CommAnimation.WaitForSeconds(1);
                break;

        }

    }

    /// <summary>
    /// Overload that plays the jiaxie clip after 0.5 s, used by the keys that name no clip of their
    /// own.
    /// </summary>
    public IEnumerator UIPlaySound()
    {
        yield return StartCoroutine(UIPlaySound("Sound/effect/jiaxie", 0.5f));
    }

    /// <summary>
    /// With the sound-effect switch at 0 it yields one frame and plays nothing. Otherwise the delay
    /// runs first, so a caller that doesn't await it still hears the clip at the set offset. The
    /// clip is loaded from Resources by path on every call.
    /// </summary>
    public IEnumerator UIPlaySound(string path, float seconds)
    {
        if (StstemAudio.GetSoundEffectSwitch() == 0)
        {
            yield return null;
        }
        else
        {
            yield return CommAnimation.WaitForSeconds(seconds);

            NGUITools.PlaySound((AudioClip)Resources.Load(path), 1, 1);
        }
    }

    /// <summary>
    /// Waits 0.4 s, then plays the prefab on the panel opposite myobj. The otherObj argument is
    /// overwritten before use, and the rotation is built only from z, about the z axis.
    /// </summary>
    public IEnumerator Playjr(BoundUI myobj, BoundUI otherObj, string path, TileAnimation.Dpstype Dpstype, Vector3 v3, float Scale,float z=0)
    {
        yield return CommAnimation.WaitForSeconds(0.4f);
        Vector3 Rotation = new Vector3(0, 0, z);
        otherObj = myobj.IsAttack ? ControlFight.mTileAni.mDefendUI : ControlFight.mTileAni.mAttackUI;
        yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.Play(otherObj.gameObject, null, myobj.IsAttack, v3, path, Rotation, Scale, 25, false));
    }

}
