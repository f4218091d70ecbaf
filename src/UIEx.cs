using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// uGUI の RectTransform を一行で設定するヘルパー。
/// </summary>
public static class UIEx
{
	public static void SetAnchoredPos(this RectTransform rt, float x, float y)
	{
		rt.anchoredPosition = new Vector2(x, y);
	}

	public static void SetAnchoredPos(this Image img, float x, float y)
	{
		SetAnchoredPos(img.rectTransform, x, y);
	}

	/// <summary>
	/// Only the width of sizeDelta changes.
	/// </summary>
	public static void SetWidth(this Image img, float width)
	{
		var size = img.rectTransform.sizeDelta;
		size.x = width;
		img.rectTransform.sizeDelta = size;
	}

	/// <summary>
	/// Only the height of sizeDelta changes.
	/// </summary>
	public static void SetHeight(this Image img, float height)
	{
		var size = img.rectTransform.sizeDelta;
		size.y = height;
		img.rectTransform.sizeDelta = size;
	}

	public static void SetSize(this Image img, float width, float height)
	{
		img.rectTransform.sizeDelta = new Vector2(width, height);
	}
}
