/*
 * Abstract base for list entries on Unity objects: subclasses supply selection, marking and
 * notification, while this base holds an inspector-set sort id and shows or hides the entry
 * through its GameObject.
 */
using System;
using UnityEngine;


namespace UI.List
{
	public abstract class UIListItemBase : MonoBehaviour, IListItemBase
	{
		[SerializeField]
		protected int sortId;
		protected bool selected;
		protected bool marked;
		
		public int SortId
		{
			get { return sortId; }
			set { sortId = value; }
		}

		public abstract bool GetSelected ();
		public abstract void SetSelected (bool selected);
		public abstract void SetMarked (bool marked);
		public abstract bool GetMarked ();
		public abstract void Notify (System.Object reference);

		protected virtual void Awake ()
		{

		}

		public void SetActive (bool active)
		{
			gameObject.SetActive (active);
		}

		public bool GetActive ()
		{
			return gameObject.activeSelf;
		}
	}
}
