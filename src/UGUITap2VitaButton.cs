/*
 * Passes a UI tap on as the configured virtual button press. It first waits for the tagged camera
 * and sets it as the parent canvas's world camera.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UGUITap2VitaButton : MonoBehaviour {

	IEnumerator Start(){
		GameObject camera;

		canvas = transform.parent.GetComponent<Canvas>();
		while( (camera = GameObject.FindWithTag("TK2D_Camera")) == null){
			yield return null;
		}
		
		canvas.worldCamera = camera.GetComponent<Camera>();
	}

	public void OnTap(){
		VitaButtonInput.Instance().PushButton( buttonFlag );
	}

	public VitaButtonInput.ButtonFlag buttonFlag;
	Canvas canvas;

}
