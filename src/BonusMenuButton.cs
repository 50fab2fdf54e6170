/*
 * Touching a bonus menu entry moves the BonusController cursor to thisMenuIndex and plays the
 * cursor sound. A press on the entry that holds the cursor pushes circle. The controller comes
 * from the grandparent, so the button must stay two levels below it.
 */
using UnityEngine;

public class BonusMenuButton : MonoBehaviour
{
	[SerializeField]
	private int thisMenuIndex;
	private Scene.BonusMenu.BonusController bonusController;

	void Start()
	{
		bonusController = transform.parent.parent.GetComponent<Scene.BonusMenu.BonusController>();
		tk2dButton btn = this.GetComponent<tk2dButton>();
		btn.ButtonPressedEvent += this.PressedEvent;
		btn.ButtonDownEvent += DownEvent;
		btn.ButtonUpEvent += UpEvent;
	}
	private void PressedEvent(tk2dButton t)
	{
		if(bonusController.GetCursorIndex() == thisMenuIndex)
		{
            VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
		}
	}
	private void DownEvent(tk2dButton t)
	{
		// Once pushedOKButton is set, touches neither move the cursor nor play a sound.
		if(bonusController.pushedOKButton)
		{
			return;
		}
		bonusController.SetCursorIndex(thisMenuIndex);
		AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
	}
	private void UpEvent(tk2dButton t)
	{
	}
}
