/*
 * Container component that creates a named GameObject on the "2dGUI(8)" layer and parents children
 * at local positions. Its Size is set by callers such as MultiLabel.Create.
 */
using UnityEngine;

public class UILayer : MonoBehaviour
{
    public Vector2 Size { get; set; }

    public static UILayer Create(string name)
    {
        GameObject obj = new GameObject(name);
        UILayer layer = (UILayer)obj.AddComponent(typeof(UILayer));
        layer.gameObject.layer = LayerMask.NameToLayer("2dGUI(8)");
        return layer;
    }

    public void AddChild(GameObject obj, Vector3 pos)
    {
        // Parenting comes first, so the position below is relative to this layer.
        obj.transform.parent = transform;
        obj.transform.localPosition = pos;
    }
}
