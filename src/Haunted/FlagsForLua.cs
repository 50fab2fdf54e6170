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

		public bool Get( int index )
		{
			return flags_[index];
		}

		public void Set( int index , bool value )
		{
			flags_[index]	= value;
		}

		public int GetCount()
		{
			return flags_.count;
		}
	}
}

// SystemDataForLua imports these two namespaces and uses nothing from them; C# needs a type to
// declare a namespace.
namespace HauntedKotodama { internal static class NamespacePlaceholder { } }
namespace SelectStruct { internal static class NamespacePlaceholder { } }
