using UnityEngine;

/// <summary>
/// The joystick key codes a JoystickButton/JoystickAxis can name in the mapping asset. Each value is
/// the KeyCode of the same name, so a cast hands it to Input.GetKey.
/// </summary>
public enum JoyStickKeyCode
{
	None			= KeyCode.None,
	JoystickButton0	= KeyCode.JoystickButton0,
	JoystickButton1	= KeyCode.JoystickButton1,
	JoystickButton2	= KeyCode.JoystickButton2,
	JoystickButton3	= KeyCode.JoystickButton3,
	JoystickButton4	= KeyCode.JoystickButton4,
	JoystickButton5	= KeyCode.JoystickButton5,
	JoystickButton6	= KeyCode.JoystickButton6,
	JoystickButton7	= KeyCode.JoystickButton7,
	JoystickButton8	= KeyCode.JoystickButton8,
	JoystickButton9	= KeyCode.JoystickButton9,
	JoystickButton10	= KeyCode.JoystickButton10,
	JoystickButton11	= KeyCode.JoystickButton11,
	JoystickButton12	= KeyCode.JoystickButton12,
	JoystickButton13	= KeyCode.JoystickButton13,
	JoystickButton14	= KeyCode.JoystickButton14,
	JoystickButton15	= KeyCode.JoystickButton15,
	JoystickButton16	= KeyCode.JoystickButton16,
	JoystickButton17	= KeyCode.JoystickButton17,
	JoystickButton18	= KeyCode.JoystickButton18,
	JoystickButton19	= KeyCode.JoystickButton19,
}
