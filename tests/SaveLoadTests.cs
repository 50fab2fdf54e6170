/*
 * Tests drive the save/load window through its slot rows, confirm dialog and Back button, and
 * check the results in row text, thumbnail sprites, time scale, the active scene, the system sound
 * and the log. Store fills a slot the way the save screen does, so load tests can start from saved
 * data. OpenLoadWindow builds the window in the Menu scene. Later tests cover quick resume,
 * examining map objects with circle, and the save point refilling the party.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Scene.Map;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The save and load screen, quick resume and the save point.</summary>
public class SaveLoadTests : WorldTest
{
	/// <summary>
	/// Slot n is the nth child under Content.
	/// </summary>
	static SaveDataUI_Node Node(int slot) { return Find("Content").transform.GetChild(slot).GetComponent<SaveDataUI_Node>(); }
	/// <summary>
	/// Reads the first 30 rows, so the list must hold at least that many; tests use it to see that
	/// every row locks or unlocks together.
	/// </summary>
	static Button[] Buttons() { return Enumerable.Range(0, 30).Select(i => Node(i).GetComponentInChildren<Button>()).ToArray(); }
	/// <summary>
	/// The click must report success, and two frames let the window react before the test reads it.
	/// </summary>
	static void Click(int slot) { Assert.True(Node(slot).GetComponentInChildren<Button>().Click()); Frames(2); }
	/// <summary>
	/// Reads the clip on the system's second AudioSource, or null when no clip is set.
	/// </summary>
	static string SystemClip() { return AudioSystem.Instance().GetComponents<AudioSource>()[1].clip?.name; }
	static bool ConfirmShown() { return Find("Confirm") != null; }

	/// <summary>Stores the game data in a list slot with this comment, as the save screen does.</summary>
	static void Store(int slot, string comment)
	{
		// The comment set here later chooses the row's thumbnail, as
		// RowIconsFollowTheCommentPrefix shows.
		SaveLoadController.Instance().SetSlotParam("CoprseBD", comment, "1/2/2024 3:04:05 PM");
		SystemForLua.SaveGameData(slot);
	}

	/// <summary>The load screen as the adventure menu opens it: the window made in the menu's scene, in load mode before it starts.</summary>
	static SaveLoadSceneManager OpenLoadWindow()
	{
		// The window is made while Menu is active, so a load can be seen to leave that scene.
		SceneManager.SetActive("Menu");
		var window = Instantiate("SaveLoadWindow.json").GetComponent<SaveLoadSceneManager>();
		// Load mode is set before any frame runs, and the 40 frames let the window fill its rows.
		window.SetMode(SaveLoadSceneManager.SaveLoadScene_Mode.Load);
		Frames(40);
		return window;
	}

	/// <summary>Circle with the player beside the map's save point.</summary>
	static void OpenSavePoint()
	{
		// The single frame lets the scene start before the press reaches the save point.
		LoadScene("SaveLoad.json");
		Frames(1);
		Press(KeyCode.Mouse0);
	}

	[Fact]
	public void SaveModeStopsTimeSavesFreeSlotsAtOnceAsksBeforeOverwritingAndBackRestoresTime()
	{
		// A time scale other than 1 shows that Back restores the earlier value.
		Time.timeScale = 0.5f;
		OpenSavePoint();
		Assert.Equal(0f, Time.timeScale);
		Frames(40);
		Assert.Equal(("empty", "Empty"), (Node(0).text_comment.text, Node(0).thumbnailImage.sprite.name));
		Click(0);
		Assert.Equal(("Chapter01 Kisaragi Academy Gate", "Chapter01"), (Node(0).text_comment.text, Node(0).thumbnailImage.sprite.name));
		// The date text is parsed with en-US rules and must lie within two minutes of now, which
		// ties it to this save.
		Assert.True(DateTime.TryParse(Node(0).text_date.text, new CultureInfo("en-US"), DateTimeStyles.None, out var date) && (DateTime.Now - date).TotalMinutes < 2);
		Assert.False(ConfirmShown());

		// A new chapter makes an overwrite visible: row 0 keeps the old comment until the choice
		// is confirmed.
		Common.Instance().game_data.chapter_name = "03";
		Click(0);
		Assert.Equal("Overwrite this data?", Find("Confirm/Text").GetComponent<Text>().text);
		// While the dialog is shown, every row button is locked.
		Assert.DoesNotContain(Buttons(), b => b.interactable);
		Assert.Equal("Chapter01 Kisaragi Academy Gate", Node(0).text_comment.text);
		Find("SaveLoadWindow(Clone)").GetComponent<SaveLoadSceneManager>().SetLoadConfirmChoice(true);
		Frames(2);
		Assert.Equal(("Chapter03 Kisaragi Academy Gate", "Chapter03"), (Node(0).text_comment.text, Node(0).thumbnailImage.sprite.name));
		Assert.All(Buttons(), b => Assert.True(b.interactable));

		// Back needs its closing frames to remove the window and put the time scale back to 0.5.
		Assert.True(Find("Back").GetComponent<Button>().Click());
		Frames(40);
		Assert.Null(Find("SaveLoadWindow(Clone)"));
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void LoadModeIgnoresEmptySlotsAsksBeforeLoadingAndResumesTheSavedMap()
	{
		// The data is saved with chapter 04 and then reset, so a later 04 can only come from
		// loading.
		LoadScene("SaveLoad.json");
		Common.Instance().game_data.chapter_name = "04";
		Store(1, "Chapter04 Gym");
		Common.Instance().ResetGameData();
		var window = OpenLoadWindow();

		// An empty slot in load mode opens no dialog and plays no system sound.
		Click(0);
		Assert.False(ConfirmShown());
		Assert.Null(SystemClip());
		Click(1);
		Assert.Equal("Load this data?", Find("Confirm/Text").GetComponent<Text>().text);
		// Declining plays SEBR006, closes the dialog and leaves the reset chapter 01.
		window.SetLoadConfirmChoice(false);
		Frames(2);
		Assert.Equal(("SEBR006", false, "01"), (SystemClip(), ConfirmShown(), Common.Instance().game_data.chapter_name));

		Click(1);
		window.SetLoadConfirmChoice(true);
		// The data is in place one frame after confirming, and the scene change finishes over
		// later steps once level loading ends.
		Frames(1);
		Assert.Equal("04", Common.Instance().game_data.chapter_name);
		Assert.True(World.StepUntil(() => SceneManager.GetActiveScene().name == "scl_kisaragi_gate_e" && !Common.Instance().is_level_loading));
		Assert.Null(Find("SaveLoadWindow(Clone)"));
	}

	[Fact]
	public void AFailedLoadUnlocksTheSlots()
	{
		// Deleting only the data file keeps the row filled but makes the load fail.
		Store(0, "Chapter01 Gym");
		File.Delete(Path.Combine(SavedGames.Instance().localSaveFileDirectoryPath, "Save00_savedata.bin"));
		var window = OpenLoadWindow();
		Click(0);
		window.SetLoadConfirmChoice(true);
		Frames(2);
		Assert.Contains("DataLoadFailed", World.Log);
		Assert.All(Buttons(), b => Assert.True(b.interactable));
		Assert.False(ConfirmShown());
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void RowIconsFollowTheCommentPrefix()
	{
		Store(0, "Chapter10 Gym");
		Store(1, "Ex02 Gym");
		Store(2, "SystemData");
		OpenLoadWindow();
		// Chapter plus a number gives that chapter's sprite, Ex prefixes share ChapterEX,
		// SystemData gives System, and slot 3 stays Empty.
		Assert.Equal(new[] { "Chapter10", "ChapterEX", "System", "Empty" }, Enumerable.Range(0, 4).Select(i => Node(i).thumbnailImage.sprite.name));
	}

	[Fact]
	public void QuickResumeStoresTheResumeSlotAndBringsItBack()
	{
		LoadScene("SaveLoad.json");
		var resume = Find("Menu").GetComponent<SaveLoad_Resume>();
		// With no resume save yet, the resume load fails and is logged.
		resume.ResumeLoad();
		Frames(1);
		Assert.Contains("Error: DataLoadFailed", World.Log);

		var game = Common.Instance().game_data;
		game.chapter_name = "02";
		resume.ResumeSave();
		Frames(1);
		// The resume save's slot parameters sit in Save0-10_slotparam, whose bytes hold the
		// chapter and ResumeData.
		var slotParams = SavedGames.Instance().LoadDatafile("Save0-10_slotparam");
		Assert.Contains("Chapter02 ResumeData", Encoding.UTF8.GetString(slotParams));
		Common.Instance().ResetGameData();
		// Menu is made active again, as in the load window, before the resume load brings back
		// chapter 02 and its map.
		SceneManager.SetActive("Menu");
		resume.ResumeLoad();
		Frames(1);
		Assert.Equal("02", Common.Instance().game_data.chapter_name);
		Assert.True(World.StepUntil(() => SceneManager.GetActiveScene().name == "scl_kisaragi_gate_e"));
	}

	[Fact]
	public void CircleExaminesTheMapObjectInReachWhichRunsItsAdventureScript()
	{
		LoadScene("SaveLoad.json");
		var player = Find("Player").transform;
		// At x 3 no object is in reach, so the press opens nothing; at 4.5 it is.
		player.position = new Vector3(3, 0, 0);
		Press(KeyCode.Mouse0);
		Assert.Null(Find("AdventureSystem") ?? Find("SaveLoadWindow(Clone)"));
		player.position = new Vector3(4.5f, 0, 0);
		Press(KeyCode.Mouse0);
		var adventure = Adventure.AdventureSystem.Instance();
		// The script is running right after the press and has finished within two frames.
		Assert.True(adventure.is_running);
		Frames(2);
		Assert.False(adventure.is_running);
	}

	[Fact]
	public void SavePointRefillsThePartyAndOpensTheSaveWindow()
	{
		LoadScene("SaveLoad.json");
		var game = Common.Instance().game_data;
		game.AddCharacter("Ayumi");
		game.AddCharacter("Naomi");
		// Both members and the battery start below their maxima, one member at zero life, so the
		// refill is visible.
		game.characters[0].life = 3;
		game.characters[1].life = 0;
		game.flashlight_battery = 10f;
		Frames(1);
		Press(KeyCode.Mouse0);
		Assert.All(game.characters, c => Assert.Equal(c.max_life, c.life));
		Assert.Equal(game.max_flashlight_battery, game.flashlight_battery);
		Assert.NotNull(Find("SaveLoadWindow(Clone)"));
		Assert.NotNull(Find("ProhibitVirtualPad"));
	}
}
