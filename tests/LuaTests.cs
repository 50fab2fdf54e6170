/*
 * Tests the Lua layer: MkLua.DoFile looking a relative path up through three loaders, calls from
 * C# into Lua functions, and string tables read through HauntedLua. The constructor points the
 * Resources root and working folder at the test data folder; Dispose puts them back and deletes
 * the streaming-assets test folder, so files written by one test do not reach the next.
 */
using System;
using System.IO;
using TaldaDor.MkGo.Lua;
using UniLua;
using UnityEngine;
using Xunit;

/// <summary>The Lua layer: LuaFile's loaders, calls into Lua, the game's string tables.</summary>
public class LuaTests : WorldTest
{
	// The same relative name under the three loaders' roots: streaming assets, Resources, the working folder.
	readonly string streaming_ = Path.Combine(Application.streamingAssetsPath, "LuaTest");
	/// <summary>
	/// Kept so Dispose can restore these process-wide settings.
	/// </summary>
	readonly string resources_root_ = Resources.Root, working_folder_ = Environment.CurrentDirectory;

	public LuaTests()
	{
		Resources.Root = Path.Combine(DataPath, "Resources");
		Environment.CurrentDirectory = DataPath;
	}

	public override void Dispose()
	{
		Resources.Root = resources_root_;
		Environment.CurrentDirectory = working_folder_;
		if (Directory.Exists(streaming_)) Directory.Delete(streaming_, true);
		base.Dispose();
	}

	static void Write(string root, string file, string code)
	{
		Directory.CreateDirectory(Path.Combine(root, "LuaTest"));
		File.WriteAllText(Path.Combine(root, "LuaTest", file), code);
	}

	void WriteEverywhere()
	{
		// a.lua is in all three roots, b.lua in Resources and the working folder, c.lua only in
		// the working folder, so each is found first by a different loader.
		Write(Application.streamingAssetsPath, "a.lua", "from = 'streaming assets'");
		foreach (var root in new[] { Resources.Root, DataPath })
		{
			Write(root, "a.lua", "from = 'resources'");
			Write(root, "b.lua", "from = 'resources'");
		}
		Write(DataPath, "c.lua", "from = 'file system'");
	}

	static LuaFileLoaderInterface Loader(string name)
	{
		// Builds a loader from its type name in the assembly that defines LuaFileLoaderInterface.
		return (LuaFileLoaderInterface)Activator.CreateInstance(typeof(LuaFileLoaderInterface).Assembly.GetType("UniLua." + name));
	}

	[Fact]
	public void LuaFileFindsAFileThroughTheLoadersInTheirOrderAndRunsIt()
	{
		WriteEverywhere();
		var lua = new MkLua();
		foreach (var (file, from) in new[] { ("a", "streaming assets"), ("b", "resources"), ("c", "file system") })
		{
			// a comes from streaming assets, b from Resources and c from the working folder,
			// following the loaders' order.
			Assert.True(lua.DoFile("LuaTest/" + file + ".lua"), lua.LastErrorText);
			lua.state.GetGlobal("from");
			Assert.Equal(from, lua.state.ToString(-1));
			// Pops the value read so the stack stays balanced across the loop.
			lua.state.Pop(1);
		}
		// A file no loader can read fails.
		Assert.False(lua.DoFile("LuaTest/none.lua"));
	}

	[Fact]
	public void EachLoaderTellsWhetherItCanReadAFile()
	{
		WriteEverywhere();
		Assert.True(Loader("UnityStreamingAssetsLoader").Readable("LuaTest/a.lua"));
		Assert.False(Loader("UnityStreamingAssetsLoader").Readable("LuaTest/b.lua"));
		Assert.True(Loader("UnityResourcesLoader").Readable("LuaTest/b.lua"));
		Assert.False(Loader("UnityResourcesLoader").Readable("LuaTest/c.lua"));
		Assert.True(Loader("StandardLoader").Readable("LuaTest/c.lua"));
		Assert.False(Loader("StandardLoader").Readable("LuaTest/none.lua"));
	}

	static MkLua Script(string code)
	{
		// Every call writes the same file, so each script replaces the last.
		Write(Application.streamingAssetsPath, "call.lua", code);
		var lua = new MkLua();
		Assert.True(lua.DoFile("LuaTest/call.lua"), lua.LastErrorText);
		return lua;
	}

	[Fact]
	public void CallLuaFunctionPassesStringsNumbersBoolsAndArrays()
	{
		var lua = Script("function Echo(s, n, b, list) print(s .. ' ' .. n .. ' ' .. tostring(b) .. ' ' .. #list .. ':' .. table.concat(list, ',')) end");
		// The number arrives as 1.5 and the array as a Lua table of length 3.
		Assert.Equal(MkLua.LuaFuncCallResult.OK, lua.CallLuaFunction("Echo", "chapter", 1.5, true, new[] { 10, 20, 30 }));
		Assert.Contains("chapter 1.5 true 3:10,20,30", World.Log);
	}

	[Fact]
	public void ALuaErrorIsAFailureWithItsText()
	{
		var lua = Script("function Fail(what) error('cannot ' .. what) end");
		// A Lua error is not OK and its message is kept in LastErrorText; calling a function that
		// doesn't exist also fails.
		Assert.NotEqual(MkLua.LuaFuncCallResult.OK, lua.CallLuaFunction("Fail", "save"));
		Assert.Contains("cannot save", lua.LastErrorText);
		Assert.NotEqual(MkLua.LuaFuncCallResult.OK, lua.CallLuaFunction("Missing"));
	}

	[Fact]
	public void StringTablesGiveTheLabels()
	{
		using (var option = HauntedLua.Instance().GetTable("Database.StringTable.option"))
		{
			// Entries are indexed from 1, and the option table has four.
			Assert.Equal(4, option.GetLength());
			Assert.StartsWith("Change the volume", option.GetString(1));
			Assert.StartsWith("Look back on the endings", option.GetString(3));
		}
		using (var strings = HauntedLua.Instance().GetTable("Database.StringTable"))
		{
			Assert.Equal("Yes", strings.GetString("yes"));
		}
	}
}
