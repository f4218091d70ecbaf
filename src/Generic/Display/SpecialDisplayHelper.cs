/*----------------------------------------------
  特殊なデバイスごとの表示を補うヘルパークラス
----------------------------------------------*/

using UnityEngine;

namespace Generic.Display
{
	public class SpecialDisplayHelper : MonoBehaviour
	{
		public Canvas MyCanvas;
		public UnityEngine.UI.Graphic Sample;
		public UnityEngine.UI.Graphic BannerBase;
		public GameObject ForCenter;

		private static readonly Vector2Int xsmax = new Vector2Int(1242, 2688);
		private static readonly Vector2Int x = new Vector2Int(1125, 2436);
		private static readonly Vector2Int xr = new Vector2Int(828, 1792);

		public static float GetAdHeight()
		{

			return 126f;
		}

		public static float GetBottomMenuHeight()
		{

			return 96f;
		}

		public static void SetScrollBarHeight(Canvas c, RectTransform view)
		{
			var topBarExtra = GetSpecialOffsetForHeight(c);
			// The bottom reservation is 148 in x and 126 + 96 = 222 in y.
			var bottomBarExtra = new Vector2(148, GetAdHeight() + GetBottomMenuHeight());

			// Canvas height minus every reservation: with a 1280-high canvas and zero top offsets,
			// 1280 - 148 - 222 = 910.
			var height = c.GetComponent<RectTransform>().sizeDelta.y - topBarExtra.x - topBarExtra.y - bottomBarExtra.x - bottomBarExtra.y;

			var sizeDelta = view.sizeDelta;
			sizeDelta.y = height;
			view.sizeDelta = sizeDelta;

			// Centres the view between the reservations: (-(0 + 148) + (0 + 222)) / 2 = 37 moves
			// it 37 up.
			var posY = (-(topBarExtra.x + bottomBarExtra.x) + (topBarExtra.y + bottomBarExtra.y)) / 2;

			var anchoredPosition = view.anchoredPosition;
			anchoredPosition.y = posY;
			view.anchoredPosition = anchoredPosition;
		}

		public static float GetButtomPositionY(Canvas cv)
		{
			var allH = cv.GetComponent<RectTransform>().sizeDelta.y;
			var specialOffset = GetSpecialOffsetForHeight(cv);
			// Y of the top of the bottom menu, measured from the canvas centre: for height 1280,
			// -(640 - 0 - 96) = -544.
			return -((allH / 2) - specialOffset.y - GetBottomMenuHeight());
		}

		public static void SetAnchorForSSParts(Camera c, GameObject go)
		{
			var pos = go.transform.position;
			var anchorPos = GetAnchorPositionForSSParts(c);
			pos.x = anchorPos.x;
			pos.y = anchorPos.y;
			go.transform.position = pos;
		}

		public static Vector2 GetAnchorPositionForSSParts(Camera c)
		{
			// Only orthographic cameras get an anchor; a perspective camera yields the origin.
			if (!c.orthographic)
				return Vector2.zero;

			var specialRatio = GetSpecialOffsetRatioForHeight();
			var specialOffset = specialRatio.y * c.orthographicSize * 2;

			// With the ratio at zero and orthographicSize 640, this gives 0 + 639.5 - 640 = -0.5.
			return new Vector2(0, specialOffset + 639.5f - c.orthographicSize);
		}

		public static void SetPositionOnThe(UnityEngine.UI.Graphic g, UnityEngine.UI.Graphic bas)
		{
			var basrt = bas.GetComponent<RectTransform>();
			var baspos = basrt.anchoredPosition;
			var bassize = basrt.sizeDelta;
			var baspivot = basrt.pivot;

			// This is the top edge of bas: a 100-high base with pivot 0.5 at y 0 ends at 50. A
			// 40-high g with pivot 0.5 then sits at 50 + 20 = 70, with its bottom on that edge.
			var posY = (1 - baspivot.y) * bassize.y;

			posY = posY + baspos.y;

			//上のは決定した値

			var grt = g.GetComponent<RectTransform>();
			var gpivot = grt.pivot;

			float posYg = gpivot.y * grt.sizeDelta.y;
			posYg = posY + posYg;

			//posYgで現在位置が決まる

			var gpos = grt.anchoredPosition;
			gpos.y = posYg;
			// Anchors are copied so both anchored positions are measured from the same reference.
			grt.anchorMax = basrt.anchorMax;
			grt.anchorMin = basrt.anchorMin;
			grt.anchoredPosition = gpos;
		}

		/// <summary>
		/// 機種毎の対応用。
		/// </summary>
		public static Vector2 GetSpecialOffsetRatioForHeight()
		{
			// Returns zero for every device, so callers add no device-specific offset.
			return Vector2.zero;
		}

		/// <summary>
		/// 機種毎の対応用。　＊オフセット分もっと前からあけとかないと踊り場の要素がはみ出る。
		///
		///　戻り値　　x : UPOFFSET  / y : DOWNOFFSET
		///
		/// </summary>
		public static Vector2 GetSpecialOffsetForHeight(Canvas c)
		{
			return Vector2.zero;
		}

		/// <summary>
		///　HUD上部に配置するやつについてで、設定する必要があるやつの補正値
		/// </summary>
		public static float GetTopBarExtra()
		{
			return 0;
		}
	}//SpecialDisplayHelper
}//namespace
