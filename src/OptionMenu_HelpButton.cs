/*
 * Pressing the button plays the decide sound and calls OnPressedHelpButton on the assigned
 * OptionMenu. PressedEvent is virtual, so a subclass can change the response, while Start
 * subscribes whichever override exists.
 */
using UnityEngine;
using Scene.OptionMenu;

public class OptionMenu_HelpButton : MonoBehaviour
{
  [SerializeField]
  private Scene.OptionMenu.OptionMenu optionMenu;

  protected void Start()
  {
    tk2dButton component = GetComponent<tk2dButton>();
    component.ButtonPressedEvent += PressedEvent;
  }

  protected virtual void PressedEvent(tk2dButton t)
  {
    AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kDecide);
    optionMenu.OnPressedHelpButton();
  }
}
