// Stand-in for Unity's Image (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public override Texture mainTexture => sprite == null ? null : sprite.texture;

		// Sizes the rect to the sprite's pixel size, as the engine does.
		public void SetNativeSize()
		{
			if (sprite == null) return;
			var r = sprite.rect;
			rectTransform.sizeDelta = new Vector2(r.width, r.height);
		}
	}
}
