/*
 * Draws text_ on screen during each GUI pass as a box sized to fit the text, with its top-left
 * corner at position_, and draws nothing while the text is null or empty. update_event runs every
 * frame so other code can refresh the text or position, and an optional delegate can supply the
 * style.
 */
using UnityEngine;
using System;

// デバッグ文字列をOnGUIで表示するクラス
public class DebugOnGUIText : MonoBehaviour
{

	// 位置
	[SerializeField]
	private Vector2 position_ = Vector2.zero;

	// テキスト
	[SerializeField]
	private string text_ = string.Empty;

	public Vector2 position
	{
		get { return position_; }
		set { position_ = value; }
	}

	public string text
	{
		get { return text_; }
		set { text_ = value; }
	}

	// 更新イベント
	public event Action	update_event;

	// デリゲートでスタイルを定める
	public Func<GUIStyle>	on_gui_style_delegate	= null;

	// 更新毎処理
	private void Update()
	{
		if( update_event != null )
		{
			update_event();
		}
	}

	// デバッグ文字列描画
	private void OnGUI()
	{
		if( string.IsNullOrEmpty( text_ ) == false )
		{
			GUIStyle	style	= null;

			// スタイル指定
			if( on_gui_style_delegate != null )	style	= on_gui_style_delegate();
			// The skin's box style is used both when no delegate is set and when the delegate
			// returns null.
			if( style == null )	style	= GUI.skin.box;

			GUIContent	content	= new GUIContent( text_ );
			Vector2		size	= style.CalcSize( content );

			Rect		rect	= new Rect( position_.x , position_.y , size.x , size.y );
			GUI.Box( rect , content , style );
		}
	}
}
