/*
 * Asks whether to save changed volume settings before the volume setting screen is left. Start
 * sets up the message meshes, canvases, texts and GuideButton instance, and loads two system clips
 * into a local AudiosController. Cross reverts the volumes to the last save and slides the screen
 * out. Circle hides both buttons, saves the sound settings and calls the Lua function
 * LoadAdventureScript; once the adventure system stops running, it reloads the volume settings and
 * slides out. The accessed flag turns the first accepted press into a lock, so later presses are
 * dropped.
 */
using UnityEngine;
using System.Collections;
using ForUniLua;
using Adventure;

namespace Scene.OptionMenu
{
public class VolumeSettingConfirmDialog : MonoBehaviour
{
    private MeshRenderer messageMesh;
    private MeshRenderer txtMesh;

    public VolumeSettingMenu volume_setting_menu_;
    public tk2dTextMesh message_;

    public tk2dSprite btn_circle_;
    public tk2dSprite btn_cross_;

    private AudioSystem audio_system_;

    private AudiosController audio_controller_= new AudiosController();
    private bool accessed = false;

    /// <summary>
    /// Keys under which Start registers SEBR005 and SEBR006 in audio_controller_.
    /// </summary>
    private string key_circle_ = "kcircle";
    private string key_cross_ = "kcross";

    /// <summary>
    /// True during a slide, during a level load, or once a press or OnDisable has set accessed.
    /// Both handlers return early on it.
    /// </summary>
    private bool IsInterrupting { get { return volume_setting_menu_.ScreenMenuSlider.IsTransiting || Common.Instance().is_level_loading || accessed; } }

    private void OnDestroy()
    {
        if (VolumeMenuCanvases.instance != null)
        {
            VolumeMenuCanvases.instance.SetEnableAll(true);
        }
        messageMesh.enabled = false;
        txtMesh.enabled = false;
    }
	private void Start()
	{
        messageMesh = GameObject.Find("VolumeSettingScreen/Parent/Message").GetComponent<MeshRenderer>();
        txtMesh = messageMesh.transform.GetChild(0).GetComponent<MeshRenderer>();
        Debug.Log(txtMesh);
        messageMesh.enabled = true;
        txtMesh.enabled = true;
        VolumeMenuCanvases.instance.SetEnableAll(false);
        using (var table = HauntedLua.Instance().GetTable("Database.StringTable.volume_setting.message_to_save_system_data"))
        {
            volume_setting_menu_.OnLoadDialogMessage(table.GetString(1));
        }

        using (var table = HauntedLua.Instance().GetTable("Database.StringTable"))
        {
            btn_cross_.transform.GetChild(0).GetComponent<tk2dTextMesh>().text = table.GetString("no");
            btn_circle_.transform.GetChild(0).GetComponent<tk2dTextMesh>().text = table.GetString("yes");
        }
        audio_system_ = AudioSystem.Instance();

        audio_controller_.
            LoadAudioClip("Audio/SYSTEM/SEBR005", key_circle_).
            LoadAudioClip("Audio/SYSTEM/SEBR006", key_cross_);

        GuideButton.SetInstance(GetComponent<GuideButton>());
    }

    private void OnEnable()
    {
        // OnEnable clears the lock and OnDisable sets it, so a re-enabled dialog accepts one press
        // again.
        accessed = false;
        VitaDeviceInputController.OnkCircleButtonEDown += HandleOnkCircleButtonEDown;
        VitaDeviceInputController.OnkCrossButtonEDown += HandleOnkCrossButtonEDown;
    }

    private void OnDisable()
    {
        accessed = true;
        VitaDeviceInputController.OnkCircleButtonEDown -= HandleOnkCircleButtonEDown;
        VitaDeviceInputController.OnkCrossButtonEDown -= HandleOnkCrossButtonEDown;
    }

    private void HandleOnkCrossButtonEDown()
	{
        if (IsInterrupting) return;

        // Set before the completion action is registered, so any further circle or cross press is
        // dropped from here on.
        accessed = true;

        GuideButton.Instance().SetCompletedAction(btn_cross_.GetInstanceID(), () =>
        {
            if (volume_setting_menu_.CurrenScreenEn == Option.VolumeConfirmDialog)
            {
                volume_setting_menu_.GetComponent<GuideButton>().enabled = false;
                audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
                volume_setting_menu_.RestoreScreenMessage();
                // Restores the volumes from the last save, so unsaved changes are dropped before
                // leaving.
                volume_setting_menu_.SetVolumeToLastSaving();
                volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                volume_setting_menu_.SlideOutVolumeSettingScreen();
            }
        });
    }

    private void HandleOnkCircleButtonEDown()
    {
        if(IsInterrupting) return;

        accessed = true;

        GuideButton.Instance().SetCompletedAction(btn_circle_.GetInstanceID(), () =>
        {
            if(volume_setting_menu_.CurrenScreenEn == Option.VolumeConfirmDialog)
            {
                // Both buttons stay hidden while the save script runs, which can span several
                // frames.
                btn_circle_.gameObject.SetActive(false);
                btn_cross_.gameObject.SetActive(false);
                volume_setting_menu_.GetComponent<GuideButton>().enabled = false;
                audio_system_.PlaySystem(AudioSystem.SystemClip.kDecide);
                volume_setting_menu_.SaveOptionSoundSetting();

                // The menu is reloaded and slid out only after the save script has finished
                // running.
                StartCoroutine(WaitSystemSaveForLua(() => {
                    volume_setting_menu_.LoadVolumeSettingOnly();
                    volume_setting_menu_.RestoreScreenMessage();
                    volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                    volume_setting_menu_.SlideOutVolumeSettingScreen();
                }));


            }
        });
    }

    IEnumerator WaitSystemSaveForLua(System.Action action)
    {
        // Starts the save script with this object's name and ":system" as arguments. is_running is
        // then polled once per frame, so the action runs only once it reads false.
        HauntedLua.Instance().lua.CallLuaFunction("LoadAdventureScript", new object[] { "MapObjectSavePoint", this.name, ":system" });
        AdventureSystem adv_ = AdventureSystem.Instance();
        
        while (adv_.is_running)
        {
            yield return null;
        }
        // A null action just ends the coroutine after the wait.
        if (action != null)
        {
            action.Invoke();
        }
    }
}
}
