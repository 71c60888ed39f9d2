/*
 * Finds and masks words from the static hash table, whose keys are the listed words. Init must run
 * after hash is filled. It records the longest key and sets bits for every key's first character
 * and for every character used in any key, so the scans can skip positions quickly. Init only adds
 * bits and raises maxLength; it never clears them.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Sfs2X.Entities.Data;

public class Shield_Key : MonoBehaviour
{
    /// <summary>
    /// Entity holding an id and a word; the ISFSObject constructor passes the object on to
    /// BaseEntity.
    /// </summary>
    public class Shield : BaseEntity
    {
        public int id;
        public string str;

        public Shield()
        {

        }

        public Shield(ISFSObject dt)
            : base(dt)
        {

        }

    }
    private const string replaceStr = "*";
    public static Hashtable hash = new Hashtable();
    static BitArray firstCharCheck = new BitArray(65535);
    static BitArray allCharCheck = new BitArray(65535);
    static int maxLength = 0;

    public static void Init()
    {
        foreach (DictionaryEntry pair in hash)
        {
            string tempStr = (string)pair.Key;
            if (tempStr.Length <= 0)
                continue;
            maxLength = Mathf.Max(maxLength, tempStr.Length);
            firstCharCheck[tempStr[0]] = true;
            foreach (char c in tempStr)
                allCharCheck[c] = true;
        }
    }
    public static bool Exist(string str)
    {
        string _str = IsExist(str);
        if (_str != string.Empty)
        {
            ISFSObject dt = new SFSObject();
            dt.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            dt.PutUtfString("message", string.Format(Helper.GetLocalizationValue("Tip_box_Create_Character_7"), _str));
            SmallUI.Instance.PopUpTipBox(dt, null, null, null, 1);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Tries each start position with growing lengths up to maxLength and returns the first key
    /// found, so the shortest match at the earliest start wins. With key "ab" and text "xab", 'x'
    /// is skipped, "a" misses and "ab" is returned. If nothing matches, it returns an empty string.
    /// </summary>
    public static string IsExist(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            if (!firstCharCheck[text[i]])
                while (i < text.Length - 1 && !firstCharCheck[text[++i]]) ;
            for (int j = 1; j <= Mathf.Min(maxLength, text.Length - i); j++)
            {
                if (!allCharCheck[text[i + j - 1]])
                    break;
                string temp = text.Substring(i, j);
                if (hash.ContainsKey(temp))
                {
                    return temp;
                }
            }
        }

        return string.Empty;
    }
    /// <summary>
    /// Uses the same scan but keeps going, replacing every occurrence of each matched key in the
    /// result with one asterisk per character, so "ab" becomes "**".
    /// </summary>
    public static string ReplaceStr(string text)
    {
        string _text = text;
        for (int i = 0; i < text.Length; i++)
        {
            if (!firstCharCheck[text[i]])
                while (i < text.Length - 1 && !firstCharCheck[text[++i]]) ;
            for (int j = 1; j <= Mathf.Min(maxLength, text.Length - i); j++)
            {
                if (!allCharCheck[text[i + j - 1]])
                    break;
                string temp = text.Substring(i, j);
                if (hash.ContainsKey(temp))
                {

                    StringBuilder sb = new StringBuilder();
                    for (int k = 0; k < temp.Length; k++)
                    {
                        sb.Append(replaceStr);
                    }
                    _text = _text.Replace(temp, sb.ToString());
                }
            }
        }

        return _text;
    }
}
