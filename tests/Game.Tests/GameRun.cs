using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (same scenes, same stand-ins), in a fresh run folder and with the game's static
/// state as a new process has it.
/// </summary>
public class GameRun : IDisposable
{
	public readonly GameHost Host;

	// dir: the run folder (PlayerPrefs, stored tables); a new one when null. The same folder again is a restart.
	public GameRun(string dir = null)
	{
		foreach (Type t in typeof(GlobalData).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition)
			{
				continue;
			}
			// A static set to its default value (ResUpdate.IsInit = false) has no line in the type initializer: clear it first.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly)
				{
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
			if (t.TypeInitializer != null)
			{
				// Through its entry point: reflection runs a type initializer only once per process.
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				unsafe
				{
					((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
				}
			}
		}
		dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Host = new GameHost(dir);
		Host.LoadLogin();
	}

	// The sample player logs in and reaches the main page.
	public GameRun LogIn()
	{
		Assert.True(Host.LogIn("player", "player"), "the main page was not reached");
		return this;
	}

	public static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	public void Dispose()
	{
		Host.Server.Stop();
		Engine.Reset();
	}
}
