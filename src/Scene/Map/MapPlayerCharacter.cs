using UnityEngine;

namespace Scene.Map {
/// <summary>
/// The character the player walks: stamina for running, the infinite-battery item, and a forced move
/// that keeps it moving while the map holds the player (player_character_update off).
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

	protected override void Awake() {
		base.Awake();
		stamina_ = max_stamina_;
	}

	protected override void Update() {
		// An event holds the player still, unless it is forced to move.
		if( !forced_move_ && !MapSystem.Instance().player_character_update ) return;
		base.Update();
	}
}
}
