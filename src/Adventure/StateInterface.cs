/*
 * The contract of a state: Enter, Execute reporting whether to continue or finish, and Exit.
 */
namespace Adventure
{
	/// <summary>
	/// ステートマシンが扱うステート.
	/// </summary>
	public interface StateInterface
	{
		void Enter();
		Continuation Execute();
		void Exit();
	}
}
