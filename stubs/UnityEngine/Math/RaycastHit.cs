// Stand-in for Unity's RaycastHit (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider == null ? null : collider.transform;
	}
}
