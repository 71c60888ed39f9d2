/*
 * Keeps a row of hero portrait slots in step with mList. Slot i shows hero i with portrait,
 * element icon, grade frame, level and up to five stars. Heroes with fc at or below zero are drawn
 * in the gray atlas and the alternate font. DeathUpdate moves a dead hero to the end of the list
 * and redraws, so living heroes fill the front slots. The first slot's plane ends each redraw
 * scaled to 1.1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateHeroInfo : MonoBehaviour
{
    public HeroUI[] HeroUIList;

    public List<HeroData> mList;

    private UISprite mCurrentSprite;

    public void DeathUpdate(HeroData d,bool isAttack)
    {
        // UpdateSpriteList sets this scale to 1.1 at its end, so after DeathUpdate returns the
        // plane is at 1.1.
        HeroUIList[0].mPlane.transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
        Pop(d);
        UpdateSpriteList(isAttack);
    }

    public void UpdateSpriteList(bool isAttack)
    {
        for (int i = 0; i < HeroUIList.Length; i++)
        {
            // Slots past the end of mList are hidden. With 5 slots and 3 heroes, slots 3 and 4 are
            // turned off.
            if (i >= mList.Count)
            {
                HeroUIList[i].gameObject.SetActive(false);
            }
            else
            {
                HeroUIList[i].gameObject.SetActive(true);

                HeroUIList[i].mSprite.spriteName = mList[i].hero.portrait;
                HeroUIList[i].mSpriteAttri.spriteName = "five_element_" + RestrainUI.RestrainType(mList[i].hero.five_element);
                HeroUIList[i].mSpriteBg.spriteName = "card_frame_" + mList[i].hero.grade;
                HeroUIList[i].mStarBg.spriteName = "battle_7_" + mList[i].hero.grade;

                // For the defending side in Pve, WgPve and Ycls, the level and its
                // background are hidden.
                if (!isAttack
                    && (ControlFight.mControlFight.mType == ControlFight.BattleType.Pve 
                    || ControlFight.mControlFight.mType == ControlFight.BattleType.WgPve
                    || ControlFight.mControlFight.mType == ControlFight.BattleType.Ycls))
                {
                    HeroUIList[i].mLevel.gameObject.SetActive(false);
                    HeroUIList[i].mLevelBg.gameObject.SetActive(false);
                }
                else
                {
                    HeroUIList[i].mLevel.gameObject.SetActive(true);
                    HeroUIList[i].mLevelBg.gameObject.SetActive(true);
                    HeroUIList[i].mLevel.text = ("Lv" + mList[i].level);
                }

                // Exactly five star slots are toggled, so each HeroUI needs at least five mStar
                // entries. A grade of 3 shows stars 0 to 2 and hides 3 and 4.
                for (int j = 0; j < 5; j++)
                {
                    if (j < mList[i].hero.grade)
                    {
                        HeroUIList[i].mStar[j].gameObject.SetActive(true);
                    }
                    else
                    {
                        HeroUIList[i].mStar[j].gameObject.SetActive(false);
                    }
                }

                // Atlas index 0 and font index 1 draw a defeated hero. The else branch restores
                // the normal atlas and font index 0.
                if (mList[i].fc <= 0)
                {
                    HeroUIList[i].mSpriteAttri.atlas = ControlFight.mControlFight.mUIAtlasGray[0];
                    HeroUIList[i].mSpriteBg.atlas = ControlFight.mControlFight.mUIAtlasGray[0];
                    HeroUIList[i].mLevelBg.atlas = ControlFight.mControlFight.mUIAtlasGray[0];
                    HeroUIList[i].mSprite.atlas = ControlFight.mControlFight.mUIAtlasGray[0];
                    HeroUIList[i].mStarBg.atlas = ControlFight.mControlFight.mUIAtlasGray[0];
                    HeroUIList[i].mLevel.bitmapFont = ControlFight.mControlFight.mUIFont[1];
                    for (int j = 0; j < 5; j++)
                    {
                        HeroUIList[i].mStar[j].atlas = ControlFight.mControlFight.mUIAtlasGray[0];
                    }
                }
                else
                {
                    HeroUIList[i].mSpriteAttri.atlas = ControlFight.mControlFight.mUIAtlas[0];
                    HeroUIList[i].mSpriteBg.atlas = ControlFight.mControlFight.mUIAtlas[0];
                    HeroUIList[i].mLevelBg.atlas = ControlFight.mControlFight.mUIAtlas[0];
                    HeroUIList[i].mSprite.atlas = ControlFight.mControlFight.mUIAtlas[0];
                    HeroUIList[i].mStarBg.atlas = ControlFight.mControlFight.mUIAtlas[0];
                    HeroUIList[i].mLevel.bitmapFont = ControlFight.mControlFight.mUIFont[0];
                    for (int j = 0; j < 5; j++)
                    {
                        HeroUIList[i].mStar[j].atlas = ControlFight.mControlFight.mUIAtlas[0];
                    }
                }             
            }
        }
        HeroUIList[0].mPlane.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    public void Pop(HeroData d)
    {
        // Remove drops the first matching entry and Add appends, moving d to the end. If d was not
        // in the list, it is only appended.
        mList.Remove(d);
        mList.Add(d);
    }

    public void SetAshing(UISprite obj, bool Isdeath)
    {
        if (Isdeath)
        {
            // A dead sprite is tinted to gray 102 with full alpha; otherwise it is reset to opaque
            // white.
            obj.color = new Color32(102, 102, 102,255);
        }
        else
        {
            obj.color = new Color32(255, 255, 255, 255);
        }
    }

    public void SetTouXiang(UISprite obj)
    {
        
    }
}
