// Stand-in for Unity's LayoutGroup and VerticalLayoutGroup (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UnityEngine.EventSystems.UIBehaviour { }

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
