// Stand-in for Unity's Dropdown (engine not present): holds values, draws nothing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int> { }

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		int selected;
		// Setting the value clamps it to the options and tells the listeners when it changes.
		public int value
		{
			get => selected;
			set
			{
				int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (v == selected) return;
				selected = v;
				onValueChanged.Invoke(selected);
			}
		}
	}
}
