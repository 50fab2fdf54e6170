/*
 * Adds this object's Canvas to the static VolumeMenuCanvases list in Start.
 */
using UnityEngine;

public class VolumeMenu_AddThisCanvas2List : MonoBehaviour {
	Canvas canvas;

	void Start(){
		canvas = GetComponent<Canvas>();
		VolumeMenuCanvases.instance.AddCanvas( canvas );
	}
}
