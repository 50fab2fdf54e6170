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
		public static Camera main { get { return World.Components().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			// Unlike Unity, the ray ignores the camera's rect, rotation and field of view: it
			// starts at the screen point measured from the screen centre, at the camera's z, and
			// points along +z.
			return new Ray(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, transform.position.z), Vector3.forward);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool enabled_ = true;
		public bool enabled { get { return enabled_; } set { enabled_ = value; } }
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		[SerializeField] bool enabled_ = true;
		public bool enabled { get { return enabled_; } set { enabled_ = value; } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>Hits when the ray's x,y fall inside the box's x,y extent around its world position.</summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			// Unlike Unity, the ray's direction and maxDistance are ignored, and the hit is
			// returned empty.
			hit = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			var c = transform.position + center;
			var s = Vector3.Scale(size, transform.lossyScale);
			return Mathf.Abs(ray.origin.x - c.x) <= s.x / 2 && Mathf.Abs(ray.origin.y - c.y) <= s.y / 2;
		}
	}
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	public class AnimationClip : Object { public float frameRate = 30f; }
	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
	}
	public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } }
	/// <summary>Keeps parameters; a state asked for "plays" for one second of game time.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> params_ = new Dictionary<string, object>();
		float state_start_;
		public void SetBool(string n, bool v) { params_[n] = v; }
		public bool GetBool(string n) { return params_.TryGetValue(n, out var v) && (bool)v; }
		public void SetInteger(string n, int v) { params_[n] = v; }
		/// <summary>
		/// The state name is ignored; only the start time is kept.
		/// </summary>
		public void Play(string state) { state_start_ = Time.time; }
		public void CrossFade(string state, float t) { Play(state); }
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { length = 1f, normalizedTime = Time.time - state_start_ };
		}
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
		{
			return new[] { new AnimatorClipInfo { clip = new AnimationClip() } };
		}
	}

	public class AudioSource : Behaviour
	{
		internal static readonly List<AudioSource> all_ = new List<AudioSource>();
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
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

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance, radius = 0.5f;
		public bool Warp(Vector3 p) { transform.position = p; return true; }
		public void Move(Vector3 offset) { transform.position = transform.position + offset; }
		/// <summary>
		/// The agent never travels here: SetDestination only returns true and ResetPath does
		/// nothing, where Unity's agent moves along a path each frame.
		/// </summary>
		public bool SetDestination(Vector3 p) { return true; }
		public void ResetPath() { }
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
		/// <summary>There is no navigation mesh here: the source point is reported as a hit.</summary>
		public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = source, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
			return true;
		}
	}

	public enum FullScreenMovieControlMode { CancelOnInput, Hidden }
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
	}

	public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
	public class GUIStyle
	{
		public int fontSize = 14;
		public Vector2 CalcSize(GUIContent c)
		{
			var lines = (c.text ?? "").Split('\n');
			return new Vector2(lines.Max(l => l.Length) * fontSize * 0.6f + 8, lines.Length * fontSize * 1.2f + 6);
		}
	}
	public class GUISkin : Object { public GUIStyle box = new GUIStyle(); }
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		/// <summary>What the last OnGUI pass drew (not Unity API).</summary>
		public static readonly List<KeyValuePair<Rect, string>> Drawn = new List<KeyValuePair<Rect, string>>();
		public static void Box(Rect r, GUIContent c, GUIStyle s)
		{
			Drawn.Add(new KeyValuePair<Rect, string>(r, c.text));
			if (Drawn.Count > 64) Drawn.RemoveAt(0);
		}
	}
}
