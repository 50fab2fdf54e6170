using UniLua;

namespace ForUniLua
{
	/// <summary>A colour in Lua: a table { r, g, b, a } (a missing alpha is 1).</summary>
	public static class Color
	{
		public static void Push(ILuaState lua, UnityEngine.Color color)
		{
			lua.NewTable();
			lua.PushNumber(color.r);
			lua.SetField(-2, "r");
			lua.PushNumber(color.g);
			lua.SetField(-2, "g");
			lua.PushNumber(color.b);
			lua.SetField(-2, "b");
			lua.PushNumber(color.a);
			lua.SetField(-2, "a");
		}

		public static UnityEngine.Color Get(ILuaState lua, int index)
		{
			index = lua.AbsIndex(index);
			return new UnityEngine.Color(
				Table.GetNumberField(lua, index, "r", 0f),
				Table.GetNumberField(lua, index, "g", 0f),
				Table.GetNumberField(lua, index, "b", 0f),
				Table.GetNumberField(lua, index, "a", 1f));
		}
	}
}
