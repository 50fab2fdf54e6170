namespace UI.List
{
	/// <summary>
	/// An entry of a list: its selection state and the data it shows.
	/// </summary>
	public interface IListItemBase
	{
		bool GetSelected ();
		void SetSelected (bool selected);
		void Notify (System.Object reference);
	}
}
