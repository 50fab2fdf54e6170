using TaldaDor.MkGo.Lua;
using UnityEngine;

/// <summary>
/// The game's Lua: one MkLua for the whole run, with the script-facing classes bound and the entry script run
/// (which loads the Database tables).
/// </summary>
public class HauntedLua
{
	/// <summary>Under Application.streamingAssetsPath, found through UniLua.LuaFile.</summary>
	private const string kEntryScript = "Lua/main.lua";

	private static HauntedLua instance_ = null;

	private MkLua lua_;
	public MkLua lua { get { return lua_; } }

	public static HauntedLua Instance()
	{
		if (instance_ == null)
		{
			// Set before the entry script runs, so script calls into C# that reach Instance() find this one.
			instance_ = new HauntedLua();
			instance_.Initialize();
		}
		return instance_;
	}

	private HauntedLua()
	{
		lua_ = new MkLua();
	}

	private void Initialize()
	{
		BindScriptClasses();
		if (!lua_.DoFile(kEntryScript))
		{
			Debug.LogError("HauntedLua: " + lua_.LastErrorText);
		}
	}

	/// <summary>
	/// The script-facing classes that no Require names, bound before the entry script runs.
	/// </summary>
	private void BindScriptClasses()
	{
		lua_.Bind("VitaButtonInputForLua", typeof(VitaButtonInputForLua));
		lua_.Bind("SystemDataForLua", typeof(Haunted.SystemDataForLua));
		lua_.Bind("FlagsForLua", typeof(Haunted.FlagsForLua));
		lua_.Bind("SystemForLua", typeof(SystemForLua));
		lua_.Bind("AudioSystemForLua", typeof(AudioSystemForLua));
		lua_.Bind("PlayMovieMain", typeof(PlayMovieMain));
	}

	/// <summary>
	/// The table at a dotted path of globals ("Database.StringTable.option"); an empty table when the path names none.
	/// </summary>
	public ForUniLua.Table GetTable(string path)
	{
		var state = lua_.state;
		int top = state.GetTop();
		var keys = path.Split('.');
		state.GetGlobal(keys[0]);
		for (int i = 1; i < keys.Length && state.IsTable(-1); ++i)
		{
			state.GetField(-1, keys[i]);
		}
		if (!state.IsTable(-1))
		{
			Debug.LogWarning("HauntedLua: no table at " + path);
		}
		var table = new ForUniLua.Table(state);
		state.SetTop(top);
		return table;
	}
}
