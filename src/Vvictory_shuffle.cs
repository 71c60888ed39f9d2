/*
 * Animation callbacks for the card shuffle in Victory_Fanpai.Instance: reveal a card by index,
 * then reset and hand off.
 */
using UnityEngine;

public class Vvictory_shuffle : MonoBehaviour
{
    public Animator m_Ani;

    /// 动画1开始
    public void AniStart1()
    {
        
    }

    public void GameShow(int index)
    {
        Victory_Fanpai.Instance.m_Pai[index].gameObject.SetActive(true);
    }

    public void Type1AniEnd1()
    {
        Victory_Fanpai.Instance.mbg.GetComponent<UIPanel>().depth = 13;
        this.transform.localScale = Vector3.one;
        this.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_Ani.enabled = false;
        Debug.Log("ENd" + Victory_Fanpai.Instance.List[Victory_Fanpai.Instance.mIndex]);
        // Plays the next animation for the entry at mIndex after the panel depth, transform and
        // animator have been reset.
        Victory_Fanpai.Instance.PlayAni(Victory_Fanpai.Instance.List[Victory_Fanpai.Instance.mIndex]);
    }
}
