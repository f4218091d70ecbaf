// Stand-in for Unity's ScrollRect (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public class ScrollRect : UnityEngine.EventSystems.UIBehaviour
	{
		float vertical = 1f;
		public float verticalNormalizedPosition { get => vertical; set => vertical = Mathf.Clamp(value, 0f, 1f); }
	}
}
