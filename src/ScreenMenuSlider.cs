using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides a screen's parts in and out, group by group. The screen adds its groups in its OnEnable; from the next
/// frame the groups slide from their page-in to their stay positions, each group starting group_interval_ after
/// the one before, then OnScreenPageSlidingInCompleted. StartScreenPageOutGroup slides them on to their page-out
/// positions the same way, then OnScreenPageSlidingOutCompleted. IsTransiting holds from enabling until the
/// slide-in ends and during the slide-out. Positions are local positions.
/// </summary>
public class ScreenMenuSlider : MonoBehaviour
{
	/// <summary>One part of the screen and its three positions.</summary>
	public class TransitionObject
	{
		public readonly Transform transform_;
		public readonly Vector3 page_in_;
		public readonly Vector3 stay_;
		public readonly Vector3 page_out_;

		public TransitionObject( Transform transform, Vector3 page_in, Vector3 stay, Vector3 page_out )
		{
			transform_ = transform;
			page_in_ = page_in;
			stay_ = stay;
			page_out_ = page_out;
		}
	}

	/// <summary>Parts that slide together; groups slide in the order of their numbers.</summary>
	public class TransitionObjectsGroup
	{
		public readonly int number_;
		public readonly List<TransitionObject> objects_ = new List<TransitionObject>();

		public TransitionObjectsGroup( int number )
		{
			number_ = number;
		}

		public TransitionObjectsGroup AddTransitonObjectGroup( TransitionObject o )
		{
			objects_.Add( o );
			return this;
		}
	}

	/// <summary>Seconds one group takes to slide.</summary>
	[SerializeField] private float slide_time_ = 0.3f;
	/// <summary>Seconds between the starts of two groups.</summary>
	[SerializeField] private float group_interval_ = 0.08f;

	public event Action OnScreenPageSlidingInCompleted;
	public event Action OnScreenPageSlidingOutCompleted;

	enum Phase { kNone, kWaitIn, kIn, kOut }

	private readonly List<TransitionObjectsGroup> groups_ = new List<TransitionObjectsGroup>();
	private Phase phase_ = Phase.kNone;
	private float elapsed_;
	private List<Vector3[]> from_ = new List<Vector3[]>();

	public bool IsTransiting
	{
		get { return phase_ != Phase.kNone; }
	}

	public ScreenMenuSlider AddNewGroup( TransitionObjectsGroup group )
	{
		int i = groups_.Count;
		while( i > 0 && groups_[i - 1].number_ > group.number_ ) --i;
		groups_.Insert( i, group );
		return this;
	}

	public void StartScreenPageOutGroup()
	{
		Begin( Phase.kOut );
	}

	void OnEnable()
	{
		// The screen adds its groups in its own OnEnable, which may come after this one.
		phase_ = Phase.kWaitIn;
	}

	void OnDisable()
	{
		// Enabling again makes the screen add its groups again.
		groups_.Clear();
		phase_ = Phase.kNone;
	}

	void Update()
	{
		if( phase_ == Phase.kWaitIn )
		{
			Begin( Phase.kIn );
			return;
		}
		if( phase_ == Phase.kNone ) return;

		elapsed_ += Time.deltaTime;
		bool done = true;
		for( int g = 0; g < groups_.Count; ++g )
		{
			float t = slide_time_ > 0 ? ( elapsed_ - g * group_interval_ ) / slide_time_ : 1.0f;
			if( t < 1.0f ) done = false;
			t = Mathf.Clamp01( t );
			float eased = 1.0f - ( 1.0f - t ) * ( 1.0f - t );
			var objects = groups_[g].objects_;
			for( int i = 0; i < objects.Count; ++i )
			{
				objects[i].transform_.localPosition = Vector3.Lerp( from_[g][i], Target( objects[i] ), eased );
			}
		}
		if( done ) Finish();
	}

	Vector3 Target( TransitionObject o )
	{
		return phase_ == Phase.kOut ? o.page_out_ : o.stay_;
	}

	void Begin( Phase phase )
	{
		phase_ = phase;
		elapsed_ = 0.0f;
		from_.Clear();
		foreach( var group in groups_ )
		{
			var from = new Vector3[group.objects_.Count];
			for( int i = 0; i < from.Length; ++i )
			{
				var o = group.objects_[i];
				// Sliding in starts off screen; sliding out starts wherever the parts are.
				if( phase == Phase.kIn ) o.transform_.localPosition = o.page_in_;
				from[i] = o.transform_.localPosition;
			}
			from_.Add( from );
		}
		if( groups_.Count == 0 ) Finish();
	}

	void Finish()
	{
		var phase = phase_;
		phase_ = Phase.kNone;
		var handler = phase == Phase.kOut ? OnScreenPageSlidingOutCompleted : OnScreenPageSlidingInCompleted;
		if( handler != null ) handler();
	}
}
