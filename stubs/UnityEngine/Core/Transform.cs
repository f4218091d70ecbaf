// Stand-in for Unity's Transform and RectTransform (engine not present): the hierarchy, Find by
// name or path, local and world positions (translation and scale; rotation is held, not applied)
// and the RectTransform layout values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position and lossy scale here come only from parents' scales and offsets, with nothing
	/// rotated, so a parent's rotation never turns its children as it does in Unity.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
			set => localPosition = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale);
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		static Vector3 Divide(Vector3 v, Vector3 s) =>
			new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);


		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			var world = position;
			var scale = lossyScale;
			bool wasInScene = gameObject.InScene;
			SetParentQuiet(p);
			if (worldPositionStays)
			{
				position = world;
				localScale = p == null ? scale : Divide(scale, p.lossyScale);
			}
			if (!wasInScene && gameObject.InScene) gameObject.Activated();
			else if (p == null && !wasInScene && !gameObject.IsAsset) Host.AddRoot(gameObject);
		}

		internal void SetParentQuiet(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}

		internal void CopyLocal(Transform src)
		{
			localPosition = src.localPosition;
			localScale = src.localScale;
			if (this is RectTransform r && src is RectTransform s) r.CopyRect(s);
		}

		public Transform Find(string n)
		{
			var parts = n.Split('/');
			Transform cur = this;
			foreach (var part in parts)
			{
				Transform next = null;
				if (part == "..") next = cur.parentT;
				else foreach (var c in cur.children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public void DetachChildren()
		{
			foreach (var c in children.ToArray()) c.SetParent(null);
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		/// <summary>
		/// This reads and writes local x and y directly, while Unity measures anchoredPosition from
		/// the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		/// <summary>
		/// This stores size straight into sizeDelta, while Unity first subtracts the parent's size
		/// times the anchor spread.
		/// </summary>
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var s = sizeDelta;
			if (axis == Axis.Horizontal) s.x = size; else s.y = size;
			sizeDelta = s;
		}

		internal void CopyRect(RectTransform s)
		{
			anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot; sizeDelta = s.sizeDelta;
		}
	}
}
