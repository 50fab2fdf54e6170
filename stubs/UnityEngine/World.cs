// Stand-in for Unity's player loop (not Unity API): the host-facing world that steps frames, runs the lifecycle
// messages and coroutines, clones objects, loads scenes and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner_;
		internal string method_;
		internal Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
		internal object wait_;
		internal float wait_until_;
		internal bool done_;
		internal int last_frame_ = -1;
	}

	public static class World
	{
		internal static bool building_, building_asset_;
		static readonly List<GameObject> roots_ = new List<GameObject>();
		static List<Component> components_ = new List<Component>();
		static readonly HashSet<Component> awoken_ = new HashSet<Component>();
		static readonly HashSet<Component> started_ = new HashSet<Component>();
		static readonly HashSet<Component> enabled_state_ = new HashSet<Component>();
		static List<Coroutine> coroutines_ = new List<Coroutine>();
		static readonly List<Object> to_destroy_ = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods_ = new Dictionary<(Type, string), MethodInfo>();
		static bool in_frame_;
		static string pending_scene_;

		/// <summary>Folder where a scene named X is looked up as X.json when the game loads it.</summary>
		public static string SceneFolder;
		public static bool QuitRequested;
		/// <summary>Lines written by Debug.Log and friends, in order.</summary>
		public static readonly List<string> Log = new List<string>();
		public static Action<string> LogWriter;
		public static event Action BeforeReset;

		public static void Reset()
		{
			BeforeReset?.Invoke();
			foreach (var r in roots_.ToArray()) DestroyNow(r);
			roots_.Clear(); components_.Clear(); awoken_.Clear(); started_.Clear(); enabled_state_.Clear();
			coroutines_.Clear(); to_destroy_.Clear(); Log.Clear();
			pending_scene_ = null; SceneFolder = null; QuitRequested = false; in_frame_ = false; building_ = building_asset_ = false;
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			// Reset fixes the screen at 960 by 544, while Unity's Screen.width and Screen.height
			// report the size of the actual window.
			Screen.width = 960; Screen.height = 544;
			Resources.Reset();
			PlayerPrefs.Reset();
			AudioSource.all_.Clear();
			foreach (var a in resetters_) a();
		}
		static readonly List<Action> resetters_ = new List<Action>();
		/// <summary>Stand-ins of other libraries register what they must clear on Reset.</summary>
		public static void OnReset(Action a) { if (!resetters_.Contains(a)) resetters_.Add(a); }

		/// <summary>Steps one frame of dt seconds (unscaled).</summary>
		public static void Step(float dt = 1f / 60f)
		{
			in_frame_ = true;
			try
			{
				Time.Advance(dt);
				Input.BeginFrame();
				var list = components_.ToList();
				foreach (var c in list)
				{
					if (!Live(c) || started_.Contains(c)) continue;
					started_.Add(c);
					var r = Call(c, "Start");
					if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, "Start");
				}
				foreach (var c in list) if (Live(c)) Call(c, "Update");
				foreach (var co in coroutines_.ToList()) Resume(co);
				coroutines_.RemoveAll(c => c.done_);
				foreach (var c in list) if (Live(c)) Call(c, "LateUpdate");
				// OnGUI is called once per frame here, while Unity can call it several times in
				// one frame, once for each GUI event such as layout and repaint.
				foreach (var c in list) if (Live(c)) Call(c, "OnGUI");
				AudioSource.StepAll(Time.deltaTime);
				foreach (var a in frame_hooks_.ToList()) a();
			}
			finally { in_frame_ = false; }
			FlushDestroyed();
			FlushScene();
		}
		static readonly List<Action> frame_hooks_ = new List<Action>();
		/// <summary>Stand-ins of other libraries (tweens) step themselves each frame through this.</summary>
		public static void OnFrame(Action a) { frame_hooks_.Add(a); }
		public static void Frames(int n, float dt = 1f / 60f) { for (int i = 0; i < n; i++) Step(dt); }
		/// <summary>Steps until the condition holds, at most max frames; returns whether it held.</summary>
		public static bool StepUntil(Func<bool> cond, int max = 6000)
		{
			for (int i = 0; i < max; i++) { if (cond()) return true; Step(); }
			return cond();
		}

		static bool Live(Component c) { return !c.destroyed_ && c is Behaviour b && b.enabled_ && c.gameObject.activeInHierarchy && c is MonoBehaviour; }

		public static IEnumerable<GameObject> AllObjects()
		{
			var stack = new Stack<Transform>();
			foreach (var r in roots_.ToArray().Reverse()) stack.Push(r.transform);
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				if (t.gameObject.destroyed_) continue;
				yield return t.gameObject;
				for (int i = t.children_.Count - 1; i >= 0; i--) stack.Push(t.children_[i]);
			}
		}
		public static IEnumerable<Component> Components() { return components_.Where(c => !c.destroyed_ && c.gameObject.activeInHierarchy); }
		public static IReadOnlyList<GameObject> Roots { get { return roots_.Where(r => !r.destroyed_).ToList(); } }

		internal static void AddRoot(GameObject go) { if (!roots_.Contains(go)) roots_.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots_.Remove(go); }

		internal static MethodInfo FindMethod(Type t, string name)
		{
			if (methods_.TryGetValue((t, name), out var m)) return m;
			for (var ty = t; ty != null && m == null; ty = ty.BaseType)
				m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
			return methods_[(t, name)] = m;
		}
		/// <summary>Calls a message method (private ones and base classes' included); returns its result.</summary>
		public static object Call(Object o, string name)
		{
			var m = FindMethod(o.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(o, null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		// ---- lifecycle ----
		internal static void Register(Component c)
		{
			if (!components_.Contains(c)) components_.Add(c);
			if (c.gameObject.activeInHierarchy) Wake(c);
		}
		static void Wake(Component c)
		{
			if (c.destroyed_) return;
			if (awoken_.Add(c)) Call(c, "Awake");
			if (c is Behaviour b && b.enabled_ && !c.destroyed_ && c.gameObject.activeInHierarchy && enabled_state_.Add(c)) Call(c, "OnEnable");
		}
		static void Sleep(Component c)
		{
			// Here, disabling a behaviour through EnabledChanged also ends its coroutines. In
			// Unity, setting enabled to false leaves them running, and only deactivating the
			// object or destroying the behaviour stops them.
			StopCoroutines(c as MonoBehaviour, x => true);
			if (enabled_state_.Remove(c)) Call(c, "OnDisable");
		}
		internal static void HierarchyChanged(GameObject go, bool was)
		{
			if (building_ || go.asset_) return;
			bool now = go.activeInHierarchy;
			if (was == now) return;
			foreach (var c in Subtree(go).SelectMany(g => g.components_).ToList())
			{
				if (!components_.Contains(c)) continue;
				if (now && c.gameObject.activeInHierarchy) Wake(c);
				else if (!now) Sleep(c);
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (building_ || b.gameObject == null || b.gameObject.asset_ || !components_.Contains(b)) return;
			if (b.enabled_ && b.gameObject.activeInHierarchy) Wake(b); else if (!b.enabled_) Sleep(b);
		}
		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.children_.ToList()) foreach (var g in Subtree(c.gameObject)) yield return g;
		}

		internal static void Destroy(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed_) return;
			if (!to_destroy_.Contains(o)) to_destroy_.Add(o);
			if (!in_frame_ && !building_) FlushDestroyed();
		}
		internal static void FlushDestroyed()
		{
			while (to_destroy_.Count > 0)
			{
				var o = to_destroy_[0];
				to_destroy_.RemoveAt(0);
				DestroyNow(o);
			}
		}
		static void DestroyNow(Object o)
		{
			if (o.destroyed_) return;
			if (o is GameObject go)
			{
				foreach (var c in go.transform.children_.ToList()) DestroyNow(c.gameObject);
				foreach (var c in go.components_.ToList()) DestroyComponent(c);
				go.destroyed_ = true;
				if (go.transform.parent != null) go.transform.parent.children_.Remove(go.transform); else roots_.Remove(go);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c) { DestroyComponent(c); c.gameObject.components_.Remove(c); }
			else o.destroyed_ = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed_) return;
			Sleep(c);
			if (awoken_.Remove(c)) Call(c, "OnDestroy");
			c.destroyed_ = true;
			components_.Remove(c);
			started_.Remove(c);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var co = new Coroutine { owner_ = owner, method_ = method };
			if (routine == null) { co.done_ = true; return co; }
			co.stack_.Push(routine);
			coroutines_.Add(co);
			Advance(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			if (owner == null) return;
			foreach (var c in coroutines_.Where(c => c.owner_ == owner && which(c)).ToList()) c.done_ = true;
		}
		static void Resume(Coroutine co)
		{
			if (co.done_ || co.last_frame_ == Time.frameCount) return;
			if (co.owner_.destroyed_ || !co.owner_.gameObject.activeInHierarchy) { co.done_ = true; return; }
			switch (co.wait_)
			{
				case WaitForSeconds w: if (Time.time < co.wait_until_) return; break;
				case CustomYieldInstruction c: if (c.keepWaiting) return; break;
				case Coroutine n: if (!n.done_) return; break;
			}
			Advance(co);
		}
		static void Advance(Coroutine co)
		{
			co.last_frame_ = Time.frameCount;
			co.wait_ = null;
			while (co.stack_.Count > 0 && !co.done_)
			{
				var e = co.stack_.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { co.done_ = true; Debug.LogException(ex); throw; }
				if (co.done_) return;
				if (!more) { co.stack_.Pop(); continue; }
				var y = e.Current;
				if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; co.wait_ = y; return; }
				if (y is IEnumerator nested) { co.stack_.Push(nested); continue; }
				if (y is WaitForSeconds w) co.wait_until_ = Time.time + w.seconds_;
				if (y is Coroutine n && n.done_) continue;
				// A yielded WWW is passed over at once, in the same frame, while Unity resumes the
				// coroutine only after the download has finished.
				if (y is WWW) continue;
				co.wait_ = y;
				return;
			}
			co.done_ = true;
		}

		// ---- cloning ----
		internal static Object Instantiate(Object original, Transform parent)
		{
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			// Only a GameObject or a component is cloned. Any other object comes back as the same
			// instance, while Unity's Instantiate copies it as well (a ScriptableObject or a
			// material, for example).
			if (srcGo == null) return original;
			var map = new Dictionary<object, object>();
			building_ = true;
			GameObject clone;
			try
			{
				clone = CloneTree(srcGo, map);
				foreach (var pair in map.ToList()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				foreach (var pair in map.ToList()) if (pair.Key is Transform t) { var ct = (Transform)pair.Value; ct.local_position_ = t.local_position_; ct.local_rotation_ = t.local_rotation_; ct.local_scale_ = t.local_scale_; }
				clone.name = srcGo.name + "(Clone)";
			}
			finally { building_ = false; }
			if (parent != null) clone.transform.SetParent(parent, false);
			Activate(clone);
			return original is GameObject ? clone : (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			go.active_self_ = src.active_self_;
			map[src] = go; map[src.transform] = go.transform;
			foreach (var c in src.components_.Where(c => !(c is Transform) && !c.destroyed_))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType());
				nc.gameObject = go;
				go.components_.Add(nc);
				map[c] = nc;
			}
			foreach (var ch in src.transform.children_.Where(c => !c.gameObject.destroyed_))
			{
				var cc = CloneTree(ch.gameObject, map);
				cc.transform.SetParentRaw(go.transform);
			}
			return go;
		}
		public static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (var ty = t; ty != null && ty != typeof(MonoBehaviour) && ty != typeof(Component) && ty != typeof(Object) && ty != typeof(object); ty = ty.BaseType)
				foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) yield return f;
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}
		static object CloneValue(object v, Dictionary<object, object> map)
		{
			// Delegates in public or SerializeField fields are copied by reference into the clone.
			// Unity does not serialize delegate fields, so its clone keeps what its own field
			// initializers set.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			var t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(CloneValue(x, map));
				return nl;
			}
			if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))) return v;
			var n = Activator.CreateInstance(t);
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(n, CloneValue(f.GetValue(v), map));
			return n;
		}

		/// <summary>Brings a tree built with lifecycle suspended into the world: Awake/OnEnable run in order.</summary>
		public static void Activate(GameObject root)
		{
			if (root.transform.parent == null) AddRoot(root);
			var all = Subtree(root).SelectMany(g => g.components_.Where(c => !(c is Transform))).ToList();
			foreach (var c in all) if (!components_.Contains(c)) components_.Add(c);
			foreach (var c in all) if (c.gameObject.activeInHierarchy) Wake(c);
		}
		/// <summary>Runs the builder with lifecycle suspended; objects made inside are assets when asset is true.</summary>
		public static T Build<T>(Func<T> builder, bool asset)
		{
			bool b = building_, a = building_asset_;
			building_ = true; building_asset_ = asset;
			try { return builder(); }
			finally { building_ = b; building_asset_ = a; }
		}

		// ---- scenes ----
		internal static void LoadScene(string name)
		{
			pending_scene_ = name;
			if (!in_frame_) FlushScene();
		}
		static void FlushScene()
		{
			if (pending_scene_ == null) return;
			var name = pending_scene_;
			pending_scene_ = null;
			foreach (var r in roots_.ToArray()) if (!r.dont_destroy_) DestroyNow(r);
			SceneManager.SetActive(name);
			if (SceneFolder != null)
			{
				var path = System.IO.Path.Combine(SceneFolder, name + ".json");
				// A name with no file in the folder still becomes the active scene, left empty,
				// and RaiseLoaded is still called. Unity instead logs an error for a scene it
				// cannot find and loads nothing.
				if (System.IO.File.Exists(path)) SceneFile.Load(path);
			}
			SceneManager.RaiseLoaded();
		}
	}
}
