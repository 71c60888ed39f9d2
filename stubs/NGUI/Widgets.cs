// UI library replacement (NGUI): widgets (label, sprite, texture, panel, sprite animation), which keep their state and draw nothing.
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Center }

	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	// Nothing is drawn, so the size stays as set.
	public virtual void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	public int fontSize = 16;
	public UIFont bitmapFont { get; set; }
	private string mText = string.Empty;
	// A label made by Create sizes itself to its text.
	private bool mResizeFreely;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			if (mResizeFreely)
			{
				Measure();
			}
		}
	}

	// The old name of the width.
	public int lineWidth
	{
		get { return width; }
	}

	// Customised: a free-sized label made in code, under parent when given.
	public static UILabel Create(GameObject parent, string text, Color color, int fontSize)
	{
		GameObject go = new GameObject("UILabel");
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		UILabel label = go.AddComponent<UILabel>();
		label.mResizeFreely = true;
		label.color = color;
		label.fontSize = fontSize;
		label.text = text;
		return label;
	}

	public static UILabel Create(string text, Color color, int fontSize)
	{
		return Create(null, text, color, fontSize);
	}

	// Printed size without the markup ([u], [ff0000], [-]...): a character above code 128 is fontSize wide,
	// any other half of it rounded up; each line is fontSize high.
	private void Measure()
	{
		string plain = Regex.Replace(mText, @"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisu]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]", string.Empty);
		string[] lines = plain.Split('\n');
		int maxWidth = 0;
		foreach (string line in lines)
		{
			int w = 0;
			foreach (char ch in line)
			{
				w += ch > 128 ? fontSize : (fontSize + 1) / 2;
			}
			maxWidth = System.Math.Max(maxWidth, w);
		}
		width = maxWidth;
		height = lines.Length * fontSize;
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
	// Customised: when true the texture is let go with the widget; false keeps it (shared textures).
	public bool IsDestroy = true;

	protected virtual void OnDestroy()
	{
		if (IsDestroy)
		{
			mainTexture = null;
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	// Customised: the renderer sorting order of the panel.
	public int sortingOrder;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
}

public class UIFont : MonoBehaviour
{
}

public class UIAtlas : MonoBehaviour
{
}

public class UISpriteAnimation : MonoBehaviour
{
	// Customised: a run that ends (loop off) destroys the animation's object. The atlas keeps no sprite list
	// here and the scenes turn no loop off, so a run never ends and draws nothing.
	public bool isDestroy;

	// Customised: plays again from the first frame.
	public void Reset()
	{
	}
}

public class UILocalize : MonoBehaviour
{
}
