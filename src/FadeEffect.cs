/*
 * Adds slide and shutter wipes to the plain alpha fade: a fully opaque quad is moved across the
 * screen over fade_time_, driven by the per-frame state delegate of the base class. Five larger
 * child quads are built around the main one as a translucent border whose alpha depends on dir_,
 * and dir_ is zero for the plain fades, which hides that border. Each start method prepares the
 * quads, sets dir_, registers its delegate, then colours and shows the quad, so dir_ must be set
 * before SetColor runs.
 */
using UnityEngine;

public class FadeEffect : FadeQuad
{
	private	QuadVertexColor[]	quad_list_;
	private int					dir_;

	/*! フェードアウト */
	public override void Fadeout()
	{
		// Zero makes SetColor give every child quad alpha 0, so a plain fade shows no border.
		dir_	= 0;
		base.Fadeout();
	}

	/*! フェードイン */
	public override void Fadein()
	{
		dir_	= 0;
		base.Fadein();
	}

	/*! スライド幕フェードアウト ( dir == 1:左から右 dir == -1:右から左 ) */
	public void FadeoutSlide( int dir )
	{
		QuadPreparation();

		dir_	= dir;

		// The quad starts one full width off to the side; QuadPreparation has already run, so
		// size_x_ here is the widened value it leaves behind.
		quad_.transform.LocalPositionX( size_x_ * dir );
		quad_.transform.LocalPositionY( 0 );

		SetState( State.kFadeout , DelegateFadeoutSlide );

		using_color_	= color_;
		using_color_.a	= 255;
		SetColor( using_color_ );

		quad_.gameObject.SetActive( true );
	}

	/*! スライド幕フェードイン ( dir == 1:左から右 dir == -1:右から左 ) */
	public void FadeinSlide( int dir )
	{
		QuadPreparation();

		dir_	= dir;

		SetState( State.kFadein , DelegateFadeinSlide );

		using_color_	= color_;
		using_color_.a	= 255;
		SetColor( using_color_ );

		quad_.gameObject.SetActive( true );
	}

	/*! カーテンスクリーンフェードアウト ( dir == 1:上から下 dir == -1:下から上 ) */
	public void FadeoutShutter( int dir )
	{
		QuadPreparation();

		// The sign is flipped as in FadeinShutter; the quad starts at size_y_*dir_, where the
		// delegate's formula begins, and moves back toward 0.
		dir_	= -dir;

		quad_.transform.LocalPositionX( 0 );
		quad_.transform.LocalPositionY( size_y_ * dir_ );

		SetState( State.kFadeout , DelegateFadeoutShutter );

		using_color_	= color_;
		using_color_.a	= 255;
		SetColor( using_color_ );

		quad_.gameObject.SetActive( true );
	}

	/*! カーテンスクリーンフェードイン ( dir == 1:上から下 dir == -1:下から上 ) */
	public void FadeinShutter( int dir )
	{
		QuadPreparation();

		dir_	= -dir;

		SetState( State.kFadein , DelegateFadeinShutter );

		using_color_	= color_;
		using_color_.a	= 255;
		SetColor( using_color_ );

		quad_.gameObject.SetActive( true );
	}

	/*! クワッドの準備 */
	protected override void QuadPreparation()
	{
		if( quad_ == null )
		{
			GameObject	quad_obj	= new GameObject( "Quad" );
			quad_obj.transform.parent	= transform;
			quad_obj.transform.localPosition	= new Vector3( 0.0f , 0.0f , -9.0f );
			quad_obj.layer				= LayerMask.NameToLayer( "UI" );

			quad_						= QuadVertexColor.AddComponent( quad_obj );
			quad_.size					= new Vector2( size_x_ , size_y_ );

			quad_list_					= new QuadVertexColor[ 5 ];

			for( int i = 0; i < quad_list_.Length; i++ )
			{
				GameObject	quad_obj2	= new GameObject( "Quad" );
				quad_obj2.transform.parent				= quad_obj.transform;
				quad_obj2.transform.localPosition	= new Vector3( 0.0f , 0.0f , 0.0f );
				quad_obj2.layer			= LayerMask.NameToLayer( "UI" );

				quad_list_[i]			= QuadVertexColor.AddComponent( quad_obj2 );

				// These lines also overwrite size_x_ and size_y_, so after the loop they hold the
				// last child's size, and the wipe delegates use that as their travel distance.
				// With the defaults of 960 by 1000, child i grows by 64 times (i + 1), so i = 4
				// ends at 1280 by 1320.
				size_x_ = quad_.size.x + 16 * 4 * ( i + 1 );
				size_y_ = quad_.size.y + 16 * 4 * ( i + 1 );

				quad_list_[i].size		= new Vector2( size_x_ , size_y_ );
			}
		
			// 非表示にしておく
			quad_obj.SetActive( false );
		}
	}

