using UnityEngine;
using Haunted;

/*! セーブ・ロード管理 */
/// <summary>
/// Loads games from SavedGames' slots into Common and keeps the slot parameters that the next save
/// writes beside its data. System data lives in a slot of its own, kSystemDataSlot, which no list
/// slot (0-29) or the resume slot (-10) uses. SavedGames works at once, so a load is over when
/// CallLoadForGameData returns.
/// </summary>
public class SaveLoadController
{
	public const int		kSystemDataSlot	= 100;

	static SaveLoadController	instance_;

	private bool			success_last_data_load_;

	public static SaveLoadController Instance()
	{
		if( instance_ == null )	instance_ = new SaveLoadController();
		return instance_;
	}

	/*! ゲームデータのロード: 空のスロットや読めないデータは失敗 */
	public void CallLoadForGameData( int slot )
	{
		success_last_data_load_		= false;
		SavedGames saved_games		= SavedGames.Instance();
		saved_games.SavedGameLoadList( slot );
		byte[] bytes				= saved_games.GetData( slot );
		if( bytes != null )
		{
			try
			{
				GameData game_data	= new GameData();
				game_data.ReadBytes( bytes );
				Common.Instance().game_data	= game_data;
				success_last_data_load_		= saved_games.IsSuccessLoaded();
			}
			catch( System.Exception e )
			{
				// Damaged data: the game in progress stays as it was.
				Debug.LogError( "SaveLoadController: cannot read the data in slot " + slot + ": " + e.Message );
			}
		}
	}

	/*! ロード中: ロードはその場で終わるので常に false */
	public bool IsBusy()
	{
		return false;
	}

	public bool IsSuccessLastDataLoad()
	{
		return success_last_data_load_;
	}

	/*! 次のセーブのスロット情報 */
	public void SetSlotParam( string title , string sub_title , string detail )
	{
		SavedGames.Instance().SetSlotParam( title , sub_title , detail );
	}

	public void SetSlotIcon( string file_name )
	{
		SavedGames.Instance().SetSlotIcon( file_name );
	}

	/*! 保存されたシステムデータがあれば読み込む */
	internal void ReadSystemData( SystemData system_data )
	{
		byte[] bytes	= SavedGames.Instance().GetData( kSystemDataSlot );
		if( bytes != null )	system_data.ReadBytes( bytes );
	}
}
