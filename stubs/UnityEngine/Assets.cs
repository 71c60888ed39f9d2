// Engine stand-in: assets (textures, sprites, materials, text, clips, bundles) and WWW (file:// and loopback http only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string mText;

		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text)
		{
			mText = text ?? string.Empty;
		}

		public string text { get { return mText; } }
		public override string ToString() { return mText; }
	}


	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class AudioClip : Object
	{
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

		public AnimationEvent[] events
		{
			get { return eventList.ToArray(); }
			set { eventList.Clear(); if (value != null) { eventList.AddRange(value); } }
		}

		public void AddEvent(AnimationEvent evt)
		{
			eventList.Add(evt);
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AssetBundle : Object
	{
		// A stand-in bundle's assets are blank placeholders of the type asked.
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return Engine.PlaceholderAsset(this.name + "/" + name, type); }
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = Load(name, type);
			r.Finish();
			return r;
		}
	}

	/// <summary>file:// (and jar:file://…!/assets = streamingAssetsPath) read the file; http(s) to 127.0.0.1/localhost is fetched; any other host fails at once.</summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private byte[] mBytes = new byte[0];
		private AssetBundle mBundle;

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string text { get { return Decode(mBytes); } }

		/// <summary>
		/// The whole request runs inside the constructor, so isDone is already true on return,
		/// where Unity's WWW downloads in the background while a coroutine yields on it.
		/// </summary>
		public WWW(string url) { Fetch(url); }

		public AssetBundle assetBundle
		{
			get
			{
				// An empty bundle named after the URL is made without reading the downloaded
				// bytes, where Unity builds the bundle from the downloaded data.
				if (mBundle == null && error == null)
				{
					mBundle = new AssetBundle { name = url };
				}
				return mBundle;
			}
		}

		/// <summary>
		/// An empty body in this stub; Unity's Dispose aborts a running download and frees its
		/// data.
		/// </summary>
		public void Dispose() { }

		internal static string Decode(byte[] data)
		{
			if (data == null)
			{
				return string.Empty;
			}
			int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, start, data.Length - start);
		}

		public static string EscapeURL(string s)
		{
			if (s == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.')
				{
					sb.Append(c);
				}
				else if (c == ' ')
				{
					sb.Append('+');
				}
				else
				{
					sb.Append('%').Append(((int)b).ToString("x2"));
				}
			}
			return sb.ToString();
		}

		private void Fetch(string address)
		{
			url = address;
			isDone = true;
			try
			{
				string path = LocalPath(address);
				if (path != null)
				{
					if (File.Exists(path))
					{
						mBytes = File.ReadAllBytes(path);
					}
					else
					{
						error = "Couldn't open file " + path;
					}
					return;
				}
				Uri uri;
				if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				{
					error = "<url> malformed";
					return;
				}
				if (!uri.IsLoopback)
				{
					error = "Cannot resolve destination host";
					return;
				}
				HttpResponseMessage response = http.GetAsync(uri).GetAwaiter().GetResult();
				mBytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception ex)
			{
				error = ex.Message;
				mBytes = new byte[0];
			}
		}

		private static string LocalPath(string address)
		{
			if (address.StartsWith("jar:file://", StringComparison.Ordinal))
			{
				string rest = address.Substring("jar:file://".Length);
				int bang = rest.IndexOf("!/assets", StringComparison.Ordinal);
				return bang < 0 ? rest : Application.streamingAssetsPath + rest.Substring(bang + "!/assets".Length);
			}
			if (address.StartsWith("file://", StringComparison.Ordinal))
			{
				return Uri.UnescapeDataString(address.Substring("file://".Length));
			}
			return null;
		}
	}
}
