/*
 * Binds the parent Canvas to the camera tagged TK2D_Camera at start, and turns a back button press
 * into a cross push.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Scene.BonusMenu;

public class BackButton : MonoBehaviour
{
	private void Start()
	{
		// Needs a Canvas on the parent and a tagged camera object in the scene when Start runs.
		base.transform.parent.GetComponent<Canvas>().worldCamera = GameObject.FindWithTag("TK2D_Camera").GetComponent<Camera>();
	}

	public void BackButtonPressed()
	{
    VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCross);
	}
}
