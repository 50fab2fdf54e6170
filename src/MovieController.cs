/*
 * Tracks movie playback in four flags that callers poll through the Is methods, while Stop clears
 * the request, playing and paused flags and raises the finished one. Start and OnDestroy both call
 * Stop, so once Start has run IsFinish reports true until something clears it.
 */
using UnityEngine;

public class MovieController : MonoBehaviour
{
  public string MovieName = string.Empty;
  public RenderTexture renderTexture; // Set in Inspector

  private bool play_request = false;
  private bool playing_     = false;
  private bool pause_       = false;
  private bool finish_      = false;

  public bool Isbusy()
  {
    return play_request;
  }

  public bool IsPlaying()
  {
    return playing_;
  }

  public bool IsPausing()
  {
    return pause_;
  }

  public bool IsFinish()
  {
    return finish_;
  }

  public bool JumpToTime(System.UInt64 time)
  {
    return false;
  }

  public System.UInt64 GetCurrentTime()
  {
    return 0;
  }

  public bool Play(string newFilename)
  {
    MovieName = newFilename;
    return Play();
  }
  /// <summary>
  /// Requires a non-empty MovieName and stops any current playback first; every path returns false.
  /// </summary>
  public bool Play()
  {
    if (MovieName == string.Empty)
    {
      Debug.Log("[WARNING] : " + ToString() + ".MovieController.MovieName is empty!");
      return false;
    }

    if (playing_)
      Stop();
    return false;
  }

  public void Stop()
  {
    play_request = false;
    playing_     = false;
    pause_       = false;
    finish_      = true;
  }

  public bool Resume()
  {
    return false;
  }

  public bool Pause()
  {
    return false;
  }

  /// <summary>
  /// MovieName is appended as given, so a name that contains subfolders yields a nested path.
  /// </summary>
  private string GetMoviePath() {return "StreamingAssets/Movies/" + MovieName;}

  void Start()
  {
    Debug.Log("[WARNING] : UNITY_EDITOR does not support movies.");
    Stop();
  }

  void OnDestroy()
  {
    Stop();
  }

  void OnPostRender()
  {
    Debug.Log("Movie Controller: onPostRender");
  }
}
