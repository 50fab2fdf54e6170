//
//BGM SE sound等の調整を行う
//

using System;
using UnityEngine;
using System.Linq;
using Scene.OptionMenu;

namespace Scene.OptionMenu
{
	/// <summary>
	/// Volume settings screen for the BGM, system, SE and voice channels: left and right change the
	/// focused channel, the cross button leaves through a confirm dialog when values differ from
	/// the saved ones, and the start button opens a reset dialog. Input is acted on only while
	/// CurrenScreenEn is VolumeSettingMenu.
	/// </summary>
	public class VolumeSettingMenu : MonoBehaviour
	{

		/// <summary>
		/// One channel's volume, kept between 0 and 100 by the Volume setter, together with the
		/// progress bar and the three digit sprites that display it.
		/// </summary>
		[Serializable]
		public class SoundController
		{
			public const float max_volume_ = 100f;//最大音量

			public tk2dSprite  Volume_percen_1;
			public tk2dSprite  Volume_percen_2;
			public tk2dSprite  Volume_percen_3;	
			private float  volume_;//音量。0 or 0から100

			public float Volume {
				get {
					return volume_;
				}
				set {
					// Clamps, so 105 becomes 100 and -3 becomes 0.
					volume_ = Mathf.Clamp (value, 0, max_volume_);
				}
			}

			/// <summary>
			/// Adds percent of the maximum: 0.01 adds one step and -0.05 removes five, with the sum
			/// clamped.
			/// </summary>
			public float UpdateVolume (float percent)
			{
				Volume +=max_volume_ * percent;
				return Volume;
			}
		
			/// <summary>
			/// Sets an absolute value: 0.5 gives 50 and 1.2 clamps to 100.
			/// </summary>
			public float UpdateVolumeImmidiate (float percent)
			{
				Volume = max_volume_ * percent;
				return Volume;
			}

			public tk2dUIProgressBar Bar { get; set; }
		}

		/// <summary>
		/// Dialogs switch this away from VolumeSettingMenu, which makes every input handler here
		/// ignore presses until CurrentScreen sets it back.
		/// </summary>
		public Option CurrenScreenEn = Option.VolumeSettingMenu;
		//	authorizes button long pressing
		private bool button_long_press_ = false;
		/// <summary>
		/// False until the slide-in completes and again once the cross button is handled; volume
		/// changes and the start button need it true.
		/// </summary>
		private bool allow_operation_ = false;


		/// <summary>
		/// The volume confirm d_.
		/// ダイアログ
		/// </summary>
		private GameObject volume_confirm_d_;

		private GameObject volume_reset_d_;

		[SerializeField]
		private
		tk2dUIProgressBar system_bar_;

		[SerializeField]
		private
		tk2dUIProgressBar BGM_bar_;

		[SerializeField]
		private
		tk2dUIProgressBar SE_bar_;

		[SerializeField]
		private
		tk2dUIProgressBar  voice_bar_;


		[SerializeField]
		private GameObject volume_confirm_dialog_prefab_;
		[SerializeField]
		private GameObject volume_reset_dialog_prefab_;

		private AudioSystem audios_system_;

		public SoundController BGM_volume_ = new SoundController ();
		public SoundController SE_volume_ = new SoundController ();
		public SoundController Voice_volume_ = new SoundController ();

		[SerializeField]
		private
		SoundController system_volume_ = new SoundController ();

		private MoveSelectionMenuItem move_selection_item_;

		[SerializeField]
		private ScreenMenuSlider screen_menu_slider_;

		public string[] btn_start_sprite_name = new string[] {
			"common_icon_reset",
			"common_icon_reset_on"
		};

		/// <summary>
		/// Message shown before a dialog replaced it, kept by OnLoadDialogMessage for
		/// RestoreScreenMessage.
		/// </summary>
		private string prevoiuse_message_ = string.Empty;

		/// <summary>
		/// Guide buttons stay disabled until the slide-in completes. The explain strings are read
		/// from the Lua table from key 1 upward into the menu items in order, so the table must not
		/// hold more entries than menu_item_.
		/// </summary>
		void Awake ()
		{
			move_selection_item_ = GetComponent<MoveSelectionMenuItem> ();
			{
				var guidebtn = GetComponent<GuideButton> ();
				guidebtn.enabled = false;
			}
			CurrenScreenEn = Option.VolumeSettingMenu;
			audios_system_ = AudioSystem.Instance ();
			using (ForUniLua.Table explain_message = HauntedLua.Instance().GetTable("Database.StringTable.volume_setting.explain")) {
				for (int i = 0; i < explain_message.GetLength(); i++) {
					move_selection_item_.menu_item_ [i].message_ = explain_message.GetString (i + 1);
				}
			}
		}

