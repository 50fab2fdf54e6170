/*
 * Runs the save/load screen. It clones one template row into 30 slot rows, fills each from that
 * slot's stored parameter file, and routes a row press to the save or load flow for the current
 * mode. Both flows wait on a shared confirm choice and disable the row buttons while work runs.
 * Save mode pauses game time, so the fades use real-time waits and OnDestroy restores the saved
 * scale.
 */
using UnityEngine;
using System.Collections;
using static Sony.Vita.SavedGame.SaveLoad;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.Globalization;
using UnityEngine.UI;
using ObjectConvert;

public class SaveLoadSceneManager : MonoBehaviour {
	const int resumeNodeNum = -10;
	
	/// <summary>
	/// A single reused scratch object; each CopyParam call overwrites its fields from the bytes
	/// before copying them out.
	/// </summary>
	SavedGameSlotParamsTest paramsTest = new SavedGameSlotParamsTest();

	[SerializeField] Image title;
	[SerializeField] Sprite saveTitleSprite;
	[SerializeField] Sprite loadTitleSprite;


	/// <summary>
	/// Parallel lists indexed by slot number, because CreateNodes adds row i at position i.
	/// </summary>
	List<SaveDataUI_Node> nodes = new List<SaveDataUI_Node>();
	List<Button> buttons = new List<Button>();
	int nodeCount;

	public enum SaveLoadScene_Mode{
		Save,
		Load,
	}
	
	SaveLoadScene_Mode mode = SaveLoadScene_Mode.Load;

	/// <summary>
	/// In Save mode Time.timeScale becomes 0. Awake has already stored the previous scale, which
	/// OnDestroy puts back.
	/// </summary>
	public void SetMode(SaveLoadScene_Mode m){
		mode = m;
		if(mode == SaveLoadScene_Mode.Save){
			Time.timeScale = 0.0f;
			title.sprite = saveTitleSprite;
			prohibitVirtualPad.SetActive(true);
			confirmWindowText.text = "Overwrite this data?";
		}
		else{
			title.sprite = loadTitleSprite;
			confirmWindowText.text = "Load this data?";
		}
	}

	[SerializeField] GameObject content;
	[SerializeField] Image blackScreen;
	[SerializeField] GameObject canvasItems;
	[SerializeField] GameObject LoadConfirmScreen;
	[SerializeField] GameObject prohibitVirtualPad;
	[SerializeField] Text confirmWindowText;

	CultureInfo cultureInfo;

	private float defaultTimeScale = 1.0f;
	
	private void OnDestroy(){
		Time.timeScale = defaultTimeScale;
	}

	private void Awake(){
		defaultTimeScale = Time.timeScale;
	}

	IEnumerator Start () {
		cultureInfo = new CultureInfo("en-US");

		canvasItems.SetActive(false);
		nodeCount = 30;
		CreateNodes();
		GetNodeDataPram(0);

		blackScreen.color = Color.clear;
		blackScreen.DOColor(Color.black, 0.30f);
		yield return new WaitForSecondsRealtime(0.30f);
		canvasItems.SetActive(true);
		blackScreen.color = Color.black;
		blackScreen.DOColor(Color.clear, 0.30f);
		yield return new WaitForSecondsRealtime(0.30f);
		// The overlay stops catching raycasts only after the fade-in ends, so rows cannot be
		// pressed during the transition.
		blackScreen.raycastTarget = false;
		yield break;
	}

	void CreateNodes(){
		
		// The content object's first child is the template and becomes slot 0. Each clone is
		// parented to the same content and rescaled to one so it matches the template.
		GameObject firstNode = content.transform.GetChild(0).gameObject;
		SaveDataUI_Node firstNodeScript = firstNode.GetComponent<SaveDataUI_Node>();
		firstNodeScript.index = 0;
		firstNodeScript.SetNodeParameters(GetNodeDataPram(firstNodeScript.index));
		nodes.Add(firstNodeScript);
		buttons.Add(firstNodeScript.GetComponentInChildren<Button>());
		
		for(int i = 1; i < nodeCount; i++){
			GameObject nextNode = Instantiate(firstNode) as GameObject;
			nextNode.transform.SetParent(content.transform);
			nextNode.transform.localScale = Vector3.one;
			firstNodeScript = nextNode.GetComponent<SaveDataUI_Node>();
			firstNodeScript.index = i;
			firstNodeScript.SetNodeParameters(GetNodeDataPram(firstNodeScript.index));
			nodes.Add(firstNodeScript);
			buttons.Add(firstNodeScript.GetComponentInChildren<Button>());
		}
	}

	Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams GetNodeDataPram(int slotNum){
		SavedGames savedgames = SavedGames.Instance();
		string slotParamsFileName = "_slotparam";
		// The file name is "Save0", the slot number, then "_slotparam"; slot 3 reads
		// "Save03_slotparam" and slot 12 reads "Save012_slotparam". A null result gives
		// all-"empty" parameters, which rows and the confirm flows treat as an empty slot.
		byte[] Paramdata = savedgames.LoadDatafile("Save0"+ slotNum + slotParamsFileName);
		if(Paramdata == null){
			return paramsTest.ResetPrams();
		}

		return paramsTest.CopyParam(Paramdata);
	}

