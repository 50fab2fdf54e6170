using System.Collections.Generic;
using UnityEngine;

namespace Scene.Map {
/// <summary>
/// The map's state across scenes: the player character of the loaded map, the enemies, and the switches
/// the adventure flips on each chapter start.
/// </summary>
public class MapSystem : MonoBehaviour {

	private MapPlayerCharacter player_character_ = null;
	/// <summary>The player character of the map scene now loaded (null when there is none).</summary>
	public MapPlayerCharacter player_character {
		get {
			if( player_character_ == null ) player_character_ = FindObjectOfType<MapPlayerCharacter>();
			return player_character_;
		}
	}
	/// <summary>The player character, for the scripts (which call methods only).</summary>
	public MapPlayerCharacter GetPlayerCharacter() { return player_character; }

	private List<MapEnemyCharacterBase> all_enemies_list_ = new List<MapEnemyCharacterBase>();
	public List<MapEnemyCharacterBase> all_enemies_list { get { return all_enemies_list_; } }

	// Off while an event holds the map: the player stands still and the letterbox shows.
	private bool player_character_update_ = true;
	public bool player_character_update { get { return player_character_update_; } set { player_character_update_ = value; } }

	public bool prohibit_change_character { get; set; }
	public bool seal_enemy_character_across_scene_to_player { get; set; }
	public bool flag_not_map_transitions { get; set; }

	public void SetPlayerCharacterUpdate( bool update ) { player_character_update_ = update; }
	/// <summary>Called on each chapter start; none of the map events here sets a trigger flag, so there is none to clear.</summary>
	public void ClearTriggerFlag() { }

	/// <summary>Loads the game's map scene (the one the game data names).</summary>
	public void LoadMapLevel() {
		Common common = Common.Instance();
		common.LoadLevel( common.game_data.map_scene_name );
	}

	private static MapSystem instance_ = null;
	public static MapSystem Instance() {
		if( instance_ == null )
		{
			GameObject game_object = new GameObject( "MapSystem" );
			DontDestroyOnLoad( game_object );
			instance_ = game_object.AddComponent<MapSystem>();
		}
		return instance_;
	}
}
}
