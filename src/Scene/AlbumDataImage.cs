/*
 * Holds one album entry loaded from Lua data by the keys on its properties. Thumbnail returns a
 * placeholder sprite name while IsUnknown is set. The IThumbnail file members always return an
 * empty string and ignore assignment.
 */
using UnityEngine;

namespace Scene
{
	namespace BonusMenu
	{
		public class AlbumDataImage : MonoBehaviour, IThumbnail 
		{	
			// [Attributes]

			[LuaDataKey (key = "id")]
			public int ID { get; set; }
			[LuaDataKey (key = "file_name")]
			public string FileName { get; set; }
			[LuaDataKey (key = "group")]
			public string Group { get; set; }
			private string _thumbnail;
			[LuaDataKey (key = "thumbnail")]
			public string Thumbnail { 
				get {
					if (IsUnknown) {
						return "albumlist_thumbnail_none";
					}
					return _thumbnail;
				}
				set {
					_thumbnail = value;
				}
			}
			[LuaDataKey (key = "movie")]
			public bool IsMovie { get; set; }
			/// <summary>
			/// Not read from Lua; Album sets it from the unlock flags after loading.
			/// </summary>
			public bool IsUnknown { get; set; }

			string IThumbnail.ImageFile {
				get {
					return string.Empty;
				}
				set {
				}
			}

			string IThumbnail.SoundFile {
				get {
					return string.Empty;				
				}
				set {
				}
			}
			string IThumbnail.MessageFile {
				get {
					return string.Empty;
				}
				set {
				}
			}
		}
	}
}
