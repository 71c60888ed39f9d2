// Engine stand-in: Time, Debug, Application, SystemInfo, Screen, PlayerPrefs (kept in a file), Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float realtimeSinceStartup;
		public static int frameCount;
		public static float timeScale = 1f;

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum LogType { Error, Warning, Log, Exception }

	public static class Debug
	{
		private static bool inCallback;

		public static void Log(object message) { Write(message, LogType.Log, null); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, null); }
		public static void LogError(object message) { Write(message, LogType.Error, Environment.StackTrace); }
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? string.Empty); }

		private static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			switch (type)
			{
				case LogType.Log:
					Console.WriteLine(text);
					break;
				case LogType.Warning:
					Console.WriteLine("Warning: " + text);
					break;
				default:
					Console.WriteLine(type + ": " + text);
					if (type == LogType.Exception)
					{
						Console.WriteLine(stackTrace);
					}
					break;
			}
			Application.LogCallback handler = Application.logHandler;
			if (handler != null && !inCallback)
			{
				inCallback = true;
				try
				{
					handler(text, stackTrace ?? string.Empty, type);
				}
				catch (Exception ex)
				{
					Console.WriteLine("Exception in log callback: " + ex);
				}
				finally
				{
					inCallback = false;
				}
			}
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11, WP8Player = 20
	}


	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logHandler;

		/// <summary>Set by the host; Android by default (the game's build target).</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
		public static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string streamingAssetsPath = Path.Combine(Path.GetTempPath(), "game-data", "StreamingAssets");
		public static bool runInBackground;
		public static string loadedLevelName = string.Empty;

		public static void RegisterLogCallback(LogCallback handler) { logHandler = handler; }
		// No browser here: the URL is not opened.
		public static void OpenURL(string url) { }
		/// <summary>
		/// Only QuitRequested is set here and nothing exits, unlike Unity, where Quit closes the
		/// running player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
		public static void LoadLevel(string name) { Engine.RequestLoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadLevelLater(name, op);
			return op;
		}

		internal static void Reset()
		{
			logHandler = null;
			loadedLevelName = string.Empty;
			platform = RuntimePlatform.Android;
			runInBackground = false;
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed identifier in this stub, where Unity reports an identifier of the actual device.
		/// </summary>
		public static string deviceUniqueIdentifier = "stand-in-device-0001";
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed width that nothing updates here, where Unity reports the current screen width in
		/// pixels.
		/// </summary>
		public static int width = 960;
	}

	/// <summary>Player preferences (ints and strings), written through to persistentDataPath/PlayerPrefs.txt (one "type key value" line each).</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;
		private static string loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					values = new Dictionary<string, object>();
					loadedFrom = FilePath;
					if (File.Exists(loadedFrom))
					{
						foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
						{
							string[] p = line.Split('\t');
							if (p.Length != 3)
							{
								continue;
							}
							string key = Unescape(p[1]);
							if (p[0] == "i")
							{
								values[key] = int.Parse(p[2]);
							}
							else
							{
								values[key] = Unescape(p[2]);
							}
						}
					}
				}
				return values;
			}
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			// Every set is written to the file at once in this stub, while Unity keeps changes in
			// memory until Save is called or the application exits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : "s";
				string v = kv.Value is string ? Escape((string)kv.Value) : kv.Value.ToString();
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(v).Append('\n');
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
			}
			catch (IOException ex)
			{
				Console.WriteLine("PlayerPrefs: " + ex.Message);
			}
		}

		internal static void Reset()
		{
			values = null;
			loadedFrom = null;
		}
	}

	public static class Resources
	{
		// Blank placeholders: untyped, a clip for the game's "Sound/" folder, else a GameObject.
		public static Object Load(string path) { return Load(path, path.StartsWith("Sound/", StringComparison.Ordinal) ? typeof(AudioClip) : typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// Never null here, even for a path with no asset behind it, where Unity's Resources.Load
		/// returns null.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) { return Engine.PlaceholderAsset(path, systemTypeInstance); }
		// The folder as one blank placeholder.
		public static T[] LoadAll<T>(string path) where T : Object { return new T[] { (T)Engine.PlaceholderAsset(path, typeof(T)) }; }
		/// <summary>
		/// Completes at once and frees nothing in this stub, where Unity unloads unused assets and
		/// completes the operation later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}
		/// <summary>
		/// An empty body here; Unity unloads the given asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
