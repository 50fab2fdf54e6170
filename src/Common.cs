using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Haunted;

/*! 共通データ */
/// <summary>
/// What the whole game shares: the system data (volumes, unlocks, play time, counted here), the game in
/// progress, and scene changes that fade out, load and fade in. It lives with a kept-across-scenes
/// object holding the fade; if that object is gone (the world was reset), Instance starts afresh.
/// </summary>
public class Common
{
	public enum Language
	{
		JP,
		EN,
	}

	static Common		instance_;

	private FadeQuad	fade_;
	private bool		level_loading_;

	public SystemData system_data { get; private set; }
	public GameData game_data { get; internal set; }

	/*! シーン切り替え中 (フェードアウトからフェードインの終わりまで) */
	public bool is_level_load_fading
	{
		get { return level_loading_; }
	}
	public bool is_level_loading
	{
		get { return level_loading_; }
	}

	public static Common Instance()
	{
		if( instance_ == null || instance_.fade_ == null )
		{
			instance_	= new Common();
			// Set before reading: stored volumes go to AudioSystem, which reads them back from here.
			SaveLoadController.Instance().ReadSystemData( instance_.system_data );
		}
		return instance_;
	}

	private Common()
	{
		GameObject go	= new GameObject( "Common" );
		Object.DontDestroyOnLoad( go );
		fade_			= go.AddComponent<FadeQuad>();
		system_data		= new SystemData();
		game_data		= new GameData();
		fade_.StartCoroutine( CountPlayTime() );
	}

	/*! プレイ時間: 実時間の一秒ごとに数える */
	private IEnumerator CountPlayTime()
	{
		for( float next = Time.realtimeSinceStartup + 1.0f; ; next += 1.0f )
		{
			while( Time.realtimeSinceStartup < next )	yield return null;
			++system_data.play_time;
		}
	}

	/*! ゲームデータの初期化 */
	public void ResetGameData()
	{
		game_data	= new GameData();
	}

	/*! シーン読み込み: フェードアウト、読み込み、フェードイン。読み込み中の呼び出しは無視 */
	public void LoadLevel( string name )
	{
		if( level_loading_ )
		{
			Debug.LogWarning( "Common.LoadLevel(" + name + ") ignored: a level is already loading" );
			return;
		}
		level_loading_	= true;
		fade_.StartCoroutine( LoadLevelCoroutine( name ) );
	}

	private IEnumerator LoadLevelCoroutine( string name )
	{
		fade_.Fadeout();
		while( fade_.IsFading() )	yield return null;

		SceneManager.LoadScene( name );
		// The new scene's objects arrive at the end of this frame.
		yield return null;

		fade_.Fadein();
		while( fade_.IsFading() )	yield return null;
		level_loading_	= false;
	}

	/*! ロードしたゲームの再開: そのマップのシーンへ */
	public void ResumeGameData()
	{
		LoadLevel( game_data.map_scene_name );
	}
}
