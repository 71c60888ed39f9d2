// SmartFox client replacement: the typed data containers (SFSObject, SFSArray) that requests and replies travel in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		void PutInt(string key, int value);
		void PutLong(string key, long value);
		void PutBool(string key, bool value);
		void PutUtfString(string key, string value);
		void PutSFSObject(string key, ISFSObject value);
		void PutSFSArray(string key, ISFSArray value);
		void PutIntArray(string key, int[] value);
		void PutClass(string key, object value);
		int GetInt(string key);
		float GetFloat(string key);
		bool GetBool(string key);
		string GetUtfString(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
		int[] GetIntArray(string key);
		object GetClass(string key);
		string GetDump();
	}

	public interface ISFSArray
	{
		int Size();
		int Count { get; }
		object GetElementAt(int index);
		void RemoveElementAt(int index);
		void AddSFSObject(ISFSObject value);
		int GetInt(int index);
		ISFSObject GetSFSObject(int index);
	}

	// Values are kept as put; a getter converts between the numeric kinds (replies come from JSON), and a
	// missing key or null reads as the type's default (0, false, null).
	internal static class SFSValue
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static int ToInt(object v) { return v == null ? 0 : Convert.ToInt32(v, Inv); }
		public static float ToFloat(object v) { return v == null ? 0f : Convert.ToSingle(v, Inv); }
		public static bool ToBool(object v) { return v != null && Convert.ToBoolean(v, Inv); }
		public static string ToUtfString(object v) { return v == null ? null : v as string ?? Convert.ToString(v, Inv); }

		public static ISFSArray ToSFSArray(object v)
		{
			if (v == null || v is ISFSArray)
			{
				return (ISFSArray)v;
			}
			SFSArray arr = new SFSArray();
			foreach (object o in (IEnumerable)v)
			{
				arr.Add(o);
			}
			return arr;
		}

		public static T[] ToArray<T>(object v, Func<object, T> convert)
		{
			if (v == null || v is T[])
			{
				return (T[])v;
			}
			List<T> list = new List<T>();
			if (v is ISFSArray sfsArray)
			{
				for (int i = 0; i < sfsArray.Size(); i++)
				{
					list.Add(convert(sfsArray.GetElementAt(i)));
				}
			}
			else
			{
				foreach (object o in (IEnumerable)v)
				{
					list.Add(convert(o));
				}
			}
			return list.ToArray();
		}

		public static string TypeName(object v)
		{
			switch (v)
			{
				case null: return "null";
				case int _: return "int";
				case short _: return "short";
				case long _: return "long";
				case float _: return "float";
				case double _: return "double";
				case bool _: return "bool";
				case byte _: return "byte";
				case string _: return "utf_string";
				case ISFSObject _: return "sfs_object";
				case ISFSArray _: return "sfs_array";
				case int[] _: return "int_array";
				case string[] _: return "utf_string_array";
				default: return "class";
			}
		}

		public static void Dump(StringBuilder sb, object v, int depth)
		{
			if (v is SFSObject obj)
			{
				obj.Dump(sb, depth);
			}
			else if (v is SFSArray arr)
			{
				arr.Dump(sb, depth);
			}
			else if (v is Array a)
			{
				List<string> parts = new List<string>();
				foreach (object o in a)
				{
					parts.Add(Convert.ToString(o, Inv));
				}
				sb.Append("[").Append(string.Join(", ", parts)).Append("]");
			}
			else
			{
				sb.Append(v == null ? "null" : Convert.ToString(v, Inv));
			}
		}

		// One "(type) key: value" line per entry (no key for an array's), indented by depth, between open and close.
		public static void Dump(StringBuilder sb, char open, char close, IEnumerable<KeyValuePair<string, object>> entries, int depth)
		{
			sb.Append(open);
			foreach (KeyValuePair<string, object> pair in entries)
			{
				sb.Append('\n').Append(' ', depth * 2 + 2).Append("(").Append(TypeName(pair.Value)).Append(") ");
				if (pair.Key != null)
				{
					sb.Append(pair.Key).Append(": ");
				}
				Dump(sb, pair.Value, depth + 1);
			}
			sb.Append('\n').Append(' ', depth * 2).Append(close);
		}
	}

	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		private object Value(string key)
		{
			object v;
			return key != null && data.TryGetValue(key, out v) ? v : null;
		}

		public bool ContainsKey(string key) { return key != null && data.ContainsKey(key); }
		public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }
		public void PutInt(string key, int value) { data[key] = value; }
		public void PutLong(string key, long value) { data[key] = value; }
		public void PutBool(string key, bool value) { data[key] = value; }
		public void PutUtfString(string key, string value) { data[key] = value; }
		public void PutSFSObject(string key, ISFSObject value) { data[key] = value; }
		public void PutSFSArray(string key, ISFSArray value) { data[key] = value; }
		public void PutIntArray(string key, int[] value) { data[key] = value; }
		public void PutClass(string key, object value) { data[key] = value; }

		public int GetInt(string key) { return SFSValue.ToInt(Value(key)); }
		public float GetFloat(string key) { return SFSValue.ToFloat(Value(key)); }
		public bool GetBool(string key) { return SFSValue.ToBool(Value(key)); }
		public string GetUtfString(string key) { return SFSValue.ToUtfString(Value(key)); }
		public ISFSObject GetSFSObject(string key) { return Value(key) as ISFSObject; }
		public ISFSArray GetSFSArray(string key) { return SFSValue.ToSFSArray(Value(key)); }
		public int[] GetIntArray(string key) { return SFSValue.ToArray(Value(key), SFSValue.ToInt); }
		public object GetClass(string key) { return Value(key); }

		public string GetDump()
		{
			StringBuilder sb = new StringBuilder();
			Dump(sb, 0);
			return sb.ToString();
		}

		internal void Dump(StringBuilder sb, int depth)
		{
			SFSValue.Dump(sb, '{', '}', data, depth);
		}

		public override string ToString()
		{
			return GetDump();
		}
	}

	public class SFSArray : ISFSArray
	{
		private readonly List<object> data = new List<object>();

		public static SFSArray NewInstance()
		{
			return new SFSArray();
		}

		internal void Add(object value) { data.Add(value); }

		public int Size() { return data.Count; }
		public int Count { get { return data.Count; } }
		public object GetElementAt(int index) { return data[index]; }
		public void RemoveElementAt(int index) { data.RemoveAt(index); }

		public void AddSFSObject(ISFSObject value) { data.Add(value); }

		public int GetInt(int index) { return SFSValue.ToInt(data[index]); }
		public ISFSObject GetSFSObject(int index) { return data[index] as ISFSObject; }

		internal void Dump(StringBuilder sb, int depth)
		{
			SFSValue.Dump(sb, '[', ']', data.ConvertAll(v => new KeyValuePair<string, object>(null, v)), depth);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Dump(sb, 0);
			return sb.ToString();
		}
	}
}
