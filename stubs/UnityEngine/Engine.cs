// Stand-in for the Unity player loop: frames, Unity messages by reflection, coroutines, destroy, Instantiate's deep clone, serializer defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();
		static List<Object> pendingDestroy = new List<Object>();
		internal static string sceneForNewObjects = "";
		internal static bool suspended, assetMode;
		public static int frame;
		public static List<System.Action> onReset = new List<System.Action>();

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent is null)
					destroyNow(go);
			objects.Clear();
			coroutines.Clear();
			delayed.Clear();
			pendingDestroy.Clear();
			frame = 0;
			Time.time = Time.deltaTime = 0;
			Input.clear();
			Debug.messages.Clear();
			Resources.cache.Clear();
			PlayerPrefs.prefs = null;
			Application.quitRequested = false;
			Application.platform = RuntimePlatform.LinuxPlayer;
			UnityEngine.SceneManagement.SceneManager.reset();
			Physics.overlaps.Clear();
			Physics.contacts.Clear();
			foreach (System.Action a in onReset.ToArray())
				a();
		}

		public static void Run(int frames, float dt)
		{
			for (int i = 0; i < frames && !Application.quitRequested; i++)
				Step(dt);
		}

		public static void RunSeconds(float seconds, float dt = 0.05f)
		{
			Run(Mathf.CeilToInt(seconds / dt - 1e-4f), dt);
		}

		public static void Step(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			Time.time += dt;
			Physics.step(dt);
			List<Component> live = liveComponents();
			foreach (Component c in live)
				if (!c.started && running(c)) {
					c.started = true;
					object r = send(c, "Start");
					if (r is IEnumerator e && c is MonoBehaviour mb)
						startCoroutine(mb, e);
				}
			foreach (Component c in live)
				if (c.started && running(c))
					send(c, "Update");
			runCoroutines();
			foreach (Component c in live)
				if (c.started && running(c))
					send(c, "LateUpdate");
			foreach (var d in delayed.ToArray())
				if (Time.time >= d.Value - 1e-5f) {
					delayed.Remove(d);
					destroyNow(d.Key);
				}
			while (pendingDestroy.Count > 0) {
				Object[] now = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in now)
					destroyNow(o);
			}
			UnityEngine.SceneManagement.SceneManager.processPending();
			Input.endFrame();
		}

		static bool running(Component c) => !c.destroyed && c.isEnabled && c.go.activeInHierarchy;

		internal static List<Component> liveComponents()
		{
			List<Component> r = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					r.AddRange(go.components);
			return r;
		}

		// ---- messages -------------------------------------------------------------------------
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		static MethodInfo find(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
			methodCache[key] = m;
			return m;
		}

		internal static object send(Component c, string name, params object[] args)
		{
			MethodInfo m = find(c.GetType(), name, args.Length);
			if (m == null)
				return null;
			try {
				return m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		public static void sendToAll(string name, params object[] args)
		{
			foreach (Component c in liveComponents())
				if (!c.destroyed)
					send(c, name, args);
		}

		// ---- lifecycle ------------------------------------------------------------------------
		internal static void awaken(Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				send(c, "Awake");
			}
			if (!c.destroyed && c.isEnabled && c.go.activeInHierarchy && !c.enabledCalled) {
				c.enabledCalled = true;
				send(c, "OnEnable");
			}
		}

		internal static void awakenTree(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				awaken(c);
			foreach (Transform child in go.transform.children.ToArray())
				awakenTree(child.gameObject);
		}

		internal static void activationChanged(GameObject go, bool nowActive)
		{
			if (suspended)
				return;
			if (nowActive) {
				awakenTree(go);
				return;
			}
			foreach (Component c in go.components.ToArray())
				if (c.enabledCalled) {
					c.enabledCalled = false;
					send(c, "OnDisable");
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.active)
					activationChanged(child.gameObject, false);
		}

		/// Builds objects (a scene or a clone) with the lifecycle held back, then wakes the new roots.
		public static void build(System.Action make)
		{
			HashSet<GameObject> before = new HashSet<GameObject>(objects);
			bool was = suspended;
			suspended = true;
			try {
				make();
			} finally {
				suspended = was;
			}
			if (!was)
				foreach (GameObject go in objects.ToArray())
					if (!before.Contains(go) && go.transform.parent is null)
						awakenTree(go);
		}

		// ---- destroy --------------------------------------------------------------------------
		internal static void destroy(Object o, float t)
		{
			if (o is null || o.destroyed)
				return;
			if (t > 0)
				delayed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
			else if (!pendingDestroy.Contains(o))
				pendingDestroy.Add(o);
		}

		internal static void destroyNow(Object o)
		{
			if (o is null || o.destroyed)
				return;
			if (o is GameObject go) {
				if (go.activeInHierarchy)
					activationChanged(go, false);
				destroyTree(go);
				go.transform._parent?.children.Remove(go.transform);
				go.transform._parent = null;
			} else if (o is Component c && !(o is Transform)) {
				if (c.enabledCalled) {
					c.enabledCalled = false;
					send(c, "OnDisable");
				}
				if (c.awoken)
					send(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			} else if (!(o is Transform))
				o.destroyed = true;
		}

		static void destroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				destroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (c.awoken && !c.destroyed)
					send(c, "OnDestroy");
			foreach (Component c in go.components)
				c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		// ---- coroutines -----------------------------------------------------------------------
		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			if (routine == null)
				return co;
			co.stack.Push(routine);
			// On an inactive object the coroutine is only marked done, with no message. Unity also
			// refuses to start it but logs an error.
			if (owner.gameObject.activeInHierarchy) {
				coroutines.Add(co);
				advance(co);
			} else
				co.done = true;
			return co;
		}

		internal static void stopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (routine == null || co.stack.Contains(routine)))
					co.stopped = true;
		}

		static void runCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.stopped || co.done || co.owner == null || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					coroutines.Remove(co);
					continue;
				}
				if (co.frame >= frame || !ready(co.wait))
					continue;
				advance(co);
				if (co.done)
					coroutines.Remove(co);
			}
		}

		static bool ready(object wait)
		{
			if (wait is WaitForSeconds w)
				return Time.time >= w.until - 1e-5f;
			if (wait is CustomYieldInstruction cy)
				return !cy.keepWaiting;
			if (wait is Coroutine c)
				return c.done || c.stopped;
			if (wait is AsyncOperation a)
				return a.isDone;
			// Any other yielded value, null included, resumes on the next frame's coroutine pass
			// after Update. Unity's own special instructions, such as WaitForEndOfFrame, resume at
			// other points of the frame.
			return true;
		}

		static void advance(Coroutine co)
		{
			co.frame = frame;
			while (co.stack.Count > 0) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
					co.stack.Clear();
					break;
				}
				if (!more) {
					co.stack.Pop();
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator inner) {
					co.stack.Push(inner);
					continue;
				}
				if (cur is WaitForSeconds w)
					w.until = Time.time + w.seconds;
				co.wait = cur;
				return;
			}
			co.done = true;
		}

		// ---- instantiate ----------------------------------------------------------------------
		internal static Object instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				if (original is ScriptableObject)
					return (Object)copyValue(original, original.GetType(), null);
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = null;
			bool was = suspended;
			suspended = true;
			try {
				clone = cloneTree(src, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component c && !(c is Transform))
						copyFields(c, (Component)pair.Value, map);
				clone.name = src.name + "(Clone)";
				if (!(parent is null))
					clone.transform.SetParent(parent, false);
				if (pos.HasValue)
					clone.transform.position = pos.Value;
				if (rot.HasValue)
					clone.transform.rotation = rot.Value;
			} finally {
				suspended = was;
			}
			if (!was)
				awakenTree(clone);
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject cloneTree(GameObject src, Dictionary<object, object> map)
		{
			bool asset = assetMode;
			assetMode = false;
			GameObject go = new GameObject(src.name);
			assetMode = asset;
			go.tag = src.tag;
			go.layer = src.layer;
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed) {
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = go;
					go.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in src.transform.children) {
				GameObject cc = cloneTree(child.gameObject, map);
				cc.transform._parent = t;
				t.children.Add(cc.transform);
			}
			return go;
		}

		static bool serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
			&& !typeof(Delegate).IsAssignableFrom(f.FieldType);

		static IEnumerable<FieldInfo> fieldsOf(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (serialized(f))
						yield return f;
		}

		static bool serializableClass(Type t) =>
			t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
			&& (t.Namespace == null || !t.Namespace.StartsWith("System")) && t.GetConstructor(Type.EmptyTypes) != null;

		static bool isList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		internal static void applyDefaults(object o)
		{
			foreach (FieldInfo f in fieldsOf(o.GetType())) {
				if (f.GetValue(o) != null)
					continue;
				Type t = f.FieldType;
				if (t == typeof(string))
					f.SetValue(o, "");
				else if (t.IsArray)
					f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (isList(t) || serializableClass(t)) {
					object v = Activator.CreateInstance(t);
					f.SetValue(o, v);
					if (!isList(t))
						applyDefaults(v);
				}
			}
		}

		static void copyFields(object src, object dst, Dictionary<object, object> map)
		{
			if (src is Behaviour sb)
				((Behaviour)dst).enabled = sb.enabled;
			foreach (FieldInfo f in fieldsOf(src.GetType()))
				f.SetValue(dst, copyValue(f.GetValue(src), f.FieldType, map));
			if (src is Component)
				applyDefaults(dst);
		}

		static object copyValue(object v, Type t, Dictionary<object, object> map)
		{
			if (v == null || v is string || t.IsPrimitive || t.IsEnum)
				return v;
			if (v is Object uo) {
				object m;
				return map != null && map.TryGetValue(uo, out m) ? m : v;
			}
			if (v is Array a) {
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					r.SetValue(copyValue(a.GetValue(i), a.GetType().GetElementType(), map), i);
				return r;
			}
			if (isList(v.GetType())) {
				IList l = (IList)Activator.CreateInstance(v.GetType());
				Type et = v.GetType().GetGenericArguments()[0];
				foreach (object x in (IList)v)
					l.Add(copyValue(x, et, map));
				return l;
			}
			if (v.GetType().IsValueType)
				return v;
			if (serializableClass(v.GetType()) || v is ScriptableObject) {
				object n = Activator.CreateInstance(v.GetType(), true);
				copyFields(v, n, map);
				if (v is Object on)
					((Object)n).name = on.name;
				return n;
			}
			// Anything else, such as a dictionary or a class without [Serializable], is shared by
			// reference with the clone. Unity does not serialize such a field, so its clone would
			// not carry this object over.
			return v;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object wait;
		internal int frame;
		internal bool done, stopped;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds, until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// These are fixed at done and full progress. A real Unity operation starts unfinished and
		/// completes on a later frame.
		/// </summary>
		public bool isDone = true;
		public float progress = 1;
	}
}
