// Stand-in for Unity's Physics (engine not present): holds values, draws nothing.
// RaycastAll tests the ray against the world bounds of every enabled collider in the scene.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				if (Intersect(ray, c.bounds, out float d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c });
			}
			return hits.ToArray();
		}

		// Slab test of a ray against an axis-aligned box; a flat box (size 0 on an axis) still counts.
		static bool Intersect(Ray ray, Bounds b, out float distance)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] dir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z };
			float[] hi = { b.max.x, b.max.y, b.max.z };
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (dir[i] == 0f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
				if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
				tmin = Mathf.Max(tmin, t1);
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
	}
}
