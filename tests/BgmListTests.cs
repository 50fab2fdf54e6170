/*
 * Drives the bonus BGM list and binaural voice screens with keys and taps, and reads back what
 * they show. Playing names the clip of the first playing AudioSource on the audio system, and Now
 * pairs it with the shown title. The local Press waits 8 frames after each key so the screen has
 * reacted before the next check. The bare WorldTest.Press calls skip that wait. OpenBgm unlocks
 * BGM ids 1 to 3 before loading, after which the list shows four titled rows and two "？？？".
 */
using System.Linq;
using Scene.BonusMenu;
using UnityEngine;
using Xunit;
using K = UnityEngine.KeyCode;

/// <summary>The BGM list (Scenes/BgmList.json) and the binaural voices (BgmVoice.json).</summary>
public class BgmListTests : WorldTest
{
	/// <summary>
	/// Gives null when nothing is playing. Only the first playing source is reported.
	/// </summary>
	static string Playing() { var s = AudioSystem.Instance().GetComponents<AudioSource>().FirstOrDefault(a => a.isPlaying); return s == null ? null : s.clip.name; }
	static bool Cd() { return Find("M/CD").GetComponent<tk2dSpriteAnimator>().IsPlaying("CDPlaying"); }
	static string Now() { return Playing() + " " + Text("M/Title"); }
	static string Rows(string path) { return string.Join(",", Find(path).transform.Cast<Transform>().Select(t => t.GetComponent<tk2dTextMesh>().text)); }
	static Transform Row(string path, int i) { return Find(path).transform.GetChild(i); }
	static void Press(K k) { WorldTest.Press(k); Frames(8); }
	static void Keys(params K[] keys) { foreach (var k in keys) Press(k); }
	/// <summary>
	/// Steps until a different clip plays, which catches the automatic move to the next track once
	/// one ends.
	/// </summary>
	static void Next(string was) { World.StepUntil(() => Playing() != null && Playing() != was); }

	static BGMList OpenBgm()
	{
		foreach (int id in new[] { 1, 2, 3 }) Common.Instance().system_data.bgm_flags[id] = true;
		LoadScene("BgmList.json");
		Frames(30);
		return Find("Bgm").GetComponent<BGMList>();
	}

	[Fact]
	public void TracksInIdOrderPlayStopContinueByModeAndLRSkip()
	{
		OpenBgm();
		Assert.Equal("Opening Theme,Quiet Hallway,Old Library,Footsteps,？？？,？？？", Rows("Songs"));
		Press(K.Mouse0);
		// Circle on the first row plays bgm_00, switches the icon to stop and spins the CD. A
		// second Circle stops all three.
		Assert.Equal("bgm_00 Opening Theme common_icon_stop True", Now() + " " + Sprite("M/Circle") + " " + Cd());
		Press(K.Mouse0);
		Assert.Equal(" common_icon_play False", Playing() + " " + Sprite("M/Circle") + " " + Cd());

		WorldTest.Press(K.S);
		Press(K.Mouse0);
		Frames(60);
		Assert.Equal("bgm_01 Quiet Hallway", Now());
		Press(K.Keypad8);
		// Keypad8 cycles the play mode in the order all-play, random, single. In all-play, bgm_01
		// ending starts bgm_02, and R and L skip forward and back one track.
		Assert.Equal("bgm_allplay", Sprite("M/Form"));
		Next("bgm_01");
		Assert.Equal("bgm_02 Old Library", Now());
		Press(K.KeypadEnter);
		Assert.Equal("bgm_03 Footsteps", Now());
		Press(K.LeftShift);
		Assert.Equal("bgm_02 Old Library", Now());
		Press(K.Keypad8);
		Assert.Equal("bgm_randomplay", Sprite("M/Form"));
		Next("bgm_02");
		// After bgm_02 in random mode, the next track here is bgm_00 or bgm_01.
		Assert.Contains(Playing(), new[] { "bgm_00", "bgm_01" });
		Press(K.Keypad8);
		Assert.Equal("bgm_1play", Sprite("M/Form"));

		Press(K.Mouse0);
		// Four downs from row 1 reach row 5, a locked track, so Circle there plays nothing.
		Keys(K.S, K.S, K.S, K.S);
		Press(K.Mouse0);
		Assert.Equal(" common_icon_play", Playing() + " " + Sprite("M/Circle"));
		// Row 5 is the sixth of five in view: the list and its bar scroll by one row.
		Assert.Equal(140f, Find("Songs").transform.localPosition.y);
		// The bar's foreground is scaled to visible rows over total rows: 5 of 6 is about 0.8333,
		// compared to four decimals.
		Assert.Equal(5f / 6f, Find("BGM List/Bar/Fg").transform.localScale.y, 4);
	}

