/*
 * Resets and finishes the flip animation of one card; the card's parent must carry a UIPanel and
 * an Ani_Fanpai. Init restores panel depth 12 and hides the highlight. Type1AniEnd2 needs
 * Victory_Fanpai.Instance to be set. It marks the first flip as done through mIndex, shows the
 * screen's buttons only that first time, and highlights this card.
 */
using UnityEngine;
/// <summary>
/// 翻牌类型2
/// </summary>
public class Fanpai2 : MonoBehaviour
{
    public Animator m_Ani2;
    public void Init()
    {

        m_Ani2.enabled = false;
        transform.localScale = Vector3.one;
        transform.Find("GameObject").gameObject.SetActive(false);
        transform.parent.GetComponent<UIPanel>().depth = 12;
        transform.parent.GetComponent<Ani_Fanpai>().mBg.gameObject.SetActive(false);
    }
    public void Type1AniEnd2()
    {
        transform.parent.localScale = Vector3.one;
        if (Victory_Fanpai.Instance.mIndex == 0)
        {
            Victory_Fanpai.Instance.mbtn_fan.gameObject.SetActive(true);
            for (int i = 0; i < 2; i++)
            {
                Victory_Fanpai.Instance.mbtn[i].gameObject.SetActive(true);
            }
        }
        Victory_Fanpai.Instance.mIndex = 1;
        m_Ani2.enabled = false;
        // Depth 11 puts the shared background back under the cards at 12.
        Victory_Fanpai.Instance.mbg.GetComponent<UIPanel>().depth = 11;
        Victory_Fanpai.Instance.mbg.gameObject.SetActive(false);
        transform.parent.GetComponent<UIPanel>().depth = 12;
        transform.parent.GetComponent<Ani_Fanpai>().mBg.gameObject.SetActive(true);
    }
}
