/*
 * Animates the experience bar after equipment is strengthened, possibly across several level-ups.
 * OnCardMoveFinish starts it by setting the bar from the experience held before strengthening and
 * calling UptateAfterPlusExpCardInfo. That method picks a target fill (1 for a level-up, otherwise
 * a fraction) and subtracts the consumed experience from plusExp. Update eases the bar toward the
 * target each frame. When the bar arrives, a full bar spawns a star effect, and any leftover
 * plusExp then moves on to the next level; otherwise the animation stops. Disabling the object
 * sets the equipment to finalLevel.
 */
using UnityEngine;

public class EquipIntensifyAnimation : MonoBehaviour {

    /// <summary>
    /// 卡片信息
    /// </summary>
    public GameObject CardInfoObj;
    /// <summary>
    /// 经验条
    /// </summary>
    public UISlider expSlider;
    /// <summary>
    /// 多加的经验
    /// </summary>
    public int plusExp;
    /// <summary>
    /// 强化前卡片等级
    /// </summary>
    public int beforeIntensifyLevel;
    /// <summary>
    /// 强化前经验
    /// </summary>
    public int beforeIntensifyExp;
    /// <summary>
    /// 强化完卡片最终等级
    /// </summary>
    public int finalLevel;
    /// <summary>
    /// 被强化的卡片
    /// </summary>
    public UserEquipment beIntensifyHero;
    /// <summary>
    /// 强化后等级
    /// </summary>
    public UILabel afterLv;
    /// <summary>
    /// 强化后攻击
    /// </summary>
    public UILabel afterAp;
    /// <summary>
    /// 强化后防御
    /// </summary>
    public UILabel afterDp;
    /// <summary>
    /// 强化前等级
    /// </summary>
    public UILabel curLv;
    /// <summary>
    /// 多加的经验
    /// </summary>
    public UILabel plusExpLabel;
    /// <summary>
    /// 星级突破特效
    /// </summary>
    public GameObject starEffectObj;

    /// <summary>
    /// 经验条动画速度
    /// </summary>
    public float lerpSpeed = 1.5f * 5;
    /// <summary>
    /// 是否开始播放经验条动画
    /// </summary>
    bool startLerp = false;
	/// <summary>
	/// Target slider value for the current level step, set by UptateAfterPlusExpCardInfo and read
	/// by Update.
	/// </summary>
	float endValue;
    private void OnEnable()
    {
        CardInfoObj.SetActive(false);
        startLerp = false;
    }

    private void OnDisable()
    {
        startLerp = false;
        // Wherever the animation had reached, the equipment ends on finalLevel once this object is
        // disabled.
        beIntensifyHero.level = finalLevel;
    }

    private void Update()
    {
        if (startLerp)
        {
            // Each frame the bar closes a fraction of the remaining gap, giving an ease-out: at
            // lerpSpeed 7.5 and 60 fps it closes about 12.5% per frame.
            expSlider.value = Mathf.Lerp(expSlider.value, endValue, lerpSpeed * Time.deltaTime);

            // The 0.01 tolerance is needed because this lerp only approaches endValue and may
            // never reach it exactly.
            if (Mathf.Abs(expSlider.value - endValue) <= 0.01f)//当动画快结束的时候
            {
                if (endValue == 1f)//播放星级突破特效
                {
                    GameObject starEffect = Instantiate(starEffectObj) as GameObject;
                    starEffect.transform.parent = expSlider.transform;
                    starEffect.transform.localPosition = new Vector3(187, 0, 0);
                    starEffect.transform.localEulerAngles = Vector3.zero;
                    starEffect.transform.localScale = Vector3.one;
                    UISpriteAnimation anim = starEffect.GetComponent<UISpriteAnimation>();
                    anim.isDestroy = true;
                    anim.Reset();

                    // Empties the bar so the next level's fill starts from zero.
                    expSlider.value = 0;
                }

                if (plusExp > 0)//还有剩余经验值
                {
                    // Leftover experience is carried into the following level, with 0 as the
                    // experience already in that level.
                    int finalLlevel = beIntensifyHero.level + 1;
                    UptateAfterPlusExpCardInfo(finalLlevel, plusExp, 0);
                }
                else//动画结束
                {
                    startLerp = false;
                    beIntensifyHero.level = finalLevel;
                }
            }
        }
    }

