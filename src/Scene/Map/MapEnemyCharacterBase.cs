using UnityEngine;

namespace Scene.Map {
/// <summary>
/// Base of the enemies: each one enters MapSystem's list when it wakes.
/// </summary>
public class MapEnemyCharacterBase : MapCharacterForLua {

	protected override void Awake() {
		base.Awake();
		MapSystem.Instance().all_enemies_list.Add( this );
	}

	/// <summary>
	/// Removes the enemy from the map. With remove_from_list false it stays in MapSystem's list, for a
	/// caller walking that list that clears it afterwards.
	/// </summary>
	public void Destroy( bool remove_from_list ) {
		if( remove_from_list ) MapSystem.Instance().all_enemies_list.Remove( this );
		Object.Destroy( gameObject );
	}
}
}
