// Stand-in for UniLua (a Lua 5.2 in C#): ILuaState over MoonSharp, which does the Lua work; this keeps Lua's value stack.
using System;
using System.Collections.Generic;
using System.Reflection;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Loaders;
using MoonSharp.Interpreter.Platforms;

namespace UniLua
{
	class LuaState : ILuaState
	{
		private readonly Script script_;
		private readonly Table registry_;
		private readonly List<DynValue> stack_ = new List<DynValue>();
		// First slot of the running C# function's frame; 0 outside any call.
		private int base_ = 0;
		private int last_ref_ = 0;

		static LuaState()
		{
			// MoonSharp takes the engine stand-in's UnityEngine types for Unity, and would then limit its libraries (no io)
			// and try its Unity asset loader; this runs on plain .NET.
			var detector = typeof(PlatformAutoDetector);
			var detect = detector.GetMethod("AutoDetectPlatformFlags", BindingFlags.Static | BindingFlags.NonPublic);
			if (detect != null)
			{
				detect.Invoke(null, null);
				detector.GetProperty("IsRunningOnUnity").SetValue(null, false);
			}
		}

		public LuaState()
		{
			script_ = new Script(CoreModules.Preset_Complete);
			script_.Options.ScriptLoader = new IO.LuaFileScriptLoader();
			script_.Options.DebugPrint = s => UnityEngine.Debug.Log(s);
			// A ':' call passes the table as the first argument, as in Lua.
			script_.Options.ColonOperatorClrCallbackBehaviour = ColonOperatorBehaviour.TreatAsColon;
			registry_ = new Table(script_);
		}

		#region stack
		private int Slot(int index)
		{
			int slot = index > 0 ? base_ + index - 1 : (index < 0 && index > LuaDef.LUA_REGISTRYINDEX ? stack_.Count + index : -1);
			return slot >= base_ && slot < stack_.Count ? slot : -1;
		}

		private DynValue At(int index)
		{
			if (index == LuaDef.LUA_REGISTRYINDEX) return DynValue.NewTable(registry_);
			int slot = Slot(index);
			return slot < 0 ? DynValue.Nil : stack_[slot];
		}

		private Table TableAt(int index)
		{
			var v = At(index);
			if (v.Type != DataType.Table) throw new ScriptRuntimeException("table expected, got " + v.Type.ToLuaTypeString());
			return v.Table;
		}

		private void Push(DynValue v)
		{
			if (v == null || v.Type == DataType.Void) v = DynValue.Nil;
			else if (v.Type == DataType.Tuple) v = v.Tuple.Length > 0 ? v.Tuple[0] : DynValue.Nil;
			stack_.Add(v);
		}

		private DynValue PopValue()
		{
			var v = At(-1);
			Pop(1);
			return v;
		}

		public int GetTop() { return stack_.Count - base_; }

		public void SetTop(int index)
		{
			int count = index >= 0 ? base_ + index : stack_.Count + index + 1;
			if (count < base_) throw new ScriptRuntimeException("invalid new top " + index);
			if (count < stack_.Count) stack_.RemoveRange(count, stack_.Count - count);
			while (stack_.Count < count) stack_.Add(DynValue.Nil);
		}

		public void Pop(int n) { SetTop(-n - 1); }

		public int AbsIndex(int index)
		{
			return index > 0 || index <= LuaDef.LUA_REGISTRYINDEX ? index : GetTop() + index + 1;
		}

		public void PushValue(int index) { Push(At(index)); }
		#endregion

		#region types and values
		public LuaType Type(int index)
		{
			if (index != LuaDef.LUA_REGISTRYINDEX && Slot(index) < 0) return LuaType.LUA_TNONE;
			switch (At(index).Type)
			{
				case DataType.Boolean: return LuaType.LUA_TBOOLEAN;
				case DataType.Number: return LuaType.LUA_TNUMBER;
				case DataType.String: return LuaType.LUA_TSTRING;
				case DataType.Table: return LuaType.LUA_TTABLE;
				case DataType.Function:
				case DataType.ClrFunction: return LuaType.LUA_TFUNCTION;
				// A value pushed with PushLightUserData reports LUA_TUSERDATA here, whereas Lua
				// gives light userdata a type of its own.
				case DataType.UserData: return LuaType.LUA_TUSERDATA;
				case DataType.Thread: return LuaType.LUA_TTHREAD;
				default: return LuaType.LUA_TNIL;
			}
		}

