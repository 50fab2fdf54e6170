/*
 * Waits one frame, then polls each frame for an object tagged TK2D_Camera that has a Camera, and
 * sets that camera as this tk2dButton's viewCamera.
 */
using UnityEngine;
using System.Collections;

public class SetCameraOnBattleButton : MonoBehaviour {
	
	private IEnumerator Start ()
	{
		yield return null;
		Camera camera = null;
		while (camera == null)
		{
			GameObject cameraObject = GameObject.FindWithTag("TK2D_Camera");
			if (cameraObject != null) camera = cameraObject.GetComponent<Camera>();
			// Yields only when no camera is found, so the loop exits in the same frame the camera
			// appears.
			if (camera == null) yield return null;
		}
		
		GetComponent<tk2dButton>().viewCamera = camera;
	}
}
