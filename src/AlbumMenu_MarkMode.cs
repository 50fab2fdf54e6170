/*
 * A button that toggles album mark mode and swaps its icon sprite to match.
 * AlbumMenuThumbnailButton reads MarkModeisOn to choose Square over Circle.
 */
using UnityEngine;

public class AlbumMenu_MarkMode : MonoBehaviour {

	[SerializeField]
	private tk2dSprite sprite;

	private bool markModeisOn;

	public bool MarkModeisOn() {
		return markModeisOn;
	}

	protected void Start () {
		tk2dButton button = GetComponent<tk2dButton>();
	    button.ButtonPressedEvent += ToggleMarkMode;
	}

	/// <summary>
	/// Virtual, so a subclass can change what toggling does.
	/// </summary>
	protected virtual void ToggleMarkMode(tk2dButton t) {
		markModeisOn = !markModeisOn;
		if (markModeisOn) {
			sprite.SetSprite(sprite.GetSpriteIdByName("albumlist_icon_mark_on"));
		}
		else {
			sprite.SetSprite(sprite.GetSpriteIdByName("albumlist_icon_mark"));
		}
	}
}
