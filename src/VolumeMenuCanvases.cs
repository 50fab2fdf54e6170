/*
 * Keeps a list of canvases that can be shown or hidden together through the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class VolumeMenuCanvases : MonoBehaviour {
	public static VolumeMenuCanvases instance;

	List<Canvas> canvases = new List<Canvas>();

	void Awake(){
		// The most recent Awake takes over the static reference.
		instance = this;
	}

	public void AddCanvas(Canvas c){
		canvases.Add( c );
	}

	public void SetEnableAll(bool enable){
		for(int i = 0; i < canvases.Count; i++){
			canvases[i].enabled = enable;
		}
	}
}
