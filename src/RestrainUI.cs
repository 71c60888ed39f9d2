/*
 * Plays the element-restraint effect between the first attacker and the first defender in
 * ControlFight. SetRestrain shows this object, turns the animator on and labels both sides with
 * "word_" element sprites. It then takes 20% of the losing side's fc, updates that side's HP label
 * and starts the HP pop-up. Play, PlaySound and PlayEnd add screen shake with a particle, a sound
 * and an animator stop.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class RestrainUI : MonoBehaviour {

    public UISprite[] mSprite;
    public Animator mAnimator;
    public bool mIsbool;
    /// <summary>
    /// Static, so every instance shares one audio source. It is handed to ControlFight.PlaySound
    /// and replaced with whatever that call returns.
    /// </summary>
    public static AudioSource audioKeZhi;

    public IEnumerator SetRestrain(bool IsBool)
    {
        mIsbool = IsBool;
        gameObject.SetActive(true);
        mAnimator.enabled = true;

        RestrainType(ControlFight.mControlFight.mDefendList[0].hero.five_element);

        int type1 = ControlFight.mControlFight.mAttackList[0].hero.five_element;
        int type2 = ControlFight.mControlFight.mDefendList[0].hero.five_element;

        mSprite[1].spriteName = "word_" + RestrainType(ControlFight.mControlFight.mAttackList[0].hero.five_element);
        mSprite[1].MakePixelPerfect();
        mSprite[3].spriteName = "word_" + RestrainType(ControlFight.mControlFight.mDefendList[0].hero.five_element );
        mSprite[3].MakePixelPerfect();

        if (IsBool)
        {
            // IsBool true means the defender is hit. The loss is floored, so fc 157 loses 31 (157
            // × 0.2 = 31.4) and drops to 126.
            int dps = Mathf.FloorToInt(ControlFight.mControlFight.mDefendList[0].fc*0.2f);
            ControlFight.mControlFight.mDefendList[0].fc = ControlFight.mControlFight.mDefendList[0].fc - dps;
            ControlFight.mTileAni.mDefendUI.Hp.text = ControlFight.mControlFight.mDefendList[0].fc + string.Empty;
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mDefendUI, -dps, -10, true));

            // The two branches mirror the layout. The sprite positions swap between top and
            // bottom, and mSprite[2] is rotated 0 or 180 degrees about Y.
            mSprite[1].transform.localPosition = new Vector3(-138.5f, 115f, 0);
            mSprite[4].transform.localPosition = new Vector3(-135f, 100f, 0);
            mSprite[3].transform.localPosition = new Vector3(172.5f, -70f, 0);
            mSprite[2].transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            int dps = Mathf.FloorToInt(ControlFight.mControlFight.mAttackList[0].fc * 0.2f);
            ControlFight.mControlFight.mAttackList[0].fc = ControlFight.mControlFight.mAttackList[0].fc - dps;
            ControlFight.mTileAni.mAttackUI.Hp.text = ControlFight.mControlFight.mAttackList[0].fc + string.Empty;
            StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mAttackUI, -dps, -10, true));

            mSprite[1].transform.localPosition = new Vector3(-138.5f, -70f, 0);
            mSprite[4].transform.localPosition = new Vector3(176, 110f, 0);
            mSprite[3].transform.localPosition = new Vector3(172.5f, 115f, 0);
            mSprite[2].transform.localRotation = Quaternion.Euler( new Vector3(0,180,0));
        }

        // A caller that yields on this coroutine resumes one second after the damage is applied.
        yield return CommAnimation.WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Maps element codes 1 to 6 onto sprite-name suffixes. Any other value returns an empty
    /// string, which leaves only the prefix. UpdateHeroInfo uses this mapping too.
    /// </summary>
    public static string RestrainType(int type)
    {
        if (type == 1)
        {
            return "gold";
        }
        else if (type == 2)
        {
            return "wood";
        }
        else if (type == 3)
        {
            return "water";
        }
        else if (type == 4)
        {
            return "fire";
        }
        else if (type == 5)
        {
            return "earth";
        }
        else if (type == 6)
        {
            return "all";
        }
        return string.Empty;
    }

    void PlaySound()
    {
        RestrainUI.audioKeZhi = ControlFight.PlaySound(RestrainUI.audioKeZhi, transform, "Sound/effect/kapaikezhi");
    }

    void Play()
    {
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
        // The flare is placed left of centre when the defender is hit and right of centre
        // otherwise.
        if (mIsbool)
            AttackAnimation.PlayParticleTwo("Effect1/Per/flare 25", 7, new Vector3(-0.2912707f, 0.2104976f, 0)); 
        else
            AttackAnimation.PlayParticleTwo("Effect1/Per/flare 25", 7, new Vector3(0.3491465f, 0.2104976f ,0)); 
    }

    void PlayEnd()
    {
        mAnimator.enabled = false;
    }
}
