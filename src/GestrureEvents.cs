using UnityEngine;

/// <summary>
/// Gestures of the first touch: a flick left, right or up (once per touch, when the finger has moved far enough
/// from where it came down) and the finger lifting. eventFired tells whether a flick fired for the current touch.
/// </summary>
public class GestrureEvents : MonoBehaviour
{
	public delegate void Trigger();

	public event Trigger OnFlick_Left;
	public event Trigger OnFlick_Right;
	public event Trigger OnFlick_Up;
	public event Trigger OnTouch_Up;

	/// <summary>Distance in screen pixels a finger must move to flick.</summary>
	const float kFlickDistance = 50.0f;

	protected bool eventFired;
	Vector2 start_position_;

	protected virtual void Update()
	{
		if( Input.touchCount == 0 ) return;
		Touch touch = Input.touches[ 0 ];
		if( touch.phase == TouchPhase.Began )
		{
			start_position_ = touch.position;
			eventFired = false;
			return;
		}
		if( !eventFired )
		{
			Vector2 move = touch.position - start_position_;
			if( Mathf.Abs( move.x ) >= kFlickDistance && Mathf.Abs( move.x ) >= Mathf.Abs( move.y ) )
			{
				eventFired = true;
				Fire( move.x < 0 ? OnFlick_Left : OnFlick_Right );
			}
			else if( move.y >= kFlickDistance && move.y > Mathf.Abs( move.x ) )
			{
				eventFired = true;
				Fire( OnFlick_Up );
			}
		}
		if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ) Fire( OnTouch_Up );
	}

	static void Fire( Trigger trigger )
	{
		if( trigger != null ) trigger();
	}
}
