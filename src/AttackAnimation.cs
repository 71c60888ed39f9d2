/*
 * Spawns hit and result effects and plays attack sounds for the card-attack animation. Effects
 * live in nine static slots shared by all instances. Every PlayParticle variant destroys whatever
 * occupies its slot before instantiating the new prefab, so each slot holds at most one effect.
 * Init clears all slots. The variants differ only in how they place the new object. The sound
 * methods hand the previous AudioSource back to ControlFight.PlaySound and keep what it returns.
 */
using UnityEngine;

public class AttackAnimation : MonoBehaviour
{
    public Animator mAnimator;
    public delegate void Hp();
    /// <summary>
    /// Slot index must be 0 to 8; methods in this class use 0, 1, 3 and 4.
    /// </summary>
    public static GameObject[] _hpdps = new GameObject[9];
    public static AudioSource audioClipAtk;
    public static AudioSource audioClipAtk2;
    public static AudioSource audioClipAtkEnd;
    /// <summary>
    /// Optional callback run by AttackHpEnd; null is skipped.
    /// </summary>
    public Hp mHp;
    /// <summary>
    /// Destroys and clears every slot, e.g. between battles.
    /// </summary>
    public static void Init()
    {
        for (int i = 0; i < _hpdps.Length; i++)
        {
            if (_hpdps[i] != null)
            {
                GameObject.DestroyObject(_hpdps[i]);
                _hpdps[i] = null;
            }
        }
    }

    public void Attack1End()
    {
        PlayParticle("Effect1/Per/HIT_1", 0);

    }
    public void Attack2End()
    {
        PlayParticle("Effect1/Per/HIt_2", 1);

    }

    public void AttackSound1()
    {
        audioClipAtk = ControlFight.PlaySound(audioClipAtk, base.transform, "Sound/effect/kapaipugong");

    }

    public void AttackSound2()
    {

        audioClipAtk2 = ControlFight.PlaySound(audioClipAtk2, base.transform, "Sound/effect/kapaipugong");
    }

    public void AttackSound33()
    {
        audioClipAtkEnd = ControlFight.PlaySound(audioClipAtkEnd, base.transform, "Sound/effect/kapaijugong");

    }

    public void Attack3Red_WinEnd()
    {
        // red_win and blue_win both use slot 3, so starting one removes the other.
        PlayParticle("Effect1/Per/red_win", 3);
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
    }

    public void Attack3Bule_WinEnd()
    {
        PlayParticle("Effect1/Per/blue_win", 3);
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
    }
    public void Attack3Ping_End()
    {
        // Uses two different slots so both effects stay alive together.
        PlayParticle("Effect1/Per/blue_ping", 3);
        PlayParticle("Effect1/Per/Red_ping", 4);
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
    }

    public void AttackHpEnd()
    {
        if(mHp != null)
        {
            mHp();
        }
    }

    public void Red_hideHero()
    {
        ControlFight.mTileAni.mAttackUI.mPanel.alpha = 0;
    }

    public void Bule_hideHero()
    {
        ControlFight.mTileAni.mDefendUI.mPanel.alpha = 0;
    }

    public void Attack4End()
    {
        // Snaps to the "Normal" state with zero fade, then disables the Animator so it stops
        // updating in that pose.
        mAnimator.CrossFade("Normal", 0, 0, 0);
        mAnimator.enabled = false;
    }

    /// <summary>
    /// Parents the effect under mDps at a tenth of its scale and forces z to -30, taking only x and
    /// y from v3.
    /// </summary>
    public static void PlayParticle(string path, int i, Vector3 v3)
    {
        if (_hpdps[i] != null)
        {

            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        _hpdps[i] = GameObject.Instantiate(Resources.Load(path)) as GameObject;
        _hpdps[i].transform.parent = ControlFight.mTileAni.mDps.transform;
        _hpdps[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        _hpdps[i].transform.localPosition = new Vector3(v3.x, v3.y, -30f);

    }

    /// <summary>
    /// No parent or position is set, so the effect appears at the scene root at its prefab
    /// position.
    /// </summary>
    public static void PlayParticle(string path, int i)
    {
        if (_hpdps[i] != null)
        {

            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        Debug.Log(path);
        _hpdps[i] = GameObject.Instantiate(Resources.Load(path)) as GameObject;
        _hpdps[i].gameObject.SetActive(true);
    }

    /// <summary>
    /// With no parent set, localPosition here is a world position.
    /// </summary>
    public static void PlayParticleTwo(string path, int i, Vector3 v3)
    {
        if (_hpdps[i] != null)
        {

            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        Debug.Log(path);
        _hpdps[i] = GameObject.Instantiate(Resources.Load(path)) as GameObject;
        _hpdps[i].transform.localPosition = v3;
        _hpdps[i].gameObject.SetActive(true);
    }

    /// <summary>
    /// Assigning parent keeps the world scale by changing localScale, so the prefab's scale is
    /// saved first and put back afterwards.
    /// </summary>
    public static void PlayParticleThree(string path, int i, Transform parent, Vector3 v3)
    {
        if (_hpdps[i] != null)
        {

            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        Debug.Log(path);
        _hpdps[i] = GameObject.Instantiate(Resources.Load(path)) as GameObject;
        var v = _hpdps[i].transform.localScale;
        _hpdps[i].transform.parent = parent.transform;
        _hpdps[i].transform.localPosition = v3;
        _hpdps[i].transform.localScale = v;
        _hpdps[i].gameObject.SetActive(true);
    }
}
