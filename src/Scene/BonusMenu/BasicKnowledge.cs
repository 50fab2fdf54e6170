namespace Scene.BonusMenu
{
    using UnityEngine;

    /// <summary>
    /// The basic knowledge screen's list: which of its rows is selected.
    /// </summary>
    public class BasicKnowledge : MonoBehaviour
    {
        private int _selectedItemListIndex;

        public int GetSelectedItemListIndex()
        {
            return _selectedItemListIndex;
        }

        public void SelectionByIndex(int index)
        {
            _selectedItemListIndex = index;
        }
    }
}
