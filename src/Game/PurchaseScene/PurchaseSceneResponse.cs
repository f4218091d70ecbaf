/*
 * Extra value categories and a cell setter interface for product entries.
 */
using System;


namespace Game.PurchaseScene
{
	public enum ShouhinExtraData
	{
		TimeLimitTick,
		EntryCount
	}

	/// <summary>
	/// Each setter takes the cell index no.
	/// </summary>
	public interface IShouhinCell
	{
		void SetTitle(string title, int no = 0);

		void SetDescription(string description, int no = 0);

		void SetPrice(string price, int no = 0);

		void SetExtraLong(ShouhinExtraData category, long val, int no = 0);

		void RegisterCallback(string id, int no, Action<string> callback);
	}
}
