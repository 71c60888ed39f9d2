// The start: does the engine's part only. It starts the game-server stand-in on 127.0.0.1 with the sample replies,
// installs the sysconfig, sets the paths, loads the login scene and runs frames; the rest is the game's own code.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public class GameHost
{
	public readonly string Root;
	public readonly GameServer.Server Server = new GameServer.Server();

	public GameHost(string runDir)
	{
		Root = FindRoot();
		Engine.Reset();
		Application.persistentDataPath = runDir;
		Application.dataPath = Path.Combine(Root, "data");
		Application.streamingAssetsPath = Application.dataPath;
		Directory.CreateDirectory(runDir);
		string sysconfig = Path.Combine(runDir, "sysconfig.ini");
		if (!File.Exists(sysconfig))
		{
			File.Copy(Path.Combine(Root, "data", "sysconfig.ini"), sysconfig);
		}
		Server.LoadReplies(Path.Combine(Root, "stubs", "GameServer", "replies"));
		Server.Replies["serverlist"].PutUtfString("url", new Uri(Path.Combine(Root, "data") + "/").AbsoluteUri);
		Server.Listen("127.0.0.1", Config.port);
		Scenes.Register();
	}

	public static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	public void LoadLogin()
	{
		Application.LoadLevel(NetworkManager.LOGIN_SCENE);
	}

	// Runs frames until the condition holds; false when maxFrames pass first or the game quits.
	public bool RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !Engine.QuitRequested; i++)
		{
			if (done())
			{
				return true;
			}
			Engine.Step();
		}
		return done();
	}

	// Types the account into the login screen once the tables are in and clicks login, as a player does.
	public bool LogIn(string account, string password, int maxFrames = 3000)
	{
		if (!RunUntil(() => ResUpdate.IsInit && LoginRegisterController.Instance != null, maxFrames))
		{
			return false;
		}
		LoginRegisterController.Instance.mName.value = account;
		LoginRegisterController.Instance.mPwd.value = password;
		UICamera.Click(LoginRegisterController.Instance.mLoginBtn);
		return RunUntil(() => BaseUI.GetLastPageTag() == Tags.mainPage, maxFrames);
	}

	// Clicks the object at a scene path ("Main Camera/UI Root/Panel_contents/MainPage/…"), or the OnGUI button of that
	// text drawn by the object before it ("Test/PayTest").
	public bool Click(string path)
	{
		int slash = path.LastIndexOf('/');
		GameObject owner = slash < 0 ? null : GameObject.Find(path.Substring(0, slash));
		if (owner != null && Array.Exists(owner.GetComponents<MonoBehaviour>(), b => b.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
		{
			GUILayout.Pressed = path.Substring(slash + 1);
			owner.SendMessage("OnGUI");
			GUILayout.Pressed = null;
			return true;
		}
		GameObject go = GameObject.Find(path);
		if (go == null)
		{
			return false;
		}
		UICamera.Click(go);
		return true;
	}
}
