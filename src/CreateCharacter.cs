/*
 * Runs a character-creation screen with three heroes. Start, or WP8Start after a short wait, calls
 * Init, which loads a CsvData record for each hero id, asks the server for a random name and
 * selects the first hero. A hero button click switches the shown tab, swaps the card textures and,
 * after the first pick, plays an animation. SubmitPlayerData checks the name and sends the chosen
 * hero and name. CreateCallback then either starts the plot or shows a tip box.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

public class CreateCharacter : BaseMono {

	public UIPanel[] mBtn = new UIPanel[3];
	public GameObject[] mTab= new GameObject[3];
	public UILabel []mLable=new UILabel[2];
	public UITexture[] h=new UITexture[2];
	public UITexture[] h2=new UITexture[2];
	public CharacterAni mCharacterAni;
	//Position
	private Vector3[] mV3 = new Vector3[]{
		new Vector3(-195, 126, 0), new Vector3(0, 155, 0), new Vector3(172, 126, 0)
	};
	//Scale
	private Vector3[] mScale = new Vector3[]{
		new Vector3(0.75f, 0.75f, 1), new Vector3(1,1,1), new Vector3(0.75f, 0.75f, 1)
	};
	private float[] mSise = new float[]{
		570, 404, 404
	};
	private int[] mDepth = new int[]{
		19,20,19
	};
	private Color[] mColor = new Color[]{
		new Color(0.5f, 0.5f, 0.5f, 1),new Color(1,1,1,1),new Color(0.5f, 0.5f, 0.5f, 1)
	};
	private float[] mZ = new float[]{
		-15,-13, -15
	};
	private bool[] mBool = new bool[]{
		false,true,false
	};
	private Regex mReg;
	public GameObject mScene;
	public Plot mPlot;
	private bool IsBool;
	public UIInput mName;
	//英雄ID
	private int[] id = new int[]{63, 64,65};
	//CsvData
	private CsvData[] csvData;
	private int mType;
	public UIButton ShaiZi;
	
	public IEnumerator WP8Start(){
		yield return new WaitForSeconds(0.2f);
		
		Init();
	}
	
	void Init(){
		// csvData runs parallel to id, so csvData[i] is the record for id[i], looked up by the id
		// as a string.
		csvData = new CsvData[id.Length];
		for (int i = 0; i < id.Length; i++) {
			csvData[i] = (CsvData)GlobalData.csvTable[id[i].ToString()];
		}
		
		StartHero();

		UpdateLable(0);
	}
	// Use this for initialization
	void Start () {
		// Unused assets are unloaded and a collection forced before the screen builds its
		// textures.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		Init();
	}
	
	public void StartHero() {
		RandomName(null);
		// Setting -1 stops OnClickHero returning early and marks this as the first pick, so no
		// animation plays.
		mType = -1;
		OnClickHero(mBtn[0].gameObject);
		// StartUpdate copied h2[0]'s old texture into h[0], so h[0] is set here too, and both show
		// hero 0.
		BaseUI.UpdateCard(csvData[0].card, h[0], new Vector3(330,330,0));
	}

	public IEnumerator PlayAnimator(int index) {
		
		mCharacterAni.mAnimator.enabled = true;
		mCharacterAni.index = index;
		UpdateLable(index);
		mCharacterAni.mAnimator.SetInteger("Type", 1);
		
		// The coroutine waits here until mAnimator.enabled turns false, which nothing in this
		// class does.
		while(mCharacterAni.mAnimator.enabled) {
			yield return CommAnimation.WaitForFixedUpdate();
		}

		UpdateLable(index);
	}
	
	void UpdateLable(int index) {
		mLable[0].text=csvData[index].name;
		mLable[1].text=csvData[index].info;
	}
	
	void StartUpdate(int index){
		// h[0] keeps the outgoing card and h2[0] gets the incoming one.
		h[0].mainTexture=h2[0].mainTexture;
		BaseUI.UpdateCard(csvData[index].card, h2[0], new Vector3(330,330,0));
	}
	
	public void ShowLayer(int index){
		// The loop is bounded by mBtn but indexes mTab, so both arrays need the same length.
		for (int i = 0; i < mBtn.Length; i++) {
			if(i==index){
				mTab[i].SetActive(true);
			}else{
				mTab[i].SetActive(false);
			}
		}
	}
	
	#region 更换名字
	
	public void RenameNameCall(ISFSObject dt)
	{
		int sync_error =  dt.GetInt("sync_error");
		// On a nonzero error the input keeps its current text.
		if (sync_error == 0)
		{
			string Name				=	dt.GetUtfString("name");
			Debug.Log(Name);
			mName.value = Name;
		}
	}
	#endregion
	
	void OnClickHero(GameObject obj) {

		// The button's GameObject name must parse as an int, or int.Parse throws, and the value is
		// used as an index from 0 to 2.
		int hero_id = int.Parse(obj.name);
		int n=mType;
		if (mType == hero_id)
			return;
		mType = hero_id;

		ShowLayer(hero_id);
		StartUpdate(hero_id);
		// n is -1 only on the first pick from StartHero, so that pick shows no animation.
		if(n!=-1)
		StartCoroutine(PlayAnimator(hero_id));
	}
	#region SelectNameText
	
	public void RandomName(GameObject obj){
		// No payload is sent, and the reply goes to RenameNameCall.
		NetworkManager.Instance.SendRequest(null, Comands.rename, true,RenameNameCall);
	}
	
	public void CreateCallback(ISFSObject dt){
		int error = dt.GetInt("sync_error");
		Debug.Log("sync_error!!!!!!"+error);
		if(error == 0){
			mScene.gameObject.SetActive(false);
			mPlot.enabled=true;
			mPlot.Play();
		}
		
		//2:昵称不合法
		if(error == 2)
		{
			ISFSObject tm = new SFSObject ();
			tm.PutUtfString ("title", Helper.GetLocalizationValue("Tip_box_title_7"));
			tm.PutUtfString ("message", Helper.GetLocalizationValue("Tip_box_Create_Character_1"));
			
			SmallUI.Instance.PopUpTipBox (tm, null);
			
			return;
		}
		
		//3:昵称已被占用
		if(error == 3)
		{
			ISFSObject tm = new SFSObject ();
			tm.PutUtfString ("title", Helper.GetLocalizationValue("Tip_box_title_6"));
			tm.PutUtfString ("message", Helper.GetLocalizationValue("Tip_box_Create_Character_4"));
			
			SmallUI.Instance.PopUpTipBox (tm, null);
			
			return;
		}
	}
	
	public void SubmitPlayerData(GameObject obj){
		int len = Helper.GetLength(mName.value);
		Debug.Log(len);
		// Lengths from 2 to 7 inclusive pass; each failing bound has its own message.
		if (len < 2) {
			ISFSObject tm = new SFSObject ();
			tm.PutUtfString ("title", Helper.GetLocalizationValue("Tip_box_title_7"));
			tm.PutUtfString ("message", Helper.GetLocalizationValue("Tip_box_Create_Character_2"));
			
			SmallUI.Instance.PopUpTipBox (tm, null);
			
			return;
		}
		
		if (len > 7) {
			ISFSObject tm = new SFSObject ();
			tm.PutUtfString ("title", Helper.GetLocalizationValue("Tip_box_title_7"));
			tm.PutUtfString ("message", Helper.GetLocalizationValue("Tip_box_Create_Character_3"));
			
			SmallUI.Instance.PopUpTipBox (tm, null);
			
			return;
		}
		
		bool flipped = CheckUserName (mName.value);
		if (flipped) {
			Debug.Log (mName.value);
			
			// A name found by Shield_Key stops the submit silently, with no tip box.
			if (Shield_Key.Exist (mName.value))
				
				return;
			
			ISFSObject dt = new SFSObject ();
			Debug.Log(mType);
			// hero_id carries the button index mType, not a value from id.
			dt.PutInt ("hero_id", mType);
			dt.PutUtfString ("name", mName.value);
			NetworkManager.Instance.SendRequest (dt, Comands.choose, true, CreateCallback);
			
		} else {
			ISFSObject tm = new SFSObject ();
			tm.PutUtfString ("title", Helper.GetLocalizationValue("Tip_box_title_7"));
			tm.PutUtfString ("message", Helper.GetLocalizationValue("Tip_box_Create_Character_6"));
			
			SmallUI.Instance.PopUpTipBox (tm, null);
			
			return;
		}
	}
	
	public bool CheckUserName(string text){
		
		if (mReg == null) {
			// The regex is built once and cached. It matches a whole string of 2 to 10 characters
			// from two CJK ranges or word characters.
			mReg = new Regex (@"^[\u4E00-\u9FA5\uF900-\uFA2D\w]{2,10}$");
		}
		return mReg.IsMatch (text);
	}
	
	#endregion
}
