// Stand-in for Unity's InputField (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		string value = "";
		public string text { get => value; set => this.value = value ?? ""; }
	}
}
