/*
 * Touching a right panel cell moves the UIItemList right-panel cursor to its row and column and
 * plays the cursor sound. Unlike the left panel buttons, it does not check focus or interruption,
 * and press and release do nothing.
 */
using UnityEngine;

public class ItemListRightPanelButton : MonoBehaviour
{
  [SerializeField]
  private int rowIndex;

  [SerializeField]
  private int columnIndex;

  public UIItemList itemList;

  private void Start()
  {
    tk2dButton component = GetComponent<tk2dButton>();
    component.ButtonPressedEvent += PressedEvent;
    component.ButtonDownEvent += DownEvent;
    component.ButtonUpEvent += UpEvent;
  }

  private void PressedEvent(tk2dButton t)
  {
  }

  private void DownEvent(tk2dButton t)
  {
    itemList.SetCursorRightPanel(rowIndex, columnIndex);
    AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
  }

  private void UpEvent(tk2dButton t)
  {
  }
}