		public bool IsTable(int index) { return Type(index) == LuaType.LUA_TTABLE; }

		public void PushNil() { Push(DynValue.Nil); }
		public void PushBoolean(bool b) { Push(DynValue.NewBoolean(b)); }
		public void PushNumber(double n) { Push(DynValue.NewNumber(n)); }
		public void PushInteger(int n) { Push(DynValue.NewNumber(n)); }
		public void PushString(string s) { Push(s == null ? DynValue.Nil : DynValue.NewString(s)); }

		public void PushLightUserData(object o)
		{
			Push(o == null ? DynValue.Nil : UserData.Create(o, OpaqueDescriptor.Instance));
		}

		public void PushCSharpFunction(CSharpFunctionDelegate f)
		{
			Push(DynValue.NewCallback((context, args) => Invoke(f, args), f.Method.Name));
		}

		// Runs f in a new frame holding the call's arguments; its results are the top values it reports.
		private DynValue Invoke(CSharpFunctionDelegate f, CallbackArguments args)
		{
			int saved_base = base_, start = stack_.Count;
			foreach (var arg in args.GetArray()) Push(arg);
			base_ = start;
			try
			{
				int n = Math.Min(f(this), stack_.Count - start);
				if (n <= 0) return DynValue.Void;
				if (n == 1) return stack_[stack_.Count - 1];
				return DynValue.NewTuple(stack_.GetRange(stack_.Count - n, n).ToArray());
			}
			catch (Exception e) when (!(e is InterpreterException))
			{
				// A C# exception in a function called from Lua is a Lua error there, as lua_error would make it.
				throw new ScriptRuntimeException(e.GetType().Name + ": " + e.Message);
			}
			finally
			{
				stack_.RemoveRange(start, stack_.Count - start);
				base_ = saved_base;
			}
		}

		public bool ToBoolean(int index) { return At(index).CastToBool(); }
		public double ToNumber(int index) { return At(index).CastToNumber() ?? 0.0; }
		public int ToInteger(int index) { return (int)ToNumber(index); }

		public string ToString(int index)
		{
			var v = At(index);
			return v.Type == DataType.String || v.Type == DataType.Number ? v.CastToString() : null;
		}

		public object ToObject(int index)
		{
			var v = At(index);
			return v.Type == DataType.UserData ? v.UserData.Object : null;
		}
		#endregion

		#region tables
		public void NewTable() { Push(DynValue.NewTable(script_)); }

		public void GetField(int index, string key) { Push(Index(At(index), DynValue.NewString(key))); }

		// t[k] with __index, as Lua's gettable does.
		private DynValue Index(DynValue t, DynValue k)
		{
			for (int depth = 0; depth < 100; ++depth)
			{
				// Only tables can be indexed in this stub: indexing a string or a userdata raises
				// an error, where Lua would look in its metatable.
				if (t.Type != DataType.Table) throw new ScriptRuntimeException("attempt to index a " + t.Type.ToLuaTypeString() + " value");
				var v = t.Table.Get(k);
				var handler = t.Table.MetaTable == null ? null : t.Table.MetaTable.RawGet("__index");
				if (!v.IsNil() || handler == null || handler.IsNil()) return v;
				if (handler.Type == DataType.Function || handler.Type == DataType.ClrFunction) return script_.Call(handler, t, k).ToScalar();
				t = handler;
			}
			throw new ScriptRuntimeException("'__index' chain too long");
		}

		public void SetField(int index, string key)
		{
			var t = TableAt(index);
			// The store is raw, so a __newindex metamethod is not called, unlike Lua's
			// lua_setfield.
			t.Set(key, PopValue());
		}

		public void RawGetI(int index, int n) { Push(TableAt(index).Get(n)); }

		public void RawSetI(int index, int n)
		{
			var t = TableAt(index);
			t.Set(n, PopValue());
		}

		public int RawLen(int index)
		{
			var v = At(index);
			// A string's length here is its count of UTF-16 chars, not its byte count as in Lua,
			// so the two differ for non-ASCII text.
			return v.Type == DataType.Table ? v.Table.Length : (v.Type == DataType.String ? v.String.Length : 0);
		}

