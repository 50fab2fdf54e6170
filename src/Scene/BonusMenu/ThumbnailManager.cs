namespace Scene.BonusMenu
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using UnityEngine;

    /// <summary>
    /// The thumbnails of a bonus screen: pages of rows x columns cloned from the item prefab under
    /// the parent ("Page0", "Page1", ..., each holding its "Thumbnail0", ...), a cursor over the
    /// cells of the page shown, and pages that slide sideways. Each thumbnail carries the entries
    /// (T components) it stands for: one entry, or all the entries of one group. A thumbnail stands
    /// for its first unlocked entry, or, when all are locked, for its first one.
    /// </summary>
    public class ThumbnailManager<T> where T : Component, IThumbnail
    {
        private const float SLIDE_TIME = 0.3f;
        /// <summary>Height of a page for its width: the 960 x 544 screen.</summary>
        private const float PAGE_ASPECT = 544f / 960f;

        private readonly Transform _parent;
        private readonly Transform _itemPrefab;
        private readonly Transform _cursor;

        private readonly List<Transform> _pages = new List<Transform>();
        private tk2dSprite[] _images = new tk2dSprite[0];
        private float _pageWidth;
        private int _rows = 1;
        private int _columns = 1;
        private int _page;
        private int _row;
        private int _column;
        private Vector3 _cursorOffset;
        private bool _isSliding;
        private Action _slideDone;

        public ThumbnailManager(Transform parent, Transform itemPrefab, Transform cursor)
        {
            _parent = parent;
            _itemPrefab = itemPrefab;
            _cursor = cursor;
        }

        #region Create

        /// <summary>
        /// Builds the pages. With groupByGroup the entries sharing a Group share one thumbnail (in the
        /// order the groups first appear); otherwise each entry has its own, in the order given. With
        /// fillLastPage the last page is filled up with blank cells (no entry, renderer off), which the
        /// cursor may rest on; otherwise the last page has only the cells it needs.
        /// </summary>
        public void Create(T[] data, float pageWidth, bool groupByGroup, int rows, int columns, bool fillLastPage)
        {
            _pageWidth = pageWidth;
            _rows = rows;
            _columns = columns;
            _page = _row = _column = 0;

            List<T[]> entries = groupByGroup
                ? data.GroupBy(d => d.Group).Select(g => g.ToArray()).ToList()
                : data.Select(d => new[] { d }).ToList();
            int cellsPerPage = rows * columns;
            int pageCount = Mathf.Max(1, (entries.Count + cellsPerPage - 1) / cellsPerPage);
            int cellCount = fillLastPage ? pageCount * cellsPerPage : entries.Count;

            float dx = pageWidth / columns;
            float dy = pageWidth * PAGE_ASPECT / rows;
            _images = new tk2dSprite[cellCount];
            for (int p = 0; p < pageCount; p++)
            {
                Transform page = new GameObject("Page" + p).transform;
                page.SetParent(_parent, false);
                _pages.Add(page);
            }
            for (int i = 0; i < cellCount; i++)
            {
                int cell = i % cellsPerPage;
                Transform thumbnail = UnityEngine.Object.Instantiate<Transform>(_itemPrefab, _pages[i / cellsPerPage]);
                thumbnail.name = "Thumbnail" + i;
                thumbnail.localPosition = _itemPrefab.localPosition + new Vector3(cell % columns * dx, -(cell / columns) * dy, 0f);
                thumbnail.gameObject.SetActive(true);

                tk2dSprite image = thumbnail.GetComponent<tk2dSprite>();
                if (image == null)
                {
                    image = thumbnail.gameObject.AddComponent<tk2dSprite>();
                }
                if (i < entries.Count)
                {
                    foreach (T entry in entries[i])
                    {
                        CopyEntry(entry, thumbnail.gameObject.AddComponent<T>());
                    }
                }
                else if (thumbnail.GetComponent<Renderer>() != null)
                {
                    thumbnail.GetComponent<Renderer>().enabled = false;
                }
                _images[i] = image;
            }
            PlacePages();

            if (_cursor != null && _images.Length > 0)
            {
                _cursorOffset = _cursor.position - _images[0].transform.position;
            }
        }

        /// <summary>
        /// The entry's values (its fields, as Unity copies a component) onto the thumbnail's own component.
        /// </summary>
        private static void CopyEntry(T from, T to)
        {
            for (Type type = typeof(T); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(to, field.GetValue(from));
                }
            }
        }

        #endregion

        #region Pages

        public tk2dSprite[] GetAllImages
        {
            get { return _images; }
        }

        /// <summary>The number of pages.</summary>
        public int GetAllThumbnailCount
        {
            get { return _pages.Count; }
        }

        /// <summary>The page shown, from 0.</summary>
        public int SelectedThumbnailIndex
        {
            get { return _page; }
        }

        public int NumberOfColumn
        {
            get { return _columns; }
        }

        /// <summary>Slides to the next page (the pages move left; after the last comes the first), then done.</summary>
        public void MoveThumbnailToLeft(Action done)
        {
            Slide(1, done);
        }

        /// <summary>Slides to the previous page (the pages move right; before the first comes the last), then done.</summary>
        public void MoveThumbnailToRight(Action done)
        {
            Slide(-1, done);
        }

        public void MoveThumbnailToLeftWithoutSliding()
        {
            ShowPage(NextPage(1));
        }

        public void MoveThumbnailToRightWithoutSliding()
        {
            ShowPage(NextPage(-1));
        }

        private int NextPage(int step)
        {
            return (_page + step + _pages.Count) % _pages.Count;
        }

        /// <summary>
        /// The page shown moves out to one side while the next comes in from the other. A call while a
        /// slide is under way moves nothing; its done runs when that slide ends.
        /// </summary>
        private void Slide(int step, Action done)
        {
            if (_isSliding)
            {
                _slideDone += done;
                return;
            }
            _isSliding = true;
            _slideDone = done;
            Transform from = _pages[_page];
            int next = NextPage(step);
            Transform to = _pages[next];
            float width = _pageWidth * step;
            iTween.ValueTo(_parent.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", SLIDE_TIME,
                "easetype", iTween.EaseType.easeOutCubic,
                "onupdate", (Action<float>)(rate =>
                {
                    from.LocalPositionX(-width * rate);
                    to.LocalPositionX(width * (1f - rate));
                }),
                "oncomplete", (Action)(() =>
                {
                    _isSliding = false;
                    ShowPage(next);
                    Action slideDone = _slideDone;
                    _slideDone = null;
                    if (slideDone != null)
                    {
                        slideDone();
                    }
                })));
        }

        private void ShowPage(int page)
        {
            _page = page;
            // On a last page with fewer cells the cursor goes to its last cell.
            int cells = CellCount(_page);
            if (_row * _columns + _column >= cells)
            {
                _row = (cells - 1) / _columns;
                _column = (cells - 1) % _columns;
            }
            PlacePages();
            PlaceCursor();
        }

        /// <summary>Each page at its offset from the one shown.</summary>
        private void PlacePages()
        {
            for (int p = 0; p < _pages.Count; p++)
            {
                _pages[p].localPosition = new Vector3((p - _page) * _pageWidth, 0f, 0f);
            }
        }

        private int CellCount(int page)
        {
            int cellsPerPage = _rows * _columns;
            return Mathf.Clamp(_images.Length - page * cellsPerPage, 0, cellsPerPage);
        }

        #endregion

        #region Cursor

        public int SelectedRowIndex
        {
            get { return _row; }
        }

        public int SelectedColumnIndex
        {
            get { return _column; }
        }

        /// <summary>Right along the row, from its last cell back to its first.</summary>
        public void MoveCursorToRight()
        {
            StepCursor(0, 1);
        }

        public void MoveCursorToLeft()
        {
            StepCursor(0, -1);
        }

        /// <summary>Down the column, from its last cell back to its first.</summary>
        public void MoveCursorDown()
        {
            StepCursor(1, 0);
        }

        public void MoveCursorUp()
        {
            StepCursor(-1, 0);
        }

        /// <summary>Puts the cursor on that cell of the page shown; a cell the page does not have is ignored.</summary>
        public void MoveCursorByIndex(int row, int column)
        {
            if (row >= 0 && row < _rows && column >= 0 && column < _columns && row * _columns + column < CellCount(_page))
            {
                _row = row;
                _column = column;
                PlaceCursor();
            }
        }

        /// <summary>Steps in one direction, wrapping, past the cells a short last page does not have.</summary>
        private void StepCursor(int rowStep, int columnStep)
        {
            int steps = rowStep != 0 ? _rows : _columns;
            for (int i = 1; i <= steps; i++)
            {
                int row = ((_row + rowStep * i) % _rows + _rows) % _rows;
                int column = ((_column + columnStep * i) % _columns + _columns) % _columns;
                if (row * _columns + column < CellCount(_page))
                {
                    _row = row;
                    _column = column;
                    break;
                }
            }
            PlaceCursor();
        }

        private void PlaceCursor()
        {
            Transform selected = GetSelectedImage;
            if (_cursor != null && selected != null)
            {
                _cursor.position = selected.position + _cursorOffset;
            }
        }

        /// <summary>Shows or hides every thumbnail except the selected one.</summary>
        public void SetActiveUnselectedThumbnail(bool active)
        {
            Transform selected = GetSelectedImage;
            foreach (tk2dSprite image in _images)
            {
                if (image.transform != selected)
                {
                    image.gameObject.SetActive(active);
                }
            }
        }

        #endregion

        #region Selected entry

        /// <summary>The thumbnail under the cursor.</summary>
        public Transform GetSelectedImage
        {
            get
            {
                int index = _page * _rows * _columns + _row * _columns + _column;
                return index < _images.Length ? _images[index].transform : null;
            }
        }

        private T SelectedData
        {
            get
            {
                Transform selected = GetSelectedImage;
                return selected == null ? null : EntryOf(selected);
            }
        }

        /// <summary>The entry a thumbnail stands for: its first unlocked one, else its first; null for a blank cell.</summary>
        private static T EntryOf(Transform thumbnail)
        {
            T[] entries = thumbnail.GetComponents<T>();
            return entries.FirstOrDefault(e => !e.IsUnknown) ?? entries.FirstOrDefault();
        }

        /// <summary>Locked, or a blank cell: nothing to open.</summary>
        public bool IsSelectedUnknown
        {
            get
            {
                T data = SelectedData;
                return data == null || data.IsUnknown;
            }
        }

        public bool IsSelectedMovie
        {
            get
            {
                T data = SelectedData;
                return data != null && data.IsMovie;
            }
        }

        public string GetSelectedFileName
        {
            get
            {
                T data = SelectedData;
                return data == null ? null : data.FileName;
            }
        }

        public string GetSelectedSoundFile
        {
            get
            {
                T data = SelectedData;
                return data == null ? null : data.SoundFile;
            }
        }

        public string GetSelectedMessageFile
        {
            get
            {
                T data = SelectedData;
                return data == null ? null : data.MessageFile;
            }
        }

        /// <summary>What the selector reads from the entry the thumbnail stands for; default for a blank cell.</summary>
        public TResult GetFirstAvailableDataFrom<TResult>(Transform thumbnail, Func<T, TResult> selector)
        {
            T data = EntryOf(thumbnail);
            return data == null ? default(TResult) : selector(data);
        }

        /// <summary>Every unlocked picture (movies left out), thumbnail by thumbnail.</summary>
        public IEnumerable<T> GetAvailableImageData
        {
            get { return _images.SelectMany(i => i.GetComponents<T>()).Where(d => !d.IsUnknown && !d.IsMovie); }
        }

        /// <summary>
        /// The unlocked picture after the one with that file name within its group, from the last back to the
        /// first; null when the group has no other (or no entry has that name).
        /// </summary>
        public T GetNextDataInGroupByFileName(string fileName)
        {
            T current = _images.SelectMany(i => i.GetComponents<T>()).FirstOrDefault(d => d.FileName == fileName);
            if (current == null)
            {
                return null;
            }
            List<T> variants = GetAvailableImageData.Where(d => d.Group == current.Group).ToList();
            int index = variants.IndexOf(current);
            if (variants.Count == 0 || (variants.Count == 1 && index == 0))
            {
                return null;
            }
            return variants[(index + 1) % variants.Count];
        }

        #endregion
    }
}
