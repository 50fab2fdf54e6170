/*
 * Manages an on-screen virtual pad canvas as a persistent singleton, created from a prefab on
 * demand unless the application is quitting. It fades the pad's button images in or out with
 * DOTween, and hides the pad object only after a fade-out ends. It swaps two toggle buttons'
 * sprites to match game state. It also shows or hides the adventure button group and the circle
 * button.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VirtualPad_Canvas : MonoBehaviour
{
	private const float tweenTime = 0.3f;
	private Canvas canvas;

	[SerializeField]
	private GameObject virtualInputs;
	[SerializeField]
	private GameObject adventureInputs;
	[SerializeField]
	private GameObject tapToCircleButton;
	private Color transparent = new Color(1,1,1,0);
	private WaitForSeconds waitforsec = new WaitForSeconds(0.3f);
	[SerializeField]
	private Image image_flashLight;
	[SerializeField]
	private Button button_flashLight;
	[SerializeField]
	private Image image_infBattery;
	[SerializeField]
	private Button button_infBattery;
	[SerializeField]
	private Sprite[] flashLightSprites;
	[SerializeField]
	private Sprite[] infBatterySprites;
	private Image[] virtualInputs_Images;
	public static VirtualPad_Canvas instance = null;
	private static bool quiting;
	/// <summary>
	/// The enum values index the sprite arrays: Active is element 0 and Deactive is element 1, so
	/// each array needs at least two sprites.
	/// </summary>
	private enum ButtonSpriteSwap
	{
		Active,
		Deactive
	}

	public void ChangeButtonSprite_FlashLight(bool active)
	{
		if (active)
		{
			image_flashLight.sprite = flashLightSprites[(int)ButtonSpriteSwap.Active];
		}
		else
		{
			image_flashLight.sprite = flashLightSprites[(int)ButtonSpriteSwap.Deactive];
		}
	}
	public void ChangeButtonSprite_InfBattery(bool active)
	{
		if (active)
		{
			image_infBattery.sprite = infBatterySprites[(int)ButtonSpriteSwap.Active];
		}
		else
		{
			image_infBattery.sprite = infBatterySprites[(int)ButtonSpriteSwap.Deactive];
		}
	}

	void OnApplicationQuit()
	{
		quiting = true;
	}

	public static VirtualPad_Canvas Instance()
	{
		if (instance == null)
		{
			// After OnApplicationQuit, a missing instance is not recreated, so calls during
			// shutdown return null.
			if (quiting)
			{
				return null;
			}
			instance = Instantiate(Resources.Load<GameObject>("AssetsForMobile/Prefabs/VirtualPadCanvas")).GetComponent<VirtualPad_Canvas>();
		}
		return instance;
	}

	void Awake()
    {
		// The first canvas to wake becomes the instance; a later duplicate destroys its own
		// object.
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
        canvas = GetComponent<Canvas>();
		virtualInputs_Images = virtualInputs.GetComponentsInChildren<Image>();
    }

	public void SetCanvasEnable(bool enable)
	{
		canvas.enabled = enable;
	}

	public void Activate(bool on)
	{
        // Stopping first cancels any pending fade-out, so its delayed SetActive(false) cannot hide
        // a pad that was just activated again.
        StopAllCoroutines();
        StartCoroutine(ActivateCR(on));
	}

	IEnumerator ActivateCR(bool on)
	{
        if (on)
        {
            virtualInputs.SetActive(true);
			// Sprites are refreshed on each activation from the current flashlight flag and the
			// player's infinite battery flag.
			ChangeButtonSprite_FlashLight(Common.Instance().game_data.flashlight_enable);
			ChangeButtonSprite_InfBattery(Scene.Map.MapSystem.Instance().player_character.infiniteBattery);
			for (int i=0; i<virtualInputs_Images.Length; i++)
			{
				// Completes any running tween on the image before starting the new fade.
				virtualInputs_Images[i].DOKill(true);
				virtualInputs_Images[i].DOColor(Color.white, tweenTime);
			}
            yield break;
        }
		else
		{
			for (int i=0; i<virtualInputs_Images.Length; i++)
			{
				virtualInputs_Images[i].DOKill(true);
				virtualInputs_Images[i].DOColor(transparent, tweenTime);
			}
		}
        // The wait matches tweenTime, so the object is deactivated once the fade to transparent
        // has ended.
        yield return waitforsec;
        virtualInputs.SetActive(false);
	}

	/// <summary>
	/// 調査パートのボタンを表示するかどうか 
	/// </summary>
	public void SetAdventureInputsEnable(bool enable)
	{
		if (adventureInputs != null)
		{

			adventureInputs.SetActive(enable);
		}
	}

	/// <summary>
	/// ドアの近くでの案内ボタンと移動ボタンをまとめて表示するだけ
	/// </summary>
	public void SetCircleButtonEnable(bool enable)
	{
        adventureInputs.SetActive(enable); //調査パートボタンの丸いボタンの表示を切り替えるだけでなく調査パートボタン全体のSetActiveも切り替える
		tapToCircleButton.SetActive(enable);
	}
}
