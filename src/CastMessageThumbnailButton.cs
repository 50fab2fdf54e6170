/*
 * Each thumbnail has a fixed row and column. Touching it moves the CastMessage cursor there and
 * plays the cursor sound, and a press on the thumbnail under the cursor pushes circle. CastMessage
 * is read from the fourth ancestor in Start.
 */
using UnityEngine;

public class CastMessageThumbnailButton : MonoBehaviour
{
  [SerializeField]
  private int rowIndex;

  [SerializeField]
  private int columnIndex;

  private Scene.BonusMenu.CastMessage castMessage;

  private void Start()
  {
    castMessage = transform.parent.parent.parent.parent.GetComponent<Scene.BonusMenu.CastMessage>();
    tk2dButton component = GetComponent<tk2dButton>();
    component.ButtonPressedEvent += PressedEvent;
    component.ButtonDownEvent += DownEvent;
    component.ButtonUpEvent += UpEvent;
  }

  private void PressedEvent(tk2dButton t)
  {
    // Both must match, so a thumbnail in the cursor's row but another column does nothing.
    if(castMessage.GetCursorRow() == rowIndex && castMessage.GetCursorColumn() == columnIndex)
    {
      VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
    }
  }

  private void DownEvent(tk2dButton t)
  {
    castMessage.SetCursor(rowIndex, columnIndex);
    AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
  }

  private void UpEvent(tk2dButton t)
  {
  }
}
