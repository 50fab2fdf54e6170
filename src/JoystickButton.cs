/*
 * Maps one logical button, or one signed axis, to Unity's legacy Input API, so a binding can be a
 * key, a named button or one direction of a named axis. Both classes are serializable with public
 * fields, so bindings can be set in the inspector. Get reads the current frame's state according
 * to mode_.
 */
using UnityEngine;

[System.Serializable]
public class JoystickButton
{
    public enum Mode
    {
        None,
        KeyCode,
        Button,
        Axis,
    }

    /// <summary>
    /// Stays at None after the parameterless constructor, and Get then returns false.
    /// </summary>
    public Mode mode_;

    public JoyStickKeyCode key_code_ = JoyStickKeyCode.None;
    public string button_neme_ = string.Empty;
    public string axis_name_ = string.Empty;
    public bool axis_sign_ = false;

    public JoystickButton()
    {
    }

    public JoystickButton(JoyStickKeyCode key_code)
    {
        mode_ = Mode.KeyCode;
        key_code_ = key_code;
    }

    public JoystickButton(string button_neme)
    {
        mode_ = Mode.Button;
        button_neme_ = button_neme;
    }

    /// <summary>
    /// A string with a bool selects Axis mode, while a string alone selects Button mode.
    /// </summary>
    public JoystickButton(string axis_name, bool axis_sign)
    {
        mode_ = Mode.Axis;
        axis_name_ = axis_name;
        axis_sign_ = axis_sign;
    }

    public bool Get()
    {
        bool result = false;

        if( mode_ == Mode.KeyCode )
        {
            // The cast is numeric, so each JoyStickKeyCode value must equal the KeyCode it stands
            // for.
            result = Input.GetKey( (KeyCode)key_code_ );
        }
        else if( mode_ == Mode.Button )
        {
            result = Input.GetButton( button_neme_ );
        }
        else if( mode_ == Mode.Axis )
        {
            // An axis reading of exactly zero never counts as pressed; with axis_sign_ false, a
            // reading of -0.3 is pressed and 0.3 is not.
            if( axis_sign_ == true )
            {
                result = ( Input.GetAxis( axis_name_ ) > 0.0f );
            }
            else
            {
                result = ( Input.GetAxis( axis_name_ ) < 0.0f );
            }
        }

        return result;
    }
}

[System.Serializable]
public class JoystickAxis
{
    public enum Mode
    {
        None,
        KeyCode,
        Button,
        Axis,
    }

    public Mode mode_;
    public JoyStickKeyCode key_code_positive_ = JoyStickKeyCode.None;
    public JoyStickKeyCode key_code_negative_ = JoyStickKeyCode.None;
    public string button_name_positive_ = string.Empty;
    public string button_name_negative_ = string.Empty;
    public string axis_name_ = string.Empty;
    public bool invserse_sign_ = false;

    /// <summary>
    /// Leaves mode_ at None, for which Get returns 0.
    /// </summary>
    public JoystickAxis()
    {
    }

    public JoystickAxis( JoyStickKeyCode key_code_positive, JoyStickKeyCode key_code_negative )
    {
        mode_ = Mode.KeyCode;
        key_code_positive_ = key_code_positive;
        key_code_negative_ = key_code_negative;
    }

    public JoystickAxis(string button_name_positive, string button_name_negative)
    {
        mode_ = Mode.Button;
        button_name_positive_ = button_name_positive;
        button_name_negative_ = button_name_negative;
    }

    public JoystickAxis(string axis_name, bool invserse_sign)
    {
        mode_ = Mode.Axis;
        axis_name_ = axis_name;
		invserse_sign_ = invserse_sign;
    }

    /// <summary>
    /// The digital modes give -1, 0 or 1; pressing both sides or neither gives 0, so the positive
    /// and negative inputs cancel.
    /// </summary>
    public float Get()
    {
        float result = 0.0f;

        if( mode_ == Mode.KeyCode )
        {
            bool positive = Input.GetKey( (KeyCode)key_code_positive_ );
            bool negative = Input.GetKey( (KeyCode)key_code_negative_ );
            if( positive != negative )
            {
                if( positive == true )
                {
                    result = 1.0f;
                }
                else
                {
                    result = -1.0f;
                }
            }
        }
        else if( mode_ == Mode.Button )
        {
            bool positive = Input.GetButton( button_name_positive_ );
            bool negative = Input.GetButton( button_name_negative_ );
            if( positive != negative )
            {
                if( positive == true )
                {
                    result = 1.0f;
                }
                else
                {
                    result = -1.0f;
                }
            }
        }
        else if( mode_ == Mode.Axis )
        {
            // Axis mode passes the analog reading through unchanged apart from the optional
            // negation, e.g. 0.4 becomes -0.4 when invserse_sign_ is set.
            result = Input.GetAxis( axis_name_ );

            if( invserse_sign_ == true )
            {
                result *= -1.0f;
            }
        }

        return result;
    }
}
