/*
 * Drives the bonus menu and its sections: basic knowledge, the album and cast messages. Playing
 * scans every AudioSource for a playing clip by name, and Until steps up to 200 frames by default.
 * Flick feeds a three-phase touch through Input.SetTouches and then clears it. Thumb builds a
 * thumbnail path at six to a page, so index 7 is Page1/Thumbnail7.
 */
using System.Linq;
using Scene.BonusMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The bonus menu, album, cast messages and basic knowledge rows, on tests/Scenes/Bonus*.json and Album.json.</summary>
public class BonusTests : WorldTest
{
	static bool Playing(string clip) { return Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip); }
	static bool Until(System.Func<bool> c, int frames = 200) { return World.StepUntil(c, frames); }
	/// <summary>A touch moving dx to the side (0: a tap), without the mouse button the host's touch also holds.</summary>
	static void Flick(float dx)
	{
		foreach (var t in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
		{
			Input.SetTouches(new Touch { position = new Vector2(t == TouchPhase.Began ? 400 : 400 + dx, 300), phase = t });
			Frames(1);
		}
		Input.SetTouches();
	}

	[Fact]
	public void MenuSlidesInWithTitleMusicMovesWrapsOpensOnSecondTapAndCrossGoesToTitle()
	{
		LoadScene("Bonus.json");
		Frames(1);
		var menu = Find("BonusMenu").GetComponent<BonusController>();
		menu.SetCursorIndex(0);
		Frames(2);
		Assert.NotEqual(Vector3.zero, menu.transform.position);
		Assert.Equal("", Text("BonusMenu/Text"));
		Frames(30);
		// Two frames after SetCursorIndex(0) the menu is still sliding in with empty text. Thirty
		// frames later it sits at the origin, shows the first item's text and plays the title
		// music.
		Assert.Equal(Vector3.zero, menu.transform.position);
		Assert.StartsWith("View the pictures", Text("BonusMenu/Text"));
		Assert.True(Playing("CORP-BD-BGM011-TITLE"));

		Press(KeyCode.S);
		Assert.Equal("m0_off m1_on", Sprite("BonusMenu/M/0") + " " + Sprite("BonusMenu/M/1"));
		Assert.StartsWith("Hear messages", Text("BonusMenu/Text"));
		Press(KeyCode.W);
		Press(KeyCode.W);
		// Up twice from item 1 wraps past item 0 to item 4.
		Assert.Equal("m0_off m4_on", Sprite("BonusMenu/M/0") + " " + Sprite("BonusMenu/M/4"));
		Assert.StartsWith("Read up", Text("BonusMenu/Text"));

		Tap("BonusMenu/M/1");
		Tap("BonusMenu/M/4");
		Frames(30);
		Assert.Equal(4, menu.GetCursorIndex());
		Assert.False(menu.pushedOKButton);
		Tap("BonusMenu/M/4");
		// A tap on a new item only moves the cursor. A second tap on the same item opens it.
		Assert.True(menu.pushedOKButton);
		// Down during the slide-out moves nothing, so the chosen section opens.
		Press(KeyCode.S);
		Assert.Equal(4, menu.GetCursorIndex());
		Assert.True(Until(() => Find("BonusKnowledge(Clone)") != null));
		Frames(1);
		// The Unity equality operator reports a destroyed component as null, and the menu has been
		// destroyed by this point.
		Assert.True(menu == null);

		LoadScene("Bonus.json");
		Frames(40);
		Press(KeyCode.Keypad5);
		// Cross on the menu returns to the title scene.
		Assert.True(Until(() => SceneManager.GetActiveScene().name == "title"));
	}

	[Fact]
	public void BasicKnowledgeRowTapsAndKeysSelectCircleShowsUnlockedTextsAndCrossReturns()
	{
		foreach (int i in new[] { 0, 2 }) Common.Instance().system_data.basic_knowledge_flags[i] = true;
		var list = Instantiate("BonusKnowledge.json").GetComponent<BasicKnowledge>();
		Frames(30);
		var rows = Find("Rows").transform;
		System.Func<string> shown = () => list.GetSelectedItemListIndex() + " " + list.knowledgeText.CommittedText;
		// Flags 0 and 2 unlock two rows, and row 1 stays "？？？".
		Assert.Equal("The Old House,？？？,The Locked Room", string.Join(",", rows.Cast<Transform>().Select(t => t.GetComponent<tk2dTextMesh>().text)));
		Press(KeyCode.Mouse0);
		Assert.Equal("0 The house on the hill has stood empty for years.", shown());
		Tap(rows.GetChild(2).GetComponent<tk2dButton>());
		// A tap on another row selects it with empty text, and a second tap shows its text.
		Assert.Equal("2 ", shown());
		Tap(rows.GetChild(2).GetComponent<tk2dButton>());
		Assert.Equal("2 No one has opened it since the fire.", shown());
		Press(KeyCode.W);
		Press(KeyCode.W);
		Press(KeyCode.S);
		Press(KeyCode.Mouse0);
		// From row 2, two ups and a down land on row 1, the locked one, so Circle leaves the text
		// empty.
		Assert.Equal("1 ", shown());
		Press(KeyCode.Keypad5);
		Assert.True(Until(() => Find("BonusMenu(Clone)") != null));
		Frames(1);
		Assert.True(list == null);
	}

	static string Thumb(int i, string child = "") { return "Album/Main - Menu/Page" + i / 6 + "/Thumbnail" + i + child; }
	static bool Ticked(int i) { return Find(Thumb(i, "/Check")).GetComponent<Renderer>().enabled; }
	static string Shown() { return Find("Album/Display/Image").GetComponentInChildren<tk2dSprite>().GetCurrentSpriteDef().name; }
	static string Cursor(Album a) { return a.GetCursorRow() + " " + a.GetCursorColumn(); }
	static string Cursor(CastMessage c) { return c.GetCursorRow() + " " + c.GetCursorColumn(); }
	/// <summary>A press, then the picture's fade out and in.</summary>
	static void PressAndFade(KeyCode k) { Press(k); Frames(65); }

	[Fact]
	public void AlbumPagesPicturesVariantsMovieTicksTapsAndFlicks()
	{
		foreach (int id in new[] { 0, 1, 3, 5, 11 }) Common.Instance().system_data.album_flags[id] = true;
		Album.FileNameImages.Clear();
		LoadScene("Album.json");
		Frames(40);
		var album = Find("Album").GetComponent<Album>();
		Assert.Equal("album_thumb_01 2", Sprite(Thumb(0)) + " " + Find(Thumb(0, "/Stars")).transform.childCount);
		Assert.Equal("albumlist_thumbnail_none 0", Sprite(Thumb(3)) + " " + Find(Thumb(3, "/Stars")).transform.childCount);
		Assert.Equal("1/2", Text("Album/Page"));
		Press(KeyCode.D);
		Assert.Equal(Find(Thumb(1)).transform.position.x, Find("Album/Tape").transform.position.x);
		Press(KeyCode.KeypadEnter);
		Frames(30);
		Assert.Equal("2/2", Text("Album/Page"));
		Press(KeyCode.LeftShift);
		Frames(30);
		Press(KeyCode.A);
		// D moves the tape under thumbnail 1. R and L change pages with a 30-frame slide, and A
		// brings the cursor back to 0 0.
		Assert.Equal("1/2 0 0", Text("Album/Page") + " " + Cursor(album));

		Press(KeyCode.Keypad4);
		Assert.True(Ticked(0) && !Ticked(1));
		Press(KeyCode.Keypad8);
		Assert.True(Ticked(1) && Ticked(2) && !Ticked(3));

		Press(KeyCode.Mouse0);
		Frames(30);
		Assert.Equal("album_01_a", Shown());
		PressAndFade(KeyCode.Mouse0);
		Assert.Equal("album_01_b", Shown());
		PressAndFade(KeyCode.KeypadEnter);
		Assert.Equal("album_02_a 0 1", Shown() + " " + Cursor(album));
		PressAndFade(KeyCode.LeftShift);
		PressAndFade(KeyCode.LeftShift);
		// L twice from album_02 wraps past album_01 to album_03, and the grid cursor follows to
		// column 2.
		Assert.Equal("album_03_a 1/2 0 2", Shown() + " " + Text("Album/Page") + " " + Cursor(album));
		Flick(-100);
		Frames(65);
		// A 100-pixel left flick goes to the next picture, wrapping to album_01. A still tap (dx
		// 0) switches to the b variant.
		Assert.Equal("album_01_a 0 0", Shown() + " " + Cursor(album));
		Flick(0);
		Frames(70);
		Assert.Equal("album_01_b", Shown());
		Press(KeyCode.Keypad5);
		Frames(30);
		Assert.Null(Find("Album/Display"));

		Tap("Album/Main - Menu/Touch/01");
		Frames(30);
		Assert.Equal("0 1", Cursor(album));
		Assert.Null(Find("Album/Display"));
		Tap("Album/Main - Menu/Touch/01");
		Frames(30);
		// Tapping a touch cell first moves the cursor to it, and the second tap opens that
		// picture.
		Assert.Equal("album_02_a", Shown());
		Press(KeyCode.Keypad5);
		Frames(30);

		Press(KeyCode.KeypadEnter);
		Frames(30);
		Press(KeyCode.Mouse0);
		Assert.True(Until(() => SceneManager.GetActiveScene().name == "PlayMovie"));
		// Circle on page 2 plays a movie in the PlayMovie scene, which returns to Album.
		// Afterwards only one Album root exists and the title music is back.
		Assert.True(Until(() => SceneManager.GetActiveScene().name == "Album" && album.gameObject.activeSelf, 400));
		Frames(2);
		Assert.Single(World.Roots, r => r.name == "Album");
		Assert.True(Playing("CORP-BD-BGM011-TITLE"));

		Assert.True(Until(() => !Common.Instance().is_level_load_fading));
		Press(KeyCode.Keypad5);
		Assert.True(Until(() => Find("BonusMenu(Clone)") != null));
		Frames(1);
		Assert.True(album == null);
		// Every picture shown is recorded once, in first-shown order. album_01_b, shown twice,
		// appears once.
		Assert.Equal(new[] { "album_01_a", "album_01_b", "album_02_a", "album_03_a" }, Album.FileNameImages);
	}

	const string Items = "Cast/Main/Items/Page";

	[Fact]
	public void CastMessagePlaysTheVoiceWithTimedSubtitlesStopsAndReturns()
	{
		Common.Instance().system_data.cast_message_flags[0] = true;
		LoadScene("BonusCast.json");
		Frames(40);
		// Only cast flag 0 is set, so the first cell shows cast_01 and the second is locked.
		Assert.Equal("cast_01 castmessage_thumbnail_none 1/2", Sprite(Items + "0/Thumbnail0") + " " + Sprite(Items + "0/Thumbnail1") + " " + Text("Cast/Page"));
		var text = Find("Message Window/Text").GetComponent<tk2dTextMesh>();
		var shown = new System.Collections.Generic.List<string> { "" };
		Press(KeyCode.Mouse0);
		// Each change of subtitle text is recorded over 40 frames. Timed lines show and clear in
		// turn, and the play icon is back at the end.
		for (int f = 0; f < 40; f++)
		{
			Frames(1);
			if (shown.Last() != text.text) shown.Add(text.text);
		}
		Assert.Equal(new[] { "", "Message 1, first line.", "", "Thank you\nfor playing.", "" }, shown);
		Assert.Equal("common_icon_play", Sprite("Cast/Circle"));

		Press(KeyCode.Mouse0);
		Frames(12);
		Assert.True(Playing("cast_voice_01"));
		Press(KeyCode.Mouse0);
		Frames(12);
		Assert.False(Playing("cast_voice_01"));
		// Circle plays the voice again and a second Circle stops it, clearing the subtitle.
		Assert.Equal(" common_icon_play", text.text + " " + Sprite("Cast/Circle"));

		Press(KeyCode.D);
		Press(KeyCode.Mouse0);
		Frames(12);
		// D moves to the locked cell, where Circle plays nothing.
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying);
		Press(KeyCode.Keypad5);
		Assert.True(Until(() => Find("BonusMenu(Clone)") != null));
		// Leaving with Cross sets the audio path back to Audio/BGM.
		Assert.Equal("Audio/BGM", BonusAudioManager.Instance.Path);
	}

	[Fact]
	public void CastCursorStaysOnTheCellsOfTheShortLastPage()
	{
		Common.Instance().system_data.cast_message_flags[9] = true;
		LoadScene("BonusCast.json");
		Frames(40);
		var cast = Find("Cast").GetComponent<CastMessage>();
		cast.SetCursor(3, 1);
		Press(KeyCode.KeypadEnter);
		Frames(30);
		// With only flag 9 set, the page-2 cell shows cast_10. Moving from row 3 column 1 on page
		// 1 with R lands the cursor on 0 1.
		Assert.Equal("2/2 0 1 cast_10", Text("Cast/Page") + " " + Cursor(cast) + " " + Sprite(Items + "1/Thumbnail9"));
		Press(KeyCode.S);
		cast.SetCursor(1, 0);
		// The short last page has no cell below, so a down press and SetCursor(1, 0) both leave
		// the cursor at 0 1. Left then reaches 0 0.
		Assert.Equal("0 1", Cursor(cast));
		Press(KeyCode.A);
		Assert.Equal("0 0", Cursor(cast));
	}
}