	class SavedGameSlotParamsTest{

		/// <summary>
		/// Converter.ToObject fills these fields from the slot file bytes; the FixedString sizes
		/// annotate each field for that conversion.
		/// </summary>
		[ObjectConvert.FixedString(64)]
		public string title = "title";
		[ObjectConvert.FixedString(64)]
		public string subTitle = "subtitle";
		[ObjectConvert.FixedString(256)]
		public string detail = "detail";
		[ObjectConvert.FixedString(128)]
		public string iconPath = "iconPath";

		public Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams ResetPrams(){
			Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams param;
			param.title = "empty";
			param.subTitle = "empty";
			param.detail = "empty";
			param.iconPath = "empty";
			return param;
		}

		public Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams CopyParam(byte[] data){
			ObjectConvert.Converter.ToObject(this, data);
			Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams param;
			param.title = title;
			param.subTitle = subTitle;
			param.detail = detail;
			param.iconPath = iconPath;
			return param;
		}

	};

	#region Save Load
	/// <summary>
	/// Waits for any save already running, then saves game data and then system data, polling
	/// IsSaving each frame. Slot parameters are set right before each save, so the game save
	/// carries chapter and location text and the system save carries "SystemData". Finally the slot
	/// file is read again to refresh the row.
	/// </summary>
	public IEnumerator Save_A_Data(int slotNum){
		// まだセーブが終わってないなら、終わるまで待機
		while( SystemForLua.IsSaving() == true ){
			yield return null;
		}
		
		//セーブが終わっていれば、処理を開始する
		SetSlotparam(true);
		SystemForLua.SaveGameData(slotNum);
		while( SystemForLua.IsSaving() == true ){
			yield return null;
		}
		
		SetSlotparam(false);
		SystemForLua.SaveSystemData();
		while( SystemForLua.IsSaving() == true ){
			yield return null;
		}
		Debug.Log("セーブおわた");
		
		nodes[slotNum].SetNodeParameters(GetNodeDataPram(slotNum));
	}


	public enum LoadConfirmChoice{
		empty,
		yes,
		no,
	}



	/// <summary>
	/// Answers the confirm window. WaitLoadGameData and SaveConfirmWindow poll the stored choice
	/// each frame until it is no longer empty.
	/// </summary>
	public void SetLoadConfirmChoice(bool b){
		if(b){
			loadConfirmChoice = LoadConfirmChoice.yes;
		}
		else{
			loadConfirmChoice = LoadConfirmChoice.no;
		}
	}

	LoadConfirmChoice loadConfirmChoice = LoadConfirmChoice.empty;

	IEnumerator WaitLoadGameData(int slotNum){
		// A press on a row showing "empty" is ignored, with no sound.
		if(nodes[slotNum].text_comment.text == "empty"){
			yield break;
		}
		AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kDecide );
		LoadConfirmScreen.SetActive(true);
		// The choice is reset before waiting, so an answer left from an earlier prompt does not
		// end the wait at once.
		loadConfirmChoice = LoadConfirmChoice.empty;
		while(loadConfirmChoice == LoadConfirmChoice.empty){
			yield return null;
		}

