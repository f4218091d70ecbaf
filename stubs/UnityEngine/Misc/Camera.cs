// Stand-in for Unity's Camera (engine not present): holds values, draws nothing.
// Screen/world conversions follow an orthographic camera looking along +z, as the game's cameras are.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		// The first enabled camera tagged "MainCamera", as in the engine.
		public static Camera main
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }

		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => pixelHeight == 0 ? 0f : (float)pixelWidth / pixelHeight;

		public void Render() { }

		readonly Dictionary<CameraEvent, List<CommandBuffer>> buffers = new Dictionary<CameraEvent, List<CommandBuffer>>();
		public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
		{
			if (!buffers.TryGetValue(evt, out var list)) buffers[evt] = list = new List<CommandBuffer>();
			list.Add(buffer);
		}
		public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer)
		{
			if (buffers.TryGetValue(evt, out var list)) list.Remove(buffer);
		}

		// Screen pixels (0,0 bottom left) to world; z of the input is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize * 2f;
			float w = h * aspect;
			var p = transform.position;
			float px = pixelWidth == 0 ? 0f : position.x / pixelWidth - 0.5f;
			float py = pixelHeight == 0 ? 0f : position.y / pixelHeight - 0.5f;
			return new Vector3(p.x + px * w, p.y + py * h, p.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position) =>
			new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
	}
}
