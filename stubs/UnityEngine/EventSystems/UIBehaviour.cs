// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (engine not present): holds values, draws nothing.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() => isActiveAndEnabled;
	}
}
