/*
 * Holds inspector references to a hero card's sprites, star icons, level label and panel; it
 * defines no behaviour.
 */
using UnityEngine;
/// <summary>
/// 英雄UI面板，踢出不必要的设置
/// </summary>
public class HeroUI : MonoBehaviour
{
    public UISprite mSprite;
    public UISprite mSpriteBg;
    public UISprite mSpriteAttri;
    public UISprite[] mStar;
    public UISprite mStarBg;
    public UILabel mLevel;
    public UISprite mLevelBg;
    public UIPanel mPlane;
}
