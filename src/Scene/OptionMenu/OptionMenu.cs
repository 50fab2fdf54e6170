/*
 * Drives the options menu screen and its move to a sub-scene or back. OnEnable subscribes to the
 * circle and cross button events and registers five numbered groups of transforms with the screen
 * slider, each transform with three positions. Circle or cross starts a slide-out of the page.
 * When the slider reports the slide-out done, the handler loads either the scene for the focused
 * item or the scene that opened the options. A focused item past the scene list goes to the
 * achievement button instead, and a level fade, help window or backup window blocks input through
 * IsLevelFadeLoading.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

namespace Scene.OptionMenu
{
    public class OptionMenu : MonoBehaviour
	{
        /// <summary>
        /// Option画面の遷移元情報
        /// </summary>
        public static string open_option_by_ = "Menu";

        /// <summary>
        /// ヘルプウィンドウの表示中かどうか
        /// アドベンチャー対応のために、public
        /// </summary>
        [NonSerialized]
        public bool backupWindowIsOn = false;

        /// <summary>
        /// Raised when a help window is created and lowered by WaitForHelpWindowClosing once that
        /// window object is destroyed.
        /// </summary>
        bool helpWindowIsOn;
        
        [SerializeField]
        private ScreenMenuSlider screen_menu_slider_ = null;
        
        // <value> Options画面の遷移先候補のSceneNames[] </value>

        private readonly string[] SCENE_NAMES = new string[]
                { 
                    "VolumeSetting",
                    "NameTagList",
                    "EndingList",
                };
        
        
        /// <summary>
        /// Fetched in Awake. Its FocusIndex picks the destination scene, and its menu_item_
        /// messages are filled from the string table.
        /// </summary>
        private MoveSelectionMenuItem move_selection_item_ = null;
        [SerializeField]
        private GameObject helpWindowPrefab;

        /// <summary>
        /// Records which button started the slide-out, so the completion handler knows whether to
        /// enter a sub-scene (true) or go back (false).
        /// </summary>
        public bool isPressedCircle;

        #region MonoBehaviour

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // Switched on here and off again only on the cross path before returning to the caller
            // scene.
            GuideButton.IsEnable = true;

            move_selection_item_ = GetComponent<MoveSelectionMenuItem>();
            using (var table = HauntedLua.Instance().GetTable("Database.StringTable.option"))
            {
                // Table strings are 1-based and menu items 0-based, so item i gets string i + 1:
                // item 0 shows string 1. The loop runs over the table's length, so menu_item_ must
                // hold at least that many items.
                for (int i = 0; i < table.GetLength(); ++i)
                {
                    move_selection_item_.menu_item_[i].message_ = table.GetString(i + 1);
                }
            }
        }
        
        void Start()
        {
        }

		void OnEnable()
		{
			// Added here and removed in OnDisable, so a disabled menu gets no button or slider
			// events.
			VitaDeviceInputController.OnkCrossButtonEDown += OnPressCrossButtonDown;
			VitaDeviceInputController.OnkCircleButtonEDown += OnPressCircleButtonDown;

            screen_menu_slider_.OnScreenPageSlidingOutCompleted += HandleOnScreenPageSlidingOutCompleted;
            
            //前処理
            var title = transform.Find("Title").transform;
            // Each path must exist in the loaded scene, since .transform is read straight from the
            // Find result.
            var volume_tr = GameObject.Find("parent/Menu/btnVolume").transform;
            var nametag_tr = GameObject.Find("parent/Menu/btnNameTagList").transform;
            var endinglist_tr = GameObject.Find("parent/Menu/btnEndingList").transform;
            var achievementlist_tr = GameObject.Find("parent/Menu/btnAchievementList").transform;
            var message_tr = GameObject.Find("parent/Message").transform;

            // Groups are numbered 1 to 5 and chained. For example, the volume button uses x values
            // 900, 0 and -406 with y fixed at 128.5, while the other buttons use -354.73 as the
            // last x.
            screen_menu_slider_.AddNewGroup (
                new ScreenMenuSlider.TransitionObjectsGroup(1)
                    .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(message_tr, new Vector3(5.5f, -400, 0), new Vector3(5.5f, -176f, 0f), new Vector3(5.5f, -349f, 0f)))
                    .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(title, new Vector3(-329f, 400f, 0f), new Vector3(-329f, 222f, 0f), new Vector3(-329f, 300f, 0f)))
            ).AddNewGroup(
                new ScreenMenuSlider.TransitionObjectsGroup(2)
                    .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(volume_tr, new Vector3(900f, 128.5f, 0f), new Vector3(0f, 128.5f, 0f), new Vector3(-406f, 128.5f, 0f)))
            ).AddNewGroup(
                new ScreenMenuSlider.TransitionObjectsGroup(3)
                    .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(nametag_tr, new Vector3(900f, 83.09f, 0f), new Vector3(0f, 83.09f, 0f), new Vector3(-354.73f, 83.09f, 0f)))
            ).AddNewGroup(
                new ScreenMenuSlider.TransitionObjectsGroup(4)
                    .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(endinglist_tr, new Vector3(900f, 35.6f, 0f), new Vector3(0f, 35.6f, 0f), new Vector3(-354.73f, 35.6f, 0f)))
            ).AddNewGroup(
                new ScreenMenuSlider.TransitionObjectsGroup(5)
                    .AddTransitonObjectGroup(new ScreenMenuSlider.TransitionObject(achievementlist_tr, new Vector3(900f, -10.11f, 0f), new Vector3(0f, -10.11f, 0f), new Vector3(-354.73f, -10.11f, 0f)))
            );
            
            audio_system_ = AudioSystem.Instance();
        }

        void OnDisable()
        {
            VitaDeviceInputController.OnkCrossButtonEDown -= OnPressCrossButtonDown;
            VitaDeviceInputController.OnkCircleButtonEDown -= OnPressCircleButtonDown;

            screen_menu_slider_.OnScreenPageSlidingOutCompleted -= HandleOnScreenPageSlidingOutCompleted;
        }

        void HandleOnScreenPageSlidingOutCompleted ()
        {
            // For example, FocusIndex 0, 1 or 2 loads VolumeSetting, NameTagList or EndingList.
            if (isPressedCircle)
            {
                // FocusIndex indexes SCENE_NAMES; the achievement list after them slides nothing out.
                Common.Instance().LoadLevel(SCENE_NAMES[move_selection_item_.FocusIndex]);
                return;
            }
            // Cross path: guide buttons are turned off, then the scene named in open_option_by_ is
            // loaded, which is Menu unless something else assigned it.
            GuideButton.IsEnable = false;
            Common.Instance().LoadLevel(open_option_by_);
            return;
        }
        
        #endregion

        private void OnPressCircleButtonDown()
		{
		    // Presses are ignored while loading, while a help or backup window is open, or while
		    // the slider is already moving, so a second press cannot start another slide-out.
		    if (IsLevelFadeLoading || screen_menu_slider_.IsTransiting) return;
		    // The achievement list is no scene: circle on it does what a tap on its button does.
		    if (move_selection_item_.FocusIndex >= SCENE_NAMES.Length)
		    {
		        GameObject.Find("parent/Menu/btnAchievementList").GetComponent<OptionMenu_AchievementButton>().Pressed(null);
		        return;
		    }

            // Must be set before the slide-out starts, because the completion handler reads it to
            // pick the destination.
            isPressedCircle = true;
            
		    audio_system_.PlaySystem(AudioSystem.SystemClip.kDecide);
		    screen_menu_slider_.StartScreenPageOutGroup();
		}

		private void OnPressCrossButtonDown()
		{
            if (IsLevelFadeLoading || screen_menu_slider_.IsTransiting) return;
		    
            audio_system_.PlaySystem(AudioSystem.SystemClip.kCancel);
            // BGM stops only when the opener is exactly "title", and the comparison is
            // case-sensitive.
            if (audio_system_.IsPlayingBgm() && open_option_by_ == "title")
            {
	            audio_system_.StopBgm();
            }
			isPressedCircle = false;
			screen_menu_slider_.StartScreenPageOutGroup();
            // SelectedIndex is static, so this reset applies to every MoveSelectionMenuItem and
            // not only this menu's.
            MoveSelectionMenuItem.SelectedIndex = 0;
		}

		public void OnPressedHelpButton()
		{
			if(!IsLevelFadeLoading)
			{
				// Raised before the window exists, so IsLevelFadeLoading blocks input from this
				// frame on.
				helpWindowIsOn = true;
				GameObject help = (GameObject)Instantiate(helpWindowPrefab);
				StartCoroutine(WaitForHelpWindowClosing(help));
			}

		}
		IEnumerator WaitForHelpWindowClosing(GameObject o)
		{
			// Unity's overloaded null check turns true once the window object is destroyed, so
			// this polls once per frame until then.
			while(o != null)
			{

				yield return null;
			}

			helpWindowIsOn = false;
		}

		//ロード開始   
		public bool IsLevelFadeLoading 
		{
			// Any one of these three flags blocks circle, cross and help input.
			get { return Common.Instance().is_level_load_fading || helpWindowIsOn || backupWindowIsOn;}
		}

        private AudioSystem audio_system_ = null;
        private AudiosController audios_controller_ = null;
    }
}
