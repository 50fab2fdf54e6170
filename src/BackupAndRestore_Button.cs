/*
 * Forwards a press to BackupAndRestore.ButtonPressed with the button type set in the inspector.
 */
using UnityEngine;

public class BackupAndRestore_Button : MonoBehaviour {

	[SerializeField]
	private BackupAndRestore backupAndRestore;

	[SerializeField]
	private BackupAndRestore.ButtonType buttontype;

	public void Pressed()
	{
		backupAndRestore.ButtonPressed (buttontype);
	}
}
