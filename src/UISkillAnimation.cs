using System.Collections.Generic;
using UnityEngine;

// Frame animation of a skill effect: shows the sprites of FrameList one after another on the
// object's UISprite at framesPerSecond, sized pixel-perfect times scale, backwards when isReverse.
// It loops, or removes its object after the last frame when isDestroy.
public class UISkillAnimation : MonoBehaviour
{
	public List<string> FrameList = new List<string>();
	public int framesPerSecond = 30;
	public float scale = 1f;
	public bool isDestroy;
	public bool isReverse;

	private UISprite mSprite;
	private float mDelta;
	private int mIndex;

	// Seconds one pass of the frames takes.
	public float GetPlayTime()
	{
		if (framesPerSecond <= 0)
		{
			return 0f;
		}
		return FrameList.Count / (float)framesPerSecond;
	}

	// Starts again from the first frame.
	public void Reset()
	{
		mIndex = 0;
		mDelta = 0f;
		ShowFrame();
	}

	void Start()
	{
		Reset();
	}

	void Update()
	{
		if (FrameList.Count == 0 || framesPerSecond <= 0)
		{
			// Nothing to show: the play time is 0, so a self-removing effect ends at once.
			if (isDestroy)
			{
				Destroy(gameObject);
			}
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			mIndex++;
			if (mIndex >= FrameList.Count)
			{
				if (isDestroy)
				{
					Destroy(gameObject);
					return;
				}
				mIndex = 0;
			}
			ShowFrame();
		}
	}

	private void ShowFrame()
	{
		if (FrameList.Count == 0)
		{
			return;
		}
		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();
		}
		if (mSprite == null)
		{
			return;
		}
		int i = isReverse ? FrameList.Count - 1 - mIndex : mIndex;
		mSprite.spriteName = FrameList[i];
		mSprite.MakePixelPerfect();
		mSprite.width = Mathf.RoundToInt(mSprite.width * scale);
		mSprite.height = Mathf.RoundToInt(mSprite.height * scale);
	}
}
