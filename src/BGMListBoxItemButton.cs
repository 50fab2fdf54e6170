/*
 * Turns touches on a row of either BGM list into virtual pad input. A touch-down pushes left for
 * the song list or right for the program list on VitaButtonInput. One frame later, if that list is
 * selecting, the row is selected by its sibling index. A full press pushes circle when this row is
 * the list's selected one. blockDownEvent ignores further touch-downs during that one-frame wait.
 */
using UnityEngine;
using System.Collections;

public class BGMListBoxItemButton : MonoBehaviour
{
	private const string bgmListName = "BGM List";
  private Scene.BonusMenu.BGMList bgmList;
  private bool blockDownEvent;
  private bool isSongListChild = true;

  /// <summary>
  /// Linear search over the parent's children gives this row's position, which is the index the
  /// BGMList uses; it returns -1 if the row is not found.
  /// </summary>
  private int ThisMenuIndex()
  {
    Transform parent = transform.parent;
    for(int cnt = 0; cnt < parent.childCount; cnt++)
    {
      if(parent.GetChild(cnt) == transform)
      {
        return cnt;
      }
    }
    return -1;
  }

	void Start()
	{
    // The BGMList is taken from the fifth ancestor, so the row must stay exactly five levels below
    // it.
    bgmList = transform.parent.parent.parent.parent.parent.GetComponent<Scene.BonusMenu.BGMList>();
		tk2dButton btn = this.GetComponent<tk2dButton>();
		btn.ButtonPressedEvent += this.PressedEvent;
		btn.ButtonDownEvent += DownEvent;

    // A row whose great-grandparent is named "BGM List" counts as a song list row; any other name
    // makes it a program list row.
    if(bgmListName == this.transform.parent.parent.parent.name)
    {
      isSongListChild = true;
    }else{
      isSongListChild = false;
    }
	}
	private void PressedEvent(tk2dButton t)
	{
    // The list index is compared with this row's position, so reordering siblings changes which
    // row confirms.
    if(bgmList.GetSelectedItemListIndex(isSongListChild) == ThisMenuIndex())
    {
      VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
    }
		return;
	}
	private void DownEvent(tk2dButton t)
	{
    if(blockDownEvent)
    {
      return;
    }
		if(isSongListChild)
		{
      VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kLeft);
			StartCoroutine(OneFrameLater_BGMList());
		}else{
      VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kRight);
			StartCoroutine(OneFrameLater_PRGList());
		}
	}
	private IEnumerator OneFrameLater_BGMList()
	{
		blockDownEvent = true;
		// Waiting one frame lets the pushed left or right be handled before IsSelecting is
		// checked.
		yield return null;
		if(bgmList.SongListManager.IsSelecting)
		{
	    bgmList.SelectionByIndex(ThisMenuIndex());
		}
		blockDownEvent = false;
	}
	private IEnumerator OneFrameLater_PRGList()
	{
		blockDownEvent = true;
		yield return null;
		if(bgmList.ProgramListManager.IsSelecting)
		{
	    bgmList.SelectionByIndex(ThisMenuIndex());
		}
		blockDownEvent = false;
	}
}
