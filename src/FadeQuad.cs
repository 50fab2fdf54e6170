/*
 * Runs a full-screen coloured quad through a four-state fade. Each start method sets a state and a
 * per-frame delegate, Update invokes that delegate, and the delegate moves alpha linearly over
 * fade_time_ seconds. When time runs out it settles in kVisible or kInvisible and clears itself.
 * The quad is created lazily on the first fade and starts inactive; subclasses override
 * QuadPreparation and SetColor to add quads, and every colour change goes through SetColor.
 */
using UnityEngine;

public class FadeQuad : MonoBehaviour
{
	public enum State
	{
		kInvisible,
		kFadeout,
		kVisible,
		kFadein,
	}

	protected	QuadVertexColor		quad_;
	protected	Color32				using_color_;
	protected	State				state_;

	public Color32 color
	{
		get { return color_; }
		set { color_ = value; }
	}
	public State state
	{
		get { return state_; }
	}
	public float fade_time
	{
		get { return fade_time_; }
		set { fade_time_ = value; }
	}
	public float state_time
	{
		get { return state_time_; }
	}

	protected	System.Action		state_delegate_;
	protected	float				state_time_;
	protected	float				size_x_				= 960.0f;
	protected	float				size_y_				= 1000.0f;
	/// <summary>
	/// Color converts implicitly to Color32. Only the RGB of color_ matters across fades, because
	/// each start method replaces the alpha on its copy in using_color_.
	/// </summary>
	protected	Color32				color_				= Color.black;
	protected	float				fade_time_			= 0.5f;

	// 更新毎処理
	private void Update()
	{
		if( state_delegate_ != null )	state_delegate_();
	}

	/*! 終了時 */
	private void OnDestroy()
	{
		quad_				= null;
		state_delegate_		= null;
	}

	/*! フェードアウト */
	public virtual void Fadeout()
	{
		QuadPreparation();

		// The position is reset because the subclass wipes can leave the quad offset; Fadein keeps
		// whatever position the quad last had.
		quad_.transform.LocalPositionX( 0 );
		quad_.transform.LocalPositionY( 0 );

		SetState( State.kFadeout , DelegateFadeout );

		using_color_	= color_;
		using_color_.a	= 0;
		SetColor( using_color_ );

		quad_.gameObject.SetActive( true );
	}

	/*! フェードイン */
	public virtual void Fadein()
	{
		QuadPreparation();

		SetState( State.kFadein , DelegateFadein );

		using_color_	= color_;
		using_color_.a	= 255;
		SetColor( using_color_ );

		quad_.gameObject.SetActive( true );
	}

	/*! フェード中か */
	public bool IsFading()
	{
		return state_ == State.kFadeout || state == State.kFadein;
	}

	/*! クワッドの準備 */
	protected virtual void QuadPreparation()
	{
		if( quad_ == null )
		{
			GameObject	quad_obj	= new GameObject( "Quad" );
			quad_obj.transform.parent	= transform;
			quad_obj.transform.localPosition	= new Vector3( 0.0f , 0.0f , -9.0f );
			quad_obj.layer				= LayerMask.NameToLayer( "UI" );

			quad_						= QuadVertexColor.AddComponent( quad_obj );
			quad_.size					= new Vector2( size_x_ , size_y_ );

			// 非表示にしておく
			quad_obj.SetActive( false );
		}
	}

	/*! 状態の設定 */
	protected void SetState( State s , System.Action sd )
	{
		state_			= s;
		state_delegate_	= sd;
		// Resetting the timer here lets each delegate measure elapsed time from the moment its
		// state began.
		state_time_		= 0.0f;
	}

	/*! 色の変更 */
	protected virtual void SetColor( Color32 color )
	{
		quad_.color	= color;
	}

	/*! フェード状態ごとのデリゲート */
	void DelegateFadeout()
	{
		state_time_ += Time.deltaTime;
		if( state_time_ < fade_time_ )
		{
			// For example, fade_time_ 0.5 with 0.2 s elapsed gives 102; the byte cast truncates
			// any fraction.
			float alpha = 255.0f * ( state_time_ / fade_time_ );

			using_color_.a	= (byte)alpha;
			SetColor( using_color_ );
		}
		else
		{
			using_color_.a	= 255;
			SetColor( using_color_ );
			SetState( State.kVisible , null );
		}
	}

	/*! フェード状態ごとのデリゲート */
	void DelegateFadein()
	{
		state_time_ += Time.deltaTime;
		if( state_time_ < fade_time_ )
		{
			float alpha	= 255.0f * ( state_time_ / fade_time_ );

			using_color_.a	= (byte)( 255 - alpha );
			SetColor( using_color_ );
		}
		else
		{
			using_color_.a	= 0;
			SetColor( using_color_ );
			// The quad is deactivated after its final transparent colour, so it stays hidden until
			// the next fade activates it again.
			quad_.gameObject.SetActive( false );
			SetState( State.kInvisible , null );
		}
	}
}
