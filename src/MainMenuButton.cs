/*
 * Touching a main menu entry moves the UIMainMenu cursor to thisMenuIndex and plays the cursor
 * sound. A press on the entry holding the cursor pushes circle. ui_MainMenu must be assigned,
 * since Start does not look it up.
 */
using UnityEngine;
using Scene.MainMenu;

public class MainMenuButton : MonoBehaviour
{
  [SerializeField]
  private int thisMenuIndex;
  public UIMainMenu ui_MainMenu;
  private void Start()
	{
		tk2dButton btn = this.GetComponent<tk2dButton>();
		btn.ButtonPressedEvent += this.PressedEvent;
		btn.ButtonDownEvent += DownEvent;
		btn.ButtonUpEvent += UpEvent;
	}
	private void PressedEvent(tk2dButton t)
	{
		if(ui_MainMenu.GetCursorIndex() == thisMenuIndex)
		{
            VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
		}
	}
	private void DownEvent(tk2dButton t)
	{
		ui_MainMenu.SetCursorIndex(thisMenuIndex);
		AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
	}
	private void UpEvent(tk2dButton t)
	{
	}
}
