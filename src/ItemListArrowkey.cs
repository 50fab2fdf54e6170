/*
 * Lets the arrow keys act only while the item list's foucsId is 1 and no interruption is running.
 */
using UnityEngine;

public class ItemListArrowkey : TK2DArrowKey
{
  public UIItemList itemList;

  private void Start()
  {
    base.Start();
  }

  private void Update()
  {
    // Skipping base.Update here is what blocks arrow input.
    if(itemList.foucsId != 1 || itemList.IsInterrupting)
    {
      return;
    }
    base.Update();
  }
}
