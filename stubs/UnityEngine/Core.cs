// Stand-in for Unity's core services: Time, Debug, Application, Screen, yield instructions, PlayerPrefs, WWW.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
		internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
	}

	public static class Debug
	{
		static void Write(string level, object message)
		{
			var line = level + (message == null ? "Null" : message.ToString());
			World.Log.Add(line);
			World.LogWriter?.Invoke(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		/// <summary>
		/// Unlike Unity, which logs the whole exception with its stack trace, this stub writes only
		/// the message.
		/// </summary>
		public static void LogException(Exception e) { Write("Exception: ", e.Message); }
	}

	public enum RuntimePlatform { LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string temporaryCachePath
		{
			get { var p = Path.Combine(Path.GetTempPath(), "game-cache-" + Environment.ProcessId); Directory.CreateDirectory(p); return p; }
		}
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		/// <summary>
		/// Unlike Unity, where Quit ends the player, this stub only sets World.QuitRequested and
		/// calls OnApplicationQuit on each component; later calls return at once.
		/// </summary>
		public static void Quit()
		{
			if (World.QuitRequested) return;
			World.QuitRequested = true;
			foreach (var c in World.Components()) World.Call(c, "OnApplicationQuit");
		}
	}

	public static class Screen
	{
		public static int width = 960, height = 544;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds_;
		public WaitForSeconds(float seconds) { seconds_ = seconds; }
	}
	public abstract class CustomYieldInstruction : System.Collections.IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values_;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values_ != null) return values_;
				values_ = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('\t');
						if (i > 0) values_[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				return values_;
			}
		}
		internal static void Reset() { values_ = null; }
		public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out var v) ? v : def; }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class WWW : IDisposable
	{
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public WWW(string url)
		{
			var path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else { bytes = new byte[0]; error = "Couldn't open file " + path; }
		}
		public void Dispose() { }
	}
}
