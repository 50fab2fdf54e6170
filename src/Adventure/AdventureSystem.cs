/*
 * Drives an adventure scripting layer from Unity by forwarding game events to named Lua functions
 * on a shared interpreter. Instance() lazily spawns a persistent prefab, then Initialize registers
 * the binding classes and runs the Lua initializer. LoadScript and CallScript only act after that
 * has happened. Each frame Update passes the frame time to Lua, and every call's status goes
 * through one checker that logs the error text and can switch the component off, which halts those
 * per-frame calls. Lua reports script validity back through AdventureSystemForLua, and OnSetScript
 * turns changes in that validity into start and end events.
 */
using System;
using TaldaDor.MkGo.Lua;
using UnityEngine;

namespace Adventure
{
	public class AdventureSystem : MonoBehaviour
	{
		/// <summary>
		/// Raised by OnSetScript only when the running state flips from false to true;
		/// script_end_event is raised on the reverse flip.
		/// </summary>
		public event Action script_start_event;
		public event Action script_end_event;
	
		private bool initialized_ = false;
		private MkLua lua_ = null;
		public MkLua lua {
			get { return lua_; }
		}

		private bool is_running_ = false;
		public bool is_running {
			get { return is_running_; }
		}

		[SerializeField]
		private tk2dFontData font_ = null;
		public tk2dFontData font {
			get { return font_; }
		}

		[SerializeField]
		private GameObject message_log_ = null;
		public GameObject message_log {
			get { return message_log_; }
		}

		public GameObject messageWindow;

		private void Start()
		{			
		}

		private void Update()
		{
			// Runs every frame while the component is enabled; a failed call disables it, so
			// updates stop until something enables it again.
			MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("UpdateAdventure", Time.deltaTime);
			CheckCallLuaFunctionResult(result, false);
		}

		public void LoadScript(params object[] args)
		{
			// Calls made before Initialize are dropped without being queued.
			if (initialized_)
			{
				MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("LoadAdventureScript", args);
				CheckCallLuaFunctionResult(result, false);
			}
		}

		public void CallScript(params object[] args)
		{
			if (initialized_)
			{
				MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("CallAdventureScript", args);
				CheckCallLuaFunctionResult(result, false);
			}
		}

		public void StartChapter(string chapter_name)
		{
			// Order matters here: game data is reset and rebound to Lua before the chapter name is
			// written, map state is cleared, the chapter-wide script runs, and only then does the
			// start script load. For example, a name of "B" loads "Chapter_B/start".
			Common common = Common.Instance();
			common.ResetGameData();

			MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("BindDataInstance");
			CheckCallLuaFunctionResult(result, false);

			Haunted.GameData game_data = common.game_data;
			game_data.chapter_name = chapter_name;

			ResetOnChapterStartOrLoad();

			CallChapterScript();

			LoadScript("Chapter_" + chapter_name + "/start");
		}

		public void CallChapterScript()
		{
			MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("CallAdventureChapterScript", "Chapter_" + Common.Instance().game_data.chapter_name + "/");
			// Passes true, so a failure here is logged but the component stays enabled, unlike the
			// other calls.
			CheckCallLuaFunctionResult(result, true);
		}

		public void EndChapter()
		{
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("EndChapter");
            CheckCallLuaFunctionResult(result, false);
		}

		/// <summary>
		/// Returns map and player state to the defaults shared by chapter start and loading:
		/// trigger flags are cleared, character switching and running are allowed, stamina is
		/// refilled and any forced movement is cancelled.
		/// </summary>
		public void ResetOnChapterStartOrLoad()
		{
			Scene.Map.MapSystem map_system = Scene.Map.MapSystem.Instance();
			map_system.ClearTriggerFlag();
			map_system.prohibit_change_character = false;

			Scene.Map.MapPlayerCharacter player_character = map_system.player_character;
			// The player character may not exist yet, so its fields are only reset when it is
			// present.
			if (player_character != null)
			{
				player_character.prohibit_run = false;
				player_character.stamina = player_character.max_stamina;
				player_character.forced_move = false;
				player_character.forced_move_to = Vector3.zero;
				player_character.forced_move_to_power = 0;
				player_character.forced_move_vector = Vector3.zero;
			}

			// map_systemに登録されている敵を削除
			foreach (Scene.Map.MapEnemyCharacterBase enemy in map_system.all_enemies_list)
			{
				enemy.Destroy(false);
			}
			// Each enemy is destroyed first, and the list is then emptied so that no destroyed
			// entry stays registered.
			map_system.all_enemies_list.Clear();

			map_system.seal_enemy_character_across_scene_to_player = true;
			map_system.flag_not_map_transitions = false;

			// BGMを止める
			AudioSystemForLua.StopBgm();
		}

