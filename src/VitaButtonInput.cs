/*
 * Keeps the per-frame state of the Vita's buttons as bit flags. During a frame, callers mark
 * pressed buttons with PushButton. Update turns those pushes into held, just-pressed,
 * just-released and auto-repeat flags, then clears the pushes for the next frame. One component is
 * created through Instance and shared, and the query methods and properties read only the results
 * of the last Update. The stick vectors are public fields written from outside and kept until
 * Reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class VitaButtonInput : MonoBehaviour
{
	static private VitaButtonInput			instance_	= null;

	// ボタンの種類
	public enum Button
	{
		kLeftShoulder,
		kRightShoulder,
		kLeft,
		kUp,
		kRight,
		kDown,
		kSquare,
		kTriangle,
		kCircle,
		kCross,
		kSelect,
		kStart,
		kLSLeft,
		kLSUp,
		kLSRight,
		kLSDown,
		kRSLeft,
		kRSUp,
		kRSRight,
		kRSDown,

		kMax,
	}
	
	/// <summary>
	/// Each flag is the bit at its Button index, so Update can build it with 1 &lt;&lt; index; a
	/// new Button entry before kMax needs a matching flag here.
	/// </summary>
	[Flags]
	public enum ButtonFlag
	{
		kNone			= 0,
		kLeftShoulder	= 1 << (int)Button.kLeftShoulder,
		kRightShoulder	= 1 << (int)Button.kRightShoulder,
		kLeft			= 1 << (int)Button.kLeft,
		kUp				= 1 << (int)Button.kUp,
		kRight			= 1 << (int)Button.kRight,
		kDown			= 1 << (int)Button.kDown,
		kSquare			= 1 << (int)Button.kSquare,
		kTriangle		= 1 << (int)Button.kTriangle,
		kCircle			= 1 << (int)Button.kCircle,
		kCross			= 1 << (int)Button.kCross,
		kSelect			= 1 << (int)Button.kSelect,
		kStart			= 1 << (int)Button.kStart,
		kLSLeft			= 1 << (int)Button.kLSLeft,
		kLSUp			= 1 << (int)Button.kLSUp,
		kLSRight		= 1 << (int)Button.kLSRight,
		kLSDown			= 1 << (int)Button.kLSDown,
		kRSLeft			= 1 << (int)Button.kRSLeft,
		kRSUp			= 1 << (int)Button.kRSUp,
		kRSRight		= 1 << (int)Button.kRSRight,
		kRSDown			= 1 << (int)Button.kRSDown,
	}


	/// <summary>
	/// Accumulates PushButton calls since the last Update; it becomes button_ at the next Update
	/// and is then cleared.
	/// </summary>
	private ButtonFlag	button_flag;
	private ButtonFlag	button_;
	private ButtonFlag	button_down_;
	private ButtonFlag	button_up_;
	private ButtonFlag	button_repeat_;

	private VirtualPad_Button    touchToCircleButton;  // タッチをサークルにするボタン

	/// <summary>
	/// Time left per button before its next repeat, indexed by Button; it is reset only on the
	/// frame a press starts.
	/// </summary>
	private	float [] button_repeat_counter_	= new float [ (int)Button.kMax ];
	private float	button_repeat_start_count_	= 0.5f;
	private float	button_repeat_span_count_	= 0.1f;

	public Vector2	left_stick_						= new Vector2();
	public Vector2	right_stick_					= new Vector2();

	//-------------------------------------------------------------------------
	/*! ボタンのフラグを取得する.
		@retval		ボタンのフラグ
	*/
	//-------------------------------------------------------------------------
	public ButtonFlag button
	{
		get { return button_; }
	}
	
	//-------------------------------------------------------------------------
	/*! ボタンが押された瞬間のフラグを取得する.
		@retval		ボタンのフラグ
	*/
	//-------------------------------------------------------------------------
	public ButtonFlag button_down
	{
		get { return button_down_; }
	}
	
	//-------------------------------------------------------------------------
	/*! ボタンが離された瞬間のフラグを取得する.
		@retval		ボタンのフラグ
	*/
	//-------------------------------------------------------------------------
	public ButtonFlag button_up
	{
		get { return button_up_; }
	}
	
	//-------------------------------------------------------------------------
	/*! リピートするボタンのフラグを取得する.
		@retval		ボタンのフラグ
	*/
	//-------------------------------------------------------------------------
	public ButtonFlag button_repeat
	{
		get { return button_repeat_; }
	}
	
	//-------------------------------------------------------------------------
	/*! ボタンリピートの開始カウンタを取得する.
		@retval		カウント (秒数)
	*/
	//-------------------------------------------------------------------------
	public float button_repeat_start_count
	{
		get { return button_repeat_start_count_; }
		// Read only when a press starts, so a change applies to later presses.
		set { button_repeat_start_count_ = value; }
	}

	//-------------------------------------------------------------------------
	/*! ボタンリピートの間隔カウンタを取得する.
		@retval		カウント (秒数)
	*/
	//-------------------------------------------------------------------------
	public float button_repeat_span_count
	{
		get { return button_repeat_span_count_; }
		// Read each time a repeat fires, so a change applies from the next repeat.
		set { button_repeat_span_count_ = value; }
	}
	
	//-------------------------------------------------------------------------
	/*! 左スティックの変化値を取得する.
		@retval		左スティックの変化値
	*/
	//-------------------------------------------------------------------------
	public Vector2 left_stick
	{
		get { return left_stick_; }
	}
	
	//-------------------------------------------------------------------------
	/*! 右スティックの変化値を取得する.
		@retval		右スティックの変化値
	*/
	//-------------------------------------------------------------------------
	public Vector2 right_stick
	{
		get { return right_stick_; }
	}

	//-------------------------------------------------------------------------
	/*! ボタンを押した時にフラグを立てる処理.
		@param		f	ボタンのフラグ
	*/
	//-------------------------------------------------------------------------
	public void PushButton( ButtonFlag f )
	{
		// Only ORs the bits in, so a button must be pushed every frame it is held, or the next
		// Update sees it as released.
		button_flag |= f;
	}

	//-------------------------------------------------------------------------
	/*! 更新処理.
	*/
	//-------------------------------------------------------------------------
	public void Update()
	{
		// The edge flags compare this frame's pushes with last frame's held set: with kUp held
		// before and kUp plus kCircle pushed now, down is kCircle and up is empty.
		button_down_				= button_flag & ~button_;
		button_up_					= ~button_flag & button_;
		button_						= button_flag;
		button_repeat_				= ButtonFlag.kNone;

		// Repeat timing uses scaled frame time, so it follows both the frame rate and
		// Time.timeScale.
		float delta_time			= Time.deltaTime;
		int	  button_no				= 0;
		for( button_no = 0; button_no < (int) Button.kMax; ++ button_no )
		{
			ButtonFlag flag  = (ButtonFlag) ( 1 << button_no );

			if( ( button_ & flag ) != 0  )
			{
				if( ( button_down_ & flag ) != 0  )
				{
					// カウンタを設定.
					button_repeat_counter_[ button_no ] = button_repeat_start_count_;
				}

				// カウンタを減らす.
				button_repeat_counter_[ button_no ] -= delta_time;
				// A press sets the counter to the start delay, and each held frame subtracts the
				// frame time. At 60 frames per second the first repeat comes about 0.5 s after the
				// press, then about every 0.1 s. Only one span is added per frame, so if a frame
				// is longer than the span the counter stays negative and the repeat flag is set on
				// every frame.
				if( button_repeat_counter_[ button_no ] < 0 )
				{
					// カウンタを足す.
					button_repeat_counter_[ button_no ] += button_repeat_span_count_;
					button_repeat_ |= flag;
				}
			}
		}
		//スティックはVirtualPad_Stick.csで設定するのでここではスティックは初期化しない
		
		button_flag					= ButtonFlag.kNone;
	}
	
	//-------------------------------------------------------------------------
	/*! リセット処理.
	*/
	//-------------------------------------------------------------------------
	public void Reset()
	{
		// Clears the derived flags and the sticks, but not pending pushes or repeat counters;
		// Instance calls it once right after creating the component.
		button_						= ButtonFlag.kNone;
		button_down_				= ButtonFlag.kNone;
		button_up_					= ButtonFlag.kNone;
		button_repeat_				= ButtonFlag.kNone;
		
		left_stick_.Set( 0.0f, 0.0f );
		right_stick_.Set( 0.0f, 0.0f );
	}
	
	//-------------------------------------------------------------------------
	/*! ボタンが押されているか取得.
		@param		flag	取得するボタンのフラグ
		@retval		true	ボタンが押されている
		@retval		false	ボタンが押されていない
	*/
	//-------------------------------------------------------------------------
	public bool IsButton( ButtonFlag flag )
	{
		// True if any of the given bits is held, not all of them; passing kNone always gives
		// false, and the other Is methods follow the same rule.
		return ( ( button_ & flag ) != 0 );
	}
	
	//-------------------------------------------------------------------------
	/*! ボタンが押された瞬間かを取得.
		@param		flag	取得するボタンのフラグ
		@retval		true	ボタンが押されている
		@retval		false	ボタンが押されていない
	*/
	//-------------------------------------------------------------------------
	public bool IsButtonDown( ButtonFlag flag )
	{
		return ( ( button_down_ & flag ) != 0 );
	}
	
	//-------------------------------------------------------------------------
	/*! ボタンが離された瞬間かを取得.
		@param		flag	取得するボタンのフラグ
		@retval		true	ボタンが押されている
		@retval		false	ボタンが押されていない
	*/
	//-------------------------------------------------------------------------
	public bool IsButtonUp( ButtonFlag flag )
	{
		return ( ( button_up_ & flag ) != 0 );
	}

	//-------------------------------------------------------------------------
	/*! ボタンがリピートされているかを取得.
		@param		flag	取得するボタンのフラグ
		@retval		true	ボタンがリピートされている
		@retval		false	ボタンがリピートされていない
	*/
	//-------------------------------------------------------------------------
	public bool IsButtonRepeat( ButtonFlag flag )
	{
		return ( ( button_repeat_ & flag ) != 0 );
	}
	
	//-------------------------------------------------------------------------
	/*! インスタンスを取得する処理.
		@retval		パッド入力システムのインスタンス
	*/
	//-------------------------------------------------------------------------
	public static VitaButtonInput Instance()
	{
		// The object is created on first use and kept across scene loads. Later calls return the
		// same component. The key and pad feed comes first, so that it pushes ahead of Update.
		VitaDeviceInputController.Prepare();
		if( instance_ == null )
		{
			// Unity calls Update on the added component each frame while its object is active,
			// which drives the edge and repeat logic.
			GameObject game_object = new GameObject();
			game_object.name = "VitaButtonInput";
			// シーン切り替え時に削除しない対象に設定
			DontDestroyOnLoad(game_object);

			instance_ = game_object.AddComponent<VitaButtonInput>();
			Debug.Log( instance_ );
			instance_.Reset();
		}

		return instance_;
	}
}
