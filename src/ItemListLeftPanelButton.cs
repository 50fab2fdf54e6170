/*
 * Touching a left panel entry moves the UIItemList left-panel cursor to thisMenuIndex and plays
 * the cursor sound; press and release do nothing. itemList is public and is not looked up in
 * Start, so it must be assigned before any touch.
 */
using UnityEngine;

public class ItemListLeftPanelButton : MonoBehaviour
{
  [SerializeField]
  private int thisMenuIndex;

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
    // Allows the cursor move only when focus is 1 and no interruption is running.
    if(itemList.foucsId != 1 || itemList.IsInterrupting) return;
    itemList.SetCursorLeftPanel(thisMenuIndex);
    AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
  }

  private void UpEvent(tk2dButton t)
  {
  }
}
