using System;


namespace Game.PurchaseScene
{
	public enum ShouhinExtraData
	{
		TimeLimitTick,
		EntryCount
	}

	/// <summary>
	/// Each setter takes the cell index no; SetDescription and SetPrice also name their string
	/// parameter title.
	/// </summary>
	public interface IShouhinCell
	{
		void SetTitle(string title, int no);

		void SetDescription(string title, int no);

		void SetPrice(string title, int no);

		void SetExtraLong(ShouhinExtraData category, long val, int no);

		void RegisterCallback(string id, int no, Action<string> callback);
	}
}
