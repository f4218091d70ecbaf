// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (engine not present): holds values, draws nothing.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour { }
}
