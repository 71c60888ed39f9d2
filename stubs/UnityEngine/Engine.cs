// Engine stand-in: the frame clock and message loop (Engine: the host's and tests' handle), scene loading, destroy and copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Seconds per frame of the frame clock.</summary>
		public const float FrameTime = 1f / 30f;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>Scene name -> builder that makes the scene's objects (Application.LoadLevel).</summary>
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>The lists whose items the game makes itself: Transform.Find makes up no missing child there.</summary>
		public static readonly HashSet<Transform> Lists = new HashSet<Transform>();

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Object> placeholderAssets = new Dictionary<string, Object>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly List<Timer> timers = new List<Timer>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		private static long timerSeq;
		internal static bool inFixed;
		private static bool inStep;
		private static bool loading;
		private static string pendingSyncLoad;

		private class Timer
		{
			public Component owner;
			public string method;
			public float due;
			public float repeat;
			public long seq;
			public int frame;
			public AnimationEvent evt;
			public bool cancelled;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				inStep = true;
				try
				{
					Frame();
				}
				finally
				{
					inStep = false;
				}
				if (pendingSyncLoad != null)
				{
					string scene = pendingSyncLoad;
					pendingSyncLoad = null;
					LoadLevel(scene);
				}
			}
		}

		private static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			// Real time here is the frame count times FrameTime, unaffected by timeScale, where
			// Unity reads the wall clock.
			Time.realtimeSinceStartup += FrameTime;

			// A LoadLevelAsync scene is loaded in one go at the start of the next frame, where
			// Unity loads it over several frames in the background.
			if (pendingLoads.Count > 0)
			{
				List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>(pendingLoads);
				pendingLoads.Clear();
				foreach (KeyValuePair<string, AsyncOperation> load in loads)
				{
					LoadLevel(load.Key);
					load.Value.Finish();
				}
			}

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start", null, false);
				}
			}
			// FixedUpdate runs exactly once per frame in this stub, where Unity runs it zero or
			// more times per frame on its own fixed timestep.
			RunMessage("FixedUpdate");
			inFixed = true;
			ResumeCoroutines();
			inFixed = false;
			RunMessage("Update");
			ResumeCoroutines();
			RunTimers();
			RunMessage("LateUpdate");
			ProcessDestroys();
		}

		private static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObjectRef.Live;
		}

		private static void RunMessage(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && FindMethod(b.GetType(), message, 0) != null && Runs(b))
				{
					Call(b, message, null, false);
				}
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
			{
				DestroyNow(go);
			}
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			pendingLoads.Clear();
			pendingSyncLoad = null;
			timers.Clear();
			placeholderAssets.Clear();
			Lists.Clear();
			Time.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			// A fixed seed, so every run after Reset draws the same random sequence, where Unity
			// seeds the generator differently on each start.
			Random.InitState(12345);
			QuitRequested = false;
		}

		// ---- scenes

		// Called within a frame, the load happens at the end of that frame (as Unity); from outside, at once.
		internal static void RequestLoadLevel(string sceneName)
		{
			if (inStep)
			{
				pendingSyncLoad = sceneName;
			}
			else
			{
				LoadLevel(sceneName);
			}
		}

		internal static void LoadLevel(string sceneName)
		{
			Action builder;
			if (!Scenes.TryGetValue(sceneName, out builder))
			{
				Debug.LogError("Level '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in roots.ToArray())
			{
				if (!go.keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = sceneName;
			// As a scene is read whole before its objects wake: Awake/OnEnable run once the builder is done.
			loading = true;
			try
			{
				builder();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject go in roots.ToArray())
			{
				Refresh(go);
			}
		}

		internal static void LoadLevelLater(string sceneName, AsyncOperation op)
		{
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
		}

		// ---- lookups

		internal static IEnumerable<GameObject> AllObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
			{
				AddTree(root.transform, list);
			}
			return list;
		}

		private static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObjectRef);
			foreach (Transform c in t.children)
			{
				AddTree(c, list);
			}
		}

		internal static Object FindFirst(Type type)
		{
			foreach (GameObject go in AllObjects())
			{
				if (!go.Live)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					return go;
				}
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
					{
						return c;
					}
				}
			}
			return null;
		}

		internal static GameObject FindPath(GameObject root, string path)
		{
			string[] parts = path.Split('/');
			if (parts.Length == 1)
			{
				foreach (GameObject go in AllObjectsUnder(root))
				{
					if (go.name == path && go.Live)
					{
						return go;
					}
				}
				return null;
			}
			if (root.name != parts[0])
			{
				return null;
			}
			Transform t = root.transform;
			for (int i = 1; i < parts.Length && t != null; i++)
			{
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.name == parts[i] && !c.destroyed)
					{
						next = c;
						break;
					}
				}
				t = next;
			}
			return t != null && t.gameObjectRef.Live ? t.gameObjectRef : null;
		}

		private static List<GameObject> AllObjectsUnder(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(root.transform, list);
			return list;
		}

		internal static List<Component> Collect(GameObject go, Type type, bool children, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			if (children)
			{
				CollectChildren(go.transform, type, includeInactive, list);
			}
			else
			{
				AddMatching(go, type, list);
			}
			return list;
		}

		private static void CollectChildren(Transform t, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !t.gameObjectRef.activeInHierarchy)
			{
				return;
			}
			AddMatching(t.gameObjectRef, type, list);
			foreach (Transform c in t.children)
			{
				CollectChildren(c, type, includeInactive, list);
			}
		}

		private static void AddMatching(GameObject go, Type type, List<Component> list)
		{
			foreach (Component c in go.components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
		}

		internal static T[] Cast<T>(List<Component> list)
		{
			T[] a = new T[list.Count];
			for (int i = 0; i < a.Length; i++)
			{
				a[i] = (T)(object)list[i];
			}
			return a;
		}

		internal static Component First(List<Component> list)
		{
			return list.Count > 0 ? list[0] : null;
		}

		// ---- placeholders

		internal static GameObject Placeholder(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.IsPlaceholder = true;
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
				go.layer = parent.gameObjectRef.layer;
				go.fillDepth = parent.gameObjectRef.fillDepth;
			}
			return go;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		private static bool IsEngineCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && !IsEngineCore(t) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return f;
				}
			}
		}

		private static bool Fillable(Type t)
		{
			return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
		}

		/// <summary>Fills the game component's still-null serialized GameObject/Component fields (and the null slots of such arrays)
		/// with blank placeholder children. Runs by itself just before the component's Awake; callable earlier.</summary>
		public static void Fill(Component c)
		{
			if (c.GetType().Assembly == typeof(GameObject).Assembly)
			{
				return;
			}
			bool deep = c.fillDepth > 2;
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				if (!IsSerialized(f) || f.DeclaringType.Assembly == typeof(GameObject).Assembly)
				{
					continue;
				}
				Type ft = f.FieldType;
				if (Fillable(ft))
				{
					if (deep)
					{
						continue;
					}
					object v = f.GetValue(c);
					// Unity leaves an unassigned reference null; here a null or destroyed
					// reference gets a new blank child object named after the field, so game code
					// that reads it finds an object.
					if (v == null || (v is Object && (Object)v == null))
					{
						f.SetValue(c, MakeFill(c, f.Name, ft));
					}
				}
				else if (ft.IsArray && f.GetValue(c) == null)
				{
					// Serialized arrays are never null: one the scene does not size is empty.
					f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsArray && Fillable(ft.GetElementType()) && !deep)
				{
					Array a = (Array)f.GetValue(c);
					if (a != null)
					{
						for (int i = 0; i < a.Length; i++)
						{
							if (a.GetValue(i) == null)
							{
								a.SetValue(MakeFill(c, f.Name + i, ft.GetElementType()), i);
							}
						}
					}
				}
			}
		}

		private static object MakeFill(Component owner, string name, Type type)
		{
			GameObject go = new GameObject(name);
			go.IsPlaceholder = true;
			go.fillDepth = owner.fillDepth + 1;
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject))
			{
				return go;
			}
			return go.GetComponent(type);
		}

		/// <summary>
		/// Every path yields an object, cached by type name and path so that repeated requests
		/// return the same instance, where Unity returns null for a path with no asset.
		/// </summary>
		internal static Object PlaceholderAsset(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (!placeholderAssets.TryGetValue(key, out o))
			{
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
					go.IsPlaceholder = true;
					o = go;
				}
				else if (typeof(Component).IsAssignableFrom(type))
				{
					GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
					go.IsPlaceholder = true;
					o = go.GetComponent(type);
				}
				else if (type == typeof(Texture))
				{
					o = new Texture2D();
				}
				else
				{
					o = (Object)Activator.CreateInstance(type, true);
				}
				if (o != null)
				{
					o.name = path.Substring(path.LastIndexOf('/') + 1);
				}
				placeholderAssets[key] = o;
			}
			return o;
		}

		// ---- state changes (Awake, OnEnable, OnDisable)

		internal static void Refresh(GameObject go)
		{
			foreach (GameObject g in AllObjectsUnder(go))
			{
				foreach (Component c in g.components.ToArray())
				{
					UpdateState(c);
				}
			}
		}

		internal static void UpdateState(Component c)
		{
			if (loading || c.destroyed || c.gameObjectRef == null)
			{
				return;
			}
			bool live = c.gameObjectRef.Live;
			if (live && !c.awakened)
			{
				c.awakened = true;
				Fill(c);
				if (c is MonoBehaviour)
				{
					Call((MonoBehaviour)c, "Awake", null, false);
				}
				if (c.destroyed || c.gameObjectRef.destroyed)
				{
					return;
				}
				live = c.gameObjectRef.Live;
			}
			bool want = live && c.IsEnabled;
			if (want && !c.enabledState)
			{
				c.enabledState = true;
				if (c is MonoBehaviour)
				{
					Call((MonoBehaviour)c, "OnEnable", null, false);
				}
				else
				{
					c.EnabledChanged(true);
				}
			}
			else if (!want && c.enabledState)
			{
				c.enabledState = false;
				if (c is MonoBehaviour)
				{
					if (!live)
					{
						((MonoBehaviour)c).StopAllCoroutines();
					}
					Call((MonoBehaviour)c, "OnDisable", null, false);
				}
				else
				{
					c.EnabledChanged(false);
				}
			}
			else if (!live && c is MonoBehaviour)
			{
				((MonoBehaviour)c).StopAllCoroutines();
			}
		}

		// ---- destroy

		// Destroy: at the end of the frame (one destroyed meanwhile waits for the next).
		internal static void QueueDestroy(Object obj)
		{
			pendingDestroy.Add(obj);
		}

		private static void ProcessDestroys()
		{
			Object[] due = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in due)
			{
				if (!o.destroyed)
				{
					DestroyNow(o);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (obj is Transform)
			{
				go = ((Transform)obj).gameObjectRef;
			}
			if (go != null)
			{
				List<GameObject> tree = AllObjectsUnder(go);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c.enabledState && c is MonoBehaviour)
						{
							c.enabledState = false;
							Call((MonoBehaviour)c, "OnDisable", null, false);
						}
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c.awakened && c is MonoBehaviour && !c.destroyed)
						{
							Call((MonoBehaviour)c, "OnDestroy", null, false);
						}
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components)
					{
						Forget(c);
					}
					g.destroyed = true;
				}
				Transform t = go.transform;
				if (t.parentRef != null)
				{
					t.parentRef.children.Remove(t);
				}
				roots.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp.enabledState && comp is MonoBehaviour)
				{
					comp.enabledState = false;
					Call((MonoBehaviour)comp, "OnDisable", null, false);
				}
				if (comp.awakened && comp is MonoBehaviour)
				{
					Call((MonoBehaviour)comp, "OnDestroy", null, false);
				}
				Forget(comp);
				if (comp.gameObjectRef != null)
				{
					comp.gameObjectRef.components.Remove(comp);
				}
				return;
			}
			obj.destroyed = true;
		}

		private static void Forget(Component c)
		{
			c.destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				b.StopAllCoroutines();
				behaviours.Remove(b);
			}
			foreach (Timer t in timers)
			{
				if (t.owner == c)
				{
					t.cancelled = true;
				}
			}
		}

		// ---- messages by reflection

		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// mode 0: no parameter only (Unity's messages, Invoke); 1: no parameter, else one; 2: one parameter, else none.
		internal static MethodInfo FindMethod(Type type, string name, int mode)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methodCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				methodCache[type] = byName;
			}
			string key = name + "/" + mode;
			MethodInfo found;
			if (byName.TryGetValue(key, out found))
			{
				return found;
			}
			int want = mode == 2 ? 1 : 0;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo other = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					int n = m.GetParameters().Length;
					if (n == want)
					{
						found = m;
						break;
					}
					if (mode != 0 && n == 1 - want && other == null)
					{
						other = m;
					}
				}
				if (found == null)
				{
					found = other;
				}
			}
			byName[key] = found;
			return found;
		}

		/// <summary>Calls a message on the behaviour (any access level); an IEnumerator result is run as a coroutine. False when it has no such method.</summary>
		internal static bool Call(MonoBehaviour b, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, !withArg ? 0 : arg == null ? 1 : 2);
			if (m == null)
			{
				return false;
			}
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				object v = arg;
				AnimationEvent evt = v as AnimationEvent;
				if (evt != null && (ps[0].ParameterType == typeof(int) || ps[0].ParameterType == typeof(float)))
				{
					// An animation event without a parameter hands a number receiver 0.
					v = null;
				}
				if (v == null && ps[0].ParameterType.IsValueType)
				{
					v = Activator.CreateInstance(ps[0].ParameterType);
				}
				args = new object[] { v };
			}
			try
			{
				object r = m.Invoke(b, args);
				IEnumerator e = r as IEnumerator;
				if (e != null && !b.destroyed && b.gameObjectRef.Live)
				{
					Start(b, e);
				}
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			return true;
		}

		// ---- coroutines

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Add(routine);
			owner.routines.Add(c);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c.done)
			{
				return;
			}
			c.done = true;
			c.owner.routines.Remove(c);
			coroutines.Remove(c);
		}

		private static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(c);
					return;
				}
				if (c.done)
				{
					return;
				}
				if (!more)
				{
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					c.stack.Add(nested);
					continue;
				}
				c.wait = y;
				c.waitFrame = Time.frameCount;
				c.waitUntil = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds - 0.0001f : 0f;
				return;
			}
		}

		private static void Finish(Coroutine c)
		{
			Stop(c);
			foreach (Coroutine w in coroutines.ToArray())
			{
				if (w.wait == c && !w.done)
				{
					w.wait = null;
					Advance(w);
				}
			}
		}

		private static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (c.waitFrame >= Time.frameCount && !(w is Coroutine))
			{
				return false;
			}
			if (inFixed)
			{
				return w is WaitForFixedUpdate;
			}
			if (w is WaitForFixedUpdate)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time >= c.waitUntil;
			}
			if (w is Coroutine)
			{
				return ((Coroutine)w).done;
			}
			if (w is WWW)
			{
				return ((WWW)w).isDone;
			}
			if (w is AsyncOperation)
			{
				return ((AsyncOperation)w).isDone;
			}
			return c.waitFrame < Time.frameCount;
		}

		private static void ResumeCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && Ready(c))
				{
					c.wait = null;
					Advance(c);
				}
			}
		}

		// ---- Invoke timers and clip events

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, due = Time.time + time, repeat = repeat, seq = timerSeq++, frame = Time.frameCount });
		}

		internal static void AddClipEvent(Component owner, AnimationEvent e, float delay)
		{
			timers.Add(new Timer { owner = owner, evt = e, due = Time.time + delay, repeat = -1f, seq = timerSeq++, frame = Time.frameCount });
		}

		internal static void CancelClipEvents(Component owner)
		{
			foreach (Timer t in timers)
			{
				if (t.owner == owner && t.evt != null)
				{
					t.cancelled = true;
				}
			}
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Timer t in timers)
			{
				if (t.owner == owner && t.evt == null && (method == null || t.method == method))
				{
					t.cancelled = true;
				}
			}
		}

		private static void RunTimers()
		{
			timers.RemoveAll(t => t.cancelled);
			// A timer set during this frame fires in a later frame at the earliest.
			List<Timer> due = timers.FindAll(t => t.due <= Time.time + 0.0001f && t.frame < Time.frameCount);
			due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
			foreach (Timer t in due)
			{
				if (t.cancelled || t.owner.destroyed)
				{
					t.cancelled = true;
					continue;
				}
				if (t.repeat < 0f)
				{
					t.cancelled = true;
				}
				else
				{
					t.due += Math.Max(t.repeat, FrameTime);
				}
				if (t.evt != null)
				{
					object arg = t.evt.intParameter != 0 ? (object)t.evt.intParameter : t.evt;
					t.owner.gameObjectRef.SendMessage(t.evt.functionName, arg, SendMessageOptions.DontRequireReceiver);
				}
				else if (!Call((MonoBehaviour)t.owner, t.method, null, false))
				{
					Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				}
			}
			timers.RemoveAll(t => t.cancelled);
		}

		// ---- Instantiate: a deep copy of the tree, references inside it remapped

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObjectRef : null);
			if (srcGo == null)
			{
				Object copy = (Object)CloneAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcGo.transform, map);
			root.name = srcGo.name + "(Clone)";
			// the copy is not live until its references are filled in
			bool wasActive = root.activeSelfValue;
			root.activeSelfValue = false;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, null, 0);
				}
			}
			if (parent != null)
			{
				root.transform.SetParent(parent, false);
			}
			if (placed)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			root.activeSelfValue = wasActive;
			Refresh(root);
			return map[original];
		}

		private static object CloneAsset(Object original)
		{
			object copy = Activator.CreateInstance(original.GetType(), true);
			for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(copy, f.GetValue(original));
				}
			}
			return copy;
		}

		private static GameObject CopyTree(Transform src, Dictionary<Object, Object> map)
		{
			GameObject s = src.gameObjectRef;
			GameObject go = new GameObject(s.name);
			go.tag = s.tag;
			go.layer = s.layer;
			go.IsPlaceholder = s.IsPlaceholder;
			go.fillDepth = s.fillDepth;
			go.activeSelfValue = s.activeSelfValue;
			go.transform.localPosition = src.localPosition;
			go.transform.localRotation = src.localRotation;
			go.transform.localScale = src.localScale;
			map[s] = go;
			map[src] = go.transform;
			foreach (Component c in s.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObjectRef = go;
				n.fillDepth = c.fillDepth;
				go.components.Add(n);
				if (n is MonoBehaviour)
				{
					behaviours.Add((MonoBehaviour)n);
				}
				if (c is Behaviour)
				{
					((Behaviour)n).SetEnabledRaw(((Behaviour)c).enabled);
				}
				map[c] = n;
			}
			foreach (Transform child in src.children)
			{
				if (child.destroyed)
				{
					continue;
				}
				GameObject cg = CopyTree(child, map);
				roots.Remove(cg);
				cg.transform.parentRef = go.transform;
				go.transform.children.Add(cg.transform);
			}
			return go;
		}

		// stubClass null: each field counts as the stand-in's when its declaring type is.
		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool? stubClass, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				bool stubField = stubClass ?? f.DeclaringType.Assembly == typeof(GameObject).Assembly;
				if (!stubField && (!IsSerialized(f) || !UnitySerializable(f.FieldType, 0)))
				{
					continue;
				}
				object copy;
				if (CopyValue(f.GetValue(src), map, stubField, depth, out copy))
				{
					f.SetValue(dst, copy);
				}
			}
		}

		// Unity copies a game field only when it serializes it: public or [SerializeField], of a type it serializes.
		private static bool UnitySerializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return depth == 0 && t.GetArrayRank() == 1 && UnitySerializable(t.GetElementType(), 1);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return depth == 0 && UnitySerializable(t.GetGenericArguments()[0], 1);
			}
			if (t.IsValueType && t.Namespace == "UnityEngine")
			{
				return true;
			}
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		// A delegate bound to an object of the copied tree is bound to its copy.
		private static Delegate RebindDelegate(Delegate d, Dictionary<Object, Object> map)
		{
			Delegate result = null;
			foreach (Delegate one in d.GetInvocationList())
			{
				Object mapped;
				Delegate n = one;
				if (one.Target is Object && map.TryGetValue((Object)one.Target, out mapped) && !one.Method.IsStatic)
				{
					n = Delegate.CreateDelegate(one.GetType(), mapped, one.Method, false) ?? one;
				}
				result = Delegate.Combine(result, n);
			}
			return result;
		}

		private static bool CopyValue(object v, Dictionary<Object, Object> map, bool stubField, int depth, out object copy)
		{
			copy = v;
			if (v == null)
			{
				return true;
			}
			Type t = v.GetType();
			if (v is Object)
			{
				Object mapped;
				copy = map.TryGetValue((Object)v, out mapped) ? mapped : v;
				return true;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
			{
				return true;
			}
			if (depth > 4)
			{
				return stubField;
			}
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1)
				{
					return stubField;
				}
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					CopyValue(a.GetValue(i), map, stubField, depth + 1, out e);
					n.SetValue(e, i);
				}
				copy = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)v;
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in a)
				{
					object e;
					CopyValue(item, map, stubField, depth + 1, out e);
					n.Add(e);
				}
				copy = n;
				return true;
			}
			if (t.IsValueType)
			{
				return true;
			}
			if (v is Delegate)
			{
				// A delegate field is not serialized (UIEventListener.onClick stays behind); one held by a serialized
				// object (an EventDelegate of UIButton.onClick) is, and points at the copy.
				copy = RebindDelegate((Delegate)v, map);
				return stubField && depth > 0;
			}
			if (stubField && v is IDictionary && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					object ev;
					CopyValue(e.Value, map, true, depth + 1, out ev);
					n[e.Key] = ev;
				}
				copy = n;
				return true;
			}
			if (t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map, t.Assembly == typeof(GameObject).Assembly, depth + 1);
				copy = n;
				return true;
			}
			return stubField;
		}
	}
}
