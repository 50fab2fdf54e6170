/*
 * Runs the cast-message screen of the bonus menu: a paged grid of thumbnails built from a Lua
 * database table, where locked entries show a placeholder image. A circle button plays the
 * selected entry's voice clip and shows its subtitle lines in a message window. Subtitles come
 * from an XML file in streaming assets, parsed into timed items; each frame, Message_Update shows
 * the item whose time span contains the current voice time. Start points the shared
 * BonusAudioManager at the cast-message folder and stops music. Cross restores the BGM folder,
 * slides the UI out and replaces this screen with the bonus menu.
 */
namespace Scene.BonusMenu
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Threading;
    using System.IO;
    using UnityEngine;

    public class CastMessage : BonusMenuBase
    {
        /// <summary>
        /// One subtitle line; start and end hold the XML millisecond values divided by 1000.
        /// </summary>
        private struct MessageItem
        {
            public int    index;
            public float  startTime;
            public float  endTime;
            public string message;
        }

        private const string WWW_PREFIX = "";

        /// <summary>
        /// Parsed subtitle lines. currentIndex_ is the line now shown (-1 before any), and
        /// isPlaying_ gates Message_Update.
        /// </summary>
        List<MessageItem>   msgItems_  = new List<MessageItem>();
        int                 currentIndex_ = -1;
        bool                isPlaying_ = false;
        private tk2dSprite   bgMesh_;
        private tk2dTextMesh textMesh_;

        public GameObject   bonusMenu;
        public GameObject   leftIcon;
        public GameObject   rightIcon;
        public Transform    itemParent;
        public Transform    item;
        public Transform    cursor;
        public tk2dSprite   kCircle;
        public tk2dTextMesh numberOfThumbnail;

        private bool checking;

        private ThumbnailManager<CastMessageDataImage> _thumbnailManager;
        private CastMessageDataImage[] _castMessageDataImage;

        /// <summary>
        /// Built on first use from CastMessageData. Each thumbnail's sprite is then set from the
        /// entry at the same index, so locked entries get the placeholder image.
        /// </summary>
        private ThumbnailManager<CastMessageDataImage> ThumbnailManagerObj
        {
            get
            {
                if (_thumbnailManager == null)
                {
                    _thumbnailManager = new ThumbnailManager<CastMessageDataImage>(itemParent, item, cursor);
                    _thumbnailManager.Create(this.CastMessageData, 950f, false, 4, 2, false);
                    for (int i = 0; i < _thumbnailManager.GetAllImages.Length; i++)
                    {
                        _thumbnailManager.GetAllImages[i].SetSprite(this.CastMessageData[i].ImageFile);
                    }
                }
                return _thumbnailManager;
            }
        }

        /// <summary>
        /// Loaded once from the Lua table. Each entry's ID indexes SystemData.cast_message_flags,
        /// and an entry whose flag is false is marked unknown.
        /// </summary>
        private CastMessageDataImage[] CastMessageData
        {
            get
            {
                if (_castMessageDataImage == null)
                {
                    _castMessageDataImage = this.DeserializeLuaData<CastMessageDataImage>("Database.CastMessage", true);
                    for (int i = 0; i < _castMessageDataImage.Length; i++)
                    {
                        _castMessageDataImage[i].IsUnknown = !SystemData.cast_message_flags[_castMessageDataImage[i].ID];
                    }
                }
                return _castMessageDataImage;
            }
        }

        #region MonoBehaviour

        private void Start()
        {
            // The page counter starts at 1 of the total thumbnail count.
            ExtensionManager.SetText(numberOfThumbnail, "1/" + this.ThumbnailManagerObj.GetAllThumbnailCount);

            if (BonusAudioManager.Instance != null)
            {
                // Voice files load from the current Path, so it is pointed at the cast-message
                // folder before anything plays.
                BonusAudioManager.Instance.ChangePathForCastMessage();
                BonusAudioManager.Instance.StopBGM();
            }

            InitMessage();

            // The cursor and non-selected thumbnails stay hidden during the slide-in. They are
            // shown, and the arrow animation started, only when the slide-in completes.
            this.cursor.GetComponent<Renderer>().enabled = false;
            this.ThumbnailManagerObj.SetActiveUnselectedThumbnail(false);

            this.MoveUI.SlideIn(() =>
                {
                    this.cursor.GetComponent<Renderer>().enabled = true;
                    this.LeftRight_Start();
                    this.ThumbnailManagerObj.SetActiveUnselectedThumbnail(true);
                });
        }

        private void OnDestroy()
        {
            ShutdownMessage();
        }

        private void Update()
        {
            // Hiding the cursor during a page turn also pauses cursor and shoulder input here.
            if (this.cursor.gameObject.activeSelf)
            {        
                this.Cursor_Update();
                this.LeftRight_Update();            
            }
            
            // Cross is taken only while the arrows are shown, so not during a page turn. The voice
            // is stopped and the folder reset to BGM before leaving.
            if (this.VitaButtonInput.CROSS_DOWN(leftIcon.activeSelf) && leftIcon.activeSelf)
            {
                BonusAudioManager.Instance.StopVoice();
                BonusAudioManager.Instance.ChangePathForBGM();

                iTween.Stop(this.leftIcon);
                iTween.Stop(this.rightIcon);
                this.cursor.GetComponent<Renderer>().enabled = false;
                this.ThumbnailManagerObj.SetActiveUnselectedThumbnail(false);

                this.MoveUI.SlideOut(
                () =>
                {
                    GameObject.Instantiate(this.bonusMenu);
                    // The bonus menu is instantiated before this object is destroyed; destroying
                    // it runs OnDestroy.
                    GameObject.Destroy(this.gameObject);
                });
            }

            this.PlaySong_Update();

            Message_Update();
        }

        #endregion //MonoBehaviour

        #region Movemnet Cursor

        private void Cursor_Update()
        {
            if (this.VitaButtonInput.RIGHT_MOVEMENTCURSOR() || this.VitaButtonInput.LEFT_MOVEMENTCURSOR())
            {
                this.ThumbnailManagerObj.MoveCursorToLeft();                
            }
            else if (this.VitaButtonInput.UP_MOVEMENTCURSOR())
            {
                this.ThumbnailManagerObj.MoveCursorUp();             
            }
            else if (this.VitaButtonInput.DOWN_MOVEMENTCURSOR())
            {
                this.ThumbnailManagerObj.MoveCursorDown();
            }
        }

        #endregion //Movemnet Cursor

        #region LeftRight

        private void LeftRight_Start()
        {
            Vector3 position = this.leftIcon.transform.position;
            // Each arrow moves 3 units outward and back in a looping ping-pong, 0.5 seconds per
            // leg.
            iTween.MoveTo(this.leftIcon, iTween.Hash("position", new Vector3(position.x - 3f, position.y, position.z), "looptype", iTween.LoopType.pingPong, "time", 0.5f, "easetype", "linear"));

            position = this.rightIcon.transform.position;
            iTween.MoveTo(this.rightIcon, iTween.Hash("position", new Vector3(position.x + 3f, position.y, position.z), "looptype", iTween.LoopType.pingPong, "time", 0.5f, "easetype", "linear"));
        }

        private void LeftRight_Update()
        {
            // The arrows and cursor are hidden as the move starts and restored in the completion
            // callback. That callback also writes the 1-based page number; for example, index 2 of
            // 5 shows 3/5.
            if (this.VitaButtonInput.RIGHTSHOULDER_DOWN())
            {
                this.ThumbnailManagerObj.MoveThumbnailToLeft(() =>
                {
                    this.leftIcon.SetActive(true);
                    this.rightIcon.SetActive(true);
                    this.cursor.SetActive(true);
                    ExtensionManager.SetText(this.numberOfThumbnail, (this.ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + this.ThumbnailManagerObj.GetAllThumbnailCount);

                });

                this.leftIcon.SetActive(false);
                this.rightIcon.SetActive(false);
                this.cursor.SetActive(false);
            }
            else if (this.VitaButtonInput.LEFTSHOULDER_DOWN())
            {
                this.ThumbnailManagerObj.MoveThumbnailToRight(() =>
                {
                    this.leftIcon.SetActive(true);
                    this.rightIcon.SetActive(true);
                    this.cursor.SetActive(true);
                    ExtensionManager.SetText(this.numberOfThumbnail, (this.ThumbnailManagerObj.SelectedThumbnailIndex + 1) + "/" + this.ThumbnailManagerObj.GetAllThumbnailCount);
                });
                                
                this.leftIcon.SetActive(false);
                this.rightIcon.SetActive(false);
               this.cursor.SetActive(false);  
            }
        }
              
        #endregion //LeftRight

        #region Message
        
        private void  InitMessage()
        {
            if (bgMesh_ == null)
            {
                // Needs a scene object named "Message Window" with a tk2dSprite and a tk2dTextMesh
                // among its children; each is found once and cached.
                bgMesh_ = GameObject.Find("Message Window").GetComponentInChildren<tk2dSprite>();
            }

            if (textMesh_ == null)
            {
                textMesh_ = GameObject.Find("Message Window").GetComponentInChildren<tk2dTextMesh>();
                textMesh_.text = string.Empty;
            }
        }

        private void ShutdownMessage()
        {
        }
        
        private void Play_Message(string file)
        {
            LoadMessage(file);
            isPlaying_ = true;
            // Reset to -1 so that the first matching line is drawn even when it has the same index
            // as the last line shown.
            currentIndex_ = -1;
        }

        private void Stop_Message()
        {
            isPlaying_    = false;
            ReleaseMessage();
        }
       
        private void Message_Update()
        {
            // Runs only while a subtitle file is active and a voice clip is playing; after the
            // voice stops, PlaySong_Update clears the state.
            if (isPlaying_ && BonusAudioManager.Instance.IsPlayingVoice)
            {
                float elapsedTime = BonusAudioManager.Instance.VoiceTime;
                int nIndex = -1;
                // A linear scan finds the first line whose span holds the time, with the start
                // inclusive and the end exclusive. For a line from 1.0 to 3.5, a time of 2.0
                // selects it and 3.5 does not.
                for (int i = 0; i < msgItems_.Count; i++)
                {
                    if (msgItems_[i].startTime <= elapsedTime && elapsedTime < msgItems_[i].endTime)
                    {
                        nIndex = i;
                        break;
                    }
                }

                if (nIndex >= 0)
                {
                    // The text is only rewritten when the active line changes.
                    if (currentIndex_ != nIndex)
                    {
                        currentIndex_ = nIndex;
                        // Turns the two-character backslash-n sequence from the XML into a real
                        // line break. maxChars is set to the text length so the mesh's character
                        // limit cuts nothing off.
                        string text = msgItems_[currentIndex_].message.Replace("\\n", "\n");
                        textMesh_.maxChars = text.Length;
                        textMesh_.text     = text;
                    }
                }
                else
                {
                    // Between lines, or after the last one, the window is cleared.
                    textMesh_.text = string.Empty;
                }
            }

        }

        #endregion //Message

        #region Function


        private Stream LoadFile(string file)
        {
            // Reads the file name plus .xml from the CastMessage folder of streaming assets.
            string path = Application.streamingAssetsPath + "/CastMessage/" + file;
            WWW scenario = new WWW(WWW_PREFIX + path + ".xml");
            // Blocks the calling thread, polling every millisecond, until the request finishes.
            // The bytes are then copied into a memory stream and the request is disposed.
            while (!scenario.isDone)
            {                
                Thread.Sleep(1);
            }

            MemoryStream stream = new MemoryStream(scenario.bytes);
            scenario.Dispose();
            return stream;
        }

        private void LoadMessage(string file)
        {
            using (System.IO.Stream stream = LoadFile(file))
            {
                if (stream != null)
                {
                    // Old lines are cleared before parsing, so lines from two files never mix.
                    ReleaseMessage();
                    ParseMessage(stream);
                }
            }
        }

        private void ReleaseMessage()
        {
            msgItems_.Clear();
            if (textMesh_ != null)
            {
                textMesh_.text = string.Empty;
            }
        }

        private void ParseMessage(System.IO.Stream stream)
        {
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XmlDocument xmldoc = new XmlDocument();
                try
                {
                    // A load error is only logged, not rethrown.
                    xmldoc.Load(reader);
                }
                catch (Exception e)
                {
                    Debug.Log("ParseMessage : " + e.Message);
                }
            
                XmlElement xmlroot = xmldoc.DocumentElement;
                // Only a root element named comment is read, and each of its children becomes one
                // line.
                if (xmlroot != null && xmlroot.Name == "comment")
                {
                    for (XmlNode xmlNode = xmlroot.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
                    {
                        MessageItem msgItem = new MessageItem();
                        foreach (XmlAttribute attr in xmlNode.Attributes)
                        {
                            if (attr.Name == "index")
                            {
                                msgItem.index = int.Parse(attr.Value);
                            }
                            if (attr.Name == "start")
                            {
                                // Times are divided by 1000, so start="1500" gives 1.5.
                                // float.Parse and int.Parse use the current culture and throw on
                                // malformed values.
                                msgItem.startTime = float.Parse(attr.Value) / 1000.0f;
                            }
                            if (attr.Name == "end")
                            {
                                msgItem.endTime = float.Parse(attr.Value) / 1000.0f;
                            }
                        }

                        // Get text.
                        if (xmlNode.HasChildNodes)
                        {
                            // The message is set only from a text node that is the element's first
                            // child; otherwise it stays null.
                            XmlNode text = xmlNode.FirstChild;
                            if (text.Name == "#text")
                            {
                                msgItem.message = text.Value;
                            }
                        }

                        msgItems_.Add(msgItem);
                    }
                }
            }
        }

        #endregion //Function

        private void PlaySong_Update()
        {
            // Circle is ignored while the arrows are hidden. If a voice is playing, the action
            // stops it and the subtitles. Otherwise it plays the selected entry's voice and
            // subtitle file, or, for a locked entry, sets the icon back to play.
            if (this.VitaButtonInput.CIRCLE_DOWN() && this.leftIcon.activeSelf)
            {
                if (BonusAudioManager.Instance.IsPlayingVoice){
                    this.GuideButton.StartShine(
                        this.kCircle, 
                        "common_icon_stop_on",
                        "common_icon_play",
                        () => { BonusAudioManager.Instance.StopVoice(); Stop_Message(); });
                }
                else
                {
                    this.GuideButton.StartShine(
                        this.kCircle,
                        "common_icon_play_on",
                        "common_icon_stop",
                        () => 
                        {
                            if (!this.ThumbnailManagerObj.IsSelectedUnknown)
                            {
                                BonusAudioManager.Instance.PlayThisVoice(this.ThumbnailManagerObj.GetSelectedSoundFile);
                                Play_Message(this.ThumbnailManagerObj.GetSelectedMessageFile);
                            }
                            else
                            {
                                this.kCircle.SetSprite( "common_icon_play");
                            }
                        });
                }
            }

            // When a voice ends on its own while the icon still shows stop, the icon is reset and
            // the subtitles are cleared.
            if (!BonusAudioManager.Instance.IsPlayingVoice && this.kCircle.spriteId == this.kCircle.GetSpriteIdByName("common_icon_stop"))
            {
                kCircle.SetSprite("common_icon_play");
                Stop_Message();
            }
        }

        /// <summary>
        /// Public access to the thumbnail grid's cursor by row and column.
        /// </summary>
        public void SetCursor(int row, int column)
        {
            this.ThumbnailManagerObj.MoveCursorByIndex(row, column);
        }

        public int GetCursorRow()
        {
            return this.ThumbnailManagerObj.SelectedRowIndex;
        }

        public int GetCursorColumn()
        {
            return this.ThumbnailManagerObj.SelectedColumnIndex;
        }
    }
}
