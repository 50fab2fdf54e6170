/*
 * When the linked map object runs its script, every character is set to full and the flashlight
 * battery is refilled to its maximum. A save window is then spawned in save mode.
 */
using System;
using UnityEngine;

public class CreateSaveWindow : MonoBehaviour
{
  [SerializeField]
  private MapObjectTarget_RunCScript mapObj;

  [SerializeField]
  private GameObject saveWindowPrefab;

  private void Start()
  {
    mapObj.action += new Action(LoadSaveWindowAdditive);
  }

  private void OnDestroy()
  {
    // A new delegate on the same method and target compares equal, so this removes the one added
    // in Start.
    mapObj.action -= new Action(LoadSaveWindowAdditive);
  }

  public void LoadSaveWindowAdditive()
  {
    Common common = Common.Instance();
    for(int num = 0; num < common.game_data.character_count; num++)
    {
      common.game_data.characters[num].SetFull();
    }
    common.game_data.flashlight_battery = common.game_data.max_flashlight_battery;

    // The prefab must carry a SaveLoadSceneManager, or GetComponent returns null.
    GameObject obj = Instantiate(saveWindowPrefab) as GameObject;
    obj.GetComponent<SaveLoadSceneManager>().SetMode(SaveLoadSceneManager.SaveLoadScene_Mode.Save);
  }
}
