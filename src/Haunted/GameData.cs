using System;
using ObjectConvert;

namespace Haunted
{
	/*! ゲームデータ */
	/// <summary>
	/// The state of one game in progress: chapter, map, party and flashlight. It is what a save slot
	/// holds; its fields are stored through ObjectConvert, so their order and sizes define the
	/// stored layout.
	/// </summary>
	public class GameData
	{
		public const int	kMaxCharacters	= 8;

		[FixedString(16)]
		private string		chapter_name_			= "01";
		[FixedString(64)]
		private string		map_scene_name_			= "";
		private float		flashlight_battery_		= 100.0f;
		private float		max_flashlight_battery_	= 100.0f;
		private bool		flashlight_enable_;
		/// <summary>The party in order; the array is exactly character_count long.</summary>
		private Character[]	characters_				= new Character[0];

		/*! プロパティ */
		public string chapter_name
		{
			get { return chapter_name_; }
			set { chapter_name_ = value; }
		}
		public string map_scene_name
		{
			get { return map_scene_name_; }
			set { map_scene_name_ = value; }
		}
		public float flashlight_battery
		{
			get { return flashlight_battery_; }
			set { flashlight_battery_ = value; }
		}
		public float max_flashlight_battery
		{
			get { return max_flashlight_battery_; }
		}
		public bool flashlight_enable
		{
			get { return flashlight_enable_; }
			set { flashlight_enable_ = value; }
		}
		public Character[] characters
		{
			get { return characters_; }
		}
		public int character_count
		{
			get { return characters_.Length; }
		}

		/*! キャラクター追加: 既にいるか満員なら false */
		public bool AddCharacter( string name )
		{
			if( SearchCharacter( name ) >= 0 || characters_.Length >= kMaxCharacters )	return false;
			Array.Resize( ref characters_ , characters_.Length + 1 );
			characters_[characters_.Length - 1]	= new Character( name );
			return true;
		}

		/*! キャラクター削除: いなければ false */
		public bool RemoveCharacter( string name )
		{
			int index	= SearchCharacter( name );
			if( index < 0 )	return false;
			Character[] rest	= new Character[characters_.Length - 1];
			Array.Copy( characters_ , 0 , rest , 0 , index );
			Array.Copy( characters_ , index + 1 , rest , index , rest.Length - index );
			characters_	= rest;
			return true;
		}

		/*! キャラクター検索: 位置、いなければ -1 */
		public int SearchCharacter( string name )
		{
			return Array.FindIndex( characters_ , c => c.name == name );
		}

		/*! bytes化 */
		public byte[] ToBytes()
		{
			return Converter.ToBytes( this );
		}

		/*! bytesから読み込み */
		public void ReadBytes( byte[] bytes )
		{
			Converter.ToObject( this , bytes );
		}
	}
}
