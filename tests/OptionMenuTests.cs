/*
 * Tests the option menu scene, its help window, the volume screen with its reset and confirm
 * dialogs, and leaving the name-tag list. MoveSelectionMenuItem.SelectedIndex and
 * OptionMenu.open_option_by_ are static, so the constructor resets them for each test. Volumes
 * turns the volume screen into one string: per row, the digits shown by its sprites and its
 * progress bar as a percentage, then after a slash the four AudioSystem volumes, so screen and
 * stored values are checked together. Most tests wait 40 frames for the menu to slide in before
 * pressing.
 */
using System.Linq;
using Scene.OptionMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The option menu, its help window, and the volume setting with its reset and save dialogs.</summary>
public class OptionMenuTests : WorldTest
{
	/// <summary>
	/// Path prefix of the four volume rows.
	/// </summary>
	const string G = "VolumeSettingScreen/Parent/VolumeSettingMenuGroup/";

	public OptionMenuTests()
	{
		MoveSelectionMenuItem.SelectedIndex = 0;
		OptionMenu.open_option_by_ = "Menu";
	}

	static OptionMenu Menu() { return Find("OptionMenu").GetComponent<OptionMenu>(); }
	static bool Sliding() { return Find("OptionMenu").GetComponent<ScreenMenuSlider>().IsTransiting; }
	static string Label(string path) { return Find(path).GetComponent<tk2dTextMesh>().text; }
	static void Leaves(string scene) { Assert.True(World.StepUntil(() => SceneManager.GetActiveScene().name == scene, 300)); }
	static AudioSystem Audio() { return AudioSystem.Instance(); }
	static string Volumes()
	{
		var a = Audio();
		// Rows run BGM, system, SE, voice; absent digit objects are skipped and "volume_" is cut
		// from each sprite name, so BGM at 7 reads "7:7".
		return string.Join(" ", new[] { "BGM", "System", "SE", "Voice" }.Select(row =>
			string.Concat(new[] { 1, 2, 3 }.Select(k => Find(G + row + "/D" + k)).Where(d => d != null)
				.Select(d => d.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name.Replace("volume_", "")))
			+ ":" + Mathf.RoundToInt(Find(G + row).GetComponent<tk2dUIProgressBar>().Value * 100)))
			+ " / " + a.bgm_volume + " " + a.system_volume + " " + a.se_volume + " " + a.voice_volume;
	}

	[Fact]
	public void OptionMenuLabelsFromTheTableThenDownAndCircleLoadNameTagList()
	{
		LoadScene("OptionMenu.json");
		// The labels are the option table's entries 1 to its length, in order.
		using (var table = HauntedLua.Instance().GetTable("Database.StringTable.option"))
			Assert.Equal(Enumerable.Range(1, table.GetLength()).Select(table.GetString),
				Find("OptionMenu").GetComponent<MoveSelectionMenuItem>().menu_item_.Select(i => i.message_));
		// Circle during the slide-in is ignored.
		Press(KeyCode.Mouse0);
		Assert.False(Menu().isPressedCircle);
		Frames(40);
		Assert.False(Sliding());
		// Up wraps to the achievement list: circle there shows the achievements and slides nothing out.
		Press(KeyCode.W);
		Press(KeyCode.Mouse0);
		Assert.Contains(World.Log, l => l.Contains("achievements UI"));
		Assert.False(Sliding());
		Press(KeyCode.S);
		Press(KeyCode.S);
		// Down twice from the achievement entry, the last, wraps to 0 and reaches 1, whose text
		// the message shows.
		Assert.Equal(Menu().GetComponent<MoveSelectionMenuItem>().menu_item_[1].message_, Label("OptionMenu/parent/Message"));
		Press(KeyCode.Mouse0);
		Leaves("NameTagList");
	}

