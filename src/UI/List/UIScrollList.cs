using System.Collections.Generic;
using UnityEngine;

namespace UI.List
{
	/// <summary>
	/// A vertical list showing one row per element of its data source. Rows are copies of a row template laid out
	/// one under another; each row's list item (if it has one) is given its element through Notify.
	/// </summary>
	public class UIScrollList : MonoBehaviour
	{
		public enum SortOrder
		{
			Ascending,
			Descending,
		}

		/// <summary>The data a list shows: its elements by index.</summary>
		public interface IStore
		{
			object this [int index] { get; }
			int Count { get; }
		}

		/// <summary>The row copied for each element (kept inactive in the scene).</summary>
		[SerializeField]
		GameObject row_template_;
		/// <summary>Where the rows go; this object when unset.</summary>
		[SerializeField]
		Transform content_;
		/// <summary>Distance from one row to the next, downwards.</summary>
		[SerializeField]
		float row_height_ = 40.0f;

		IStore store_;
		readonly List<GameObject> rows_ = new List<GameObject> ();

		public void SetDataSource (IStore store)
		{
			store_ = store;
		}

		/// <summary>Rebuilds the rows from the data source: as many rows as elements, each told its element.</summary>
		public void Refresh ()
		{
			int count = (store_ != null) ? store_.Count : 0;
			Transform parent = content_ ? content_ : transform;
			while (rows_.Count < count) {
				GameObject row = (GameObject)Instantiate (row_template_, parent);
				row.name = "Row" + rows_.Count;
				row.transform.localPosition = new Vector3 (0.0f, -row_height_ * rows_.Count, 0.0f);
				rows_.Add (row);
			}
			for (int i = 0; i < rows_.Count; ++i) {
				rows_ [i].SetActive (i < count);
				if (i >= count) continue;
				foreach (IListItemBase item in rows_ [i].GetComponents<IListItemBase> ()) {
					item.Notify (store_ [i]);
				}
			}
		}

		/// <summary>No row is shown as selected.</summary>
		public void HideSelection ()
		{
			foreach (GameObject row in rows_) {
				foreach (IListItemBase item in row.GetComponents<IListItemBase> ()) {
					item.SetSelected (false);
				}
			}
		}
	}
}
