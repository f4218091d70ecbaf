// Stand-in for Unity's Selectable and ColorBlock (engine not present): holds values, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public bool IsInteractable() => interactable;
	}

	public struct ColorBlock
	{
		public Color disabledColor { get; set; }

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f),
		};
	}
}