		public void GetGlobal(string name) { Push(script_.Globals.Get(name)); }
		public void SetGlobal(string name) { script_.Globals.Set(name, PopValue()); }

		public void SetMetaTable(int index)
		{
			var t = TableAt(index);
			var mt = PopValue();
			t.MetaTable = mt.Type == DataType.Table ? mt.Table : null;
		}

		public int L_Ref(int index)
		{
			var t = TableAt(index);
			var v = PopValue();
			if (v.IsNil()) return LuaDef.LUA_REFNIL;
			// References come from one counter shared by every table and are never reused after
			// L_Unref, unlike luaL_ref, which hands freed references out again.
			t.Set(++last_ref_, v);
			return last_ref_;
		}

		public void L_Unref(int index, int reference)
		{
			if (reference > 0) TableAt(index).Set(reference, DynValue.Nil);
		}
		#endregion

		#region calls
		/// <summary>
		/// errfunc is ignored: no message handler runs, and on error a string message is pushed
		/// even when the Lua code raised some other value.
		/// </summary>
		public ThreadStatus PCall(int nargs, int nresults, int errfunc)
		{
			int slot = stack_.Count - nargs - 1;
			var function = stack_[slot];
			var args = stack_.GetRange(slot + 1, nargs).ToArray();
			stack_.RemoveRange(slot, nargs + 1);
			DynValue result;
			try
			{
				if (function.Type != DataType.Function && function.Type != DataType.ClrFunction)
				{
					throw new ScriptRuntimeException("attempt to call a " + function.Type.ToLuaTypeString() + " value");
				}
				result = script_.Call(function, args);
			}
			catch (InterpreterException e)
			{
				PushString(e.DecoratedMessage ?? e.Message);
				return ThreadStatus.LUA_ERRRUN;
			}
			var values = result.Type == DataType.Tuple ? result.Tuple : (result.Type == DataType.Void ? new DynValue[0] : new[] { result });
			int count = nresults == LuaDef.LUA_MULTRET ? values.Length : nresults;
			for (int i = 0; i < count; ++i) Push(i < values.Length ? values[i] : DynValue.Nil);
			return ThreadStatus.LUA_OK;
		}

		public ThreadStatus L_LoadFile(string filename)
		{
			var info = LuaFile.OpenFile(filename);
			if (info == null)
			{
				PushString("cannot open " + filename);
				return ThreadStatus.LUA_ERRFILE;
			}
			try
			{
				Push(script_.LoadString(info.ReadAll(), null, filename));
				return ThreadStatus.LUA_OK;
			}
			catch (InterpreterException e)
			{
				PushString(e.DecoratedMessage ?? e.Message);
				return ThreadStatus.LUA_ERRSYNTAX;
			}
		}

		public int L_Error(string message)
		{
			throw new ScriptRuntimeException(message);
		}
		#endregion

		// A userdata that only carries its object: Lua can hold it and hand it back, not index it.
		class OpaqueDescriptor : IUserDataDescriptor
		{
			public static readonly OpaqueDescriptor Instance = new OpaqueDescriptor();
			public string Name { get { return "userdata"; } }
			public Type Type { get { return typeof(object); } }
			public DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing) { return null; }
			public bool SetIndex(Script script, object obj, DynValue index, DynValue value, bool isDirectIndexing) { return false; }
			public string AsString(object obj) { return obj.ToString(); }
			public DynValue MetaIndex(Script script, object obj, string metaname) { return null; }
			public bool IsTypeCompatible(Type type, object obj) { return type.IsInstanceOfType(obj); }
		}
	}
}

namespace UniLua.IO
{
	/// <summary>Lets Lua's dofile, loadfile and require read files through LuaFile's loaders.</summary>
	class LuaFileScriptLoader : ScriptLoaderBase
	{
		public LuaFileScriptLoader()
		{
			ModulePaths = new[] { "?", "?.lua" };
			IgnoreLuaPathGlobal = true;
		}

		public override object LoadFile(string file, Table globalContext)
		{
			var info = LuaFile.OpenFile(file);
			if (info == null) throw new ScriptRuntimeException("cannot open " + file);
			return info.ReadAll();
		}

		public override bool ScriptFileExists(string name)
		{
			return LuaFile.Readable(name);
		}
	}
}
