/*
 * Animates a hero's experience bar after intensification, one level at a time. OnCardMoveFinish
 * sets the starting fill and the first target, and OnCardMoveFinish1 then lets Update ease the bar
 * toward it. Each time the bar fills, a star effect plays, the bar resets and the leftover plusExp
 * is applied to the next level until none remains. plusExp and beIntensifyHero.level are consumed
 * and raised across these calls, and the level ends at finalLevel.
 */
using UnityEngine;

/// <summary>
/// 英雄强化动画
/// </summary>
public class HeroIntensifyAnimation : MonoBehaviour
{

    /// <summary>
    /// 武将信息
    /// </summary>
    public GameObject CardInfoObj;

    /// <summary>
    /// 经验值Slider
    /// </summary>
    public UISlider expSlider;

    /// <summary>
    /// 增加的经验
    /// </summary>
    public int plusExp;

    /// <summary>
    /// 在被强化武将的等级
    /// </summary>
    public int beforeIntensifyLevel;

    /// <summary>
    /// 在被强化武将的经验
    /// </summary>
    public int beforeIntensifyExp;

    /// <summary>
    /// 最后的等级
    /// </summary>
    public int finalLevel;

    /// <summary>
    /// 被强化的武将
    /// </summary>
    public UserHero beIntensifyHero;

    /// <summary>
    /// 强化后等级
    /// </summary>
    public UILabel afterLv;

    /// <summary>
    /// 强化后攻击数值
    /// </summary>
    public UILabel afterAp;

    /// <summary>
    /// 强化后防御数值
    /// </summary>
    public UILabel afterDp;

    /// <summary>
    /// 当前等级显示
    /// </summary>
    public UILabel curLv;

    /// <summary>
    /// 增加的经验显示
    /// </summary>
    public UILabel plusExpLabel;

    /// <summary>
    /// 心星特效
    /// </summary>
    public GameObject starEffectObj;

    /// <summary>
    /// Gates the lerp in Update. It is set by OnCardMoveFinish1 and cleared on enable, on disable
    /// and once experience runs out.
    /// </summary>
    bool startLerp = false;
    /// <summary>
    /// The bar covers lerpSpeed*deltaTime of the remaining gap each frame; at 60 fps that is 7.5/60
    /// = 0.125.
    /// </summary>
    public float lerpSpeed = 7.5f;

    /// <summary>
    /// Target fill between 0 and 1; exactly 1 means the current level is completed.
    /// </summary>
    float endValue = 0;


    void OnEnable()
    {
        CardInfoObj.SetActive(false);
        startLerp = false;
    }

    void OnDisable()
    {
        startLerp = false;
        if (beIntensifyHero != null)
        {
            // The level is raised one step at a time during the animation, so disabling it mid-way
            // still leaves the hero at finalLevel.
            beIntensifyHero.level = finalLevel;
        }
    }

    void Update()
    {
        if (startLerp)
        {

            // The sprite's x position tracks the fill, reaching 415 at a full bar.
            expSlider.value = Mathf.Lerp(expSlider.value, endValue, lerpSpeed * Time.deltaTime);
            expSlider.transform.Find("Sprite").localPosition = new Vector3(expSlider.value * 415, 0, 0);

            // Lerp only approaches the target and never lands on it exactly, so being within 0.01
            // counts as arrival.
            if (Mathf.Abs(expSlider.value - endValue) <= 0.01f)
            {
                if (endValue == 1)
                {

                    GameObject effect = Instantiate(starEffectObj) as GameObject;
                    effect.transform.parent = expSlider.transform;
                    effect.transform.localPosition = new Vector3(194, -418, 0);
                    effect.transform.localEulerAngles = Vector3.zero;
                    effect.transform.localScale = Vector3.one;
                    UISpriteAnimation anim = effect.GetComponent<UISpriteAnimation>();
                    anim.isDestroy = true;
                    anim.Reset();
                    expSlider.value = 0;
                }
                // By now the level has already been raised, so level + 1 targets the following
                // level. The new level starts empty, hence beforeExp is 0 and the remaining
                // plusExp is the whole total.
                if (plusExp > 0)
                {
                    int nextLevel = beIntensifyHero.level + 1;
                    UptateAfterPlusExpCardInfo(nextLevel, plusExp, 0);
                }
                else
                {
                    startLerp = false;
                    beIntensifyHero.level = finalLevel;
                }
            }
        }
    }


