/*
 * Covers showing and hiding canvasItems with fades of blackScreen. On start it fades to black,
 * shows the items, fades back to clear and then lets raycasts pass. The back button plays the
 * cancel sound, runs the same steps in reverse and destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class HelpWindow : MonoBehaviour
{
  [SerializeField]
  private Image blackScreen;

  [SerializeField]
  private GameObject canvasItems;

  private IEnumerator Start()
  {
    canvasItems.SetActive(false);
    blackScreen.color = Color.clear;
    blackScreen.DOColor(Color.black, 0.3f);
    // Waits the tween's 0.3 s of real time so the items appear once the screen is black.
    yield return new WaitForSecondsRealtime(0.3f);
    canvasItems.SetActive(true);
    blackScreen.color = Color.black;
    blackScreen.DOColor(Color.clear, 0.3f);
    yield return new WaitForSecondsRealtime(0.3f);
    // Until now the screen blocks raycasts, so touches during the opening fade do not reach the
    // items.
    blackScreen.raycastTarget = false;
  }

  public void OnBackButtonClick()
  {
    AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCancel);
    StartCoroutine(OnBackButtonClickCR());
  }

  private IEnumerator OnBackButtonClickCR()
  {
    // Blocking raycasts again keeps clicks out while the window fades away.
    blackScreen.raycastTarget = true;
    blackScreen.color = Color.clear;
    blackScreen.DOColor(Color.black, 0.3f);
    yield return new WaitForSecondsRealtime(0.3f);
    canvasItems.SetActive(false);
    blackScreen.color = Color.black;
    blackScreen.DOColor(Color.clear, 0.3f);
    yield return new WaitForSecondsRealtime(0.3f);
    Destroy(gameObject);
  }
}
