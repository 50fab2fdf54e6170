/*
 * Turns touches on a row of the voice list or the program voice list into virtual pad input. A
 * touch-down pushes left for the voice list and right for the other list. One frame later, if that
 * list's manager is selecting, the row is selected by its sibling index. A full press pushes
 * circle when this row is already selected. blockDownEvent drops further touch-downs during the
 * wait.
 */
using UnityEngine;
using System.Collections;

public class BinauralVoice_ListBoxItemButton : MonoBehaviour
{
	private const string voiceListName = "Voice List";
  private Scene.BonusMenu.BinauralVoice binauralVoice;
  private bool blockDownEvent;
  private bool isSongListChild = true;

  /// <summary>
  /// Linear search over the parent's children gives this row's position, which is the index passed
  /// to BinauralVoice; it returns -1 if the row is not found.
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
    // BinauralVoice is read from the fifth ancestor, so the hierarchy depth must stay the same.
    binauralVoice = transform.parent.parent.parent.parent.parent.GetComponent<Scene.BonusMenu.BinauralVoice>();
		tk2dButton btn = this.GetComponent<tk2dButton>();
		btn.ButtonPressedEvent += this.PressedEvent;
		btn.ButtonDownEvent += DownEvent;

    // Only a great-grandparent named "Voice List" marks a voice list row; any other name means a
    // program voice row.
    if(voiceListName == this.transform.parent.parent.parent.name)
    {
      isSongListChild = true;
    }else{
      isSongListChild = false;
    }
	}
	private void PressedEvent(tk2dButton t)
	{
    // isSongListChild picks which list's selected index is compared with this row.
    if(binauralVoice.GetSelectedItemListIndex(isSongListChild) == ThisMenuIndex())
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
			StartCoroutine(OneFrameLater_VoiceList());
		}else{
      VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kRight);
			StartCoroutine(OneFrameLater_PRGList());
		}
	}
	private IEnumerator OneFrameLater_VoiceList()
	{
		blockDownEvent = true;
		// One frame lets the pushed direction switch lists before IsSelecting is read.
		yield return null;
		if(binauralVoice.VoiceListManager.IsSelecting)
		{
	    binauralVoice.SelectionByIndex(ThisMenuIndex());
		}
		blockDownEvent = false;
	}
	private IEnumerator OneFrameLater_PRGList()
	{
		blockDownEvent = true;
		yield return null;
		if(binauralVoice.ProgramVoiceListManager.IsSelecting)
		{
	    binauralVoice.SelectionByIndex(ThisMenuIndex());
		}
		blockDownEvent = false;
	}
}
