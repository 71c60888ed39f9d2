using System;
using System.IO;
using System.Linq;
using GameServer;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

// Account, settings and the game's own background work.
public class AccountTests
{
	/// <summary>
	/// Waits until resource loading is done and the login controller exists, so callers can type
	/// into its inputs straight away.
	/// </summary>
	static GameRun AtLogin()
	{
		GameRun run = new GameRun();
		Assert.True(run.Host.RunUntil(() => ResUpdate.IsInit && LoginRegisterController.Instance != null, 3000));
		return run;
	}

	/// <summary>
	/// Fills both login inputs and then clicks the button, so register, login and trial all go
	/// through the same input values.
	/// </summary>
	static void Type(GameRun run, string account, string password, GameObject button)
	{
		LoginRegisterController.Instance.mName.value = account;
		LoginRegisterController.Instance.mPwd.value = password;
		UICamera.Click(button);
	}

	/// <summary>
	/// Gives null while the tip box is hidden, so RunUntil(() =&gt; Tip() == text) waits until that
	/// exact message is shown.
	/// </summary>
	static string Tip()
	{
		return GameRun.Small("TipBox").activeSelf ? GameRun.Text("SmallUI/TipBox/message") : null;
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
			// A fresh account reaches the create-character screen with no character yet, and its
			// name is remembered in PlayerPrefs for the next start.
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
			// A trial login generates a guest-prefixed name, fills it into the name field, and
			// ends with a plain LoginRequest.
			Assert.Equal("LoginRequest", run.Host.Server.Requests.Last().Command);
		}
	}

	static GameRun AtCreateCharacter(string randomName)
	{
		GameRun run = AtLogin();
		// The rename reply is set before logging in, so the name the create screen fetches is
		// randomName; the caller then waits until the field shows it.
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
			// Picking hero 2 swaps the shown hero name; five steps let the label update before it
			// is read.
			run.Host.Click("CreateCharacter/2");
			run.Host.RunUntil(() => false, 5);
			Assert.Equal("Lu Bu", GameRun.Text("CreateCharacter/mLable0"));
			// The dice button asks the server for a new name again, so the rename reply is changed
			// first to tell the two names apart.
			run.Host.Server.Replies[Comands.rename] = Server.FromJson("{\"sync_error\":0,\"name\":\"Brave\"}");
			run.Host.Click("CreateCharacter/ShaiZi");
			Assert.True(run.Host.RunUntil(() => GameObject.Find("CreateCharacter/mName").GetComponent<UIInput>().value == "Brave", 60));
			run.Host.Server.Replies[Comands.choose] = Server.FromJson("{\"sync_error\":0}");
			run.Host.Click("CreateCharacter/submit");
			Assert.True(run.Host.RunUntil(() => BaseUI.GetLastPageTag() == Tags.mainPage, 3000));
			// Exactly one choose request is sent, carrying the picked hero id and the name in the
			// field at submit time.
			ReceivedRequest choose = run.Host.Server.Requests.Single(r => r.Command == Comands.choose);
			Assert.Equal(2, choose.Params.GetInt("hero_id"));
			Assert.Equal("Brave", choose.Params.GetUtfString("name"));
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
		// The first four names are refused before any choose request is sent, which is why reply
		// is null for them; only the taken name reaches the server, which answers with sync_error
		// 3.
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
			// On every refusal the create screen stays open so the player can retry.
			Assert.True(LoginRegisterController.Instance.mCreateCharacter.activeSelf);
		}
	}

	const string Ui = "Main Camera/UI Root/";

	/// <summary>
	/// Opens the system options from the user info bar and returns the cached SystemOption; two
	/// steps let its toggles load their saved values.
	/// </summary>
	static SystemOption OpenSettings(GameRun run)
	{
		Assert.True(run.Host.Click(Ui + "Panel_UI/UserInfoUI/system"));
		SystemOption option = ((BaseUI)BaseUI.cachedtagUITable[Tags.system_option]).GetComponent<SystemOption>();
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
			AudioSource music = GameObject.Find("StstemAudio").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			// Clicking buttons 1 and 2 turns music and sound effects off, which stops the playing
			// background music at once.
			run.Host.Click(Ui + "Panel_contents/System_option/1");
			run.Host.Click(Ui + "Panel_contents/System_option/2");
			Assert.Equal(0, StstemAudio.GetMusicSwitch());
			Assert.False(music.isPlaying);
			Assert.Equal(0, StstemAudio.GetSoundEffectSwitch());
		}
		// A second run on the same data folder must read the switches back as off, so they are
		// stored under persistentDataPath.
		using (GameRun run = new GameRun(dir).LogIn())
		{
			SystemOption option = OpenSettings(run);
			Assert.False(option.mUIToggleMusic.value);
			Assert.False(option.mUIToggleEffect.value);

			// The announcement button closes the settings and shows the announcement on the main
			// page.
			run.Host.Click(Ui + "Panel_contents/System_option/announcement");
			Assert.False(option.gameObject.activeSelf);
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			Assert.True(((MainPageUI)BaseUI.cachedtagUITable[Tags.mainPage]).mGame_Announcement.gameObject.activeSelf);

			OpenSettings(run);
			run.Host.Click(Ui + "Panel_contents/System_option/logout");
			Assert.Equal("Log out and return to the login screen?", Tip());
			UICamera.Click(GameRun.Small("TipBox/sure"));
			// Confirming logout goes back to the login scene with a server still chosen, removes
			// the game controller, pre-fills the last account name and allows logging in again.
			Assert.True(run.Host.RunUntil(() => Application.loadedLevelName == NetworkManager.LOGIN_SCENE && GlobalData.curServer != null, 600));
			Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(GameController)));
			Assert.Equal("player", LoginRegisterController.Instance.mName.value);
			Assert.True(run.Host.LogIn("player", "player"));
		}
	}

	// The sample player (level 5: wheat up to 75 every 300 s, morale up to 30 every 600 s) with the given user info.
	static GameRun LogInWith(string userinfo, string resetReply = "{\"sync_error\":0,\"isu\":0,\"isb\":0}")
	{
		// The given user info keys overwrite those in the canned load reply, and each cottage gets
		// 40 of resource 1 so a reset that zeroes buildings is visible.
		GameRun run = new GameRun();
		ISFSObject load = run.Host.Server.Replies[Comands.load];
		ISFSObject given = Server.FromJson(userinfo);
		foreach (string key in given.GetKeys())
		{
			load.GetSFSObject("userinfo").PutClass(key, given.GetClass(key));
		}
		ISFSArray cottages = load.GetSFSArray("usercottage");
		for (int i = 0; i < cottages.Size(); i++)
		{
			cottages.GetSFSObject(i).PutInt("res_1_total_num", 40);
		}
		run.Host.Server.Replies[Comands.resetValue] = Server.FromJson(resetReply);
		run.LogIn();
		// One second of game time a frame.
		Time.timeScale = 30f;
		return run;
	}

	[Fact]
	public void WheatAndMoraleRiseByTheLevelIntervalUpToTheCap()
	{
		using (GameRun run = LogInWith("{\"wheat_count\":73,\"shiqi_count\":29}"))
		{
			UserInfo u = GlobalData.userInfo;
			// From 73 the first wheat step (300 s) gives 74 while morale, on a 600 s interval,
			// stays at 29.
			Assert.True(run.Host.RunUntil(() => u.wheat_count == 74, 400));
			Assert.Equal(29, u.shiqi_count);
			Assert.Equal("74", GameRun.Text(Ui + "Panel_UI/UserInfoUI/wheat/Label_1"));
			// At 600 s wheat reaches its cap of 75 and morale its cap of 30; the next 700 steps
			// must change neither.
			Assert.True(run.Host.RunUntil(() => u.wheat_count == 75 && u.shiqi_count == 30, 700));
			run.Host.RunUntil(() => false, 700);
			Assert.Equal(75, u.wheat_count);
			Assert.Equal(30, u.shiqi_count);
			Assert.Equal("30", GameRun.Text(Ui + "Panel_UI/UserInfoUI/shiqi/Label_1"));
		}
	}

	[Theory]
	[InlineData("{\"sync_error\":0,\"isu\":1,\"isb\":1}", true, true)]
	[InlineData("{\"sync_error\":0,\"isu\":0,\"isb\":1}", false, true)]
	[InlineData("{\"sync_error\":2,\"isu\":1,\"isb\":1}", false, false)]
	public void DailyResetRefillsAndZeroesWhatTheReplySays(string reply, bool user, bool buildings)
	{
		// last_plus_time 0 makes the daily reset due at login, so the game sends resetValue and
		// applies the reply.
		using (GameRun run = LogInWith("{\"wheat_count\":10,\"shiqi_count\":2,\"last_plus_time\":0,\"d_hire_count\":3,\"liveness_count\":5,\"free_recruit_is_get\":1}", reply))
		{
			UserInfo u = GlobalData.userInfo;
			Assert.True(run.Host.RunUntil(() => run.Host.Server.Requests.Exists(r => r.Command == Comands.resetValue), 60));
			run.Host.RunUntil(() => false, 3);
			// The reset time moves to at least today's midnight in every case, even when the reply
			// carries an error.
			Assert.True(u.last_plus_time >= Helper.GetNowadayZeroDate());
			// With isu set, wheat and morale refill to their caps (75 and 30) and the daily
			// counters go to 0; with isu 0 or sync_error 2 they keep their logged-in values.
			Assert.Equal(user ? 75 : 10, u.wheat_count);
			Assert.Equal(user ? 30 : 2, u.shiqi_count);
			Assert.Equal(user ? 0 : 3, u.d_hire_count);
			Assert.Equal(user ? 0 : 5, u.liveness_count);
			Assert.Equal(user ? 0 : 1, u.free_recruit_is_get);
			Assert.Equal(user ? "75" : "10", GameRun.Text(Ui + "Panel_UI/UserInfoUI/wheat/Label_1"));
			Assert.All(GlobalData.UserCottageList, c => Assert.Equal(buildings ? 0 : 40, c.res_1_total_num));
			// Only one reset is sent, so applying the reply does not make another reset due.
			Assert.Single(run.Host.Server.Requests.FindAll(r => r.Command == Comands.resetValue));
		}
	}

	// The daily reset gets the server's error (no reply data): the game logs it, saves it and sends it.
	[Theory]
	[InlineData("{\"sync_error\":0}", false)]
	[InlineData("{\"sync_error\":2}", true)]
	public void CrashLogSavesAndSendsAnErrorAndDeletesTheFileOnSuccess(string reply, bool kept)
	{
		using (GameRun run = new GameRun())
		{
			// With no resetValue reply the game gets the server's error; the crashlog reply
			// decides whether the saved log file is kept.
			run.Host.Server.Replies.Remove(Comands.resetValue);
			run.Host.Server.Replies[Comands.crashlog] = Server.FromJson(reply);
			run.LogIn();
			Assert.True(run.Host.RunUntil(() => run.Host.Server.Requests.Exists(r => r.Command == Comands.crashlog), 100));
			run.Host.RunUntil(() => false, 3);
			ReceivedRequest sent = run.Host.Server.Requests.Find(r => r.Command == Comands.crashlog);
			Assert.StartsWith("服务器异常", sent.Params.GetUtfString("error_log"));
			// A reply with sync_error 0 deletes the file, so its content no longer starts with the
			// logged prefix; sync_error 2 keeps it.
			Assert.Equal(kept, ResUpdate.Load(CrashlLog.strLogFileName).StartsWith("服务器异常"));
		}
	}

	// A run whose sysconfig turns the XM SDK on.
	static GameRun WithSdk()
	{
		// A fresh folder per run, so the SDK config never leaks into other tests or earlier runs.
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "sysconfig.ini"), "URL=127.0.0.1\nChannelID=0\nIsSdk=True\nSDKName=\n");
		SdkStandIn.Reset();
		return new GameRun(dir);
	}

	[Fact]
	public void SdkSignInFailureLeavesThePlayerAtLoginWithItsTip()
	{
		using (GameRun run = WithSdk())
		{
			Assert.True(run.Host.RunUntil(() => SdkStandIn.Calls.Exists(c => c.Api == "answer.OnLoginFailed"), 3000));
			run.Host.RunUntil(() => false, 5);
			Assert.Contains(SdkStandIn.Calls, c => c.Api.EndsWith(".setUserListener"));
			UIToast toast = (UIToast)UnityEngine.Object.FindObjectOfType(typeof(UIToast));
			Assert.Equal("Error", toast.msgLabel.text);
			Assert.Equal(NetworkManager.LOGIN_SCENE, Application.loadedLevelName);
			// No server login is tried with the SDK account name after the SDK refuses.
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Request is LoginRequest l && l.UserName == Config.fanwesdkName);
		}
	}

	// The SDK's exit answers: its own exit screen confirmed (log out, quit) or none (quit).
	[Theory]
	[InlineData(XMConstants.CALLBACKTYPE_OnGameExit, true)]
	[InlineData(XMConstants.CALLBACKTYPE_OnNo3rd, false)]
	public void SdkExitQuitsTheGame(string callbackType, bool logsOut)
	{
		using (GameRun run = WithSdk().LogIn())
		{
			// The callback goes straight to the game object, so the quit request is already set
			// when the call returns, with no RunUntil needed.
			SdkStandIn.SendMessageToGame(SdkStandIn.GameObjectName, SdkStandIn.CallbackMethod, "{\"callbackType\":\"" + callbackType + "\",\"data\":{}}");
			Assert.True(Engine.QuitRequested);
			// Only the SDK's own confirmed exit screen also sends a logout request before
			// quitting.
			Assert.Equal(logsOut, run.Host.Server.Requests.Exists(r => r.Command == "LogoutRequest"));
		}
	}
}
