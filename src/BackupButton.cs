/*
 * A tk2d button that calls BackupWindowCaller's backup handler or its restore handler, depending
 * on isBackupButton.
 */
using UnityEngine;

public class BackupButton : MonoBehaviour
{

	[SerializeField]
	private BackupWindowCaller backupWindowCaller;

	[SerializeField]
	private bool isBackupButton;

	private void Start()
	{
		var button = GetComponent<tk2dButton>();
		button.ButtonPressedEvent += Pressed;
	}

	private void Pressed(tk2dButton t)
	{
		if (isBackupButton) backupWindowCaller.OnBackupButtonPressed();
		else {
			backupWindowCaller.OnRestoreButtonPressed();
		}
	}
}
