/*
 * Settings panel that copies the stored music and sound-effect switches onto two toggles and acts
 * on toggle clicks. It also closes itself, opens the main page's announcement, and confirms before
 * logging out by one of three routes.
 */
using UnityEngine;

public class SystemOption : BaseUI {

	public UIToggle mUIToggleMusic;
	public UIToggle mUIToggleEffect;

	public void Initialize() {
		// A stored switch of 1 turns the toggle on; any other value turns it off.
		if(StstemAudio.GetMusicSwitch() == 1) {
			mUIToggleMusic.value = true;
		} else {
			mUIToggleMusic.value = false;
		}
		
		if(StstemAudio.GetSoundEffectSwitch() == 1) {
			mUIToggleEffect.value = true;
		} else {
			mUIToggleEffect.value = false;
		}
	}

	public void OnClickTab(GameObject obj) {
		UIToggle toggle = obj.GetComponent<UIToggle>();
		Debug.Log(toggle.name+","+toggle.value);
		// The toggle named "1" drives music playback; every other toggle sets the effect switch.
		if(toggle.name == "1") {
			if(toggle.value) {
				StstemAudio.Play();
			
			} else {
				StstemAudio.Stop();
				
			}
		} else {
			if(toggle.value) {
				StstemAudio.SetSoundEffectSwitch(1);

			} else {
				StstemAudio.SetSoundEffectSwitch(0);
				
			}
		}
	}


	public void OnClose(GameObject obj) {
		this.gameObject.SetActive(false);
	}

	public void OnLogout(GameObject obj) {
		Sfs2X.Entities.Data.SFSObject dt = new Sfs2X.Entities.Data.SFSObject();
		dt.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
		dt.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_logout"));
		// Logout is given to the tip box as a callback instead of being called here.
		SmallUI.Instance.PopUpTipBox(dt, null, Logout, null, 3);
	}

	
	public void OnAnnouncement(GameObject obj){
		BaseUI BU = BaseUI.OpenFunctionPage(Tags.mainPage);
		// This panel closes only if the main page opened.
		if (BU != null) {
			OnClose(null);
			MainPageUI main = (MainPageUI)BU;
			main.mGame_Announcement.gameObject.SetActive(true);						
		}
	}
	
	void Logout(object dt)
	{	
		// The routes are checked in order: channel info, then the SDK flag, then a game reload.
		if (ChannelIDPool.Instance.GetCurInfo() != null)
		{
			Debug.Log("Logout1");
			ThirdSDK.Instance.Logout();
		}
		else if (SystemConfig.IsSdk)
		{
			Debug.Log("Logout2");
			XMGameProxy.Instance.Logout(SystemConfig.ChannelID.ToString() + "");
		}
		else
		{
			Debug.Log("Logout3");
			NetworkManager.Instance.ReloadGame(null);
		}
	}
}
