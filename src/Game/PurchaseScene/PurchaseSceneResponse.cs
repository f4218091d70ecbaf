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
		void SetTitle(string title, int no = 0);

		void SetDescription(string title, int no = 0);

		void SetPrice(string title, int no = 0);

		void SetExtraLong(ShouhinExtraData category, long val, int no = 0);

		void RegisterCallback(string id, int no, Action<string> callback);
	}
}
