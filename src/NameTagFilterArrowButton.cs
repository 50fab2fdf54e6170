/*
 * Handles a tap on a left or right filter arrow in the name tag list. It first moves the list's
 * focus to the configured category, then simulates the matching shoulder button press.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;
using Scene.OptionMenu;
using DG.Tweening;
using UnityEngine.UI;

public class NameTagFilterArrowButton : MonoBehaviour {
	public NameTagListMenu nameTagListMenu;
	public NameTagListMenu.NameTagForcusOn forcusType;
	public bool left;

	IEnumerator Start(){
		GameObject obj;
		// Waits frame by frame for the tagged camera, which may appear after this object has
		// started.
		while( (obj = GameObject.FindWithTag("TK2D_Camera")) == null){
			yield return null;
		}
			
		transform.parent.GetComponent<Canvas>().worldCamera = obj.GetComponent<Camera>();
	}

	public void OnTap(){
		nameTagListMenu.name_tag_data_.SetForcusOn( forcusType );
		if(left){
			VitaButtonInput.Instance().PushButton( VitaButtonInput.ButtonFlag.kLeftShoulder );
		}
		else{
			VitaButtonInput.Instance().PushButton( VitaButtonInput.ButtonFlag.kRightShoulder );
		}
	}
}
