using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UniLua;

namespace TaldaDor.MkGo.Lua
{
	/// <summary>
	/// Owns a Lua state: runs files, calls global Lua functions and binds C# classes.
	///
	/// Binding a C# class makes a class table (its own <c>__index</c>) holding:
	/// - every public method of the class and of its bases up to the engine's classes: instance methods are called
	///   with ':' (the first argument is the instance table, whose field "this" holds the object), static ones with '.';
	///   arguments and results are converted as below;
	/// - <c>[MkLuaDynamicBind] static int F(ILuaState)</c> functions, registered as they are;
	/// - a method's Lua name is its <c>[MkLuaCustomFuncName]</c> name, or its C# name;
	/// - each public nested enum, as a table of its values.
	/// The class table is kept in the registry under its type; any object of that type (or of a subclass with no table
	/// of its own) that reaches Lua becomes an instance table <c>{ this = object }</c> with the class table as metatable.
	/// An object whose class was never bound gets an unnamed class table the first time it reaches Lua.
	///
	/// LuaBind classes: <c>Require&lt;LuaBind_X&gt;()</c> registers the global class table X. <c>LuaBind_X : MkLuaBind&lt;C&gt;</c>
	/// fills it from the C# class C; a LuaBind class with no such base leaves it empty (a script class).
	///
	/// Values from C# to Lua: null → nil; string; bool; numbers and enums → number; Vector2/Vector3 → {x,y(,z)};
	/// Color → {r,g,b,a}; arrays and lists → sequences; any other object → an instance table.
	/// From Lua to a parameter: by the parameter's type; for an object parameter, an instance table gives its "this"
	/// (through the object's implicit conversion operator if its type differs).
	/// </summary>
	public class MkLua
	{
		public enum LuaFuncCallResult
		{
			OK,
			NotFound,
			RuntimeError,
		}

		private const string kClassKeyPrefix = "MkLua.class:";
		private const string kBindPrefix = "LuaBind_";

		private ILuaState lua_;
		public ILuaState state { get { return lua_; } }

		private string last_error_text_ = string.Empty;
		public string LastErrorText { get { return last_error_text_; } }

		public MkLua()
		{
			lua_ = LuaAPI.NewState();
		}

		/// <summary>Runs a Lua file found through UniLua.LuaFile; false with LastErrorText on error.</summary>
		public bool DoFile(string file_path)
		{
			int top = lua_.GetTop();
			bool ok = lua_.L_LoadFile(file_path) == ThreadStatus.LUA_OK && lua_.PCall(0, 0, 0) == ThreadStatus.LUA_OK;
			if (!ok) last_error_text_ = lua_.ToString(-1);
			lua_.SetTop(top);
			return ok;
		}

		/// <summary>Calls the global Lua function with the arguments converted to Lua values; its results are dropped.</summary>
		public LuaFuncCallResult CallLuaFunction(string name, params object[] args)
		{
			int top = lua_.GetTop();
			try
			{
				lua_.GetGlobal(name);
				if (lua_.Type(-1) != LuaType.LUA_TFUNCTION)
				{
					last_error_text_ = "attempt to call global '" + name + "' (not a function)";
					return LuaFuncCallResult.NotFound;
				}
				int count = args == null ? 0 : args.Length;
				for (int i = 0; i < count; ++i) PushValue(lua_, args[i]);
				if (lua_.PCall(count, 0, 0) != ThreadStatus.LUA_OK)
				{
					last_error_text_ = lua_.ToString(-1);
					return LuaFuncCallResult.RuntimeError;
				}
				return LuaFuncCallResult.OK;
			}
			finally
			{
				lua_.SetTop(top);
			}
		}

