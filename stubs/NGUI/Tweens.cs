// UI library replacement (NGUI): tweens, advanced by the engine's frame clock (Time.deltaTime) in Update.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn }
	public enum Style { Once, PingPong }

	// The tween whose onFinished is running.
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	// The old form of onFinished: callWhenFinished is sent to eventReceiver.
	public GameObject eventReceiver { get; set; }
	public string callWhenFinished;
	private float mFactor;
	private float mDirection = 1f;
	private bool mStarted;
	private float mDelayLeft;

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = System.Math.Clamp(value, 0f, 1f); }
	}

	// Runs the tween towards to (true) or back to from (false) from where it is.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	protected virtual void Update()
	{
		float delta = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f)
			{
				return;
			}
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
		if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
		}
		// A tolerance keeps the finishing frame the one where the duration is reached.
		else if (mDirection > 0f ? mFactor >= 1f - 1e-4f : mFactor <= 1e-4f)
		{
			mFactor = mDirection > 0f ? 1f : 0f;
			Sample(mFactor);
			enabled = false;
			Finish();
			return;
		}
		Sample(mFactor);
	}

	private void Finish()
	{
		UITweener previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		finally
		{
			current = previous;
		}
	}

	private void Sample(float factor)
	{
		OnUpdate(method == Method.EaseIn ? 1f - System.MathF.Sin(0.5f * System.MathF.PI * (1f - factor)) : factor);
	}

	protected abstract void OnUpdate(float factor);

	// The Begin forms: the tween on go (added if missing) starts over from the start, plays once.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = NGUITools.Find<T>(go);
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.delay = 0f;
		comp.style = Style.Once;
		comp.method = Method.Linear;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}

	// A zero duration lands at the end at once.
	protected void EndIfInstant()
	{
		if (duration <= 0f)
		{
			mFactor = 1f;
			Sample(1f);
			enabled = false;
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.EndIfInstant();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.EndIfInstant();
		return comp;
	}
}
