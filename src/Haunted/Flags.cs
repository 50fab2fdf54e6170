namespace Haunted
{
	/*! フラグ列 */
	/// <summary>
	/// A fixed number of on/off flags, all off at first. Indexes run from 0 to count - 1.
	/// </summary>
	public class Flags
	{
		private bool[]		flags_;

		/*! コンストラクタ */
		public Flags( int count )
		{
			flags_	= new bool[count];
		}

		public bool this[int index]
		{
			get { return flags_[index]; }
			set { flags_[index] = value; }
		}

		public int count
		{
			get { return flags_.Length; }
		}
	}
}
