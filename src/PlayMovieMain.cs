/*
 * Plays a cutscene movie and then moves on to a stored scene. The static Setup records the file,
 * next scene and skip and pause options in static fields, then copies the movie to a cache file
 * and plays it full screen. Update steps through phases: fade the adventure layer in; while no
 * fade runs, start the fade-out once the controller finishes, route input while it plays, or hand
 * it the queued file; finally wait for the fade and call Exit.
 */
using UnityEngine;
using System;
using System.IO;
using System.Threading;
using System.Collections;
using Scene.Map;

public class PlayMovieMain : MonoBehaviour
{
    /// <summary>
    /// Only the file name of setPath is used, looked up under StreamingAssets/Movies, and every
    /// call writes the same cache file that OnApplicationQuit deletes. The wait loop blocks the
    /// calling thread until the WWW load completes, so the copy is written in full before playback
    /// starts.
    /// </summary>
    private static void VideoPlayer_PlayVideo(string setPath) {
        // temporaryCachePath内にコピーして再生
        string cacheFilePath = Application.temporaryCachePath + "/moviecache.mp4";
        string dir_StreamingAssets = Application.streamingAssetsPath + "/Movies/";
        string name_StreamingAssets = Path.GetFileName(setPath);
        string path_StreamingAssets = dir_StreamingAssets + name_StreamingAssets;//動画のストリーミングアセット内にあるフルパス
        
        WWW www = new WWW(path_StreamingAssets);
        // ストリーミングアセットのファイルをはじく
        while (!www.isDone) {
            Thread.Sleep(1);
        }
        File.WriteAllBytes(cacheFilePath, www.bytes);
        www.Dispose();
        
        // With CancelOnInput, any input ends the movie; without enable_skip it plays to its end.
        Handheld.PlayFullScreenMovie(cacheFilePath, Color.black, enable_skip_ ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden);
    }

    VitaButtonInput vita_button_input_;
    FadeEffect      adventure_fade_;

    [SerializeField]
    MovieController ctrl       = null;
    /// <summary>
    /// Static so that Setup, which has no instance, can pass the file and scene to the component;
    /// Update clears the file after handing it over and ChangeSceneCoroutine clears the scene.
    /// </summary>
    static string   AutoPlayFilename_ = string.Empty;
    static string   nextScene  = string.Empty;
    /// <summary>
    /// Update's phase: 0 starts the fade-in, 1 waits and drives playback, 2 waits for the fade-out
    /// and exits, and -1 matches no case so Update then does nothing.
    /// </summary>
    int             phese_     = 0;

    /// <summary>
    /// Set once in InitAdvFade; when the fade object is missing or not visible, ChangeAdvFade never
    /// starts a fade, busy stays false and the phases advance without waiting.
    /// </summary>
    bool            visible_last_adventure_fade_ = false;
    bool            busy_adventure_fade_         = false;
    bool            request_skip_  = false;
    bool            request_pause_ = false;
    static bool     enable_pause_  = false;
    static bool     enable_skip_   = false;

    void OnApplicationQuit() {
        // キャッシュを削除
        string cacheFilePath = Application.temporaryCachePath + "/moviecache.mp4";
        if (File.Exists(cacheFilePath)) {
            File.Delete(cacheFilePath);
        }
    }

    void InitAdvFade() {
        GameObject advFadeObj = GameObject.Find ("AdventureSystem/Fade");
        if (advFadeObj != null) {
            adventure_fade_ = advFadeObj.GetComponent<FadeEffect> ();
        }

        if (adventure_fade_ != null) {
            visible_last_adventure_fade_ = (adventure_fade_.state == FadeQuad.State.kVisible);
        }
        else {
            Debug.Log ("[PlayMovieMain] is not found \"AdventureSystem/Fade\" gameobject.");
        }
    }

    /// <summary>
    /// The busy flag keeps a second fade from starting until the running coroutine sees IsFading
    /// turn false.
    /// </summary>
    void ChangeAdvFade(bool is_fadeout) {
        if (visible_last_adventure_fade_ && !busy_adventure_fade_) {
            busy_adventure_fade_ = true;
            StartCoroutine (AdvFadeCoroutine (is_fadeout));
        }
    }

