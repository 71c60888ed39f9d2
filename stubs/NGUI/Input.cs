// UI library replacement (NGUI): input — the stand-in entry points (UICamera.Click/Press/Drag), event listeners, buttons, toggles, inputs, sliders.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Stand-in entry point: a tap on go, delivered as NGUI does with the OnClick message
	// (UIEventListener.onClick, UIButton.onClick, UIToggle, UICenterOnClick and the game's own OnClick methods).
	public static void Click(GameObject go)
	{
		if (CanTouch(go))
		{
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Stand-in entry point: a finger down (true) or up (false) on go.
	public static void Press(GameObject go, bool pressed)
	{
		if (CanTouch(go))
		{
			go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Stand-in entry point: a drag step on go, between Press(go, true) and Press(go, false).
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (CanTouch(go))
		{
			go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Only an active object whose collider is on takes touches (a button set off counts as a collider off).
	private static bool CanTouch(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		BoxCollider col = NGUITools.Find<BoxCollider>(go);
		if (col != null && !col.enabled)
		{
			return false;
		}
		UIButton button = NGUITools.Find<UIButton>(go);
		return button == null || button.TakesTouches;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = NGUITools.Find<UIEventListener>(go);
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}

	protected void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}
}

public class EventDelegate
{
	public delegate void Callback();

	private Callback mCallback;
	private bool mOneShot;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	// The same callback is kept once; a one-shot entry is dropped after it runs.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (del.mCallback == callback)
			{
				return del;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		added.mOneShot = oneShot;
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			if (!list.Contains(del))
			{
				continue;
			}
			if (del.mOneShot)
			{
				list.Remove(del);
			}
			if (del.mCallback != null)
			{
				del.mCallback();
			}
		}
	}
}

public class UIButton : MonoBehaviour
{
	// The button whose onClick is running.
	public static UIButton current;

	// Customised: what the button stands for (an id, a record), read back by the click handler.
	public object Data;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color hover = Color.white;
	public Color pressed = Color.white;
	private bool mIsEnabled = true;

	// The object whose colour the states change: the button's own.
	public GameObject tweenTarget
	{
		get { return gameObject; }
	}

	// Off means the button takes no touches (its collider is switched with it).
	public bool isEnabled
	{
		get
		{
			if (!enabled || !mIsEnabled)
			{
				return false;
			}
			BoxCollider col = NGUITools.Find<BoxCollider>(gameObject);
			return col == null || col.enabled;
		}
		set
		{
			mIsEnabled = value;
			BoxCollider col = NGUITools.Find<BoxCollider>(gameObject);
			if (col != null)
			{
				col.enabled = value;
			}
		}
	}

	internal bool TakesTouches
	{
		get { return mIsEnabled; }
	}

	// A button on a blank placeholder stands for a prefab's button, which takes touches through its collider.
	protected virtual void Awake()
	{
		if (gameObject.IsPlaceholder && NGUITools.Find<BoxCollider>(gameObject) == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
	}

	// Customised: a new button object named name whose click calls callback.
	public static UIButton Create(string name, EventDelegate.Callback callback)
	{
		GameObject go = new GameObject(name);
		UIButton button = go.AddComponent<UIButton>();
		EventDelegate.Add(button.onClick, callback);
		return button;
	}

	protected void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
}

public class UIToggle : MonoBehaviour
{
	private static List<UIToggle> list = new List<UIToggle>();

	// The toggle whose onChange is running.
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	private bool mIsActive = true;
	private bool mStarted;

	// Before Start the value is the starting one; in a group the checked toggle is not unchecked by a set
	// (only by checking another).
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
			{
				startsActive = value;
			}
			else if (group == 0 || value)
			{
				Set(value);
			}
		}
	}

	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle toggle in list)
		{
			if (toggle.group == group && toggle.value)
			{
				return toggle;
			}
		}
		return null;
	}

	protected virtual void OnEnable()
	{
		list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}

	// The starting value is applied as a change, so onChange runs once.
	protected virtual void Start()
	{
		if (mStarted)
		{
			return;
		}
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	protected void OnClick()
	{
		if (enabled)
		{
			if (!mStarted)
			{
				Start();
			}
			value = !value;
		}
	}

	// A change turns the others of the group off, then runs onChange with current set.
	private void Set(bool state)
	{
		if (mIsActive == state)
		{
			return;
		}
		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != this && other.group == group)
				{
					if (other.mStarted)
					{
						other.Set(false);
					}
					else
					{
						other.startsActive = false;
					}
				}
			}
		}
		mIsActive = state;
		UIToggle previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = previous;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	// Shown by the label while the value is empty.
	public string defaultText = string.Empty;
	public bool isSelected { get; set; }
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	private string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? string.Empty;
			if (label != null)
			{
				label.text = mValue.Length > 0 ? mValue : defaultText;
			}
		}
	}

	// The old name of the value.
	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	// Stand-in entry point: the player ends the edit (return key), as NGUI's submit does.
	public void Submit()
	{
		isSelected = false;
		EventDelegate.Execute(onSubmit);
	}
}

public class UISlider : MonoBehaviour
{
	private float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = System.Math.Clamp(value, 0f, 1f); }
	}

	// The old name of the value.
	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}

public class UICenterOnClick : MonoBehaviour
{
	protected void OnClick()
	{
		manualClick();
	}

	// Customised: centres this object as a click on it does.
	public void manualClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (center != null && center.enabled)
		{
			center.CenterOn(transform);
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView { get; set; }

	protected virtual void Start()
	{
		if (scrollView == null)
		{
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}

	protected void OnPress(bool pressed)
	{
		if (scrollView != null && enabled)
		{
			scrollView.Press(pressed);
		}
	}

	protected void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled)
		{
			scrollView.Drag(delta);
		}
	}
}
