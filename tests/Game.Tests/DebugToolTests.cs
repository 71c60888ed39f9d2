using System.Linq;
using UnityEngine;
using Xunit;

// The first commit's own test and debug tools, started from the debug scene as the host starts them (--scene Debug:
// the sample player logs in, then the scene loads) and driven through the buttons the scene gives them.
public class DebugToolTests
{
	static GameRun DebugScene()
	{
		GameRun run = new GameRun().LogIn();
		Application.LoadLevel("Debug");
		return run;
	}

	// TestNet: the clients (as many as typed in its count input) register, log in (creating their character) and send
	// load; all are counted finished.
	[Fact]
	public void TestNetRegistersClientsThenSendsLoad()
	{
		using (GameRun run = DebugScene())
		{
			TestNet net = Object.FindObjectOfType<TestNet>();
			Assert.Equal(Config.ip, net.LoginUrl);
			net._NumInput.value = "3";
			net._NumInput.Submit();
			int loads = run.Host.Server.Requests.Count(r => r.Command == Comands.load);
			Assert.True(run.Host.Click("TestNet/" + Comands.register));
			Assert.False(net.transform.Find(Comands.register).gameObject.activeSelf);
			Assert.True(run.Host.RunUntil(() => net._Log.text.Contains("执行结束人数:3,Register"), 600), net._Log.text);
			Assert.Equal(3, run.Host.Server.Accounts.Keys.Count(k => k.StartsWith("a")));
			Assert.True(run.Host.Click("TestNet/" + Comands.load));
			Assert.True(run.Host.RunUntil(() => net._Log.text.Contains("执行结束人数:3,load"), 600), net._Log.text);
			Assert.Equal(loads + 3, run.Host.Server.Requests.Count(r => r.Command == Comands.load));
			// The loop sends the last command again after the seconds in its interval input.
			Assert.True(run.Host.RunUntil(() => run.Host.Server.Requests.Count(r => r.Command == Comands.load) == loads + 6, 200));
		}
	}

	// SystemTest: a click on the panel sends systemtest with the content and the guild; a guild id that is no number sends nothing.
	[Fact]
	public void SystemTestSendsContentToTheGuild()
	{
		using (GameRun run = DebugScene())
		{
			SystemTest panel = Object.FindObjectOfType<SystemTest>();
			panel.mContent.value = "hello";
			panel.mFaction_id.value = "x";
			UICamera.Click(panel.gameObject);
			Engine.Step(5);
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == "systemtest");
			panel.mFaction_id.value = "7";
			UICamera.Click(panel.gameObject);
			Engine.Step(5);
			GameServer.ReceivedRequest sent = run.Host.Server.Requests.Single(r => r.Command == "systemtest");
			Assert.Equal("hello", sent.Params.GetUtfString("content"));
			Assert.Equal(7, sent.Params.GetInt("faction_id"));
		}
	}

	// Test: the SDK test buttons; the SDK stand-in answers sign-in failed and payment unpaid, shown as toasts.
	[Fact]
	public void TestSdkButtonsGetSignInFailedAndUnpaid()
	{
		using (GameRun run = DebugScene())
		{
			SdkStandIn.Reset();
			Engine.Step();
			string[] buttons = { "SetUserListener", "ChargeTest", "PayTest", "LoginTest", "LogoutTest", "SetRoleData", "GetManifestMeta", "Exit" };
			foreach (string button in buttons)
			{
				Assert.True(run.Host.Click("Test/" + button));
			}
			Engine.Step();
			string[] toasts = Camera.main.GetComponentsInChildren<UIToast>().Select(t => t.msgLabel.text).ToArray();
			string unpaid = Helper.GetLocalizationValue("pay_scene_2");
			Assert.Equal(new[] { unpaid, unpaid, Helper.GetLocalizationValue("Tip_box_title_1") }, toasts);
			Assert.Equal(new[] { "setUserListener", "charge", "pay", "login", "logout", "setRoleData", "getManifestMeta", "exit" },
				SdkStandIn.Calls.Where(c => !c.Api.StartsWith("answer.")).Select(c => c.Api.Substring(c.Api.LastIndexOf('.') + 1)));
		}
	}

	// TestInit: the hero, stage and chapter tables from its TextAssets (the shipped tables).
	[Fact]
	public void TestInitLoadsTablesFromTextAssets()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			GlobalData.csvTable.Clear();
			GlobalData.PveTable.Clear();
			GlobalData.PvePlotTable.Clear();
			Application.LoadLevel("Debug");
			Assert.Equal("hero_name_1", ((CsvData)GlobalData.csvTable["1"]).name_key);
			Assert.Equal(9, GlobalData.csvTable.Count);
			Assert.Equal(4, GlobalData.PveTable.Count);
			Assert.Equal(2, GlobalData.PvePlotTable.Count);
		}
	}

	// ResupdateTest: reloads the five-element skills from the stored table; its DES pair gives back what it took.
	[Fact]
	public void ResupdateTestReloadsWxSkills()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			int count = GlobalData.WxSkilList.Count;
			Assert.True(count > 0);
			GlobalData.WxSkilList.Clear();
			Application.LoadLevel("Debug");
			Engine.Step(2);
			Assert.Equal(count, GlobalData.WxSkilList.Count);
			string secret = ResupdateTest.EncryptDES("id,name", ResupdateTest.Key);
			Assert.NotEqual("id,name", secret);
			Assert.Equal("id,name", ResupdateTest.DecryptDES(secret, ResupdateTest.Key));
		}
	}

	// UIBtnTest: each click on it shows or hides its object (the battle screen).
	[Fact]
	public void UIBtnTestTogglesItsObject()
	{
		using (GameRun run = DebugScene())
		{
			GameObject target = Object.FindObjectOfType<UIBtnTest>().go;
			Assert.False(target.activeSelf);
			Assert.True(run.Host.Click("UIBtnTest"));
			Assert.True(target.activeSelf);
			Assert.True(run.Host.Click("UIBtnTest"));
			Assert.False(target.activeSelf);
		}
	}

	// TestData through ControlFight.IsTest: the battle screen, shown, plays two made-up sides of 19 heroes with no battle
	// request; both front heroes fall each round and the attacker runs out first, so after 19 rounds the revive offer opens.
	[Fact]
	public void FakeBattlePlaysToItsEnd()
	{
		using (GameRun run = DebugScene())
		{
			ControlFight fight = Object.FindObjectOfType<UIBtnTest>().go.GetComponent<ControlFight>();
			run.Host.Click("UIBtnTest");
			Engine.Step();
			Assert.Equal(19, ControlFight.mBattleData.BattleList.Count);
			Assert.All(ControlFight.mBattleData.BattleList, r => Assert.Equal(-100, r.attack_hit_dps));
			Assert.Equal(2, ControlFight.mBattleData.Result);
			Assert.True(run.Host.RunUntil(() => fight.mWakeOfDeath.gameObject.activeSelf, 6000));
			Assert.Equal(19, fight.mIndex);
			Assert.Equal("Head_1_72", ControlFight.mTileAni.mAttackUI.HeroUIList[0].mSprite.spriteName);
			Assert.Equal("Head_1_73", ControlFight.mTileAni.mDefendUI.HeroUIList[0].mSprite.spriteName);
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == Comands.Battle);
			// Its revive skills list "0,3", which revives no one: no revive ends in an exception (the game sends each
			// exception's log to the server).
			Assert.DoesNotContain(run.Host.Server.Requests,
				r => r.Command == Comands.crashlog && r.Params.GetUtfString("error_log").Contains("ResurgenceHero"));
		}
	}
}
