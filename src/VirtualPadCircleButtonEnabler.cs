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
		VirtualPad_Canvas.instance.SetCircleButtonEnable(true);
	}
}
