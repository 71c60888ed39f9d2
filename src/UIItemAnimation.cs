using UnityEngine;

// Entry animation of a list: the grid's active items slide into their places one after another,
// each starting interval seconds after the one before and taking duration seconds.
// Items come in along x from the right (forward) or the left, or along y from above (forward)
// or below when isBool is set (the PVE rows); the slide distance is one screen width, 640.
public class UIItemAnimation : MonoBehaviour
{
	public bool isBool;
	public bool forward = true;
	public float interval = 0.1f;
	public float duration = 0.2f;

	private const float distance = 640f;

	public void PlayAnimation()
	{
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			// An item still sliding from a former play keeps the place it was going to.
			Vector3 target = child.localPosition;
			TweenPosition running = child.GetComponent<TweenPosition>();
			if (running != null && running.enabled)
			{
				target = running.to;
			}

			float offset = forward ? distance : -distance;
			if (isBool)
			{
				child.localPosition = new Vector3(target.x, target.y + offset, target.z);
			}
			else
			{
				child.localPosition = new Vector3(target.x + offset, target.y, target.z);
			}
			TweenPosition tween = TweenPosition.Begin(child.gameObject, duration, target);
			tween.delay = index * interval;
			index++;
		}
	}
}
