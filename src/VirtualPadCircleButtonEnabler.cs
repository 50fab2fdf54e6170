using UnityEngine;

/// <summary>
/// Skips the first enable/disable pair, then hides the circle button while this object is active
/// and shows it again when it is deactivated.
/// </summary>
public class VirtualPadCircleButtonEnabler : MonoBehaviour
{
	private bool thruOneTime = true;

	private void OnEnable()
	{
		if (thruOneTime)
		{
			return;
		}
		VirtualPad_Canvas.instance.SetCircleButtonEnable(false);
	}

	private void OnDisable()
	{
		if (thruOneTime)
		{
			thruOneTime = false;
			return;
		}
		// The canvas may be gone already, at quit or before it was ever made.
		if (VirtualPad_Canvas.instance != null) VirtualPad_Canvas.instance.SetCircleButtonEnable(true);
	}
}
