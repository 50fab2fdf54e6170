using UnityEngine;

/*! オーディオクリップ管理 */
/// <summary>
/// Loads clips from Resources under keys of the caller's choosing (nothing here plays them, so they
/// are not kept). LoadAudioClip returns the controller, so loads chain.
/// </summary>
public class AudiosController
{
	public AudiosController LoadAudioClip( string path , string key )
	{
		if( Resources.Load<AudioClip>( path ) == null )	Debug.LogWarning( "AudiosController: no clip at " + path );
		return this;
	}
}
