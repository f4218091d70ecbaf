// Stand-in for Unity's RawImage (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic { }
}
