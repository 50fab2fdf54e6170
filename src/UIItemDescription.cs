/*
 * Shows an item's image, name and description on tk2d widgets; each setter does nothing if its
 * widget is not assigned, and Available shows or hides the circle button object.
 */
using UnityEngine;

public class UIItemDescription : MonoBehaviour
{
	[SerializeField] tk2dSprite image;
	[SerializeField] tk2dTextMesh nameText;
	[SerializeField] tk2dTextMesh descriptionText;
	[SerializeField] tk2dSprite circleButton;
	bool available;

	public bool Available {
		get{ return available; }
		set{
			available = value;

			if (circleButton) {
				circleButton.gameObject.SetActive (available);
			}
		}
	}

	public void SetDisplayName( string name )
	{
		if (nameText) {
			nameText.text = name;
			nameText.Commit ();
		}
	}

	public void SetDisplayDescription( string description )
	{
		if (descriptionText) {
			descriptionText.text = string.Format ("{0}", description);
			descriptionText.Commit ();
		}
	}

	public void SetDisplayImage( string spriteName )
	{
		if (image) {
			// The renderer is hidden when the name is empty or missing from the sprite collection,
			// but spriteId is still assigned from the name lookup.
			image.GetComponent<Renderer> ().enabled = !string.IsNullOrEmpty (spriteName) && SpriteHelper.Exists (image.Collection, spriteName);
			image.spriteId = image.GetSpriteIdByName (spriteName);
		}
	}

	public void UpdateCircleButtonColor( Color color )
	{
		circleButton.color = color;
	}
}
