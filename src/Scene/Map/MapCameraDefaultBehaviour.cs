using UnityEngine;

namespace Scene.Map {
/// <summary>
/// The map camera's follow: after everything has moved, it keeps camera_distance back from its target
/// along its own facing.
/// </summary>
public class MapCameraDefaultBehaviour : MonoBehaviour {

	[SerializeField]
	protected float camera_distance_ = 3.0f;
	public float camera_distance { get { return camera_distance_; } }

	[SerializeField]
	private GameObject target_object_ = null;

	public void SetTargetObject( GameObject target_object ) {
		target_object_ = target_object;
	}

	private void LateUpdate() {
		if( target_object_ == null ) return;
		transform.position = LimitPosition( target_object_.transform.position - transform.forward * camera_distance_ );
	}

	protected virtual Vector3 LimitPosition( Vector3 position ) { return position; }
}
}
