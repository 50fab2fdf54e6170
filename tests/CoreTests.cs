/*
 * Exercises the core services through the test world: SystemData defaults and its byte round trip,
 * a Lua call that changes the live system data, SavedGames slot files, saving game data to a slot
 * and loading it back, AudioSystem playback and volumes, and Common.LoadLevel. SaveDir is read
 * once from the SavedGames singleton and is where each save's files are looked for. A volume set
 * on AudioSystem shows in Common's system data, which several checks depend on.
 */
using System.IO;
using System.Linq;
using Haunted;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Core services: system and game data, saved games, saving and loading, audio, level loading.</summary>
public class CoreTests : WorldTest
{
	readonly string SaveDir;

	public CoreTests()
	{
		SaveDir = SavedGames.Instance().localSaveFileDirectoryPath;
	}

	[Fact]
	public void SystemDataDefaultsRoundTripAndReachAudioSystem()
	{
		var data = new SystemData();
		// Defaults in the order system, BGM, SE, voice are 75, 50, 100 and 100.
		Assert.Equal(new[] { 75, 50, 100, 100 }, new[] { data.system_volume, data.bgm_volume, data.se_volume, data.voice_volume });
		Assert.True(data.chapter_flags[0] && data.bgm_flags[0] && !data.chapter_flags[1]);
		data.system_volume = 10; data.bgm_volume = 20; data.se_volume = 30; data.voice_volume = 40;
		// Entries at high indices are set so the byte form must carry data well past the start of
		// those arrays.
		data.album_check[127] = true; data.binaural_voice_flags[447] = true;
		data.bgm_list[29] = 7;
		var loaded = new SystemData();
		// Clearing a flag that defaults to true first means the later check of bgm_flags[0] proves
		// the value came from the bytes, not the constructor.
		loaded.bgm_flags[0] = false;
		loaded.ReadBytes(data.ToBytes());
		// Equal byte forms show ReadBytes and ToBytes agree on every field, not only the ones
		// checked by name.
		Assert.Equal(data.ToBytes(), loaded.ToBytes());
		Assert.True(loaded.album_check[127] && loaded.binaural_voice_flags[447] && loaded.bgm_flags[0]);
		Assert.Equal(7, loaded.bgm_list[29]);
		var audio = AudioSystem.Instance();
		Assert.Equal(new[] { 10, 20, 30, 40 }, new[] { audio.system_volume, audio.bgm_volume, audio.se_volume, audio.voice_volume });
		// The first AudioSource carries BGM: 20 on the 0–100 scale gives 20 / 100 = 0.2.
		Assert.Equal(0.2f, audio.GetComponents<AudioSource>()[0].volume, 3);
	}

	[Fact]
	public void AFlagSetFromLuaIsSetInTheLiveSystemData()
	{
		string script = Path.Combine(DataPath, "core_flags.lua");
		File.WriteAllText(script, "function CoreSetBgmFlag(data, index) data:GetBgmFlags():Set(index, true) end");
		var lua = HauntedLua.Instance().lua;
		Assert.True(lua.DoFile(script), lua.LastErrorText);
		var system_data = Common.Instance().system_data;
		Assert.False(system_data.bgm_flags[5]);
		// The wrapper is built around Common's own system_data, so the flag set in Lua is seen on
		// that object afterwards.
		Assert.Equal(TaldaDor.MkGo.Lua.MkLua.LuaFuncCallResult.OK, lua.CallLuaFunction("CoreSetBgmFlag", new SystemDataForLua(system_data), 5));
		Assert.True(system_data.bgm_flags[5]);
	}

	[Fact]
	public void SavedGamesWritesSlotFilesAndReadsThemBack()
	{
		var saved = SavedGames.Instance();
		Assert.False(saved.IsFinishSaved());
		saved.SetSlotParam("title", "サブ", "detail");
		// Slot 3 is written as "Save03_savedata.bin" and "Save03_slotparam.bin": the slot number
		// is padded to two digits.
		Assert.True(saved.SavedGameSaveList(new byte[] { 1, 2, 3 }, 3));
		Assert.True(saved.IsFinishSaved() && saved.IsSuccessSaved() && !saved.IsFailure());
		Assert.True(File.Exists(Path.Combine(SaveDir, "Save03_savedata.bin")) && File.Exists(Path.Combine(SaveDir, "Save03_slotparam.bin")));
		Assert.Equal(new byte[] { 1, 2, 3 }, saved.LoadDatafile("Save03_savedata"));
		Assert.Equal(new byte[] { 1, 2, 3 }, saved.GetData(3));
		// Slot 4 was never written, so GetData gives null.
		Assert.Null(saved.GetData(4));
		// With the short parameters set above, the slot-parameter file is 64 + 64 + 256 + 128 =
		// 512 bytes.
		Assert.Equal(64 + 64 + 256 + 128, saved.LoadDatafile("Save03_slotparam").Length);
	}

