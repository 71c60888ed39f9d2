/*
 * Runs NetworkManager over a real SmartFox connection to a local GameServer.Server, and
 * round-trips SystemConfig through its ini file. Each test gets a fresh engine, a listening
 * server, a connection, and the camera, SmallUI and NetworkManager objects. Dispose stops the
 * server and clears the connection and engine so no state carries into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

// Request/reply matching of NetworkManager against the game-server stand-in, and the sysconfig file.
public class NetworkTests : IDisposable
{
	readonly GameServer.Server server = new GameServer.Server();
	readonly NetworkManager net;

	public NetworkTests()
	{
		Engine.Reset();
		server.Listen("127.0.0.1", Config.port);
		SmartFox sfs = new SmartFox();
		sfs.Connect("127.0.0.1", Config.port);
		SmartFoxConnection.Connection = sfs;
		// The main camera and SmallUI are created before NetworkManager, which shows its activity
		// indicator and toasts through them.
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("SmallUI").AddComponent<SmallUI>();
		net = new GameObject("NetworkManager").AddComponent<NetworkManager>();
	}

	public void Dispose()
	{
		server.Stop();
		SmartFoxConnection.Connection = null;
		Engine.Reset();
	}

	static ISFSObject Request(int n)
	{
		ISFSObject dt = new SFSObject();
		dt.PutInt("n", n);
		return dt;
	}

	[Fact]
	public void TwoRequestsInFlightEachReachTheirOwnHandler()
	{
		// The stand-in echoes the request's "n", so each reply tells which request it answers.
		server.TagKeys.Add("n");
		server.Replies["missionList"] = GameServer.Server.FromJson("{\"sync_error\":0}");
		List<string> got = new List<string>();
		// Both requests are sent before any frame runs, with the activity indicator shown. After
		// two steps each handler sees its own n, in send order, and the indicator is hidden again.
		NetworkManager.Instance.SendRequest(Request(1), Comands.missionList, true, dt => got.Add("first:" + dt.GetInt("n")));
		NetworkManager.Instance.SendRequest(Request(2), Comands.missionList, true, dt => got.Add("second:" + dt.GetInt("n")));
		Assert.True(GameRun.Small("Activity").activeSelf);
		Engine.Step(2);
		Assert.Equal(new[] { "first:1", "second:2" }, got);
		Assert.False(GameRun.Small("Activity").activeSelf);
	}

	[Fact]
	public void SyncError1SkipsTheHandlerAndOtherCodesReachIt()
	{
		// No reply data for missionList: the stand-in answers sync_error 1.
		List<int> got = new List<int>();
		NetworkManager.Instance.SendRequest(null, Comands.missionList, false, dt => got.Add(1));
		Engine.Step(2);
		Assert.Empty(got);
		// The skipped reply still shows the Tip_box_title_1 toast.
		Assert.Equal(Helper.GetLocalizationValue("Tip_box_title_1"), UnityEngine.Object.FindObjectOfType<UIToast>().msgLabel.text);

		server.Replies["missionList"] = GameServer.Server.FromJson("{\"sync_error\":2}");
		NetworkManager.Instance.SendRequest(null, Comands.missionList, false, dt => got.Add(dt.GetInt("sync_error")));
		Engine.Step(2);
		Assert.Equal(new[] { 2 }, got);
	}

	[Fact]
	public void UnansweredRequestIsDroppedAfterItsTimeout()
	{
		// The stand-in answers every request at once; holding its reply (the connection not pumped) makes it unanswered.
		server.Replies["missionList"] = GameServer.Server.FromJson("{\"sync_error\":0}");
		SmartFox sfs = SmartFoxConnection.Connection;
		bool called = false;
		NetworkManager.Instance.SendRequest(null, Comands.missionList, true, dt => called = true);
		SmartFoxConnection.Connection = null;
		// After 4.5 seconds the request still waits; by 5.5 seconds it is dropped, so the timeout
		// falls between the two.
		Engine.Step((int)(4.5f / Engine.FrameTime));
		Assert.True(GameRun.Small("Activity").activeSelf);
		Engine.Step((int)(1f / Engine.FrameTime));
		Assert.False(GameRun.Small("Activity").activeSelf);
		// The late reply finds no request waiting.
		SmartFoxConnection.Connection = sfs;
		Engine.Step(2);
		Assert.False(called);
	}

	[Fact]
	public void SystemConfigRoundTripsThroughItsFile()
	{
		// A unique temp directory keeps runs from sharing a sysconfig file.
		string dir = Path.Combine(Path.GetTempPath(), "sysconfig-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		// The file already holds an unrelated key and an old URL. The save must replace the URL
		// and keep the other key.
		File.WriteAllText(Path.Combine(dir, "sysconfig.ini"), "Other=kept\nURL=10.0.0.1\n");
		SystemConfig.URL = "127.0.0.1";
		SystemConfig.ChannelID = 42;
		SystemConfig.IsSdk = true;
		SystemConfig.SDKName = "XiaoMi";
		SystemConfig.SaveSysCfg();
		// Clearing the fields before loading proves the values come back from the file.
		SystemConfig.URL = null;
		SystemConfig.ChannelID = 0;
		SystemConfig.IsSdk = false;
		SystemConfig.SDKName = null;
		SystemConfig.LoadSysCfg();
		Assert.Equal(("127.0.0.1", 42, true, "XiaoMi"), (SystemConfig.URL, SystemConfig.ChannelID, SystemConfig.IsSdk, SystemConfig.SDKName));
		Assert.Equal("kept", IniFile.Load("sysconfig.ini").Get("Other"));
		// The static SDK fields are reset so later tests don't see them set.
		SystemConfig.IsSdk = false;
		SystemConfig.SDKName = string.Empty;
	}
}
