/*
 * Font size constants and a helper that hands text, color and size straight to UILabel.Create.
 */
using UnityEngine;

public class UITextPool
{
    public enum TYPE
    {
        /// <summary>
        /// The later members count up from 3, so they are 4, 5 and 6.
        /// </summary>
        eFontLishu_28 = 3,
        eFontLishu_30,
        eFontLishu_36,
        eFontLishu_48,
    }
    public enum TYPETTF
    {
        /// <summary>
        /// These values are used as font sizes; DecodeXml uses eTTF_SM_SIZE, 22, when fontsize is
        /// empty.
        /// </summary>
        eTTF_Default = 24,
        eTTF_SM_SIZE = 22,
        eTTF_BIG= 28,
    }
    public static UILabel GetTextTTF(int fontSize, string strText, Color32 color)
    {
        return UILabel.Create(strText, color, fontSize);
    }

}
