/*
 * Shows a skill banner: YieldSkillAnimatorState turns on the shared dimming overlay, sets mSprite
 * to the given sprite name, shows obj and fires the Animator trigger "Letf" or "Right" for the
 * SkillName, then waits one second. PlayEnd disables the Animator and hides obj but leaves the
 * overlay on.
 */
using UnityEngine;
using System.Collections;

public class SkillShow : MonoBehaviour {


    public enum SkillName
    {

        Letf,
        Right
    }

    private const string Letf = "Letf";
    private const string Right = "Right";
    public GameObject obj;
    public UISprite mSprite;
    public Animator mAnimator;
    private string GetSkillType(SkillName type)
    {
        switch (type)
        {
            case SkillName.Letf:
                return Letf;
            case SkillName.Right:
                return Right;
            
        }
        return string.Empty;
    }

    public IEnumerator YieldSkillAnimatorState(string Skill_key,SkillName type)
    {
        ControlFight.mTileAni.mHei.gameObject.SetActive(true);
        mSprite.spriteName = Skill_key;
        string name = GetSkillType(type);
        obj.gameObject.SetActive(true);
        mAnimator.enabled = true;
        mAnimator.SetTrigger(name);
        yield return CommAnimation.WaitForSeconds(1f);//技能播放完成时间
    }


    public void PlayEnd()
    {
        mAnimator.enabled = false;
        obj.gameObject.SetActive(false);
    }
}
