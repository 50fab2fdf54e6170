using System;
using UnityEngine;

/// <summary>
/// A vertical menu of items: up and down (pressed or repeated) move the focus, which shows on the items' sprites,
/// and the focused item's message shows in message_label_. The focus is one static index shared by every menu,
/// so the option menu can reset it for the next opening. The menu moves only while CurrentScreenEn is the screen
/// it belongs to (menu_screen_) and its screen slider, if any, is not sliding.
/// </summary>
public class MoveSelectionMenuItem : MonoBehaviour
{
	[Serializable]
	public class MenuItem
	{
		/// <summary>Shows the focus; may be left empty.</summary>
		public tk2dSprite sprite_;
		public string normal_sprite_name_ = "";
		public string focus_sprite_name_ = "";
		/// <summary>Shown in message_label_ while the item has the focus.</summary>
		public string message_ = "";
	}

	/// <summary>The focused item of the menu on screen.</summary>
	public static int SelectedIndex = 0;

	public MenuItem[] menu_item_ = new MenuItem[0];
	public tk2dTextMesh message_label_;

	/// <summary>The screen these items belong to; CurrentScreenEn starts there.</summary>
	[SerializeField] private Option menu_screen_ = Option.OptionMenu;
	[SerializeField] private ScreenMenuSlider screen_menu_slider_;

	public Option CurrentScreenEn { get; set; }

	public int FocusIndex
	{
		get { return SelectedIndex; }
		set { SelectedIndex = value; }
	}

	void Awake()
	{
		CurrentScreenEn = menu_screen_;
	}

	void Start()
	{
		// The screen fills the messages in its Awake.
		if( FocusIndex < 0 || FocusIndex >= menu_item_.Length ) FocusIndex = 0;
		UpdateFocuseItem( FocusIndex, true );
	}

	// After Update: the button state is this frame's, as the button events see it.
	void LateUpdate()
	{
		if( CurrentScreenEn != menu_screen_ || menu_item_.Length == 0 ) return;
		if( screen_menu_slider_ != null && screen_menu_slider_.IsTransiting ) return;
		var input = VitaButtonInput.Instance();
		int move = 0;
		if( input.IsButtonDown( VitaButtonInput.ButtonFlag.kUp ) || input.IsButtonRepeat( VitaButtonInput.ButtonFlag.kUp ) ) move = -1;
		else if( input.IsButtonDown( VitaButtonInput.ButtonFlag.kDown ) || input.IsButtonRepeat( VitaButtonInput.ButtonFlag.kDown ) ) move = 1;
		if( move == 0 ) return;

		AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kCursor );
		FocusIndex = ( FocusIndex + move + menu_item_.Length ) % menu_item_.Length;
		UpdateFocuseItem( FocusIndex, true );
	}

	public int ReturnFocusedItemIndex()
	{
		return FocusIndex;
	}

	/// <summary>Shows item index focused (the others not) and its message; focus false shows it unfocused.</summary>
	public void UpdateFocuseItem( int index, bool focus )
	{
		for( int i = 0; i < menu_item_.Length; ++i )
		{
			var item = menu_item_[i];
			if( item.sprite_ == null ) continue;
			if( i == index ) item.sprite_.SetSprite( focus ? item.focus_sprite_name_ : item.normal_sprite_name_ );
			else if( focus ) item.sprite_.SetSprite( item.normal_sprite_name_ );
		}
		if( focus && message_label_ != null && index >= 0 && index < menu_item_.Length )
		{
			message_label_.text = menu_item_[index].message_;
			message_label_.Commit();
		}
	}
}
