using UnityEngine;

/*! オーディオシステム */
/// <summary>
/// The game's one player of sound, kept across scenes: a source each for BGM, system sounds and
/// voices. Its four volumes (0-100) are the ones held by Common.Instance().system_data: reading
/// gives the stored value, writing stores it and sets the matching source's volume (nothing here
/// plays sound effects, so se_volume is only stored).
/// </summary>
public class AudioSystem : MonoBehaviour
{
	public enum SystemClip
	{
		kDecide,
		kCancel,
		kCursor,
	}

	/// <summary>Clips of SystemClip, in its order, under Resources.</summary>
	static readonly string[]	kSystemClipPaths	= { "Audio/SYSTEM/SEBR005", "Audio/SYSTEM/SEBR006", "Audio/SYSTEM/SEBR001" };

	static AudioSystem			instance_;

	private AudioSource			bgm_source_;
	private AudioSource			system_source_;
	private AudioSource			voice_source_;
	private AudioClip[]			system_clips_;

	public static AudioSystem Instance()
	{
		if( instance_ == null )
		{
			GameObject go	= new GameObject( "AudioSystem" );
			DontDestroyOnLoad( go );
			// Awake sets instance_.
			go.AddComponent<AudioSystem>();
		}
		return instance_;
	}

	private void Awake()
	{
		// Set first: applying the volumes reads Common, which may read stored system data, which
		// sets the volumes here again.
		instance_		= this;
		bgm_source_		= gameObject.AddComponent<AudioSource>();
		system_source_	= gameObject.AddComponent<AudioSource>();
		voice_source_	= gameObject.AddComponent<AudioSource>();
		system_clips_	= new AudioClip[kSystemClipPaths.Length];
		for( int i = 0 ; i < kSystemClipPaths.Length ; i++ )	system_clips_[i] = Resources.Load<AudioClip>( kSystemClipPaths[i] );

		Haunted.SystemData data	= Common.Instance().system_data;
		ApplyVolume( bgm_source_ , data.bgm_volume );
		ApplyVolume( system_source_ , data.system_volume );
		ApplyVolume( voice_source_ , data.voice_volume );
	}

	/*! 音量 (0-100): system_data の値 */
	public int system_volume
	{
		get { return Common.Instance().system_data.system_volume; }
		set { Common.Instance().system_data.system_volume = value; ApplyVolume( system_source_ , value ); }
	}
	public int bgm_volume
	{
		get { return Common.Instance().system_data.bgm_volume; }
		set { Common.Instance().system_data.bgm_volume = value; ApplyVolume( bgm_source_ , value ); }
	}
	public int se_volume
	{
		get { return Common.Instance().system_data.se_volume; }
		set { Common.Instance().system_data.se_volume = value; }
	}
	public int voice_volume
	{
		get { return Common.Instance().system_data.voice_volume; }
		set { Common.Instance().system_data.voice_volume = value; ApplyVolume( voice_source_ , value ); }
	}

	static void ApplyVolume( AudioSource source , int volume )
	{
		source.volume	= Mathf.Clamp01( volume * 0.01f );
	}

	/*! システム音 */
	public void PlaySystem( SystemClip clip )
	{
		system_source_.clip	= system_clips_[(int)clip];
		system_source_.Play();
	}

	/*! BGM: loop が false なら曲の長さで止まる */
	public void PlayBgm( AudioClip clip , bool loop = true )
	{
		bgm_source_.clip	= clip;
		bgm_source_.loop	= loop;
		bgm_source_.Play();
	}

	public void StopBgm()
	{
		bgm_source_.Stop();
	}

	public bool IsPlayingBgm()
	{
		return bgm_source_.isPlaying;
	}

	/*! ボイス */
	public void PlayVoice( AudioClip clip )
	{
		voice_source_.clip	= clip;
		voice_source_.Play();
	}

	public void StopVoice()
	{
		voice_source_.Stop();
	}

	public bool IsPlayingVoice()
	{
		return voice_source_.isPlaying;
	}

	/*! ボイスの再生位置 (秒) */
	public float getVoicePlayTime()
	{
		return voice_source_.time;
	}
}
