using System;


namespace UI.List
{
	/// <summary>
	/// An entry of a list: its order, selection and mark state, the data it shows and its visibility.
	/// </summary>
	public interface IListItemBase
	{
		int SortId { get; set; }

		bool GetSelected ();
		void SetSelected (bool selected);
		void SetMarked (bool marked);
		bool GetMarked ();
		void Notify (System.Object reference);

		void SetActive (bool active);
		bool GetActive ();
	}
}
