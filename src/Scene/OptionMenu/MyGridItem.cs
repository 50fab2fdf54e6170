using System.Collections.Generic;
using UnityEngine;

namespace Scene.OptionMenu
{
	/// <summary>A grid of name-tag list entries: its entries in list order.</summary>
	public class MyGridItem : MonoBehaviour
	{
		public List<MyListItem> name_list_item = new List<MyListItem>();
	}
}
