/// <summary>
/// Only named as the type of BGMList_GestureManager's unused static instance field.
/// </summary>
public class GestureManager
{
}
