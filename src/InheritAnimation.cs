/*
 * At the animation's end, if a listener is set, restores the object's fixed resting transform,
 * hides child Card, stops the Animator, then invokes the listener; without one nothing changes.
 */
using UnityEngine;

public class InheritAnimation : MonoBehaviour {
	public delegate void VoidDel();
	public VoidDel mEndDel ;
	public void EndAnimation()
	{
		if(mEndDel != null)
		{
			transform.localPosition = new Vector3(-1.367661f,0.9090439f,-5f);
			transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
			transform.localScale = new Vector3(0.242f, 0f, 0.295f);
			
			transform.Find("Card").gameObject.SetActive(false);
			GetComponent<Animator>().enabled = false;
			
			mEndDel();
			
		}
	}
}
