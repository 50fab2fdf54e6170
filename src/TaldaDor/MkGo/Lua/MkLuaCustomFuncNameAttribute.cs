using System;

namespace TaldaDor.MkGo.Lua
{
	/// <summary>
	/// The name a bound method has in Lua, in place of its C# name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MkLuaCustomFuncNameAttribute : Attribute
	{
		private string name_;
		public string name { get { return name_; } }

		public MkLuaCustomFuncNameAttribute(string name)
		{
			name_ = name;
		}
	}
}
