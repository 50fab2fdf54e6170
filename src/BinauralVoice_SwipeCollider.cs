/*
 * Each frame turns the assigned 2D and 3D box colliders on only while the chosen BinauralVoice
 * list is selecting. The program voice list is used when isPorgramTable is set, and the voice list
 * otherwise. A collider left unassigned is skipped.
 */
using UnityEngine;

public class BinauralVoice_SwipeCollider : MonoBehaviour
{
  [SerializeField]
  private bool isPorgramTable;

  [SerializeField]
  private Scene.BonusMenu.BinauralVoice binauralVoice;

  [SerializeField]
  private BoxCollider2D coll;

  [SerializeField]
  private BoxCollider coll3d;

  private void Update()
  {
    if(isPorgramTable)
    {
      if(binauralVoice.ProgramVoiceListManager.IsSelecting)
      {
        if(coll != null) coll.enabled = true;
        if(coll3d != null) coll3d.enabled = true;
      }else{
        if(coll != null) coll.enabled = false;
        if(coll3d != null) coll3d.enabled = false;
      }
    }else{
      if(binauralVoice.VoiceListManager.IsSelecting)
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
