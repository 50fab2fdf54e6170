// Stand-in for UniLua (a Lua 5.2 in C#): the state interface the game's Lua layer uses, over MoonSharp (LuaState.cs).
using System.IO;
using System.Text;

namespace UniLua
{
	public enum LuaType
	{
		LUA_TNONE = -1,
		LUA_TNIL = 0,
		LUA_TBOOLEAN = 1,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
		LUA_TTABLE = 5,
		LUA_TFUNCTION = 6,
		LUA_TUSERDATA = 7,
		LUA_TTHREAD = 8,
	}

	public enum ThreadStatus
	{
		LUA_OK = 0,
		LUA_ERRRUN = 2,
		LUA_ERRSYNTAX = 3,
		LUA_ERRFILE = 7,
	}

	public static class LuaDef
	{
		/// <summary>Pseudo-index of the registry table (as in Lua 5.2).</summary>
		public const int LUA_REGISTRYINDEX = -1001000;
		public const int LUA_MULTRET = -1;
		public const int LUA_NOREF = -2;
		public const int LUA_REFNIL = -1;
	}

	/// <summary>A C# function callable from Lua: reads its arguments at 1..GetTop(), pushes its results and returns their count.</summary>
	public delegate int CSharpFunctionDelegate(ILuaState lua);

	/// <summary>
	/// Lua's C API in C#: a value stack indexed from 1 (bottom of the current call) or from -1 (top).
	/// </summary>
	public interface ILuaState
	{
		int GetTop();
		void SetTop(int index);
		void Pop(int n);
		int AbsIndex(int index);
		void PushValue(int index);

		LuaType Type(int index);
		bool IsTable(int index);

		void PushNil();
		void PushBoolean(bool b);
		void PushNumber(double n);
		void PushInteger(int n);
		void PushString(string s);
		/// <summary>Pushes a C# object as an opaque userdata value.</summary>
		void PushLightUserData(object o);
		/// <summary>Pushes f as a Lua function; an exception f throws is a Lua error where it was called.</summary>
		void PushCSharpFunction(CSharpFunctionDelegate f);

		bool ToBoolean(int index);
		double ToNumber(int index);
		int ToInteger(int index);
		/// <summary>A string, or a number as a string; null for other values.</summary>
		string ToString(int index);
		/// <summary>The C# object behind a userdata value; null for other values.</summary>
		object ToObject(int index);

		void NewTable();
		/// <summary>Pushes t[key] (with the __index metamethod) for the table t at index.</summary>
		void GetField(int index, string key);
		/// <summary>t[key] = the value on top (raw), and pops it.</summary>
		void SetField(int index, string key);
		void RawGetI(int index, int n);
		void RawSetI(int index, int n);
		int RawLen(int index);
		void GetGlobal(string name);
		void SetGlobal(string name);
		/// <summary>Pops a table (or nil) and makes it the metatable of the table at index.</summary>
		void SetMetaTable(int index);

		/// <summary>Pops the value on top, keeps it in the table at index (the registry), and returns its reference.</summary>
		int L_Ref(int index);
		void L_Unref(int index, int reference);

		/// <summary>Calls the function below the nargs arguments on top; on error pushes the message and returns the error status.</summary>
		ThreadStatus PCall(int nargs, int nresults, int errfunc);
		/// <summary>Loads a file through LuaFile.OpenFile and pushes it as a function (or pushes the error message).</summary>
		ThreadStatus L_LoadFile(string filename);
		/// <summary>Raises a Lua error with the message: a Lua pcall catches it. Never returns.</summary>
		int L_Error(string message);
	}

	public static class LuaAPI
	{
		/// <summary>A new state with Lua's standard libraries; dofile/loadfile/require read files through LuaFile.</summary>
		public static ILuaState NewState()
		{
			return new LuaState();
		}
	}

	/// <summary>A Lua source file as a loader opened it.</summary>
	public class FileLoadInfo
	{
		private Stream stream_;

		public FileLoadInfo(Stream stream)
		{
			stream_ = stream;
		}

		/// <summary>The whole text, without a first line starting with '#' (as Lua skips it); closes the stream.</summary>
		public string ReadAll()
		{
			string text;
			using (var reader = new StreamReader(stream_, Encoding.UTF8, true))
			{
				text = reader.ReadToEnd();
			}
			if (text.StartsWith("#"))
			{
				int eol = text.IndexOf('\n');
				text = eol < 0 ? string.Empty : text.Substring(eol);
			}
			return text;
		}
	}

	public interface LuaFileLoaderInterface
	{
		/// <summary>The file's stream, or null when this loader does not have it.</summary>
		Stream Load(string file_path);
		bool Readable(string file_path);
	}
}
