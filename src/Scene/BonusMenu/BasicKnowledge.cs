namespace Scene.BonusMenu
{
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Bonus screen of the basic knowledge entries: their titles in a list (a locked one as unknown), and the
    /// text of the selected entry on circle while it is unlocked. The n-th entry is unlocked by
    /// basic_knowledge_flags[n - 1].
    /// </summary>
    public class BasicKnowledge : BonusMenuBase
    {
        private class BasicKnowledgeData
        {
            [LuaDataKey(key = "title")]
            public string Title { get; set; }
            [LuaDataKey(key = "text")]
            public string Text { get; set; }
        }

        public GameObject bonusMenu;
        public Transform scroll;
        public Transform itemParent;
        public Transform itemPrefab;
        public tk2dTextMesh knowledgeText;

        private BasicKnowledgeData[] _data;
        private ListManager _listManager;

        void Start()
        {
            _data = DeserializeLuaData<BasicKnowledgeData>("Database.BasicKnowledge", false);
            _listManager = new ListManager { ListBox = itemParent, ScrollBar = scroll, Item = itemPrefab };
            _listManager.Create(_data.Select((d, i) => SystemData.basic_knowledge_flags[i] ? d.Title : UnknownText).ToArray());
            // The rows' buttons know their row by index, not by place.
            for (int i = 0; i < _data.Length; i++) itemParent.GetChild(i).GetComponent<BasicKnowledgeListBoxItemButton>().thisMenuIndex = i;
            SelectionByIndex(0);
            MoveUI.SlideIn();
        }

        void Update()
        {
            if (VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
                SelectionByIndex(GetSelectedItemListIndex() + 1);
            }
            else if (VitaButtonInput.UP_MOVEMENTCURSOR())
            {
                SelectionByIndex(GetSelectedItemListIndex() - 1);
            }
            else if (VitaButtonInput.CIRCLE_DOWN())
            {
                if (SystemData.basic_knowledge_flags[GetSelectedItemListIndex()]) ExtensionManager.SetText(knowledgeText, _data[GetSelectedItemListIndex()].Text);
            }
            else if (VitaButtonInput.CROSS_DOWN())
            {
                MoveUI.SlideOut(() =>
                {
                    Instantiate(bonusMenu);
                    Destroy(gameObject);
                });
            }
        }

        public int GetSelectedItemListIndex()
        {
            return _listManager.SelectedItemListIndex;
        }

        /// <summary>Selects the row at index (kept within the list); the text shown so far goes.</summary>
        public void SelectionByIndex(int index)
        {
            _listManager.SetSelectIndex(index);
            ExtensionManager.SetText(knowledgeText, string.Empty);
        }
    }
}
