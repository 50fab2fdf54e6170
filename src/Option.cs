/// <summary>
/// Which screen of the option menu has the input: the volume menu or one of its dialogs.
/// </summary>
public enum Option
{
	OptionMenu,
	VolumeSettingMenu,
	VolumeResetDialog,
	VolumeConfirmDialog,
	/// <summary>The save dialog under the name the volume menu sets it by; the dialog reads VolumeConfirmDialog.</summary>
	VolumeSettingConfirmDialog = VolumeConfirmDialog,
}
