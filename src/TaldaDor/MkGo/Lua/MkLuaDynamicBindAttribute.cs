using System;

namespace TaldaDor.MkGo.Lua
{
	/// <summary>
	/// Marks a <c>public static int F(ILuaState)</c> Lua function: MkLua registers it in its class table as it is,
	/// under its name or its <see cref="MkLuaCustomFuncNameAttribute"/> name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MkLuaDynamicBindAttribute : Attribute
	{
	}
}
