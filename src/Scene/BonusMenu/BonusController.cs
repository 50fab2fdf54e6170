/*
 * Runs the top-level bonus menu: a vertical list of menu sprites with a description line read from
 * a Lua string table. Up and Down move a wrapping cursor, which swaps the "_on" and "_off" sprite
 * names and updates the description. OK slides the UI out and creates the prefab for the chosen
 * entry, and cancel loads the title level. The cursor index is static, so a new instance of the
 * menu reopens on the last chosen entry.
 */
using ForUniLua;
using SonyVitaSavedGames;
using UnityEngine;

namespace Scene.BonusMenu
{
    public class BonusController : BonusMenuBase
    {
        /// <summary>
        /// Static, so the cursor survives when this object is destroyed and recreated on return
        /// from a submenu.
        /// </summary>
        private static int _selectedIndex;
        private string[] _menuInfo;

        public GameObject[] menuObjs;
        public tk2dSprite[] menus;
        public tk2dTextMesh basicKnowledgeText;
        public bool pushedOKButton = false;

        private string[] MenuInfo
        {
            get
            {
                if (_menuInfo == null)
                {
                    // Read once; Lua indices are 1-based, so element i comes from key i + 1.
                    using (Table menuInfoTable = HauntedLua.Instance().GetTable("Database.StringTable.bonus"))
                    {
                        int length = menuInfoTable.GetLength();
                        _menuInfo = new string[length];
                        for (int i = 0; i < length; i++)
                        {
                            _menuInfo[i] = menuInfoTable.GetString(i + 1);
                        }
                    }
                }

                return _menuInfo;
            }
        }

        private int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Wraps only steps of one: with 5 entries, -1 becomes 4 and 5 becomes 0. The menus
                // and menuObjs arrays are indexed with this value, so they must have at least as
                // many entries as MenuInfo.
                _selectedIndex = value == -1 ? MenuInfo.Length - 1 : value == MenuInfo.Length ? 0 : value;
            }
        }

        void Start()
        {
            ExtensionManager.SetText(basicKnowledgeText, string.Empty);

            // The description is blank during the slide-in and then filled for the restored
            // cursor.
            MoveUI.SlideIn(() =>
            {
                ExtensionManager.SetText(basicKnowledgeText, MenuInfo[SelectedIndex]);
            });

            // Starts default BGM only when it is not already playing, so music keeps running when
            // coming back from a submenu.
            if (!BonusAudioManager.Instance.IsPlayingBGM)
            {
                BonusAudioManager.Instance.PlayDefaultBGM();
            }
        }

        void Update()
        {
            // Once OK or cancel has started the slide-out, the menu takes no more input.
            if (pushedOKButton) return;
            if (VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
                UpDownAction(1);
            }
            else if (VitaButtonInput.UP_MOVEMENTCURSOR())
            {
                UpDownAction(-1);
            }
            else if (VitaButtonInput.CIRCLE_DOWN())
            {
                PushOKButton();
            }
            else if (VitaButtonInput.CROSS_DOWN())
            {
                PushCancelButton();
            }
        }

        private void PushOKButton()
        {
            if (pushedOKButton)
                return;

            pushedOKButton = true;
            // The selected sprite is switched off and input is locked before the slide-out, so a
            // second press during the animation does nothing.
            menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_on", "_off"));
            ExtensionManager.SetText(basicKnowledgeText, string.Empty);

            MoveUI.SlideOut(() =>
            {
                // The prefab that matches the cursor position is created after the slide-out.
                Instantiate(menuObjs[SelectedIndex]);
                Destroy(this.gameObject);
            }, false);
        }

        public void PushCancelButton()
        {
            pushedOKButton = true;
            menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_on", "_off"));
            ExtensionManager.SetText(basicKnowledgeText, string.Empty);

            MoveUI.SlideOut(() =>
            {
                Common.Instance().LoadLevel("title");
            }, false);
        }

        private void UpDownAction(int inc)
        {
            // The old sprite is switched off before the index changes, and the new one is switched
            // on afterwards.
            menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_on", "_off"));
            SelectedIndex += inc;
            menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_off", "_on"));

            ExtensionManager.SetText(basicKnowledgeText, MenuInfo[SelectedIndex]);
        }

        /// <summary>
        /// Jumps the cursor straight to index. The setter only wraps -1 and the array length, so
        /// index must already be a valid entry.
        /// </summary>
        public void SetCursorIndex(int index)
        {
            menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_on", "_off"));
            SelectedIndex = index;
            menus[SelectedIndex].SetSprite(menus[SelectedIndex].GetCurrentSpriteDef().name.Replace("_off", "_on"));

            ExtensionManager.SetText(basicKnowledgeText, MenuInfo[SelectedIndex]);
        }

        public int GetCursorIndex()
        {
            return SelectedIndex;
        }
    }
}
