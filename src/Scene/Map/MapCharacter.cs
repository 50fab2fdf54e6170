using System.Collections.Generic;
using UnityEngine;

namespace Scene.Map {
/// <summary>
/// A character on the map: its NavMeshAgent, animators, model with shadow and auras, visibility,
/// the move vectors scripts set, face and model colour. Update moves it by those vectors.
/// </summary>
public class MapCharacter : MonoBehaviour {

	[SerializeField]
	private NavMeshAgent nav_mesh_agent_ = null;
	public NavMeshAgent nav_mesh_agent { get { return nav_mesh_agent_; } }

	// animator_ plays the motions; character_animator_ drives the whole character (Lua switches it on and off).
	[SerializeField]
	protected Animator animator_ = null;
	[SerializeField]
	protected Animator character_animator_ = null;

	[SerializeField]
	protected GameObject model_object_ = null;
	[SerializeField]
	protected GameObject shadow_ = null;
	[SerializeField]
	protected GameObject aura_ = null;
	[SerializeField]
	protected GameObject black_aura_ = null;
	[SerializeField]
	protected bool aura_visible_ = false;
	[SerializeField]
	protected bool black_aura_visible_ = false;

	protected bool visible_ = true;
	protected bool prev_visible_ = true;

	// Units per second: move_vector_ is the character's own walk, forced_move_vector_ a push from
	// outside; forced_move_to_ pulls it toward a point at forced_move_to_power_ units per second.
	private Vector3 move_vector_ = Vector3.zero;
	public Vector3 move_vector { get { return move_vector_; } set { move_vector_ = value; } }
	private Vector3 forced_move_vector_ = Vector3.zero;
	public Vector3 forced_move_vector { get { return forced_move_vector_; } set { forced_move_vector_ = value; } }
	private Vector3 forced_move_to_ = Vector3.zero;
	public Vector3 forced_move_to { get { return forced_move_to_; } set { forced_move_to_ = value; } }
	private float forced_move_to_power_ = 0.0f;
	public float forced_move_to_power { get { return forced_move_to_power_; } set { forced_move_to_power_ = value; } }

	// While bound the character does not move by its vectors.
	private bool binding_move_ = false;
	public bool binding_move { get { return binding_move_; } set { binding_move_ = value; } }

	private Color model_color_ = Color.white;

	protected virtual void Awake() {
		if( nav_mesh_agent_ == null ) nav_mesh_agent_ = GetComponent<NavMeshAgent>();
		if( animator_ == null && model_object_ != null ) animator_ = model_object_.GetComponentInChildren<Animator>();
	}

	protected virtual void Update() {
		if( binding_move_ ) return;

		Vector3 step = ( move_vector_ + forced_move_vector_ ) * Time.deltaTime;
		if( forced_move_to_power_ > 0.0f )
		{
			step += Vector3.ClampMagnitude( forced_move_to_ - transform.position, forced_move_to_power_ * Time.deltaTime );
		}
		if( step == Vector3.zero ) return;

		if( nav_mesh_agent_ && nav_mesh_agent_.enabled )	nav_mesh_agent_.Move( step );
		else												transform.position += step;
	}

	/// <summary>The face index goes to the motion animator's "face" parameter.</summary>
	protected void SetFace( int index ) {
		if( animator_ ) animator_.SetInteger( "face", index );
	}

	protected Color GetModelColor() { return model_color_; }

	/// <summary>Tints every renderer of the model.</summary>
	protected void SetModelColor( Color color ) {
		model_color_ = color;
		if( model_object_ == null ) return;
		foreach( Renderer r in model_object_.GetComponentsInChildren<Renderer>( true ) )
		{
			r.material.color = color;
		}
	}

	/// <summary>Holds obj at the model's child on path (a hand, say), or at the model itself for an empty path.</summary>
	protected void SetModelChildObject( string path, GameObject obj ) {
		if( model_object_ == null || obj == null ) return;
		Transform parent = string.IsNullOrEmpty( path ) ? model_object_.transform : model_object_.transform.Find( path );
		if( parent == null )
		{
			Debug.LogWarning( "SetModelChildObject: no " + path + " in " + name );
			return;
		}
		obj.transform.SetParent( parent, false );
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
	}
}
}
