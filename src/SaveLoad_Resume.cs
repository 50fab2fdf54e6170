/*
 * Saves or loads one fixed resume slot without any UI or confirmation. The save uses the same
 * sequence as the save/load screen: wait, save game data, wait, save system data, wait.
 */
using UnityEngine;
using System.Collections;

public class SaveLoad_Resume : MonoBehaviour {
	const int resumeNodeNum = -10;

	public void ResumeSave(){
		StartCoroutine( SaveGameData(resumeNodeNum) );
	}

	public void ResumeLoad(){
		StartCoroutine( LoadGameData(resumeNodeNum) );
	}
	
	IEnumerator SaveGameData(int slotNum){
		// まだセーブが終わってないなら、終わるまで待機
		while( SystemForLua.IsSaving() == true ){
			yield return null;
		}
		
		//セーブが終わっていれば、処理を開始する
		SetSlotparam(true);
		SystemForLua.SaveGameData(slotNum, false);
		while( SystemForLua.IsSaving() == true ){
			yield return null;
		}
		
		SetSlotparam(false);
		SystemForLua.SaveSystemData();
		while( SystemForLua.IsSaving() == true ){
			yield return null;
		}
	}
	
	IEnumerator LoadGameData(int slotNum){
		SaveLoadController save_load_controller = SaveLoadController.Instance();
		save_load_controller.CallLoadForGameData(slotNum);
		while( save_load_controller.IsBusy() == true ){
			yield return null;
		}
		if( save_load_controller.IsSuccessLastDataLoad() == true ){
			// Unlike the load on the save/load screen, no scene objects are removed before
			// resuming.
			Common.Instance().ResumeGameData();
		}
		else {
			Debug.LogError("DataLoadFailed");
		}
	}
	
	void SetSlotparam(bool isGameData){
		// Chapter番号取得
		string chapter_num = Common.Instance().game_data.chapter_name;
		string text;
		if(isGameData == true){
			// The subtitle becomes "Chapter", the chapter name, then " ResumeData", so
			// SaveDataUI_Node reads the two characters after "Chapter" as the thumbnail number.
			text = "Chapter" + chapter_num + " ResumeData";
		} else {
			text = "SystemData";
		}
		
		
		// Uses the current culture's default format, unlike the fixed en-US "G" format in
		// SaveLoadSceneManager.
		string nowDate = System.DateTime.Now.ToString();
		
		SaveLoadController save_load_controller = SaveLoadController.Instance();
		save_load_controller.SetSlotParam("CoprseBD", text, nowDate);
		
		SaveLoadController.Instance().SetSlotIcon(chapter_num);
		
	}
}
