/*
 * A flick up pushes select while the buttons object is shown. While it is hidden, any new touch
 * pushes select and the back button is hidden; otherwise the back button is shown.
 */
using UnityEngine;

public class BGMList_GestureManager : GestrureEvents
{
  public static GestureManager instance;

  [SerializeField]
  private GameObject buttons;

  private GameObject backButton;

  private void Start()
  {
    base.OnFlick_Up += new GestrureEvents.Trigger(() => {
		if(this.buttons.activeSelf)
		VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kSelect);
	});
    // Found by name once, so that object must exist and be active when Start runs.
    backButton = GameObject.Find("TK2D_BonusMenu_BackButton");
  }

  private void Update()
  {
    // The base update runs first so gesture detection keeps working every frame.
    base.Update();
    if(!buttons.activeSelf)
    {
      if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
      {
        VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kSelect);
      }
      backButton.SetActive(false);
    }else{
      backButton.SetActive(true);
    }
  }
}
