using System;
using System.Collections;
using UnityEngine;

namespace LocalExt
{
	/// <summary>
	/// Moves and scales driven frame by frame by an AnimationNumber in a coroutine of the given
	/// MonoBehaviour. The AnimationNumbers hold the actual positions or scales (Begin to End); the
	/// value is written every frame, End included, and then the callback runs once.
	/// </summary>
	public static class GameObjectHelper
	{
		public enum MotionType
		{
			Liner,
			EaseIn,
			EaseOut,
		}

		/// <summary>
		/// anchoredPosition.x follows an (move is the distance an covers).
		/// </summary>
		public static void StartMoveAnimationX(this RectTransform rt, MonoBehaviour mb, float move, AnimationNumber an, Action onFinish, MotionType type)
		{
			mb.StartCoroutine(animationProc(an, type, () =>
			{
				var pos = rt.anchoredPosition;
				pos.x = an.Current;
				rt.anchoredPosition = pos;
			}, onFinish));
		}

		/// <summary>
		/// anchoredPosition.y follows an (move is the distance an covers).
		/// </summary>
		public static void StartMoveAnimationY(this RectTransform rt, MonoBehaviour mb, float move, AnimationNumber an, Action onFinish, MotionType type)
		{
			mb.StartCoroutine(animationProc(an, type, () =>
			{
				var pos = rt.anchoredPosition;
				pos.y = an.Current;
				rt.anchoredPosition = pos;
			}, onFinish));
		}

		/// <summary>
		/// localPosition becomes (x, y, z) with x and y following their AnimationNumbers (dx and dy
		/// are the distances they cover). The callback runs when both have ended.
		/// </summary>
		public static void startMoveAnimationXY(this GameObject go, MonoBehaviour mb, float dx, float dy, float z, AnimationNumber x, AnimationNumber y, Action onFinish, MotionType type = MotionType.Liner)
		{
			mb.StartCoroutine(moveXYProc(go, z, x, y, type, onFinish));
		}

		/// <summary>
		/// localScale x and y follow an; z is kept.
		/// </summary>
		public static void StartScaleAnimation(this GameObject go, MonoBehaviour mb, AnimationNumber an, Action onFinish, MotionType type)
		{
			mb.StartCoroutine(animationProc(an, type, () =>
			{
				var scale = go.transform.localScale;
				scale.x = an.Current;
				scale.y = an.Current;
				go.transform.localScale = scale;
			}, onFinish));
		}

		/// <summary>
		/// localScale.y follows an.
		/// </summary>
		public static void StartScaleAnimationY(this GameObject go, MonoBehaviour mb, AnimationNumber an, Action onFinish, MotionType type)
		{
			mb.StartCoroutine(animationProc(an, type, () =>
			{
				var scale = go.transform.localScale;
				scale.y = an.Current;
				go.transform.localScale = scale;
			}, onFinish));
		}

		/// <summary>
		/// obj 以下の全 Renderer のマテリアルを mat に差し替える。
		/// </summary>
		public static void ChangeAllMaterials(GameObject obj, Material mat)
		{
			foreach (var r in obj.GetComponentsInChildren<Renderer>())
			{
				r.material = mat;
			}
		}

		/// <summary>
		/// Starts an's clock now and returns a flag that turns true when an reports its end.
		/// </summary>
		private static Func<bool> prepare(AnimationNumber an)
		{
			bool isFinished = false;
			// AnimationNumber measures the elapsed time from PrevFrameTime, so both are set before
			// the first step.
			an.StartTime = DateTime.UtcNow;
			an.PrevFrameTime = DateTime.UtcNow;
			an.AddOnFinish(() =>
			{
				isFinished = true;
			});
			return () => isFinished;
		}

		private static void step(AnimationNumber an, MotionType type)
		{
			switch (type)
			{
				case MotionType.EaseIn:
					an.FrameEaseIn();
					break;
				case MotionType.EaseOut:
					an.FrameEaseOut();
					break;
				default:
					an.Frame();
					break;
			}
		}

		private static IEnumerator animationProc(AnimationNumber an, MotionType type, Action apply, Action onFinish)
		{
			var isFinished = prepare(an);

			while (true)
			{
				step(an, type);
				apply();

				if (isFinished())
				{
					break;
				}
				yield return null;
			}

			if (onFinish != null)
			{
				onFinish();
			}
		}

		private static IEnumerator moveXYProc(GameObject go, float z, AnimationNumber x, AnimationNumber y, MotionType type, Action onFinish)
		{
			var isFinishedX = prepare(x);
			var isFinishedY = prepare(y);

			while (true)
			{
				if (!isFinishedX())
				{
					step(x, type);
				}
				if (!isFinishedY())
				{
					step(y, type);
				}
				go.transform.localPosition = new Vector3(x.Current, y.Current, z);

				if (isFinishedX() && isFinishedY())
				{
					break;
				}
				yield return null;
			}

			if (onFinish != null)
			{
				onFinish();
			}
		}
	}
}
