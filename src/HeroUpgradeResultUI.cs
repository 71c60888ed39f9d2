/*
 * Creates a child copy of Prefabs each time the page is enabled and destroys it on disable, so
 * each showing uses a fresh instance.
 */
using UnityEngine;

public class HeroUpgradeResultUI : BaseUI
{
    public GameObject Prefabs;
    GameObject Obj;
    private void OnEnable()
    {
        Obj = Instantiate(Prefabs) as GameObject;
        Obj.transform.parent = transform;
        Obj.transform.localScale = Vector3.one;
        Obj.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        if (Obj != null)
        {
            DestroyObject(Obj.gameObject);
            Obj = null;
        }
    }
}
