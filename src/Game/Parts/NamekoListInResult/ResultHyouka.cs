namespace Game.Parts.NamekoListInResult
{
/// <summary>
	/// 評価を表す
	/// </summary>
	public enum ResultHyouka
	{
		/// <summary>
		/// None is 0, the default of an unset value.
		/// </summary>
		None = 0,
		Perfect = 1,
		Good = 2,
		Bad = 3
	}
}