	[Fact]
	public void SquareAppendsUpDownPlaceCrossCancelsRightLeftSwitchAndStartClears()
	{
		var bgm = OpenBgm();
		Press(K.Keypad4);
		// Square on a row dims it to half alpha while it is being placed.
		Assert.Equal(0.5f, Row("Songs", 0).GetComponent<tk2dTextMesh>().color.a);
		Press(K.Keypad4);
		WorldTest.Press(K.S);
		Press(K.Keypad4);
		Assert.Equal("Quiet Hallway,Opening Theme", Rows("Programs"));
		Keys(K.S, K.Keypad4, K.S, K.Keypad4, K.Keypad5, K.W, K.Keypad4);
		// After this run of Square, moves, Cross and Up, the program reads Opening Theme then
		// Quiet Hallway. The screen and ProgramListManager agree, and the song list is still
		// selecting with row 2 at full alpha.
		Assert.Equal("Opening Theme,Quiet Hallway", Rows("Programs"));
		Assert.Equal("Opening Theme,Quiet Hallway", string.Join(",", bgm.ProgramListManager.GetAvailableAudio.Select(a => a.Title)));
		Assert.True(bgm.SongListManager.IsSelecting && Row("Songs", 2).GetComponent<tk2dTextMesh>().color.a == 1f);

		Press(K.D);
		// D moves focus to the program list. Song selection ends and the song list's collider is
		// switched off, so taps no longer reach it.
		Assert.False(bgm.SongListManager.IsSelecting || Find("M/BGM List").GetComponent<Collider>().enabled);
		Keys(K.S, K.Mouse0);
		Assert.Equal("bgm_01 Quiet Hallway", Now());
		Keys(K.Keypad4, K.W, K.Keypad4);
		Assert.Equal("Quiet Hallway,Opening Theme", Rows("Programs"));
		Assert.Equal("bgm_01", bgm.ProgramListManager.GetSelectedAudioFileName);
		Press(K.A);

		Press(K.KeypadPeriod);
		// KeypadPeriod opens a clear prompt, and song rows stop taking taps until it is answered.
		// Circle confirms: the program empties, playback stops and the rows take taps again.
		Assert.False(Find("Msg") == null || Row("Songs", 0).GetComponent<Collider>().enabled);
		Press(K.Mouse0);
		Assert.Equal(" ", Rows("Programs") + " " + Playing());
		Assert.True(Find("Bgm/Msg") == null && Row("Songs", 0).GetComponent<Collider>().enabled);
	}

