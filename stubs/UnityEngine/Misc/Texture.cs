// Stand-in for Unity's Texture, Texture2D and RenderTexture (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture { }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
}
