namespace Scene.BonusMenu
{
    using System.Collections.Generic;
    using UI.List;
    using UnityEngine;

    /// <summary>
    /// A vertical list of text rows, each a copy of the item prefab placed directly under ListBox, so a
    /// row's sibling index is its list index (the rows' tap handlers rely on that). A move swaps two
    /// rows, an appended row goes to the front, a removed one leaves at once. One row is selected; while
    /// the list is selecting, that row is coloured as the cursor. ListBox scrolls so the selected row
    /// stays among the rows in view, and the scroll bar follows it.
    /// </summary>
    public class ListManager
    {
        /// <summary>Distance from one row to the next, downwards.</summary>
        private const float ItemHeight = 40f;
        /// <summary>How many rows the list shows at once.</summary>
        private const int LinesInView = 5;
        /// <summary>Alpha of a row picked up to be placed.</summary>
        private const float TransparentAlpha = 0.5f;

        private static readonly Color NormalColor = new Color(1f, 1f, 1f);
        private static readonly Color SelectedColor = new Color(1f, 0.85f, 0.3f);
        private static readonly Color MoveColor = new Color(0.4f, 0.8f, 1f);

        private readonly List<Transform> _items = new List<Transform>();
        private Transform _listBox;
        private Vector3 _listBoxHome;
        private ScrollBarManager _scrollBarManager;
        private int _selectedIndex;
        private int _topIndex;
        private bool _isSelecting;
        private bool _isColorMove;

        /// <summary>Where the rows go. Its position when set is the list's unscrolled place.</summary>
        public Transform ListBox
        {
            get { return _listBox; }
            set
            {
                _listBox = value;
                if (value != null) _listBoxHome = value.localPosition;
            }
        }

        /// <summary>The object carrying the list's UIScrollBar.</summary>
        public Transform ScrollBar { get; set; }

        /// <summary>The row prefab copied for each text.</summary>
        public Transform Item { get; set; }

        public ScrollBarManager ScrollBarManager
        {
            get
            {
                if (_scrollBarManager == null) _scrollBarManager = new ScrollBarManager(this);
                return _scrollBarManager;
            }
        }

        public bool IsSelecting
        {
            get { return _isSelecting; }
        }

        public int SelectedItemListIndex
        {
            get { return _selectedIndex; }
        }

        /// <summary>The selected text's index: each row shows its own text, so it is the row's.</summary>
        public int SelectedContentTextIndex
        {
            get { return _selectedIndex; }
        }

        /// <summary>The selected row's text.</summary>
        public string GetSelectedContentText
        {
            get { return RowText(_items[_selectedIndex]); }
        }

        /// <summary>The selected row; null when the list is empty.</summary>
        public Transform GetSelectedItemList
        {
            get { return _selectedIndex < _items.Count ? _items[_selectedIndex] : null; }
        }

        public int GetItemListCount
        {
            get { return _items.Count; }
        }

        /// <summary>Adds a row for each text, in order, after the rows already there.</summary>
        public void Create(string[] contentTexts)
        {
            foreach (string text in contentTexts)
            {
                Transform row = Object.Instantiate(Item, ListBox);
                foreach (tk2dTextMesh mesh in row.GetComponentsInChildren<tk2dTextMesh>(true))
                {
                    mesh.SetText(text);
                }
                _items.Add(row);
            }
            Refresh();
        }

        public void SetFirstSelection()
        {
            SetSelectIndex(0);
        }

        /// <summary>Selects the row at index (kept within the list) and makes this list the selecting one.</summary>
        public void SetSelectIndex(int index)
        {
            _selectedIndex = Mathf.Clamp(index, 0, Mathf.Max(0, _items.Count - 1));
            _isSelecting = true;
            _isColorMove = false;
            Refresh();
        }

        /// <summary>The cursor one row down; it stays on the last row.</summary>
        public void NextSelection()
        {
            if (_selectedIndex + 1 >= _items.Count) return;
            _selectedIndex++;
            _isColorMove = false;
            Refresh();
        }

        /// <summary>The cursor one row up; it stays on the first row.</summary>
        public void PreviousSelection()
        {
            if (_selectedIndex <= 0) return;
            _selectedIndex--;
            _isColorMove = false;
            Refresh();
        }

        public void DisableSelection()
        {
            _isSelecting = false;
            _isColorMove = false;
            Refresh();
        }

        public void ResumeSelection()
        {
            _isSelecting = true;
            Refresh();
        }

        /// <summary>The selected row trades places with the one below it and stays selected.</summary>
        public virtual void MoveNextSelectedItem()
        {
            if (_selectedIndex + 1 >= _items.Count) return;
            Swap(_selectedIndex, _selectedIndex + 1);
            _selectedIndex++;
            Refresh();
        }

        /// <summary>The selected row trades places with the one above it and stays selected.</summary>
        public virtual void MovePreviousSelectedItem()
        {
            if (_selectedIndex <= 0 || _selectedIndex >= _items.Count) return;
            Swap(_selectedIndex, _selectedIndex - 1);
            _selectedIndex--;
            Refresh();
        }

        /// <summary>
        /// A copy of newChild (a row of this or another list, as it looks) becomes the first row. The
        /// selected row stays selected.
        /// </summary>
        public void AppendChild(Transform newChild)
        {
            Transform row = Object.Instantiate(newChild, ListBox);
            row.SetAsFirstSibling();
            if (_items.Count > 0) _selectedIndex++;
            _items.Insert(0, row);
            Refresh();
        }

