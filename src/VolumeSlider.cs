/*
 * Slider handler that gives its parent canvas the tagged camera, adds that canvas to the volume
 * canvas list, and passes slider values to the volume menu.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class VolumeSlider : MonoBehaviour {
	public Scene.OptionMenu.VolumeSettingMenu volumeMenu;
	 public int thisIndex;



	IEnumerator Start(){
		GameObject camera;

		canvas = transform.parent.GetComponent<Canvas>();
		while( (camera = GameObject.FindWithTag("TK2D_Camera")) == null){
			yield return null;
		}
		
		canvas.worldCamera = camera.GetComponent<Camera>();
		VolumeMenuCanvases.instance.AddCanvas( canvas );
	}
	Canvas canvas;
	/// <summary>
	/// Sends its own index with the new value, so one menu method can serve every slider.
	/// </summary>
	public void ValueChange(float v){
		volumeMenu.UpdateVolumebyImmidiateValue(thisIndex, v);
	}
}
