using System;

namespace ObjectConvert
{
	/// <summary>
	/// Marks a string field that Converter stores in exactly <c>length</c> bytes (UTF-8, padded with
	/// zeros, cut at a whole character when longer), so records keep a fixed layout.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class FixedStringAttribute : Attribute
	{
		public readonly int length;

		public FixedStringAttribute(int length)
		{
			this.length = length;
		}
	}
}
