using System.Linq;
using UnityEngine;
using Xunit;

// The first commit's own test and debug tools, made in the test (they are in none of the game's scenes) and driven
// through the handlers their buttons call (or their OnGUI, with the GUI stand-in's button pressed).
public class Issue21ToolTests
{
	// TestNet: two simulated clients register, log in (creating their character) and send load; both are counted finished.
	// Its panel is made here: the loop's interval input gets the label the tool reads.
	[Fact]
	public void TestNetRegistersTwoClientsThenSendsLoad()
	{
		using (GameRun run = new GameRun())
		{
			run.Host.Server.Replies["choose"] = GameServer.Server.FromJson("{\"sync_error\":0}");
			TestNet net = new GameObject("TestNet").AddComponent<TestNet>();
			Assert.Equal(Config.ip, net.LoginUrl);
			net._uiInput.label = net._uiInput.gameObject.AddComponent<UILabel>();
			net._uiInput.value = "1";
			net._NumInput.value = "2";
			net.OnChange();
			GameObject register = new GameObject(Comands.register);
			net.OnClickSend(register);
			Assert.False(register.activeSelf);
			Assert.True(run.Host.RunUntil(() => net._Log.text.Contains("执行结束人数:2,Register"), 600), net._Log.text);
			Assert.Equal(2, run.Host.Server.Accounts.Keys.Count(k => k.StartsWith("a")));
			net.OnClickSend(new GameObject(Comands.load));
			Assert.True(run.Host.RunUntil(() => net._Log.text.Contains("执行结束人数:2,load"), 600), net._Log.text);
			Assert.Equal(2, run.Host.Server.Requests.Count(r => r.Command == Comands.load));
			// The loop sends the last command again after the seconds in its input.
			Assert.True(run.Host.RunUntil(() => run.Host.Server.Requests.Count(r => r.Command == Comands.load) == 4, 45));
		}
	}

	// SystemTest: a click on the panel sends systemtest with the content and the guild; a guild id that is no number sends nothing.
	[Fact]
	public void SystemTestSendsContentToTheGuild()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			run.Host.Server.Replies["systemtest"] = GameServer.Server.FromJson("{\"sync_error\":0}");
			GameObject go = new GameObject("systemtest");
			go.SetActive(false);
			go.transform.parent = GameObject.FindGameObjectWithTag(Tags.mainUIPanel).transform;
			SystemTest panel = go.AddComponent<SystemTest>();
			go.SetActive(true);
			panel.mContent.value = "hello";
			panel.mFaction_id.value = "x";
			UICamera.Click(go);
			Engine.Step(5);
			Assert.DoesNotContain(run.Host.Server.Requests, r => r.Command == "systemtest");
			panel.mFaction_id.value = "7";
			UICamera.Click(go);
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
		using (GameRun run = new GameRun().LogIn())
		{
			SdkStandIn.Reset();
			GameObject go = new GameObject("Test");
			go.AddComponent<Test>();
			Engine.Step();
			string[] buttons = { "SetUserListener", "ChargeTest", "PayTest", "LoginTest", "LogoutTest", "SetRoleData", "GetManifestMeta", "Exit" };
			foreach (string button in buttons)
			{
				GUILayout.Pressed = button;
				go.SendMessage("OnGUI");
			}
			GUILayout.Pressed = null;
			Engine.Step();
			string[] toasts = Camera.main.GetComponentsInChildren<UIToast>().Select(t => t.msgLabel.text).ToArray();
			string unpaid = Helper.GetLocalizationValue("pay_scene_2");
			Assert.Equal(new[] { unpaid, unpaid, Helper.GetLocalizationValue("Tip_box_title_1") }, toasts);
			Assert.Equal(new[] { "setUserListener", "charge", "pay", "login", "logout", "setRoleData", "getManifestMeta", "exit" },
				SdkStandIn.Calls.Where(c => !c.Api.StartsWith("answer.")).Select(c => c.Api.Substring(c.Api.LastIndexOf('.') + 1)));
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
		}
	}

	// TestInit: the hero, stage and chapter tables from its TextAssets (the shipped tables).
	[Fact]
	public void TestInitLoadsTablesFromTextAssets()
	{
		using (GameRun run = new GameRun())
		{
			GameObject go = new GameObject("TestInit");
			go.SetActive(false);
			TestInit init = go.AddComponent<TestInit>();
			string dir = System.IO.Path.Combine(GameHost.FindRoot(), "data", "Config");
			init.heros = new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "prisalio_hero.txt")));
			init.pve = new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "prisalio_pve.txt")));
			init.PvePlot = new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "prisalio_pve_principal.txt")));
			go.SetActive(true);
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
		using (GameRun run = new GameRun())
		{
			Assert.True(run.Host.RunUntil(() => ResUpdate.IsInit, 3000));
			int count = GlobalData.WxSkilList.Count;
			Assert.True(count > 0);
			GlobalData.WxSkilList.Clear();
			new GameObject("ResupdateTest").AddComponent<ResupdateTest>();
			Engine.Step(2);
			Assert.Equal(count, GlobalData.WxSkilList.Count);
			string secret = ResupdateTest.EncryptDES("id,name", ResupdateTest.Key);
			Assert.NotEqual("id,name", secret);
			Assert.Equal("id,name", ResupdateTest.DecryptDES(secret, ResupdateTest.Key));
		}
	}

	// UIBtnTest: each click shows or hides its object.
	[Fact]
	public void UIBtnTestTogglesItsObject()
	{
		using (GameRun run = new GameRun())
		{
			UIBtnTest test = new GameObject("UIBtnTest").AddComponent<UIBtnTest>();
			test.go = new GameObject("target");
			test.OnClickBtn(test.gameObject);
			Assert.False(test.go.activeSelf);
			test.OnClickBtn(test.gameObject);
			Assert.True(test.go.activeSelf);
		}
	}

	// TestData through ControlFight.IsTest: two made-up sides of 19 heroes, no battle request; both front heroes fall each
	// round and the attacker runs out first, so after 19 rounds played on the battle screen the revive offer opens.
	[Fact]
	public void FakeBattlePlaysToItsEnd()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			ControlFight fight = GameObject.Find("Main Camera/UI Root/ControlFight").GetComponent<ControlFight>();
			// Past OnFight's guard against a second tap within 0.2 s of the screen's waking.
			Engine.Step(10);
			fight.IsTest = true;
			fight.OnFight(ControlFight.BattleType.Pvp, null, null);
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