		/// <summary>Registers the binding class T: see the class comment.</summary>
		public void Require<T>()
		{
			var bind = typeof(T);
			Type bound = null;
			for (var t = bind; t != null && bound == null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MkLuaBind<>)) bound = t.GetGenericArguments()[0];
			}
			Bind(bind.Name.StartsWith(kBindPrefix) ? bind.Name.Substring(kBindPrefix.Length) : bind.Name, bound);
		}

		/// <summary>Binds a C# class as the global class table global_name (adding to the table if it exists).</summary>
		public void Bind(string global_name, Type type)
		{
			Bind(lua_, global_name, type);
		}

		#region binding
		public static void Bind(ILuaState lua, string global_name, Type type)
		{
			if (global_name != null) lua.GetGlobal(global_name);
			else lua.PushNil();
			if (!lua.IsTable(-1))
			{
				lua.Pop(1);
				lua.NewTable();
			}
			lua.PushValue(-1);
			lua.SetField(-2, "__index");
			if (type != null)
			{
				BindMembers(lua, type);
				lua.PushValue(-1);
				lua.SetField(LuaDef.LUA_REGISTRYINDEX, kClassKeyPrefix + type.FullName);
			}
			if (global_name != null) lua.SetGlobal(global_name);
			else lua.Pop(1);
		}

		// Fills the class table on top of the stack.
		private static void BindMembers(ILuaState lua, Type type)
		{
			foreach (var nested in type.GetNestedTypes(BindingFlags.Public).Where(t => t.IsEnum))
			{
				lua.NewTable();
				foreach (var value in Enum.GetValues(nested))
				{
					lua.PushNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture));
					lua.SetField(-2, Enum.GetName(nested, value));
				}
				lua.SetField(-2, nested.Name);
			}

			// A name declared in a subclass hides the base classes' methods of that name.
			var methods = new Dictionary<string, List<MethodInfo>>();
			for (var t = type; t != null && t != typeof(object) && !(t.Namespace ?? "").StartsWith("UnityEngine"); t = t.BaseType)
			{
				var level = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
					.Where(m => !m.IsSpecialName && !m.ContainsGenericParameters)
					.GroupBy(LuaName);
				foreach (var group in level)
				{
					if (!methods.ContainsKey(group.Key)) methods.Add(group.Key, group.ToList());
				}
			}
			foreach (var pair in methods)
			{
				string name = pair.Key;
				var overloads = pair.Value;
				var raw = overloads.FirstOrDefault(IsDynamicBind);
				lua.PushCSharpFunction(raw != null
					? (CSharpFunctionDelegate)Delegate.CreateDelegate(typeof(CSharpFunctionDelegate), raw)
					: l => CallMethod(l, name, overloads));
				lua.SetField(-2, name);
			}
		}

		private static string LuaName(MethodInfo method)
		{
			var custom = method.GetCustomAttribute<MkLuaCustomFuncNameAttribute>();
			return custom != null ? custom.name : method.Name;
		}

		private static bool IsDynamicBind(MethodInfo method)
		{
			var ps = method.GetParameters();
			return method.IsDefined(typeof(MkLuaDynamicBindAttribute)) && method.IsStatic && method.ReturnType == typeof(int)
				&& ps.Length == 1 && ps[0].ParameterType == typeof(ILuaState);
		}

		// Calls the first overload the arguments fit: an instance method takes its object from "this" of argument 1.
		private static int CallMethod(ILuaState lua, string name, List<MethodInfo> overloads)
		{
			int top = lua.GetTop();
			string error = "wrong number of arguments to '" + name + "'";
			foreach (var method in overloads)
			{
				object self = null;
				if (!method.IsStatic)
				{
					self = lua.IsTable(1) ? GetThis(lua, 1) : null;
					if (!method.DeclaringType.IsInstanceOfType(self))
					{
						error = name + " is function not static.";
						continue;
					}
				}
				int first = method.IsStatic ? 1 : 2;
				int given = top - first + 1;
				var ps = method.GetParameters();
				if (given > ps.Length || given < ps.Count(p => !p.IsOptional)) continue;

				var args = new object[ps.Length];
				for (int i = 0; i < ps.Length; ++i)
				{
					args[i] = i < given ? ToValue(lua, first + i, ps[i].ParameterType, name) : ps[i].DefaultValue;
				}
				var result = method.Invoke(self, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (method.ReturnType == typeof(void)) return 0;
				PushValue(lua, result);
				return 1;
			}
			return lua.L_Error(error);
		}

		private static object GetThis(ILuaState lua, int index)
		{
			lua.GetField(index, "this");
			var obj = lua.ToObject(-1);
			lua.Pop(1);
			return obj;
		}
		#endregion

		#region values
		/// <summary>Pushes a C# value as a Lua value (see the class comment).</summary>
		public static void PushValue(ILuaState lua, object value)
		{
			if (value == null) lua.PushNil();
			else if (value is string) lua.PushString((string)value);
			else if (value is bool) lua.PushBoolean((bool)value);
			else if (value is Enum || value.GetType().IsPrimitive || value is decimal) lua.PushNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			else if (value is UnityEngine.Vector2) Adventure.Vector2.Push(lua, (UnityEngine.Vector2)value);
			else if (value is UnityEngine.Vector3) Adventure.Vector3.Push(lua, (UnityEngine.Vector3)value);
			else if (value is UnityEngine.Color) ForUniLua.Color.Push(lua, (UnityEngine.Color)value);
			else if (value is IList)
			{
				var list = (IList)value;
				lua.NewTable();
				for (int i = 0; i < list.Count; ++i)
				{
					PushValue(lua, list[i]);
					lua.RawSetI(-2, i + 1);
				}
			}
			else PushInstance(lua, value);
		}

		/// <summary>Pushes an object as an instance table of its class (binding the class, unnamed, if it is not yet).</summary>
		public static void PushInstance(ILuaState lua, object obj)
		{
			if (obj == null)
			{
				lua.PushNil();
				return;
			}
			lua.NewTable();
			lua.PushLightUserData(obj);
			lua.SetField(-2, "this");
			for (var t = obj.GetType(); ; t = t.BaseType)
			{
				if (t == null)
				{
					Bind(lua, null, obj.GetType());
					lua.GetField(LuaDef.LUA_REGISTRYINDEX, kClassKeyPrefix + obj.GetType().FullName);
					break;
				}
				lua.GetField(LuaDef.LUA_REGISTRYINDEX, kClassKeyPrefix + t.FullName);
				if (lua.IsTable(-1)) break;
				lua.Pop(1);
			}
			lua.SetMetaTable(-2);
		}

		/// <summary>The Lua value at index as a value of the given type.</summary>
		public static object ToValue(ILuaState lua, int index, Type type, string func_name)
		{
			var lua_type = lua.Type(index);
			if (lua_type == LuaType.LUA_TNIL || lua_type == LuaType.LUA_TNONE) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return lua.ToString(index);
			if (type == typeof(bool)) return lua.ToBoolean(index);
			if (type.IsEnum) return Enum.ToObject(type, lua.ToInteger(index));
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(lua.ToNumber(index), type, CultureInfo.InvariantCulture);
			if (type == typeof(UnityEngine.Vector2)) return Adventure.Vector2.Get(lua, index);
			if (type == typeof(UnityEngine.Vector3)) return Adventure.Vector3.Get(lua, index);
			if (type == typeof(UnityEngine.Color)) return ForUniLua.Color.Get(lua, index);

			object value;
			switch (lua_type)
			{
				case LuaType.LUA_TTABLE: value = GetThis(lua, index); break;
				case LuaType.LUA_TUSERDATA: value = lua.ToObject(index); break;
				case LuaType.LUA_TBOOLEAN: value = lua.ToBoolean(index); break;
				case LuaType.LUA_TNUMBER: value = lua.ToNumber(index); break;
				case LuaType.LUA_TSTRING: value = lua.ToString(index); break;
				default: value = null; break;
			}
			if (value == null || type.IsInstanceOfType(value)) return value;
			var implicit_op = value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (implicit_op != null) return implicit_op.Invoke(null, new[] { value });
			lua.L_Error("bad argument #" + index + " to '" + func_name + "' (" + type.Name + " expected)");
			return null;
		}
		#endregion
	}
}
