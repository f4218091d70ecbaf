// Stand-in for Unity's Quaternion (engine not present): holds values, draws nothing.
// The transform stand-in only holds rotations, so this keeps the Euler angles it was made from.
namespace UnityEngine
{
	public struct Quaternion
	{
		Vector3 euler;

		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(Vector3 euler) => new Quaternion { euler = euler };
		public Vector3 eulerAngles { get => euler; set => euler = value; }

		public static bool operator ==(Quaternion a, Quaternion b) => a.euler == b.euler;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals(object other) => other is Quaternion q && this == q;
		public override int GetHashCode() => euler.GetHashCode();
	}
}
