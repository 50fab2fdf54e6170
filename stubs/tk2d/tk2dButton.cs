// Stand-in for 2D Toolkit's legacy button (tk2dButton): pressed, down and up events with the button. There is no
// touch hit-testing: the host's `tap PATH` command calls SimulateDown, steps a frame, then calls SimulateUp.
// The game's handlers read the cursor in the pressed event before their down event moves it ("the first tap
// selects, a second tap confirms"), so a touch raises the pressed event first.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public Camera viewCamera;
	/// <summary>Sprite names shown on the button's own sprite when held down, released and pressed; empty (the
	/// default here, as scene files set none) leaves the sprite as it is.</summary>
	public string buttonDownSprite = "";
	public string buttonUpSprite = "";
	public string buttonPressedSprite = "";
	public float targetScale = 1.1f;
	public float scaleTime = 0.05f;
	public float pressedWaitTime = 0.3f;

	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	/// <summary>
	/// Not 2D Toolkit API: a finger comes down on the button. Shows buttonPressedSprite and raises
	/// ButtonPressedEvent, then shows buttonDownSprite and raises ButtonDownEvent. Does nothing (returns false) when
	/// the button is disabled or inactive.
	/// </summary>
	public bool SimulateDown()
	{
		if (!isActiveAndEnabled) return false;
		ShowSprite(buttonPressedSprite);
		if (ButtonPressedEvent != null) ButtonPressedEvent(this);
		ShowSprite(buttonDownSprite);
		if (ButtonDownEvent != null) ButtonDownEvent(this);
		return true;
	}

	/// <summary>
	/// Not 2D Toolkit API: the finger lifts on the button. Shows buttonUpSprite and raises ButtonUpEvent. Does
	/// nothing (returns false) when disabled or inactive.
	/// </summary>
	public bool SimulateUp()
	{
		if (!isActiveAndEnabled) return false;
		ShowSprite(buttonUpSprite);
		if (ButtonUpEvent != null) ButtonUpEvent(this);
		return true;
	}

	void ShowSprite(string name)
	{
		var sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && !string.IsNullOrEmpty(name)) sprite.SetSprite(name);
	}
}