		/// <summary>
		/// The bars are attached before LoadVolumeSettingOnly because SetVolumeInfo writes into
		/// each controller's Bar.
		/// </summary>
		void Start ()
		{

			BGM_volume_.Bar = BGM_bar_;
			system_volume_.Bar = system_bar_;
			SE_volume_.Bar = SE_bar_;
			Voice_volume_.Bar = voice_bar_;
			LoadVolumeSettingOnly ();		
		}

		/// <summary>
		/// Subscribes the input handlers that DisableButton removes, then registers four slide
		/// groups numbered 1 to 4: title, BGM row and start button; System row and message; SE row;
		/// Voice row. Each object is given three positions for ScreenMenuSlider.
		/// </summary>
		void OnEnable ()
		{
			VitaDeviceInputController.OnkCrossButtonEDown += HandleOnkCrossButtonEDown;
			VitaDeviceInputController.OnkStartButtonEDown += HandleOnkStartButtonEDown;
			VitaDeviceInputController.OnkLeftButtonEDown += UpdateVolumeSetting;
			VitaDeviceInputController.OnkLeftButtonERepeat += OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkLeftButtonEUp += OnButtonLeftRightEUp;
			VitaDeviceInputController.OnkRightButtonEDown += UpdateVolumeSetting;
			VitaDeviceInputController.OnkRightButtonERepeat += OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkRightButtonEUp += OnButtonLeftRightEUp;
			screen_menu_slider_.OnScreenPageSlidingInCompleted += HandleOnScreenPageSlidingInCompleted;
			screen_menu_slider_.OnScreenPageSlidingOutCompleted += HandleOnScreenPageSlidingOutCompleted;

			var sample_title = transform.Find ("Title").transform;
			var sample_ok_bt = transform.Find ("StartButton").transform;
			var sample_BGM = GameObject.Find ("Parent/VolumeSettingMenuGroup/BGM").transform;
			var sample_System = GameObject.Find ("Parent/VolumeSettingMenuGroup/System").transform;
			var sample_SE = GameObject.Find ("Parent/VolumeSettingMenuGroup/SE").transform;
			var sample_Voice = GameObject.Find ("Parent/VolumeSettingMenuGroup/Voice").transform;
			var sample_message = GameObject.Find ("Parent/Message").transform;

			screen_menu_slider_.AddNewGroup (
				new ScreenMenuSlider.TransitionObjectsGroup (1).AddTransitonObjectGroup (
				new ScreenMenuSlider.TransitionObject (sample_title, new Vector3 (-232.3f, 400, 0), new Vector3 (-232.3f, 222, 0), new Vector3 (-232.3f, 400, 0))).AddTransitonObjectGroup (
				new ScreenMenuSlider.TransitionObject (sample_BGM, new Vector3 (865, 0, 1), new Vector3 (0, 0, 1), new Vector3 (-734, 0, 0))).AddTransitonObjectGroup (
				new ScreenMenuSlider.TransitionObject (sample_ok_bt, new Vector3 (388, -400, -31), new Vector3 (388, -240, -31), new Vector3 (388, -400, -31)))
			);

			screen_menu_slider_.AddNewGroup (
				new ScreenMenuSlider.TransitionObjectsGroup (2).AddTransitonObjectGroup (
				new ScreenMenuSlider.TransitionObject (sample_System, new Vector3 (865, -45, 1), new Vector3 (0, -45, 1), new Vector3 (-734, -45, 1))).AddTransitonObjectGroup (
				new ScreenMenuSlider.TransitionObject (sample_message, new Vector3 (268, -484, -30), new Vector3 (268, -304.5f, -30), new Vector3 (268, -484, -30)))
			);

			screen_menu_slider_.AddNewGroup (
				new ScreenMenuSlider.TransitionObjectsGroup (3).AddTransitonObjectGroup (
				new ScreenMenuSlider.TransitionObject (sample_SE, new Vector3 (865, -90, 1), new Vector3 (0, -90, 1), new Vector3 (-734, -90, 1)))
			);

			screen_menu_slider_.AddNewGroup (
				new ScreenMenuSlider.TransitionObjectsGroup (4).AddTransitonObjectGroup (
				new ScreenMenuSlider.TransitionObject (sample_Voice, new Vector3 (865, -135, 1), new Vector3 (0, -135, 1), new Vector3 (-734, -135, 1)))
			);
		}

