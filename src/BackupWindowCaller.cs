/*
 * Opens the backup/restore window unless the option menu is fade-loading a level. It sets
 * BackupAndRestore.startMode before Instantiate, so the new window's Start reads the right mode.
 * It keeps optionMenu.backupWindowIsOn true until the window object is destroyed.
 */
using System.Collections;

using UnityEngine;

public class BackupWindowCaller : MonoBehaviour
{

	[SerializeField]
	private Scene.OptionMenu.OptionMenu optionMenu;

	[SerializeField]
	private GameObject backupAndRestorePrefab;

	private GameObject backupWindow;

	public void OnBackupButtonPressed()
	{
		if( !optionMenu.IsLevelFadeLoading )
		{
			AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kDecide);
			BackupAndRestore.startMode = BackupAndRestore.StartMode.Backup;

			// The mode assignment just above must come before this call.
			backupWindow = Instantiate(backupAndRestorePrefab);
			StartCoroutine(WaitForBackupEnds());
		}
	}

	public void OnRestoreButtonPressed()
	{
		if( !optionMenu.IsLevelFadeLoading )
		{
			AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kDecide);
			BackupAndRestore.startMode = BackupAndRestore.StartMode.Restore;

			backupWindow = Instantiate(backupAndRestorePrefab);
			StartCoroutine(WaitForBackupEnds());
		}
	}

	private IEnumerator WaitForBackupEnds()
	{
		optionMenu.backupWindowIsOn = true;

		// A destroyed Unity object compares equal to null, so the loop ends once CloseWindow
		// destroys the window.
		while (backupWindow != null)
		{
			yield return null;
		}
		
		optionMenu.backupWindowIsOn = false;
	}
}
