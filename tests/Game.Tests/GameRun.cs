using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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
			if (t.IsGenericTypeDefinition)
			{
				continue;
			}
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly)
				{
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
			if (t.TypeInitializer != null)
			{
				// TypeInitializer.Invoke does not run an initialized type's initializer again: call it from IL.
				DynamicMethod cctor = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = cctor.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				cctor.Invoke(null, null);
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
