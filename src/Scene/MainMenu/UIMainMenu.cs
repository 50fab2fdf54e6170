/*
 * Runs an in-game menu: it loads its text from Lua string tables, sends device button events to a
 * selection of entries 0 through 4, and leaves through a page-out transition that ends by loading
 * either the chosen scene or the map level. CharacterData adapts the shared character array in
 * game_data to the UIScrollList store interface, so the status list reads game data directly.
 * Every input path is gated by IsInterrupting, which stays true during a level fade, a page
 * transition, a pending selection or an open load window. The return-to-title confirmation dims
 * the menu sprites and disables the button colliders until its completion callback restores them.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UI.List;
using ForUniLua;
using Color = UnityEngine.Color;

namespace Scene.MainMenu
{
	/// <summary>
	/// Holds no state of its own: each indexer, Add, Remove and Search call goes straight to
	/// Common's game_data, and Add, Remove and Search cast their argument to string.
	/// </summary>
	public class CharacterData : UIScrollList.IStore {
		public object this [int index] {
			get { return Common.Instance ().game_data.characters [index]; }
			set { Common.Instance ().game_data.characters [index] = (Haunted.Character)value; }
		}

		public object[] Elements {
			get{ return Common.Instance ().game_data.characters; }
		}

		public int Count {
			// Count is read from character_count and not from Elements.Length, so the two values
			// are taken separately.
			get{ return Common.Instance ().game_data.character_count; }
		}

		public bool Add( object value )
		{
			return Common.Instance().game_data.AddCharacter( (string)value );
		}

		public bool Remove( object value )
		{
			return Common.Instance().game_data.RemoveCharacter( (string)value );
		}

		public void Clear(){
		}

		public int Search( object value ){
			return Common.Instance().game_data.SearchCharacter( (string)value );
		}

		public void Sort (UIScrollList.SortOrder sort_order) {
		}
	}

	public class UIMainMenu : MonoBehaviour
	{
		[SerializeField]
		UIScrollList characterStatus;
		[SerializeField]
		SelectionMenu selection_menu;
		[SerializeField]
		tk2dTextMesh playTime;
		[SerializeField]
		tk2dTextMesh menuItemMessage;

		int oldPlayTime;
		int newPlayTime;
		UIChoiceWindows choiceWindows;
		string[] menuMessages;
		string[] returnToTitleMessages = new string[]{ };
		MenuTransition menuTransition;
		string nextScene;
		Common common;
		AudioSystem audioSystem;
		bool returnedToMap;
		bool accessed;
		bool loadWindowisActive;
		string play_time_format;
		static AudioClip playClip;

		[SerializeField]
		GameObject mobileSaveLoadPrefab;

		[SerializeField]
		Collider[] buttonColliders;

		[SerializeField]
		MeshRenderer msgBG;
		[SerializeField]
		MeshRenderer msgTxt;

		/// <summary>
		/// Toggles every listed collider together, blocking pointer presses while the load window
		/// or the title confirmation is open.
		/// </summary>
		void SetEnableButtonColliders(bool enable)
		{
			for(int i = 0; i < buttonColliders.Length; ++i) {
				buttonColliders[i].enabled = enable;
			}
		}

		/// <summary>
		/// Every input handler returns early while this is true, so a second press cannot start
		/// another action mid-fade, mid-transition, while a choice is pending or while the load
		/// window is up.
		/// </summary>
		public bool IsInterrupting{ get{ return common.is_level_load_fading || (menuTransition && menuTransition.IsTransiting) || accessed || loadWindowisActive; } }

		/// <summary>
		/// Awake runs before the first OnEnable, so menuTransition is already fetched here when the
		/// page events are subscribed.
		/// </summary>
		void OnEnable() {
			DeviceInputController.OnButton += OnVitaButton;
			DeviceInputController.OnButtonDown += OnVitaButtonDown;

			if (menuTransition) {
				menuTransition.OnPageInCompleted += OnPageInCompleted;
				menuTransition.OnPageOutCompleted += OnPageOutCompleted;
			}
		}

		void OnDisable() {
			DeviceInputController.OnButton -= OnVitaButton;
			DeviceInputController.OnButtonDown -= OnVitaButtonDown;

			if (menuTransition) {
				menuTransition.OnPageInCompleted -= OnPageInCompleted;
				menuTransition.OnPageOutCompleted -= OnPageOutCompleted;
			}
		}

		void Awake()
		{
			common = Common.Instance();
			audioSystem = AudioSystem.Instance();
			menuTransition = GetComponent<MenuTransition>();
			// Places the menu at its page-in start position before Start calls StartPageIn.
			menuTransition.MoveToPageInPosition();
		}

		IEnumerator Start()
		{
			// playClip is static, so it is played once and then cleared, and a later menu instance
			// does not replay it.
			if (playClip) {
				AudioSystem.Instance().PlayBgm(playClip);
				playClip = null;
			}

			Initialize();

			// Passing -1 clears the explanation text, because DisplayMenuItemMessage shows an
			// empty string for out-of-range indexes.
			DisplayMenuItemMessage( -1);
			characterStatus.Refresh();
			characterStatus.HideSelection();

			if (menuTransition) {
				menuTransition.StartPageIn();
			}

			yield return null;
		}

		void OnVitaButton( VitaButtonInput.ButtonFlag buttonFlag )
		{
			if (IsInterrupting) return;
			switch(buttonFlag)
			{
			case VitaButtonInput.ButtonFlag.kUp:
			case VitaButtonInput.ButtonFlag.kDown:
				// Cursor moves are ignored while the return-to-title window is open.
				if (selection_menu && !choiceWindows.GetActive()) {
					PlayCursorSound();
					if(buttonFlag == VitaButtonInput.ButtonFlag.kUp) {
						selection_menu.SelectUp();
					}else {
						selection_menu.SelectDown();
					}
					DisplayMenuItemMessage(selection_menu.SelectedIndex);
				}
				break;
			}
		}

		public void SetCursorIndex(int index)
		{
			if (IsInterrupting) return;
			if(selection_menu && !choiceWindows.GetActive()){
				PlayCursorSound();
				selection_menu.SelectbyNumber(index);
				DisplayMenuItemMessage(selection_menu.SelectedIndex);
			}
		}
		public int GetCursorIndex()
		{
			return selection_menu.SelectedIndex;
		}

		void OnVitaButtonDown( VitaButtonInput.ButtonFlag buttonFlag )
		{
			if (IsInterrupting) return;
			switch(buttonFlag) {
			case VitaButtonInput.ButtonFlag.kCircle:
				pushedOKButton = true;
				// While the choice window is open, circle only confirms "yes" (index 0), and only
				// once the window reports IsStandBy.
				if ( choiceWindows.GetActive() ){
					if( choiceWindows.IsStandBy ) {
						GameObject o = GameObject.Find("ProhibitQuickSave");
						if(o != null)
							Destroy(o);

						PlayDecideSound();
						choiceWindows.SetActiveConfirmation( 0 );
					}
				} else {
					// accessed keeps IsInterrupting true until the scene switch completes; the
					// cases that stay in this scene reset it at once.
					accessed = true;
					switch ( selection_menu.SelectedIndex ) {
					case 0:
						PlayDecideSound();
						UIItemList.isFromMainMenu = true;
						SwitchToNextScene ( "ItemList" );
						break;
					case 1:
						PlayDecideSound();
						menu_index = selection_menu.SelectedIndex;
						Scene.OptionMenu.OptionMenu.open_option_by_ = "Menu";
						SwitchToNextScene ( "OptionMenu" );
						break;
					case 2:
						PlayDecideSound();
						accessed = false;
						// loadWindowisActive and the disabled colliders last until
						// WaitLoadCanvasClose sees the instantiated prefab destroyed.
						loadWindowisActive = true;
						GameObject o = GameObject.Instantiate(mobileSaveLoadPrefab) as GameObject;
						o.GetComponent<SaveLoadSceneManager>().SetMode(SaveLoadSceneManager.SaveLoadScene_Mode.Load);
						SetEnableButtonColliders(false);
						StartCoroutine(WaitLoadCanvasClose(o));
						break;
					case 3:
						PlayDecideSound();
						accessed = false;
						menuItemMessage.text = returnToTitleMessages[0];
						Color color = Color.white;
						// Sets r, g and b to 111/255 (about 0.435), a gray that dims the sprites
						// while the confirmation is shown.
						color.r = color.g = color.b = (111.0f/255.0f);
						ChangeSpriteColor(color);
						choiceWindows.SetActive( true );
						msgBG.enabled = true;
						msgTxt.enabled = true;
						choiceWindows.StartTransition();
						SetEnableButtonColliders(false);
						break;
					case 4:
						accessed = false;
						// The resume save runs only when no ProhibitQuickSave object exists in the
						// scene; otherwise only the cancel sound plays.
						if (GameObject.Find("ProhibitQuickSave") == null)
						{
							PlayDecideSound();
							GetComponent<SaveLoad_Resume>().ResumeSave();
						}
						else
						{
							PlayCancelSound();
						}
						break;
					default:
						accessed = false;
						break;
					}
				}
				break;
			case VitaButtonInput.ButtonFlag.kCross:
				if ( choiceWindows.GetActive() ){
					if( choiceWindows.IsStandBy ) {
						PlayCancelSound();
						choiceWindows.SetActiveConfirmation( 1 );
						msgBG.enabled = false;
						msgTxt.enabled = false;
					}
				} else {
					PlayCancelSound();
					// returnedToMap makes OnPageOutCompleted load the map level, so the null scene
					// name is never passed to LoadLevel.
					returnedToMap = true;
					SwitchToNextScene( null );
				}
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Polls once per frame; Unity's overloaded == makes a destroyed object equal null, so the
		/// loop ends once the save/load prefab is destroyed.
		/// </summary>
		IEnumerator WaitLoadCanvasClose(GameObject o)
		{
			while(o != null)
			{
				yield return null;
			}
			SetEnableButtonColliders(true);
			loadWindowisActive = false;
		}

		void KeepMenuBGM()
		{
			var playBgm = ((AudioSystem)AudioSystem.Instance()).GetComponents<AudioSource>().FirstOrDefault(a=>a.loop);
			if (playBgm) { playClip = playBgm.clip; }
		}

		void OnPageInCompleted()
		{
			// After page-in, no entry is selected and the explanation is cleared.
			selection_menu.SelectedIndex = -1;
			if (menu_index != 0) {
				menu_index = 0;
			}
			DisplayMenuItemMessage(selection_menu.SelectedIndex);
		}

		void OnPageOutCompleted()
		{
			if (returnedToMap) {
				Map.MapSystem.Instance().LoadMapLevel ();
			} else {
				common.LoadLevel (nextScene);
			}
		}
		void Initialize() {
			// Lua arrays are 1-based, so element i is read with index i + 1, and each Table is
			// released by its using block.
			using (ForUniLua.Table globalTable = HauntedLua.Instance ().GetTable ("Database.StringTable")) {
				using (ForUniLua.Table adventureMenuTable = HauntedLua.Instance ().GetTable ("Database.StringTable.adventure_menu.return_to_title_message")) {
					int length = adventureMenuTable.GetLength ();
					returnToTitleMessages = new string[length];
					for (int i = 0; i < length; ++i) {
						returnToTitleMessages [i] = adventureMenuTable.GetString (i + 1);
					}
					// The yes and no labels come from the global string table, and the window
					// stays hidden until title return is chosen.
					choiceWindows = UIChoiceWindows.CreateWindow ("MainMenu/ChoiceWindows", null, globalTable.GetString ("yes"), globalTable.GetString ("no"));
					if (choiceWindows) {
						choiceWindows.OnConfirmationCompleted = OnChoiceWindowsConfirmationCompleted;
						choiceWindows.SetActive (false);
					}
				}
			}

			using (ForUniLua.Table explainTable = HauntedLua.Instance ().GetTable ("Database.StringTable.adventure_menu.explain")) {
				int length = explainTable.GetLength ();
				menuMessages = new string[length];
				for (int i = 1; i <= length; ++i) {
					menuMessages [i - 1] = explainTable.GetString (i);
				}
			}

			using (ForUniLua.Table globalTable = HauntedLua.Instance ().GetTable ("Database.StringTable")) {
				play_time_format = globalTable.GetString ("play_time");
			}

			characterStatus.SetDataSource( new CharacterData());
		}

		void OnChoiceWindowsConfirmationCompleted( UIChoiceWindows windows, int index ) {
			// The message is redisplayed first because case 3 replaced it with the return-to-title
			// prompt.
			DisplayMenuItemMessage(selection_menu.SelectedIndex);
			switch(index) {
			case 0:
				Adventure.AdventureSystem.Instance().EndChapter();
				ChangeSpriteColor(Color.white);
				SwitchToNextScene( "ChapterClear" );
				windows.gameObject.SetActive( false );
				break;
			case 1:
				ChangeSpriteColor(Color.white);
				windows.gameObject.SetActive( false );
				//リターンタイトルウィンドウから戻る時にボタン検知が再開されるように設定
				SetEnableButtonColliders(true);
				break;
			}
		}

		void Update() {
			// Text is rebuilt and committed only when the second count changes, not on every
			// frame.
			if(playTime) {
				newPlayTime = common.system_data.play_time;
				if(oldPlayTime != newPlayTime) {
					// Seconds are split into hours (3 digits), minutes and seconds; for example
					// 3725 gives "001", "02" and "05" for play_time_format.
					playTime.text = string.Format(play_time_format, (newPlayTime / (60 * 60)).ToString("000"), (newPlayTime % (60 * 60) / 60).ToString("00"), (newPlayTime % (60 * 60) % 60).ToString("00"));
					playTime.Commit();
					oldPlayTime = newPlayTime;
				}
			}
		}

		void DisplayMenuItemMessage( int index ) {
			// Any index outside menuMessages, including -1, shows empty text.
			menuItemMessage.text = (index >= 0 && index < menuMessages.Length) ? menuMessages[index] : string.Empty;
			menuItemMessage.Commit();
		}

		IEnumerator WaitLoadGameData( System.Action action ) {
			SaveLoadController save_load_controller = SaveLoadController.Instance();
			save_load_controller.CallLoadForGameData(1);
			
			FadeQuad fade_ = base.gameObject.GetComponent<FadeQuad>();
			
			if (fade_ == null) {
				fade_ = base.gameObject.AddComponent<FadeQuad>();
			}
			fade_.Fadeout ();
			
			while (fade_.IsFading()) {
				yield return null;
			}
			
			while (save_load_controller.IsBusy()) {
				yield return null;
			}

			fade_.Fadein();

			while (fade_.IsFading()) {
				yield return null;
			}

			if(action != null && save_load_controller.IsSuccessLastDataLoad()) {
				action();
			}else{
				accessed = false;
			}
		}

		void ChangeSpriteColor(Color newColor)
		{
			SpriteHelper.ChangeChildrenColor(transform, newColor, new string[]{"MsgBackground", "MsgText"});
		}

		/// <summary>
		/// With a MenuTransition the scene name is stored and loaded after page-out; without one it
		/// is loaded at once.
		/// </summary>
		void SwitchToNextScene( string nextScene ) {
			selection_menu.SelectedIndex = -1;
			DisplayMenuItemMessage( -1);

			if (menuTransition) {
				this.nextScene = nextScene;
				menuTransition.StartPageOut();
			} else {
				common.LoadLevel( nextScene );
			}
		}

		void PlayCursorSound() {
			audioSystem.PlaySystem( AudioSystem.SystemClip.kCursor );
		}

		void PlayCancelSound() {
			audioSystem.PlaySystem( AudioSystem.SystemClip.kCancel );
		}

		void PlayDecideSound() {
			audioSystem.PlaySystem( AudioSystem.SystemClip.kDecide );
		}

		static int menu_index = 0;
		[System.NonSerialized]
		public bool pushedOKButton = false;
	}
}
