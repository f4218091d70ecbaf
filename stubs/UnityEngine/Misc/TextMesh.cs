// Stand-in for Unity's TextMesh (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
