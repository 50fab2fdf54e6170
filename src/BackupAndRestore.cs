/*
 * Runs a modal backup/restore dialog as a state machine. Each iCloudConnectionState value indexes
 * messageTexts, showYesNo and showOK, so those 11-entry arrays must stay in enum order. Start
 * fades in, then picks the first state from the static startMode, or the connection failure state
 * if the device is offline. The transfer and restore states start BackupController work plus a
 * 20-second timeout. CloseWindow fades out, quits after a finished restore, and destroys the
 * window.
 */
using System;
using System.Collections;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


public class BackupAndRestore : MonoBehaviour 
{
	public enum StartMode
	{
		Restore,
		Backup
	}

	public enum ButtonType
	{
		Yes,
		No,
		OK
	}

	public enum iCloudConnectionState
    {
		Backup_ConfirmMoveDataToDocumentsFolder,
		Backup_ConfirmBackupToiCloud,
		Backup_TransferingToiCloud,
		Backup_BackingupToiCloud,
		Backup_FailedToConnection,
		Backup_SyncCompleted,

		Restore_ConfirmToRestore,
		Restore_Restoring,
		Restore_NoBackupData,
		Restore_Finished,
		Restore_DataCorrupted,

        SUM
    }

	/// <summary>
	/// Timeout used by CheckTimeOut through the cached wait below.
	/// </summary>
	private const float timeOutSec = 20.0f;

	[SerializeField]
	private BackupController backupController;

	[SerializeField]
	private GameObject canvasItems;

	[SerializeField]
	private Image blackScreen;

	[SerializeField]
	private Text message;

	[SerializeField]
	private Button yesButton;

	[SerializeField]
	private Button noButton;

	[SerializeField]
	private Button okButton;

	private AudioSystem audiosystem;
	private iCloudConnectionState icloudConnectionState;

	/// <summary>
	/// Indexed by (int)state. For example, Restore_NoBackupData is 8 and selects "There is no
	/// backup data on GPGS.".
	/// </summary>
	private string[] messageTexts = new string[]
	{
		"User data will be moved to Documents folder.",
		"Back up data to GPGS?",
		"Transfering to GPGS...",
		"Backing up to GPGS...",
		"Failed to access GPGS server. Please check your GPGS settings.",
		"Syncing with GPGS completed.",
		
		"Restore data from backup on GPGS?",
		"Restoring from GPGS...",
		"There is no backup data on GPGS.",
		"Recovery finished. Note that it may take several minutes to be reflected on the server.",
		"Restore canceled because backup data on GPGS server is corrupted."
	};

	/// <summary>
	/// One flag drives both Yes and No. For index 8 it is false, while showOK[8] is true, so only
	/// OK shows.
	/// </summary>
	private bool[] showYesNo = new bool[]
	{
		true, true, false, false, false, false,

		true, false, false, false, false
	};

	private bool[] showOK = new bool[]
	{
		false, false, false, false, true, true,
		
		false, false, true, true, true
	};

	/// <summary>
	/// Set on Restore_Finished so that the next CloseWindow quits the application.
	/// </summary>
	private bool quitApplication;

	/// <summary>
	/// One instance is reused by every CheckTimeOut run. It waits in scaled time, unlike the
	/// realtime fade waits.
	/// </summary>
	private WaitForSeconds wait = new WaitForSeconds (timeOutSec);

	/// <summary>
	/// Static so that the caller can set it before instantiating the prefab, and the new instance's
	/// Start reads it.
	/// </summary>
	public static StartMode startMode = StartMode.Backup;
	
