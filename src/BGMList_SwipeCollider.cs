/*
 * Each frame enables the assigned 2D and 3D box colliders only while the matching list manager of
 * the BGMList is selecting. The program list is checked when isPorgramTable is set, and the song
 * list otherwise. Either collider may be left unassigned, and null ones are skipped.
 */
using UnityEngine;

public class BGMList_SwipeCollider : MonoBehaviour
{
  [SerializeField]
  private bool isPorgramTable;

  [SerializeField]
  private Scene.BonusMenu.BGMList bgmList;

  [SerializeField]
  private BoxCollider2D coll;

  [SerializeField]
  private BoxCollider coll3d;

  private void Update()
  {
    if(isPorgramTable)
    {
      if(bgmList.ProgramListManager.IsSelecting)
      {
        if(coll != null) coll.enabled = true;
        if(coll3d != null) coll3d.enabled = true;
      }else{
        if(coll != null) coll.enabled = false;
        if(coll3d != null) coll3d.enabled = false;
      }
    }else{
      if(bgmList.SongListManager.IsSelecting)
      {
        if(coll != null) coll.enabled = true;
        if(coll3d != null) coll3d.enabled = true;
      }else{
        if(coll != null) coll.enabled = false;
        if(coll3d != null) coll3d.enabled = false;
      }
    }
  }
}
