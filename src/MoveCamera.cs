/*
 * Moves, turns and zooms the main camera with iTween for scripted shots, and can return it to
 * where it started. Each of the three channels has an original value captured on its first GoTo
 * call and cleared by its GoBack call. Each channel also has a moving flag, set when a tween
 * starts and cleared by the completion callback, and IsMoving reports whether any of these flags
 * is set. The main camera is cached in a static field shared by every instance, and
 * EnabledMoveCamera fills it before adding the component. Following is handed to the camera's
 * default follow behaviour, which is found when the component is enabled.
 */
using System;
using Scene.Map;
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
	private Vector3 original_position_ = new Vector3(0, 0, 0);
	private Vector3 original_angles_ = new Vector3(0, 0, 0);
	private MapCameraDefaultBehaviour camera_behaviour_ = null;
	/// <summary>
	/// Static so that Awake can read it: EnabledMoveCamera assigns it before AddComponent, and
	/// AddComponent runs Awake at once.
	/// </summary>
	private static Camera main_camera_ = null;
	private Transform camera_transform_ = null;
	private const iTween.EaseType move_ease_type_ = iTween.EaseType.easeOutCubic;
	private const iTween.EaseType rotate_ease_type_ = iTween.EaseType.easeOutCubic;
    private const iTween.EaseType zoom_ease_type_ = iTween.EaseType.easeOutQuart;
    private float original_fov_ = 0f;
	private bool init_original_pos_ = false;
	private bool init_original_rot_ = false;
	private bool init_original_fov_ = false;
	private bool moving_pos_ = false;
	private bool moving_rot_ = false;
	private bool moving_fov_ = false;

	/// <summary>
	/// Clears the captured originals and the moving flags, so a later GoBack does nothing until a
	/// new GoTo records fresh values. Tweens already running are left to finish.
	/// </summary>
	public void Disabled()
	{
		init_original_pos_ = false;
		init_original_rot_ = false;
		init_original_fov_ = false;
		moving_pos_ = false;
		moving_rot_ = false;
		moving_fov_ = false;
		enabled = false;
	}

	public void EnabledFollow()
	{
		if (camera_behaviour_ != null)
		{
			camera_behaviour_.enabled = true;
		}
	}

	public void DisabledFollow()
	{
		if (camera_behaviour_ != null)
		{
			camera_behaviour_.enabled = false;
		}
	}

	/// <summary>
	/// Displaces the camera by up to power on x and y for time seconds. It records no original, and
	/// it counts as position movement for IsMoving.
	/// </summary>
	public void Shake(float power, float time)
	{
		iTween.ShakePosition(camera_transform_.gameObject, iTween.Hash(
			"x", power, "y", power, "loopType", iTween.LoopType.none, "oncomplete", (Action)(()=>{ OnCompletePos(); }), "time", time)
		);
		moving_pos_ = true;
	}

    public void GoToTargetPositon(GameObject target_obj, float time, float adjust_y)
	{
		// Only the first call in a go/back cycle records the original, so chained moves still
		// return to the position held before the first one.
		if (!init_original_pos_)
		{
			original_position_ = camera_transform_.position;
			init_original_pos_ = true;
		}
		Transform target_transform = target_obj.transform;

		Vector3 target_position = target_transform.position;
		MapCameraPositionLimitedBehaviour camera_limited_behaviour = null;
		camera_limited_behaviour = main_camera_.GetComponent<MapCameraPositionLimitedBehaviour>();
		if (camera_limited_behaviour != null)
		{
			// Backs the camera off along its own forward axis, then clamps each axis to the
			// limited behaviour's box. For example, a target at (0,0,0) with forward (0,0,1) and
			// distance 5 gives (0,0,-5).
			target_position += camera_transform_.forward * -camera_limited_behaviour.camera_distance;
			Vector3 max_position = camera_limited_behaviour.max_position;
			Vector3 min_position = camera_limited_behaviour.min_position;
			target_position.x = GetValueLimited(target_position.x, min_position.x, max_position.x);
			target_position.y = GetValueLimited(target_position.y, min_position.y, max_position.y);
			target_position.z = GetValueLimited(target_position.z, min_position.z, max_position.z);
		}
		else
		{
			MapCameraDefaultBehaviour behaviour = null;
			behaviour = main_camera_.GetComponent<MapCameraDefaultBehaviour>();
			if (behaviour != null)
			{
				target_position += camera_transform_.forward * -behaviour.camera_distance;
			}
			else
			{
				target_position += camera_transform_.forward * -3.0f;
			}
		}
		// This is applied after clamping, so adjust_y can push the height outside the limits.
		target_position.y += adjust_y;

        // A time of zero or less snaps the camera at once and leaves moving_pos_ false.
        if (time > 0)
        {
			iTween.MoveTo(camera_transform_.gameObject, iTween.Hash(
				"easeType", move_ease_type_,
				"x", target_position.x,
			    "y", target_position.y,
			    "z", target_position.z,
			    "loopType", iTween.LoopType.none,
			    "oncomplete", (Action)(()=>{ OnCompletePos(); }),
			    "time", time)
		    );
			moving_pos_ = true;
        }
        else
        {
            camera_transform_.position = target_position;
        }
    }

    public void GoToTargetRotation(GameObject target_obj, float time)
	{
		if (!init_original_rot_)
		{
			original_angles_ = camera_transform_.rotation.eulerAngles;
			init_original_rot_ = true;
		}
		Transform target_transform = target_obj.transform;
		
		// Aims from the camera's current position, so a rotation started during a move looks from
		// where the camera is now rather than where it will end.
		Quaternion rot = Quaternion.LookRotation(target_transform.position - camera_transform_.position);
		Vector3 target = rot.eulerAngles;
		// Lowers the pitch angle by one degree before it is applied.
		target.x -= 1f;

        if (time > 0)
        {
			iTween.RotateTo(camera_transform_.gameObject, iTween.Hash(
				"easeType", rotate_ease_type_,
			    "x", target.x,
			    "y", target.y,
			    "z", target.z,
			    "loopType", iTween.LoopType.none,
			    "oncomplete", (Action)(()=>{ OnCompleteRot(); }),
			    "time", time)
			);
			moving_rot_ = true;
        }
        else
        {
            camera_transform_.rotation = Quaternion.Euler(target);
        }
    }

    public void GoToZoom(float target, float time)
	{
		if (!init_original_fov_)
		{
			original_fov_ = main_camera_.fieldOfView;
			init_original_fov_ = true;
		}
		if (time > 0)
		{
			// Tweens a plain number from the current field of view; the onupdate callback writes
			// each step into the camera.
			iTween.ValueTo(camera_transform_.gameObject, iTween.Hash(
				"easeType", zoom_ease_type_,
				"from", main_camera_.fieldOfView,
			    "to", target,
			    "loopType", iTween.LoopType.none,
				"onupdate", (Action<float>)((float fov)=>{ main_camera_.fieldOfView = fov; }),
				"oncomplete", (Action)(()=>{ OnCompleteZom(); }),
				"time", time)
		    );
			moving_fov_ = true;
		}
		else
		{
			main_camera_.fieldOfView = target;
		}
	}

	public void GoBackToOriginalPositon(float time)
	{
		// Does nothing unless a GoTo recorded an original. The flag is otherwise cleared at once,
		// before any tween finishes.
		if (init_original_pos_)
		{
			if (time > 0)
			{
				iTween.MoveTo(camera_transform_.gameObject, iTween.Hash(
					"easeType", move_ease_type_, 
					"x", original_position_.x,
			        "y", original_position_.y,
			        "z", original_position_.z,
			        "loopType", iTween.LoopType.none,
			        "oncomplete", (Action)(()=>{ OnCompletePos(); }),
		            "time", time)
				);
				moving_pos_ = true;
			}
			else
			{
				camera_transform_.position = original_position_;
			}
			init_original_pos_ = false;
		}
	}

	public void GoBackToOriginalRotation(float time)
	{
		if (init_original_rot_)
		{
			if (time > 0)
			{
				iTween.RotateTo(camera_transform_.gameObject, iTween.Hash(
					"easeType", rotate_ease_type_,
					"x", original_angles_.x,
			        "y", original_angles_.y,
			        "z", original_angles_.z,
			        "loopType", iTween.LoopType.none,
			        "oncomplete", (Action)(()=>{ OnCompleteRot(); }),
			        "time", time)
				);
				moving_rot_ = true;
			}
			else
			{
				camera_transform_.rotation = Quaternion.Euler(original_angles_);
			}
			init_original_rot_ = false;
		}
	}

	public void GoBackToZoom(float time)
	{
		if (init_original_fov_)
		{
			if (time > 0)
			{
				iTween.ValueTo(camera_transform_.gameObject, iTween.Hash(
					"easeType", zoom_ease_type_,
				    "from", main_camera_.fieldOfView,
			        "to", original_fov_,
			        "loopType", iTween.LoopType.none,
				    "onupdate", (Action<float>)((float fov)=>{ main_camera_.fieldOfView = fov; }),
				    "oncomplete", (Action)(()=>{ OnCompleteZom(); }),
				    "time", time)
		        );
				moving_fov_ = true;
			}
			else
			{
				main_camera_.fieldOfView = original_fov_;
			}
			init_original_fov_ = false;
		}
	}

	public void SetFollowTarget(GameObject target_obj)
	{
		if (camera_behaviour_ != null)
		{
			camera_behaviour_.SetTargetObject(target_obj);
		}
	}

	public void ResetFollowTarget()
	{
		if (camera_behaviour_ != null)
		{
			// Points the follow behaviour back at the map's player character.
			camera_behaviour_.SetTargetObject(MapSystem.Instance().player_character.gameObject);
		}
	}

	public bool IsMoving()
	{
		return moving_pos_ || moving_rot_ || moving_fov_;
	}

	private void OnCompletePos()
	{
		moving_pos_ = false;
	}

	private void OnCompleteRot()
	{
		moving_rot_ = false;
	}

	private void OnCompleteZom()
	{
		moving_fov_ = false;
	}

	private float GetValueLimited(float target, float limit_min, float limit_max)
	{
		// For example 5 with limits -2..3 gives 3, and -4 gives -2.
		return Mathf.Clamp(target, limit_min, limit_max);
	}

	private void Awake()
	{
		camera_transform_ = main_camera_.transform;
	}

	private void OnEnable()
	{
		// The follow behaviour is looked up once and cached for the follow toggles and target
		// setters, which do nothing without it.
		if (camera_behaviour_ == null)
		{
			camera_behaviour_ = main_camera_.GetComponent<MapCameraDefaultBehaviour>();
		}
	}

	private void Update()
	{
	}
	
	public static MoveCamera EnabledMoveCamera()
	{
		MoveCamera move_camera = null;
		// A missing cache, or one that differs from Camera.main, means a new main camera, so a
		// fresh component is added to it. Otherwise the existing component is looked up.
		if (main_camera_ == null || !main_camera_.Equals(Camera.main))
		{
			main_camera_ = Camera.main;
			move_camera = main_camera_.gameObject.AddComponent<MoveCamera>();
		}
		else
		{
			move_camera = main_camera_.gameObject.GetComponent<MoveCamera>();
		}
		// Unity's object test, which is false when no component was found or it has been
		// destroyed.
		if (move_camera)
		{
			move_camera.enabled = true;
		}
		return move_camera;
	}
}