	/// <summary>
	/// Yes advances only from the three confirm states, and No closes only from them. In any other
	/// state these buttons just play their sound.
	/// </summary>
	public void ButtonPressed(ButtonType buttonType)
	{
		switch (buttonType)
		{
		case ButtonType.Yes:
			audiosystem.PlaySystem(AudioSystem.SystemClip.kDecide);

			switch (icloudConnectionState)
			{
			case iCloudConnectionState.Backup_ConfirmMoveDataToDocumentsFolder:
				SwitchState(iCloudConnectionState.Backup_ConfirmBackupToiCloud);
				break;

			case iCloudConnectionState.Backup_ConfirmBackupToiCloud:
				SwitchState(iCloudConnectionState.Backup_TransferingToiCloud);
				break;
					
			case iCloudConnectionState.Restore_ConfirmToRestore:
				SwitchState (iCloudConnectionState.Restore_Restoring);
				break;
			}
			break;
		case ButtonType.No:
			audiosystem.PlaySystem(AudioSystem.SystemClip.kCancel);
			switch(icloudConnectionState)
			{
			case iCloudConnectionState.Backup_ConfirmMoveDataToDocumentsFolder:
			case iCloudConnectionState.Backup_ConfirmBackupToiCloud:
			case iCloudConnectionState.Restore_ConfirmToRestore:		
				StartCoroutine(CloseWindow());
				break;
			}
			break;
		case ButtonType.OK:
			audiosystem.PlaySystem(AudioSystem.SystemClip.kCancel);
			StartCoroutine(CloseWindow());
			break;
		}
	}

	public void SwitchState(iCloudConnectionState state)
	{
		// StopCoroutine by name only stops coroutines started by that name, which is why
		// CheckTimeOut is always started with a string. Any state change cancels a pending
		// timeout, so a result state reached within 20 seconds prevents the failure message.
		StopCoroutine ("CheckTimeOut");
		icloudConnectionState = state;
		// Normalizes the text to Unicode composed form before showing it.
		message.text = messageTexts [(int)icloudConnectionState].Normalize(NormalizationForm.FormC);
		yesButton.gameObject.SetActive (showYesNo [(int)icloudConnectionState]);
		noButton.gameObject.SetActive(showYesNo [(int)icloudConnectionState]);
		okButton.gameObject.SetActive(showOK [(int)icloudConnectionState]);

		switch (icloudConnectionState) {
		case iCloudConnectionState.Backup_TransferingToiCloud:
			StartCoroutine (backupController.SendBackUp ());
			StartCoroutine ("CheckTimeOut");
			break;

		case iCloudConnectionState.Restore_Restoring:
			backupController.StartRestore ();
			StartCoroutine ("CheckTimeOut");
			break;

		case iCloudConnectionState.Restore_Finished:
			// Does not close the window by itself; the OK button shown for this state runs
			// CloseWindow, which then quits.
			quitApplication = true;
			break;
		}
	}

	private IEnumerator Start()
	{
		audiosystem = AudioSystem.Instance();

		canvasItems.SetActive (false);
		blackScreen.color = Color.clear;
		// The black screen fades in over 0.3 seconds. Realtime waits keep working when timeScale
		// is 0.
		blackScreen.DOColor(Color.black, 0.3f);
		yield return new WaitForSecondsRealtime (0.3f);
		canvasItems.SetActive (true);

		// When offline, shows the backup failure text even in restore mode.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			SwitchState(iCloudConnectionState.Backup_FailedToConnection);
		}
		else
		{
			switch (startMode)
			{
			case StartMode.Backup:
				SwitchState(iCloudConnectionState.Backup_ConfirmBackupToiCloud);
				break;
			case StartMode.Restore:
				SwitchState(iCloudConnectionState.Restore_ConfirmToRestore);
				break;
			}
		}

		blackScreen.color = Color.black;
		blackScreen.DOColor(Color.clear, 0.3f);
		yield return new WaitForSecondsRealtime (0.3f);
		// The black screen blocks input while fading; this stops it catching touches so the
		// buttons can be used.
		blackScreen.raycastTarget = false;
	}

	private IEnumerator CheckTimeOut()
	{
		yield return wait;
		// Reached only if no SwitchState call stopped this coroutine within the 20 seconds. It
		// uses the backup failure text for both modes.
		SwitchState(iCloudConnectionState.Backup_FailedToConnection);
	}

	private IEnumerator CloseWindow()
	{
		blackScreen.raycastTarget = true;
		blackScreen.color = Color.clear;
		blackScreen.DOColor(Color.black, 0.3f);

		yield return new WaitForSecondsRealtime (0.3f);

		// Quits after the fade to black, before the window is torn down.
		if (quitApplication) Application.Quit();

		canvasItems.SetActive(false);
		blackScreen.color = Color.black;
		blackScreen.DOColor(Color.clear, 0.3f);

		yield return new WaitForSecondsRealtime (0.3f);

		// Destroying the object ends BackupWindowCaller's wait loop.
		Destroy (gameObject);	
	}
}
