using UnityEngine;

/// <summary>
/// The item list screen's state as its touch handlers see it: which panel has the focus (1 the left list of
/// items, 2 the right panel), whether something interrupts the input, and a cursor on each panel. The right
/// panel is a grid of cells, the cursor placed from the grid's origin by row and column. Up and down move the
/// left cursor; cross leaves the list for the adventure menu or the map, whichever opened it.
/// </summary>
public class UIItemList : MonoBehaviour
{
	/// <summary>Set when the adventure menu opens the item list, so that closing it goes back there.</summary>
	public static bool isFromMainMenu;

	/// <summary>The panel taking the input: 1 the left panel, 2 the right panel.</summary>
	public int foucsId = 1;

	/// <summary>Windows that take the input while open (item details, confirmations).</summary>
	[SerializeField]
	GameObject[] interrupting_windows_ = new GameObject[0];

	[SerializeField]
	Transform[] left_panel_items_ = new Transform[0];
	[SerializeField]
	Transform left_cursor_;
	[SerializeField]
	int left_cursor_index_;

	[SerializeField]
	int right_panel_rows_ = 1;
	[SerializeField]
	int right_panel_columns_ = 1;
	/// <summary>Local position of the cell at row 0, column 0, and the step to the next column (x) and row (y, downwards).</summary>
	[SerializeField]
	Vector3 right_panel_origin_;
	[SerializeField]
	Vector2 right_panel_spacing_ = new Vector2(100.0f, 100.0f);
	[SerializeField]
	Transform right_cursor_;
	[SerializeField]
	int right_cursor_row_;
	[SerializeField]
	int right_cursor_column_;

	/// <summary>While a scene fades or one of its windows is open, the panels take no input.</summary>
	public bool IsInterrupting
	{
		get
		{
			if (Common.Instance().is_level_load_fading) return true;
			foreach (GameObject window in interrupting_windows_) {
				if (window && window.activeInHierarchy) return true;
			}
			return false;
		}
	}

	void OnEnable()
	{
		DeviceInputController.OnButton += OnVitaButton;
		DeviceInputController.OnButtonDown += OnVitaButtonDown;
	}

	void OnDisable()
	{
		DeviceInputController.OnButton -= OnVitaButton;
		DeviceInputController.OnButtonDown -= OnVitaButtonDown;
	}

	void OnVitaButton(VitaButtonInput.ButtonFlag buttonFlag)
	{
		if (foucsId != 1 || IsInterrupting) return;
		if (buttonFlag == VitaButtonInput.ButtonFlag.kUp) SetCursorLeftPanel(left_cursor_index_ - 1);
		if (buttonFlag == VitaButtonInput.ButtonFlag.kDown) SetCursorLeftPanel(left_cursor_index_ + 1);
	}

	void OnVitaButtonDown(VitaButtonInput.ButtonFlag buttonFlag)
	{
		if (buttonFlag != VitaButtonInput.ButtonFlag.kCross || IsInterrupting) return;
		if (isFromMainMenu) {
			Common.Instance().LoadLevel("Menu");
		} else {
			Scene.Map.MapSystem.Instance().LoadMapLevel();
		}
	}

	public void SetCursorLeftPanel(int index)
	{
		if (index < 0 || index >= left_panel_items_.Length) return;
		left_cursor_index_ = index;
		if (left_cursor_) {
			left_cursor_.position = left_panel_items_[index].position;
		}
	}

	public void SetCursorRightPanel(int row, int column)
	{
		if (row < 0 || row >= right_panel_rows_ || column < 0 || column >= right_panel_columns_) return;
		right_cursor_row_ = row;
		right_cursor_column_ = column;
		if (right_cursor_) {
			right_cursor_.localPosition = right_panel_origin_ + new Vector3(column * right_panel_spacing_.x, -row * right_panel_spacing_.y, 0.0f);
		}
	}
}
