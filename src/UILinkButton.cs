/*
 * Clickable underlined text built from an NGUI UIButton. CreateTTF adds the label, a box collider
 * sized to it and a press-scale effect. Width and Height report the label's size and are what
 * MultiLabel uses for wrapping.
 */
using UnityEngine;

public class UILinkButton : MonoBehaviour
{
    public UIButton Btn { get; set; }
    public UILabel TextTTF { get; set; }
    private UISprite SpriteLine { get; set; }
    public object UserData { get; set; }

    public static UILinkButton CreateTTF(string text, Color color, int fontSise, EventDelegate.Callback funcDel)
    {
        UIButton button = UIButton.Create("linklabel", funcDel);
        UILinkButton linkButton = button.gameObject.AddComponent<UILinkButton>();
        BoxCollider collider = linkButton.gameObject.AddComponent<BoxCollider>();
        UIButtonScale buttonScale = linkButton.gameObject.AddComponent<UIButtonScale>();
        buttonScale.hover = Vector3.one;
        // Pressing shrinks the button to 95% and hover keeps full size.
        buttonScale.pressed = new Vector3(0.95f, 0.95f, 0.95f);
        // The NGUI [u] tags underline the text, and the centered pivot matches MultiLabel placing
        // the button by its center.
        UILabel label = UILabel.Create(linkButton.gameObject, "[u]" + text + "[/u]", color, fontSise);
        label.pivot = UIWidget.Pivot.Center;
        linkButton.TextTTF = label;
        // The collider takes the label size measured just after creation. Its center stays on the
        // label in x and y and is offset to -111 in z.
        collider.size = new Vector3(label.width, label.height);
        collider.center = new Vector3(0, 0, -111);
        // Hover and pressed tints are both white.
        button.hover = Color.white;
        button.pressed = Color.white;
        linkButton.Btn = button;
        return linkButton;
    }

    public void SetText(string str)
    {
        // Sets the text exactly as given, without the [u] tags CreateTTF adds. The BoxCollider
        // keeps the size computed in CreateTTF.
        TextTTF.text = str;
        if (SpriteLine != null)
        {
            SpriteLine.width = TextTTF.width;
            SpriteLine.height = 1;
        }
    }

    public float Width
    {
        get
        {
            return TextTTF.width;
        }
    }

    public float Height
    {
        get
        {
            return TextTTF.height;
        }
    }
}