    IEnumerator AdvFadeCoroutine(bool is_fadeout) {
        if (is_fadeout) {
            Debug.Log ("[PlayMovieMain] AdvFadeout.");
            adventure_fade_.Fadeout ();
        }
        else {
            Debug.Log ("[PlayMovieMain] AdvFadein.");
            adventure_fade_.Fadein ();
        }
        while (adventure_fade_.IsFading()) {
            yield return 0;
        }

        busy_adventure_fade_ = false;
        yield break;
    }

    void ChangePause() {
        if (ctrl.IsPausing()) ctrl.Resume();
        else                  ctrl.Pause();
    }

    void Stop() {
        ctrl.Stop();
    }

    void Exit() {
        if (nextScene != string.Empty)
            StartCoroutine (ChangeSceneCoroutine ());
        else
        {
            Debug.LogWarning("PlayMovieMain. nextScene is non-designation!");
            enabled = false;
        }
    }

    IEnumerator ChangeSceneCoroutine() {
        Common common_ = Common.Instance ();

        while (common_.is_level_load_fading) {
            yield return 0;
        }

        // A '?' anywhere in nextScene, as SetupToMapForLua appends, is stripped for the log and
        // sends the load through MapSystem.LoadMapLevel; for example "Town?" logs "Town" and loads
        // the map level instead of calling LoadLevel.
        string new_scene = nextScene.Replace("?", string.Empty);
        Debug.Log ("[PlayMovieMain] next scene name is [" + new_scene + "]");

        if (nextScene.IndexOf ("?") < 0)
            common_.LoadLevel (new_scene);
        else
            MapSystem.Instance ().LoadMapLevel ();

        nextScene = string.Empty;
    }


    /// <summary>
    /// Select is checked first, so a mouse press in the same frame is ignored; each request takes
    /// the enable flag's value, so a disabled option leaves it false.
    /// </summary>
    void UpdateInput() {
        if (vita_button_input_.IsButtonDown (VitaButtonInput.ButtonFlag.kSelect))
            request_pause_ = enable_pause_;
        else
        if (Input.GetKey(KeyCode.Mouse0)) request_skip_  = enable_skip_;
    }

    void UpdateRequest() {
        if (request_pause_) {
            ChangePause();
            request_pause_ = false;
        }
        if (request_skip_) {
            Stop();
            request_skip_ = false;
        }
    }

    void Start() {
        InitAdvFade ();
        vita_button_input_ = VitaButtonInput.Instance ();
    }

    void OnDestroy()
    {
    }

    void Update() {
        switch (phese_) {
            case 0:
                Debug.Log("Play Movie Main : case 0");
                ChangeAdvFade (false);
                phese_ = 1;
                break;
            case 1:
                Debug.Log("Play Movie Main : case 1");
                if (!busy_adventure_fade_) {
                    Debug.Log("Play Movie Main : not busy adv " + ctrl.IsFinish());
                    if (ctrl.IsFinish()) {
                        Debug.Log("Play Movie Main : is Finish");
                        ChangeAdvFade (true);
                        phese_ = 2;
                    }
                    else if (ctrl.IsPlaying()) {
                        Debug.Log("Play Movie Main : is Playing");
                        UpdateInput ();
                        UpdateRequest ();
                    }
                    else if (!ctrl.Isbusy() && AutoPlayFilename_ != string.Empty) {
                        Debug.Log("try ut");
                        ctrl.Play(AutoPlayFilename_);
                        AutoPlayFilename_ = string.Empty;
                    }
                }
                break;
            case 2:
                Debug.Log("Case 2");
                if (!busy_adventure_fade_)
                {
                    Exit ();
                    phese_ = -1;
                }
                break;
        }
    }

    /// <summary>
    /// Appends .mp4 when missing, so "intro" becomes "intro.mp4" while "intro.mp4" stays as is;
    /// playback starts inside this call rather than from Update.
    /// </summary>
    public static void Setup(string filename, string next_scene, bool enable_skip, bool enable_pause)
    {
        if (!filename.EndsWith(".mp4"))
            filename += ".mp4";

        AutoPlayFilename_ = filename;
        nextScene         = next_scene;
        enable_skip_      = enable_skip;
        enable_pause_     = enable_pause;
        // Movie再生
        VideoPlayer_PlayVideo(filename);
    }

    public static void SetupToMapForLua(string filename, bool enable_skip, bool enable_pause)
    {
		Setup(filename, Common.Instance().game_data.map_scene_name + "?", enable_skip, enable_pause);
    }
}
