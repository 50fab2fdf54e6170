/*
 * Copies a Unity Vector2 into a new Lua table with x and y fields, and reads one back.
 */
using UniLua;

namespace Adventure
{
	/// <summary>A 2D vector in Lua: a table { x, y }.</summary>
	public static class Vector2
	{
		public static void Push(ILuaState lua, UnityEngine.Vector2 v)
		{
			lua.NewTable();
			lua.PushNumber(v.x);
			lua.SetField(-2, "x");
			lua.PushNumber(v.y);
			lua.SetField(-2, "y");
		}

		public static UnityEngine.Vector2 Get(ILuaState lua, int index)
		{
			// GetNumberField pushes values, so a relative index would drift; a missing or
			// non-number field reads as 0.
			index = lua.AbsIndex(index);
			return new UnityEngine.Vector2(
				ForUniLua.Table.GetNumberField(lua, index, "x", 0f),
				ForUniLua.Table.GetNumberField(lua, index, "y", 0f));
		}
	}
}
