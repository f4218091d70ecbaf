// Stand-in for Unity's pointer handler interfaces of UnityEngine.EventSystems (engine not present):
// holds values, draws nothing. The host calls them as the engine's event system would.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
