/*
 * Turns a press-drag-release on this object into a callback: on release, the last drag delta's x
 * sign picks MoveRight (negative) or MoveLeft (positive).
 */
using UnityEngine;

/// <summary>
/// 拖动手势
/// </summary>
public class DragEvent : MonoBehaviour
{
	public delegate void OnDragMove();
	//向左--
	public OnDragMove MoveRight;
	//向右--
	public OnDragMove MoveLeft;
	
	bool startDrag;
	//上一次拖动事件的数据
	Vector2 lastDelta = Vector2.zero;

	/// <summary>
	/// Only the last OnDrag delta before release counts, and it must exceed 0.5 in x.
	/// </summary>
	void OnPress(bool pressed)
	{
		if (pressed) {
			startDrag = true;
			lastDelta = Vector2.zero;
		} else {
			startDrag = false;
			//实现上拖动---
			if(Mathf.Abs(lastDelta.x) > 0.5f) {
				//* 向右拖动---
				if(lastDelta.x < 0) {
					if(MoveRight != null) {
						MoveRight();
					}
				} else if(MoveLeft != null){
					MoveLeft();
				}
			}
		}
	}

	void OnDrag(Vector2 delta) {
		if(startDrag)
			lastDelta = delta;
	}
}
