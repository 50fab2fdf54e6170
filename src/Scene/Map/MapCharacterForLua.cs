/*
 * Lets Lua scripts drive a map character. Each static function marked MkLuaDynamicBind is called
 * with the character's Lua table as argument 1. It reads that table's "this" field to get back the
 * C# object, reads vectors or numbers from the later stack slots, and pushes any results. Movement
 * calls either store vectors into fields inherited from MapCharacter or act on the NavMeshAgent
 * directly, so whether the agent is enabled decides which calls are allowed and what they do.
 * Plain instance methods handle visibility, animator state, layers and agent settings. EnemyParam
 * is a separate serializable set of enemy tuning values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniLua;
using Adventure;
using TaldaDor.MkGo.Lua;

namespace Scene.Map {
public class MapCharacterForLua : MapCharacter {

	public GameObject GetGameObject() { return gameObject; }

	[MkLuaDynamicBind]
	public static int GetLuaGameObject( ILuaState lua ) {
		// With Lua's ':' call syntax the object table arrives as argument 1; a '.' call with a
		// vector or nothing first fails this check and raises a Lua error instead.
		if( !lua.IsTable(1) ) return lua.L_Error("GetLuaGameObject is function not static.");
		lua.GetField( 1, "this" );
		// The "this" field is cast with 'as', so anything that is not a MapCharacterForLua becomes
		// null here.
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		LuaBind_MkLuaGameObject.PushInstance( lua, new MkLuaGameObject( character.gameObject ) );
		return 1;
	}

	[MkLuaDynamicBind]
	public static int GetPosition( ILuaState lua ) {
		if( !lua.IsTable(1) ) return lua.L_Error("GetPosition is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		// Clearing the whole stack leaves the pushed vector as the only value, matching the single
		// result returned.
		lua.SetTop( 0 );
		Adventure.Vector3.Push( lua, character.transform.position );
		return 1;
	}
	[MkLuaDynamicBind]
	public static int SetPosition( ILuaState lua ) {
		if( !lua.IsTable(1) ) return lua.L_Error("SetPosition is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		// Index 2 is absolute, so dropping the fetched "this" value does not move the position
		// argument.
		lua.Pop( 1 );

		// Direct transform writes are refused while the agent is enabled; Warp is the function
		// that moves the character through the agent.
		if( character.nav_mesh_agent.enabled )
		{
			return lua.L_Error("Can't use SetPosition while NavMeshAgent is enabled.");
		}

		character.transform.position = Adventure.Vector3.Get( lua, 2 );
		lua.SetTop( 0 );
		return 0;
	}

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("MoveAgent")]
	public static int MoveAgent_Lua( ILuaState lua )
	{
		if( !lua.IsTable(1) ) return lua.L_Error("MoveAgent is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop( 1 );

		var move_vector = Adventure.Vector3.Get( lua, 2 );
		lua.SetTop( 0 );
		// Only stores the vector on the character; nothing moves during this call.
		character.move_vector = move_vector;

		return 0;
	}

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("MoveFrontAgent")]
	public static int MoveFrontAgent_Lua( ILuaState lua )
	{
		if( !lua.IsTable(1) ) return lua.L_Error("MoveFrontAgent is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop( 1 );

		var move_vector = Adventure.Vector3.Get( lua, 2 );
		lua.SetTop( 0 );

		// The vector is in the character's own frame: rotation * (0,0,1) becomes the direction the
		// character faces. It is then applied through the agent when enabled, otherwise added to
		// the transform.
		if( character.nav_mesh_agent.enabled )
		{
			character.nav_mesh_agent.Move( character.transform.rotation * move_vector );
		}
		else
		{
			character.transform.position += character.transform.rotation * move_vector;
		}

		return 0;
	}

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("MoveToAgent")]
	public static int MoveToAgent_Lua( ILuaState lua )
	{
		if( !lua.IsTable(1) ) return lua.L_Error("MoveToAgent is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop( 1 );

		var target_pos = Adventure.Vector3.Get( lua, 2 );
		lua.SetTop( 0 );
		// Hands the target to the agent, which plans the path itself; the call returns at once.
		character.nav_mesh_agent.SetDestination( target_pos );

		return 0;
	}

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("SetForceMove")]
	public static int SetForceMove_Lua( ILuaState lua )
	{
		if( !lua.IsTable(1) ) return lua.L_Error("SetForceMove is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop( 1 );

		var move_vector = Adventure.Vector3.Get( lua, 2 );
		lua.SetTop( 0 );
		character.forced_move_vector = move_vector;

		return 0;
	}

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("SetForceMoveTo")]
	public static int SetForceMoveTo_Lua( ILuaState lua )
	{
		if( !lua.IsTable(1) ) return lua.L_Error("SetForceMove is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop( 1 );

		UnityEngine.Vector3 target_pos = UnityEngine.Vector3.zero;
		float target_power = 0.0f;
		// A non-table argument 2, such as nil, clears the target to zero with power 0, so
		// SetForceMoveTo(nil) resets both fields. Power is read from argument 3 only when a target
		// is given.
		if( lua.IsTable(2) )
		{
			target_pos = Adventure.Vector3.Get( lua, 2 );
			target_power = (float)lua.ToNumber( 3 );
		}
		else
		{
			target_pos = UnityEngine.Vector3.zero;
			target_power = 0.0f;
		}
		lua.SetTop( 0 );

		character.forced_move_to = target_pos;
		character.forced_move_to_power = target_power;

		return 0;
	}
	public void ResetAgentPath() { nav_mesh_agent.ResetPath(); }
	public void SetAgentSpeed( float speed ) { nav_mesh_agent.speed = speed; }
	public void SetAgentStoppingDistance( float distance ) { nav_mesh_agent.stoppingDistance = distance; }
	public float GetAgentRadius() { return nav_mesh_agent.radius; }
	public void SetAgentRadius( float radius ) { nav_mesh_agent.radius = radius; }

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("NavMeshSamplePosition")]
	public static int NavMeshSanplePosition_Lua( ILuaState lua )
	{
		// Unlike the others this takes no object table; the arguments are position, maximum
		// distance and area mask from slot 1.
		var sourcePosition = Adventure.Vector3.Get( lua, 1 );
		var maxDistance = (float)lua.ToNumber( 2 );
		var areaMask = lua.ToInteger( 3 );
		lua.SetTop( 0 );

		var target_position = new NavMeshHit();
		var result = NavMesh.SamplePosition( sourcePosition, out target_position, maxDistance, areaMask );
		// Lua receives true plus a table (distance, hit, mask, position, normal) on success, or
		// just false, so a second result reads as nil.
		lua.PushBoolean( result );
		if( result )
		{
			lua.NewTable();
			lua.PushNumber( target_position.distance );
			lua.SetField( -2, "distance" );
			lua.PushBoolean( target_position.hit );
			lua.SetField( -2, "hit" );
			lua.PushInteger( target_position.mask );
			lua.SetField( -2, "mask" );
			Adventure.Vector3.Push( lua, target_position.position );
			lua.SetField( -2, "position" );
			Adventure.Vector3.Push( lua, target_position.normal );
			lua.SetField( -2, "normal" );
			return 2;
		}
		else
		{
			return 1;
		}
	}

	[MkLuaDynamicBind]
	public static int GetRotation( ILuaState lua ) {
		if( !lua.IsTable(1) ) return lua.L_Error("GetPosition is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.SetTop( 0 );
		// Pushes local Euler angles in degrees, relative to the parent transform.
		Adventure.Vector3.Push( lua, character.transform.localEulerAngles );
		return 1;
	}

	[MkLuaDynamicBind]
	public static int Rotate_Lua( ILuaState lua ) {
		if( !lua.IsTable(1) ) return lua.L_Error("Rotate_Lua is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop( 1 );

		UnityEngine.Vector3 angle = Adventure.Vector3.Get(lua, 2);
		lua.SetTop( 0 );

		// A NaN component is logged and the rotation skipped, so it never reaches the transform.
		if( float.IsNaN(angle.x) || float.IsNaN(angle.y) || float.IsNaN(angle.z) )
		{
			Debug.LogError("Vector3 angle is NaN");
			return 0;
		}

		// Transform.Rotate with a Vector3 applies Euler angles in local space by default.
		character.transform.Rotate(angle);
		return 0;
	}

	[MkLuaDynamicBind]
	public static int Warp( ILuaState lua ) {
		if( !lua.IsTable(1) ) return lua.L_Error("Warp is function not static.");
		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop( 1 );

		var position = Adventure.Vector3.Get( lua, 2 );
		lua.SetTop( 0 );

		// Warp teleports through the agent, so it works when the agent is enabled, unlike
		// SetPosition.
		character.nav_mesh_agent.Warp( position );
		
		return 0;
	}
	public bool GetNavMeshAgentEnabled() { return nav_mesh_agent.enabled; }
	public void SetNavMeshAgentEnabled( bool enabled ) { nav_mesh_agent.enabled = enabled; }

	public void SetVisible( bool visible ) {
		// Keeps the value from before this call in prev_visible_.
		prev_visible_ = visible_; 
		visible_ = visible;

		if( model_object_ )
		{
			// 直下のみ
			foreach (Transform c in model_object_.transform)
			{
				// Deactivating the children rather than model_object_ keeps the model root itself
				// active.
				c.gameObject.SetActive(visible);
			}
		}

		if( shadow_ )			shadow_.SetActive( visible );
		// Each aura needs both the overall flag and its own flag: visible true with aura_visible_
		// false leaves the aura off.
		if( aura_ )				aura_.SetActive( visible && aura_visible_ );
		if( black_aura_ )		black_aura_.SetActive( visible && black_aura_visible_ );
		// Hiding also disables the agent, which is the state SetPosition requires; showing enables
		// it again.
		if( nav_mesh_agent )	nav_mesh_agent.enabled = visible;
	}

	public void SetAura( bool visible ) {
		aura_visible_ = visible;
		// Applies the flag directly without checking visible_; SetVisible later combines both
		// flags.
		if( aura_ ) aura_.SetActive( visible );
	}

	public void SetAnimatorEnable( bool enable ) {
		character_animator_.enabled = enable;
	}

	public void SetMotion( string motion_name, float time )
	{
		if( animator_ )
		{
			Debug.Log("MotionName " + motion_name);
			animator_.CrossFade( motion_name, time );
		}
	}

	public bool GetMotionParam( string param_name )
	{
		if( animator_ )
		{
			return animator_.GetBool( param_name );
		}

		return false;
	}

	public void SetMotionParam( string param_name, bool flag )
	{
		if( animator_ )
		{
			Debug.Log("MotionParamName " + param_name);
			animator_.SetBool( param_name, flag );
		}
	}

	public bool AnimatorIsInTransition( int layer )
	{
		bool result = false;

		if (animator_ != null)
		{
			result = animator_.IsInTransition(layer);
		}

		return result;
	}

	public float AnimatorCurrentNormalizedTime( int layer )
	{
		float result = 0.0f;

		if (animator_ != null)
		{
			var state = animator_.GetCurrentAnimatorStateInfo(layer);
			// Example: length 2, normalizedTime 0.5 and a 30 fps clip give factor 60/30 = 2 and
			// result (0.5/2)*2 = 0.5. A 60 fps clip gives 0.25. A zero length returns
			// normalizedTime unchanged, avoiding a division by zero.
			if (state.length > 0.0f)
			{
				float frameRate = 1.0f;
				var clipInfo = animator_.GetCurrentAnimatorClipInfo(layer);
				// With no clip info on the layer the factor stays 1.
				if(clipInfo.Length > 0)
				{
					frameRate = 60.0f / clipInfo[0].clip.frameRate; // 60fpsに固定
				}

				result = (state.normalizedTime / state.length) * frameRate;
			}
			else
			{
				result = state.normalizedTime;
			}
		}

		return result;
	}
	public void SetBindingMove( bool binding )	{ binding_move = binding; }
	public bool GetBindingMove() { return binding_move; }

	public void SetFace_Lua(int index)			{ SetFace( index ); }

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("GetModelColor")]
	public static int GetModelColor_Lua(ILuaState lua) {
		if( !lua.IsTable(1) ) return lua.L_Error("GetModelColor is function not static.");
		lua.GetField( 1, "this" );
		// No pop is needed here because SetTop(0) clears the table and "this" together.
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;

		lua.SetTop( 0 );
		ForUniLua.Color.Push( lua, character.GetModelColor() );
		
		return 1;
	}

	[MkLuaDynamicBind]
	[MkLuaCustomFuncName("SetModelColor")]
	public static int SetModelColor_Lua(ILuaState lua) {
		if( !lua.IsTable(1) ) return lua.L_Error("SetModelColor is function not static.");

		lua.GetField( 1, "this" );
		MapCharacterForLua character = lua.ToObject( -1 ) as MapCharacterForLua;
		lua.Pop(1);

		var color = ForUniLua.Color.Get( lua, 2 );
		// The color is read from argument 2 before the stack is cleared.
		character.SetModelColor( color );
		lua.SetTop( 0 );

		return 0;
	}
	
	/// <summary>
	/// Not a dynamic bind, so it takes plain typed arguments rather than the Lua state.
	/// </summary>
	[MkLuaCustomFuncName("SetModelChildObject")]
	public void SetModelChildObject_Lua( string path, GameObject obj ) { SetModelChildObject( path, obj ); }
	public string	GetName() { return this.name; }
	public void		SetName( string name ) { this.name = name; }
	
	public void SetLayer( string layer_name ) {
	
		// NameToLayer returns -1 for a name it does not know, and that value is assigned as is.
		int layer = LayerMask.NameToLayer(layer_name);
		this.gameObject.layer = layer;
	
		// Every transform the helper visits under this one gets the same layer as the root.
		ScriptHelper.EnumerateTransformChildren(this.transform, (trans) => {
			trans.gameObject.layer = layer;
		});
	}
}

/// <summary>
/// Private fields marked SerializeField let Unity store and edit the values, while the properties
/// give scripts read and write access. The initializers are the defaults for a new instance.
/// </summary>
[System.Serializable]
public class EnemyParam {
	[SerializeField]
	private bool visible_aura_ = false;
	public bool visible_aura { get{ return visible_aura_; } set { visible_aura_ = value; } }

	[SerializeField]
	private bool visible_black_aura_ = false;
	public bool visible_black_aura { get{ return visible_black_aura_; } set { visible_black_aura_ = value; } }

	[SerializeField]
	private float walk_speed_ = 0.5f;
	public float walk_speed { get{ return walk_speed_; } set { walk_speed_ = value; } }

	[SerializeField]
	private float run_speed_ = 1.0f;
	public float run_speed { get{ return run_speed_; } set { run_speed_ = value; } }
	
	[SerializeField]
	private float sarch_radius_ = 0.75f;
	public float sarch_radius { get{ return sarch_radius_; } set { sarch_radius_ = value; } }

	[SerializeField]
	private float sarch_distance_ = 2.0f;
	public float sarch_distance { get{ return sarch_distance_; } set { sarch_distance_ = value; } }

	[SerializeField]
	private float lost_sight_time_ = 5.0f;
	public float lost_sight_time { get{ return lost_sight_time_; } set { lost_sight_time_ = value; } }

	[SerializeField]
	private float randam_distance_x_ = 3.0f;
	public float randam_distance_x { get{ return randam_distance_x_; } set { randam_distance_x_ = value; } }

	[SerializeField]
	private float randam_distance_z_ = 3.0f;
	public float randam_distance_z { get{ return randam_distance_z_; } set { randam_distance_z_ = value; } }
	
	[SerializeField]
	private int atk_hp_ = 15;
	public int atk_hp { get{ return atk_hp_; } set { atk_hp_ = value; } }

	[SerializeField]
	private int atk_black_ = 15;
	public int atk_black { get{ return atk_black_; } set { atk_black_ = value; } }
	
	[SerializeField]
	private float start_atk_radius_rate_ = 1.0f;
	public float start_atk_radius_rate { get{ return start_atk_radius_rate_; } set { start_atk_radius_rate_ = value; } }

	[SerializeField]
	private float valid_atk_radius_rate_ = 1.0f;
	public float valid_atk_radius_rate { get{ return valid_atk_radius_rate_; } set { valid_atk_radius_rate_ = value; } }

	[SerializeField]
	private float valid_atk_distance_rate_ = 1.0f;
	public float valid_atk_distance_rate { get{ return valid_atk_distance_rate_; } set { valid_atk_distance_rate_ = value; } }

	[SerializeField]
	private float valid_atk_time_ = 1.0f;
	public float valid_atk_time { get{ return valid_atk_time_; } set { valid_atk_time_ = value; } }

	[SerializeField]
	private string atk_effect_ = string.Empty;
	public string atk_effect{ get{ return atk_effect_; } set { atk_effect_ = value; } }
}
}
