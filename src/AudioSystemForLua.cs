/*! スクリプト用オーディオ */
/// <summary>The scripts' face of AudioSystem.</summary>
public class AudioSystemForLua
{
	public static void StopBgm()
	{
		AudioSystem.Instance().StopBgm();
	}
}
