// Stand-in for Unity's Slider (engine not present): holds values, draws nothing.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;

		float current;
		// Clamped to [minValue, maxValue], as in the engine.
		public float value
		{
			get => current;
			set => current = Mathf.Clamp(value, minValue, maxValue);
		}
	}
}
