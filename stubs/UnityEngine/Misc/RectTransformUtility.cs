// Stand-in for Unity's RectTransformUtility (engine not present): holds values, draws nothing.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// Screen point to the rect's local plane: through the camera when there is one (world-space
		// or camera canvas), else screen pixels are world units (overlay canvas). Scale is undone;
		// rotation is not applied by the transform stand-in.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			var p = rect.position;
			var s = rect.lossyScale;
			localPoint = new Vector2(s.x == 0 ? 0 : (world.x - p.x) / s.x, s.y == 0 ? 0 : (world.y - p.y) / s.y);
			return true;
		}
	}
}
