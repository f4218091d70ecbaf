// Stand-in for Unity's ScrollRect (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public class ScrollRect : UnityEngine.EventSystems.UIBehaviour
	{
		float verticalPosition = 1f;
		public float verticalNormalizedPosition { get => verticalPosition; set => verticalPosition = Mathf.Clamp(value, 0f, 1f); }
	}
}
