/*
 * A persistent singleton, loaded from a Resources prefab, decides whether the letterbox belts show
 * and turns the virtual pad off while they do. Each frame it follows MapSystem: the belts show
 * when player_character_update is false. ActivateSignal(true) forces them on and stops that
 * following until the signal is cleared.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LetterBoxScreen : MonoBehaviour
{
  private Canvas canvas;

  private bool activated;

  private bool activateSignal;

  [SerializeField]
  private Image belt1;

  [SerializeField]
  private Image belt2;

  private float tweenTime = 0.3f;

  private static LetterBoxScreen instance = null;

  public static LetterBoxScreen Instance()
  {
    if(instance == null)
    {
      // A prefab with a LetterBoxScreen component must exist at this Resources path.
      var obj = Instantiate<GameObject>(Resources.Load<GameObject>("AssetsForMobile/Prefabs/LetterBoxScreen")) as GameObject;
      instance = obj.GetComponent<LetterBoxScreen>();
      DontDestroyOnLoad(obj);
    }
    return instance;
  }

  private void Start()
  {
    canvas = GetComponent<Canvas>();
    StartTween(activated);
  }

  private void Update()
  {
    // It reacts only to a change, so StartTween runs once per switch. For example,
    // player_character_update going false sets activated to true once.
    if(!activateSignal && activated != !Scene.Map.MapSystem.Instance().player_character_update)
    {
      activated = !Scene.Map.MapSystem.Instance().player_character_update;
      StartTween(activated);
    }
  }

  public void ActivateSignal(bool signal)
  {
    activateSignal = signal;
    // A false signal hides nothing itself; the next Update picks up the map state again.
    if(activateSignal)
    {
      activated = true;
      StartTween(true);
    }
  }

  private void StartTween(bool showDarkBelt)
  {
    DOTWEEN(showDarkBelt);
    // The virtual pad is active exactly when the belts are not shown.
    VirtualPad_Canvas.Instance().Activate(!showDarkBelt);
  }

  private void DOTWEEN(bool b)
  {
  }
}
