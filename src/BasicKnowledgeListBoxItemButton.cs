/*
 * A touch-down selects the row at thisMenuIndex in the BasicKnowledge on the fifth ancestor. A
 * full press pushes circle only if that index is the selected one. The index is set by hand for
 * each row rather than taken from the sibling order.
 */
using UnityEngine;

public class BasicKnowledgeListBoxItemButton : MonoBehaviour
{
  public int thisMenuIndex;
  private Scene.BonusMenu.BasicKnowledge basicKnowledge;
  
	void Start()
	{
    basicKnowledge = transform.parent.parent.parent.parent.parent.GetComponent<Scene.BonusMenu.BasicKnowledge>();
		tk2dButton btn = this.GetComponent<tk2dButton>();
		btn.ButtonPressedEvent += this.PressedEvent;
		btn.ButtonDownEvent += DownEvent;
	}
	private void PressedEvent(tk2dButton t)
	{
		if(basicKnowledge.GetSelectedItemListIndex() == thisMenuIndex)
		{
      VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
		}
	}
	private void DownEvent(tk2dButton t)
	{
		// Selection happens at once on touch-down, with no one-frame delay or blocking flag.
		basicKnowledge.SelectionByIndex(thisMenuIndex);
	}
}
