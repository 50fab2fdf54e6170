using System;

/// <summary>
/// Button events with the button's flag, from VitaButtonInput's state each frame (raised by
/// VitaDeviceInputController's driver): OnButton on each press and auto-repeat of a held button (cursor movement),
/// OnButtonDown once per button pressed.
/// </summary>
public static class DeviceInputController
{
	static Action<VitaButtonInput.ButtonFlag> on_button_, on_button_down_;

	public static event Action<VitaButtonInput.ButtonFlag> OnButton { add { VitaDeviceInputController.Prepare(); on_button_ += value; } remove { on_button_ -= value; } }
	public static event Action<VitaButtonInput.ButtonFlag> OnButtonDown { add { VitaDeviceInputController.Prepare(); on_button_down_ += value; } remove { on_button_down_ -= value; } }

	internal static void Raise( VitaButtonInput input )
	{
		for( int button_no = 0; button_no < (int)VitaButtonInput.Button.kMax; ++button_no )
		{
			var flag = (VitaButtonInput.ButtonFlag)( 1 << button_no );
			if( ( input.IsButtonDown( flag ) || input.IsButtonRepeat( flag ) ) && on_button_ != null ) on_button_( flag );
			if( input.IsButtonDown( flag ) && on_button_down_ != null ) on_button_down_( flag );
		}
	}
}
