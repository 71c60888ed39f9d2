/*
 * Finishes two stages of the totem effect: after the glow it shows the slot's plus button, hides
 * the info button and hands the slot's trail to FactionTotemPageAnimation; after the shake it
 * turns off the totem's animator and effect, unlocks clicks and redraws the page.
 */
using UnityEngine;

public class FactionTotemPageAnimCallBack : MonoBehaviour
{

    private FactionTotemPageAnimation ftpAnim;

    void Awake()
    {
        ftpAnim = FindObjectOfType<FactionTotemPageAnimation>();
    }

    public void OnFaGuangFinish()
    {
        GameObject info_btn = transform.parent.Find("info_button").gameObject;
        GameObject plus_btn = transform.parent.Find("plus_button").gameObject;
        info_btn.SetActive(false);
        plus_btn.SetActive(true);

        ftpAnim.FlyTuoWei(transform.parent.Find("tutengtuowei").gameObject);
        gameObject.SetActive(false);
    }

    public void OnDouDongFinish()
    {
        Animator anim = transform.GetComponent<Animator>();
        anim.enabled = false;

        GameObject fountain_effect = transform.Find("sishou_effect").gameObject;
        fountain_effect.SetActive(false);

        SmallUI.Instance.cannotClick.SetActive(false);
        ftpAnim.RefreshUI();
    }
}
