using System;
using UnityEngine;

/// <summary>
/// Feeds the keyboard and pad mapping (VitaButtonInputEditorConfiguration) into VitaButtonInput every frame and
/// raises per-button events from its state. The first use of an event or of VitaButtonInput creates a hidden driver object kept across
/// scene loads (and again when it was destroyed), so nothing else has to start it.
/// </summary>
public static class VitaDeviceInputController
{
	/// <summary>VitaButtonInput's starting repeat counts, in seconds.</summary>
	public const float DefaultButtonRepeatStart = 0.5f;
	public const float DefaultButtonRepeatSpan = 0.1f;

	static Driver driver_;
	static Action circle_down_, cross_down_, start_down_, left_down_, left_repeat_, left_up_, right_down_, right_repeat_, right_up_;

	public static event Action OnkCircleButtonEDown { add { Prepare(); circle_down_ += value; } remove { circle_down_ -= value; } }
	public static event Action OnkCrossButtonEDown { add { Prepare(); cross_down_ += value; } remove { cross_down_ -= value; } }
	public static event Action OnkStartButtonEDown { add { Prepare(); start_down_ += value; } remove { start_down_ -= value; } }
	public static event Action OnkLeftButtonEDown { add { Prepare(); left_down_ += value; } remove { left_down_ -= value; } }
	public static event Action OnkLeftButtonERepeat { add { Prepare(); left_repeat_ += value; } remove { left_repeat_ -= value; } }
	public static event Action OnkLeftButtonEUp { add { Prepare(); left_up_ += value; } remove { left_up_ -= value; } }
	public static event Action OnkRightButtonEDown { add { Prepare(); right_down_ += value; } remove { right_down_ -= value; } }
	public static event Action OnkRightButtonERepeat { add { Prepare(); right_repeat_ += value; } remove { right_repeat_ -= value; } }
	public static event Action OnkRightButtonEUp { add { Prepare(); right_up_ += value; } remove { right_up_ -= value; } }

	/// <summary>VitaButtonInput's repeat counts (seconds): the delay of the first repeat after a press, then the span.</summary>
	public static float ButtonRepeatStartCount
	{
		get { return VitaButtonInput.Instance().button_repeat_start_count; }
		set { VitaButtonInput.Instance().button_repeat_start_count = value; }
	}
	public static float ButtonRepeatSpanCount
	{
		get { return VitaButtonInput.Instance().button_repeat_span_count; }
		set { VitaButtonInput.Instance().button_repeat_span_count = value; }
	}

	/// <summary>
	/// Makes the driver if there is none, then VitaButtonInput if there is none: made in that order, the driver's
	/// Update pushes the buttons ahead of VitaButtonInput.Update in the same frame.
	/// </summary>
	internal static void Prepare()
	{
		if( driver_ != null ) return;
		GameObject game_object = new GameObject( "VitaDeviceInputController" );
		UnityEngine.Object.DontDestroyOnLoad( game_object );
		driver_ = game_object.AddComponent<Driver>();
		VitaButtonInput.Instance();
	}

	static void Raise( Action action, bool condition )
	{
		if( condition && action != null ) action();
	}

	class Driver : MonoBehaviour
	{
		const float kStickThreshold = 0.5f;
		VitaButtonInputEditorConfiguration config_;

		void Awake()
		{
			config_ = ScriptableObject.CreateInstance<VitaButtonInputEditorConfiguration>();
		}

