using System;
using System.IO;
using System.Reflection;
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

	public GameRun()
	{
		foreach (Type t in typeof(GlobalData).Assembly.GetTypes())
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition)
				{
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
			if (t.TypeInitializer != null && !t.IsGenericTypeDefinition)
			{
				// Reflection's Invoke does not rerun a type initializer that has run; a call from IL does.
				System.Reflection.Emit.DynamicMethod reset = new System.Reflection.Emit.DynamicMethod("reset", null, Type.EmptyTypes, t.Module, true);
				System.Reflection.Emit.ILGenerator il = reset.GetILGenerator();
				il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
				il.Emit(System.Reflection.Emit.OpCodes.Ret);
				reset.Invoke(null, null);
			}
		}
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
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
