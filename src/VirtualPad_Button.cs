/// <summary>
/// An on-screen pad button. Only named as the type of VitaButtonInput's unused touchToCircleButton field.
/// </summary>
public class VirtualPad_Button
{
}
