using System;
using System.IO;
using TaldaDor.MkGo.Lua;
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
	/// <summary>A copy of a prefab file from tests/Scenes.</summary>
	protected static GameObject Instantiate(string file) { return UnityEngine.Object.Instantiate((GameObject)Resources.LoadFile(Path.Combine(Scenes, file), typeof(GameObject))); }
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
	/// <summary>A tap on the tk2d button: down for a frame, then up for a frame.</summary>
	protected static void Tap(string path) { Tap(Find(path).GetComponent<tk2dButton>()); }
	protected static void Tap(tk2dButton b)
	{
		b.SimulateDown();
		Frames(1);
		b.SimulateUp();
		Frames(1);
	}
	/// <summary>The name of the sprite the tk2d sprite shows.</summary>
	protected static string Sprite(string path) { return Find(path).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name; }
	/// <summary>The text the tk2d text mesh last committed.</summary>
	protected static string Text(string path) { return Find(path).GetComponent<tk2dTextMesh>().CommittedText; }

	/// <summary>Runs a Lua chunk; returns what the chunk returns, as a string.</summary>
	protected static string Lua(string code)
	{
		var L = HauntedLua.Instance().lua.state;
		int top = L.GetTop();
		L.GetGlobal("load");
		L.PushString(code);
		L.PCall(1, 1, 0);
		L.PCall(0, 1, 0);
		var r = L.ToString(-1);
		L.SetTop(top);
		return r;
	}
}
