// Stand-in for Unity's Resources, assets (TextAsset, AudioClip, Sprite) and SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}
	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
		internal static AudioClip FromWav(string name, byte[] b)
		{
			var clip = new AudioClip { name = name };
			if (b.Length >= 44)
			{
				int byteRate = BitConverter.ToInt32(b, 28);
				int pos = 12, dataLen = b.Length - 44;
				while (pos + 8 <= b.Length)
				{
					int len = BitConverter.ToInt32(b, pos + 4);
					if (System.Text.Encoding.ASCII.GetString(b, pos, 4) == "data") { dataLen = Math.Min(len, b.Length - pos - 8); break; }
					pos += 8 + len + (len & 1);
				}
				clip.length = byteRate > 0 ? (float)dataLen / byteRate : 0f;
			}
			return clip;
		}
	}
	public class RenderTexture : Object { }
	public class Sprite : Object { }
	public class Material : Object { public Color color = Color.white; }

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache_ = new Dictionary<string, Object>();
		/// <summary>The folder searched (not Unity API): the Resources folder copied beside the assembly.</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly string[] exts_ = { ".json", ".txt", ".bytes", ".lua", ".xml", ".wav", ".png", "" };

		internal static void Reset() { cache_.Clear(); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			foreach (var ext in exts_)
			{
				var file = Path.Combine(Root, path + ext);
				if (!File.Exists(file)) continue;
				var o = LoadFile(file, type);
				if (o != null) return o;
			}
			return null;
		}
		/// <summary>Loads an asset file as the given type (not Unity API; scene files use it for "prefab:" and "res:").</summary>
		public static Object LoadFile(string file, Type type)
		{
			var full = Path.GetFullPath(file);
			var ext = Path.GetExtension(full).ToLowerInvariant();
			var name = Path.GetFileNameWithoutExtension(full);
			if (ext == ".json" && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				if (!cache_.TryGetValue(full, out var go)) go = SceneFile.LoadPrefab(full, g => cache_[full] = g);
				return type == typeof(Component) || !typeof(Component).IsAssignableFrom(type) ? go : ((GameObject)go).GetComponent(type);
			}
			if (ext == ".wav" && type.IsAssignableFrom(typeof(AudioClip))) return AudioClip.FromWav(name, File.ReadAllBytes(full));
			if (ext == ".png" && type.IsAssignableFrom(typeof(Sprite))) return new Sprite { name = name };
			if (type.IsAssignableFrom(typeof(TextAsset)) && ext != ".wav" && ext != ".png") return new TextAsset { name = name, bytes = File.ReadAllBytes(full) };
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object o) { }
	}

	public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }
	public struct Scene
	{
		public string name { get; internal set; }
	}
	public static class SceneManager
	{
		static Scene active_;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return active_; }
		public static void LoadScene(string name) { World.LoadScene(name); }
		/// <summary>Host side: names the scene that is active without loading anything.</summary>
		public static void SetActive(string name) { active_ = new Scene { name = name }; }
		internal static void RaiseLoaded() { sceneLoaded?.Invoke(active_, LoadSceneMode.Single); }
		internal static void Reset() { active_ = new Scene { name = "" }; sceneLoaded = null; }
	}
}
