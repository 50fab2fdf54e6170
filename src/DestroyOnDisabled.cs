/*
 * Keeps its object across scene loads, then destroys it the first time it is disabled.
 */
using UnityEngine;

public class DestroyOnDisabled : MonoBehaviour
{
  void Start()
  {
    GameObject.DontDestroyOnLoad(gameObject);
  }
  void OnDisable ()
  {
    Destroy(gameObject);
	}
	
}