	[Theory]
	[InlineData("title", false)]
	[InlineData("Menu", true)]
	public void CrossGoesBackToTheOpenerStoppingTheMusicOnlyForTitle(string from, bool playing)
	{
		// The opener decides where cross returns; for "title" the music is stopped.
		OptionMenu.open_option_by_ = from;
		LoadScene("OptionMenu.json");
		Frames(40);
		Press(KeyCode.S);
		Audio().PlayBgm(Resources.Load<AudioClip>("Audio/SYSTEM/SEBR001"));
		Press(KeyCode.Keypad5);
		Assert.Equal(playing, Audio().IsPlayingBgm());
		// Cross resets the selection to 0 even after moving down.
		Assert.Equal(0, MoveSelectionMenuItem.SelectedIndex);
		Leaves(from);
	}

	[Fact]
	public void AFirstTapOnARowFocusesItASecondConfirms()
	{
		LoadScene("OptionMenu.json");
		Frames(40);
		Tap("OptionMenu/parent/Menu/btnNameTagList");
		// The first tap moves the selection to 1 and lights its sprite without confirming.
		Assert.Equal(1, MoveSelectionMenuItem.SelectedIndex);
		Assert.Equal("nametag_on", Sprite("OptionMenu/parent/Menu/btnNameTagList"));
		Assert.False(Menu().isPressedCircle);
		Tap("OptionMenu/parent/Menu/btnNameTagList");
		Leaves("NameTagList");
	}

	[Fact]
	public void OptionMenuIgnoresButtonsWhileALevelFadesOrTheBackupWindowIsOpen()
	{
		LoadScene("OptionMenu.json");
		Frames(40);
		// With the backup window flagged open, circle and cross do nothing.
		Menu().backupWindowIsOn = true;
		Press(KeyCode.Mouse0);
		Press(KeyCode.Keypad5);
		Assert.False(Menu().isPressedCircle || Sliding());
		Menu().backupWindowIsOn = false;
		// A level load in progress blocks input too.
		Common.Instance().LoadLevel("OptionMenu");
		Press(KeyCode.Mouse0);
		Assert.False(Menu().isPressedCircle || Sliding());
	}

	[Fact]
	public void HelpWindowFadesInAndItsBackButtonClosesItGivingTheMenuItsInputBack()
	{
		LoadScene("OptionMenu.json");
		Frames(40);
		Tap("HelpButton");
		var black = Find("HelpWindow(Clone)/Black").GetComponent<UnityEngine.UI.Image>();
		// The items appear only after the fade; then the black image is clear and no longer
		// catches raycasts.
		Assert.Null(Find("HelpWindow(Clone)/Items"));
		Frames(40);
		Assert.True(Find("HelpWindow(Clone)/Items") != null && !black.raycastTarget && black.color.a == 0);
		Press(KeyCode.Mouse0);
		// Circle goes to the help window, not the menu.
		Assert.False(Menu().isPressedCircle);
		Assert.True(Find("HelpWindow(Clone)/Items/Back").GetComponent<UnityEngine.UI.Button>().Click());
		// Back plays its sound on source 1; the window is destroyed within 60 frames, and then
		// circle reaches the menu again.
		Assert.Equal("SEBR006", Audio().GetComponents<AudioSource>()[1].clip.name);
		Assert.True(World.StepUntil(() => Find("HelpWindow(Clone)") == null, 60));
		Press(KeyCode.Mouse0);
		Assert.True(Menu().isPressedCircle);
	}

