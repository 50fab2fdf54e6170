/*
 * Tests check list items, item descriptions, choice items and the next-icon animation in one
 * shared scene, reading tk2d sprite names, committed text and colors.
 */
using System.Collections.Generic;
using System.Linq;
using Adventure;
using UI.List;
using UnityEngine;
using Xunit;

/// <summary>The first-commit scripts joined with the tk2d stand-in, on tests/Scenes/Tk2dJobs.json.</summary>
public class Tk2dJobsTests : WorldTest
{
	/// <summary>
	/// Each test starts from the world the base reset, then loads this scene.
	/// </summary>
	public Tk2dJobsTests() { LoadScene("Tk2dJobs.json"); }

	[Fact]
	public void NextIconTurns24StepsThenBlinksAndStartsOver()
	{
		var icon = Find("NextIcon");
		// Joins the z rotation, rounded and taken mod 360, with the sprite name minus
		// adv_message_, as in 330 01.
		string State() { return Mathf.RoundToInt(icon.transform.eulerAngles.z) % 360 + " " + Sprite("NextIcon").Replace("adv_message_", ""); }
		var seen = new List<string>();
		for (int f = 0; f < 70; f++)
		{
			Frames(1);
			// Only changes are kept, so each state appears once in order.
			if (seen.Count == 0 || seen[seen.Count - 1] != State()) seen.Add(State());
		}
		// Turn i shows (720 - 30i) mod 360, from 330 down to 0 after 24 turns; then come blink
		// sprites 02, 03, 04, 03, 02, 01 at angle 0, and the cycle restarts at 330.
		var turns = Enumerable.Range(1, 24).Select(i => (720 - 30 * i) % 360 + " 01");
		var blinks = new[] { 2, 3, 4, 3, 2, 1 }.Select(n => "0 0" + n);
		Assert.Equal(turns.Concat(blinks).Append("330 01"), seen);

		// After 57 more frames the icon is mid-blink; re-enabling it resets it to 0 01, and the
		// next frame turns it again.
		Frames(57);
		Assert.Equal("0 04", State());
		icon.SetActive(false);
		icon.SetActive(true);
		Assert.Equal("0 01", State());
		Frames(1);
		Assert.Equal("330 01", State());
	}

	[Fact]
	public void ListItemShowsTextAfterBarAndSelectionLine()
	{
		IListItemBase item = Find("Item").GetComponent<UIListItem>();
		Assert.Null(Find("Item/SelectionLine"));
		item.SetSelected(true);
		Assert.True(item.GetSelected());
		Assert.NotNull(Find("Item/SelectionLine"));
		// Only the text after the bar is shown.
		item.Notify("a|b");
		Assert.Equal("b", Text("Item/Label"));
		item.SetSelected(false);
		Assert.Null(Find("Item/SelectionLine"));
	}

	[Fact]
	public void ItemDescriptionShowsNameTextImageAndCircle()
	{
		var d = Find("Description").GetComponent<UIItemDescription>();
		var image = Find("Description/Image").GetComponent<Renderer>();
		d.SetDisplayName("Key");
		d.SetDisplayDescription("Opens the gate");
		// An empty image name hides the renderer, and a name shows it again.
		d.SetDisplayImage("");
		Assert.False(image.enabled);
		d.SetDisplayImage("item_key");
		Assert.True(image.enabled);
		Assert.Equal(new[] { "Key", "Opens the gate", "item_key" }, new[] { Text("Description/Name"), Text("Description/Text"), Sprite("Description/Image") });
		d.Available = false;
		Assert.Null(Find("Description/Circle"));
		d.Available = true;
		Assert.NotNull(Find("Description/Circle"));
		d.UpdateCircleButtonColor(Color.red);
		Assert.Equal(Color.red, Find("Description/Circle").GetComponent<tk2dSprite>().color);
	}

	[Fact]
	public void ChoiceItemSwitchesIconCommitsTextAndFades()
	{
		var c = Find("Choice").GetComponent<ChoiceWindowItem>();
		Assert.Equal("Choose", Text("Choice/Label"));
		// The icon sprite is set only on the first frame.
		Frames(1);
		Assert.Equal("choice_off", Sprite("Choice/Icon"));
		c.SetIconActive(true);
		Assert.Equal("choice_on", Sprite("Choice/Icon"));
		c.SetIconActive(false);
		Assert.Equal("choice_off", Sprite("Choice/Icon"));
		c.SetText("Go north");
		Assert.Equal("Go north", Text("Choice/Label"));
		// SetAlpha keeps each part's own color and replaces only its alpha.
		c.SetAlpha(0.25f);
		Assert.Equal(new Color(1, 0.5f, 0, 0.25f), Find("Choice/Icon").GetComponent<tk2dSprite>().color);
		Assert.Equal(new Color(0, 0, 1, 0.25f), Find("Choice/Label").GetComponent<tk2dTextMesh>().color);
	}
}
