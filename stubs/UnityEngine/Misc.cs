// Engine stand-in: attributes, the Android bridge (calls go to the SDK stand-in's record, answers are default) and the immediate-mode GUI layout (draws nothing).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) { SdkStandIn.JavaCall(className, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { SdkStandIn.JavaCall(className, methodName, args); return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		// Stand-in entry point: the button with this text answers true (a tap on it) while the code's OnGUI runs.
		public static string Pressed;

		public static bool Button(string text, params GUILayoutOption[] options) { return text == Pressed; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}
}
