// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int next_id_;
		internal int id_ = ++next_id_;
		internal bool destroyed_;
		string name_;

		public virtual string name { get { return name_; } set { name_ = value; } }
		public int GetInstanceID() { return id_; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed_; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object obj ? this == obj : (o == null && IsNull(this)); }
		public override int GetHashCode() { return id_; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object o) { World.Destroy(o); }
		public static void DestroyObject(Object o) { World.Destroy(o); }
		public static void DestroyImmediate(Object o) { World.Destroy(o); World.FlushDestroyed(); }
		public static void DontDestroyOnLoad(Object o)
		{
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dont_destroy_ = true;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var o = World.Instantiate(original, null);
			var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)World.Instantiate(original, parent); }
		public static T FindObjectOfType<T>() where T : Object { return World.Components().OfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return World.Components().OfType<T>().ToArray(); }
	}

	public class GameObject : Object
	{
		internal List<Component> components_ = new List<Component>();
		internal bool active_self_ = true;
		internal bool dont_destroy_;
		internal bool asset_;
		/// <summary>
		/// A plain field in this stub, so any string is accepted, unlike Unity, which throws when a
		/// tag not defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, !World.building_) { }
		internal GameObject(string name, bool live)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components_.Add(transform);
			if (live) World.AddRoot(this);
			else asset_ = World.building_asset_;
		}

		public bool activeSelf { get { return active_self_; } }
		public bool activeInHierarchy
		{
			get { return !destroyed_ && !asset_ && active_self_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active_self_ == value) return;
			bool was = activeInHierarchy;
			active_self_ = value;
			World.HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components_.Add(c);
			if (!asset_ && !World.building_) World.Register(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components_.FirstOrDefault(c => !c.destroyed_ && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components_.Where(c => !c.destroyed_).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool inactive, List<T> list)
		{
			if (!inactive && !t.gameObject.active_self_) return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (var c in t.children_.ToArray()) Collect(c, inactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public static GameObject Find(string path)
		{
			var names = path.Trim('/').Split('/');
			foreach (var go in World.AllObjects())
			{
				if (!go.activeInHierarchy || go.name != names[names.Length - 1]) continue;
				var t = go.transform;
				bool ok = true;
				for (int i = names.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == names[i]; }
				if (ok) return go;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return World.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }

	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool enabled_ = true;
		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				World.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabled_ && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method)
		{
			var m = World.FindMethod(GetType(), method);
			return m == null ? null : World.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), method);
		}
		public void StopCoroutine(string method) { World.StopCoroutines(this, c => c.method_ == method); }
		public void StopAllCoroutines() { World.StopCoroutines(this, c => true); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type t)
		{
			var o = (ScriptableObject)Activator.CreateInstance(t);
			World.Call(o, "Awake");
			World.Call(o, "OnEnable");
			return o;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children_ = new List<Transform>();
		Transform parent_;
		[SerializeField] internal Vector3 local_position_;
		[SerializeField] internal Quaternion local_rotation_ = Quaternion.identity;
		[SerializeField] internal Vector3 local_scale_ = Vector3.one;

		public Transform parent { get { return parent_; } set { SetParent(value); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// With worldPositionStays, only position and rotation are restored and local scale is left
		/// as is, so world scale changes under a scaled parent. Unity also adjusts localScale to
		/// keep it.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (parent_ == p) return;
			var pos = position; var rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (parent_ != null) parent_.children_.Remove(this); else World.RemoveRoot(gameObject);
			parent_ = p;
			if (p != null) p.children_.Add(this); else if (!gameObject.asset_) World.AddRoot(gameObject);
			if (worldPositionStays) { position = pos; rotation = rot; }
			World.HierarchyChanged(gameObject, was);
		}
		internal void SetParentRaw(Transform p)
		{
			if (parent_ != null) parent_.children_.Remove(this); else World.RemoveRoot(gameObject);
			parent_ = p;
			p.children_.Add(this);
		}
		public Transform root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }
		public int childCount { get { return children_.Count; } }
		public Transform GetChild(int i) { return children_[i]; }
		/// <summary>
		/// On a root transform both sibling calls do nothing in this stub, unlike Unity, where they
		/// reorder the root among the scene's root objects.
		/// </summary>
		public void SetAsFirstSibling() { if (parent_ != null) { parent_.children_.Remove(this); parent_.children_.Insert(0, this); } }
		public void SetAsLastSibling() { if (parent_ != null) { parent_.children_.Remove(this); parent_.children_.Add(this); } }
		public IEnumerator GetEnumerator() { return children_.ToList().GetEnumerator(); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var n in path.Split('/'))
			{
				t = t.children_.FirstOrDefault(c => c.name == n);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 localPosition { get { return local_position_; } set { local_position_ = value; } }
		public Quaternion localRotation { get { return local_rotation_; } set { local_rotation_ = value; } }
		public Vector3 localScale { get { return local_scale_; } set { local_scale_ = value; } }
		public Vector3 localEulerAngles { get { return local_rotation_.eulerAngles; } set { local_rotation_ = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { var s = local_scale_; for (var p = parent_; p != null; p = p.parent_) s = Vector3.Scale(s, p.local_scale_); return s; } }
		public Quaternion rotation
		{
			get { return parent_ == null ? local_rotation_ : parent_.rotation * local_rotation_; }
			set { local_rotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return parent_ == null ? local_position_ : parent_.TransformPoint(local_position_); }
			set { local_position_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public void Rotate(Vector3 euler) { local_rotation_ = local_rotation_ * Quaternion.Euler(euler); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
