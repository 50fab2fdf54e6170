using ObjectConvert;

namespace Haunted
{
	/*! キャラクター */
	/// <summary>
	/// One member of the party: a name and a life that SetFull restores. Its fields are stored with
	/// the game data through ObjectConvert, so their order and sizes define the stored layout.
	/// </summary>
	public class Character
	{
		[FixedString(32)]
		private string		name_;
		private int			life_;
		private int			max_life_		= 100;

		public string name
		{
			get { return name_; }
		}
		public int life
		{
			get { return life_; }
			set { life_ = value; }
		}
		public int max_life
		{
			get { return max_life_; }
		}

		/*! コンストラクタ (読み込み用) */
		private Character()
		{
		}

		/*! コンストラクタ */
		public Character( string name )
		{
			name_	= name;
			life_	= max_life_;
		}

		/*! 全回復 */
		public void SetFull()
		{
			life_	= max_life_;
		}
	}
}