        /// <summary>The selected row goes; the cursor stays at its place, or on the new last row.</summary>
        public virtual void RemoveSelectedItem()
        {
            if (_selectedIndex >= _items.Count) return;
            DestroyRow(_items[_selectedIndex]);
            _items.RemoveAt(_selectedIndex);
            _selectedIndex = Mathf.Clamp(_selectedIndex, 0, Mathf.Max(0, _items.Count - 1));
            _isColorMove = false;
            Refresh();
        }

        public virtual void RemoveAllItems()
        {
            foreach (Transform row in _items) DestroyRow(row);
            _items.Clear();
            _selectedIndex = 0;
            _isColorMove = false;
            Refresh();
        }

        public void ChangeAlphaSelectedItemToNormal()
        {
            SetAlpha(GetSelectedItemList, 1f);
        }

        public void ChangeAlphaSelectedItemToTransparent()
        {
            SetAlpha(GetSelectedItemList, TransparentAlpha);
        }

        public void ChangeAllToNormalAlpha()
        {
            foreach (Transform row in _items) SetAlpha(row, 1f);
        }

        /// <summary>The selected row takes the colour of a row being placed, until the cursor leaves it.</summary>
        public void SetColorMove()
        {
            _isColorMove = true;
            Refresh();
        }

        /// <summary>Scrolls back to the first row.</summary>
        internal void ScrollToTop()
        {
            _topIndex = 0;
            PlaceListBox();
        }

        private void Swap(int a, int b)
        {
            Transform row = _items[a];
            _items[a] = _items[b];
            _items[b] = row;
        }

        /// <summary>Lays the rows out in order, colours them and keeps the selected one in view.</summary>
        private void Refresh()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Transform row = _items[i];
                // ListBox holds just the rows, so putting each last in turn gives the list order.
                row.SetAsLastSibling();
                row.localPosition = new Vector3(0f, -ItemHeight * i, 0f);
                Color color = NormalColor;
                if (_isSelecting && i == _selectedIndex) color = _isColorMove ? MoveColor : SelectedColor;
                SetColor(row, color);
            }

            int maxTop = Mathf.Max(0, _items.Count - LinesInView);
            if (_selectedIndex < _topIndex) _topIndex = _selectedIndex;
            if (_selectedIndex >= _topIndex + LinesInView) _topIndex = _selectedIndex - LinesInView + 1;
            _topIndex = Mathf.Clamp(_topIndex, 0, maxTop);
            PlaceListBox();
        }

        private void PlaceListBox()
        {
            if (ListBox != null) ListBox.localPosition = _listBoxHome + new Vector3(0f, ItemHeight * _topIndex, 0f);
            // The bar's size from the number of rows against the rows in view, its place from the first row in view.
            UIScrollBar bar = ScrollBar == null ? null : ScrollBar.GetComponentInChildren<UIScrollBar>(true);
            if (bar == null) return;
            bar.ResizeScrollBar(_items.Count, LinesInView);
            bar.ScrollToPosition(_topIndex);
        }

        /// <summary>The text a row shows: that of its first text mesh, empty when it has none.</summary>
        private static string RowText(Transform row)
        {
            tk2dTextMesh mesh = row.GetComponentInChildren<tk2dTextMesh>(true);
            return mesh != null ? mesh.text : string.Empty;
        }

        private static void DestroyRow(Transform row)
        {
            // Out of the list at once, so the sibling indexes are right before the end of the frame.
            row.SetParent(null, false);
            Object.Destroy(row.gameObject);
        }

        /// <summary>Colour of the row's texts and sprites, each keeping its own alpha.</summary>
        private static void SetColor(Transform row, Color color)
        {
            foreach (tk2dTextMesh mesh in row.GetComponentsInChildren<tk2dTextMesh>(true))
            {
                mesh.color = new Color(color.r, color.g, color.b, mesh.color.a);
                mesh.Commit();
            }
            foreach (tk2dBaseSprite sprite in row.GetComponentsInChildren<tk2dBaseSprite>(true))
            {
                sprite.color = new Color(color.r, color.g, color.b, sprite.color.a);
            }
        }

        private static void SetAlpha(Transform row, float alpha)
        {
            if (row == null) return;
            foreach (tk2dTextMesh mesh in row.GetComponentsInChildren<tk2dTextMesh>(true))
            {
                Color c = mesh.color;
                mesh.color = new Color(c.r, c.g, c.b, alpha);
                mesh.Commit();
            }
            foreach (tk2dBaseSprite sprite in row.GetComponentsInChildren<tk2dBaseSprite>(true))
            {
                Color c = sprite.color;
                sprite.color = new Color(c.r, c.g, c.b, alpha);
            }
        }
    }

    /// <summary>
    /// A list's UIScrollBar (on the list's ScrollBar object, if it has one), which the list keeps in step
    /// with itself.
    /// </summary>
    public class ScrollBarManager
    {
        private readonly ListManager _list;

        public ScrollBarManager(ListManager list)
        {
            _list = list;
        }

        /// <summary>Back to the top of the list, with the bar sized for the rows it has now.</summary>
        public void ResetScrollBar()
        {
            _list.ScrollToTop();
        }
    }
}

// The server side of the bonus screens is not part of this code; BinauralVoice imports its namespace, which only
// has to exist.
namespace Scene.Server
{
}
