/*
 * Holds one cast-message entry, filled from Lua data through the keys in its LuaDataKey
 * attributes, and serves as a thumbnail item.
 */
using UnityEngine;

namespace Scene.BonusMenu {
    public class CastMessageDataImage: MonoBehaviour, IThumbnail {
        private string _imageFile;

        [LuaDataKey(key = "id")]
        public int ID { get; set; }

        [LuaDataKey(key = "image_file")]
        public string ImageFile
        {
            get
            {
                // While IsUnknown is set, this returns the placeholder image from BonusMenuBase in
                // place of the stored file, which is kept.
                return IsUnknown ? BonusMenuBase.UnknownImageInCastMessage : _imageFile;
            }
            set
            {
                _imageFile = value;
            }
        }

        [LuaDataKey(key = "sound_file")]
        public string SoundFile { get; set; }

        [LuaDataKey(key = "message_file")]
        public string MessageFile { get; set; }

        public bool IsUnknown { get; set; }

        /// <summary>
        /// The explicit IThumbnail members return fixed values and discard assignments.
        /// </summary>
        string IThumbnail.Group
        {
            get { return string.Empty; }
            set { }
        }

        string IThumbnail.Thumbnail
        {
            get { return string.Empty; }
            set { }
        }

        bool IThumbnail.IsMovie
        {
            get { return false; }
            set { }
        }

        string IThumbnail.FileName
        {
            get { return string.Empty; }
            set { }
        }
    }
}
