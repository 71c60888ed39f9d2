/*
 * Replays state jianghudongzuo from its start on each enable; AnimationEnd stops the Animator and
 * moves gongchengbazhai and jiefujipin to local x 0, keeping y and z.
 */
using UnityEngine;

public class AnimationControl : MonoBehaviour
{
	public GameObject gongchengbazhai;
	public GameObject jiefujipin;
	
	private Animator mAnimator;
	void Awake()
	{
		mAnimator = gameObject.GetComponent<Animator>();
	}
	
	void OnEnable()
	{
        if (mAnimator != null)
        {
            mAnimator.enabled = true;
            // Zero transition time on layer 0 at normalized time 0 jumps straight to the state's
            // first frame.
            mAnimator.CrossFade("jianghudongzuo",0, 0,0);
        }
	
	}
	
	public void AnimationEnd()
	{
        if (mAnimator != null)
        {
            mAnimator.enabled = false;
        }
		gongchengbazhai.transform.localPosition = new Vector3(0, gongchengbazhai.transform.localPosition.y, gongchengbazhai.transform.localPosition.z);
        jiefujipin.transform.localPosition = new Vector3(0, jiefujipin.transform.localPosition.y, jiefujipin.transform.localPosition.z);
	}
	
	
}