		if(loadConfirmChoice == LoadConfirmChoice.yes){
			yield return StartCoroutine( LoadGameData(slotNum) );
		}
		else{
			AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kCancel );
		}
		
		LoadConfirmScreen.SetActive(false);

	}
	
	IEnumerator LoadGameData(int slotNum){
		// The rows stay disabled after a successful load; only a failed load turns them back on.
		for(int i = 0; i < buttons.Count; i++){
			buttons[i].interactable = false;
		}

		SaveLoadController save_load_controller = SaveLoadController.Instance();
		save_load_controller.CallLoadForGameData(slotNum);
		while( save_load_controller.IsBusy() == true ){
			yield return null;
		}
		if( save_load_controller.IsSuccessLastDataLoad() == true ){
			GameObject prohibit = GameObject.Find("ProhibitQuickSave");
			if(prohibit != null){
				Destroy(prohibit);
			}

			GameObject redhelmTimer = GameObject.Find("TimerRedhelmChap4");
			if(redhelmTimer != null){
				Destroy(redhelmTimer);
			}
			
			Common.Instance().ResumeGameData();
			AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kDecide );
		}
		else {
			Debug.Log("DataLoadFailed");
			for(int i = 0; i < buttons.Count; i++){
				buttons[i].interactable = true;
			}
		}
	}

	void SetSlotparam(bool isGameData){
		// Chapter番号取得
		string chapter_num = Common.Instance().game_data.chapter_name;
		string text;
		// Game data text is "Chapter", the chapter name, a space, then the active scene's map
		// name. For example, chapter name "03" in hus_ayumi_living_e gives "Chapter03 Shinozaki
		// Residence Living Room". If the scene is not in the table, the lookup throws.
		if(isGameData == true){
			// データが game data なら chapter数と場所
			text = "Chapter" + chapter_num + " " + mapNameDB.mapNameDict[SceneManager.GetActiveScene().name];
		} else {
			text = "SystemData";
		}
		
		
		// Uses the en-US culture created in Start with the "G" pattern (short date plus long
		// time), so the text does not follow the device locale and Start must have run first.
		string nowDate = System.DateTime.Now.ToString("G", cultureInfo);

		SaveLoadController save_load_controller = SaveLoadController.Instance();
		save_load_controller.SetSlotParam("CoprseBD", text, nowDate);

		SaveLoadController.Instance().SetSlotIcon(chapter_num);

	}

	MapNameDB_Mobile mapNameDB = new MapNameDB_Mobile();



	#endregion

	public IEnumerator DoSaveOrLoad(int slotNum){
		// Load mode disables rows only once a confirmed load begins. Save mode disables them for
		// the whole confirm-and-save and enables them again afterwards.
		if(mode == SaveLoadScene_Mode.Load){
			yield return StartCoroutine( WaitLoadGameData(slotNum) );
		}
		else{
			for(int i = 0; i < buttons.Count; i++){
				buttons[i].interactable = false;
			}
			yield return StartCoroutine( SaveConfirmWindow(slotNum) );
			for(int i = 0; i < buttons.Count; i++){
				buttons[i].interactable = true;
			}
		}
	}

	IEnumerator SaveConfirmWindow(int slotNum){
		AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kDecide );
		// Saving into an empty slot skips the confirm window.
		if(nodes[slotNum].text_comment.text == "empty"){
			yield return StartCoroutine( Save_A_Data(slotNum) );
			yield break;
		}
		LoadConfirmScreen.SetActive(true);
		loadConfirmChoice = LoadConfirmChoice.empty;
		while(loadConfirmChoice == LoadConfirmChoice.empty){
			yield return null;
		}
		
		if(loadConfirmChoice == LoadConfirmChoice.yes){
			AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kDecide );
			yield return StartCoroutine( Save_A_Data(slotNum) );
		}
		else{
			AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kCancel );
		}
		
		LoadConfirmScreen.SetActive(false);
	}



	public void OnBackButtonClick(){
		AudioSystem.Instance().PlaySystem( AudioSystem.SystemClip.kCancel );
		StartCoroutine( OnBackButtonClickCR() );
	}

	IEnumerator OnBackButtonClickCR(){
		blackScreen.raycastTarget = true;
		blackScreen.color = Color.clear;
		blackScreen.DOColor(Color.black, 0.30f);
		yield return new WaitForSecondsRealtime(0.30f);
		canvasItems.SetActive(false);
		blackScreen.color = Color.black;
		blackScreen.DOColor(Color.clear, 0.30f);
		yield return new WaitForSecondsRealtime(0.30f);
		// Destroying the screen runs OnDestroy, which restores the time scale that Save mode set
		// to 0.
		Destroy(gameObject);
		yield break;
	}
}
