/*
 * Drives keys, axes, named buttons, touch handlers and gestures, and reads the resulting
 * VitaButtonInput flags and VitaDeviceInputController events. Hold steps the world a frame at a
 * time and records a letter each frame, so a button's timing reads as a string; Held44 is the
 * string expected for 44 frames held. Touch tests load Input.json, whose handlers push their
 * button on the next frame. Static event handlers are removed after use so they don't outlive
 * their test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using F = VitaButtonInput.ButtonFlag;

/// <summary>Buttons from keys and pads, the button events and touch to button (tests/Scenes/Input.json).</summary>
public class InputTests : WorldTest
{
	/// <summary>Sets the input on for n frames, then off for one: a letter a frame, D down, R repeat, U up, - held.</summary>
	static string Hold(Action<bool> set, F flag, int n)
	{
		var input = VitaButtonInput.Instance();
		var s = "";
		// n + 1 frames: on for the first n, off for the last, so the release shows.
		for (int i = 0; i <= n; i++)
		{
			set(i < n);
			World.Step();
			// Down outranks repeat, repeat outranks up, and up outranks held.
			s += input.IsButtonDown(flag) ? "D" : input.IsButtonRepeat(flag) ? "R" : input.IsButtonUp(flag) ? "U" : input.IsButton(flag) ? "-" : ".";
		}
		return s;
	}
	/// <summary>
	/// 45 letters for n = 44: down on the first frame, first repeat at index 29, then every 6
	/// frames at 35 and 41, and up on the frame the input goes off.
	/// </summary>
	const string Held44 = "D----------------------------R-----R-----R--U";

	[Fact]
	public void KeyPadAxisAndNamedButtonPressHoldRepeatAndReleaseAndOppositesCancel()
	{
		VitaDeviceInputController.ButtonRepeatSpanCount = VitaDeviceInputController.DefaultButtonRepeatSpan; // starts the driver
		// Key, axis and named button all give the same timing.
		Assert.Equal(Held44, Hold(on => Input.SetKey(KeyCode.D, on), F.kRight, 44));
		Assert.Equal(Held44, Hold(on => Input.SetAxis("Editor Dright", on ? 1 : 0), F.kRight, 44));
		Assert.Equal(Held44, Hold(on => Input.SetButton("Editor Cross", on), F.kCross, 44));

		// A and D are opposite and cancel, leaving kLSDown as the only flag and the left stick at
		// (0, 1).
		foreach (var k in new[] { KeyCode.A, KeyCode.D, KeyCode.B, KeyCode.C, KeyCode.V }) Input.SetKey(k, true);
		Frames(1);
		Assert.Equal(F.kLSDown, VitaButtonInput.Instance().button);
		Assert.Equal(new Vector2(0, 1), VitaButtonInput.Instance().left_stick);
	}

	[Fact]
	public void RightEventsComeDownRepeatUpAndRepeatStartCountMovesTheRepeat()
	{
		var seen = new List<string>();
		int start = 0, held = 0;
		// down stores its frame so repeat can log the frames since the press.
		Action down = () => { start = Time.frameCount; seen.Add("down"); }, repeat = () => seen.Add("repeat " + (Time.frameCount - start)), up = () => seen.Add("up");
		Action<F> onHeld = f => held++, onPressed = f => seen.Add("pressed " + f);
		VitaDeviceInputController.OnkRightButtonEDown += down;
		VitaDeviceInputController.OnkRightButtonERepeat += repeat;
		VitaDeviceInputController.OnkRightButtonEUp += up;
		DeviceInputController.OnButton += onHeld;
		DeviceInputController.OnButtonDown += onPressed;
		// With the default start, the first repeat comes 29 frames after down.
		Press(KeyCode.D, 35);
		// 0.2 s at 60 frames a second moves the first repeat to 12 frames.
		VitaDeviceInputController.ButtonRepeatStartCount = 0.2f;
		Press(KeyCode.D, 13);
		VitaDeviceInputController.OnkRightButtonEDown -= down;
		VitaDeviceInputController.OnkRightButtonERepeat -= repeat;
		VitaDeviceInputController.OnkRightButtonEUp -= up;
		DeviceInputController.OnButton -= onHeld;
		DeviceInputController.OnButtonDown -= onPressed;

		Assert.Equal("down,pressed kRight,repeat 29,up,down,pressed kRight,repeat 12,up", string.Join(",", seen));
		// OnButton fired four times across both presses, not once per held frame.
		Assert.Equal(4, held);
	}

	[Fact]
	public void LuaReadsCircleWithColonAndLeftStickThroughThisAndDotCallErrs()
	{
		VitaButtonInput.Instance().PushButton(F.kCircle);
		Input.SetAxis("Editor Left Stick Horizontal", 0.5f);
		Input.SetKey(KeyCode.F, true);
		Frames(1);
		// The colon calls work: circle is down and cross not, the stick reads 0.5 across and -1 on
		// y with F held, and the dot call fails inside pcall with the message shown.
		Assert.Equal("truefalse 0.5,-1 false LeftStick is function not static.", Lua(@"local i = VitaButtonInputForLua.Instance()
			local s = i:LeftStick()
			local ok, e = pcall(VitaButtonInputForLua.LeftStick)
			return tostring(i:IsButtonDown(VitaButtonInputForLua.ButtonFlag.kCircle)) .. tostring(i:IsButtonDown(VitaButtonInputForLua.ButtonFlag.kCross))
				.. ' ' .. s.x .. ',' .. s.y .. ' ' .. tostring(ok) .. ' ' .. e"));
	}

	[Fact]
	public void TouchHandlersGiveTheirButtonOnTheNextFrameAndTakeTheCamera()
	{
		LoadScene("Input.json");
		Frames(2);
		var camera = Find("Camera").GetComponent<Camera>();
		Assert.Same(camera, Find("Canvas").GetComponent<Canvas>().worldCamera);
		Assert.Same(camera, Find("Circle").GetComponent<tk2dButton>().viewCamera);
		Assert.Same(camera, Find("BackCanvas").GetComponent<Canvas>().worldCamera);

		Find("Canvas/Tap").GetComponent<UGUITap2VitaButton>().OnTap();
		// With nothing held, a tap shows down on the next frame and up on the one after.
		Assert.Equal("DU", Hold(on => { }, F.kTriangle, 1));
		Find("BackCanvas/Back").GetComponent<BackButton>().BackButtonPressed();
		Assert.Equal("DU", Hold(on => { }, F.kCross, 1));
		var circle = Find("Circle").GetComponent<tk2dButton>();
		circle.SimulateDown();
		circle.SimulateUp();
		Assert.Equal("DU", Hold(on => { }, F.kCircle, 1));
		var arrow = Find("Arrow").GetComponent<tk2dButton>();
		// Held four frames, the arrow shows down, three held frames, then up.
		Assert.Equal("D---U", Hold(on => { if (on) arrow.SimulateDown(); else arrow.SimulateUp(); }, F.kUp, 4));
	}

	/// <summary>
	/// Exposes eventFired so the touch-up handler can log whether a flick fired.
	/// </summary>
	class Gestures : GestrureEvents { public bool Fired { get { return eventFired; } } }

	[Fact]
	public void FlicksFireOncePerTouchByTheirMainDirectionAndTouchUpTellsWhetherOneFired()
	{
		var g = new GameObject("G").AddComponent<Gestures>();
		var seen = new List<string>();
		g.OnFlick_Left += () => seen.Add("left");
		g.OnFlick_Right += () => seen.Add("right");
		g.OnFlick_Up += () => seen.Add("up");
		g.OnTouch_Up += () => seen.Add(g.Fired ? "lift" : "tap");
		// Each swipe starts at (100, 100), moves by the offset once a frame for three frames and
		// ends on the third.
		foreach (var to in new[] { new Vector2(-60, 30), new Vector2(70, -80), new Vector2(20, 90), new Vector2(0, -90), new Vector2(40, 0) })
		{
			var at = new Vector2(100, 100);
			Input.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
			Frames(1);
			for (int i = 1; i <= 3; i++)
			{
				Input.SetTouches(new Touch { position = at + to * i, phase = i < 3 ? TouchPhase.Moved : TouchPhase.Ended });
				Frames(1);
			}
		}
		// The larger component decides: (-60, 30) is left, (20, 90) up, (40, 0) right; the two
		// downward swipes fire no flick, so their touch-up logs tap.
		Assert.Equal("left,lift,tap,up,lift,tap,right,lift", string.Join(",", seen));
	}
}
