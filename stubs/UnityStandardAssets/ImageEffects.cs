// Stand-in for Unity's Standard Assets image effects: only the namespace UnityStandardAssets.ImageEffects, which
// one game file imports without using anything from it.
namespace UnityStandardAssets.ImageEffects
{
	/// <summary>C# needs a type to declare a namespace.</summary>
	internal static class NamespacePlaceholder { }
}
