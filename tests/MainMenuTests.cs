/*
 * Tests the adventure main menu and its neighbours: paging in and out, cursor moves with their
 * explanations, the scene each entry leads to, the load and return-to-title windows, quick save,
 * touch on entries, the item list's arrows and cursors, backlog taps and the name-tag list. Open
 * loads MainMenu.json, checks the menu starts at x -960 and waits 25 frames for it to slide in. In
 * these tests W and S move up and down, Mouse0 acts as circle and Keypad5 as cross.
 */
using System.IO;
using System.Linq;
using Scene.MainMenu;
using Scene.OptionMenu;
using UnityEngine;
using Xunit;
using F = VitaButtonInput.ButtonFlag;

/// <summary>The adventure menu (Scenes/MainMenu.json), the item list (ItemList.json), backlog touch (MainMenuTouch.json) and name-tag list touch (NameTagList.json).</summary>
public class MainMenuTests : WorldTest
{
	static Vector3 Pos(string path) { return Find(path).transform.position; }
	static tk2dButton Button(string path) { return Find(path).GetComponent<tk2dButton>(); }
	static Color Tint(string path) { return Find(path).GetComponent<tk2dSprite>().color; }
	/// <summary>
	/// True while any AudioSystem source plays the cursor clip, which shows a move was accepted.
	/// </summary>
	static bool Cursor() { return AudioSystem.Instance().GetComponents<AudioSource>().Any(a => a.isPlaying && a.clip.name == "SEBR001"); }
	static bool Transiting() { return Find("Menu").GetComponent<MenuTransition>().IsTransiting; }
	/// <summary>
	/// Steps the given frames and returns the active scene's name.
	/// </summary>
	static string SceneAfter(int frames) { Frames(frames); return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

	static UIMainMenu Open()
	{
		LoadScene("MainMenu.json");
		Assert.Equal(-960, Pos("Menu").x);
		Frames(25);
		return Find("Menu").GetComponent<UIMainMenu>();
	}

	[Fact]
	public void MenuPagesInWithAPartyRowEachAndUpDownMoveTheSelectionWithItsExplanationAndPlayTimeShows()
	{
		Common.Instance().game_data.AddCharacter("A");
		Common.Instance().game_data.AddCharacter("B");
		var menu = Open();
		Assert.Equal(Vector3.zero, Pos("Menu"));
		// Two characters give a Row1 and no Row2.
		Assert.True(Find("Menu/Status/Row1") != null && Find("Menu/Status/Row2") == null);
		Assert.Equal(-1, menu.GetCursorIndex());
		// Circle with no entry selected leaves the menu taking input.
		Press(KeyCode.Mouse0);
		// Down from no selection picks entry 0, the item list.
		Press(KeyCode.S);
		Assert.Equal("Check the items you carry.", Text("Menu/MsgText"));
		Press(KeyCode.W);
		// Up twice from 0 wraps to 4 and then reaches 3, return to title, and the cursor sits on
		// Item3.
		Press(KeyCode.W);
		Assert.Equal("Return to the title screen.", Text("Menu/MsgText"));
		Assert.Equal(Pos("Menu/Item3"), Pos("Menu/Selection/Cursor"));
		// Play time counts the seconds since the game data was read (a save's 3720) in real time.
		Common.Instance().system_data.play_time = 3720;
		Frames(300);
		// 300 frames at 60 a second add 5 s: 3720 + 5 = 3725 s, shown as 001:02:05.
		Assert.Equal("001:02:05", Text("Menu/PlayTime"));
	}

	[Theory]
	[InlineData(0, "ItemList")]
	[InlineData(1, "OptionMenu")]
	[InlineData(-1, "AdventureMap")]
	public void CircleOnItemsOrOptionsOrCrossPagesOutToItsScene(int item, string scene)
	{
		// Values the menu changes only on its own path, so the checks below show which path ran.
		UIItemList.isFromMainMenu = false;
		OptionMenu.open_option_by_ = "X";
		// The menu is opened over a map.
		UnityEngine.SceneManagement.SceneManager.LoadScene("AdventureMap");
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
		Open().SetCursorIndex(item);
		// Entries are confirmed with circle; -1 stands for cross, which leaves without an entry.
		Press(item < 0 ? KeyCode.Keypad5 : KeyCode.Mouse0);
		Assert.True(Transiting());
		Assert.Equal(scene, SceneAfter(120));
		Assert.Equal(item == 0, UIItemList.isFromMainMenu);
		Assert.Equal(item == 1 ? "Menu" : "X", OptionMenu.open_option_by_);
		// Restores the value other tests expect.
		OptionMenu.open_option_by_ = "Menu";
	}

	[Fact]
	public void LoadOpensTheLoadWindowAndBlocksTheMenuUntilItCloses()
	{
		var menu = Open();
		menu.SetCursorIndex(2);
		Press(KeyCode.Mouse0);
		var window = Find("SaveLoadWindow(Clone)");
		// While the load window is open the entries' colliders are off and down leaves the cursor
		// on 2.
		Assert.False(Find("Menu/Item0").GetComponent<Collider>().enabled);
		Press(KeyCode.S);
		Assert.Equal(2, menu.GetCursorIndex());
		window.GetComponent<SaveLoadSceneManager>().OnBackButtonClick();
		// 40 frames after back, the window is destroyed and down moves the cursor from 2 to 3.
		Frames(40);
		Assert.True(window == null && Find("Menu/Item0").GetComponent<Collider>().enabled);
		Press(KeyCode.S);
		Assert.Equal(3, menu.GetCursorIndex());
	}

	[Fact]
	public void ReturnToTitleAsksInTheChoiceWindowNoClosesItAndYesEndsTheChapter()
	{
		var menu = Open();
		var adventure = Adventure.AdventureSystem.Instance();
		// Starts a chapter script so the adventure runs and can be ended, with its timer paused.
		adventure.lua.CallLuaFunction("BindDataInstance");
		adventure.LoadScript("Chapter_01/start");
		adventure.SetTimerPause(true);
		menu.SetCursorIndex(3);
		Press(KeyCode.Mouse0);
		var window = Find("ChoiceWindows(Clone)").GetComponent<UIChoiceWindows>();
		Assert.Equal("Return to the title screen? Unsaved progress is lost.", Find("Menu/MsgText").GetComponent<tk2dTextMesh>().text);
		// While the choice window is open, the entries are tinted to red 111/255 and the message
		// background stays white.
		Assert.Equal(111 / 255f, Tint("Menu/Item0").r, 3);
		Assert.Equal(Color.white, Tint("Menu/MsgBackground"));
		// Down is ignored while the window is up.
		Press(KeyCode.S);
		Assert.Equal(3, menu.GetCursorIndex());
		Frames(15);
		// The window takes input only once it stands by, after 15 frames.
		Assert.True(window.IsStandBy);
		// Cross closes it, restores tint and colliders and leaves the adventure running.
		Press(KeyCode.Keypad5);
		Frames(15);
		Assert.False(window.GetActive());
		Assert.Equal(Color.white, Tint("Menu/Item0"));
		Assert.True(Find("Menu/Item0").GetComponent<Collider>().enabled && adventure.is_running);

		// Circle reopens the window and, once it stands by, a second circle ends the chapter:
		// ChapterClear loads and the adventure stops.
		Press(KeyCode.Mouse0);
		Frames(15);
		Press(KeyCode.Mouse0);
		Assert.Equal("ChapterClear", SceneAfter(120));
		Assert.False(adventure.is_running);
	}

	[Fact]
	public void QuickSaveWritesTheResumeSaveUnlessAProhibitQuickSaveObjectExists()
	{
		Open().SetCursorIndex(4);
		// Found by name: while it exists, quick save writes nothing.
		var prohibit = new GameObject("ProhibitQuickSave");
		var saves = Path.Combine(DataPath, "LocalSaveData");
		Press(KeyCode.Mouse0);
		Frames(5);
		// Quick-save files carry "-10" in their names.
		Assert.Empty(Directory.GetFiles(saves, "*-10*"));
		Object.Destroy(prohibit);
		Press(KeyCode.Mouse0);
		Frames(5);
		Assert.NotEmpty(Directory.GetFiles(saves, "*-10*"));
	}

	[Fact]
	public void ATapSelectsAnEntryAndASecondTapConfirmsIt()
	{
		var menu = Open();
		var tap = Button("Menu/Item1");
		tap.SimulateDown();
		tap.SimulateUp();
		Frames(2);
		// The first tap only selects entry 1.
		Assert.Equal(1, menu.GetCursorIndex());
		Assert.False(Transiting());
		tap.SimulateDown();
		tap.SimulateUp();
		Frames(2);
		// A second tap on the selected entry confirms it and the menu pages out.
		Assert.True(Transiting());
	}

	[Fact]
	public void ItemListArrowsPushOnlyWithLeftFocusAndNoInterruptionAndPanelTapsMoveTheirCursor()
	{
		LoadScene("ItemList.json");
		var list = Find("ItemList").GetComponent<UIItemList>();
		var detail = list.transform.Find("Detail").gameObject;
		Frames(1);
		Button("ItemList/Up").SimulateDown();
		string held = "";
		// The held up arrow pushes only with focus 1 and the detail panel hidden, giving "U..".
		foreach (var (focus, interrupt) in new[] { (1, false), (2, false), (1, true) })
		{
			list.foucsId = focus;
			detail.SetActive(interrupt);
			Frames(2);
			held += VitaButtonInput.Instance().IsButton(F.kUp) ? "U" : ".";
		}
		Assert.Equal("U..", held);
		detail.SetActive(false);

		list.foucsId = 2;
		// With focus 2, L1 neither moves the left cursor nor plays the cursor sound.
		Button("ItemList/L1").SimulateDown();
		Assert.False(Cursor());
		Assert.Equal(Vector3.zero, Pos("ItemList/LeftCursor"));
		list.foucsId = 1;
		detail.SetActive(true);
		// Focus 1 with the detail panel shown is ignored too.
		Button("ItemList/L1").SimulateDown();
		Assert.Equal(Vector3.zero, Pos("ItemList/LeftCursor"));
		detail.SetActive(false);
		Button("ItemList/L1").SimulateDown();
		// Focus 1 with no detail: L1 moves the cursor to (0, -40) and plays the sound.
		Assert.Equal(new Vector3(0, -40, 0), Pos("ItemList/LeftCursor"));
		Assert.True(Cursor());
		Button("ItemList/Cell").SimulateDown();
		// A tap on the cell moves the right cursor to (300, -40).
		Assert.Equal(new Vector3(300, -40, 0), Pos("ItemList/RightCursor"));
	}

	[Theory]
	[InlineData(true, "Menu")]
	[InlineData(false, "AdventureMap")]
	public void ItemListArrowsMoveTheLeftCursorWithItsFocusAndCrossGoesBackToTheMenuOrTheMap(bool fromMenu, string scene)
	{
		// Chooses where cross returns: the menu when true, the map otherwise.
		UIItemList.isFromMainMenu = fromMenu;
		UnityEngine.SceneManagement.SceneManager.LoadScene("AdventureMap");
		UnityEngine.SceneManagement.SceneManager.LoadScene("ItemList");
		Frames(1);
		Tap("ItemList/Down");
		Assert.Equal(Pos("ItemList/L1"), Pos("ItemList/LeftCursor"));
		Find("ItemList").GetComponent<UIItemList>().foucsId = 2;
		// With focus 2, up is ignored and the cursor stays on L1.
		Press(KeyCode.W);
		Assert.Equal(Pos("ItemList/L1"), Pos("ItemList/LeftCursor"));
		Find("ItemList").GetComponent<UIItemList>().foucsId = 1;
		Tap("ItemList/Up");
		Assert.Equal(Pos("ItemList/L0"), Pos("ItemList/LeftCursor"));
		Press(KeyCode.Keypad5);
		Assert.Equal(scene, SceneAfter(120));
	}

	[Fact]
	public void BacklogTapSelectsItsLineThenPushesCircle()
	{
		LoadScene("MainMenuTouch.json");
		Frames(1);
		Button("Line2").SimulateDown();
		Button("Line2").SimulateUp();
		// The tap moves the log cursor onto the line at once; circle is pushed on the next frame.
		Assert.Equal(Pos("Line2"), Pos("Log/Cursor"));
		Frames(1);
		Assert.True(VitaButtonInput.Instance().IsButtonDown(F.kCircle));
	}

	[Fact]
	public void NameTagClickOnAnItemShowsItsStudentAndFilterArrowSetsTheFilterAndPushesItsShoulder()
	{
		LoadScene("NameTagList.json");
		Frames(1);
		var menu = Find("NameTag").GetComponent<NameTagListMenu>();
		Assert.Same(Find("Camera").GetComponent<Camera>(), Find("NameTag/Canvas").GetComponent<Canvas>().worldCamera);
		foreach (int y in new[] { 100, -40 })
		{
			// The point 100 above centre hits no item and shows an empty name; 40 below hits one
			// and shows its name.
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2 + y);
			Press(KeyCode.Mouse0);
			Assert.Equal(y > 0 ? "" : "Sou", Text("NameTag/Name"));
		}
		// Item1 is the grid's second entry and the list starts at student 1.
		Assert.Equal(2, menu.name_tag_list_.CurrentForcusListIndex);
		Assert.True(Find("Item1/Focus").GetComponent<MeshRenderer>().enabled);

		Find("FilterL").GetComponent<NameTagFilterArrowButton>().OnTap();
		// The left filter arrow switches focus to Class and pushes the left shoulder a frame
		// later.
		Assert.Equal(NameTagListMenu.NameTagForcusOn.Class, menu.name_tag_data_.forcus_on_);
		Frames(1);
		Assert.True(VitaButtonInput.Instance().IsButtonDown(F.kLeftShoulder));
	}
}
