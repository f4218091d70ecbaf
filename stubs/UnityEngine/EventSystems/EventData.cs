// Stand-in for Unity's event data of UnityEngine.EventSystems (engine not present): holds values, draws nothing.
// The host fills a PointerEventData and hands it to a handler (OnPointerClick and the like).
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		protected bool m_Used;
		public virtual void Use() { m_Used = true; }
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 pressPosition { get; set; }
		public Camera pressEventCamera { get; set; }
	}
}
