using System;
using UnityEngine;

/// <summary>
/// Slides a menu on and off the screen: it pages in from its page-in position to where it stays, and pages out
/// from there to its page-out position, raising OnPageInCompleted / OnPageOutCompleted when each slide ends.
/// Positions are local; the staying position is where the menu is laid out in the scene.
/// </summary>
public class MenuTransition : MonoBehaviour
{
	/// <summary>Where the slide starts, relative to the staying position.</summary>
	[SerializeField]
	Vector3 page_in_offset_ = new Vector3(-960.0f, 0.0f, 0.0f);
	/// <summary>Where the slide out ends, relative to the staying position.</summary>
	[SerializeField]
	Vector3 page_out_offset_ = new Vector3(-960.0f, 0.0f, 0.0f);
	/// <summary>Seconds each slide takes.</summary>
	[SerializeField]
	float time_ = 0.3f;

	Vector3 stay_position_;
	bool stay_known_;
	Vector3 from_;
	Vector3 to_;
	float elapsed_;
	bool paging_in_;
	bool transiting_;

	public event Action OnPageInCompleted;
	public event Action OnPageOutCompleted;

	public bool IsTransiting
	{
		get { return transiting_; }
	}

	/// <summary>The layout position is taken before the first move, whichever comes first.</summary>
	Vector3 StayPosition
	{
		get
		{
			if (!stay_known_) {
				stay_position_ = transform.localPosition;
				stay_known_ = true;
			}
			return stay_position_;
		}
	}

	/// <summary>Puts the menu where a page-in starts (off the screen), without sliding.</summary>
	public void MoveToPageInPosition()
	{
		transform.localPosition = StayPosition + page_in_offset_;
	}

	public void StartPageIn()
	{
		Begin(StayPosition + page_in_offset_, StayPosition, true);
	}

	public void StartPageOut()
	{
		Begin(StayPosition, StayPosition + page_out_offset_, false);
	}

	void Begin(Vector3 from, Vector3 to, bool paging_in)
	{
		from_ = from;
		to_ = to;
		paging_in_ = paging_in;
		elapsed_ = 0.0f;
		transiting_ = true;
		transform.localPosition = from_;
	}

	void Update()
	{
		if (!transiting_) return;
		elapsed_ += Time.deltaTime;
		float t = (time_ > 0.0f) ? Mathf.Clamp01(elapsed_ / time_) : 1.0f;
		// Eases out: fast at first, settling at the end.
		transform.localPosition = Vector3.Lerp(from_, to_, 1.0f - (1.0f - t) * (1.0f - t));
		if (t < 1.0f) return;

		transiting_ = false;
		Action completed = paging_in_ ? OnPageInCompleted : OnPageOutCompleted;
		if (completed != null) {
			completed();
		}
	}
}
