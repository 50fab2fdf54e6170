/*
 * Shows a yes/no dialog for resetting the volume settings on top of the volume setting menu. Start
 * shows the shared message meshes, disables the menu canvases, loads the prompt and labels, and
 * makes this object's GuideButton the current instance. A circle or cross press registers a
 * completion action on that GuideButton. If the menu still reports this dialog as current when the
 * action runs, the action restores the menu's message, re-enables its GuideButton, returns to the
 * menu screen and destroys the dialog; circle also applies the defaults.
 */
using UnityEngine;

namespace Scene.OptionMenu
{
public class VolumeResetDialog : MonoBehaviour
{
    private MeshRenderer messageMesh;
    private MeshRenderer txtMesh;

    public VolumeSettingMenu volume_setting_menu_;
    [SerializeField]
    private tk2dTextMesh message_;

    [SerializeField]
    private tk2dTextMesh yes_label_;

    [SerializeField]
    private tk2dTextMesh no_label_;

    [SerializeField]
    private tk2dSprite btn_circle_;
    [SerializeField]
    private tk2dSprite btn_cross_;

    private AudioSystem audio_system_;
    /// <summary>
    /// Set by the first completion action that runs. Destroy takes effect only at frame end, so
    /// this stops a second action from acting in between.
    /// </summary>
    private bool clicked_ = false;

    private void OnDestroy()
    {
        // Guarded so that destruction still finishes when no VolumeMenuCanvases instance exists.
        if (VolumeMenuCanvases.instance != null)
        {
            VolumeMenuCanvases.instance.SetEnableAll(true);
        }
        messageMesh.enabled = false;
        txtMesh.enabled = false;
    }
    private void Start()
    {
        // messageMesh and txtMesh are assigned only here, so OnDestroy needs Start to have run.
        messageMesh = GameObject.Find("VolumeSettingScreen/Parent/Message").GetComponent<MeshRenderer>();
        txtMesh = messageMesh.transform.GetChild(0).GetComponent<MeshRenderer>();
        Debug.Log(txtMesh);
        messageMesh.enabled = true;
        txtMesh.enabled = true;
        VolumeMenuCanvases.instance.SetEnableAll(false);
        using (var table = HauntedLua.Instance().GetTable("Database.StringTable.volume_setting.volume_reset"))
        {
            // The reset prompt is string 1 of its table and is handed to the menu to display.
            volume_setting_menu_.OnLoadDialogMessage(table.GetString(1));
        }

        using (var table = HauntedLua.Instance().GetTable("Database.StringTable"))
        {
            yes_label_.text = table.GetString("yes");
            no_label_.text = table.GetString("no");
        }
        audio_system_ = AudioSystem.Instance();

        GuideButton.SetInstance(GetComponent<GuideButton>());
    }

    private void OnEnable()
    {
        VitaDeviceInputController.OnkCrossButtonEDown += HandleOnkCrossButtonEDown;
        VitaDeviceInputController.OnkCircleButtonEDown += HandleOnkCircleButtonEDown;
    }

    private void OnDisable()
    {
        VitaDeviceInputController.OnkCrossButtonEDown -= HandleOnkCrossButtonEDown;
        VitaDeviceInputController.OnkCircleButtonEDown -= HandleOnkCircleButtonEDown;
    }

    private void HandleOnkCrossButtonEDown()
    {
        // Presses are dropped during a slide or a level load. Otherwise nothing happens until the
        // GuideButton completes for the cross sprite's instance ID.
        if (volume_setting_menu_.ScreenMenuSlider.IsTransiting || Common.Instance().is_level_loading) return;

        GuideButton.Instance().SetCompletedAction(btn_cross_.GetInstanceID(), () =>
        {
            if (clicked_) return;
            if (volume_setting_menu_.CurrenScreenEn == Option.VolumeResetDialog)
            {
                clicked_ = true;
                audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
                volume_setting_menu_.RestoreScreenMessage();
                volume_setting_menu_.GetComponent<GuideButton>().enabled = true;
                volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                Destroy(gameObject);
            }
        });

    }

    private void HandleOnkCircleButtonEDown()
    {
        if (volume_setting_menu_.ScreenMenuSlider.IsTransiting || Common.Instance().is_level_loading) return;

        GuideButton.Instance().SetCompletedAction(btn_circle_.GetInstanceID(), () =>
        {
            if (clicked_) return;
            if(volume_setting_menu_.CurrenScreenEn == Option.VolumeResetDialog)
            {
                clicked_ = true;
                audio_system_.PlaySystem(AudioSystem.SystemClip.kDecide);
                volume_setting_menu_.RestoreScreenMessage();
                // Only the circle path calls SetToDefaultInfo; after that both paths end the same
                // way.
                volume_setting_menu_.SetToDefaultInfo();
                volume_setting_menu_.GetComponent<GuideButton>().enabled = true;
                volume_setting_menu_.CurrentScreen = Option.VolumeSettingMenu;
                Destroy(gameObject);
            }
        });
    }
}
}
