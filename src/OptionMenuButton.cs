/*
 * Routes touch input on one option menu entry into the menu's own focus and confirm logic.
 */
using UnityEngine;
using Scene.OptionMenu;

public class OptionMenuButton : MonoBehaviour {
	[SerializeField] int thisMenuIndex;
	public MoveSelectionMenuItem moveSelectionMenuItem;
	public OptionMenu optionMenu;
	
	void Start(){
		tk2dButton button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent += PressedEvent;
		button.ButtonDownEvent += DownEvent;
		button.ButtonUpEvent += UpEvent;
	}

	void PressedEvent(tk2dButton t){
		// A press confirms only when this entry already has focus, so the first tap focuses the
		// entry and a second tap selects it.
		if(moveSelectionMenuItem.ReturnFocusedItemIndex() == thisMenuIndex ){
			VitaButtonInput.Instance().PushButton( VitaButtonInput.ButtonFlag.kCircle );
		}
	}

	void DownEvent(tk2dButton t){
		// Focus moves on touch-down unless the menu is already handling a confirm.
		if(optionMenu.isPressedCircle == false){
			moveSelectionMenuItem.UpdateFocuseItem( thisMenuIndex, true );
			moveSelectionMenuItem.FocusIndex = thisMenuIndex;
			AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kCursor );
		}

	}

	void UpEvent(tk2dButton t){
	}

}