	[Fact]
	public void GameDataSavedToASlotLoadsBackAndSystemDataStaysOffTheList()
	{
		var common = Common.Instance();
		common.game_data.chapter_name = "03";
		SceneManager.LoadScene("CoreLevel");
		Assert.True(common.game_data.AddCharacter("Ayumi") && common.game_data.AddCharacter("Naomi"));
		common.game_data.characters[1].life = 5;
		SaveLoadController.Instance().SetSlotParam("CoprseBD", "Chapter03 ResumeData", "now");
		// The save has ended when the call returns, as IsSaving is already false.
		SystemForLua.SaveGameData(5);
		Assert.False(SystemForLua.IsSaving());
		// Emptying the game data makes the restored names and fields evidence of the load.
		common.ResetGameData();
		Assert.Equal(0, common.game_data.character_count);

		var controller = SaveLoadController.Instance();
		controller.CallLoadForGameData(5);
		Assert.True(!controller.IsBusy() && controller.IsSuccessLastDataLoad());
		Assert.Equal("03", common.game_data.chapter_name);
		// The second character comes back at index 1 with its life of 5, so order and fields
		// survive.
		Assert.Equal(1, common.game_data.SearchCharacter("Naomi"));
		Assert.Equal(5, common.game_data.characters[1].life);
		Assert.Contains("Chapter03 ResumeData", System.Text.Encoding.UTF8.GetString(SavedGames.Instance().LoadDatafile("Save05_slotparam")));

		common.ResumeGameData();
		// ResumeGameData loads the level the save was made in; frames are stepped until loading
		// ends.
		Assert.True(World.StepUntil(() => !common.is_level_loading));
		Assert.Equal("CoreLevel", SceneManager.GetActiveScene().name);

		controller.CallLoadForGameData(6);
		Assert.False(controller.IsSuccessLastDataLoad());

		// Snapshot of every save file's bytes, keyed by path, taken before system data is saved.
		var before = Directory.GetFiles(SaveDir).ToDictionary(f => f, File.ReadAllBytes);
		common.system_data.bgm_volume = 33;
		SystemForLua.SaveSystemData();
		// Matches names that start with "Save0", then one digit or 10 to 29, then an underscore,
		// such as "Save05_slotparam.bin".
		var list_slot = new System.Text.RegularExpressions.Regex("^Save0([0-9]|[12][0-9])_");
		// The new system-data file must not match the slot pattern, or the dictionary lookup below
		// throws.
		Assert.True(Directory.GetFiles(SaveDir).Length > before.Count);
		foreach (var f in Directory.GetFiles(SaveDir).Where(f => list_slot.IsMatch(Path.GetFileName(f))))
			Assert.Equal(before[f], File.ReadAllBytes(f));
		// A Common made afresh, as at start, reads the stored system data.
		Object.DestroyImmediate(GameObject.Find("Common"));
		Assert.Equal(33, Common.Instance().system_data.bgm_volume);
	}

	[Fact]
	public void AudioPlaysSystemSoundsBgmAndVoiceAtTheStoredVolumes()
	{
		var audio = AudioSystem.Instance();
		var sources = audio.GetComponents<AudioSource>();
		audio.PlaySystem(AudioSystem.SystemClip.kDecide);
		Assert.Equal("SEBR005", sources[1].clip.name);
		Assert.True(sources[1].isPlaying);

		// BGM loops by default: 60 frames is two lengths of a 0.5 s clip at 60 frames a second,
		// and it still plays.
		audio.PlayBgm(AudioClip.Create("loop", 0.5f));
		Frames(60);
		Assert.True(audio.IsPlayingBgm());
		// Without looping the 0.5 s clip lasts 30 frames: still playing after 29, stopped after
		// 31.
		audio.PlayBgm(AudioClip.Create("once", 0.5f), false);
		Frames(29);
		Assert.True(audio.IsPlayingBgm());
		Frames(2);
		Assert.False(audio.IsPlayingBgm());

		audio.PlayVoice(AudioClip.Create("voice", 2f));
		Frames(30);
		Assert.True(audio.IsPlayingVoice());
		// 30 frames at 60 a second gives 0.5 s of voice played.
		Assert.Equal(0.5f, audio.getVoicePlayTime(), 2);
		audio.StopVoice();
		Assert.False(audio.IsPlayingVoice());

		// Volumes set on AudioSystem reach Common's data and the sources: voice on source 2 at 60
		// / 100 = 0.6, system sounds on source 1 at 0.
		audio.voice_volume = 60;
		audio.system_volume = 0;
		Assert.Equal(60, Common.Instance().system_data.voice_volume);
		Assert.Equal(0, Common.Instance().system_data.system_volume);
		Assert.Equal(0.6f, sources[2].volume, 3);
		Assert.Equal(0f, sources[1].volume);
	}

	[Fact]
	public void LoadLevelFadesOutLoadsAndFadesIn()
	{
		var common = Common.Instance();
		Assert.False(common.is_level_loading);
		common.LoadLevel("CoreLevel");
		Frames(10);
		// Ten frames in, the fade runs and the old scene is still active.
		Assert.True(common.is_level_load_fading && common.is_level_loading);
		Assert.NotEqual("CoreLevel", SceneManager.GetActiveScene().name);
		// Fade out, load and fade in end within 120 frames.
		Assert.True(World.StepUntil(() => !common.is_level_loading, 120));
		Assert.Equal("CoreLevel", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("CoreMarker"));
	}
}
