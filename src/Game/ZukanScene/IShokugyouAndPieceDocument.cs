/*
 * Four parameterless string getters that an implementer fills with display text.
 */
namespace Game.ZukanScene
{
	/// <summary>
	/// 職業紹介に関するドキュメント
	/// </summary>
	public interface IShokugyouAndPieceDocument
	{
		string GetShokugyouTokusei();
		string GetShokugyouSetsumei();
		string GetPieceTitle();
		string GetPieceSetsumei();
	}
}
