using UniLua;

namespace Adventure
{
	/// <summary>A 3D vector in Lua: a table { x, y, z }.</summary>
	public static class Vector3
	{
		/// <summary>Unity's zero vector: inside namespace Adventure, <c>Vector3.zero</c> names this class.</summary>
		public static UnityEngine.Vector3 zero { get { return UnityEngine.Vector3.zero; } }

		public static void Push(ILuaState lua, UnityEngine.Vector3 v)
		{
			lua.NewTable();
			lua.PushNumber(v.x);
			lua.SetField(-2, "x");
			lua.PushNumber(v.y);
			lua.SetField(-2, "y");
			lua.PushNumber(v.z);
			lua.SetField(-2, "z");
		}

		public static UnityEngine.Vector3 Get(ILuaState lua, int index)
		{
			index = lua.AbsIndex(index);
			return new UnityEngine.Vector3(
				ForUniLua.Table.GetNumberField(lua, index, "x", 0f),
				ForUniLua.Table.GetNumberField(lua, index, "y", 0f),
				ForUniLua.Table.GetNumberField(lua, index, "z", 0f));
		}
	}
}
