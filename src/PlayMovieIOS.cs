/*
 * Wraps static player functions in instance methods: SetPath stores the path that PlayVideo later
 * passes on, and Pause, Resume, isPlaying and Stop forward to the matching static call. The static
 * functions have empty bodies here, so isPlaying always reports false.
 */
using UnityEngine;

public class PlayMovieIOS : MonoBehaviour {

	private string videoPath;

	private int curVideo = 0;


		static void VideoPlayer_PlayVideo(string url)

		{

		}


		static void VideoPlayer_PauseVideo()

		{

		}


		static void VideoPlayer_ResumeVideo()

		{

		}


		static void VideoPlayer_RewindVideo()

		{

		}


		static bool VideoPlayer_isPlaying()

		{
			return false;

		}


		static void VideoPlayer_StopVideo()

		{

		}


	// Use this for initialization
	void Start () {

	}



	public void SetPath(string path)

	{

		videoPath=path;


	}


	public bool PlayVideo()

	{

		VideoPlayer_PlayVideo(videoPath);

		return(true);

	}




	public bool Pause()

	{

		VideoPlayer_PauseVideo();

		return(true);

	}




	public bool Resume()

	{

		VideoPlayer_ResumeVideo();

		return(true);

	}




	public bool isPlaying()

	{

		return(VideoPlayer_isPlaying());

	}




	/// <summary>
	/// Forwards only when a non-null, non-empty path was set; otherwise returns false.
	/// </summary>
	public bool Stop()

	{

		if(videoPath!=null && videoPath!=string.Empty)
		{
			VideoPlayer_StopVideo();
			return(true);
		}
		else

		{

			return(false);

		}

	}

}
