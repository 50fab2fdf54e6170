/*
 * Turns album touch gestures into virtual Vita button pushes. Flicks map to the shoulder buttons
 * and Select. A touch release pushes Circle or Select three frames later, but only while
 * circleButtonisOn is set, which AlbumMenu_Gesture_SetTouchCircleEnable controls.
 */
using UnityEngine;
using System.Collections;

public class AlbumMenu_Gesture : GestrureEvents {

	GameObject globalBackButton;
	
	[System.NonSerialized]public bool circleButtonisOn;

	void Start () {
		globalBackButton = GameObject.Find("TK2D_BonusMenu_BackButton");
		// The mapping is mirrored: a left flick pushes the right shoulder, and a right flick
		// pushes the left shoulder.
		OnFlick_Left += () => { VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kRightShoulder); };
		OnFlick_Right += () => { VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kLeftShoulder); };
		OnFlick_Up += () => { VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kSelect); };
		OnTouch_Up += TouchUp;
	}
	 
	public void TouchUp() {
		// No push happens when the inherited eventFired flag is set.
		if (circleButtonisOn && !eventFired) StartCoroutine(TouchUp3FrameLater());
	}

	/// <summary>
	/// Reads the back button's state only after three frames have passed.
	/// </summary>
	IEnumerator TouchUp3FrameLater() {
		yield return null;
		yield return null;
		yield return null;
		// Looks the button up again in case it did not exist yet when Start ran.
		if (globalBackButton == null) globalBackButton = GameObject.Find("TK2D_BonusMenu_BackButton");
		// Circle when the bonus-menu back button is active, otherwise (also when it is not found) select.
		if (globalBackButton != null && globalBackButton.activeSelf) {
			VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
		}
		else {
			VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kSelect);
		}
	}
}
