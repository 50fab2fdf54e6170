/*
 * Forces the letterbox on when enabled and clears the signal when disabled. When thruOneTime is
 * set, an enable is ignored, and the next disable only clears the flag.
 */
using UnityEngine;

public class LetterBoxScreenEnabler : MonoBehaviour
{
  private bool thruOneTime;

  private void OnEnable()
  {
    if(thruOneTime)
    {
      return;
    }
    LetterBoxScreen.Instance().ActivateSignal(true);
  }

  private void OnDisable()
  {
    if(thruOneTime)
    {
      thruOneTime = false;
      return;
    }
    LetterBoxScreen.Instance().ActivateSignal(false);
  }
}
