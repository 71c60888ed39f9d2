// UI library replacement (NGUI): layout — scroll view, grid, table, centring on a child, anchor.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	private bool mStartSet;
	private Vector3 mStartPosition;
	private Vector2 mStartClipOffset;
	private bool mPressed;
	private bool mDragged;

	public UIPanel panel
	{
		get
		{
			UIPanel p = NGUITools.Find<UIPanel>(gameObject);
			return p != null ? p : gameObject.AddComponent<UIPanel>();
		}
	}

	// Back to where the content was when the view was first used.
	public void ResetPosition()
	{
		RememberStart();
		transform.localPosition = mStartPosition;
		panel.clipOffset = mStartClipOffset;
	}

	// Customised: brings the index-th item of the grid into view — centred when the grid centres on its
	// children, else at the start edge of the view. The strength (speed) is not used: the move is instant.
	public void ScrollToItem(UIGrid grid, int index, float strength)
	{
		if (grid == null)
		{
			return;
		}
		List<Transform> items = grid.GetChildList();
		if (index < 0 || index >= items.Count)
		{
			return;
		}
		UICenterOnChild center = NGUITools.Find<UICenterOnChild>(grid.gameObject);
		if (center != null && center.enabled)
		{
			center.CenterOn(items[index]);
			return;
		}
		ResetPosition();
		MoveRelative(-UIGrid.CellWidth * index);
	}

	public void ScrollToItem(UIGrid grid, int index, int strength)
	{
		ScrollToItem(grid, index, (float)strength);
	}

	// Moves the content sideways (the views scroll horizontally) while the clip region stays in place.
	internal void MoveRelative(float dx)
	{
		RememberStart();
		transform.localPosition += new Vector3(dx, 0f, 0f);
		UIPanel p = panel;
		p.clipOffset = new Vector2(p.clipOffset.x - dx, p.clipOffset.y);
	}

	internal void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = true;
			mDragged = false;
			return;
		}
		bool dragged = mPressed && mDragged;
		mPressed = false;
		mDragged = false;
		if (dragged)
		{
			// A drag that ends settles on the nearest child when the content centres on its children.
			UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
			if (center != null && center.enabled)
			{
				center.Recenter();
			}
		}
	}

	internal void Drag(Vector2 delta)
	{
		if (!mPressed)
		{
			return;
		}
		mDragged = true;
		MoveRelative(delta.x);
	}

	private void RememberStart()
	{
		if (!mStartSet)
		{
			mStartSet = true;
			mStartPosition = transform.localPosition;
			mStartClipOffset = panel.clipOffset;
		}
	}
}

public class UIGrid : MonoBehaviour
{
	// Cells are 200 wide, in one row.
	internal const float CellWidth = 200f;
	// Orders the children; without it they go by name (children of the same name keep their order).
	public System.Comparison<Transform> onCustomSort;
	// Set true to have the grid laid out on its next frame.
	public bool repositionNow;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Places the active children cell by cell, from the grid's origin to the right.
	public void Reposition()
	{
		List<Transform> items = GetChildList();
		for (int i = 0; i < items.Count; i++)
		{
			items[i].localPosition = new Vector3(CellWidth * i, 0f, items[i].localPosition.z);
		}
	}

	internal List<Transform> GetChildList()
	{
		return ActiveChildren(transform, onCustomSort);
	}

	// The active children of parent, by sort, else by name (children of the same name keep their order).
	internal static List<Transform> ActiveChildren(Transform parent, System.Comparison<Transform> sort)
	{
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				items.Add(child);
			}
		}
		if (sort != null)
		{
			return items.OrderBy(t => t, Comparer<Transform>.Create(sort)).ToList();
		}
		return items.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
	}
}

public class UITable : MonoBehaviour
{
	// Set true to have the table laid out on its next frame.
	public bool repositionNow;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Places the active children (by name) side by side from the table's origin, each as wide as the widgets under it, top edges on the origin.
	public void Reposition()
	{
		float x = 0f;
		foreach (Transform item in UIGrid.ActiveChildren(transform, null))
		{
			Vector4 b = Bounds(item);
			item.localPosition = new Vector3(x - b.x, -b.w, item.localPosition.z);
			x += b.z - b.x;
		}
	}

	// (xMin, yMin, xMax, yMax) of the active widgets under item, in item's space (the widgets are centred on their positions).
	private static Vector4 Bounds(Transform item)
	{
		bool any = false;
		Vector4 b = Vector4.zero;
		foreach (UIWidget w in item.GetComponentsInChildren<UIWidget>())
		{
			Vector3 p = w.transform == item ? Vector3.zero : NGUITools.PositionIn(w.transform, item);
			float xMin = p.x - 0.5f * w.width;
			float yMin = p.y - 0.5f * w.height;
			Vector4 r = new Vector4(xMin, yMin, xMin + w.width, yMin + w.height);
			b = any ? new Vector4(System.Math.Min(b.x, r.x), System.Math.Min(b.y, r.y), System.Math.Max(b.z, r.z), System.Math.Max(b.w, r.w)) : r;
			any = true;
		}
		return b;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	// Customised: told which child the content settled on after a drag or a centring.
	public OnCenterCallback OnDragDel;

	public GameObject centeredObject { get; private set; }

	protected virtual void OnEnable()
	{
		Recenter();
	}

	// Again on the first frame, when the children made since enabling are in place.
	protected virtual void Start()
	{
		Recenter();
	}

	// Centres the active child nearest to the middle of the view.
	public void Recenter()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null)
		{
			return;
		}
		float middle = Middle(view);
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			float dist = System.Math.Abs(NGUITools.PositionIn(child, view.transform).x - middle);
			if (dist < best)
			{
				best = dist;
				closest = child;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	// Moves the content so that target is in the middle of the view (at once), then tells onCenter and OnDragDel.
	public void CenterOn(Transform target)
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || view == null)
		{
			return;
		}
		view.MoveRelative(Middle(view) - NGUITools.PositionIn(target, view.transform).x);
		centeredObject = target.gameObject;
		if (onCenter != null)
		{
			onCenter(centeredObject);
		}
		if (OnDragDel != null)
		{
			OnDragDel(centeredObject);
		}
	}

	// The middle of the clip region across, in the scroll view's space.
	private static float Middle(UIScrollView view)
	{
		UIPanel p = view.panel;
		return p.baseClipRegion.x + p.clipOffset.x;
	}
}

public class UIAnchor : MonoBehaviour
{
}
