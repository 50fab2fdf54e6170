/*
 * A list row that shows its selection line only while it is selected and displays text taken from
 * a string reference; its marking methods store nothing, and GetMarked always returns false.
 */
using UnityEngine;
using UI.List;


public class UIListItem : UIListItemBase {
	[SerializeField] Transform selectionLine;
	[SerializeField] tk2dTextMesh text;

	protected override void Awake(){
		base.Awake();
		SetSelected(false);
	}

	public override void SetSelected(bool selected){
		this.selected = selected;
		if(!selectionLine){
			return;
		}

		selectionLine.gameObject.SetActive(selected);
	}

	public override bool GetSelected(){
		return selected;
	}

	public override void SetMarked(bool marked){
	}

	public override bool GetMarked(){
		return false;
	}

	public override void Notify(object reference){
		// The reference must be a string containing at least one '|'; for example, "a|Label"
		// displays "Label".
		string[] item = ((string)reference).Split('|');
		text.text = item[1];
		text.Commit();
	}
}
