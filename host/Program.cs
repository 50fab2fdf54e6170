// The example that plays the engine's part: loads a scene file, then reads commands from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// Returns 2 with a usage message when no scene path is given. Otherwise it resets the world,
	/// sends its log to standard output, and takes the scene file's own folder as the scene folder
	/// before loading it. It then runs one command per input line until input ends, and returns 0
	/// even when some commands failed.
	/// </summary>
	static int Main(string[] args)
	{
		if (args.Length < 1) { Console.Error.WriteLine("usage: host SCENE.json < commands"); return 2; }
		World.Reset();
		World.LogWriter = Console.WriteLine;
		World.SceneFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(args[0]));
		SceneFile.Load(args[0]);
		string line;
		int n = 0;
		while ((line = Console.ReadLine()) != null)
		{
			n++;
			// Everything after a '#' is ignored. The rest splits on spaces and tabs, so a blank or
			// comment-only line gives no words and is skipped.
			int hash = line.IndexOf('#');
			var words = (hash >= 0 ? line.Substring(0, hash) : line).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			// A failing command prints its input line number and message, and the loop goes on
			// with the next line. Exceptions thrown inside methods called through reflection
			// arrive wrapped, so the inner one is unwrapped to show the real message.
			try { Run(words); }
			catch (Exception e) { Console.WriteLine("line " + n + ": " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
		}
		return 0;
	}

	static void Run(string[] w)
	{
		switch (w[0])
		{
			case "frames": World.Frames(int.Parse(w[1])); break;
			// press holds the key for the given number of frames, 1 by default, then releases it.
			// The key is up again when the command returns.
			case "press":
				var key = Key(w[1]);
				Input.SetKey(key, true);
				World.Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
				Input.SetKey(key, false);
				break;
			case "hold": Input.SetKey(Key(w[1]), true); break;
			case "release": Input.SetKey(Key(w[1]), false); break;
			// tap reaches the button's down and up handlers by reflection, with one world step
			// between them.
			case "tap":
				var button = Comp(Obj(w[1]), "tk2dButton");
				Invoke(button, "SimulateDown");
				World.Step();
				Invoke(button, "SimulateUp");
				break;
			case "click":
				if (!Obj(w[1]).GetComponent<UnityEngine.UI.Button>().Click()) Console.WriteLine("not clickable: " + w[1]);
				break;
			case "slide": Obj(w[1]).GetComponent<UnityEngine.UI.Slider>().value = F(w[2]); break;
			// touch is a swipe with no moves: Began and Ended at the same point.
			case "touch": Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[1]), F(w[2])), 0); break;
			case "swipe": Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), 4); break;
			case "call": Call(w); break;
			case "show": Show(Obj(w[1]), ""); break;
			case "scene":
				Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				foreach (var r in World.Roots) Console.WriteLine("  " + r.name + (r.activeSelf ? "" : " (inactive)"));
				break;
			default: throw new InvalidOperationException("unknown command " + w[0]);
		}
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }
	static float F(string s) { return float.Parse(s, Inv); }

	/// <summary>
	/// Tries GameObject.Find first, then the first object whose full path equals the given path or
	/// ends with it after a slash. For example, "Button" matches "Canvas/Panel/Button".
	/// </summary>
	static GameObject Obj(string path)
	{
		return GameObject.Find(path) ?? World.AllObjects().FirstOrDefault(g => { var p = Path(g); return p == path || p.EndsWith("/" + path); })
			?? throw new InvalidOperationException("no object " + path);
	}
	static string Path(GameObject g) { return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name; }

	static Component Comp(GameObject go, string type)
	{
		// Accepts the short or the namespace-qualified type name; the first matching component
		// wins.
		return go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type)
			?? throw new InvalidOperationException("no " + type + " on " + go.name);
	}
	static object Invoke(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	/// <summary>
	/// Runs moves + 2 steps, with Mouse0 held and the mouse position following the touch. For
	/// example, "swipe 0 0 100 0" gives Began at 0, Moved at 25, 50, 75 and 100, then Ended at 100.
	/// With moves 0 the loop never runs, so nothing divides by zero. The touch list is emptied at
	/// the end so later frames see no touch.
	/// </summary>
	static void Touch(Vector2 from, Vector2 to, int moves)
	{
		Input.mousePosition = from;
		Input.SetKey(KeyCode.Mouse0, true);
		Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
		World.Step();
		for (int i = 1; i <= moves; i++)
		{
			var p = Vector2.Lerp(from, to, i / (float)moves);
			Input.mousePosition = p;
			Input.SetTouches(new Touch { position = p, phase = TouchPhase.Moved });
			World.Step();
		}
		Input.SetKey(KeyCode.Mouse0, false);
		Input.SetTouches(new Touch { position = to, phase = TouchPhase.Ended });
		World.Step();
		Input.SetTouches();
	}

	/// <summary>
	/// Syntax is "call static Type.Method args…" or "call OBJECT Type.Method args…". The split is
	/// at the last dot, so a namespace stays in the type name. The first public method with the
	/// right argument count is taken, and a non-void result prints as "=&gt; value".
	/// </summary>
	static void Call(string[] w)
	{
		bool isStatic = w[1] == "static";
		var spec = w[2];
		int dot = spec.LastIndexOf('.');
		var typeName = spec.Substring(0, dot);
		var methodName = spec.Substring(dot + 1);
		var args = w.Skip(3).ToArray();
		object target = null;
		Type type;
		if (isStatic) type = SceneFile.FindType(typeName) ?? throw new InvalidOperationException("no type " + typeName);
		else { target = Comp(Obj(w[1]), typeName); type = target.GetType(); }
		var m = type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
			.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
			?? throw new InvalidOperationException("no method " + methodName + " with " + args.Length + " arguments");
		var values = m.GetParameters().Select((p, i) => Arg(args[i], p.ParameterType)).ToArray();
		var result = m.Invoke(target, values);
		if (m.ReturnType != typeof(void)) Console.WriteLine("=> " + (result ?? "null"));
	}
	/// <summary>
	/// Strings pass through unchanged, so "null" stays a string there. "null" gives null only for
	/// reference types. Enums parse by name; everything else converts with the invariant culture.
	/// </summary>
	static object Arg(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (s == "null" && !t.IsValueType) return null;
		if (t.IsEnum) return Enum.Parse(t, s);
		if (t == typeof(bool)) return bool.Parse(s);
		return Convert.ChangeType(s, t, Inv);
	}

	/// <summary>
	/// Prints the object's path, its state and its world position. Then it prints one line per
	/// component other than Transform, listing serialized fields, a few common properties when
	/// present, the current sprite name and the audio clip. Distinct drops exact repeats, such as a
	/// field and a property with the same name and value.
	/// </summary>
	static void Show(GameObject go, string indent)
	{
		Console.WriteLine(indent + Path(go) + (go.activeInHierarchy ? " active" : " inactive") + " position " + go.transform.position);
		foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			var parts = World.SerializedFields(c.GetType()).Select(f => f.Name + "=" + Fmt(f.GetValue(c))).ToList();
			foreach (var name in new[] { "enabled", "text", "color", "isPlaying", "value", "Value" })
			{
				var p = c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.CanRead) parts.Add(name + "=" + Fmt(p.GetValue(c)));
			}
			var def = c.GetType().GetMethod("GetCurrentSpriteDef");
			if (def != null) { var d = def.Invoke(c, null); parts.Add("sprite=" + Fmt(d?.GetType().GetField("name")?.GetValue(d))); }
			if (c is AudioSource a && a.clip != null) parts.Add("clip=" + a.clip.name);
			Console.WriteLine(indent + "  " + c.GetType().Name + ": " + string.Join(", ", parts.Distinct()));
		}
	}
	/// <summary>
	/// Destroyed Unity objects test false and print as "null". Floats keep up to three decimals,
	/// lists show their first 8 items then ", ...", and delegates and events print as "(calls)".
	/// </summary>
	static string Fmt(object v)
	{
		if (v == null) return "null";
		if (v is UnityEngine.Object o) return o ? o.name : "null";
		if (v is string s) return "\"" + s + "\"";
		if (v is float f) return f.ToString("0.###", Inv);
		if (v is System.Collections.IList l) return "[" + string.Join(", ", l.Cast<object>().Take(8).Select(Fmt)) + (l.Count > 8 ? ", ..." : "") + "]";
		if (v is Delegate || v is UnityEngine.Events.UnityEventBase) return "(calls)";
		return v.ToString();
	}
}
