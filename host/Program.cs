// The start: `dotnet run --project host -- [--scene NAME] [account] [password] [frames] [click paths…]`.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	// --scene NAME: once logged in, the host loads that scene (Scenes.Register names them) in place of the main scene.
	static string scene;

	public static int Main(string[] args)
	{
		scene = args.Length > 1 && args[0] == "--scene" ? args[1] : null;
		if (scene != null)
		{
			args = args[2..];
		}
		string account = args.Length > 0 ? args[0] : "player";
		string password = args.Length > 1 ? args[1] : "player";
		int frames = args.Length > 2 ? int.Parse(args[2]) : 300;
		GameHost host = new GameHost(Path.Combine(Path.GetTempPath(), "game-run"));
		host.LoadLogin();
		if (!host.LogIn(account, password))
		{
			Console.WriteLine("HOST: the main page was not reached");
			return 1;
		}
		if (scene != null)
		{
			Console.WriteLine("HOST: scene " + scene);
			Application.LoadLevel(scene);
		}
		PrintState();
		for (int i = 3; i < args.Length; i++)
		{
			Console.WriteLine("HOST: click " + args[i] + (host.Click(args[i]) ? string.Empty : " (not found)"));
			host.RunUntil(() => false, 60);
			PrintState();
		}
		host.RunUntil(() => false, frames);
		host.Server.Stop();
		return 0;
	}

	// The main page's state (another scene prints its own).
	static void PrintState()
	{
		if (scene != null)
		{
			return;
		}
		Console.WriteLine("HOST: pages " + string.Join(" > ", BaseUI.pageTagList));
		UserInfo u = GlobalData.userInfo;
		Console.WriteLine("HOST: player " + u.user_name + " level " + u.level + " silver " + u.silver_count + " gold " + u.gold_count);
	}
}
