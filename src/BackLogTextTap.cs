/*
 * A tapped backlog line sets the MessageLog key to its own index, then pushes a virtual Circle.
 */
using UnityEngine;

public class BackLogTextTap : MonoBehaviour {
	public int thisIndex;
	private MessageLog messageLog;

	void Start () {
		messageLog = transform.parent.parent.parent.GetComponent<MessageLog>();
		tk2dButton button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent += PressedEvent;
	}
	
	private void PressedEvent(tk2dButton t) {
		// The key is updated before the Circle push so that the action acts on this line.
		messageLog.UpdateKeyByIndex(thisIndex);
		VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
	}
}
