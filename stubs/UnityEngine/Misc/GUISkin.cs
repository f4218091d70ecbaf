// Stand-in for Unity's GUISkin (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject { }
}
