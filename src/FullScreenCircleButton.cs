/*
 * A full-screen touch button that forwards presses through the base class only after the message
 * window exists. It disables the virtual pad's adventure inputs while alive and re-enables them
 * when destroyed. It destroys itself once the message window renderer has been seen enabled and
 * then becomes disabled.
 */
using UnityEngine;
using System.Collections;

public class FullScreenCircleButton : TK2DButtonEventToVitaButtonInput {

	private MeshRenderer messageWindowRenderer;
	private bool readyToDestroy;

	private IEnumerator Start () {
		base.Start();	
		// Waits frame by frame for the message window. Presses are ignored until the renderer is
		// cached.
		while (Adventure.AdventureSystem.Instance().messageWindow == null) { yield return null; }
		messageWindowRenderer = Adventure.AdventureSystem.Instance().messageWindow.GetComponent<MeshRenderer>();
		
		VirtualPad_Canvas.instance.SetAdventureInputsEnable(false);
	}
	
	private void OnDestroy()
	{
		VirtualPad_Canvas.instance.SetAdventureInputsEnable(true);
	}

	protected override void PressedEvent(tk2dButton t) {
		if (messageWindowRenderer == null) return;
		base.PressedEvent(t);
	}

	private void Update () {
		if (messageWindowRenderer == null) return;
		if (messageWindowRenderer.enabled){
			// The latch keeps a window that starts out hidden from triggering destruction
			// immediately.
			readyToDestroy = true;
		}
		if (readyToDestroy && !messageWindowRenderer.enabled){
			Destroy (this.gameObject);
		}
	}
}
