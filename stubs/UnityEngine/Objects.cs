// Engine stand-in: the object tree (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour) and its messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string mName = string.Empty;
		internal bool destroyed;
		internal bool isAsset;

		public virtual string name { get { return mName; } set { mName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj)
		{
			if ((object)obj != null && !obj.destroyed)
			{
				Engine.QueueDestroy(obj);
			}
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj != null && !obj.destroyed)
			{
				Engine.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity); }

		public static Object FindObjectOfType(Type type) { return Engine.FindFirst(type); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		/// <summary>Stand-in only: a blank object made because the code asked for a missing part.</summary>
		public bool IsPlaceholder;
		internal int fillDepth;
		private readonly Transform mTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asAsset)
		{
			this.name = name;
			isAsset = asAsset;
			mTransform = new Transform();
			mTransform.gameObjectRef = this;
			components.Add(mTransform);
			if (!asAsset)
			{
				Engine.roots.Add(this);
			}
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTransform; t != null; t = t.parentRef)
				{
					if (!t.gameObjectRef.activeSelfValue)
					{
						return false;
					}
				}
				return true;
			}
		}

		internal bool Live
		{
			get { return !destroyed && activeInHierarchy && !mTransform.root.gameObjectRef.isAsset; }
		}

		public void SetActive(bool value)
		{
			if (destroyed || activeSelfValue == value)
			{
				return;
			}
			activeSelfValue = value;
			Engine.Refresh(this);
		}


		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
			{
				return mTransform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			c.fillDepth = fillDepth;
			components.Add(c);
			if (c is MonoBehaviour)
			{
				Engine.behaviours.Add((MonoBehaviour)c);
			}
			Engine.UpdateState(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			// Unity's GetComponent returns null when no component of the requested type is
			// attached. Here a placeholder object instead adds a new instance of any concrete
			// component type and returns it, so lookups on placeholders still give an object.
			if (IsPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
			{
				return AddComponent(type);
			}
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Engine.Cast<T>(Engine.Collect(this, typeof(T), false, true)); }
		public Component GetComponentInChildren(Type type) { return Engine.First(Engine.Collect(this, type, true, false)); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Engine.Collect(this, type, true, includeInactive).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.Cast<T>(Engine.Collect(this, typeof(T), true, includeInactive)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			if (!Live)
			{
				return;
			}
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					found |= Engine.Call((MonoBehaviour)c, methodName, value, true);
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + name);
			}
		}
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject root in Engine.roots.ToArray())
			{
				if (!root.Live)
				{
					continue;
				}
				GameObject hit = Engine.FindPath(root, path);
				if (hit != null)
				{
					return hit;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.AllObjects())
			{
				if (go.tag == tag && go.Live)
				{
					return go;
				}
			}
			// Unity's FindGameObjectWithTag returns null when no object carries the tag. This stub
			// instead makes a placeholder object named after the tag, sets that tag on it and
			// returns it, so callers get an object either way.
			GameObject made = Engine.Placeholder(tag, null);
			made.tag = tag;
			return made;
		}

	}


	public class Component : Object
	{
		internal GameObject gameObjectRef;
		internal bool awakened;
		internal bool enabledState;
		internal int fillDepth;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transform; } }
		public override string name
		{
			get { return gameObjectRef == null ? base.name : gameObjectRef.name; }
			set { if (gameObjectRef != null) { gameObjectRef.name = value; } }
		}
		public string tag { get { return gameObjectRef.tag; } }

		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return gameObjectRef.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }

		// Stand-in helpers the engine stand-in's own components use.
		internal virtual void EnabledChanged(bool on) { }
		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		private bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled != value)
				{
					mEnabled = value;
					if (gameObjectRef != null && !destroyed)
					{
						Engine.UpdateState(this);
					}
				}
			}
		}
		internal void SetEnabledRaw(bool value) { mEnabled = value; }
		internal override bool IsEnabled { get { return mEnabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();


		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (gameObjectRef == null || destroyed || !gameObjectRef.Live)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.Start(this, routine);
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				Engine.Stop(c);
			}
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return parentRef; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentRef)
			{
				return;
			}
			for (Transform t = p; t != null; t = t.parentRef)
			{
				if (t == this)
				{
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentRef != null)
			{
				parentRef.children.Remove(this);
			}
			else
			{
				Engine.roots.Remove(gameObjectRef);
			}
			parentRef = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			else if (!gameObjectRef.isAsset && !gameObjectRef.destroyed)
			{
				Engine.roots.Add(gameObjectRef);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.Refresh(gameObjectRef);
		}

		private static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRef != null)
				{
					t = t.parentRef;
				}
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		/// <summary>Finds a child by name or path "a/b/c"; a missing part is made as a blank placeholder, but in one of
		/// Engine.Lists, whose items the game makes itself, a missing child is null (as in the engine).</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				if (part == "..")
				{
					next = t.parentRef;
				}
				else
				{
					foreach (Transform c in t.children)
					{
						if (c.name == part && !c.destroyed)
						{
							next = c;
							break;
						}
					}
				}
				if (next == null)
				{
					if (Engine.Lists.Contains(t))
					{
						return null;
					}
					next = Engine.Placeholder(part, t).transform;
				}
				t = next;
			}
			return t;
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform t = parentRef; t != null; t = t.parentRef)
				{
					s = Vector3.Scale(s, t.localScale);
				}
				return s;
			}
		}

		public Vector3 position
		{
			get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
			set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRef == null ? localRotation : parentRef.rotation * localRotation; }
			set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

	}

}
