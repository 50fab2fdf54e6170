using System;
using System.Collections;
using System.IO;

using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Sits beside the backup dialog and does its work on the Play Games saved-games server: the save folder goes up as
/// one zipped snapshot and comes back from it. Each request ends by moving the dialog to its result state; a request
/// the server never answers is left to the dialog's timeout.
/// </summary>
public class BackupController : MonoBehaviour
{
	/// <summary>
	/// The one snapshot on the server that holds the backup.
	/// </summary>
	private const string SNAPSHOT_NAME = "SaveDataBackup";

	[SerializeField]
	private BackupAndRestore backupAndRestore;

	private void Start()
	{
		// GameCenter_iOS sets up the Play Games platform with saved games and signs in, on its first use.
		GameCenter_iOS.Instance();
	}

	/// <summary>
	/// Zips the save folder, then sends it; moves the dialog to Backup_SyncCompleted, or Backup_FailedToConnection.
	/// </summary>
	public IEnumerator SendBackUp()
	{
		byte[] data = File.ReadAllBytes(SavedGames.Instance().Zip_SaveDataDirectory());

		// The transferring message shows for a frame before the request goes out.
		yield return null;

		OpenSnapshot(delegate (ISavedGameMetadata game)
		{
			PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), data,
				delegate (SavedGameRequestStatus status, ISavedGameMetadata saved)
				{
					backupAndRestore.SwitchState(status == SavedGameRequestStatus.Success
						? BackupAndRestore.iCloudConnectionState.Backup_SyncCompleted
						: BackupAndRestore.iCloudConnectionState.Backup_FailedToConnection);
				});
		});
	}

	/// <summary>
	/// Reads the snapshot back and unzips it over the save folder; moves the dialog to Restore_Finished,
	/// Restore_NoBackupData when nothing was sent, Restore_DataCorrupted when it is no readable archive (the save
	/// folder is left as it is), or Backup_FailedToConnection.
	/// </summary>
	public void StartRestore()
	{
		OpenSnapshot(delegate (ISavedGameMetadata game)
		{
			PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, delegate (SavedGameRequestStatus status, byte[] data)
			{
				if (status != SavedGameRequestStatus.Success)
				{
					backupAndRestore.SwitchState(BackupAndRestore.iCloudConnectionState.Backup_FailedToConnection);
					return;
				}
				if (data == null || data.Length == 0)
				{
					backupAndRestore.SwitchState(BackupAndRestore.iCloudConnectionState.Restore_NoBackupData);
					return;
				}

				string zipPath = SavedGames.Instance().LocalZipArchivePath();
				File.WriteAllBytes(zipPath, data);

				try
				{
					SavedGames.Instance().UnZip_SaveDataDirectory(zipPath);
				}
				catch (InvalidDataException)
				{
					backupAndRestore.SwitchState(BackupAndRestore.iCloudConnectionState.Restore_DataCorrupted);
					return;
				}
				backupAndRestore.SwitchState(BackupAndRestore.iCloudConnectionState.Restore_Finished);
			});
		});
	}

	/// <summary>
	/// Signs in if needed and opens the snapshot; a refusal at either step moves the dialog to
	/// Backup_FailedToConnection.
	/// </summary>
	private void OpenSnapshot(Action<ISavedGameMetadata> opened)
	{
		Action open = delegate
		{
			PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(SNAPSHOT_NAME, DataSource.ReadNetworkOnly,
				ConflictResolutionStrategy.UseLongestPlaytime, delegate (SavedGameRequestStatus status, ISavedGameMetadata game)
				{
					if (status == SavedGameRequestStatus.Success) opened(game);
					else backupAndRestore.SwitchState(BackupAndRestore.iCloudConnectionState.Backup_FailedToConnection);
				});
		};

		if (PlayGamesPlatform.Instance.localUser.authenticated)
		{
			open();
			return;
		}
		PlayGamesPlatform.Instance.localUser.Authenticate(delegate (bool success)
		{
			if (success) open();
			else backupAndRestore.SwitchState(BackupAndRestore.iCloudConnectionState.Backup_FailedToConnection);
		});
	}
}
