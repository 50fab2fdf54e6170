/*
 * Holds one set of editable input bindings as a ScriptableObject asset. Each Vita button gets a
 * keyboard key and a joystick input, and each stick axis gets a negative key, a positive key and a
 * joystick axis, with the defaults shown.
 */
using UnityEngine;

public class VitaButtonInputEditorConfiguration : ScriptableObject
{
    public KeyCode left_shoulder_ = KeyCode.LeftShift;
    public KeyCode right_shoulder_ = KeyCode.KeypadEnter;
    public KeyCode left_ = KeyCode.A;
    public KeyCode up_ = KeyCode.W;
    public KeyCode right_ = KeyCode.D;
    public KeyCode down_ = KeyCode.S;
    public KeyCode square_ = KeyCode.Keypad4;
    public KeyCode triangle_ = KeyCode.Keypad8;
    /// <summary>
    /// The circle button defaults to the left mouse button, since Mouse0 is a mouse KeyCode.
    /// </summary>
    public KeyCode circle_ = KeyCode.Mouse0;
    public KeyCode cross_ = KeyCode.Keypad5;
    public KeyCode left_horizontal_negative_ = KeyCode.C;
    public KeyCode left_horizontal_positive_ = KeyCode.B;
    public KeyCode left_vertical_negative_ = KeyCode.F;
    public KeyCode left_vertical_positive_ = KeyCode.V;
    public KeyCode right_horizontal_negative_ = KeyCode.LeftArrow;
    public KeyCode right_horizontal_positive_ = KeyCode.RightArrow;
    /// <summary>
    /// For the right stick, the up arrow is the negative vertical direction and the down arrow the
    /// positive one; F and V play the same roles for the left stick.
    /// </summary>
    public KeyCode right_vertical_negative_ = KeyCode.UpArrow;
    public KeyCode right_vertical_positive_ = KeyCode.DownArrow;
    public KeyCode select_ = KeyCode.Keypad0;
    public KeyCode start_ = KeyCode.KeypadPeriod;

    /// <summary>
    /// The names given here must be defined as buttons or axes in the project's Input settings,
    /// since Unity's Input calls reject unknown names.
    /// </summary>
    public JoystickButton joystick_left_shoulder_ = new JoystickButton( "Editor Left Shoulder" );
    public JoystickButton joystick_right_shoulder_ = new JoystickButton( "Editor Right Shoulder" );
    /// <summary>
    /// The D-pad entries use the axis constructor: left and down count as pressed when their axis
    /// is negative, and up and right when it is positive.
    /// </summary>
    public JoystickButton joystick_left_ = new JoystickButton( "Editor Dleft", false );
    public JoystickButton joystick_up_ = new JoystickButton( "Editor Dup", true );
    public JoystickButton joystick_right_ = new JoystickButton( "Editor Dright", true );
    public JoystickButton joystick_down_ = new JoystickButton( "Editor Ddown", false );
    public JoystickButton joystick_square_ = new JoystickButton( "Editor Square" );
    public JoystickButton joystick_triangle_ = new JoystickButton( "Editor Triangle" );
    public JoystickButton joystick_circle_ = new JoystickButton( "Editor Circle" );
    public JoystickButton joystick_cross_ = new JoystickButton( "Editor Cross" );
    public JoystickAxis joystick_left_horizontal_ = new JoystickAxis( "Editor Left Stick Horizontal", false );
    public JoystickAxis joystick_left_vertical_ = new JoystickAxis( "Editor Left Stick Vertical", false );
    public JoystickAxis joystick_right_horizontal_ = new JoystickAxis( "Editor Right Stick Horizontal", false );
    public JoystickAxis joystick_right_vertical_ = new JoystickAxis( "Editor Right Stick Vertical", false );
    public JoystickButton joystick_select_ = new JoystickButton( "Editor Select" );
    public JoystickButton joystick_start_ = new JoystickButton( "Editor Start" );
}