		/// <summary>
		/// Finishing the slide-out loads the OptionMenu scene.
		/// </summary>
		private void HandleOnScreenPageSlidingOutCompleted ()
		{		
			allow_operation_ = true;
			Common.Instance ().LoadLevel ("OptionMenu");		
		}

		/// <summary>
		/// Finishing the slide-in enables the guide buttons and input.
		/// </summary>
		private void HandleOnScreenPageSlidingInCompleted ()
		{
			var guide_btns = GetComponent<GuideButton> ();
			guide_btns.enabled = true;
			allow_operation_ = true;
		}

		/// <summary>
		/// Unsubscribes input, destroys the confirm dialog and starts the slide-out, whose
		/// completion loads OptionMenu.
		/// </summary>
		public void SlideOutVolumeSettingScreen ()
		{
			DisableButton ();
			UnityEngine.Object.DestroyObject (volume_confirm_d_);
			screen_menu_slider_.StartScreenPageOutGroup ();
		}



		/// <summary>
		/// Ignored during a slide or a level load. When the volumes differ from the snapshot, opens
		/// the confirm dialog, links it to this menu and switches CurrenScreenEn so this screen's
		/// handlers go idle; otherwise unsubscribes input and slides out directly.
		/// </summary>
		void HandleOnkCrossButtonEDown ()
		{
			if (CurrenScreenEn == Option.VolumeSettingMenu) {
				if (screen_menu_slider_.IsTransiting || Common.Instance ().is_level_loading) {
					return;
				}
				allow_operation_ = false;
				audios_system_.PlaySystem (AudioSystem.SystemClip.kCancel);

				if (IsChangeSoundSetting ()) {
					volume_confirm_d_ = Instantiate (volume_confirm_dialog_prefab_, Vector3.zero, Quaternion.identity) as GameObject;
					volume_confirm_d_.transform.parent = transform.parent;
					// Places the dialog 90 units above the parent and 30 nearer in z.
					volume_confirm_d_.transform.position = new Vector3 (transform.parent.position.x, transform.parent.position.y + 90, transform.parent.position.z - 30);
				{
					var vscd = volume_confirm_d_.GetComponent<VolumeSettingConfirmDialog>();
									move_selection_item_.CurrentScreenEn = CurrenScreenEn = Option.VolumeSettingConfirmDialog;
					var guidebtn = GetComponent<GuideButton> ();
					guidebtn.enabled = false;
					if (vscd != null) {
						vscd.volume_setting_menu_ = this;
					} 	
					}
				} else {
					DisableButton ();
					screen_menu_slider_.StartScreenPageOutGroup ();
				}
			}
		}

		/// <summary>
		/// Opens the reset dialog the same way, but only once allow_operation_ is set, and switches
		/// the screen to VolumeResetDialog.
		/// </summary>
		void HandleOnkStartButtonEDown ()
		{
			if (CurrenScreenEn == Option.VolumeSettingMenu && allow_operation_) {
				{
					var guidebtn = GetComponent<GuideButton> ();
					guidebtn.enabled = false;
				}
				audios_system_.PlaySystem (AudioSystem.SystemClip.kDecide); 
				volume_reset_d_ = Instantiate (volume_reset_dialog_prefab_, Vector3.zero, Quaternion.identity) as GameObject;
				volume_reset_d_.transform.parent = transform.parent;
				volume_reset_d_.transform.position = new Vector3 (transform.parent.position.x, transform.parent.position.y + 90, transform.parent.position.z - 30);
				move_selection_item_.CurrentScreenEn = CurrenScreenEn = Option.VolumeResetDialog;
				{
					var vcrd = volume_reset_d_.GetComponent<VolumeResetDialog>();
					if (vcrd != null) {
					vcrd.volume_setting_menu_ = this;
					}
				}
			}
		}


		/// <summary>
		/// Removes the input and slide handlers subscribed in OnEnable.
		/// </summary>
		void OnDisable ()
		{
			DisableButton ();
			screen_menu_slider_.OnScreenPageSlidingInCompleted -= HandleOnScreenPageSlidingInCompleted;
			screen_menu_slider_.OnScreenPageSlidingOutCompleted -= HandleOnScreenPageSlidingOutCompleted;
		}

