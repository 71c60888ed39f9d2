/*
 * End1 passes the stored index to mDel when set; End2 resets integer parameter Type to 0 and stops
 * mAnimator.
 */
using UnityEngine;

public class CharacterAni : MonoBehaviour {
	public delegate void Del(int index);
	public Animator mAnimator;
	public CharacterAni.Del mDel;
	/// <summary>
	/// 用作回调使用
	/// </summary>
	public int index;

	public void End1()
	{
		if(mDel!=null)
		{
			mDel(index);
		}
	}
	public void End2()
	{
		mAnimator.SetInteger("Type" , 0);
		mAnimator.enabled = false;
	}
}
