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
}
