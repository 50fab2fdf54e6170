namespace Adventure
{
	/// <summary>
	/// ステートの継続/終了.
	/// </summary>
	public enum Continuation
	{
		kContinue,
		kFinish,
	}
}
