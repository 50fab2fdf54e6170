using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scene.Map {
/// <summary>
/// The character the player walks: stamina for running, the infinite-battery item, a forced move
/// that keeps it moving while the map holds the player (player_character_update off), and circle
/// to examine the map object in reach. Its scene is the game's map scene.
/// </summary>
public class MapPlayerCharacter : MapCharacterForLua {

	[SerializeField]
	private float max_stamina_ = 100.0f;
	public float max_stamina { get { return max_stamina_; } }

	private float stamina_ = 100.0f;
	public float stamina { get { return stamina_; } set { stamina_ = Mathf.Clamp( value, 0.0f, max_stamina_ ); } }

	private bool prohibit_run_ = false;
	public bool prohibit_run { get { return prohibit_run_; } set { prohibit_run_ = value; } }

	private bool forced_move_ = false;
	public bool forced_move { get { return forced_move_; } set { forced_move_ = value; } }

	[SerializeField]
	private bool infiniteBattery_ = false;
	public bool infiniteBattery { get { return infiniteBattery_; } set { infiniteBattery_ = value; } }

	// How near a map object must be to be examined.
	[SerializeField]
	private float examine_reach_ = 1.0f;

	protected override void Awake() {
		base.Awake();
		stamina_ = max_stamina_;
		// Going back to the map, a save and a movie back to the map return to this scene.
		Common.Instance().game_data.map_scene_name = SceneManager.GetActiveScene().name;
	}

	protected override void Update() {
		bool update = MapSystem.Instance().player_character_update;
		// Circle examines while the player may act and the game is not paused (a save window stops time).
		if( update && Time.timeScale > 0.0f && VitaButtonInput.Instance().IsButtonDown( VitaButtonInput.ButtonFlag.kCircle ) ) Examine();
		// An event holds the player still, unless it is forced to move.
		if( !forced_move_ && !update ) return;
		base.Update();
	}

	/// <summary>Examines the nearest map object within reach; nothing happens with none.</summary>
	private void Examine() {
		MapObjectTarget nearest = null;
		float nearest_distance = examine_reach_;
		foreach( MapObjectTarget target in FindObjectsOfType<MapObjectTarget>() ) {
			float distance = ( target.transform.position - transform.position ).magnitude;
			if( distance <= nearest_distance ) { nearest = target; nearest_distance = distance; }
		}
		if( nearest != null ) nearest.CallScript( Adventure.AdventureSystem.Instance() );
	}
}
}
