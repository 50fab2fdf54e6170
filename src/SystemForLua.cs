using System;
using UnityEngine;

/*! スクリプト用システム */
/// <summary>
/// Saving for the scripts and the save screens: the game data into a slot, the system data into
/// SaveLoadController.kSystemDataSlot; and the system data's flags for the scripts. The slot parameters set through SaveLoadController before
/// each save are written beside it. Saves are written at once, so none is ever still going.
/// </summary>
public class SystemForLua
{
	/*! セーブ中: セーブはその場で終わるので常に false */
	public static bool IsSaving()
	{
		return false;
	}

	/*! システムデータ: スクリプトがフラグを立てる */
	public static Haunted.SystemDataForLua GetSystemData()
	{
		return new Haunted.SystemDataForLua( Common.Instance().system_data );
	}

	/*! ゲームデータのセーブ: list が false なら自動セーブ (再開用スロット) として */
	public static void SaveGameData( int slot , bool list = true )
	{
		byte[] bytes	= Common.Instance().game_data.ToBytes();
		Save( () => list ? SavedGames.Instance().SavedGameSaveList( bytes , slot ) : SavedGames.Instance().SavedGameAutoSave( bytes , slot ) );
	}

	/*! システムデータのセーブ */
	public static void SaveSystemData()
	{
		byte[] bytes	= Common.Instance().system_data.ToBytes();
		Save( () => SavedGames.Instance().SavedGameSaveList( bytes , SaveLoadController.kSystemDataSlot ) );
	}

	static void Save( Func<bool> write )
	{
		try
		{
			write();
		}
		catch( System.IO.IOException e )
		{
			Debug.LogError( "SystemForLua: save failed: " + e.Message );
		}
	}
}
