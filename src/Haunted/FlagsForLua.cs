namespace Haunted
{
	/*! スクリプト用フラグ */
	/// <summary>
	/// The scripts' face of one live Flags: what a script sets here is set in the data that holds
	/// those flags. Indexes are the same as in C#, from 0.
	/// </summary>
	public class FlagsForLua
	{
		private Flags		flags_;

		/*! コンストラクタ */
		public FlagsForLua( Flags flags )
		{
			flags_	= flags;
		}

		public void Set( int index , bool value )
		{
			flags_[index]	= value;
		}
	}
}

// SystemDataForLua imports these two namespaces and uses nothing from them; C# needs a type to
// declare a namespace.
namespace HauntedKotodama { internal static class NamespacePlaceholder { } }
namespace SelectStruct { internal static class NamespacePlaceholder { } }
