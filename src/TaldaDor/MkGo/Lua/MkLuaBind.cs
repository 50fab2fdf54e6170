using UniLua;

namespace TaldaDor.MkGo.Lua
{
	/// <summary>
	/// Base of a binding class <c>LuaBind_X : MkLuaBind&lt;C&gt;</c>: <c>MkLua.Require&lt;LuaBind_X&gt;()</c> binds the
	/// C# class C as the Lua class table X. A LuaBind class without this base registers only an empty class table.
	/// </summary>
	public abstract class MkLuaBind<T> where T : class
	{
		/// <summary>Pushes the object as a Lua instance of its class: a table whose field "this" holds it.</summary>
		public static void PushInstance(ILuaState lua, T instance)
		{
			MkLua.PushInstance(lua, instance);
		}
	}
}
