/*
 * Dialog button results and the two window button layouts they come from.
 */
namespace Game.HanyouScene
{
	public enum ButtonResult
	{
		OK = 0,
		Yes = 1,
		No = 2
	}

	public enum WindowsMode
	{
		OKOnly = 0,
		YesNo = 1
	}
}
