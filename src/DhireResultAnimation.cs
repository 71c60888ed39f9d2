/*
 * Drives the reveal of a hired hero on the result card: while the card turns, Update reorders
 * layer depths so the face turned toward the viewer draws on top. Its public steps show the info
 * panel and banner, play banner animations from animatorControllers, and bring up the star group
 * matching the hero's grade, read from hireUI. FinalResult jumps straight to the finished layout
 * without animating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DhireResultAnimation : MonoBehaviour
{
    public GameObject infoObj;
    public GameObject bannerObj;
    public GameObject starsObj;
    public GameObject cardEffectObj;
    public BaseUI hireUI;
    public UISprite effectSprite;
    public UISprite fiveElementSprite;
    public UITexture portrait;
    public UITexture card_back;
    public UITexture card_frame;
    public RuntimeAnimatorController[] animatorControllers;
    public Animator mAnimator;

    private bool rotateFinish = false;
    private Vector3 resultPageResetPos = Vector3.zero;

    /// <summary>
    /// Hides every reveal element, including each star group's children, so each enable starts from
    /// the bare card.
    /// </summary>
    void OnEnable()
    {
        infoObj.SetActive(false);
        bannerObj.SetActive(false);
        starsObj.SetActive(false);
        cardEffectObj.SetActive(false);
        foreach (Transform item in starsObj.transform)
        {
            item.gameObject.SetActive(false);
            foreach (Transform child in item)
            {
                child.gameObject.SetActive(false);
            }
        }
        rotateFinish = false;
    }

    void OnDisable()
    {
        // Cancels any pending delayed SetActive.
        StopAllCoroutines();
    }

    void Update()
    {
        if (!rotateFinish)
        {
            // Maps the y rotation to half-turns offset by 90 degrees: 45 gives 0 (front, type 1),
            // 120 gives 1 (back, type 2) and 300 gives 2 (front); once rotateFinish is set, the
            // last depths stay.
            int ret = (int)((transform.localEulerAngles.y + 90) / 180);
            if (ret % 2 == 0)
            {
                SwitchDepth(1);
            }
            else
            {
                SwitchDepth(2);
            }
        }
    }

    public void OnAnimationFinish()
    {
        // Stops depth switching so the card keeps its current face order, then starts the banner.
        rotateFinish = true;
        infoObj.SetActive(true);
        OnCardMoveFinish();
    }
    //for common
    IEnumerator SetActive(ArrayList list)
    {
        GameObject obj = (GameObject)list[0];
        bool isActive = (bool)list[1];
        float t = (float)list[2];
        yield return new WaitForSeconds(t);
        obj.SetActive(isActive);
    }

    private void OnCardMoveFinish()
    {
        cardEffectObj.SetActive(true);
        bannerObj.SetActive(true);
        Animator ani = bannerObj.GetComponent<Animator>();
        // Controller 0 drives the banner's entry; StartVibrate swaps in controller 1.
        ani.runtimeAnimatorController = animatorControllers[0];
        ani.enabled = true;
    }
    public void StartAni()
    {
        mAnimator.enabled = false;
    }
    public void PlayAni()
    {
        mAnimator.enabled = true;
    }
    public void OnBannerFallUpFinish()
    {
        Animator ani = bannerObj.GetComponent<Animator>();
        ani.enabled = false;
        bannerObj.transform.localPosition = Vector3.zero;

        starsObj.SetActive(true);
        // The name of hireUI's GameObject decides which page type it is cast to, so that name must
        // match the component's real type. Star groups are children named by grade, for example
        // grade 4 finds child "4".
        int star = 1;
        if (hireUI.name == "HirePage")
        {
            HirePage Page = (HirePage)hireUI;
            star = Page.HireResult.hero.grade;
        }
        else if (hireUI.name == "dHirePage")
        {
            DhirePage Page = (DhirePage)hireUI;
            star = Page.HireResultHero.hero.grade;
        }
        Transform childTrans = starsObj.transform.Find(star.ToString());
        childTrans.gameObject.SetActive(true);
        childTrans.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// START TO Vibrate
    /// </summary>
    public void StartVibrate()
    {
        Animator ani = bannerObj.GetComponent<Animator>();
        ani.runtimeAnimatorController = animatorControllers[1];
        ani.enabled = true;
    }

    public void StopVibrate()
    {
        Animator ani = bannerObj.GetComponent<Animator>();
        ani.enabled = false;
        bannerObj.transform.localPosition = Vector3.zero;
    }

    public void OnAllAnimationFinish()
    {
    }

    public void FinalResult()
    {

        // Disables the card's Animator before writing the end pose so the animation does not
        // overwrite it; zero rotation leaves the front face showing.
        GetComponent<Animator>().enabled = false;
        transform.localPosition = new Vector3(-140, -80 - 7.22919f, -200f);
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        bannerObj.SetActive(true);

        bannerObj.GetComponent<Animator>().enabled = false;
        bannerObj.transform.localPosition = Vector3.zero;

        starsObj.SetActive(true);
        int star = 1;
        // Page names here match those in OnBannerFallUpFinish; with neither matching, the
        // one-star group is shown.
        if (hireUI.name == "HirePage")
        {
            HirePage Page = (HirePage)hireUI;
            star = Page.HireResult.hero.grade;
        }
        else if (hireUI.name == "dHirePage")
        {
            DhirePage Page = (DhirePage)hireUI;
            star = Page.HireResultHero.hero.grade;
        }
        Transform childTrans = starsObj.transform.Find(star.ToString());
        childTrans.gameObject.SetActive(true);
        childTrans.GetComponent<Animator>().enabled = false;
        // Unlike OnBannerFallUpFinish, shows every star child at once with the group Animator off:
        // star_ children at full scale, the rest with their sprite animation reset.
        for (int i = 0; i < childTrans.childCount; i++)
        {
            GameObject child = childTrans.GetChild(i).gameObject;
            child.SetActive(true);
            if (child.name.StartsWith("star_"))
            {
                child.transform.localScale = Vector3.one;
            }
            else
            {
                UISpriteAnimation ani = child.GetComponent<UISpriteAnimation>();
                ani.Reset();
            }
        }

        infoObj.SetActive(true);
        infoObj.transform.localPosition = new Vector3(160, -100 - 84.8f, 0f);
    }

    public void SwitchDepth(int type)
    {
        // Type 1 draws the card back lowest and the five-element icon highest; type 2 reverses the
        // order so the back covers the front.
        if (type == 1)//普通
        {
            card_back.depth = 56;
            effectSprite.depth = 57;
            portrait.depth = 58;
            card_frame.depth = 59;
            fiveElementSprite.depth = 60;
        }
        else if (type == 2)//背后
        {
            card_back.depth = 60;
            effectSprite.depth = 59;
            portrait.depth = 57;
            card_frame.depth = 58;
            fiveElementSprite.depth = 56;
        }
    }
}
