/*
 * Runs the bonus-menu screen for binaural voices. It has two lists: one browses the voices of the
 * selected character, and the other is a "program" playlist that the user builds from that list.
 * The voice data is loaded from the Lua table "Database.BinauralVoice" on first access and grouped
 * by character name. Each entry is marked unknown when its ID has no set unlock flag, and an "All"
 * group holding every entry is added. Each frame, Update sends button input through character
 * switching, list editing and playback handlers. Four boolean flags are shared by these handlers
 * and decide which list has focus and whether an item is being positioned. SongController keeps
 * playback going after a clip ends, according to the chosen playback mode.
 */
using ForUniLua;
using Scene.BonusMenu;
using Scene.Server;
using SonyVitaSavedGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scene.BonusMenu
{
    public class BinauralVoice : BonusMenuBase
    {
        #region Prefabs
        public GameObject bonusMenu;
        public GameObject messageWindows;

        public Transform voices;
        public Transform voiceScroll;
        public Transform voiceItem;
        public Transform voicesInProgram;
        public Transform voiceScrollInProgram;
        #endregion

        #region Sprites
        public tk2dSprite kStart;
        public tk2dSprite kCircleInMessageWindows;
        public tk2dSprite kCrossInMessageWindows;
        public tk2dSprite kCircle;
        public tk2dSprite playbackForm;
        #endregion

        #region Texts
        public tk2dTextMesh characterName;
        public tk2dTextMesh messageText;
        public tk2dTextMesh yesText;
        public tk2dTextMesh noText;
        #endregion

        /// <summary>
        /// Index into VoiceData.Keys; its setter wraps the value at both ends.
        /// </summary>
        private int _selectedCharacterNameIndex;
        /// <summary>
        /// True while a voice just appended to the program list is being positioned there; the
        /// voice list stays disabled until Square drops it or Cross removes it.
        /// </summary>
        private bool isMoving;
        /// <summary>
        /// True while focus is on the program list (set by Right, cleared by Left or by the confirm
        /// dialog); it blocks character switching in Update and lets Square pick up a program item.
        /// </summary>
        private bool isMovingItemThatHasInProgram;
        /// <summary>
        /// True while an existing program item is picked up, so Up and Down move that item instead
        /// of the cursor.
        /// </summary>
        private bool isSelectingItemThatHasInProgram;
        /// <summary>
        /// Records which list the last Circle playback came from; the confirm dialog only clears
        /// audio when playback came from the program list.
        /// </summary>
        private bool isPlayingInVoiceList;
        private AudioListManager _voiceListManager;
        private AudioListManager _programVoiceListManager;
        private Dictionary<string, List<BinauralVoiceData>> _voiceData;

        #region CharacterSelection
        private void CharacterSelection_Start()
        {
            // The index starts at 0, so adding -1 gives -1, which the setter wraps to the last
            // key; the screen opens on the last group.
            ChangeCharacterName(-1);
        }

        private void CharacterSelection_Update()
        {
            if (VitaButtonInput.LEFTSHOULDER_MOVEMENTCURSOR())
            {
                ChangeCharacterName(-1);
            }
            else if (VitaButtonInput.RIGHTSHOULDER_MOVEMENTCURSOR())
            {
                ChangeCharacterName(1);
            }
        }

        /// <summary>
        /// Steps the character group by inc (either +1 or -1) and rebuilds the voice list from that
        /// group's entries, with the first item selected.
        /// </summary>
        private void ChangeCharacterName(int inc)
        {
            SelectedCharacterNameIndex += inc;
            var all = VoiceData.Keys.ToArray()[SelectedCharacterNameIndex];
            // CharacterName returns UnknownText for locked entries, so this finds the first
            // unlocked entry; it is null when every entry in the group is locked.
            var data = VoiceData[all].FirstOrDefault(v => v.CharacterName != UnknownText);

            // The "All" group mixes characters, so its label is the fixed text and not an entry's
            // name.
            if (all != "All")
                ExtensionManager.SetText(characterName, data == null ? UnknownText : data.CharacterName);
            else
                ExtensionManager.SetText(characterName, "All");

            VoiceListManager.RemoveAllItems();
            VoiceListManager.Create(VoiceData[all].ToArray());
            VoiceListManager.SetFirstSelection();
        }
        #endregion

        #region List
        /// <summary>
        /// While a program item is being moved, Down moves the item; otherwise it moves the cursor
        /// of whichever list is active. UpKey mirrors this.
        /// </summary>
        private void DownKey()
        {
            if (VoiceListManager.IsSelecting)
                VoiceListManager.NextSelection();
            else if (isMoving || isSelectingItemThatHasInProgram)
                ProgramVoiceListManager.MoveNextSelectedItem();
            else
                ProgramVoiceListManager.NextSelection();
        }

        private void UpKey()
        {
            if (VoiceListManager.IsSelecting)
                VoiceListManager.PreviousSelection();
            else if (isMoving || isSelectingItemThatHasInProgram)
                ProgramVoiceListManager.MovePreviousSelectedItem();
            else
                ProgramVoiceListManager.PreviousSelection();
        }

        private void List_Update()
        {
            if (VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
                DownKey();
            }
            else if (VitaButtonInput.UP_MOVEMENTCURSOR())
            {
                UpKey();
            }
            else if (VitaButtonInput.SQUARE_DOWN())
            {
                // Square toggles the picked-up state of the selected program item, and the item
                // turns transparent while it is picked up. This only works while focus is on the
                // program list.
                if (isSelectingItemThatHasInProgram)
                {
                    isSelectingItemThatHasInProgram = false;
                    ProgramVoiceListManager.ChangeAlphaSelectedItemToNormal();
                }
                else if (ProgramVoiceListManager.IsSelecting && isMovingItemThatHasInProgram)
                {
                    isSelectingItemThatHasInProgram = true;
                    ProgramVoiceListManager.ChangeAlphaSelectedItemToTransparent();
                }

                // Square while positioning a newly appended item drops it where it is, resets the
                // program cursor to the top and returns focus to the voice list.
                if (isMoving && ProgramVoiceListManager.IsSelecting)
                {
                    isMoving = false;
                    ProgramVoiceListManager.ChangeAlphaSelectedItemToNormal();
                    ProgramVoiceListManager.SetFirstSelection();
                    ProgramVoiceListManager.DisableSelection();
                    VoiceListManager.ResumeSelection();
                    VoiceListManager.ChangeAlphaSelectedItemToNormal();
                }
                else if (VoiceListManager.IsSelecting && !VoiceListManager.GetIsUnknownSelectedAudio && ProgramVoiceListManager.GetAvailableFileNames.FindIndex(f => f == VoiceListManager.GetSelectedAudioFileName) == -1)
                {
                    // A voice is only appended when it is unlocked and its file name is not
                    // already in the program list, so there are no duplicates. It is inserted with
                    // selection index 0 and then moved with Up and Down.
                    isMoving = true;
                    VoiceListManager.ChangeAlphaSelectedItemToTransparent();
                    ProgramVoiceListManager.AppendChild(VoiceListManager.GetSelectedItemList, VoiceListManager.GetSelectedAudio);
                    ProgramVoiceListManager.SetSelectIndex(0);
                    VoiceListManager.DisableSelection();
                    ProgramVoiceListManager.SetColorMove();
                }
            }
            else if (VitaButtonInput.CROSS_DOWN())
            {
                if (ProgramVoiceListManager.IsSelecting && isMoving)
                {
                    ProgramVoiceListManager.RemoveSelectedItem();

                    // Cross while positioning removes the new item. If the program list becomes
                    // empty, the field is set to null, so the next property access below builds a
                    // fresh manager.
                    if (ProgramVoiceListManager.GetItemListCount != 0)
                    {
                        ProgramVoiceListManager.ScrollBarManager.ResetScrollBar();
                        ProgramVoiceListManager.SetFirstSelection();
                        ProgramVoiceListManager.DisableSelection();
                    }
                    else
                        ProgramVoiceListManager = null;

                    VoiceListManager.ResumeSelection();
                    VoiceListManager.ChangeAlphaSelectedItemToNormal();
                    ProgramVoiceListManager.ChangeAllToNormalAlpha();
                    isMoving = false;
                }
            }
            else if (VitaButtonInput.RIGHT_DOWN())
            {
                // Right moves focus to the program list, but only when the list has items and
                // nothing is being moved.
                if (VoiceListManager.IsSelecting && !isMoving && ProgramVoiceListManager.GetItemListCount != 0 && !isSelectingItemThatHasInProgram)
                {
                    VoiceListManager.DisableSelection();
                    ProgramVoiceListManager.ResumeSelection();
                    isMovingItemThatHasInProgram = true;
                }
            }
            else if (VitaButtonInput.LEFT_DOWN())
            {
                // Left returns focus to the voice list and clears both program-list flags.
                if (ProgramVoiceListManager.IsSelecting && !isMoving && !isSelectingItemThatHasInProgram)
                {
                    ProgramVoiceListManager.DisableSelection();
                    VoiceListManager.ResumeSelection();
                    isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;
                }
            }
            else if (VitaButtonInput.START_DOWN())
            {
                // The dialog opens from a completion action on the Start guide sprite, and only
                // when the program list is not empty.
                GuideButton.SetCompletedAction(kStart.GetInstanceID(), () =>
                {
                    if (ProgramVoiceListManager.GetItemListCount > 0)
                    {
                        GuideButton.SetActiveGroup("MessageWindows");
                        messageWindows.SetActive(true);
                    }
                });
            }
        }
        #endregion

        #region Group MessageWindows Methods
        private void MessageWindows_Start()
        {
            // Fills the confirmation dialog from the string tables: message entry 1 of voice_list,
            // and the yes and no labels.
            ExtensionManager.SetTextFromTable(messageText, "Database.StringTable.voice_list", 1);
            ExtensionManager.SetTextFromTable(yesText, "Database.StringTable", "yes");
            ExtensionManager.SetTextFromTable(noText, "Database.StringTable", "no");
        }

        private void MessageWindows_Update()
        {
            if (VitaButtonInput.CIRCLE_DOWN() && messageWindows.activeSelf)
            {
                // Circle confirms: it empties the program list and resets all editing flags so
                // that the voice list has focus again.
                GuideButton.SetCompletedAction(kCircleInMessageWindows.GetInstanceID(), () =>
                {
                    messageWindows.SetActive(false);
                    ProgramVoiceListManager.RemoveAllItems();
                    VoiceListManager.ResumeSelection();
                    VoiceListManager.ChangeAlphaSelectedItemToNormal();
                    isMoving = false;
                    isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;

                    // Audio is cleared and the play icon restored only when playback came from the
                    // program list, whose items are now gone.
                    if (!isPlayingInVoiceList)
                    {
                        BonusAudioManager.Instance.ClearAudio();
                        GuideButton.IncreaseSelectedSpriteNameIndex(kCircle);
                        kCircle.SetSprite("common_icon_play");
                    }

                    GuideButton.SetActiveGroup("Main");
                });
            }
            else if (VitaButtonInput.CROSS_DOWN() && messageWindows.activeSelf)
            {
                // Cross only closes the dialog; the program list is kept.
                GuideButton.SetCompletedAction(kCrossInMessageWindows.GetInstanceID(), () =>
                {
                    messageWindows.SetActive(false);
                    GuideButton.SetActiveGroup("Main");
                });
            }
        }
        #endregion

        #region Group Main Methods
        private void PlaySong_Update()
        {
            if (VitaButtonInput.TRIANGLE_DOWN())
            {
                // Triangle cycles the playback mode: single, then all, then random, then single.
                // Any other sprite falls back to single.
                if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_1play"))
                {
                    playbackForm.SetSprite("bgm_allplay");
                }
                else if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_allplay"))
                {
                    playbackForm.SetSprite("bgm_randomplay");
                }
                else
                {
                    playbackForm.SetSprite("bgm_1play");
                }
            }
            else if (VitaButtonInput.CIRCLE_DOWN())
            {
                // The circle icon shows stop while audio plays, so Circle acts as a stop/play
                // toggle.
                if (kCircle.spriteId == kCircle.GetSpriteIdByName("common_icon_stop"))
                {
                    GuideButton.StartShine(kCircle, "common_icon_stop_on", "common_icon_play", () =>
                    {
                        BonusAudioManager.Instance.StopVoice();
                    });
                }
                else
                {
                    GuideButton.StartShine(kCircle, "common_icon_play_on", "common_icon_stop", () =>
                    {
                        // Nothing plays while an item is being moved or a locked voice is
                        // selected, and the icon is set back to play.
                        if (isMoving || isSelectingItemThatHasInProgram || (VoiceListManager.IsSelecting && VoiceListManager.GetIsUnknownSelectedAudio))
                        {
                            kCircle.SetSprite("common_icon_play");
                        }
                        else if (VoiceListManager.IsSelecting && !VoiceListManager.GetIsUnknownSelectedAudio)
                        {
                            // The playable audio of the active list is loaded into the audio
                            // manager first, so that the selected file name, and later next or
                            // random playback, refer to that list.
                            BonusAudioManager.Instance.AddNewAudio(VoiceListManager.GetAvailableAudio);
                            BonusAudioManager.Instance.PlayVoice(VoiceListManager.GetSelectedAudioFileName);
                            isPlayingInVoiceList = true;
                        }
                        else
                        {
                            BonusAudioManager.Instance.AddNewAudio(ProgramVoiceListManager.GetAvailableAudio);
                            BonusAudioManager.Instance.PlayVoice(ProgramVoiceListManager.GetSelectedAudioFileName);
                            isPlayingInVoiceList = false;
                        }
                    });
                }
            }
        }

        private void SongController(tk2dSprite btn)
        {
            // Called every frame. When the icon still shows stop but no voice is playing, the clip
            // has ended: all-play mode advances, random mode picks another clip, and single mode
            // resets the icon, which ends the checks.
            if (btn.spriteId == btn.GetSpriteIdByName("common_icon_stop") && !BonusAudioManager.Instance.IsPlayingVoice)
            {
                if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_allplay"))
                {
                    BonusAudioManager.Instance.NextPlayVoice();
                }
                else if (playbackForm.spriteId == playbackForm.GetSpriteIdByName("bgm_randomplay"))
                {
                    BonusAudioManager.Instance.PlayVoiceRandom();
                }
                else
                {
                    btn.SetSprite("common_icon_play");
                }
            }
        }
        #endregion

        private int SelectedCharacterNameIndex
        {
            get
            {
                return _selectedCharacterNameIndex;
            }
            set
            {
                // Wraps only steps of one. With 4 keys, 3 + 1 = 4 becomes 0 and 0 - 1 = -1 becomes
                // 3. Other out-of-range values pass through unchanged.
                _selectedCharacterNameIndex = value == VoiceData.Keys.Count ? 0 : value == -1 ? VoiceData.Keys.Count - 1 : value;
            }
        }

        public AudioListManager VoiceListManager
        {
            get
            {
                // Created lazily from the voice-list transforms.
                if (_voiceListManager == null)
                {
                    _voiceListManager = new AudioListManager(voices, voiceScroll, voiceItem);
                }

                return _voiceListManager;
            }
        }

        public AudioListManager ProgramVoiceListManager
        {
            get
            {
                if (_programVoiceListManager == null)
                {
                    // Both managers use the same voiceItem template but different containers and
                    // scroll bars.
                    _programVoiceListManager = new AudioListManager(voicesInProgram, voiceScrollInProgram, voiceItem);
                }

                return _programVoiceListManager;
            }

            set
            {
                // Setting null makes the getter build a new empty manager on the next access.
                _programVoiceListManager = value;
            }
        }

        private Dictionary<string, List<BinauralVoiceData>> VoiceData
        {
            get
            {
                if (_voiceData == null)
                {
                    // Entries are grouped under their chara_name value.
                    _voiceData = DeserializeLuaDataToDictionary<BinauralVoiceData>("Database.BinauralVoice", "chara_name");

                    _voiceData.Keys.Select(k => k).SelectMany(k => _voiceData[k]).OrderBy(v => v.ID).ToList().ForEach(d =>
                    {
                        // Unlock state comes from the saved flag at the entry's ID; IDs past the
                        // end of the flag list count as locked.
                        if (d.ID < SystemData.binaural_voice_flags.count)
                        {
                            d.IsUnknown = !SystemData.binaural_voice_flags[d.ID];
                        }
                        else
                        {
                            d.IsUnknown = true;
                        }

                        // File names are trimmed so that they match when compared and played.
                        d.FileName = d.FileName.Trim();
                    });

                    // "All" is added after the unlock pass, so it holds the same entry objects,
                    // already flagged and trimmed, ordered by ID.
                    _voiceData.Add("All", _voiceData.Keys.Select(k => k).SelectMany(k => _voiceData[k]).OrderBy(v => v.ID).ToList());
                }

                return _voiceData;
            }
        }

        /// <summary>
        /// One voice entry, filled from the Lua keys named in its attributes.
        /// </summary>
        class BinauralVoiceData : IAudio
        {
            private string _title;
            private string _characterName;

            [LuaDataKey(key = "id")]
            public int ID { get; set; }

            [LuaDataKey(key = "voice_title")]
            public string Title
            {
                get
                {
                    // Locked entries hide their real title and character name behind UnknownText.
                    if (IsUnknown)
                    {
                        return UnknownText;
                    }

                    return _title;
                }
                set
                {
                    _title = value;
                }
            }

            [LuaDataKey(key = "file_name")]
            public string FileName { get; set; }

            [LuaDataKey(key = "chara_name")]
            public string CharacterName
            {
                get
                {
                    if (IsUnknown)
                    {
                        return UnknownText;
                    }

                    return _characterName;
                }
                set
                {
                    _characterName = value;
                }
            }

            public bool IsUnknown { get; set; }
        }

        #region Unity Methods
        private void Start()
        {
            // Stops menu BGM and switches the audio path to voices before the list is built.
            BonusAudioManager.Instance.StopBGM();
            BonusAudioManager.Instance.ChangePathForVoice();
            CharacterSelection_Start();
            MessageWindows_Start();
            // Input to the list is held off until the slide-in animation finishes.
            VoiceListManager.DisableSelection();

            MoveUI.SlideIn(() =>
            {
                VoiceListManager.ResumeSelection();
            });
        }

        /// <summary>
        /// Moves to index by repeating Up or Down key presses on the active list. For example, a
        /// selection at 2 and index 5 gives inc 3, which is three DownKey calls. While an item is
        /// being moved, this moves the item instead. It reads the backing fields directly, so both
        /// managers need to have been created through their properties first.
        /// </summary>
        public void SelectionByIndex(int index)
        {
            Debug.Log(index);

            AudioListManager audioListManager;

            if (_voiceListManager.IsSelecting)
                audioListManager = _voiceListManager;
            else
                audioListManager = _programVoiceListManager;

            int inc = index - audioListManager.SelectedItemListIndex;

            if (inc < 0)
            {
                for (int i = 0; i < Mathf.Abs(inc); i++)
                {
                    UpKey();
                }
            }
            else if (inc > 0)
            {
                for (int i = 0; i < Mathf.Abs(inc); i++)
                {
                    DownKey();
                }
            }
        }

        /// <summary>
        /// Returns the selected index of the voice list when isSongListChild is true, and of the
        /// program list otherwise; it has the same precondition on the backing fields.
        /// </summary>
        public int GetSelectedItemListIndex(bool isSongListChild)
        {
            if (isSongListChild)
                return _voiceListManager.SelectedItemListIndex;
            else
                return _programVoiceListManager.SelectedItemListIndex;
        }

        private void Update()
        {
            if (!messageWindows.activeSelf)
            {
                // Character switching is blocked while an item is being positioned or focus is on
                // the program list, so the voice list isn't rebuilt under them.
                if (!isMoving && !isMovingItemThatHasInProgram)
                {
                    CharacterSelection_Update();
                }

                // Cross leaves the screen only when no item is being moved; while positioning,
                // Cross belongs to List_Update.
                if (VitaButtonInput.CROSS_DOWN() && !isMoving && !isSelectingItemThatHasInProgram)
                {
                    if (BonusAudioManager.Instance.IsPlayingVoice)
                    {
                        BonusAudioManager.Instance.StopVoice();
                    }

                    // The audio path is switched back to BGM before the bonus menu is recreated.
                    BonusAudioManager.Instance.ChangePathForBGM();

                    if (VoiceListManager.IsSelecting)
                    {
                        VoiceListManager.DisableSelection();
                    }
                    else
                    {
                        ProgramVoiceListManager.DisableSelection();
                    }

                    MoveUI.SlideOut(() =>
                    {
                        // The bonus menu prefab is created only after the slide-out, and then this
                        // screen removes itself.
                        Instantiate(bonusMenu);
                        Destroy(this.gameObject);
                    });
                }

                List_Update();
                PlaySong_Update();
            }

            // These run even while the dialog is open, so the dialog gets its input and playback
            // keeps advancing.
            MessageWindows_Update();
            SongController(kCircle);
        }
        #endregion
    }
}
