/*
 * Stores game saves as local files under the persistent data path and records each request's
 * outcome in boolean flags that callers poll. Instance creates the single object on first use,
 * creates the save folder, fills in default slot parameters and subscribes to the save plugin's
 * events. Save calls clear the flags, write a data file and a slot-parameter file for the slot,
 * then mark success at once. Load calls only mark success, and the bytes themselves come from
 * GetData. The whole folder can also be packed into one zip and restored from one.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using Sony.Vita.SavedGame;
using ObjectConvert;

public class SavedGames
{
	//Sony 8作品版 SlotParams
	public Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams slotParams;

	/// <summary>
	/// Every save, load and delete entry point calls ClearFlag first, so these flags describe only
	/// the most recent request.
	/// </summary>
	private bool isSaving=false;
	private bool isSaved=false;
	private bool isLoading=false;
	private bool isLoaded=false;
	private bool isCanceled=false;
	private bool isDeleted=false;
	private bool isSaveError=false;
	private bool isLoadError=false;
	private bool isLoadNoData=false;

	const int kSaveTypeSimple = 0;
	const int kSaveTypeList = 1;
	const int kSaveTypeAuto = 2;

	[NonSerialized]
	public readonly string localSaveFileDirectoryPath = Application.persistentDataPath + "/LocalSaveData";

	private string localZipArchivePath = Application.persistentDataPath + "/DataArchive.zip";

	static private SavedGames instance_ = null;


	public bool IsBusy(){	return false;	}

	public bool IsCanceled(){	return isCanceled;	}

	/// <summary>
	/// A save counts as finished once it has succeeded, failed or been cancelled; the error flags
	/// are set only by the plugin event handlers.
	/// </summary>
	public bool IsFinishSaved(){	return isCanceled||IsSuccessSaved()||isSaveError;	}

	public bool IsFinishLoaded(){	return isCanceled||IsSuccessLoaded()||isLoadError||isLoadNoData;	}

	public bool IsFinishDeleted(){	return isCanceled||isDeleted;	}

	public bool IsFailure(){	return isSaveError||isLoadError||isLoadNoData;	}

	/// <summary>
	/// isSaving must also be cleared for this to hold, and OnSavedGameSaved clears it when it sets
	/// isSaved.
	/// </summary>
	public bool IsSuccessSaved(){	return !isCanceled&&isSaved&&!isSaving;	}

	public bool IsSuccessLoaded(){	return !isCanceled&&isLoaded&&!isLoading;	}

	public bool SavedGameSaveSimple(byte[] bytes)
	{
		ClearFlag();

		isSaving=true;

		// Simple saves go to slot 0, so they share files with list slot 0; saveType does not
		// affect the file names.
		return SaveData(bytes, kSaveTypeSimple, 0);

	}
	public bool SavedGameSaveList(byte[] bytes, Int32 slotNum)
	{
		ClearFlag();

		isSaving=true;

		return SaveData(bytes, kSaveTypeList, slotNum);

	}

	public bool SavedGameAutoSave(byte[] bytes, Int32 saveSlotNum)
	{
		ClearFlag();

		isSaving = true;

		return SaveData(bytes, kSaveTypeAuto, saveSlotNum);
	}

	public bool SavedGameLoadSimple()
	{
		ClearFlag();

		isLoading=true;

		return LoadData(kSaveTypeSimple, 0);
	}
	public bool SavedGameLoadList(Int32 slotNum)
	{
		ClearFlag();

		isLoading=true;

		return LoadData(kSaveTypeList, slotNum);
	}

	public bool SavedGameAutoLoad(Int32 saveSlotNum)
	{
		ClearFlag();

		isLoading = true;

		return LoadData(kSaveTypeAuto, saveSlotNum);
	}

	//4作品版は常に成功
	public bool SavedGameDeleteList(){

		ClearFlag();

		DevLog("DeleteList by WindowsEditor");

		return true;
	}


	/// <summary>
	/// ゲームデータの取得.
	/// 新しい用途。
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="slotNum">Slot number.</param>
	//Create_savedata内で作成された.binを読み込みバイト列byteを返す
	public byte[] GetData(int slotNum){

		UnityEngine.Debug.Log("Getting SaveData... new");

		// The file name is built by concatenation, so slot 3 gives Save03_savedata and slot 12
		// gives Save012_savedata. The result is null when the file is missing or not in the layout
		// LoadDatafile expects.
		byte[] dataBytes = LoadDatafile("Save0"+slotNum+"_savedata");

		if (dataBytes == null) {

			UnityEngine.Debug.Log ("ERROR: No data");
		}

		else {

			UnityEngine.Debug.Log ("SaveData Gotten!");
		}

		return dataBytes;
	}

	///<summary>
	///SlotParams.titleのゲームセーブファイル名を設定する
	///</summary>
	public void SetSlotParam(string title, string subTitle, string detail){
		slotParams.title = title;
		slotParams.subTitle = subTitle;
		slotParams.detail = detail;
	}

	public void SetSlotIcon(string filename){
		// For example, filename SaveIcon/System gives streamingAssets/SaveIcon/System.png, the
		// same icon Initialise sets by default.
		slotParams.iconPath = Application.streamingAssetsPath + "/" + filename + ".png";

	}

	public void ClearFlag()
	{
		isSaving=false;
		isSaved=false;
		isLoading=false;
		isLoaded=false;
		isCanceled=false;
		isDeleted=false;
		isSaveError=false;
		isLoadError=false;
		isLoadNoData=false;
	}


	/// <summary>
	/// Mirrors the slot parameters as a class whose FixedString attributes give
	/// ObjectConvert.Converter a fixed size for each string, so the parameters can be written to
	/// bytes and read back.
	/// </summary>
	private class SavedGameSlotParamsTest
	{
		[FixedString(64)]
		public string title;
		[FixedString(64)]
		public string subTitle;
		[FixedString(256)]
		public string detail;
		[FixedString(128)]
		public string iconPath;

		//コンストラクタ
		public SavedGameSlotParamsTest(Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams param){
			this.title = param.title;
			this.subTitle = param.subTitle;
			this.detail = param.detail;
			this.iconPath = param.iconPath;
		}

		//バイト配列にパラメータをコピーする
		public Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams CopyParam(byte[] data)
		{
			// This object's fields are filled from the bytes first, then copied into a new
			// parameter struct that is returned.
			ObjectConvert.Converter.ToObject(this, data);

			Sony.Vita.SavedGame.SaveLoad.SavedGameSlotParams param;

			param.title = this.title;
			param.subTitle = this.subTitle;
			param.detail = this.detail;
			param.iconPath = this.iconPath;
			return param;
		}
	}

	private void CreateDatafile(string path, byte[] bytes)
	{
		// The byte array is wrapped in the formatter's stream format, so the file does not hold
		// the raw bytes alone; LoadDatafile reads them back without using the formatter.
		BinaryFormatter bf = new BinaryFormatter();

		// File.Create replaces any existing file of that name, so saving to a slot overwrites its
		// previous files.
		FileStream file = File.Create(localSaveFileDirectoryPath + "/" + path + ".bin");

		Debug.Log("path : " + localSaveFileDirectoryPath + "/" + path);

		bf.Serialize( file, bytes );
		file.Close();
	}

	public byte[] LoadDatafile(string path)
	{
		string path_ = localSaveFileDirectoryPath + "/" + path + ".bin";

		byte[] bytes = null;

		if( File.Exists( path_ ) )
		{
			FileStream file = File.Open( path_, FileMode.Open );

			// シリアライズされたバイト配列のみを読み取る
			using( BinaryReader reader = new BinaryReader( file ) )
			{
				// Skips a fixed 17-byte prefix and reads the payload only when the next byte is
				// 15. After that marker come an int that is skipped, the byte length, and one more
				// byte, then exactly that many bytes; any other marker leaves the result null.
				reader.ReadBytes( 17 );
				if( reader.ReadByte() == 15 )
				{
					reader.ReadInt32();
					int length = reader.ReadInt32();
					reader.ReadByte();
					bytes = reader.ReadBytes( length );
				}
			}
			file.Close();
		}
		else{
			Debug.Log("Is not exist file : " + path_);
		}

		return bytes;
	}
	/// <summary>
	/// セーブします.
	/// </summary>
	/// <returns><c>true</c>, if data was saved, <c>false</c> otherwise.</returns>
	/// <param name="bytes">バイトストリーム</param>
	/// <param name="saveType">セーブ方法</param>
	/// <param name="slotNum">何番目に保存するか</param>
	private bool SaveData(byte[] bytes, int saveType, Int32 slotNum)
	{
		// Nothing here catches exceptions, so an IO exception reaches the caller. The data file is
		// written before the slot-parameter file, so if the second write throws, the first has
		// already been replaced.
		DevLog("Saving SaveData...");
		//上記"Application.persistentDataPath"格納場所に、バイト列を.binファイルとして書き込む
		//					↓引数(送るbytes, パス) 

		CreateDatafile("Save0"+slotNum+"_savedata", bytes);

		SavedGameSlotParamsTest slotParamTestData = new SavedGameSlotParamsTest (this.slotParams);


		//					↓自身のslotParams変数に用意した出力配列間のparam変数をセット
		CreateDatafile("Save0"+slotNum+"_slotparam", ObjectConvert.Converter.ToBytes(slotParamTestData));

		// Completion is reported synchronously, so IsFinishSaved is already true when the save
		// entry point returns.
		OnSavedGameSaved();
		
		return true;
	}

	/// <summary>
	/// ロードします.
	/// </summary>
	/// <returns><c>true</c>, if data was loaded, <c>false</c> otherwise.</returns>
	/// <param name="saveType">Save type.</param>
	/// <param name="slotNum">Slot number.</param>
	private bool LoadData(int saveType, Int32 slotNum)
	{
		DevLog("Loading SaveData...");

		// No file is read here; the flags are set to loaded, and the caller fetches the bytes with
		// GetData.
		OnSavedGameLoaded();
		
		return true;
	}

	//ログの表示
	private void DevLog(string text)
	{
		Debug.Log(ToString()+" : "+text);
	}

	private void OnLog(Messages.PluginMessage msg)
	{
		DevLog(msg.Text);
	}

	private void OnLogWarning(Messages.PluginMessage msg)
	{
		DevLog("WARNING: " + msg.Text);
	}

	private void OnLogError(Messages.PluginMessage msg)
	{
		DevLog("ERROR: " + msg.Text);
	}

	/// <summary>
	/// The plugin-event overloads forward to the parameterless handlers that the local save and
	/// load paths call directly, so both routes set the same flags.
	/// </summary>
	private void OnSavedGameSaved(Messages.PluginMessage msg)
	{
		OnSavedGameSaved();
	}
	private void OnSavedGameSaved()
	{
		DevLog("SaveData Saved!");
		isSaving=false;
		isSaved=true;
	}

	private void OnSavedGameLoaded(Messages.PluginMessage msg)
	{
		OnSavedGameLoaded();
	}
	private void OnSavedGameLoaded()
	{
		DevLog("SaveData Loaded!");
		isLoading=false;
		isLoaded=true;
	}

	private void OnSavedGameCanceled(Messages.PluginMessage msg)
	{
		DevLog("Canceled");
		isCanceled=true;
	}

	private void OnGameDeleted(Messages.PluginMessage msg)
	{
		DevLog("Deleted");
		isDeleted=true;
	}

	private void OnSaveError(Messages.PluginMessage msg)
	{
		DevLog("SaveError");
		isSaveError=true;
	}

	private void OnLoadError(Messages.PluginMessage msg)
	{
		DevLog("LoadError");
		isLoadError=true;
	}

	private void OnLoadNoData(Messages.PluginMessage msg)
	{
		DevLog("LoadNoData");
		isLoadNoData=true;
	}

	private void SavedGameInitialise(Int32 SaveSlotCount)
	{
		// Each handler subscribed here is removed in OnDestroy. Instance calls Initialise only
		// when it creates the object, so the handlers are added once.
		Main.OnLog += OnLog;
		Main.OnLogWarning += OnLogWarning;
		Main.OnLogError += OnLogError;

		SaveLoad.OnGameSaved += OnSavedGameSaved;
		SaveLoad.OnGameLoaded += OnSavedGameLoaded;
		SaveLoad.OnCanceled += OnSavedGameCanceled;
		SaveLoad.OnGameDeleted += OnGameDeleted;
		SaveLoad.OnSaveError += OnSaveError;
		SaveLoad.OnLoadError += OnLoadError;
		SaveLoad.OnLoadNoData += OnLoadNoData;

	}

	void SavedGameUpdate()
	{
	}


	//ここからスクリプト

	/// <summary>
	/// パラメータ初期化処理
	/// </summary>
	private void Initialise(int SaveSlotCount)
	{
		DevLog("This Application.platform = " + Application.platform.ToString());

		if (!Directory.Exists (localSaveFileDirectoryPath)) {

			Directory.CreateDirectory (localSaveFileDirectoryPath);
		}

			ClearFlag();

			slotParams = new SaveLoad.SavedGameSlotParams();
			slotParams.title = "Game Title Test";
			slotParams.subTitle = "Game SubTitle Test";
			slotParams.detail = "Game Detail Test";
			slotParams.iconPath = Application.streamingAssetsPath+"/SaveIcon/System.png";

			SavedGameInitialise (SaveSlotCount);
	}

	/// <summary>
	/// 破棄時処理
	/// </summary>
	public void OnDestroy()
	{
		// This class is not a MonoBehaviour, so OnDestroy and Update run only when some caller
		// invokes them.
		DevLog("OnDestroy");

		Main.OnLog -= OnLog;
		Main.OnLogWarning -= OnLogWarning;
		Main.OnLogError -= OnLogError;
		
		SaveLoad.OnGameSaved -= OnSavedGameSaved;
		SaveLoad.OnGameLoaded -= OnSavedGameLoaded;
		SaveLoad.OnCanceled -= OnSavedGameCanceled;
		SaveLoad.OnGameDeleted -= OnGameDeleted;
		SaveLoad.OnSaveError -= OnSaveError;
		SaveLoad.OnLoadError -= OnLoadError;
		SaveLoad.OnLoadNoData -= OnLoadNoData;
	}

	/// <summary>
	/// 毎フレーム更新処理
	/// </summary>
	public void Update()
	{
		SavedGameUpdate();
	}
		
	public string LocalZipArchivePath(){
		return localZipArchivePath;
	}

	public string Zip_SaveDataDirectory(){
	
		// Directory.GetFiles lists only the folder's top-level files, so the archive holds the
		// slot files without any subfolders.
		ZipUtil.Zip (localZipArchivePath, Directory.GetFiles (localSaveFileDirectoryPath));

		return localZipArchivePath;
	}

	public void UnZip_SaveDataDirectory(string cloudZipPath){

		// A trial extraction aside fails on a missing or corrupt archive before anything is
		// deleted. Then every local slot file is deleted before extraction, so the folder ends up
		// holding only what the archive contains.
		ZipUtil.Unzip (cloudZipPath, localSaveFileDirectoryPath + "_restore");
		Directory.Delete (localSaveFileDirectoryPath + "_restore", true);
		string[] localFilePath = Directory.GetFiles (localSaveFileDirectoryPath);

		if (localFilePath != null) {

			foreach (string path in localFilePath) {

				File.Delete (path);
			}
		}

		ZipUtil.Unzip (cloudZipPath, localSaveFileDirectoryPath);

	}

	/// <summary>
	/// このクラスのシングルトンインスタンスを返します
	/// </summary>
	/// <returns>インスタンス</returns>
	static public SavedGames Instance()
	{
		// The object is created on the first call, and 30 is passed through to SavedGameInitialise
		// as the slot count.
		if (instance_ == null) {

			instance_ = new SavedGames ();

			instance_.Initialise (30);
		}

		return instance_;
	}
}
