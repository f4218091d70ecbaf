// Stand-in for Unity's Dropdown (engine not present): holds values, draws nothing.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[System.Serializable]
		public class OptionData
		{
			public string text { get; set; }
		}

		public List<OptionData> options { get; set; } = new List<OptionData>();

		int selected;
		// As in the engine: ignored while there are no options, else clamped to them.
		public int value
		{
			get => selected;
			set
			{
				if (options.Count == 0) return;
				selected = Mathf.Clamp(value, 0, options.Count - 1);
			}
		}
	}
}
