using UnityEngine;

/// <summary>
/// A vertical menu of entries with one cursor: up and down move it (wrapping at the ends), a tap selects an entry
/// by its number, and SelectedIndex -1 means nothing is selected (the cursor is hidden).
/// </summary>
public class SelectionMenu : MonoBehaviour
{
	/// <summary>The entries, top to bottom.</summary>
	[SerializeField]
	Transform[] items;
	/// <summary>The highlight laid over the selected entry; hidden while nothing is selected.</summary>
	[SerializeField]
	Transform cursor;

	int selected_index_ = -1;

	public int SelectedIndex
	{
		get { return selected_index_; }
		set
		{
			// Anything outside the entries is "no selection".
			selected_index_ = (value >= 0 && value < items.Length) ? value : -1;
			UpdateCursor();
		}
	}

	void Awake()
	{
		UpdateCursor();
	}

	/// <summary>From no selection the first press of down takes the first entry; from the last it wraps to the first.</summary>
	public void SelectDown()
	{
		if (items.Length == 0) return;
		SelectedIndex = (selected_index_ + 1) % items.Length;
	}

	/// <summary>From no selection or the first entry, up wraps to the last.</summary>
	public void SelectUp()
	{
		if (items.Length == 0) return;
		SelectedIndex = (selected_index_ <= 0) ? items.Length - 1 : selected_index_ - 1;
	}

	public void SelectbyNumber(int index)
	{
		SelectedIndex = index;
	}

	void UpdateCursor()
	{
		if (!cursor) return;
		cursor.gameObject.SetActive(selected_index_ >= 0);
		if (selected_index_ >= 0) {
			cursor.position = items[selected_index_].position;
		}
	}
}