	[Fact]
	public void TapsSelectThenPlaySelectShowsTheTickedPicturesFlicksToggleButtonsAndBackLeaves()
	{
		// FileNameImages is static and shared across scenes. It is seeded with two pictures here
		// and cleared in finally, so later facts start empty.
		Album.FileNameImages.Clear();
		Album.FileNameImages.AddRange(new[] { "pic_a", "pic_b" });
		try
		{
			OpenBgm();
			Row("Songs", 2).GetComponent<tk2dButton>().SimulateDown();
			Frames(10);
			Assert.Null(Playing());
			// The first tap on row 2 only selects it, and the second tap plays bgm_02.
			Row("Songs", 2).GetComponent<tk2dButton>().SimulateDown();
			Frames(10);
			Assert.Equal("bgm_02", Playing());
			Press(K.Keypad0);
			Frames(60);
			Assert.Equal("Old Library pic_a", Text("Img/Head/Title") + " " + Find("Img/Pic").GetComponentInChildren<tk2dSprite>().name);
			// The picture view opens on pic_a with the track title and has moved on to pic_b 290
			// frames later.
			Frames(290);
			Assert.Equal("pic_b", Find("Img/Pic").GetComponentInChildren<tk2dSprite>().name);

			foreach (var p in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended, TouchPhase.Canceled, TouchPhase.Began })
			{
				Input.SetTouches(new Touch { position = new Vector2(400, p == TouchPhase.Moved ? 300 : 200), phase = p });
				Frames(p == TouchPhase.Canceled ? 8 : 1);
				// A touch that drags up and ends hides the on-screen buttons, which are still
				// hidden at Canceled. The last Began, then releasing all touches, counts as a tap
				// that brings them back.
				if (p == TouchPhase.Canceled) Assert.True(Find("Img/Btn") == null && Find("TK2D_BonusMenu_BackButton") == null);
			}
			Input.SetTouches();
			Frames(2);
			Assert.True(Find("Img/Btn") != null && Find("TK2D_BonusMenu_BackButton") != null);

			Press(K.Keypad5);
			Frames(60);
			// Cross closes the picture view and stops the music. The back button then leaves for
			// the bonus menu.
			Assert.True(Find("Bgm/Img") == null && Playing() == null);
			Find("TK2D_BonusMenu_BackButton").GetComponent<tk2dButton>().SimulateDown();
			Frames(40);
			Assert.True(Find("Bgm") == null && Find("BonusMenu(Clone)") != null);
		}
		finally { Album.FileNameImages.Clear(); }
	}

	[Fact]
	public void VoicesFilterByCharacterWithLRPlayByModeGoToTheProgramAndCrossLeaves()
	{
		foreach (int id in new[] { 0, 1, 3 }) Common.Instance().system_data.binaural_voice_flags[id] = true;
		LoadScene("BgmVoice.json");
		Frames(30);
		// Voice flags 0, 1 and 3 are unlocked. Under "All" the list shows seven voices, with
		// locked ones as "？？？".
		Assert.Equal("All Good Morning,A Walk Outside,？？？,Whispers,？？？,？？？,？？？", Text("M/Name") + " " + Rows("Voices"));
		Press(K.KeypadEnter);
		Assert.Equal("Character A Good Morning,A Walk Outside,？？？", Text("M/Name") + " " + Rows("Voices"));
		Keys(K.LeftShift, K.LeftShift);
		// R filters to Character A's three voices. Two L presses step back past All to a locked
		// character, whose name and voices are all "？？？".
		Assert.Equal("？？？ ？？？,？？？", Text("M/Name") + " " + Rows("Voices"));
		Press(K.KeypadEnter);

		Press(K.Mouse0);
		Assert.Equal("binaural_a_01", Playing());
		Frames(30);
		// In single mode the voice ends on its own within 30 frames. In all-play mode, the end of
		// binaural_a_01 starts binaural_a_02.
		Assert.Equal(" common_icon_play", Playing() + " " + Sprite("M/Circle"));
		Keys(K.Keypad8, K.Mouse0);
		Next("binaural_a_01");
		Assert.Equal("binaural_a_02", Playing());
		Press(K.Mouse0);

		Keys(K.Keypad4, K.Keypad4, K.D, K.Mouse0);
		Assert.Equal("Good Morning binaural_a_01", Rows("Programs") + " " + Playing());
		Keys(K.A, K.Keypad5);
		Frames(40);
		Assert.True(Find("Voice") == null && Find("BonusMenu(Clone)") != null);
		// After Square twice, D and Circle, the program holds Good Morning and plays it. Leaving
		// with Cross sets the audio manager's path back to Audio/BGM.
		Assert.Equal("Audio/BGM", BonusAudioManager.Instance.Path);
	}
}
