/*
 * Click handler that flips the active state of go and does nothing while go is unassigned.
 */
using UnityEngine;

public class UIBtnTest : MonoBehaviour
{
    public GameObject go;
    // Use this for initialization
    void Start()
    {
    }

    public void OnClickBtn(GameObject obj)
    {
        if (go != null)
        {
            if (go.activeInHierarchy)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);
            }
        }
    }
}