	[Fact]
	public void VolumesShowStepByOneSnapToFivesOnALongPressAndFollowTheSlider()
	{
		var data = Common.Instance().system_data;
		// Start values cover one digit, three digits and zero.
		data.bgm_volume = 7; data.system_volume = 100; data.se_volume = 0; data.voice_volume = 40;
		LoadScene("OptionVolume.json");
		Frames(40);
		Assert.Equal("7:7 100:100 0:0 40:40 / 7 100 0 40", Volumes());
		Press(KeyCode.D);
		Press(KeyCode.D);
		Press(KeyCode.A);
		// 7 + 1 + 1 − 1 = 8, on screen and in AudioSystem.
		Assert.Equal("8:8 100:100 0:0 40:40 / 8 100 0 40", Volumes());
		// 9 on the press; held, 10 on the first step of the long press, then 15 and 20.
		Press(KeyCode.D, 45);
		Assert.Equal("20:20 100:100 0:0 40:40 / 20 100 0 40", Volumes());
		// Down twice reaches the SE row, and right raises it from 0 to 1.
		Press(KeyCode.S);
		Press(KeyCode.S);
		Press(KeyCode.D);
		// Moving the BGM slider to 0.33 sets BGM to 33.
		Find(G + "BGM/Canvas/Slider").GetComponent<UnityEngine.UI.Slider>().value = 0.33f;
		Assert.Equal("33:33 100:100 1:1 40:40 / 33 100 1 40", Volumes());
	}

	[Fact]
	public void StartOpensTheResetDialogCircleResetsCrossKeepsThenCrossWithNoChangeLeaves()
	{
		LoadScene("OptionVolume.json");
		Frames(40);
		// Right raises BGM from its default 50 to 51.
		Press(KeyCode.D);
		var canvas = Find(G + "SE/Canvas").GetComponent<Canvas>();
		// Start opens the reset dialog, hides the SE row's canvas and shows its question.
		Press(KeyCode.KeypadPeriod);
		Assert.False(canvas.enabled);
		Assert.Equal("Reset every volume to its default?", Label("VolumeSettingScreen/Parent/Message/Text"));
		Press(KeyCode.D);
		// Cross closes the dialog keeping 51.
		Press(KeyCode.Keypad5);
		Frames(10);
		Assert.True(Find("ResetDialog(Clone)") == null && canvas.enabled);
		Assert.StartsWith("51:51", Volumes());
		Press(KeyCode.KeypadPeriod);
		// Circle resets BGM, system, SE and voice to 50, 75, 100 and 100.
		Press(KeyCode.Mouse0);
		Frames(10);
		Assert.Null(Find("ResetDialog(Clone)"));
		Assert.Equal("50:50 75:75 100:100 100:100 / 50 75 100 100", Volumes());
		// The stored volumes are the defaults: no change, so cross leaves at once.
		Press(KeyCode.Keypad5);
		Assert.Null(Find("ConfirmDialog(Clone)"));
		Leaves("OptionMenu");
		Assert.NotNull(Find("OptionMenu"));
	}

	[Fact]
	public void NameTagFilterArrowStepsItsFilterNarrowingTheListThenCrossGoesBackToTheOptionMenu()
	{
		LoadScene("NameTagList.json");
		Frames(1);
		// Class steps back from every student to the last class, B: Ren and Sou.
		Find("FilterL").GetComponent<NameTagFilterArrowButton>().OnTap();
		Frames(1);
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
		Press(KeyCode.Mouse0);
		Assert.Equal("Sou", Text("NameTag/Name"));
		Press(KeyCode.Keypad5);
		Leaves("OptionMenu");
		Assert.NotNull(Find("OptionMenu"));
	}

	[Theory]
	[InlineData(KeyCode.Mouse0, 51)]
	[InlineData(KeyCode.Keypad5, 50)]
	public void SaveDialogCircleStoresTheVolumesCrossRestoresThemBothLeave(KeyCode key, int bgm)
	{
		LoadScene("OptionVolume.json");
		Frames(40);
		Press(KeyCode.D);
		// With BGM changed, cross opens the confirm dialog instead of leaving.
		Press(KeyCode.Keypad5);
		Assert.NotNull(Find("ConfirmDialog(Clone)"));
		Press(key);
		Leaves("OptionMenu");
		Assert.Equal(bgm, Audio().bgm_volume);
		// A Common made afresh, as at start, reads the stored system data.
		Object.DestroyImmediate(GameObject.Find("Common"));
		Assert.Equal(bgm, Common.Instance().system_data.bgm_volume);
	}
}
