// Stand-in for 2D Toolkit's progress bar (tk2dUIProgressBar), sprite animator (tk2dSpriteAnimator), font data
// (tk2dFontData) and static sprite batcher (tk2dStaticSpriteBatcher): plain state, nothing drawn.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float value_;

	/// <summary>Fill from 0 to 1.</summary>
	public float Value { get { return value_; } set { value_ = Mathf.Clamp01(value); } }
}

/// <summary>Clips are names only (there is no animation library): a clip plays until Stop or another Play.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The clip Play() plays.</summary>
	public string defaultClip = "";
	string playing_;

	public void Play() { playing_ = defaultClip ?? ""; }
	public void Stop() { playing_ = null; }
	public bool IsPlaying(string name) { return playing_ != null && playing_ == name; }
}

public class tk2dFontData : MonoBehaviour { }

public class tk2dStaticSpriteBatcher : MonoBehaviour { }
