// The start: `dotnet run --project host -- [account] [password] [frames] [click paths…]`.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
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

	static void PrintState()
	{
		Console.WriteLine("HOST: pages " + string.Join(" > ", BaseUI.pageTagList));
		UserInfo u = GlobalData.userInfo;
		Console.WriteLine("HOST: player " + u.user_name + " level " + u.level + " silver " + u.silver_count + " gold " + u.gold_count);
	}
}