	/*! 色の変更 */
	protected override void SetColor( Color32 color )
	{
		base.SetColor( color );

		for( int i = 0; i < quad_list_.Length; i++ )
		{
			if( dir_ == 0 )
			{
				color.a = 0;
				quad_list_[i].color	= color;
			}
			else
			{
				// The inner ring is the most opaque and the border fades outward: i = 0 gets 96
				// and i = 4 gets 32.
				float alpha = 96 - 16 * i;
				color.a = (byte)alpha;

				quad_list_[i].color	= color;
			}
		}
	}

	/*! フェード状態ごとのデリゲート スライド */
	void DelegateFadeoutSlide()
	{
		state_time_ += Time.deltaTime;
		if( state_time_ < fade_time_ )
		{
			// pos grows linearly from 0 to size_x_*dir_, so the quad travels from its start offset
			// to 0. For example, with size_x_ 1280, dir_ 1 and fade_time_ 0.5, after 0.25 s pos is
			// 640 and X is 640.
			float pos	= size_x_ * ( state_time_ / fade_time_ ) * dir_;
			quad_.transform.LocalPositionX( size_x_ * dir_ - pos );
		}
		else
		{
			// This runs on the first frame at or past fade_time_. The position is set exactly
			// instead of from the formula, and the delegate is cleared with the screen covered.
			quad_.transform.LocalPositionX( 0 );
			SetState( State.kVisible , null );
		}
	}

	/*! フェード状態ごとのデリゲート スライド */
	void DelegateFadeinSlide()
	{
		state_time_	+= Time.deltaTime;
		if( state_time_  < fade_time_ )
		{
			float pos	= size_x_ * ( state_time_ / fade_time_ ) * dir_;
			// The quad moves from 0 toward -size_x_*dir_; the formula sets an absolute position,
			// so the wipe starts from 0 whatever the quad's previous offset.
			quad_.transform.LocalPositionX( 0 - pos );
		}
		else
		{
			// When the wipe finishes, the quad is parked at size_x_*dir_ and hidden, and the state
			// returns to invisible.
			quad_.transform.LocalPositionX( size_x_ * dir_ );
			quad_.gameObject.SetActive( false );
			SetState( State.kInvisible , null );
		}
	}
	/*! フェード状態ごとのデリゲート カーテン */
	void DelegateFadeoutShutter()
	{
		state_time_ += Time.deltaTime;
		if( state_time_ < fade_time_ )
		{
			float pos = size_y_ * ( state_time_ / fade_time_ ) * dir_;
			quad_.transform.LocalPositionY( size_y_ * dir_ - pos );
		}
		else
		{
			quad_.transform.LocalPositionY( 0 );
			SetState( State.kVisible , null );
		}
	}

	/*! フェード状態ごとのデリゲート カーテン */
	void DelegateFadeinShutter()
	{
		state_time_ += Time.deltaTime;
		if( state_time_ < fade_time_ )
		{
			float pos = size_y_ * ( state_time_ / fade_time_ ) * dir_;
			quad_.transform.LocalPositionY( 0 - pos );
		}
		else
		{
			quad_.transform.LocalPositionY( size_y_ * dir_ );
			quad_.gameObject.SetActive( false );
			SetState( State.kInvisible , null );
		}
	}
}
