// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout; engine not present): draws nothing.
// What the last frame's OnGUI calls drew is recorded as text in GUI.Drawn (a label's text, a
// toolbar's captions); nothing is ever clicked, so a toolbar keeps its selection.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static readonly List<string> Drawn = new List<string>();
		public static GUISkin skin;

		static GUI() { Host.Resetting += Drawn.Clear; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }

		public static void EndArea() { }

		public static void Label(string text) => GUI.Drawn.Add(text);

		public static int Toolbar(int selected, string[] texts)
		{
			GUI.Drawn.AddRange(texts);
			return selected;
		}
	}
}
