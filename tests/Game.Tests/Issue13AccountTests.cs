using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Issue 13: account, settings and the game's own background work.
public class Issue13AccountTests
{
	static GameRun AtLogin()
	{
		GameRun run = new GameRun();
		Assert.True(run.Host.RunUntil(() => ResUpdate.IsInit && LoginRegisterController.Instance != null, 3000));
		return run;
	}

	static void Type(GameRun run, string account, string password, GameObject button)
	{
		LoginRegisterController.Instance.mName.value = account;
		LoginRegisterController.Instance.mPwd.value = password;
		UICamera.Click(button);
	}

	static string Tip()
	{
		return SmallUI.Instance.tipBox.activeSelf ? SmallUI.Instance.messageLabel.text : null;
	}

	[Fact]
	public void RegisterAndTrialAccountsLogInToCreateCharacter()
	{
		using (GameRun run = AtLogin())
		{
			LoginRegisterController login = LoginRegisterController.Instance;
			Type(run, "player", "x", login.mRegisterBtn);
			Assert.True(run.Host.RunUntil(() => Tip() == "This account name is taken.", 300));

			Type(run, "hero1", "secret", login.mRegisterBtn);
			Assert.True(run.Host.RunUntil(() => login.mCreateCharacter.activeSelf, 600));
			Assert.False(run.Host.Server.Accounts["hero1"].HasCharacter);
			Assert.Equal("hero1", PlayerPrefs.GetString("user_name"));
		}
		using (GameRun run = AtLogin())
		{
			UICamera.Click(LoginRegisterController.Instance.mTryBtn);
			Assert.True(run.Host.RunUntil(() => LoginRegisterController.Instance.mCreateCharacter.activeSelf, 600));
			string trial = LoginRegisterController.Instance.mName.value;
			Assert.StartsWith("guest", trial);
			Assert.Equal(trial, PlayerPrefs.GetString("user_name"));
			Assert.Equal("LoginRequest", run.Host.Server.Requests.Last().Command);
		}
	}

	static GameRun AtCreateCharacter(string randomName)
	{
		GameRun run = AtLogin();
		run.Host.Server.Replies[Comands.rename] = Server.FromJson("{\"sync_error\":0,\"name\":\"" + randomName + "\"}");
		Type(run, "newplayer", "newplayer", LoginRegisterController.Instance.mLoginBtn);
		Assert.True(run.Host.RunUntil(() => LoginRegisterController.Instance.mCreateCharacter.activeSelf, 600));
		Assert.True(run.Host.RunUntil(() => GameObject.Find("CreateCharacter/mName").GetComponent<UIInput>().value == randomName, 300));
		return run;
	}

	[Fact]
	public void CreateCharacterChoosesHeroAndEntersTheGame()
	{
		using (GameRun run = AtCreateCharacter("Bold"))
		{
			Assert.Equal("Cao Cao", GameRun.Text("CreateCharacter/mLable0"));
			run.Host.Click("CreateCharacter/2");
			run.Host.RunUntil(() => false, 5);
			Assert.Equal("Lu Bu", GameRun.Text("CreateCharacter/mLable0"));
			run.Host.Server.Replies[Comands.choose] = Server.FromJson("{\"sync_error\":0}");
			run.Host.Click("CreateCharacter/submit");
			Assert.True(run.Host.RunUntil(() => BaseUI.GetLastPageTag() == Tags.mainPage, 3000));
			ReceivedRequest choose = run.Host.Server.Requests.Single(r => r.Command == Comands.choose);
			Assert.Equal(2, choose.Params.GetInt("hero_id"));
			Assert.Equal("Bold", choose.Params.GetUtfString("name"));
			Assert.Equal("Tester", GlobalData.userInfo.user_name);
		}
	}

	[Theory]
	[InlineData("a", null, "The name is too short.")]
	[InlineData("abcdefgh", null, "The name is too long.")]
	[InlineData("x-y!", null, "Please choose a hero and enter a name.")]
	[InlineData("xcheat", null, "The name contains a banned word: cheat")]
	[InlineData("Taken", "{\"sync_error\":3}", "This name is already taken.")]
	public void CreateCharacterRefusesBadNames(string name, string reply, string tip)
	{
		using (GameRun run = AtCreateCharacter("Bold"))
		{
			if (reply != null)
			{
				run.Host.Server.Replies[Comands.choose] = Server.FromJson(reply);
			}
			GameObject.Find("CreateCharacter/mName").GetComponent<UIInput>().value = name;
			run.Host.Click("CreateCharacter/submit");
			Assert.True(run.Host.RunUntil(() => Tip() == tip, 300));
			Assert.Equal(reply != null, run.Host.Server.Requests.Any(r => r.Command == Comands.choose));
			Assert.True(LoginRegisterController.Instance.mCreateCharacter.activeSelf);
		}
	}

	const string Ui = "Main Camera/UI Root/";

	static SystemOption OpenSettings(GameRun run)
	{
		Assert.True(run.Host.Click(Ui + "UserInfoUI/system"));
		SystemOption option = GameObject.Find(Ui + Tags.system_option).GetComponent<SystemOption>();
		Assert.True(option.gameObject.activeInHierarchy);
		run.Host.RunUntil(() => false, 2);
		return option;
	}

	[Fact]
	public void SettingsKeepSwitchesAcrossRestartShowAnnouncementsAndLogOut()
	{
		string dir;
		using (GameRun run = new GameRun().LogIn())
		{
			dir = Application.persistentDataPath;
			SystemOption option = OpenSettings(run);
			Assert.True(option.mUIToggleMusic.value && option.mUIToggleEffect.value);
			run.Host.Click(Ui + Tags.system_option + "/1");
			run.Host.Click(Ui + Tags.system_option + "/2");
			Assert.Equal(0, StstemAudio.GetMusicSwitch());
			Assert.Equal(0, StstemAudio.GetSoundEffectSwitch());
		}
		using (GameRun run = new GameRun(dir).LogIn())
		{
			SystemOption option = OpenSettings(run);
			Assert.False(option.mUIToggleMusic.value);
			Assert.False(option.mUIToggleEffect.value);

			run.Host.Click(Ui + Tags.system_option + "/announcement");
			Assert.False(option.gameObject.activeSelf);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			Assert.True(GameObject.Find(Ui + Tags.mainPage).GetComponent<MainPageUI>().mGame_Announcement.gameObject.activeSelf);

			OpenSettings(run);
			run.Host.Click(Ui + Tags.system_option + "/logout");
			Assert.Equal("Log out and return to the login screen?", Tip());
			UICamera.Click(SmallUI.Instance.sureButton);
			Assert.True(run.Host.RunUntil(() => Application.loadedLevelName == NetworkManager.LOGIN_SCENE && GlobalData.curServer != null, 600));
			Assert.Null(Object.FindObjectOfType(typeof(GameController)));
			Assert.Equal("player", LoginRegisterController.Instance.mName.value);
			Assert.True(run.Host.LogIn("player", "player"));
		}
	}
}
