// UI library replacement (NGUI): layout — scroll view, grid, table, centring on a child, anchor.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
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
		Vector3 pos = grid.GetCellPosition(index);
		MoveRelative(new Vector3(-pos.x, -pos.y, 0f));
	}

	public void ScrollToItem(UIGrid grid, int index, int strength)
	{
		ScrollToItem(grid, index, (float)strength);
	}

	// Moves the content by delta (along the view's movement) while the clip region stays in place.
	internal void MoveRelative(Vector3 delta)
	{
		RememberStart();
		if (movement == Movement.Horizontal)
		{
			delta.y = 0f;
		}
		else if (movement == Movement.Vertical)
		{
			delta.x = 0f;
		}
		delta.z = 0f;
		transform.localPosition += delta;
		UIPanel p = panel;
		p.clipOffset = new Vector2(p.clipOffset.x - delta.x, p.clipOffset.y - delta.y);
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
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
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
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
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

	// Places the active children cell by cell, from the grid's origin to the right and down.
	public void Reposition()
	{
		List<Transform> items = GetChildList();
		for (int i = 0; i < items.Count; i++)
		{
			Vector3 pos = GetCellPosition(i);
			items[i].localPosition = new Vector3(pos.x, pos.y, items[i].localPosition.z);
		}
	}

	internal List<Transform> GetChildList()
	{
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				items.Add(child);
			}
		}
		if (onCustomSort != null)
		{
			return items.OrderBy(t => t, Comparer<Transform>.Create(onCustomSort)).ToList();
		}
		return items.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
	}

	internal Vector3 GetCellPosition(int index)
	{
		int along = maxPerLine > 0 ? index % maxPerLine : index;
		int across = maxPerLine > 0 ? index / maxPerLine : 0;
		if (arrangement == Arrangement.Horizontal)
		{
			return new Vector3(cellWidth * along, -cellHeight * across, 0f);
		}
		return new Vector3(cellWidth * across, -cellHeight * along, 0f);
	}
}

public class UITable : MonoBehaviour
{
	// Items per row; 0 puts them all in one row.
	public int columns;
	public Vector2 padding = Vector2.zero;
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

	// Places the active children (by name) in rows going down, each cell as large as the widgets under it.
	public void Reposition()
	{
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				items.Add(child);
			}
		}
		items = items.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		int cols = columns > 0 ? columns : System.Math.Max(1, items.Count);
		int rows = (items.Count + cols - 1) / cols;
		Vector4[] bounds = new Vector4[items.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[System.Math.Max(1, rows)];
		for (int i = 0; i < items.Count; i++)
		{
			bounds[i] = Bounds(items[i]);
			colWidth[i % cols] = System.Math.Max(colWidth[i % cols], bounds[i].z - bounds[i].x);
			rowHeight[i / cols] = System.Math.Max(rowHeight[i / cols], bounds[i].w - bounds[i].y);
		}
		for (int i = 0; i < items.Count; i++)
		{
			float x = padding.x;
			for (int c = 0; c < i % cols; c++)
			{
				x += colWidth[c] + padding.x * 2f;
			}
			float y = padding.y;
			for (int r = 0; r < i / cols; r++)
			{
				y += rowHeight[r] + padding.y * 2f;
			}
			items[i].localPosition = new Vector3(x - bounds[i].x, -y - bounds[i].w, items[i].localPosition.z);
		}
	}

	// (xMin, yMin, xMax, yMax) of the active widgets under item, in item's space.
	private static Vector4 Bounds(Transform item)
	{
		bool any = false;
		Vector4 b = Vector4.zero;
		foreach (UIWidget w in item.GetComponentsInChildren<UIWidget>())
		{
			Vector3 p = w.transform == item ? Vector3.zero : NGUITools.PositionIn(w.transform, item);
			float px = (int)w.pivot % 3 * 0.5f;
			float py = 1f - (int)w.pivot / 3 * 0.5f;
			float xMin = p.x - px * w.width;
			float yMin = p.y - py * w.height;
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
		Vector3 middle = Middle(view);
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			Vector3 d = NGUITools.PositionIn(child, view.transform) - middle;
			float dist = view.movement == UIScrollView.Movement.Horizontal ? System.Math.Abs(d.x)
				: view.movement == UIScrollView.Movement.Vertical ? System.Math.Abs(d.y) : d.x * d.x + d.y * d.y;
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
		view.MoveRelative(Middle(view) - NGUITools.PositionIn(target, view.transform));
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

	// The middle of the clip region, in the scroll view's space.
	private static Vector3 Middle(UIScrollView view)
	{
		UIPanel p = view.panel;
		return new Vector3(p.baseClipRegion.x + p.clipOffset.x, p.baseClipRegion.y + p.clipOffset.y, 0f);
	}
}

public class UIAnchor : MonoBehaviour
{
}
