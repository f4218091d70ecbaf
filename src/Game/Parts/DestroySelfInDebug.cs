/*
 * Destroys its own GameObject as soon as it wakes.
 */
using UnityEngine;

namespace Game.Parts
{
	public class DestroySelfInDebug : MonoBehaviour
	{
		private void Awake()
		{
			Destroy(gameObject);
		}
	}
}
