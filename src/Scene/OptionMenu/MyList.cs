using UnityEngine;

namespace Scene.OptionMenu
{
	/// <summary>
	/// The scrolling name-tag list: a grid of entries showing the students from top_index_ on. Moving to an entry
	/// highlights it and gives its student's list index the focus in the NameTagListMenu above.
	/// </summary>
	public class MyList : MonoBehaviour
	{
		[SerializeField]
		MyGridItem grid_item_;
		/// <summary>List index of the student on the grid's first entry.</summary>
		[SerializeField]
		int top_index_;

		/// <summary>Focuses the grid's entry at index; an index outside the grid changes nothing.</summary>
		public void MoveItembyIndex(int index)
		{
			if (index < 0 || index >= grid_item_.name_list_item.Count) return;
			for (int i = 0; i < grid_item_.name_list_item.Count; ++i) {
				grid_item_.name_list_item[i].ForcusItem(i == index);
			}
			GetComponentInParent<NameTagListMenu>().name_tag_list_.CurrentForcusListIndex = top_index_ + index;
		}
	}
}
