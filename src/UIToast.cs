/*
 * Shows a temporary message from the UIToast prefab under the main camera and sizes its background
 * to the text. Update destroys it once the panel alpha falls to 0.1 or below.
 */
using UnityEngine;

public class UIToast : MonoBehaviour {
	private UIPanel mPanel;
	public UILabel msgLabel;
	public UISprite mSprite;
	public static UIToast Create(string msg)
	{
		GameObject obj = Instantiate(Resources.Load("Prefabs/UI/Toast/UIToast")) as GameObject;
		UIToast toast = obj.GetComponent<UIToast>();
		toast.gameObject.SetActive(true);
		return toast.Init(msg);
	}
	public UIToast Init(string msg)
	{
		return Init(msg, new Vector3(0,-20f,0));
	}
	public UIToast Init(string msg, Vector3 v3)
	{
		// A null or empty message returns null, so Create also returns null even though it has
		// already built the object.
		if(msg == null || msg.Length <= 0)
		{
			return null;
		}
		mPanel = GetComponent<UIPanel>();
		transform.parent = Camera.main.transform;
		transform.localPosition=new Vector3(0,-20f,0);
		transform.localScale = Vector3.one;
		
		// Helper.GetLength(msg) halved and scaled by the label's x scale gives a width. Dividing
		// by lineWidth and rounding up gives a line count, with 64 units of height per line.
		// Example: width 300 with lineWidth 280 gives 2 lines, so a height of 128.
		int width = Mathf.CeilToInt(Helper.GetLength(msg)/2.0f*msgLabel.transform.localScale.x);
		
		int height = Mathf.CeilToInt(width/(msgLabel.lineWidth*1.0f));
		
		int h = height;
		Debug.Log(height);
		
		msgLabel.text = msg;
		mSprite.width = 640;
		mSprite.height = 64*height;
		return this;
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(mPanel != null && mPanel.alpha <= 0.1f)
		{
			DestroyObject(gameObject);
		}
	}
}
