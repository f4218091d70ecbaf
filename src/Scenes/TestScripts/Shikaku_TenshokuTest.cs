/*
 * Awake points Target's tenshoku button at a log line; Test_Open and Test_Close fire Target's open
 * and close animations.
 */
using UnityEngine;
using Game.ShikakuScene.ShikakuTenshoku;

namespace Scenes.TestScripts
{
	public class Shikaku_TenshokuTest : MonoBehaviour {
		public ShikakuTenshokuRoot Target;
		

		void Awake () {
			this.Target.OnTenshokuButtonTapped = () => {
				Debug.Log("転職ボタンがタップされました");
			};
		}

		public void Test_Open()
		{

			this.Target.FireOpen();
		}

		public void Test_Close()
		{
			this.Target.FireClose();
		}
	}
}
