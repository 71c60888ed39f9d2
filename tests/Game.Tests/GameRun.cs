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

	// dir: the run folder (PlayerPrefs, stored tables); a new one when null. The same folder again is a restart.
	public GameRun(string dir = null)
	{
		// Static fields back to their defaults (those without an initializer too), then the initializers run again.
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
				RunAgain(t.TypeInitializer);
			}
		}
		dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Host = new GameHost(dir);
		Host.LoadLogin();
	}

	// Reflection's Invoke only makes sure a type initializer ran once (.NET): its body is called directly to run it again.
	static void RunAgain(ConstructorInfo typeInitializer)
	{
		DynamicMethod run = new DynamicMethod("RunAgain", typeof(void), Type.EmptyTypes, typeof(GameRun).Module, true);
		ILGenerator il = run.GetILGenerator();
		il.Emit(OpCodes.Ldc_I8, (long)typeInitializer.MethodHandle.GetFunctionPointer());
		il.Emit(OpCodes.Conv_I);
		il.EmitCalli(OpCodes.Calli, CallingConventions.Standard, typeof(void), Type.EmptyTypes, null);
		il.Emit(OpCodes.Ret);
		((Action)run.CreateDelegate(typeof(Action)))();
	}

	// The sample player logs in and reaches the main page.
	public GameRun LogIn()
	{
		Assert.True(Host.LogIn("player", "player"), "the main page was not reached");
		return this;
	}

	// SmallUI's parts ("TipBox", "TipBox/sure", "Activity"), shown or hidden.
	public static GameObject Small(string path)
	{
		return SmallUI.Instance.transform.Find(path).gameObject;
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