    /// <summary>
    /// 武将信息移动完成
    /// </summary>
    public void OnCardMoveFinish()
    {
        CardInfoObj.SetActive(true);


        int nextLevel = beforeIntensifyLevel + 1;

        int curExp = plusExp + beforeIntensifyExp;
        StarLevel starLevel = null;

        // Requirements are keyed by grade + "_" + level. At or past max_level, the max-level entry
        // is used instead.
        if (nextLevel < beIntensifyHero.hero.max_level)
        {
            starLevel = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + nextLevel];
        }
        else
        {
            starLevel = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + beIntensifyHero.hero.max_level];
        }

        // The starting fill is pre-intensify experience over the next level's requirement, for
        // example 30 of 100 gives 0.3.
        expSlider.value = (float)beforeIntensifyExp / starLevel.require_exp;
        plusExpLabel.text = "+" + plusExp;

        UptateAfterPlusExpCardInfo(nextLevel, curExp, beforeIntensifyExp);
    }

    public void OnCardMoveFinish1()
    {
        startLerp = true;
    }

    /// <summary>
    /// 更新强化后武将信息
    /// </summary>
    void UptateAfterPlusExpCardInfo(int nextLevel, int curExp, int beforeExp)
    {
        StarLevel starLevel = null;

        if (nextLevel < beIntensifyHero.hero.max_level)
        {
            starLevel = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + nextLevel];
        }
        else
        {
            starLevel = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + beIntensifyHero.hero.max_level];
        }

        int ap = 0;
        int dp = 0;
        int type = 0;
        // type is 1 for heroes, 2 for pets, beasts and fairies, and 0 otherwise; it is passed to
        // Helper.GetUserHeroProperties.
        if (beIntensifyHero.type == (int)UserHero.USER_HERO_TYPE.HERO)
        {//武将
            type = 1;
        }
        else if (beIntensifyHero.type == (int)UserHero.USER_HERO_TYPE.PET
            || beIntensifyHero.type == (int)UserHero.USER_HERO_TYPE.BEAST
            || beIntensifyHero.type == (int)UserHero.USER_HERO_TYPE.FAIRY)
        {//宠物或者神兽
            type = 2;
        }

        // For example, with beforeExp 30, a requirement of 100 and plusExp 150, curExp is 180.
        // That is a level-up, and plusExp drops to 150 - 70 = 80 for the next pass.
        if (curExp >= starLevel.require_exp)//单级强化
        {
            endValue = 1;
            afterLv.text = nextLevel.ToString();
            beIntensifyHero.level = nextLevel;

            Helper.GetUserHeroProperties(ref ap, ref dp, beIntensifyHero, type);

            afterAp.text = ap.ToString();
            afterDp.text = dp.ToString();
            curLv.text = "Lv" + (nextLevel - 1);

            plusExp -= (starLevel.require_exp - beforeExp);
        }
        else//只强化到当前级
        {
            // Partial fill: 0 + 80 against a requirement of 200 gives 0.4. Zeroing plusExp makes
            // Update stop once the bar arrives.
            endValue = (float)(beforeExp + plusExp) / starLevel.require_exp;
            afterLv.text = (nextLevel - 1).ToString();

            Helper.GetUserHeroProperties(ref ap, ref dp, beIntensifyHero, type);

            afterAp.text = ap.ToString();
            afterDp.text = dp.ToString();
            curLv.text = "Lv" + (nextLevel - 1);

            plusExp = 0;
        }
    }
}
