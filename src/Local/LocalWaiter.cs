namespace Local
{
	/// <summary>
	/// Handle of one delayed call started by MonoBehaviourHelper.Wait. After Cancel the call is
	/// skipped when its time comes.
	/// </summary>
	public class LocalWaiter
	{
		public bool IsCanceled { get; private set; }

		public void Cancel()
		{
			this.IsCanceled = true;
		}
	}
}
