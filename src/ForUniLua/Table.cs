using System;
using UniLua;

namespace ForUniLua
{
	/// <summary>
	/// A handle on a Lua table (kept in the registry until disposed). A handle on anything else is empty: length 0,
	/// every value null.
	/// </summary>
	public class Table : IDisposable
	{
		private ILuaState lua_;
		private int reference_;

		/// <summary>Takes the value on top of the stack (popping it).</summary>
		public Table(ILuaState lua)
		{
			lua_ = lua;
			if (lua.IsTable(-1)) reference_ = lua.L_Ref(LuaDef.LUA_REGISTRYINDEX);
			else
			{
				lua.Pop(1);
				reference_ = LuaDef.LUA_NOREF;
			}
		}

		/// <summary>The length of the sequence (Lua's #).</summary>
		public int GetLength()
		{
			if (!Push()) return 0;
			int length = lua_.RawLen(-1);
			lua_.Pop(1);
			return length;
		}

		/// <summary>The string (or number) at a 1-based position; null when there is none.</summary>
		public string GetString(int index)
		{
			if (!Push()) return null;
			lua_.RawGetI(-1, index);
			return PopString();
		}

		public string GetString(string key)
		{
			if (!Push()) return null;
			lua_.GetField(-1, key);
			return PopString();
		}

		/// <summary>The table at a 1-based position (a row of a list), as a new handle.</summary>
		public Table GetTable(int index)
		{
			if (!Push()) return new Table(lua_, LuaDef.LUA_NOREF);
			lua_.RawGetI(-1, index);
			var table = new Table(lua_);
			lua_.Pop(1);
			return table;
		}

		/// <summary>The value under key as a string, double or bool; null for nil or other values.</summary>
		public object GetValue(string key)
		{
			if (!Push()) return null;
			lua_.GetField(-1, key);
			object value;
			switch (lua_.Type(-1))
			{
				case LuaType.LUA_TSTRING: value = lua_.ToString(-1); break;
				case LuaType.LUA_TNUMBER: value = lua_.ToNumber(-1); break;
				case LuaType.LUA_TBOOLEAN: value = lua_.ToBoolean(-1); break;
				default: value = null; break;
			}
			lua_.Pop(2);
			return value;
		}

		public void Dispose()
		{
			if (reference_ > 0) lua_.L_Unref(LuaDef.LUA_REGISTRYINDEX, reference_);
			reference_ = LuaDef.LUA_NOREF;
		}

		private Table(ILuaState lua, int reference)
		{
			lua_ = lua;
			reference_ = reference;
		}

		private bool Push()
		{
			if (reference_ <= 0) return false;
			lua_.RawGetI(LuaDef.LUA_REGISTRYINDEX, reference_);
			return true;
		}

		// Pops the value and the table below it.
		private string PopString()
		{
			string s = lua_.ToString(-1);
			lua_.Pop(2);
			return s;
		}

		/// <summary>The number in field key of the table at index, or fallback when it is not a number.</summary>
		internal static float GetNumberField(ILuaState lua, int index, string key, float fallback)
		{
			lua.GetField(index, key);
			float value = lua.Type(-1) == LuaType.LUA_TNUMBER ? (float)lua.ToNumber(-1) : fallback;
			lua.Pop(1);
			return value;
		}
	}
}
