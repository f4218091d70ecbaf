// Stand-in for Unity's Mathf (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) => System.Math.Abs(f);
		public static int Abs(int value) => System.Math.Abs(value);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float Log10(float f) => (float)System.Math.Log10(f);
	}
}
