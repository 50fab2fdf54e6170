using UnityEngine;

/// <summary>
/// ゲーム共通の拡張メソッド.
/// </summary>
public static class ExtensionManager
{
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
}
