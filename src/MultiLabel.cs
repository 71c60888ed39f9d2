/*
 * Lays out mixed text, clickable link labels and images in a fixed width, wrapping into rows. The
 * ToXml helpers build label and image elements inside an items root. DecodeXml turns each element
 * into an ItemInfo, and Create places them left to right on a new UILayer, starting a row when the
 * next piece does not fit. Text is split by a width estimate from CharSize, not by measured
 * glyphs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


public class MultiLabel
{
    private static Dictionary<int, int> DicCharWidth = new Dictionary<int, int>();

    public class ItemInfo
    {
        //1文本info
        public Color32 color { get; set; }
        public string userData { get; set; }
        public int tag { get; set; }
        public bool bClick { get; set; }
        public int fontSize { get; set; }
        public string strText { get; set; }
        //2图片info
        public string src { get; set; }
        public Vector2 imageSize { get; set; }
    }

    /// <summary>
    /// The text is inserted as raw markup, so it must already be valid XML content. The color must
    /// be "r,g,b" bytes for DecodeXml, and userdata and tag are fixed.
    /// </summary>
    public static string ToXmlText(string str, string color,int FontSise)
    {
        return "<label color='" + color + "' userdata='aaaa' tag='11' click='false' fontsize='"+FontSise+"'>" + str + "</label>";
    }
    /// <summary>
    /// Only userdata changes with index; src and the 20 by 20 size are fixed.
    /// </summary>
    public static string ToXmlImg(int index)
    {
        return "<image src='temp/001.png' size='20,20' userdata = '" + index + "'/>";
    }
    public static string ToXmlLinkBtn(string color, string userdata,int tag, string content,int FontSise)
    {
        return "<label color='" + color + "' userdata='" + userdata + "' tag='"+tag+"' click='true' fontsize='" + FontSise + "'>"+content+"</label> ";
    }
    public static string ToXml(string str)
    {
        return "<?xml version='1.0' encoding='utf-8'?><items>" + str + "</items>";
    }
    public delegate GameObject AnimateDelegate(ItemInfo info);
    /// <summary>
    /// 生成 多行文本内容
    /// </summary>
    /// <param name="strContent">文本内容类型  XML</param>
    public static UILayer Create(string strContent, float width, float height, AnimateDelegate ani, EventDelegate.Callback funcDel)
    {
        // Zero or negative width returns null before any parsing. curY starts at the given height
        // and is the row step; only when height is 0 is it taken from the first item's size.
        // hHeight starts at 0 and moves down one step per wrap.
        if (width <= 0) { return null; }
        float deep = 0;
        // Malformed XML makes LoadXml throw, and the exception leaves Create.
        ArrayList list = DecodeXml(strContent);

        float curY = height;
        float curX = 0;
        float hHeight = 0;
        UILayer layer = UILayer.Create("MultiLabel");
        for (int i = 0; i < list.Count; ++i)
        {
            ItemInfo info = (ItemInfo)list[i];
            if (info.src != null && info.src.Length > 0)    //图片处理
            {
                // Images are skipped entirely without an ani delegate, which builds each image's
                // GameObject.
                if (ani == null) { continue; }
                GameObject obj = ani(info);
                if (curY == 0) { curY = info.imageSize.y; }
                if (curX + info.imageSize.x > width)  //进行换行处理
                {
                    curX = 0;
                    hHeight -= curY;
                }
                // Images and link buttons are placed at curX plus half their width, while text
                // labels below are placed at curX itself.
                layer.AddChild(obj, new Vector3(curX + info.imageSize.x / 2, hHeight, deep));
                curX += info.imageSize.x;
            }
            else if (info.bClick) //文本中添加按纽
            {
                UILinkButton linkButton = UILinkButton.CreateTTF(info.strText, info.color, info.fontSize, funcDel);
                // The ItemInfo is stored on the button, so its userData and tag stay reachable
                // from the click.
                linkButton.Btn.Data = info;
                if (curY == 0) { curY = linkButton.Height; }
                if (curX + linkButton.Width > width)  //进行换行处理
                {
                    curX = 0;
                    hHeight -= curY;
                }
                layer.AddChild(linkButton.gameObject, new Vector3(curX + linkButton.Width / 2, hHeight));
                curX += linkButton.Width;
            }
            else //文本处理
            {
                if (curY == 0) { curY = info.fontSize; }
                // Every line after the first starts a new row, and an empty line still moves down
                // a row but adds no label.
                string[] lines = info.strText.Split(new char[] {'\n'});
                for (int j = 0; j < lines.Length; j++)
                {
                    if (j > 0)
                    {
                        hHeight -= curY;
                        curX = 0;
                    }
                    if (lines[j].Length == 0)
                    {
                        continue;
                    }
                    string strAddText = lines[j];

                    while (true)
                    {
                        // SplitString gives the index of the last character that fits in the
                        // remaining width, the full length when everything fits, or -1 when even
                        // the first character overflows.
                        int nRow = SplitString(strAddText, info.fontSize, width - curX);
                        // At the start of a row nothing fits, so one character is forced. For
                        // longer text nRow 0 takes one character; for a single character nRow 1
                        // equals the length and ends the loop.
                        if (nRow == -1 && curX == 0) { nRow = strAddText.Length > 1 ? 0 : 1; }
                        // Mid-row overflow moves to a new row and retries the same text.
                        if (nRow == -1)
                        {
                            hHeight -= curY;
                            curX = 0;
                            continue;
                        }
                        int nEnd = strAddText.Length;
                        string strComment = strAddText;
                        string strOther = strAddText;
                        if (nRow != strAddText.Length)
                        {
                            // With fontSize 20 and 100 free, "abcdefghijkl" overflows at index 10,
                            // so nRow is 9. "abcdefghij" is placed and "kl" is carried on to the
                            // next pass.
                            strAddText = strAddText.Substring(nRow + 1);
                            strOther = strComment.Remove(nRow + 1);
                        }

                        UILabel label = UITextPool.GetTextTTF(info.fontSize, strOther, info.color);
                        layer.AddChild(label.gameObject, new Vector3(curX, hHeight));
                        curX += label.width;
                        if (nRow == nEnd)
                        {
                            break;
                        }
                    };
                }
            }
        }
        // Half a row more than one step is added below the last row. With height 30 and one wrap,
        // hHeight is -30 before and -75 after, so Size is (width, 75).
        hHeight -= (curY * 1.5f);
        layer.Size = new Vector2(width, Mathf.Abs(hHeight));
        return layer;
    }


    public static int SplitString(string str, int fontSize, float width)
    {
        int curWidth = 0;
        int nRet = str.Length;

        for (int i = 0; i < str.Length; i++)
        {
            int addSize = CharSize(str[i], fontSize);

            curWidth += addSize;
            // The first character that pushes the total past the width ends the scan; the returned
            // i - 1 is the last character that fits.
            if (curWidth > width)
            {
                nRet = i - 1;
                break;
            }
        }
        return nRet;
    }

    public static int CharSize(char str, int fontSize)
    {
        int nChar = (int)str;
        // Codes above 128 count as a full fontSize and all others as half rounded up: size 22
        // gives 11 and size 25 gives 13.
        if (nChar > 128)
        {
            return fontSize;
        }
        return Mathf.CeilToInt(fontSize * 0.5f);
    }
    /// <summary>
    /// 将XMl文件转化
    /// </summary>
    public static ArrayList DecodeXml(string str)
    {
        ArrayList list = new ArrayList();
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, nothing outside the string is fetched while parsing.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(str);
        XmlNodeList nodeList = xmlDoc.DocumentElement.ChildNodes;
        foreach (XmlNode xn in nodeList)
        {
            ItemInfo item = new ItemInfo();
            // Label attributes color, userdata, tag and click must all exist, since a missing one
            // makes GetNamedItem return null and .Value throw. color needs three byte values and
            // its alpha is always 255.
            if (xn.Name == "label")
            {
                XmlNode xmlNode = xn;
                list.Add(item);
                string[] strArr = xmlNode.Attributes.GetNamedItem("color").Value.Split(new char[] { ',' });
                item.color = new Color32(Convert.ToByte(strArr[0]), Convert.ToByte(strArr[1]), Convert.ToByte(strArr[2]), 255);
                item.userData = xmlNode.Attributes.GetNamedItem("userdata").Value;
                item.tag = Convert.ToInt32(xmlNode.Attributes.GetNamedItem("tag").Value);
                item.bClick = Convert.ToBoolean(xmlNode.Attributes.GetNamedItem("click").Value);
                //字体大小
                string strFontSize = xmlNode.Attributes.GetNamedItem("fontsize").Value;
                // An empty fontsize falls back to eTTF_SM_SIZE, 22.
                if (strFontSize.Length > 0)
                {
                    item.fontSize = Convert.ToInt32(strFontSize);
                }
                else
                {
                    item.fontSize = (int)UITextPool.TYPETTF.eTTF_SM_SIZE;
                }
                item.strText = xmlNode.InnerText;
            }
            else if (xn.Name == "image")
            {
                XmlNode xmlNode = xn;
                list.Add(item);
                item.src = xmlNode.Attributes.GetNamedItem("src").Value;
                string[] dst = xmlNode.Attributes.GetNamedItem("size").Value.Split(new char[] { ',' });
                item.imageSize = new Vector2(Convert.ToInt32(dst[0]), Convert.ToInt32(dst[1]));
                item.userData = xmlNode.Attributes.GetNamedItem("userdata").Value;
            }
            else
            {
                // Any other child, such as a text node directly under the root, is logged and left
                // out of the list.
                Debug.Log("error");
            }
        }
        return list;
    }

    public static int GetCharSize(char ch)
    {
        // Always returns 1, whatever the character.
        return new string(ch, 1).Length;
    }

    public static int GetLine(float width, int fontSize, string strValue)
    {
        int nRet = 0;
        // This counts every character at full fontSize, unlike CharSize. Thirty characters at size
        // 20 in width 250 give 600 / 250 = 2.4, which rounds up to 3.
        nRet = Mathf.CeilToInt(strValue.Length * fontSize / width);

        Debug.Log("strValue.Length" + strValue.Length * fontSize + ",width" + width + ",num" + nRet);
        return nRet;
    }
}
