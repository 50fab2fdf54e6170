/*
 * Shows one choice entry as an icon that swaps between two named sprites for its on and off
 * states, plus a line of text, and fades both together.
 */
using UnityEngine;

namespace Adventure
{
	public class ChoiceWindowItem : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite icon_ = null;
		[SerializeField]
		private string icon_off_name_ = "";
		[SerializeField]
		private string icon_on_name_ = "";
		private int icon_off_id_ = 0;
		private int icon_on_id_ = 0;
		[SerializeField]
		private tk2dTextMesh text_ = null;

		private void Start()
		{
			// Names are resolved to sprite ids once, here; until Start runs, both ids are 0.
			icon_off_id_ = icon_.GetSpriteIdByName(icon_off_name_);
			icon_on_id_ = icon_.GetSpriteIdByName(icon_on_name_);
			SetIconActive(false);
		}

		private void OnDestroy()
		{
			icon_ = null;
			text_ = null;
		}

		public void SetIconActive(bool active)
		{
			icon_.spriteId = active ? icon_on_id_ : icon_off_id_;
		}

		public void SetText(string text)
		{
			text_.text = text;
			text_.Commit();
		}

		public void SetAlpha(float alpha)
		{
			// Only alpha changes here; the icon and the text each keep their own colour channels.
			Color alpha_color = icon_.color;
			alpha_color.a = alpha;
			icon_.color = alpha_color;

			alpha_color = text_.color;
			alpha_color.a = alpha;
			text_.color = alpha_color;
		}
	}
}