		/// <summary>
		/// Also restores the repeat start delay that single presses set to zero.
		/// </summary>
		void DisableButton ()
		{
			VitaDeviceInputController.OnkCrossButtonEDown -= HandleOnkCrossButtonEDown;
			VitaDeviceInputController.OnkStartButtonEDown -= HandleOnkStartButtonEDown;
			VitaDeviceInputController.OnkLeftButtonEDown -= UpdateVolumeSetting;
			VitaDeviceInputController.OnkLeftButtonERepeat -= OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkLeftButtonEUp -= OnButtonLeftRightEUp;
			VitaDeviceInputController.OnkRightButtonEDown -= UpdateVolumeSetting;
			VitaDeviceInputController.OnkRightButtonERepeat -= OnButtonLeftRightLongPress;
			VitaDeviceInputController.OnkRightButtonEUp -= OnButtonLeftRightEUp;
			VitaDeviceInputController.ButtonRepeatStartCount = VitaDeviceInputController.DefaultButtonRepeatStart;
		}



		public void RestoreScreenMessage ()
		{
			move_selection_item_.message_label_.text = prevoiuse_message_;
		}

		public void OnLoadDialogMessage (string message_)
		{
			prevoiuse_message_ = move_selection_item_.message_label_.text;
			move_selection_item_.message_label_.text = message_;
		}


		/// <summary>
		/// A single left or right press moves the focused channel by one step of 1; the direction
		/// is right if Right is down now, otherwise left. Skipped while a long press is flagged.
		/// </summary>
		private void UpdateVolumeSetting ()
		{
			if (CurrenScreenEn == Option.VolumeSettingMenu && allow_operation_ && !button_long_press_) {
				audios_system_.PlaySystem (AudioSystem.SystemClip.kCursor);
				if (VitaButtonInput.Instance ().IsButtonDown (VitaButtonInput.ButtonFlag.kRight)) {
					UpdateVolume (move_selection_item_.FocusIndex, 0.01f);
				} else {
					UpdateVolume (move_selection_item_.FocusIndex, -0.01f);
				}
				VitaDeviceInputController.ButtonRepeatStartCount = 0;
			}
		}

		/// <summary>
		/// Releasing ends the long press and restores the default repeat timing.
		/// </summary>
		private void OnButtonLeftRightEUp ()
		{
			if (CurrenScreenEn == Option.VolumeSettingMenu && allow_operation_) {
				button_long_press_ = false;
				VitaDeviceInputController.ButtonRepeatSpanCount = VitaDeviceInputController.DefaultButtonRepeatSpan;
				VitaDeviceInputController.ButtonRepeatStartCount = VitaDeviceInputController.DefaultButtonRepeatStart;
			}
		}

