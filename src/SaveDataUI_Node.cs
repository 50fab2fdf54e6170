/*
 * One row of the save/load list. It shows a slot's date and subtitle, picks a thumbnail from the
 * subtitle, and passes its press to the scene manager with its slot index.
 */
using UnityEngine;
using static Sony.Vita.SavedGame.SaveLoad;
using UnityEngine.UI;

public class SaveDataUI_Node : MonoBehaviour {
	[SerializeField] SaveLoadSceneManager saveLoadSceneManager;
	public Text text_date;
	public Text text_comment;
	public Image thumbnailImage;
	public int index;

	public enum ThumbnailType{
		Chapter00,
		Chapter01,
		Chapter02,
		Chapter03,
		Chapter04,
		Chapter05,
		Chapter06,
		Chapter07,
		Chapter08,
		Chapter09,
		Chapter10,
		ChapterEX,
		Empty,
		System,
	};

	public void SetNodeParameters(SavedGameSlotParams param){
		text_date.text = param.detail;
		text_comment.text = param.subTitle;
		// The subtitle picks the thumbnail: "empty" gives Empty and a leading "Ex" gives
		// ChapterEX. "Chapter03 Gym" takes Substring(7,2) "03", parses it as 3 and casts it to
		// Chapter03. Anything else, such as "SystemData", gives System. A subtitle shorter than a
		// checked substring length makes Substring throw.
		if(param.subTitle == "empty")
			SetThumbnailImage(ThumbnailType.Empty);
		else if(param.subTitle.Substring(0,2) == "Ex")
			SetThumbnailImage(ThumbnailType.ChapterEX);
		else if(param.subTitle.Substring(0,7) == "Chapter")
			SetThumbnailImage((ThumbnailType)int.Parse(param.subTitle.Substring(7,2)));
		else
			SetThumbnailImage(ThumbnailType.System);
	}

	public void SetThumbnailImage(ThumbnailType type){
		// The enum member's name is the sprite file name, so member names must match the files in
		// that Resources folder.
		thumbnailImage.sprite = Resources.Load<Sprite> ("AssetsForMobile/Sprites/SaveIcon/" + type.ToString());
	}

	public void ButtonPressed(){
		StartCoroutine (saveLoadSceneManager.DoSaveOrLoad (index));
	}
}
