// Stand-in for Unity's SpriteRenderer (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