    /// <summary>
    /// 卡片移动完毕
    /// </summary>
    public void OnCardMoveFinish()
    {
        CardInfoObj.SetActive(true);
        startLerp = true;

        int nextLevel = beforeIntensifyLevel+1;
        int curExp = plusExp + beforeIntensifyExp;

		EquipStarLevel s_equip=null;
		// Levels at or beyond max_level reuse the max_level entry, keeping the "star_level" + "_"
		// + "level" key inside the table.
		if(nextLevel<beIntensifyHero.equipment.max_level)
		{
			s_equip=GlobalData.equipStarLevelList[beIntensifyHero.equipment.star_level+"_"+nextLevel] as EquipStarLevel;
		}
		else
		{
			s_equip=GlobalData.equipStarLevelList
				[beIntensifyHero.equipment.star_level+"_"+beIntensifyHero.equipment.max_level] as EquipStarLevel;
		}

        // The starting fill is the experience already earned toward the next level: 30 of 120
        // required shows 0.25.
        expSlider.value = beforeIntensifyExp * 1f / s_equip.require_exp * 1f;

        plusExpLabel.text = "+" + plusExp;
        // curExp is the old experience plus the gain, and beforeIntensifyExp is what the bar
        // already shows.
        UptateAfterPlusExpCardInfo(nextLevel, curExp, beforeIntensifyExp);
    }
    /// <summary>
    /// 强化多加的经验后的卡片属性
    /// </summary>
    private void UptateAfterPlusExpCardInfo(int nextLevel, int curExp, int beforeExp)
    {
        EquipStarLevel s_equip = null;
		if(nextLevel<beIntensifyHero.equipment.max_level)
		{
			s_equip=GlobalData.equipStarLevelList[beIntensifyHero.equipment.star_level+"_"+nextLevel] as EquipStarLevel;
		}
		else
		{
			s_equip=GlobalData.equipStarLevelList
				[beIntensifyHero.equipment.star_level+"_"+beIntensifyHero.equipment.max_level] as EquipStarLevel;
		}

        #region UpdataExp
        int Ap = 0, Dp = 0;
        // Worked case: require_exp 120, beforeExp 30, plusExp 200 gives curExp 230 >= 120, so a
        // level-up, and plusExp becomes 200 - (120 - 30) = 110. Update then calls again with
        // curExp 110 and beforeExp 0. If the next level requires 150, the bar ends at 110 / 150,
        // about 0.73.
        if (curExp >= s_equip.require_exp)//判断是否会升级
        {
            endValue = 1f;
            afterLv.text = nextLevel.ToString();
            
            //等级
            beIntensifyHero.level = nextLevel;
            //攻击 防御
            Helper.GetUserEquipmentProperties(ref Ap, ref Dp, beIntensifyHero);
            afterAp.text = Ap.ToString();
            afterDp.text = Dp.ToString();

            curLv.text = "Lv" + (nextLevel-1);

            plusExp -= s_equip.require_exp - beforeExp;
        }
        else//不会升级
        {
            // Uses the remaining plusExp rather than curExp for the partial fill.
            endValue = (beforeExp + plusExp) * 1f / s_equip.require_exp * 1f;

            //等级
            afterLv.text = (nextLevel-1).ToString();
            //攻击
			
			Helper.GetUserEquipmentProperties(ref Ap, ref Dp, beIntensifyHero);
            afterAp.text = Ap.ToString();
            afterDp.text = Dp.ToString();
            curLv.text = "Lv" + (nextLevel-1);

            // Zeroing plusExp makes Update stop once this step's animation finishes.
            plusExp = 0;
        }
        #endregion
    }
}
