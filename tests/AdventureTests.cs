/*
 * Drives the adventure system on a loaded map and checks its effects frame by frame. Each fact
 * loads a scene description, advances time with Frames, and then reads game objects, Lua return
 * strings and the World log. Start hooks the system's script start and end events into a caller's
 * list, so the order of "start" and "end" entries records when Lua scripts begin and finish. The
 * camera, movie and pad facts load their scene themselves. The chapter fact writes a temporary
 * Chapter_98 script into streaming assets and deletes it in a finally block, so the script is gone
 * even when an assertion fails.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdventureSystem = Adventure.AdventureSystem;
using Scene.Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The adventure system and its Lua runtime, map characters from Lua, the camera, movies, pad and letterbox.</summary>
public class AdventureTests : WorldTest
{
	/// <summary>
	/// Subscribes to both events before any chapter starts, so the first StartChapter's "start" is
	/// caught. The handlers are not unsubscribed here, so each call adds another pair for the life
	/// of the system.
	/// </summary>
	static AdventureSystem Start(List<string> events)
	{
		LoadScene("AdventureMap.json");
		var adv = AdventureSystem.Instance();
		adv.script_start_event += () => events.Add("start");
		adv.script_end_event += () => events.Add("end");
		return adv;
	}

	[Fact]
	public void StartChapterResetsTheGameAndMapAndRunsTheChapterStartScript()
	{
		var events = new List<string>();
		var adv = Start(events);
		Assert.NotNull(Find("AdventureSystem/Fade").GetComponent<FadeEffect>());
		// Lua's type() sees AdventureFade as a table and MapSystem.Instance as a function, so both
		// bindings exist once the map is loaded.
		Assert.Equal("table function", Lua("return type(AdventureFade) .. ' ' .. type(MapSystem.Instance)"));
		var common = Common.Instance();
		var old = common.game_data;
		var player = MapSystem.Instance().player_character;
		// Stamina, forced movement and the one enemy are dirtied first, so the checks after
		// StartChapter prove that the reset restores each of them.
		player.stamina = 0;
		player.forced_move = true;
		Assert.Single(MapSystem.Instance().all_enemies_list);

		adv.StartChapter("01");
		// StartChapter swaps in a new game_data object rather than clearing the old one, and
		// records the chapter name in it.
		Assert.NotSame(old, common.game_data);
		Assert.Equal("01", common.game_data.chapter_name);
		Assert.Equal(player.max_stamina, player.stamina);
		Assert.False(player.forced_move);
		Assert.Empty(MapSystem.Instance().all_enemies_list);
		// One frame lets the cleared enemy objects leave the hierarchy and lets the chapter's
		// start script begin. Player updates stay off while the script runs.
		Frames(1);
		Assert.Null(Find("Enemy"));
		Assert.Equal(new[] { "start" }, events);
		Assert.True(adv.is_running);
		Assert.False(MapSystem.Instance().player_character_update);
		// Within 62 more frames the start script finishes, the end event fires and control of the
		// player is handed back.
		Frames(62);
		Assert.Equal(new[] { "start", "end" }, events);
		Assert.True(MapSystem.Instance().player_character_update);

		// On a map with no player character the reset still clears the enemies.
		UnityEngine.SceneManagement.SceneManager.LoadScene("AdventureMap");
		// Object.Destroy takes effect at the end of the frame, so Frames(1) is needed before the
		// map sees that the player is gone.
		Object.Destroy(Find("Player"));
		Frames(1);
		Assert.Single(MapSystem.Instance().all_enemies_list);
		adv.StartChapter("01");
		Assert.Empty(MapSystem.Instance().all_enemies_list);
	}

	[Fact]
	public void ScriptsLoadCallPauseAndEndAndALuaErrorDisablesTheSystem()
	{
		// A script loaded before the system exists is reported when it starts (the volume menu does this).
		HauntedLua.Instance().lua.CallLuaFunction("LoadAdventureScript", "MapObjectSavePoint", "SavePoint", ":system");
		var events = new List<string>();
		// The save-point script loaded earlier runs as soon as the system exists. It is running
		// straight after Start, stops after one frame, and by then has written the system data
		// slot.
		var adv = Start(events);
		Assert.True(adv.is_running);
		Frames(1);
		Assert.False(adv.is_running);
		Assert.NotNull(SavedGames.Instance().GetData(SaveLoadController.kSystemDataSlot));

		adv.StartChapter("01");
		// With the timer paused, the chapter script makes no progress in 90 frames, which is more
		// than the 62 it needs unpaused.
		adv.SetTimerPause(true);
		Frames(90);
		Assert.True(adv.is_running);
		adv.SetTimerPause(false);
		Frames(62);
		adv.CallScript("start");
		Assert.True(adv.is_running);
		adv.EndChapter();
		// The events list starts with an "end" because the preloaded script began before the
		// handlers were attached. After that come the chapter's start and end, then the called
		// start script and the end raised by EndChapter.
		Assert.Equal(new[] { "end", "start", "end", "start", "end" }, events);
		// After EndChapter, calling start again makes start.lua raise a Lua error. The error is
		// logged and the whole system component is disabled.
		adv.CallScript("start");
		Assert.False(adv.enabled);
		Assert.Contains(World.Log, l => l.StartsWith("CallLuaFunction() error:") && l.Contains("start.lua"));
	}

	[Fact]
	public void AChapterScriptWarpsThePlayerUnlocksABgmPlaysAMovieAndWaitsForCircleFromTheKeys()
	{
		var dir = Path.Combine(Application.streamingAssetsPath, "Lua/Adventure/Chapter_98");
		Directory.CreateDirectory(dir);
		// StartChapter("98") runs Chapter_98/start.lua. The script warps the player, sets BGM flag
		// 4, yields every frame until Circle is down, and then sets up the op movie.
		File.WriteAllText(Path.Combine(dir, "start.lua"), @"return function()
			local p = Map:GetPlayerCharacter()
			p:Warp({ x = 1, y = 0, z = 2 })
			SystemData:GetBgmFlags():Set(4, true)
			while not VitaButtonInputForLua.Instance():IsButtonDown(VitaButtonInputForLua.ButtonFlag.kCircle) do coroutine.yield() end
			PlayMovieMain.SetupToMapForLua('op', false, false)
		end");
		try
		{
			var adv = Start(new List<string>());
			adv.StartChapter("98");
			// Three frames bring the script to its wait loop, and the warp is already visible
			// while it is still running.
			Frames(3);
			Assert.Equal(new Vector3(1, 0, 2), Find("Player").transform.position);
			Assert.True(adv.is_running);
			// One mouse press reads as Circle for the Lua input, so the loop exits, the movie is
			// set up and the script ends within the same press.
			Press(KeyCode.Mouse0);
			Assert.False(adv.is_running);
			Assert.Contains("PlayFullScreenMovie " + Application.temporaryCachePath + "/moviecache.mp4", World.Log);
			LoadScene("BgmList.json");
			Frames(30);
			// Because BGM flag 4 was set, the fifth row of the BGM list shows its real title
			// instead of a hidden entry.
			Assert.Equal("Chase", Find("Songs").transform.GetChild(4).GetComponent<tk2dTextMesh>().text);
		}
		finally { Directory.Delete(dir, true); }
	}

	[Fact]
	public void MapCharacterFromLuaMovesTurnsShowsHidesAndTintsByTheBindingRules()
	{
		Start(new List<string>());
		var p = MapSystem.Instance().player_character;
		// Inside pcall, SetPosition is refused while the NavMeshAgent is on, but Warp still moves
		// the player to (1,0,2). The NaN rotation is rejected with a logged error and leaves the
		// 90° yaw in place. After that yaw, MoveFrontAgent's forward step of 1 points along +x,
		// giving (2,0,2). Calling GetPosition or GetName on the class with no instance fails with
		// a "not static" message.
		var r = Lua(@"
			local c = MapSystem.Instance():GetPlayerCharacter()
			local pos = c:GetPosition()
			c:SetNavMeshAgentEnabled(true)
			local ok, err = pcall(c.SetPosition, c, { x = 9, y = 9, z = 9 })
			c:Warp({ x = 1, y = 0, z = 2 })
			c:Rotate_Lua({ x = 0, y = 90, z = 0 })
			c:Rotate_Lua({ x = 0 / 0, y = 0, z = 0 })
			c:MoveFrontAgent({ x = 0, y = 0, z = 1 })
			c:SetForceMoveTo({ x = 3, y = 0, z = 3 }, 2)
			local hit, at = MapCharacter.NavMeshSamplePosition({ x = 1, y = 2, z = 3 }, 1, -1)
			c:SetModelColor({ r = 1, g = 0, b = 0, a = 0.5 })
			local col = c:GetModelColor()
			c:SetLayer('UI')
			local s1, e1 = pcall(MapCharacter.GetPosition)
			local s2, e2 = pcall(MapCharacter.GetName)
			c:SetVisible(false)
			return table.concat({ pos.x, tostring(ok), err, tostring(hit), at.position.z, col.r, col.g, col.a,
				c:GetLuaGameObject():GetName(), tostring(s1), e1, tostring(s2), e2 }, '|')");
		Assert.Equal("0|false|Can't use SetPosition while NavMeshAgent is enabled.|true|3|1|0|0.5|Player"
			+ "|false|GetPosition is function not static.|false|GetName is function not static.", r);
		Assert.Equal(new Vector3(2, 0, 2), p.transform.position);
		Assert.Contains("Error: Vector3 angle is NaN", World.Log);
		Assert.Equal(new Vector3(3, 0, 3), p.forced_move_to);
		Assert.Equal(2f, p.forced_move_to_power);
		// SetModelColor reaches the child mesh's material. SetLayer('UI') changes nested children
		// too, so the hand under Model/Body ends on layer 5.
		Assert.Equal(new Color(1, 0, 0, 0.5f), p.GetComponentInChildren<MeshRenderer>(true).material.color);
		Assert.Equal(5, p.transform.Find("Model/Body/Hand").gameObject.layer);
		// SetVisible(false) deactivates the model's child, removes the Shadow and Aura objects and
		// turns off the nav agent.
		Assert.False(Find("Player/Model").transform.GetChild(0).gameObject.activeSelf);
		Assert.Null(Find("Player/Shadow"));
		Assert.Null(Find("Player/Aura"));
		Assert.False(p.nav_mesh_agent.enabled);
		// Showing the player again rebuilds Aura but not BlackAura, and turns the agent back on.
		Lua("MapSystem.Instance():GetPlayerCharacter():SetVisible(true)");
		Assert.NotNull(Find("Player/Aura"));
		Assert.Null(Find("Player/BlackAura"));
		Assert.True(p.nav_mesh_agent.enabled);
	}

	[Fact]
	public void MoveCameraGoesToTheTargetOverTimeComesBackShakesAndFollows()
	{
		LoadScene("AdventureMap.json");
		var cam = Camera.main;
		var move = MoveCamera.EnabledMoveCamera();
		Assert.Same(move, cam.GetComponent<MoveCamera>());
		Assert.Same(move, MoveCamera.EnabledMoveCamera());
		var target = Find("Target");
		Vector3 home = cam.transform.position;
		// Target (8,1,6) backed off 2 along +z is (8,1,4); the box keeps x at 5 and y at 2.
		move.GoToTargetPositon(target, 0.5f, 0);
		move.GoToZoom(30, 0.5f);
		// At 60 frames a second, the 0.5 s move and zoom take 30 frames. They are under way at
		// frame 10 and done by frame 32.
		Frames(10);
		Assert.True(move.IsMoving());
		Frames(22);
		Assert.False(move.IsMoving());
		Assert.Equal(new Vector3(5, 2, 4), cam.transform.position);
		Assert.Equal(30f, cam.fieldOfView);
		move.GoToTargetRotation(target, 0.3f);
		Frames(20);
		// After the 0.3 s turn, the camera's forward axis ends about one degree off the straight
		// line to the target, not exactly on it.
		Assert.InRange(Vector3.Angle(cam.transform.forward, target.transform.position - cam.transform.position), 0.9f, 1.1f);
		move.GoBackToOriginalPositon(0.3f);
		// Durations of 0 snap rotation and zoom back at once. The 0.3 s position return finishes
		// inside 20 frames, back at the home position, identity rotation and the 60° field of
		// view.
		move.GoBackToOriginalRotation(0);
		move.GoBackToZoom(0);
		Frames(20);
		Assert.Equal(home, cam.transform.position);
		Assert.Equal(Quaternion.identity, cam.transform.rotation);
		Assert.Equal(60f, cam.fieldOfView);

		move.Shake(0.5f, 0.3f);
		Frames(5);
		// The shake moves the camera off home while it runs. It has ended by 20 frames and leaves
		// the camera exactly at home.
		Assert.True(move.IsMoving() && cam.transform.position != home);
		Frames(15);
		Assert.False(move.IsMoving());
		Assert.Equal(home, cam.transform.position);

		move.SetFollowTarget(target);
		Frames(1);
		// Following reaches the same clamped point as the timed move, but in a single frame.
		// Resetting the follow target puts the camera at (0,2,-2).
		Assert.Equal(new Vector3(5, 2, 4), cam.transform.position);
		move.ResetFollowTarget();
		Frames(1);
		Assert.Equal(new Vector3(0, 2, -2), cam.transform.position);
	}

	[Fact]
	public void MovieCopiesToTheCachePlaysThenTheFadeClosesAndTheNextSceneLoads()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("AdventureMap");
		var fade = AdventureSystem.Instance().transform.Find("Fade").GetComponent<FadeEffect>();
		fade.Fadeout();
		Frames(40);
		// Setup copies op.mp4 byte for byte to moviecache.mp4 in the temporary cache and plays
		// that copy. It names "title" as the scene to load after the movie.
		PlayMovieMain.Setup("op", "title", true, false);
		var cache = Application.temporaryCachePath + "/moviecache.mp4";
		Assert.Equal(File.ReadAllBytes(Application.streamingAssetsPath + "/Movies/op.mp4"), File.ReadAllBytes(cache));
		Assert.Contains("PlayFullScreenMovie " + cache, World.Log);
		LoadScene("PlayMovie.json");
		Frames(3);
		// Within 3 frames of PlayMovie loading, the fade is opening. It closes within 60 more
		// frames, and the title scene is active within 120 after that.
		Assert.Equal(FadeQuad.State.kFadein, fade.state);
		Assert.True(World.StepUntil(() => fade.state == FadeQuad.State.kFadeout, 60));
		Assert.True(World.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "title", 120));

		// SetupToMapForLua takes the same path but returns to the map, where Player exists again.
		PlayMovieMain.SetupToMapForLua("op", false, false);
		LoadScene("PlayMovie.json");
		Assert.True(World.StepUntil(() => Find("Player") != null, 240));
	}

	static string PadSprite(string name) { return Find("VirtualInputs/" + name).GetComponent<Image>().sprite.name; }

	[Fact]
	public void PadFollowsTheLetterboxSwapsSpritesHidesTheCircleAndTheTapButtonPushesCircle()
	{
		LoadScene("AdventureMap.json");
		var map = MapSystem.Instance();
		Common.Instance().game_data.flashlight_enable = true;
		LetterBoxScreen.Instance();
		// With the flashlight enabled, the stick is drawn in white and the flashlight sprite reads
		// on, while infinite battery is still off.
		Frames(20);
		Assert.Equal(Color.white, Find("VirtualInputs/Stick").GetComponent<Image>().color);
		Assert.Equal("FlashLightOn|InfBatteryOff", PadSprite("FlashLight") + "|" + PadSprite("InfBattery"));
		// Turning off player updates removes the whole VirtualInputs pad within 20 frames. Turning
		// them back on rebuilds it showing the current infinite-battery state.
		map.player_character_update = false;
		Frames(20);
		Assert.Null(Find("VirtualInputs"));
		map.player_character.infiniteBattery = true;
		map.player_character_update = true;
		Frames(2);
		Assert.Equal("InfBatteryOn", PadSprite("InfBattery"));
		// BarsOn starts inactive, so it is looked up through World.AllObjects. While it is active
		// the pad stays hidden, and the pad returns once it is inactive again.
		var bars = World.AllObjects().First(g => g.name == "BarsOn");
		bars.SetActive(true);
		Frames(20);
		Assert.Null(Find("VirtualInputs"));
		bars.SetActive(false);
		Frames(20);
		Assert.NotNull(Find("VirtualInputs"));

		var enabler = Find("CircleEnabler");
		enabler.SetActive(false);
		// An active CircleEnabler hides both tap inputs. Deactivating it brings one of them back
		// at once, with no frame needed.
		enabler.SetActive(true);
		Assert.Null(Find("TapToCircleButton") ?? Find("AdventureInputs"));
		enabler.SetActive(false);
		Assert.NotNull(Find("TapToCircleButton") ?? Find("AdventureInputs"));

		var tap = World.AllObjects().First(g => g.name == "TapCircle");
		tap.SetActive(true);
		Frames(1);
		// While TapCircle is active, AdventureInputs is removed. A simulated press and release on
		// TapCircle shows as Circle down on VitaButtonInput on the next frame.
		Assert.Null(Find("AdventureInputs"));
		tap.GetComponent<tk2dButton>().SimulateDown();
		tap.GetComponent<tk2dButton>().SimulateUp();
		Frames(1);
		Assert.True(VitaButtonInput.Instance().IsButtonDown(VitaButtonInput.ButtonFlag.kCircle));
		var window = AdventureSystem.Instance().messageWindow.GetComponent<MeshRenderer>();
		// A visible message window keeps TapCircle up. One frame after the window hides, TapCircle
		// is gone and AdventureInputs is back.
		window.enabled = true;
		Frames(1);
		window.enabled = false;
		Assert.NotNull(Find("TapCircle"));
		Frames(1);
		Assert.Null(Find("TapCircle"));
		Assert.NotNull(Find("AdventureInputs"));
	}
}
