/*
 * Sets the gesture's circleButtonisOn while this object is enabled and clears it when the object
 * is disabled.
 */
using UnityEngine;

public class AlbumMenu_Gesture_SetTouchCircleEnable : MonoBehaviour {

	public AlbumMenu_Gesture albumGesture;
	
	void OnEnable () {
		albumGesture.circleButtonisOn = true;
	}
	
	void OnDisable () {
		// The gesture may already be destroyed when this object is disabled.
		if (albumGesture != null) albumGesture.circleButtonisOn = false;
	}
}
