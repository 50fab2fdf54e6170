/*
 * AddComponent puts a MeshRenderer on the object, then adds this component and returns it.
 */
using UnityEngine;

/// <summary>
/// 頂点カラーで塗るクワッド. 大きさと色を持つ.
/// </summary>
public class QuadVertexColor : MonoBehaviour
{
	public Vector2 size;
	public Color32 color;

	public static QuadVertexColor AddComponent( GameObject obj )
	{
		obj.AddComponent<MeshRenderer>();
		return obj.AddComponent<QuadVertexColor>();
	}
}
