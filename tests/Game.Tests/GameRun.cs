using System;
using System.Collections;
using System.Collections.Generic;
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

	// The game's statics as a new process has them (a type initializer does not run twice on .NET, so they are kept
	// once and put back before each run; collections and arrays get their first contents back).
	static readonly List<KeyValuePair<FieldInfo, object>> FirstStatics = new List<KeyValuePair<FieldInfo, object>>();

	public GameRun()
	{
		if (FirstStatics.Count == 0)
		{
			foreach (Type t in typeof(GlobalData).Assembly.GetTypes())
			{
				foreach (FieldInfo f in t.IsGenericTypeDefinition ? new FieldInfo[0] : t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral)
					{
						object v = f.GetValue(null);
						if (v is IDictionary)
						{
							ArrayList entries = new ArrayList();
							foreach (DictionaryEntry e in (IDictionary)v)
							{
								entries.Add(e);
							}
							v = entries;
						}
						else if (v is IList && !(v is Array && ((Array)v).Rank > 1))
						{
							v = new ArrayList((IList)v);
						}
						FirstStatics.Add(new KeyValuePair<FieldInfo, object>(f, v));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> kv in FirstStatics)
		{
			object now = kv.Key.GetValue(null);
			if (kv.Value is ArrayList && now is Array)
			{
				((ArrayList)kv.Value).CopyTo((Array)now);
			}
			else if (kv.Value is ArrayList && now is IList)
			{
				((IList)now).Clear();
				foreach (object o in (ArrayList)kv.Value)
				{
					((IList)now).Add(o);
				}
			}
			else if (kv.Value is ArrayList && now is IDictionary)
			{
				((IDictionary)now).Clear();
				foreach (DictionaryEntry e in (ArrayList)kv.Value)
				{
					((IDictionary)now).Add(e.Key, e.Value);
				}
			}
			else if (!kv.Key.IsInitOnly)
			{
				kv.Key.SetValue(null, kv.Value);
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
