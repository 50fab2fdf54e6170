using UnityEngine;

/// <summary>
/// Turns presses of the tk2dButton on the same object into the console button chosen in buttonFlag.
/// </summary>
public class TK2DButtonEventToVitaButtonInput : MonoBehaviour
{
	public VitaButtonInput.ButtonFlag buttonFlag;

	protected virtual void Start()
	{
		GetComponent<tk2dButton>().ButtonPressedEvent += PressedEvent;
	}

	protected virtual void PressedEvent( tk2dButton t )
	{
		VitaButtonInput.Instance().PushButton( buttonFlag );
	}
}
