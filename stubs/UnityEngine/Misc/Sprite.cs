// Stand-in for Unity's Sprite (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		internal Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite
			{
				name = texture == null ? "" : texture.name,
				texture = texture,
				rect = rect,
			};
		}
	}
}
