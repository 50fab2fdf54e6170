using UnityEngine;

/// <summary>
/// Helpers for tk2d sprites.
/// </summary>
public static class SpriteHelper
{
	/// <summary>
	/// Whether the collection has a sprite of that name: the id found for the name must be a sprite of that name.
	/// (The stand-in's placeholder collections learn every name they are asked for, so there it always has.)
	/// </summary>
	public static bool Exists (tk2dSpriteCollectionData collection, string name)
	{
		if (collection == null || name == null) {
			return false;
		}
		int id = collection.GetSpriteIdByName (name);
		return id >= 0 && id < collection.spriteDefinitions.Length && collection.spriteDefinitions [id].name == name;
	}

	/// <summary>
	/// Sets the colour of every sprite and text mesh in the tree under parent (parent included), except the objects
	/// named in excludes and everything under them.
	/// </summary>
	public static void ChangeChildrenColor (Transform parent, Color color, string[] excludes)
	{
		if (excludes != null && System.Array.IndexOf (excludes, parent.name) >= 0) {
			return;
		}
		foreach (tk2dBaseSprite sprite in parent.GetComponents<tk2dBaseSprite> ()) {
			sprite.color = color;
		}
		foreach (tk2dTextMesh text in parent.GetComponents<tk2dTextMesh> ()) {
			text.color = color;
		}
		foreach (Transform child in parent) {
			ChangeChildrenColor (child, color, excludes);
		}
	}
}
