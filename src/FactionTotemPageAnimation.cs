/*
 * Drives the infusion animation in a chain. Play blocks clicks and turns on each selected hero
 * slot's glow. FlyTuoWei tweens a slot's trail to the infused totem. The tween's end starts that
 * totem's animator and fountain effect. RefreshUI redraws the page and shows the result. Slot and
 * totem positions come from the FactionTotemPageUI on this object.
 */
using UnityEngine;

public class FactionTotemPageAnimation : MonoBehaviour
{

    private FactionTotemPageUI ftpUI;

    public int animCount = 1;

    void Awake()
    {
        ftpUI = GetComponent<FactionTotemPageUI>();
    }

    void OnEnable()
    {
        // Resets every animation type on each enable, so a page reopened mid-animation starts with
        // glows, trails and totem effects hidden; only type 0 does anything.
        for (int i = 0; i < animCount; i++)
        {
            Stop(i);
        }
    }

    public void Play(int type)
    {
        SmallUI.Instance.cannotClick.SetActive(true);
        if (type == 0)
        {
            PlayFuLingAnim();
        }
    }

    public void Stop(int type)
    {
        if (type == 0)
        {
            StopFuLingAnim();
        }
    }

    // 附灵动画
    private void PlayFuLingAnim()
    {
        // Only the first BeFuLingHeroCount slots glow, matching the slots Initialize fills from
        // the left.
        for (int i = 0; i < ftpUI.BeFuLingHeroCount; i++)
        {
            Transform father = ftpUI.heroTransArr[i];
            GameObject faguang = father.Find("tutengjuese").gameObject;
            faguang.SetActive(true);
        }
    }

    public void FlyTuoWei(GameObject tuoweiObj)
    {
        if (tuoweiObj != null)
        {
            var particle = tuoweiObj.transform.Find("ball 11").GetComponent<ParticleEmitter>();
            // Clearing leftover particles before reactivating keeps a previous flight's particles
            // from showing at the start.
            particle.ClearParticles();

            tuoweiObj.SetActive(true);
            // Target x is the totem's slot offset minus the hero slot's own x, in the trail's
            // parent space: for FuLingTotemIndex 2 and a parent at x 100, x = -23 + 320 - 100 =
            // 197.
            Vector3 toPos = new Vector3(-23f + ftpUI.FuLingTotemIndex * 160f - tuoweiObj.transform.parent.localPosition.x, 430f, 0);
            TweenPosition tp = TweenPosition.Begin(tuoweiObj, 0.6f, toPos);
            EventDelegate.Add(tp.onFinished, OnFlyTuoWeiFinished);
        }
    }

    private void OnFlyTuoWeiFinished()
    {
        // UITweener.current is the tween whose onFinished is running, so one handler serves every
        // hero's trail.
        UITweener tp = UITweener.current;
        tp.transform.localPosition = Vector3.zero;
        tp.gameObject.SetActive(false);

        Transform totemTrans = ftpUI.totemTransArr[ftpUI.FuLingTotemIndex].Find("build");
        Animator anim = totemTrans.GetComponent<Animator>();
        anim.enabled = true;

        GameObject fountain_effect = totemTrans.Find("sishou_effect").gameObject;
        fountain_effect.GetComponent<UISkillAnimation>().Reset();
        fountain_effect.SetActive(true);

        EventDelegate.Remove(tp.onFinished, OnFlyTuoWeiFinished);
    }

    // 附灵停止
    private void StopFuLingAnim()
    {
        foreach (Transform tra in ftpUI.heroTransArr)
        {
            GameObject faguang = tra.Find("tutengjuese").gameObject;
            GameObject tuoweiObj = tra.Find("tutengtuowei").gameObject;
            faguang.SetActive(false);
            tuoweiObj.transform.localPosition = Vector3.zero;
            tuoweiObj.SetActive(false);
        }

        foreach (Transform totem in ftpUI.totemTransArr)
        {
            Transform totemTrans = totem.Find("build");
            Animator anim = totemTrans.GetComponent<Animator>();
            anim.enabled = false;

            GameObject fountain_effect = totemTrans.Find("sishou_effect").gameObject;
            fountain_effect.SetActive(false);
        }
    }

    public void RefreshUI()
    {
        ftpUI.SelfInitialize();

        if (!string.IsNullOrEmpty(ftpUI.fuLingResultStr))
        {
            UIToast.Create(ftpUI.fuLingResultStr);
        }
    }
}
