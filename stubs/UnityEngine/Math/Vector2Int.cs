// Stand-in for Unity's Vector2Int (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public struct Vector2Int
	{
		public int x;
		public int y;

		public Vector2Int(int x, int y) { this.x = x; this.y = y; }

		public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
		public override bool Equals(object other) => other is Vector2Int v && this == v;
		public override int GetHashCode() => x ^ (y << 2);
		public override string ToString() => string.Format("({0}, {1})", x, y);
	}
}
