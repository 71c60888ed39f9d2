using UnityEngine;
 
 
/// <summary>
/// Empty behaviour; layer is never assigned in this class.
/// </summary>
public class TestText : MonoBehaviour
{
    UILayer layer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
