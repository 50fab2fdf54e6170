/*
 * Shorthands for setting one axis of a local position, toggling a transform's object, and changing
 * only a sprite's alpha. They also set text on a text mesh and commit it, either directly or from
 * a Lua string table. Table handles are disposed right after the read, so their registry
 * references are released.
 */
using System;
using UnityEngine;

/// <summary>
/// ゲーム共通の拡張メソッド.
/// </summary>
public static class ExtensionManager
{
	/// <summary>
	/// localPosition is a struct copy, so it is read, changed and written back; y and z are kept.
	/// </summary>
	public static void LocalPositionX( this Transform t , float x )
	{
		var p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void LocalPositionY( this Transform t , float y )
	{
		var p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	/*! 位置 (ローカル): 省いた軸は 0 */
	public static void LocalPosition( this Transform t , float x , float y = 0.0f , float z = 0.0f )
	{
		t.localPosition = new Vector3( x , y , z );
	}

	public static void SetActive( this Transform t , bool active )
	{
		t.gameObject.SetActive( active );
	}

	/// <summary>
	/// Returns -1 when nothing matches.
	/// </summary>
	public static int FindIndex<T>( this T[] array , Predicate<T> match )
	{
		return Array.FindIndex( array , match );
	}

	/*! スプライトの透明度だけを変える */
	public static void TK2DColorAlpha( this tk2dSprite sprite , float alpha )
	{
		var c = sprite.color;
		c.a = alpha;
		sprite.color = c;
	}

	/*! テキストを設定してメッシュに反映 */
	public static void SetText( this tk2dTextMesh mesh , string text )
	{
		mesh.text = text;
		// Without Commit the mesh keeps showing the old text.
		mesh.Commit();
	}

	/*! 文字列テーブル (Lua) の 1 から数えた位置の文字列 */
	public static void SetTextFromTable( this tk2dTextMesh mesh , string tablePath , int index )
	{
		using( var table = HauntedLua.Instance().GetTable( tablePath ) )
		{
			mesh.SetText( table.GetString( index ) );
		}
	}

	/*! 文字列テーブル (Lua) のキーの文字列 */
	public static void SetTextFromTable( this tk2dTextMesh mesh , string tablePath , string key )
	{
		using( var table = HauntedLua.Instance().GetTable( tablePath ) )
		{
			mesh.SetText( table.GetString( key ) );
		}
	}
}