		void Update()
		{
			var c = config_;
			var input = VitaButtonInput.Instance();
			var f = VitaButtonInput.ButtonFlag.kNone;
			if( Get( c.left_shoulder_, c.joystick_left_shoulder_ ) ) f |= VitaButtonInput.ButtonFlag.kLeftShoulder;
			if( Get( c.right_shoulder_, c.joystick_right_shoulder_ ) ) f |= VitaButtonInput.ButtonFlag.kRightShoulder;
			if( Get( c.square_, c.joystick_square_ ) ) f |= VitaButtonInput.ButtonFlag.kSquare;
			if( Get( c.triangle_, c.joystick_triangle_ ) ) f |= VitaButtonInput.ButtonFlag.kTriangle;
			if( Get( c.circle_, c.joystick_circle_ ) ) f |= VitaButtonInput.ButtonFlag.kCircle;
			if( Get( c.cross_, c.joystick_cross_ ) ) f |= VitaButtonInput.ButtonFlag.kCross;
			if( Get( c.select_, c.joystick_select_ ) ) f |= VitaButtonInput.ButtonFlag.kSelect;
			if( Get( c.start_, c.joystick_start_ ) ) f |= VitaButtonInput.ButtonFlag.kStart;
			// Opposite directions held together cancel, as on the console's pad.
			f |= Pair( Get( c.left_, c.joystick_left_ ), Get( c.right_, c.joystick_right_ ), VitaButtonInput.ButtonFlag.kLeft, VitaButtonInput.ButtonFlag.kRight );
			f |= Pair( Get( c.up_, c.joystick_up_ ), Get( c.down_, c.joystick_down_ ), VitaButtonInput.ButtonFlag.kUp, VitaButtonInput.ButtonFlag.kDown );

			// Sticks: negative is left and up (the keys map up to the negative vertical side).
			input.left_stick_.Set( Axis( c.left_horizontal_positive_, c.left_horizontal_negative_, c.joystick_left_horizontal_ ),
				Axis( c.left_vertical_positive_, c.left_vertical_negative_, c.joystick_left_vertical_ ) );
			input.right_stick_.Set( Axis( c.right_horizontal_positive_, c.right_horizontal_negative_, c.joystick_right_horizontal_ ),
				Axis( c.right_vertical_positive_, c.right_vertical_negative_, c.joystick_right_vertical_ ) );
			f |= Stick( input.left_stick_, VitaButtonInput.ButtonFlag.kLSLeft, VitaButtonInput.ButtonFlag.kLSRight, VitaButtonInput.ButtonFlag.kLSUp, VitaButtonInput.ButtonFlag.kLSDown );
			f |= Stick( input.right_stick_, VitaButtonInput.ButtonFlag.kRSLeft, VitaButtonInput.ButtonFlag.kRSRight, VitaButtonInput.ButtonFlag.kRSUp, VitaButtonInput.ButtonFlag.kRSDown );

			input.PushButton( f );
		}

		// Runs after every Update, so VitaButtonInput has turned this frame's pushes into its state.
		void LateUpdate()
		{
			var input = VitaButtonInput.Instance();
			Raise( circle_down_, input.IsButtonDown( VitaButtonInput.ButtonFlag.kCircle ) );
			Raise( cross_down_, input.IsButtonDown( VitaButtonInput.ButtonFlag.kCross ) );
			Raise( start_down_, input.IsButtonDown( VitaButtonInput.ButtonFlag.kStart ) );
			Raise( left_down_, input.IsButtonDown( VitaButtonInput.ButtonFlag.kLeft ) );
			Raise( left_repeat_, input.IsButtonRepeat( VitaButtonInput.ButtonFlag.kLeft ) );
			Raise( left_up_, input.IsButtonUp( VitaButtonInput.ButtonFlag.kLeft ) );
			Raise( right_down_, input.IsButtonDown( VitaButtonInput.ButtonFlag.kRight ) );
			Raise( right_repeat_, input.IsButtonRepeat( VitaButtonInput.ButtonFlag.kRight ) );
			Raise( right_up_, input.IsButtonUp( VitaButtonInput.ButtonFlag.kRight ) );
			DeviceInputController.Raise( input );
		}

		static bool Get( KeyCode key, JoystickButton pad )
		{
			return Input.GetKey( key ) || pad.Get();
		}

		static VitaButtonInput.ButtonFlag Pair( bool negative, bool positive, VitaButtonInput.ButtonFlag n, VitaButtonInput.ButtonFlag p )
		{
			return negative == positive ? VitaButtonInput.ButtonFlag.kNone : negative ? n : p;
		}

		static float Axis( KeyCode positive, KeyCode negative, JoystickAxis pad )
		{
			float keys = ( Input.GetKey( positive ) ? 1.0f : 0.0f ) - ( Input.GetKey( negative ) ? 1.0f : 0.0f );
			return Mathf.Clamp( keys + pad.Get(), -1.0f, 1.0f );
		}

		static VitaButtonInput.ButtonFlag Stick( Vector2 v, VitaButtonInput.ButtonFlag left, VitaButtonInput.ButtonFlag right, VitaButtonInput.ButtonFlag up, VitaButtonInput.ButtonFlag down )
		{
			return Pair( v.x <= -kStickThreshold, v.x >= kStickThreshold, left, right ) | Pair( v.y <= -kStickThreshold, v.y >= kStickThreshold, up, down );
		}
	}
}
