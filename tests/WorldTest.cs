using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: the engine is one world, so each test starts from a reset world, its own persistent-data
/// folder and the scene folder of the test data.
/// </summary>
public abstract class WorldTest : IDisposable
{
	protected readonly string DataPath;
	protected static readonly string Scenes = Path.Combine(AppContext.BaseDirectory, "Scenes");

	protected WorldTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", DataPath);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		World.Reset();
		World.SceneFolder = Scenes;
		// SavedGames keeps the folder of the persistent data path it was made under, and the Lua state its globals:
		// fresh ones for this test.
		foreach (var t in new[] { typeof(SavedGames), typeof(HauntedLua) })
			t.GetField("instance_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	public virtual void Dispose()
	{
		World.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}

	/// <summary>Loads a scene file from tests/Scenes.</summary>
	protected static void LoadScene(string file) { SceneFile.Load(Path.Combine(Scenes, file)); }
	protected static GameObject Find(string path) { return GameObject.Find(path); }
	protected static void Frames(int n) { World.Frames(n); }
	/// <summary>Holds a key for n frames, then releases it and steps one more frame.</summary>
	protected static void Press(KeyCode k, int n = 1)
	{
		Input.SetKey(k, true);
		World.Frames(n);
		Input.SetKey(k, false);
		World.Step();
	}
}
