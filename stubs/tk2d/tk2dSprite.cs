// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite) and sprite collections (tk2dSpriteCollectionData,
// tk2dSpriteDefinition). The art is missing, so a collection is a blank placeholder that learns every name it is
// asked for, and a sprite shows the name last set.
using System;
using UnityEngine;

/// <summary>One sprite of a collection; only its name is kept.</summary>
[Serializable]
public class tk2dSpriteDefinition
{
	public string name = "";
}

/// <summary>
/// Sprite names to ids. Names may be listed in a scene file (<c>"spriteDefinitions": [{"name": "a"}]</c>);
/// any other name asked for gets the next id. A collection with nothing listed first gives id 0 to the blank
/// sprite "", so a sprite that was never set shows nothing and matches no name.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int GetSpriteIdByName(string name)
	{
		name = name ?? "";
		if (spriteDefinitions == null || spriteDefinitions.Length == 0) spriteDefinitions = new[] { new tk2dSpriteDefinition() };
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		Array.Resize(ref spriteDefinitions, spriteDefinitions.Length + 1);
		spriteDefinitions[spriteDefinitions.Length - 1] = new tk2dSpriteDefinition { name = name };
		return spriteDefinitions.Length - 1;
	}

	internal tk2dSpriteDefinition Definition(int id)
	{
		if (spriteDefinitions == null || spriteDefinitions.Length == 0) GetSpriteIdByName("");
		return id >= 0 && id < spriteDefinitions.Length ? spriteDefinitions[id] : null;
	}

	/// <summary>A placeholder collection of its own, outside the scene (an asset, as a real collection prefab is).</summary>
	internal static tk2dSpriteCollectionData CreatePlaceholder()
	{
		return World.Build(() => new GameObject("tk2dSpriteCollection").AddComponent<tk2dSpriteCollectionData>(), true);
	}
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
	/// <summary>Left empty in a scene file, the sprite gets a placeholder collection of its own on first use.</summary>
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int spriteId_;
	[SerializeField] Color color_ = Color.white;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (ReferenceEquals(collection, null)) collection = tk2dSpriteCollectionData.CreatePlaceholder();
			return collection;
		}
	}

	public int spriteId { get { return spriteId_; } set { spriteId_ = value; } }
	public Color color { get { return color_; } set { color_ = value; } }

	public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public bool SetSprite(string spriteName)
	{
		spriteId = GetSpriteIdByName(spriteName);
		return true;
	}
	public tk2dSpriteDefinition GetCurrentSpriteDef() { return Collection.Definition(spriteId_); }
}

public class tk2dSprite : tk2dBaseSprite { }
