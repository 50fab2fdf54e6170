// Stand-in for Unity's built-in components (no renderer, physics or navigation): they keep plain state so the
// game's code runs. Audio plays for its clip's length in game time; nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public float depth;
		public Color backgroundColor = Color.black;
		public int cullingMask = -1;
		public static Camera main { get { return World.Components().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, transform.position.z), Vector3.forward);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
	}

	public class Renderer : Component
	{
		[SerializeField] bool enabled_ = true;
		public bool enabled { get { return enabled_; } set { enabled_ = value; } }
		public Material material = new Material();
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public int sortingOrder;
		public bool isVisible { get { return enabled_ && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	public class Collider : Component
	{
		[SerializeField] bool enabled_ = true;
		public bool enabled { get { return enabled_; } set { enabled_ = value; } }
		public virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = new RaycastHit(); return false; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>Hits when the ray's x,y fall inside the box's x,y extent around its world position.</summary>
		public override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			var c = transform.position + center;
			var s = Vector3.Scale(size, transform.lossyScale);
			bool inside = Mathf.Abs(ray.origin.x - c.x) <= s.x / 2 && Mathf.Abs(ray.origin.y - c.y) <= s.y / 2;
			if (inside) { hit.point = new Vector3(ray.origin.x, ray.origin.y, c.z); hit.distance = Mathf.Abs(c.z - ray.origin.z); hit.collider = this; }
			return inside;
		}
	}
	public class SphereCollider : Collider { public float radius = 0.5f; }
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; public Vector2 offset; }
	public class Rigidbody : Component { public bool isKinematic; public Vector3 velocity; }

	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; public float range = 10f; }

	public class AnimationClip : Object { public float frameRate = 30f; public float length; }
	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
		public int shortNameHash { get; internal set; }
		public bool IsName(string name) { return shortNameHash == name.GetHashCode(); }
	}
	public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
	public class RuntimeAnimatorController : Object { }
	/// <summary>Keeps parameters and the state last asked for; a state "plays" for one second of game time.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> params_ = new Dictionary<string, object>();
		string state_ = "";
		float state_start_;
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		public string CurrentState { get { return state_; } }
		public void SetBool(string n, bool v) { params_[n] = v; }
		public bool GetBool(string n) { return params_.TryGetValue(n, out var v) && (bool)v; }
		public void SetFloat(string n, float v) { params_[n] = v; }
		public float GetFloat(string n) { return params_.TryGetValue(n, out var v) ? (float)v : 0f; }
		public void SetInteger(string n, int v) { params_[n] = v; }
		public int GetInteger(string n) { return params_.TryGetValue(n, out var v) ? (int)v : 0; }
		public void SetTrigger(string n) { params_[n] = true; }
		public void ResetTrigger(string n) { params_.Remove(n); }
		public void Play(string state) { state_ = state; state_start_ = Time.time; }
		public void Play(string state, int layer, float t) { Play(state); }
		public void CrossFade(string state, float t) { Play(state); }
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { length = 1f, normalizedTime = Time.time - state_start_, shortNameHash = state_.GetHashCode() };
		}
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
		{
			return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state_, length = 1f }, weight = 1f } };
		}
	}

	public class AudioSource : Behaviour
	{
		internal static readonly List<AudioSource> all_ = new List<AudioSource>();
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool playOnAwake;
		public float time;
		bool playing_;
		public bool isPlaying { get { return playing_; } }
		public void Play()
		{
			if (clip == null) return;
			time = 0; playing_ = true;
			if (!all_.Contains(this)) all_.Add(this);
		}
		public void Stop() { playing_ = false; time = 0; }
		public void Pause() { playing_ = false; }
		public void UnPause() { if (clip != null) { playing_ = true; if (!all_.Contains(this)) all_.Add(this); } }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float v) { if (c != null) LastOneShot = c; }
		/// <summary>The clip last fired with PlayOneShot (not Unity API).</summary>
		public AudioClip LastOneShot { get; private set; }
		internal static void StepAll(float dt)
		{
			foreach (var s in all_.ToList())
			{
				if (s.destroyed_ || !s.playing_ || s.clip == null) { all_.Remove(s); if (s.destroyed_) s.playing_ = false; continue; }
				s.time += dt * s.pitch;
				if (s.time < s.clip.length) continue;
				if (s.loop && s.clip.length > 0) s.time %= s.clip.length;
				else { s.playing_ = false; s.time = 0; all_.Remove(s); }
			}
		}
	}
	public class AudioListener : Behaviour { public static float volume = 1f; }

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance, radius = 0.5f, angularSpeed = 120f, acceleration = 8f;
		public Vector3 destination { get; private set; }
		public bool hasPath { get; private set; }
		public Vector3 velocity;
		public bool Warp(Vector3 p) { transform.position = p; hasPath = false; return true; }
		public void Move(Vector3 offset) { transform.position = transform.position + offset; }
		public bool SetDestination(Vector3 p) { destination = p; hasPath = true; return true; }
		public void ResetPath() { hasPath = false; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; } }
	}
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}
	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>There is no navigation mesh here: the source point is reported as a hit.</summary>
		public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = source, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
			return true;
		}
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public static class Handheld
	{
		/// <summary>Movies the game asked to play (not Unity API).</summary>
		public static readonly List<string> Played = new List<string>();
		public static bool PlayFullScreenMovie(string path, Color bg, FullScreenMovieControlMode mode)
		{
			Played.Add(path);
			Debug.Log("PlayFullScreenMovie " + path);
			return true;
		}
		public static void Vibrate() { }
	}

	public class GUIContent { public string text; public GUIContent() { } public GUIContent(string text) { this.text = text; } }
	public class GUIStyle
	{
		public int fontSize = 14;
		public Vector2 CalcSize(GUIContent c)
		{
			var lines = (c.text ?? "").Split('\n');
			return new Vector2(lines.Max(l => l.Length) * fontSize * 0.6f + 8, lines.Length * fontSize * 1.2f + 6);
		}
	}
	public class GUISkin : Object { public GUIStyle box = new GUIStyle(); public GUIStyle label = new GUIStyle(); }
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		/// <summary>What the last OnGUI pass drew (not Unity API).</summary>
		public static readonly List<KeyValuePair<Rect, string>> Drawn = new List<KeyValuePair<Rect, string>>();
		public static void Box(Rect r, GUIContent c, GUIStyle s) { Record(r, c.text); }
		public static void Box(Rect r, string text) { Record(r, text); }
		public static void Label(Rect r, string text) { Record(r, text); }
		static void Record(Rect r, string text)
		{
			Drawn.Add(new KeyValuePair<Rect, string>(r, text));
			if (Drawn.Count > 64) Drawn.RemoveAt(0);
		}
	}
}
