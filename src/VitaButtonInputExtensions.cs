/// <summary>
/// The button checks the bonus screens call on VitaButtonInput: _DOWN is a press, _MOVEMENTCURSOR a press or a
/// repeat (cursor movement). The optional argument is an extra condition that must also hold. Calling one makes
/// sure the keys and pads are being fed in (VitaDeviceInputController).
/// </summary>
public static class VitaButtonInputExtensions
{
	/// <summary>
	/// Each _DOWN check passes its one button flag to Down, so the ten differ only in the flag they
	/// test; a caller adds its own guard through condition, such as CROSS_DOWN(!busy).
	/// </summary>
	public static bool CROSS_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kCross, condition ); }
	public static bool CIRCLE_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kCircle, condition ); }
	public static bool SQUARE_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kSquare, condition ); }
	public static bool TRIANGLE_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kTriangle, condition ); }
	public static bool SELECT_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kSelect, condition ); }
	public static bool START_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kStart, condition ); }
	public static bool RIGHT_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kRight, condition ); }
	public static bool LEFT_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kLeft, condition ); }
	public static bool RIGHTSHOULDER_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kRightShoulder, condition ); }
	public static bool LEFTSHOULDER_DOWN( this VitaButtonInput input, bool condition = true ) { return Down( input, VitaButtonInput.ButtonFlag.kLeftShoulder, condition ); }

	/// <summary>
	/// The _MOVEMENTCURSOR checks exist only for the four directions and the two shoulders, the
	/// buttons that move a cursor; they pass their flag to Cursor, which also accepts repeat
	/// frames.
	/// </summary>
	public static bool UP_MOVEMENTCURSOR( this VitaButtonInput input, bool condition = true ) { return Cursor( input, VitaButtonInput.ButtonFlag.kUp, condition ); }
	public static bool DOWN_MOVEMENTCURSOR( this VitaButtonInput input, bool condition = true ) { return Cursor( input, VitaButtonInput.ButtonFlag.kDown, condition ); }
	public static bool LEFT_MOVEMENTCURSOR( this VitaButtonInput input, bool condition = true ) { return Cursor( input, VitaButtonInput.ButtonFlag.kLeft, condition ); }
	public static bool RIGHT_MOVEMENTCURSOR( this VitaButtonInput input, bool condition = true ) { return Cursor( input, VitaButtonInput.ButtonFlag.kRight, condition ); }
	public static bool LEFTSHOULDER_MOVEMENTCURSOR( this VitaButtonInput input, bool condition = true ) { return Cursor( input, VitaButtonInput.ButtonFlag.kLeftShoulder, condition ); }
	public static bool RIGHTSHOULDER_MOVEMENTCURSOR( this VitaButtonInput input, bool condition = true ) { return Cursor( input, VitaButtonInput.ButtonFlag.kRightShoulder, condition ); }

	/// <summary>
	/// condition is tested first, and &amp;&amp; stops there, so a false condition returns false
	/// without calling IsButtonDown.
	/// </summary>
	static bool Down( VitaButtonInput input, VitaButtonInput.ButtonFlag flag, bool condition )
	{
		return condition && input.IsButtonDown( flag );
	}

	/// <summary>
	/// True on the frame of the press and on each frame IsButtonRepeat reports for the held button,
	/// so holding it keeps moving the cursor; a false condition returns false before either query
	/// runs.
	/// </summary>
	static bool Cursor( VitaButtonInput input, VitaButtonInput.ButtonFlag flag, bool condition )
	{
		return condition && ( input.IsButtonDown( flag ) || input.IsButtonRepeat( flag ) );
	}
}