		/// <summary>
		/// The first repeat event only switches to a fast repeat span of 0.07 and marks the long
		/// press. Later repeats first snap to a multiple of 5 and then move by 5: at 37, right asks
		/// for +3 and left for -2, and at 40 they ask for +5 or -5.
		/// </summary>
		private void OnButtonLeftRightLongPress ()
		{
			if (CurrenScreenEn == Option.VolumeSettingMenu && allow_operation_) {
				var press_right = VitaButtonInput.Instance ().IsButtonRepeat (VitaButtonInput.ButtonFlag.kRight);
				if (!button_long_press_) {
					VitaDeviceInputController.ButtonRepeatStartCount = 0;
					VitaDeviceInputController.ButtonRepeatSpanCount = 0.07f;
					button_long_press_ = true;
				} else {
					//	5の倍数に同期
					float volume = GetCurrentVolume (move_selection_item_.FocusIndex);
					if ((volume % 5) != 0) {
						float diff = 0;
						if (press_right) {
							diff = 5 - (volume % 5);
							UpdateVolume (move_selection_item_.FocusIndex, diff * 0.01f);
						} else {							
							diff = (volume % 5);
							UpdateVolume (move_selection_item_.FocusIndex, diff * -0.01f);
						}
					} else {
						if (press_right) {
							UpdateVolume (move_selection_item_.FocusIndex, 0.05f);
						} else {
							UpdateVolume (move_selection_item_.FocusIndex, -0.05f);
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps focus index 0 to BGM, 1 to system, 2 to SE; any other index reads voice.
		/// </summary>
		public float GetCurrentVolume (int selected_idex_)
		{		
			switch (selected_idex_) {
			case 0:
				return BGM_volume_.Volume;
			case 1:
				return system_volume_.Volume;
			case 2:
				return SE_volume_.Volume;
			default:
				return Voice_volume_.Volume;
			}
		}
		
		/// <summary>
		/// Applies the step to the channel and copies the truncated result into AudioSystem; an
		/// index outside 0 to 3 changes nothing.
		/// </summary>
		private void UpdateVolume (int selectedIndex, float percent)
		{
			switch (selectedIndex) {
			case 0:					
				audios_system_.bgm_volume = (int)UpdateVolume (BGM_volume_, percent);
				break;
			case 1:		
				audios_system_.system_volume = (int)UpdateVolume (system_volume_, percent);
				break;
			case 2:		
				audios_system_.se_volume = (int)UpdateVolume (SE_volume_, percent);
				break;
			case 3:					
				audios_system_.voice_volume = (int)UpdateVolume (Voice_volume_, percent);
				break;
			}


		}

		/// <summary>
		/// Updates the volume.
		/// </summary>
		private float UpdateVolume (SoundController sc, float percent)
		{
			sc.Volume = (int)sc.UpdateVolume (percent);
			sc.Bar.Value = sc.Volume * 0.01f;
			SetTextToLabel (sc.Volume, new tk2dSprite[] {
				sc.Volume_percen_1,
				sc.Volume_percen_2,
				sc.Volume_percen_3
			});
			return sc.Volume;
		}


		/// <summary>
		/// Sets the focused channel to an absolute fraction, such as 0.75 giving 75, and pushes it
		/// to AudioSystem.
		/// </summary>
		public void UpdateVolumebyImmidiateValue (int selectedIndex, float percent)
		{
			switch (selectedIndex) {
			case 0:					
				audios_system_.bgm_volume = (int)UpdateVolumebyImmidiateValue (BGM_volume_, percent);
				break;
			case 1:		
				audios_system_.system_volume = (int)UpdateVolumebyImmidiateValue (system_volume_, percent);
				break;
			case 2:		
				audios_system_.se_volume = (int)UpdateVolumebyImmidiateValue (SE_volume_, percent);
				break;
			case 3:					
				audios_system_.voice_volume = (int)UpdateVolumebyImmidiateValue (Voice_volume_, percent);
				break;
			}	
		}

		private float UpdateVolumebyImmidiateValue (SoundController sc, float percent)
		{
			sc.Volume = (int)sc.UpdateVolumeImmidiate (percent);
			sc.Bar.Value = sc.Volume * 0.01f;
			SetTextToLabel (sc.Volume, new tk2dSprite[] {
				sc.Volume_percen_1,
				sc.Volume_percen_2,
				sc.Volume_percen_3
			});
			return sc.Volume;
		}

		/// <summary>
		/// Updates the display only; callers write AudioSystem themselves afterwards.
		/// </summary>
		private void SetVolumeInfo (SoundController sc, float volume)
		{
			sc.Volume = (int)volume;
			sc.Bar.Value = sc.Volume * 0.01f;
			SetTextToLabel (sc.Volume, new tk2dSprite[] {
				sc.Volume_percen_1,
				sc.Volume_percen_2,
				sc.Volume_percen_3
			});
		}

		/// <summary>
		/// Resets the display and AudioSystem to 50, 75, 100 and 100 for BGM, system, SE and voice
		/// without touching the saved system data.
		/// </summary>
		public void SetToDefaultInfo ()
		{
			BGM_volume_.Volume = 50;
			SE_volume_.Volume = 100;
			system_volume_.Volume = 75;
			Voice_volume_.Volume = 100;
			SetVolumeInfo (BGM_volume_, BGM_volume_.Volume);
			audios_system_.bgm_volume = (int)BGM_volume_.Volume;
			SetVolumeInfo (system_volume_, system_volume_.Volume);
			audios_system_.system_volume = (int)system_volume_.Volume;
			SetVolumeInfo (SE_volume_, SE_volume_.Volume);
			audios_system_.se_volume = (int)SE_volume_.Volume;
			SetVolumeInfo (Voice_volume_, Voice_volume_.Volume);
			audios_system_.voice_volume = (int)Voice_volume_.Volume;
		}

		/// <summary>
		/// Copies the saved volumes into the controllers, display and AudioSystem, then records
		/// them as "bgm|system|se|voice", e.g. "50|75|100|100", in volumeText, the snapshot that
		/// IsChangeSoundSetting compares with and SetVolumeToLastSaving restores.
		/// </summary>
		public void LoadVolumeSettingOnly ()
		{
			var system_data = Common.Instance ().system_data;
			BGM_volume_.Volume = system_data.bgm_volume;
			system_volume_.Volume = system_data.system_volume;
			SE_volume_.Volume = system_data.se_volume;
			Voice_volume_.Volume = system_data.voice_volume;
			SetVolumeInfo (BGM_volume_, BGM_volume_.Volume);
			audios_system_.bgm_volume = (int)BGM_volume_.Volume;
			SetVolumeInfo (system_volume_, system_volume_.Volume);
			audios_system_.system_volume = (int)system_volume_.Volume;
			SetVolumeInfo (SE_volume_, SE_volume_.Volume);
			audios_system_.se_volume = (int)SE_volume_.Volume;
			SetVolumeInfo (Voice_volume_, Voice_volume_.Volume);
			audios_system_.voice_volume = (int)Voice_volume_.Volume;
			volumeText = string.Format ("{0}|{1}|{2}|{3}", audios_system_.bgm_volume.ToString (), (audios_system_.system_volume).ToString (), audios_system_.se_volume.ToString (), (audios_system_.voice_volume).ToString ()).Trim ();
		}

		/// <summary>
		/// Expects at least four values in the order BGM, system, SE, voice, each truncated to an
		/// integer.
		/// </summary>
		public void SaveVolume (params float[] data)
		{
			var system_data = Common.Instance ().system_data;
			system_data.bgm_volume = (int)data [0];
			system_data.system_volume = (int)data [1];
			system_data.se_volume = (int)data [2];
			system_data.voice_volume = (int)data [3];
		}

		/// <summary>
		/// Rounds to a whole number, formats it with three digits and hides leading zeros: 7 gives
		/// "007", so the first two sprites are hidden and the third shows volume_7. zero_value
		/// turns -1 after the first shown digit, so later zeros, as in 100, stay visible, and the
		/// last digit always shows, so 0 shows one zero. Needs three sprites.
		/// </summary>
		public void SetTextToLabel (float number_, params tk2dSprite[] di)
		{
			var char_array = Mathf.RoundToInt (number_).ToString ("000").ToCharArray ();
			int zero_value = 0;
			for (int i = 0; i < 3; i++) {
				if (char_array [i].ToString () == zero_value.ToString () && i != 2) {
					di [i].gameObject.SetActive (false);
				} else {
					di [i].gameObject.SetActive (true);
					di [i].SetSprite ("volume_" + char_array [i]);
					zero_value = -1;	
				}
			}
		}

		/// <summary>
		/// Saves the current controller volumes into the system data.
		/// </summary>
		public void SaveOptionSoundSetting ()
		{
			SaveVolume (new float[] {
				BGM_volume_.Volume,
				system_volume_.Volume,
				SE_volume_.Volume,
				Voice_volume_.Volume
				});
		}

		string volumeText = string.Empty;

		/// <summary>
		/// Builds the same format from the system data, e.g. "50|75|100|100", and reports whether
		/// it differs from the snapshot.
		/// </summary>
		public bool IsChangeSoundSetting ()
		{
			int bgmvol = Common.Instance ().system_data.bgm_volume;
			int sysvol = Common.Instance ().system_data.system_volume;
			int sevol = Common.Instance ().system_data.se_volume;
			int voicevol = Common.Instance ().system_data.voice_volume;
			string t = string.Format ("{0}|{1}|{2}|{3}", bgmvol.ToString (), (sysvol).ToString (), sevol.ToString (), (voicevol).ToString ()).Trim ();
			// The audio system keeps the live volumes in system_data, so this compares them with
			// the snapshot taken at load.
			return t != volumeText;
		}

		/// <summary>
		/// Parses the snapshot back into four integers and writes them to AudioSystem only; the
		/// controllers and display keep their values. Needs LoadVolumeSettingOnly to have run
		/// first.
		/// </summary>
		public void SetVolumeToLastSaving ()
		{
			var volArray = volumeText.Split ('|').Select (v => int.Parse (v)).ToArray ();
			audios_system_.bgm_volume = volArray [0];
			audios_system_.system_volume = volArray [1];
			audios_system_.se_volume = volArray [2];
			audios_system_.voice_volume = volArray [3];
		}


		/// <summary>
		/// Sets both this menu's and the selection item's screen value at once.
		/// </summary>
		public Option CurrentScreen {
			set {
				move_selection_item_.CurrentScreenEn = CurrenScreenEn = value;
			}
		}

		public ScreenMenuSlider ScreenMenuSlider {
			get {
				return screen_menu_slider_;
			}
		}
	}
}
