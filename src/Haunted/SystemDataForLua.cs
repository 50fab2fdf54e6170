/*
 * Gives script code access to the flag sets of SystemData. It keeps the SystemData passed at
 * construction, and each getter wraps one of its flag sets in a new FlagsForLua on every call
 * instead of caching a wrapper.
 */
using UnityEngine;
using HauntedKotodama;
using SelectStruct;

namespace Haunted
{
	/*! システムデータ */
	public class SystemDataForLua
	{
		private SystemData		system_data_;

		/*! コンストラクタ */
		public SystemDataForLua( SystemData system_data )
		{
			// Each getter reads the flag property at call time, so later calls reflect the current
			// state of this SystemData object.
			system_data_	= system_data;
		}

		/*! 章フラグ取得 */
		public FlagsForLua GetChapterFlags()
		{
			return new FlagsForLua( system_data_.chapter_flags );
		}

		/*! 名前判別フラグ取得 */
		public FlagsForLua GetNameTagFlags()
		{
			return new FlagsForLua( system_data_.name_tag_flags );
		}

		/*! エンディングフラグ取得 */
		public FlagsForLua GetEndingFlags()
		{
			return new FlagsForLua( system_data_.ending_flags );
		}

		/*! アルバムグフラグ取得 */
		public FlagsForLua GetAlbumFlags()
		{
			return new FlagsForLua( system_data_.album_flags );
		}

		/*! BGMフラグ取得 */
		public FlagsForLua GetBgmFlags()
		{
			return new FlagsForLua( system_data_.bgm_flags );
		}

		/*! バイノーラルボイスフラグ取得 */
		public FlagsForLua GetBinauralVoiceFlags()
		{
			return new FlagsForLua( system_data_.binaural_voice_flags );
		}

		/*! CastMessageフラグ取得 */
		public FlagsForLua GetCastMessageFlags()
		{
			return new FlagsForLua( system_data_.cast_message_flags );
		}
		/*! BasicKnowladgeフラグ取得 */
		public FlagsForLua GetBasicKnowladgeFlags()
		{
			return new FlagsForLua( system_data_.basic_knowledge_flags );
		}
	}
}
