/*
 * Turns holding an up or down touch button into repeated virtual key presses.
 */
using UnityEngine;

public class TK2DArrowKey : MonoBehaviour {

	public bool isArrowTop;

	protected bool holding;

	protected void Start(){
		tk2dButton button = GetComponent<tk2dButton>();
		button.ButtonDownEvent += DownEvent;
		button.ButtonUpEvent += UpEvent;

	}

	protected void UpEvent(tk2dButton t){
		holding = false;
	}

	protected void DownEvent(tk2dButton t){
		holding = true;
	}

	/// <summary>
	/// While the button is held, one press is pushed every frame, so the key repeats at frame rate
	/// until release.
	/// </summary>
	protected void Update(){
		if(holding){
			if(isArrowTop){
				VitaButtonInput.Instance().PushButton( VitaButtonInput.ButtonFlag.kUp );
			}
			else{
				VitaButtonInput.Instance().PushButton( VitaButtonInput.ButtonFlag.kDown );
			}
		}
	}

}