		public void SetTimerPause( bool pause )
		{
			MkLua.LuaFuncCallResult result = lua_.CallLuaFunction( "SetAdventureTimerPause", pause );
			CheckCallLuaFunctionResult( result, false );	
		}

		public void OnSetScript(bool is_vaild_script)
		{
			// Repeated reports of the same state are ignored, so each event fires once per
			// transition.
			if (is_running_ != is_vaild_script)
			{
				is_running_ = is_vaild_script;
				if (is_running_)
				{
					if (script_start_event != null)
					{
						script_start_event();
					}
				}
				else
				{
					if (script_end_event != null)
					{
						script_end_event();
					}
				}
			}
		}

		private static AdventureSystem instance_ = null;
		public static AdventureSystem Instance()
		{
			// The first call builds the object and later calls return the cached component.
			// DontDestroyOnLoad keeps it, and its Lua bindings, alive across scene loads.
			if (instance_ == null)
			{
				GameObject prefab = Resources.Load("Prefabs/AdventureSystem") as GameObject;
				GameObject game_object = GameObject.Instantiate(prefab) as GameObject;
				game_object.name = prefab.name;
				DontDestroyOnLoad(game_object);
				instance_ = game_object.GetComponent<AdventureSystem>();
				instance_.Initialize();
			}
			return instance_;
		}

		private void Initialize()
		{
			// This is set before registration, so the flag is true even if the Lua initializer
			// then fails.
			initialized_ = true;

			// Luaのインスタンス取得
			lua_ = HauntedLua.Instance().lua;

			// Luaのクラスを登録
			lua_.Require<LuaBind_AdventureSystem>();
			lua_.Require<LuaBind_AdventureTransformObject>();
			lua_.Require<LuaBind_AdventureTextObject>();
			lua_.Require<LuaBind_AdventureImageObject>();
			lua_.Require<LuaBind_AdventureChoiceWindow>();
			lua_.Require<LuaBind_AdventureEffectObject>();
			lua_.Require<LuaBind_AdventureBustUpObject>();
			lua_.Require<LuaBind_AdventurePrefabObject>();
			lua_.Require<LuaBind_AdventureAnimationObject>();
			lua_.Require<LuaBind_AdventureCameraObject>();
			lua_.Require<LuaBind_AdventureFade>();
			lua_.Require<LuaBind_AdventureBlind>();
			lua_.Require<LuaBind_NavMeshObstacle>();
			lua_.Require<LuaBind_MirrorReflection>();
			lua_.Require<LuaBind_MoveCamera>();
			lua_.Require<LuaBind_RadialBlur>();
			lua_.Require<LuaBind_TwirlEffectFilter>();
			lua_.Require<LuaBind_MapSystem>();
			lua_.Require<LuaBind_MapCharacter>();
			lua_.Require<LuaBind_MapPlayerCharacter>();
			lua_.Require<LuaBind_MapNpc>();
			lua_.Require<LuaBind_MapDoor>();
			lua_.Require<LuaBind_MapSwitchAnimation>();
			lua_.Require<LuaBind_MapEnemy>();
			lua_.Require<LuaBind_MapTrapEnemy>();
			lua_.Require<LuaBind_AdventureChildGameObject>();

			// 初期化Lua関数の呼び出し
			MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("InitializeAdventure");
			CheckCallLuaFunctionResult(result, false);
		}

		private bool CheckCallLuaFunctionResult(MkLua.LuaFuncCallResult result, bool on_error_enable)
		{
			// Returns true only for OK. On failure it sets enabled to on_error_enable, so false
			// stops Update and true keeps the component running.
			bool is_ok = (result == MkLua.LuaFuncCallResult.OK);
			if (!is_ok)
			{
				Debug.Log("CallLuaFunction() error:" + lua_.LastErrorText);
				enabled = on_error_enable;
			}
			return is_ok;
		}
	}

	public class AdventureSystemForLua
	{
		private AdventureSystem adventure_system_;
		/// <summary>
		/// Private constructor: wrappers come only from Instance(), and each call makes a new one
		/// around the shared AdventureSystem.
		/// </summary>
		private AdventureSystemForLua(AdventureSystem adventure_system)
		{
			adventure_system_ = adventure_system;
		}

		public void OnSetScript(bool is_vaild_script)
		{
			adventure_system_.OnSetScript(is_vaild_script);
		}

		public static AdventureSystemForLua Instance()
		{
			return new AdventureSystemForLua(AdventureSystem.Instance());
		}
	}
}
