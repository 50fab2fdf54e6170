using System.Collections.Generic;
using UnityEngine;

/*! オーディオクリップ管理 */
/// <summary>
/// Clips loaded from Resources and kept under keys of the caller's choosing. LoadAudioClip returns
/// the controller, so loads chain.
/// </summary>
public class AudiosController
{
	private Dictionary<string, AudioClip>	clips_	= new Dictionary<string, AudioClip>();

	public AudiosController LoadAudioClip( string path , string key )
	{
		AudioClip clip	= Resources.Load<AudioClip>( path );
		if( clip == null )	Debug.LogWarning( "AudiosController: no clip at " + path );
		clips_[key]		= clip;
		return this;
	}
}
