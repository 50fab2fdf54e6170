using UnityEngine;

namespace Scene.Map {
/// <summary>
/// A follow camera kept inside a box (min_position to max_position), for rooms the camera must not leave.
/// </summary>
public class MapCameraPositionLimitedBehaviour : MapCameraDefaultBehaviour {

	[SerializeField]
	private Vector3 min_position_ = Vector3.zero;
	public Vector3 min_position { get { return min_position_; } }

	[SerializeField]
	private Vector3 max_position_ = Vector3.zero;
	public Vector3 max_position { get { return max_position_; } }

	protected override Vector3 LimitPosition( Vector3 position ) {
		return new Vector3( Mathf.Clamp( position.x, min_position_.x, max_position_.x ),
			Mathf.Clamp( position.y, min_position_.y, max_position_.y ),
			Mathf.Clamp( position.z, min_position_.z, max_position_.z ) );
	}
}
}
