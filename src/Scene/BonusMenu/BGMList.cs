/*
 * Runs a bonus-menu music player screen with two lists. The song list is built once from Lua data,
 * and tracks that are still locked show as unknown. The program list is built by the user, who
 * copies songs into it and reorders them. Update sends input to one of three modes, chosen by
 * which panel is active: the main list view, an image slideshow shown during playback, or a window
 * that confirms clearing the program list. Several bool fields track the steps of moving and
 * reordering, and the stop icon on a play button marks that playback is expected, which
 * SongController and Update check each frame to move to the next track.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scene.BonusMenu
{
    public class BGMList : BonusMenuBase
    {
        /// <summary>
        /// Created on first read of SongListManager; SelectionByIndex and GetSelectedItemListIndex
        /// read this field directly rather than through the property.
        /// </summary>
        private AudioListManager _songListManager;
        private AudioListManager _programListManager;
        /// <summary>
        /// Row data read from the Lua table; SongListManager sets IsUnknown on each row from the
        /// unlock flags before the rows reach the list manager.
        /// </summary>
        private class BGMListData : IAudio
        {
            private string _title;
            private bool _isUnknown;

            [LuaDataKey(key = "id")]
            public int ID { get; set; }
            [LuaDataKey(key = "song_title")]
            public string Title
            {
                get {
                    // An unknown row returns UnknownText instead of its stored title, so any code
                    // that shows or plays by title sees that text.
                    if (IsUnknown) return UnknownText;
                    return _title;
                }
                set { _title = value; }
            }
            [LuaDataKey(key = "file_name")]
            public string FileName { get; set; }
            public bool IsUnknown
            {
                get
                {
                    // A blank or whitespace-only file name makes the row unknown whatever the
                    // stored flag says, so a row whose file_name is only spaces stays unknown even
                    // when its unlock flag is on.
                    if (FileName.Trim() == string.Empty) return true;
                    return _isUnknown;
                }
                set { _isUnknown = value; }
            }
        }

        public GameObject bonusMenu;
        public GameObject messageWindows;
        public GameObject imageOfAudioPlayback;
        public GameObject imageOfAudioPlaybackButton;
        public Transform scroll;
        public Transform songParent;
        public Transform programScroll;
        public Transform programSongParent;
        public Transform songItemPrefab;
        public Transform mainMenuInImageAudio;
        public tk2dSprite kCircle;
        public tk2dSprite kSelect;
        public tk2dSprite kStart;
        public tk2dSprite playBackForm;
        public tk2dSprite onOff;
        public tk2dSprite kCircleInImageAudio;
        public tk2dSprite kSelectInImageAudio;
        public tk2dSprite kCrossInMessageWindows;
        public tk2dSprite kCircleInMessageWindows;
        tk2dSprite imageAudio;
        public tk2dSprite kLeftInImageAudio;
        public tk2dSprite kRightInImageAudio;
        public tk2dTextMesh songTitle;
        public tk2dTextMesh imageSongTitle;
        public tk2dTextMesh messageText;
        public tk2dTextMesh yesText;
        public tk2dTextMesh noText;
        public tk2dSpriteAnimator cdIcon;

        /// <summary>
        /// Position in Album.FileNameImages of the image the slideshow now shows; LoadImage wraps
        /// it back to 0 after the last image.
        /// </summary>
        int imageIndex;
        /// <summary>
        /// True while a song just copied from the song list sits in the program list waiting for
        /// its slot; Square confirms the slot, Cross removes the copy, and the exit and play checks
        /// refuse to act while it is set.
        /// </summary>
        private bool isMoving;
        /// <summary>
        /// Set when Right moves focus to the program list and cleared by Left or by clearing the
        /// list; Square only picks up a program item while this is set.
        /// </summary>
        private bool isMovingItemThatHasInProgram;
        /// <summary>
        /// True while an existing program item is picked up for reordering, so Up and Down move the
        /// item instead of the cursor.
        /// </summary>
        private bool isSelectingItemThatHasInProgram;
        private bool isFading;
        /// <summary>
        /// True when the player's queue was filled from the song list, so playing again from that
        /// list does not add the songs a second time, and clearing the program list leaves playback
        /// alone.
        /// </summary>
        private bool isPlayingInSongList;
        /// <summary>
        /// Keeps Update out of the slideshow mode while its panel slides in or out, so no input is
        /// handled mid-transition.
        /// </summary>
        private bool imageAudioIsSliding;

#region Image with audio function
        /// <summary>
        /// Called after the slideshow panel is switched on; it copies the current title, shows the
        /// first album image fully opaque, and only starts the timed cycle when there is more than
        /// one image.
        /// </summary>
        void ImageAudio_Start()
        {
            imageSongTitle.SetText(songTitle.text);
            if(Album.FileNameImages != null && Album.FileNameImages.Count > 0)
            {
                imageIndex = 0;
                imageAudio = GenerateImageFromResource(
                    imageAudio,
                    Album.FileNameImages[imageIndex],
                    mainMenuInImageAudio,
                    Vector3.zero
                );
                imageAudio.TK2DColorAlpha(1);
                if(Album.FileNameImages.Count > 1) LoadImage();
            }
        }

        /// <summary>
        /// Handles input while the slideshow panel is up; Update skips this method whenever
        /// imageAudioIsSliding is set.
        /// </summary>
        void ImageWithAudio_Update()
        {

            if(VitaButtonInput.CROSS_DOWN())
            {
                // Set first so that Update sends no input to this mode until the exit slide
                // finishes and a callback below clears the flag.
                imageAudioIsSliding = true;
                // Stops the iTween tweens on this object, which also ends the LoadImage chain,
                // because each step of that chain only starts from a tween callback.
                iTween.Stop(gameObject);
                cdIcon.Stop();
                kCircle.SetSprite("common_icon_play");
                BonusAudioManager.Instance.StopBGM();
                // When the button overlay is visible, its panel slides out before it is hidden;
                // otherwise the panel is hidden at once. Both paths bring back the main view and
                // the Main guide group.
                if(imageOfAudioPlaybackButton.activeSelf)
                {
                    songTitle.SetText(imageSongTitle.text);
                    imageOfAudioPlayback.GetComponent<MoveUI>().SlideOut(delegate {
                        imageOfAudioPlayback.SetActive(false);
                        imageAudio.TK2DColorAlpha(1);
                        MoveUI.SlideIn(delegate {
                            GuideButton.SetActiveGroup("Main");
                        });
                        imageAudioIsSliding = false;
                    });
                }
                else
                {
                    imageOfAudioPlayback.SetActive(false);
                    imageAudio.TK2DColorAlpha(1);
                    MoveUI.SlideIn(delegate {
                        GuideButton.SetActiveGroup("Main");
                    });
                    imageAudioIsSliding = false;
                }
            }
            else if(VitaButtonInput.CIRCLE_DOWN())
            {
                // The stop icon on this button means audio is playing. Both branches also set the
                // main view's kCircle, so the two buttons agree when the slideshow is left.
                if(kCircleInImageAudio.spriteId == kCircleInImageAudio.GetSpriteIdByName("common_icon_stop"))
                {
                    GuideButton.StartShine(
                        kCircleInImageAudio,
                        "common_icon_stop_on",
                        "common_icon_play",
                        delegate {
                            BonusAudioManager.Instance.StopBGM();
                            cdIcon.Stop();
                            kCircle.SetSprite("common_icon_play");
                        }
                    );
                }
                else
                {
                    GuideButton.StartShine(
                        kCircleInImageAudio,
                        "common_icon_play_on",
                        "common_icon_stop",
                        delegate {
                            BonusAudioManager.Instance.Play();
                            cdIcon.Play();
                            kCircle.SetSprite("common_icon_stop");
                        }
                    );
                }
            }
            else if(VitaButtonInput.LEFTSHOULDER_DOWN())
            {
                // Skipping back only works while the stop icon shows, and the title is then read
                // back from the player.
                if(kCircleInImageAudio.spriteId == kCircleInImageAudio.GetSpriteIdByName("common_icon_stop"))
                {
                    GuideButton.StartShine(
                        kLeftInImageAudio,
                        "common_icon_backplay_on",
                        "common_icon_backplay",
                        delegate {
                            BonusAudioManager.Instance.PreviousPlay();
                            imageSongTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                        }
                    );
                }
            }
            else if(VitaButtonInput.RIGHTSHOULDER_DOWN())
            {
                // Same as the left shoulder: only while the stop icon shows, with the title
                // refreshed after the skip.
                if(kCircleInImageAudio.spriteId == kCircleInImageAudio.GetSpriteIdByName("common_icon_stop"))
                {
                    GuideButton.StartShine(
                        kRightInImageAudio,
                        "common_icon_nextplay_on",
                        "common_icon_nextplay",
                        delegate {
                            BonusAudioManager.Instance.NextPlay();
                            imageSongTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                        }
                    );
                }
            }
            else if(VitaButtonInput.SELECT_DOWN())
            {
                // Hiding the overlay waits until the Select guide button's action completes, and
                // that action removes itself so it runs once; showing the overlay happens at once
                // and refreshes the main title.
                if(imageOfAudioPlaybackButton.activeSelf)
                {
                    GuideButton.SetCompletedAction(
                        kSelectInImageAudio.GetInstanceID(),
                        delegate {
                            imageOfAudioPlaybackButton.SetActive(false);
                            imageSongTitle.transform.parent.SetActive(false);
                            GuideButton.RemoveCompletedAction(kSelectInImageAudio.GetInstanceID());
                        }
                    );
                }
                else
                {
                    imageOfAudioPlaybackButton.SetActive(true);
                    imageSongTitle.transform.parent.SetActive(true);
                    songTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                }
            }
        }

        /// <summary>
        /// Runs one slideshow step and schedules the next. After a 4 second delay the image fades
        /// to black over 0.5 seconds. The next image then loads black and brightens over 0.5
        /// seconds, and the completion calls LoadImage again, so each image stays for about 5
        /// seconds until iTween.Stop breaks the chain.
        /// </summary>
        void LoadImage()
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from",         1,
                "to",           0,
                "time",         0.5f,
                "delay",        4,
                "onupdate",     (Action<float>)((rgb) => imageAudio.color = new Color(rgb, rgb, rgb, 1)),
                "oncomplete",   (Action)delegate {
                    // Advances with wrap-around: with 3 images and index 2, 2 + 1 == 3, so -2 is
                    // added and the index goes back to 0; in every other case 1 is added.
                    imageIndex += (imageIndex + 1 == Album.FileNameImages.Count ? -imageIndex : 1);
                    imageAudio = GenerateImageFromResource(
                        imageAudio,
                        Album.FileNameImages[imageIndex],
                        mainMenuInImageAudio,
                        Vector3.zero
                    );
                    // The new image starts black so the next tween brightens it from 0 to 1
                    // without a flash of full colour.
                    imageAudio.color = new Color(0, 0, 0, 1);
                    iTween.ValueTo(gameObject, iTween.Hash(
                        "from",         0,
                        "to",           1,
                        "time",         0.5f,
                        "onupdate",     (Action<float>)((rgb) => imageAudio.color = new Color(rgb, rgb, rgb, 1)),
                        "oncomplete",   (Action)(() => LoadImage())
                    ));
                }
            ));
            // Runs as soon as the first tween is scheduled, not after the image swap, and asks
            // Unity to free any assets nothing references any longer.
            Resources.UnloadUnusedAssets();
        }
#endregion

#region List functions

        /// <summary>
        /// Builds the song list on first read. Rows come from Database.BGMList, are sorted by ID,
        /// and each one is marked unknown when its unlock flag is off, so a row with ID 3 and
        /// bgm_flags[3] false shows the unknown text. Later reads return the same manager.
        /// </summary>
        public AudioListManager SongListManager
        {
            get
            {
                if(_songListManager == null)
                {
                    _songListManager = new AudioListManager(songParent, scroll, songItemPrefab);

                    var bgmListData = DeserializeLuaData<BGMListData>("Database.BGMList", false)
                        .OrderBy(d => d.ID)
                        .ToArray();
                    // bgm_flags is indexed by the row's ID, not by its place in the sorted array,
                    // so every ID in the table must be a valid index into the flag array.
                    for (int i = 0; i < bgmListData.Length; i++) bgmListData[i].IsUnknown = !SystemData.bgm_flags[bgmListData[i].ID];
                    _songListManager.Create(bgmListData);
                }
                return _songListManager;
            }
        }

        /// <summary>
        /// Creates an empty program list manager on demand; assigning null drops the current one,
        /// so the next read builds a fresh empty list.
        /// </summary>
        public AudioListManager ProgramListManager
        {
            get
            {
                if(_programListManager == null) _programListManager = new AudioListManager(programSongParent, programScroll, songItemPrefab);
                return _programListManager;
            }
            set { _programListManager = value; }
        }

        void OnDestroy()
        {
            // Puts the application back to pausing in the background, undoing the setting made in
            // Start.
            Application.runInBackground = false;
        }

        void Start()
        {
            // ensure that the music should be able to run under the background
            Application.runInBackground = true;
            // Stops any leftover music. The song list takes no input until the screen has slid in,
            // and then the selected song's title is shown, or an empty title if that song is
            // unknown.
            BonusAudioManager.Instance.StopBGM();
            songTitle.SetText(string.Empty);
            List_Start();
            MessageWindows_Start();
            SongListManager.DisableSelection();
            MoveUI.SlideIn(delegate {
                SongListManager.ResumeSelection();
                if(!SongListManager.GetIsUnknownSelectedAudio) songTitle.SetText(SongListManager.GetSelectedAudioTitle);
                else songTitle.SetText(string.Empty);
            });
        }

        /// <summary>
        /// Moves the cursor to index by replaying Up or Down presses, using the same routing as
        /// button input. With the cursor at 2 and index 5, delta is 3 and DownKey runs three times.
        /// The backing fields are read directly, so both managers must already exist through their
        /// properties.
        /// </summary>
        public void SelectionByIndex(int index)
        {
            AudioListManager listManager;
            if(_songListManager.IsSelecting) listManager = _songListManager;
            else listManager = _programListManager;
            int delta = index - listManager.SelectedItemListIndex;
            if(delta < 0)
            {
                for (int i = 0; i < Mathf.Abs(delta); i++) UpKey();
            }
            else if(delta > 0)
            {
                for (int i = 0; i < Mathf.Abs(delta); i++) DownKey();
            }
        }

        /// <summary>
        /// Reads the backing fields, so the manager asked for must already have been created.
        /// </summary>
        public int GetSelectedItemListIndex(bool isSongListChild)
        {
            if(isSongListChild) return _songListManager.SelectedItemListIndex;
            return _programListManager.SelectedItemListIndex;
        }

        /// <summary>
        /// The SongListManager getter builds the song list here, so this is where the Lua data is
        /// first loaded.
        /// </summary>
        void List_Start()
        {
            SongListManager.SetFirstSelection();
        }

        /// <summary>
        /// Down and Up go to whichever list has focus. In the program list they move the picked-up
        /// or newly added item while isMoving or isSelectingItemThatHasInProgram is set, and move
        /// the cursor otherwise.
        /// </summary>
        void DownKey()
        {
            if(SongListManager.IsSelecting)
            {
                SongListManager.NextSelection();
            }
            else if(isMoving || isSelectingItemThatHasInProgram)
            {
                ProgramListManager.MoveNextSelectedItem();
            }
            else
            {
                ProgramListManager.NextSelection();
            }
        }

        void UpKey()
        {
            if(SongListManager.IsSelecting)
            {
                SongListManager.PreviousSelection();
            }
            else if(isMoving || isSelectingItemThatHasInProgram)
            {
                ProgramListManager.MovePreviousSelectedItem();
            }
            else
            {
                ProgramListManager.PreviousSelection();
            }
        }

        /// <summary>
        /// Handles input for the main list view; the checks form an else-if chain, so only one
        /// button is acted on per frame.
        /// </summary>
        void List_Update()
        {
            if(VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
                DownKey();
            }
            else if(VitaButtonInput.UP_MOVEMENTCURSOR())
            {
                UpKey();
            }
            else if(VitaButtonInput.SQUARE_DOWN())
            {
                // Square toggles picking up the focused program item: a second press puts it back,
                // and the first press only picks it up after Right has moved focus to the program
                // list.
                if(isSelectingItemThatHasInProgram)
                {
                    isSelectingItemThatHasInProgram = false;
                    ProgramListManager.ChangeAlphaSelectedItemToNormal();
                }
                else if(ProgramListManager.IsSelecting && isMovingItemThatHasInProgram)
                {
                    isSelectingItemThatHasInProgram = true;
                    ProgramListManager.ChangeAlphaSelectedItemToTransparent();
                }
                // This is a separate if, so the press that toggled pick-up can also reach it.
                // While a newly added song is being placed, this confirms its slot and gives focus
                // back to the song list.
                if(isMoving && ProgramListManager.IsSelecting)
                {
                    // push audio into program list
                    isMoving = false;
                    ProgramListManager.ChangeAlphaSelectedItemToNormal();
                    ProgramListManager.SetFirstSelection();
                    ProgramListManager.DisableSelection();
                    SongListManager.ResumeSelection();
                    SongListManager.ChangeAlphaSelectedItemToNormal();
                }
                else if(SongListManager.IsSelecting && 
                    !SongListManager.GetIsUnknownSelectedAudio && 
                    ProgramListManager.GetAvailableFileNames.FindIndex((f) => f == SongListManager.GetSelectedAudioFileName) == -1) // is not exsist
                {
                    // Reached only for a known song whose file name is not yet in the program
                    // list, so each file is listed there at most once. The copy is added, its
                    // cursor set to index 0, and the song list frozen, with its row kept
                    // transparent until placement ends.
                    isMoving = true; // is append into program list
                    SongListManager.ChangeAlphaSelectedItemToTransparent();
                    ProgramListManager.AppendChild(SongListManager.GetSelectedItemList, SongListManager.GetSelectedAudio);
                    ProgramListManager.SetSelectIndex(0);
                    SongListManager.DisableSelection();
                    ProgramListManager.SetColorMove();
                }
            }
            else if(VitaButtonInput.CROSS_DOWN())
            {
                // Cross cancels placing a newly added song; otherwise Update uses Cross to leave
                // the screen, which it only does when nothing is being moved.
                if(ProgramListManager.IsSelecting && isMoving)
                {
                    ProgramListManager.RemoveSelectedItem();
                    // If removing the copy empties the list, the manager is dropped; the
                    // ProgramListManager read a few lines below then builds a new empty one
                    // through the getter.
                    if(ProgramListManager.GetItemListCount != 0)
                    {
                        ProgramListManager.ScrollBarManager.ResetScrollBar();
                        ProgramListManager.SetFirstSelection();
                        ProgramListManager.DisableSelection();
                    }
                    else ProgramListManager = null;
                    SongListManager.ResumeSelection();
                    SongListManager.ChangeAlphaSelectedItemToNormal();
                    ProgramListManager.ChangeAllToNormalAlpha();
                    isMoving = false;
                }
            }
            else if(VitaButtonInput.RIGHTSHOULDER_MOVEMENTCURSOR())
            {
                // The shoulder buttons skip tracks only while music plays, and the shown title
                // follows the player.
                if(BonusAudioManager.Instance.IsPlayingBGM)
                {
                    BonusAudioManager.Instance.NextPlay();
                    songTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                }
            }
            else if(VitaButtonInput.LEFTSHOULDER_MOVEMENTCURSOR())
            {
                if(BonusAudioManager.Instance.IsPlayingBGM)
                {
                    BonusAudioManager.Instance.PreviousPlay();
                    songTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                }
            }
            else if(VitaButtonInput.START_DOWN())
            {
                // The clear-list window opens only after the Start guide button completes, and
                // only when the program list holds items.
                GuideButton.SetCompletedAction(
                    kStart.GetInstanceID(),
                    delegate {
                        if(ProgramListManager.GetItemListCount > 0)
                        {
                            GuideButton.SetActiveGroup("MessageWindows");
                            messageWindows.SetActive(true);
                        }
                    }
                );
            }
            else if(VitaButtonInput.RIGHT_DOWN())
            {
                // Right moves focus to the program list only from the song list, only when the
                // program list has items, and only when nothing is being placed or is picked up.
                if(SongListManager.IsSelecting && !isMoving && ProgramListManager.GetItemListCount != 0 && !isSelectingItemThatHasInProgram)
                {
                    SongListManager.DisableSelection();
                    ProgramListManager.ResumeSelection();
                    isMovingItemThatHasInProgram = true;
                }
            }
            else if(VitaButtonInput.LEFT_DOWN())
            {
                // Left gives focus back to the song list and clears both program-list flags,
                // unless an item is being placed or is picked up.
                if(ProgramListManager.IsSelecting && !isMoving && !isSelectingItemThatHasInProgram)
                {
                    ProgramListManager.DisableSelection();
                    SongListManager.ResumeSelection();
                    isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;
                }
            }
        }
#endregion

#region MessageWindows

        /// <summary>
        /// Fills the window's message and yes/no labels from the string tables once, at start.
        /// </summary>
        void MessageWindows_Start()
        {
            messageText.SetTextFromTable("Database.StringTable.voice_list", 1);
            yesText.SetTextFromTable("Database.StringTable", "yes");
            noText.SetTextFromTable("Database.StringTable", "no");
        }

        void MessageWindows_Update()
        {
            if(VitaButtonInput.CROSS_DOWN())
            {
                GuideButton.SetCompletedAction(
                    kCrossInMessageWindows.GetInstanceID(),
                    delegate {
                        GuideButton.SetActiveGroup("Main");
                        messageWindows.SetActive(false);
                    }
                );
            }
            else if(VitaButtonInput.CIRCLE_DOWN())
            {
                // Confirming empties the program list and resets all move flags. The player's
                // audio is cleared, the CD animation stopped and the play button reset only when
                // the queue came from the program list, because a queue from the song list does
                // not depend on it.
                GuideButton.SetCompletedAction(
                    kCircleInMessageWindows.GetInstanceID(),
                    delegate {
                        ProgramListManager.RemoveAllItems();
                        SongListManager.ResumeSelection();
                        SongListManager.ChangeAlphaSelectedItemToNormal();
                        isMoving = isMovingItemThatHasInProgram = isSelectingItemThatHasInProgram = false;
                        GuideButton.SetActiveGroup("Main");
                        messageWindows.SetActive(false);
                        if(!isPlayingInSongList)
                        {
                            BonusAudioManager.Instance.ClearAudio();
                            cdIcon.Stop();
                            GuideButton.IncreaseSelectedSpriteNameIndex(kCircle);
                            kCircle.SetSprite("common_icon_play");
                        }
                    }
                );
            }
        }
#endregion

        /// <summary>
        /// Handles play and stop, the playback mode and the slideshow switch in the main view.
        /// </summary>
        void PlaySong_Update()
        {
            if(VitaButtonInput.CIRCLE_DOWN())
            {
                // The stop icon on kCircle means audio is playing, so this branch stops playback
                // and the other branch starts it.
                if(kCircle.spriteId == kCircle.GetSpriteIdByName("common_icon_stop"))
                {
                    GuideButton.StartShine(
                        kCircle,
                        "common_icon_stop_on",
                        "common_icon_play",
                        delegate { BonusAudioManager.Instance.StopBGM(); cdIcon.Stop(); }
                    );
                }
                else
                {
                    GuideButton.StartShine(
                        kCircle,
                        "common_icon_play_on",
                        "common_icon_stop",
                        () => {
                            // to ensure that there is item in playlist and not is in moving stage
                            if((SongListManager.IsSelecting && SongListManager.GetIsUnknownSelectedAudio) || 
                                isMoving || isSelectingItemThatHasInProgram)
                            {
                                // Sets the icon back to play when nothing may be played: an
                                // unknown song, or a song or item still being placed.
                                kCircle.SetSprite("common_icon_play");
                            }
                            else
                            {
                                cdIcon.Play();
                                if(SongListManager.IsSelecting)
                                {
                                    songTitle.SetText(SongListManager.GetSelectedAudioTitle);
                                    // The song list's audio is added only when the queue does not
                                    // already come from that list, while playing from the program
                                    // list always reloads its items, so the queue matches the list
                                    // the song was picked from.
                                    if(!isPlayingInSongList) BonusAudioManager.Instance.AddNewAudio(SongListManager.GetAvailableAudio);
                                    BonusAudioManager.Instance.PlayByTitle(SongListManager.GetSelectedAudioTitle);
                                    isPlayingInSongList = true;
                                }
                                else
                                {
                                    songTitle.SetText(ProgramListManager.GetSelectedContentText);
                                    BonusAudioManager.Instance.AddNewAudio(ProgramListManager.GetAvailableAudio);
                                    BonusAudioManager.Instance.PlayByTitle(ProgramListManager.GetSelectedAudioTitle);
                                    isPlayingInSongList = false;
                                }
                                // The slideshow opens only when it is switched on, the CD
                                // animation is running, and the album has at least one image. The
                                // main view slides out first, and input comes back once the image
                                // panel has slid in.
                                if(onOff.spriteId == onOff.GetSpriteIdByName("bgm_on") && 
                                    cdIcon.IsPlaying("CDPlaying") && Album.FileNameImages.Count > 0)
                                {
                                    imageAudioIsSliding = true;
                                    MoveUI.SlideOut(
                                        delegate {
                                            imageOfAudioPlayback.SetActive(true);
                                            ImageAudio_Start();
                                            imageOfAudioPlayback.GetComponent<MoveUI>().SlideIn(
                                                delegate {
                                                    enabled = true;
                                                    GuideButton.SetActiveGroup("ImageAudio");
                                                    imageAudioIsSliding = false;
                                                    // The int cast truncates, so a position of 1196.252
                                                    // reads as 1196 and is left alone; any other x is
                                                    // set to 1196.252.
                                                    if((int)onOff.transform.parent.localPosition.x != 1196) onOff.transform.parent.LocalPositionX(1196.252f);
                                                }
                                            );
                                        },
                                        false
                                    );
                                }
                            }
                        }
                    );
                }
            }
            else if(VitaButtonInput.TRIANGLE_DOWN())
            {
                // Triangle cycles the mode from 1play to allplay to randomplay and back; a sprite
                // that matches none of them also goes back to 1play.
                if(playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_1play"))
                {
                    playBackForm.SetSprite("bgm_allplay");
                }
                else if(playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_allplay"))
                {
                    playBackForm.SetSprite("bgm_randomplay");
                }
                else
                {
                    playBackForm.SetSprite("bgm_1play");
                }
            }
            else if(VitaButtonInput.SELECT_DOWN())
            {
                // The on/off sprite switches at once, but the slideshow check waits for the Select
                // guide action, which removes itself after it runs.
                onOff.SetSprite(
                    onOff.spriteId == onOff.GetSpriteIdByName("bgm_off") ? "bgm_on" : "bgm_off"
                );
                GuideButton.SetCompletedAction(
                    kSelect.GetInstanceID(),
                    delegate {
                        if(onOff.spriteId == onOff.GetSpriteIdByName("bgm_on") && 
                                    cdIcon.IsPlaying("CDPlaying") && Album.FileNameImages.Count > 0)
                        {
                            imageAudioIsSliding = true;
                            MoveUI.SlideOut(
                                delegate {
                                    imageOfAudioPlayback.SetActive(true);
                                    ImageAudio_Start();
                                    imageOfAudioPlayback.GetComponent<MoveUI>().SlideIn(
                                        delegate {
                                            enabled = true;
                                            GuideButton.SetActiveGroup("ImageAudio");
                                            imageAudioIsSliding = false;
                                            if((int)onOff.transform.parent.localPosition.x != 1196) onOff.transform.parent.LocalPositionX(1196.252f);
                                        }
                                    );
                                },
                                false
                            );
                        }
                        GuideButton.RemoveCompletedAction(kSelect.GetInstanceID());
                    }
                );
            }
        }

        /// <summary>
        /// Moves playback on when a track has ended, that is, when the given button still shows the
        /// stop icon but the player reports nothing playing. All-play moves to the next track,
        /// random-play picks one, and any other mode calls Play again.
        /// </summary>
        void SongController(tk2dSprite btn)
        {
            if(btn.spriteId == btn.GetSpriteIdByName("common_icon_stop") && !BonusAudioManager.Instance.IsPlayingBGM)
            {
                if(playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_allplay"))
                {
                    BonusAudioManager.Instance.NextPlay();
                    songTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                }
                else if(playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_randomplay"))
                {
                    BonusAudioManager.Instance.PlayRandom();
                    songTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                }
                else
                {
                    BonusAudioManager.Instance.Play();
                }
            }
        }

        /// <summary>
        /// Picks one mode per frame from the active panels: the main view when neither the
        /// slideshow nor the window is up, the slideshow when it shows and is not sliding, and the
        /// window otherwise.
        /// </summary>
        void Update()
        {
            if(!imageOfAudioPlayback.activeSelf && !messageWindows.activeSelf)
            {
                // Leaving is blocked while a song is being placed or an item is picked up, because
                // in those states List_Update treats Cross as cancel.
                if(VitaButtonInput.CROSS_DOWN() && !isMoving && !isSelectingItemThatHasInProgram)
                {
                    if(BonusAudioManager.Instance.IsPlayingBGM) BonusAudioManager.Instance.StopBGM();
                    if(SongListManager.IsSelecting) SongListManager.DisableSelection();
                    else ProgramListManager.DisableSelection();
                    // Destroys the object that holds the slideshow image's sprite collection, if
                    // any image was ever loaded.
                    if(imageAudio != null) Destroy(imageAudio.Collection.gameObject);
                    MoveUI.SlideOut(
                        delegate {
                            // The new bonus menu is created, and this screen destroyed, only after
                            // the slide-out ends; Unity then calls OnDestroy, which resets
                            // runInBackground.
                            Instantiate(bonusMenu);
                            Destroy(gameObject);
                        }
                    );
                }
                // These still run in the frame in which Cross starts the exit, after selection was
                // disabled.
                List_Update();

                PlaySong_Update();
                SongController(kCircle);
            }
            else if(imageOfAudioPlayback.activeSelf && !imageAudioIsSliding)
            {
                ImageWithAudio_Update();
                // Passes the window's circle sprite here, not the slideshow's own play button.
                SongController(kCircleInMessageWindows);
                // Uses the running CD animation as the sign that playback should go on; it
                // advances by the same mode rules as SongController and also refreshes the
                // slideshow title.
                if(cdIcon.IsPlaying("CDPlaying") && !BonusAudioManager.Instance.IsPlayingBGM)
                {
                    if(playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_allplay"))
                    {
                        BonusAudioManager.Instance.NextPlay();
                        songTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                    }
                    else if(playBackForm.spriteId == playBackForm.GetSpriteIdByName("bgm_randomplay"))
                    {
                        BonusAudioManager.Instance.PlayRandom();
                        songTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                    }
                    else
                    {
                        BonusAudioManager.Instance.Play();
                    }
                    imageSongTitle.SetText(BonusAudioManager.Instance.GetPlayingAudioTitle);
                }
            }
            else if(messageWindows.activeSelf)
            {
                MessageWindows_Update();
            }
        }
    }
}
