/*
 * While this object is enabled, every collider under mainMenu is switched off, and the same
 * colliders are switched back on when it is disabled.
 */
using UnityEngine;

public class BGMList_ResetMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject mainMenu;

  private Collider[] colliders;
  private void OnEnable()
	{
    colliders = mainMenu.GetComponentsInChildren<Collider>();
    for(int cnt = 0; cnt < colliders.Length;cnt++)
    {
      colliders[cnt].enabled = false;
    }
	}

	private void OnDisable()
	{
    // Uses the array cached in OnEnable, so colliders added under mainMenu since then are left
    // untouched.
    for(int cnt = 0; cnt < colliders.Length;cnt++)
    {
      colliders[cnt].enabled = true;
    }
	}
}
