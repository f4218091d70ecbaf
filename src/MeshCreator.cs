using UnityEngine;

/// <summary>
/// SimplePolygon 用のメッシュを作る。
/// </summary>
public static class MeshCreator
{
	/// <summary>
	/// A quad of 4 vertices in the order top-left, top-right, bottom-left, bottom-right, as
	/// SimplePolygon fills them later (vertices, uv and colors, 4 of each), with the two triangles
	/// facing the camera. The vertices start at the origin and the colors white.
	/// </summary>
	public static Mesh CreateMesh()
	{
		var mesh = new Mesh();
		mesh.vertices = new Vector3[]
		{
			Vector3.zero,
			Vector3.zero,
			Vector3.zero,
			Vector3.zero,
		};
		mesh.uv = new Vector2[]
		{
			new Vector2(0f, 1f),
			new Vector2(1f, 1f),
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
		};
		mesh.colors = new Color[]
		{
			Color.white,
			Color.white,
			Color.white,
			Color.white,
		};
		// 左上・右上・左下 / 左下・右上・右下 (clockwise seen from the camera)
		mesh.triangles = new int[]
		{
			0, 1, 2,
			2, 1, 3,
		};
		return mesh;
	}
}
