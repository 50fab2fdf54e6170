// Stand-in for Unity's Input: the host sets keys, buttons, axes, mouse and touches between frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held_ = new HashSet<KeyCode>(), last_ = new HashSet<KeyCode>(), down_ = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons_ = new HashSet<string>();
		static readonly Dictionary<string, float> axes_ = new Dictionary<string, float>();
		static Touch[] touches_ = new Touch[0];

		public static Vector3 mousePosition;
		public static bool GetKey(KeyCode k) { return held_.Contains(k); }
		public static bool GetMouseButtonDown(int b) { return down_.Contains(KeyCode.Mouse0 + b); }
		public static bool GetButton(string name) { return buttons_.Contains(name); }
		/// <summary>
		/// Returns the value last given to SetAxis, or 0 for a name never set, with none of the
		/// smoothing or sensitivity that Unity's input manager applies.
		/// </summary>
		public static float GetAxis(string name) { return axes_.TryGetValue(name, out var v) ? v : 0f; }
		public static int touchCount { get { return touches_.Length; } }
		public static Touch[] touches { get { return touches_; } }

		// host side (not Unity API)
		public static void SetKey(KeyCode k, bool down) { if (down) held_.Add(k); else held_.Remove(k); }
		public static void SetButton(string name, bool down) { if (down) buttons_.Add(name); else buttons_.Remove(name); }
		public static void SetAxis(string name, float value) { axes_[name] = value; }
		public static void SetTouches(params Touch[] touches) { touches_ = touches ?? new Touch[0]; }
		internal static void BeginFrame()
		{
			down_.Clear();
			foreach (var k in held_) if (!last_.Contains(k)) down_.Add(k);
			last_.Clear(); last_.UnionWith(held_);
		}
		internal static void Reset()
		{
			held_.Clear(); last_.Clear(); down_.Clear(); buttons_.Clear(); axes_.Clear();
			touches_ = new Touch[0]; mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19,
	}
}
