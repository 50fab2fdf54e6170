/*
 * Holds settings and unlock state that apply across the whole game: four volume levels, play time,
 * fixed-size flag sets for chapters, endings, album, music and other collectibles, and two int
 * lists of 30. The whole object is turned into bytes and back through ObjectConvert.Converter.
 * Reading bytes immediately pushes the volumes into the AudioSystem singleton. The flag sets and
 * lists have getters but no setters, so callers cannot swap in objects of another size.
 */
using UnityEngine;

namespace Haunted
{
	/*! システムデータ */
	public class SystemData
	{
		private int			play_time_;					/*!< プレイ時間*/
		private int			bgm_list_count_;			/*!< bgm監賞回数 */
		private int			binaural_voice_list_count_;	/*!< バイノーラルボイス監賞回数 */

		/// <summary>
		/// These are the volume defaults for new data; DataReflection copies whatever these fields
		/// hold into AudioSystem.
		/// </summary>
		private int			system_volume_			= 75;
		private int			bgm_volume_				= 50;
		private int			se_volume_				= 100;
		private int			voice_volume_			= 100;
		private Flags		chapter_flags_			= new Flags(20);
		private Flags		name_tag_flags_			= new Flags(128);
		private Flags		ending_flags_			= new Flags(50);
		private Flags		album_flags_			= new Flags(128);
		private Flags		bgm_flags_				= new Flags(64);
		private Flags		binaural_voice_flags_	= new Flags(448);
		private Flags		cast_message_flags_		= new Flags(32);
		private Flags		basic_knowledge_flags_	= new Flags(96);
		private Flags		album_check_			= new Flags(128);

		private int[]		bgm_list_				= new int[30];
		private int[]		binaural_voice_list_	= new int[30];

		/*! プロパティ */
		public int system_volume
		{
			get { return system_volume_; }
			set { system_volume_ = value; }
		}
		public int bgm_volume
		{
			get { return bgm_volume_; }
			set { bgm_volume_ = value; }
		}
		public int se_volume
		{
			get { return se_volume_; }
			set { se_volume_ = value; }
		}
		public int voice_volume
		{
			get { return voice_volume_; }
			set { voice_volume_ = value; }
		}
		public int play_time
		{
			get { return play_time_; }
			set { play_time_ = value; }
		}
		public Flags chapter_flags
		{
			get { return chapter_flags_; }
		}
		public Flags name_tag_flags
		{
			get { return name_tag_flags_; }
		}
		public Flags ending_flags
		{
			get { return ending_flags_; }
		}
		public Flags album_flags
		{
			get { return album_flags_; }
		}
		public Flags bgm_flags
		{
			get { return bgm_flags_; }
		}
		public Flags binaural_voice_flags
		{
			get { return binaural_voice_flags_; }
		}
		public Flags cast_message_flags
		{
			get { return cast_message_flags_; }
		}
		public Flags basic_knowledge_flags
		{
			get { return basic_knowledge_flags_; }
		}
		public Flags album_check
		{
			get { return album_check_; }
		}
		/// <summary>
		/// The array returned is the field itself, so writes through bgm_list change this data
		/// directly and are included by ToBytes.
		/// </summary>
		public int[] bgm_list
		{
			get { return bgm_list_; }
		}
		public int bgm_list_count
		{
			get { return bgm_list_count_; }
		}
		public int[] binaural_voice_list
		{
			get { return binaural_voice_list_; }
		}
		public int binaural_voice_list_count
		{
			get { return binaural_voice_list_count_; }
		}

		/*! コンストラクタ */
		public SystemData()
		{
			Initialize();
		}

		/*! bytes化 */
		public byte[] ToBytes()
		{
			return ObjectConvert.Converter.ToBytes(this);
		}

		/*! bytesから読み込み */
		public void ReadBytes(byte[] bytes)
		{
			ObjectConvert.Converter.ToObject(this, bytes);
			// The volumes are applied right after loading, so the audio levels match the restored
			// settings without a separate call.
			DataReflection();
		}

		/*! データの処理 */
		public void DataReflection()
		{
			// Volumes changed through the properties reach the audio system only when this method
			// runs.
			AudioSystem	audio_system	= AudioSystem.Instance();
			audio_system.system_volume	= system_volume_;
			audio_system.bgm_volume		= bgm_volume_;
			audio_system.se_volume		= se_volume_;
			audio_system.voice_volume	= voice_volume_;
		}

		/*! 初期化 */
		private void Initialize()
		{
			//! デフォルトでフリーアクトの1番目のフラグはONに。
			chapter_flags_[0]	= true;
			//! デフォルトでBGMの1番目のフラグはONに。
			bgm_flags_[0]		= true;
		}
	}
}
