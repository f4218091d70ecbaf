// Stand-in for Unity's Text (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string value = "";
		public virtual string text { get => value; set => this.value = value ?? ""; }
	}
}
