/*
 * Makes one album thumbnail cell touch-driven. Pressing down moves the album cursor to this cell
 * and plays the cursor sound. A full press on the cell that already holds the cursor becomes a
 * virtual Square push in mark mode, or a Circle push otherwise.
 */
using UnityEngine;
using Scene.BonusMenu;

public class AlbumMenuThumbnailButton : MonoBehaviour {

	[SerializeField] private int rowIndex;
	[SerializeField] private int columnIndex;

	private Album album;
	private AlbumMenu_MarkMode markMode;

	void Start () {
		// Expects the Album component three levels up the hierarchy; otherwise the later calls on
		// album fail.
		album = transform.parent.parent.parent.GetComponent<Album>();
		tk2dButton button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent += PressedEvent;
		button.ButtonDownEvent += DownEvent;
		button.ButtonUpEvent += UpEvent;
		markMode = album.GetComponentInChildren<AlbumMenu_MarkMode>();
	}

	private void PressedEvent(tk2dButton t) {
		// Presses on any cell other than the current cursor cell produce no button push.
		if (album.GetCursorRow() == rowIndex && album.GetCursorColumn() == columnIndex) {
			if (markMode.MarkModeisOn()) {
				VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kSquare);
			}
			else {
				VitaButtonInput.Instance().PushButton(VitaButtonInput.ButtonFlag.kCircle);
			}
		}
	}

	private void DownEvent(tk2dButton t) {
		album.SetCursor(rowIndex, columnIndex);
		AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
	}

	private void UpEvent(tk2dButton t) {

	}
}
