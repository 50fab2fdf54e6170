using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The on-screen button guide: sprites tied to console buttons. A press of a sprite's button plays its press
/// animation (the shown look with pressed_suffix_ for press_time_ seconds, then the look again); when that
/// completes, the action registered for the sprite with SetCompletedAction runs, on every press until
/// RemoveCompletedAction. StartShine plays the same animation with given looks and a callback. Only sprites of
/// the active group (or of no group) react, and only while the static IsEnable holds and this is enabled;
/// disabling drops the animations under way, their actions unrun.
/// </summary>
public class GuideButton : MonoBehaviour
{
	[Serializable]
	public class GuideSprite
	{
		public tk2dSprite sprite_;
		public VitaButtonInput.ButtonFlag button_;
		/// <summary>The group the sprite belongs to; empty for every group.</summary>
		public string group_ = "";
		/// <summary>The looks the sprite switches between (e.g. play and stop); empty: the look it shows.</summary>
		public string[] sprite_names_ = new string[0];
		[NonSerialized] public int selected_index_;
		[NonSerialized] public bool running_;
		[NonSerialized] public float remaining_;
		[NonSerialized] public string after_;
		[NonSerialized] public Action on_completed_;
	}

	/// <summary>Whether guide buttons take presses; every guide made (each new screen's) turns it on.</summary>
	public static bool IsEnable = true;

	static GuideButton instance_;

	[SerializeField] private GuideSprite[] sprites_ = new GuideSprite[0];
	[SerializeField] private string active_group_ = "Main";
	[SerializeField] private float press_time_ = 0.1f;
	[SerializeField] private string pressed_suffix_ = "_on";

	private readonly Dictionary<int, Action> completed_actions_ = new Dictionary<int, Action>();
	private readonly List<GuideSprite> shining_ = new List<GuideSprite>();

	/// <summary>The guide the open dialog set with SetInstance.</summary>
	public static GuideButton Instance()
	{
		return instance_;
	}

	public static void SetInstance( GuideButton guide_button )
	{
		instance_ = guide_button;
	}

	void Awake()
	{
		// A screen left with the guide off (the option menu's way back) doesn't pass that on.
		IsEnable = true;
	}

	void OnDisable()
	{
		foreach( var s in AllSprites() )
		{
			if( !s.running_ ) continue;
			s.running_ = false;
			s.on_completed_ = null;
			if( s.sprite_ != null ) s.sprite_.SetSprite( s.after_ );
		}
	}

	void OnDestroy()
	{
		if( instance_ == this ) instance_ = null;
	}

	// After Update: the button state is this frame's, and screens that react in Update have started their shine.
	void LateUpdate()
	{
		var input = VitaButtonInput.Instance();
		foreach( var s in AllSprites() )
		{
			if( s.sprite_ == null ) continue;
			if( s.running_ )
			{
				s.remaining_ -= Time.deltaTime;
				if( s.remaining_ <= 0.0f ) Complete( s );
			}
			else if( IsEnable && s.sprite_.gameObject.activeInHierarchy && input.IsButtonDown( s.button_ )
				&& ( string.IsNullOrEmpty( s.group_ ) || s.group_ == active_group_ ) )
			{
				string look = s.sprite_names_.Length > 0 ? s.sprite_names_[s.selected_index_] : s.sprite_.GetCurrentSpriteDef().name;
				Play( s, look + pressed_suffix_, look, null );
			}
		}
	}

	public void SetCompletedAction( int sprite_id, Action action )
	{
		completed_actions_[sprite_id] = action;
	}

	public void RemoveCompletedAction( int sprite_id )
	{
		completed_actions_.Remove( sprite_id );
	}

	public void SetActiveGroup( string group )
	{
		active_group_ = group;
	}

	/// <summary>Shows shine_sprite_name for the press time, then after_sprite_name, then calls on_completed.</summary>
	public void StartShine( tk2dSprite sprite, string shine_sprite_name, string after_sprite_name, Action on_completed )
	{
		var s = Find( sprite );
		if( s == null )
		{
			s = new GuideSprite { sprite_ = sprite, button_ = VitaButtonInput.ButtonFlag.kNone };
			shining_.Add( s );
		}
		int index = Array.IndexOf( s.sprite_names_, after_sprite_name );
		if( index >= 0 ) s.selected_index_ = index;
		Play( s, shine_sprite_name, after_sprite_name, on_completed );
	}

	/// <summary>Moves the sprite on to its next look, for the next press.</summary>
	public void IncreaseSelectedSpriteNameIndex( tk2dSprite sprite )
	{
		var s = Find( sprite );
		if( s != null && s.sprite_names_.Length > 0 ) s.selected_index_ = ( s.selected_index_ + 1 ) % s.sprite_names_.Length;
	}

	void Play( GuideSprite s, string shown, string after, Action on_completed )
	{
		s.sprite_.SetSprite( shown );
		s.after_ = after;
		s.on_completed_ = on_completed;
		s.remaining_ = press_time_;
		s.running_ = true;
	}

	void Complete( GuideSprite s )
	{
		s.running_ = false;
		s.sprite_.SetSprite( s.after_ );
		var on_completed = s.on_completed_;
		s.on_completed_ = null;
		if( on_completed != null ) on_completed();
		Action action;
		if( completed_actions_.TryGetValue( s.sprite_.GetInstanceID(), out action ) && action != null ) action();
	}

	GuideSprite Find( tk2dSprite sprite )
	{
		foreach( var s in AllSprites() ) if( s.sprite_ == sprite ) return s;
		return null;
	}

	IEnumerable<GuideSprite> AllSprites()
	{
		foreach( var s in sprites_ ) if( s != null ) yield return s;
		foreach( var s in shining_.ToArray() ) yield return s;
	}
}
