// Stand-in for Unity's Mesh, MeshFilter, Renderer, MeshRenderer and MeshCollider (engine not present):
// holds values, draws nothing.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Vector3[] vertices
		{
			get => (Vector3[])verts.Clone();
			set { verts = (Vector3[])value.Clone(); RecalculateBounds(); }
		}
		Vector2[] uvs = new Vector2[0];
		public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
		Color[] cols = new Color[0];
		public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])value.Clone(); }
		int[] tris = new int[0];
		/// <summary>
		/// Unlike Unity, assigning triangles neither checks indices against the vertices nor
		/// recalculates bounds.
		/// </summary>
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (var v in verts)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Reading mesh returns the shared mesh itself, while Unity gives the filter its own copy
		/// first.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		Material[] shared = new Material[0];
		bool instanced;

		// As in the engine, reading material(s) gives this renderer its own copies the first time.
		public Material[] materials
		{
			get { Instance(); return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); instanced = false; }
		}
		public Material[] sharedMaterials => (Material[])shared.Clone();
		public Material material
		{
			get { Instance(); return shared.Length == 0 ? null : shared[0]; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
		}

		void Instance()
		{
			if (instanced) return;
			for (int i = 0; i < shared.Length; i++)
				if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
			instanced = true;
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Such a collider is an empty box at its position, while Unity gives the shape's world
		/// bounds.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		// World bounds of the mesh: its local bounds moved and scaled by the transform.
		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				var b = sharedMesh.bounds;
				var s = transform.lossyScale;
				var size = Vector3.Scale(b.size, s);
				return new Bounds(transform.position + Vector3.Scale(b.center, s),
					new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
			}
		}
	}
}
