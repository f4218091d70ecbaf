/*
 * Test hooks for ShikakuTenshokuChooseRoot: Awake makes both buttons log Target's
 * LastSelectedIndex when tapped.
 */
using UnityEngine;
using Game.ShikakuScene.ShikakuTenshokuChoose;

namespace Scenes.TestScripts
{
	public class Shikaku_Tenshoku_ChooseTest : MonoBehaviour {
		public ShikakuTenshokuChooseRoot Target;
		

		void Awake () {
			this.Target.OnTenshokuButtonTapped = () => {
				Debug.Log(string.Format("転職ボタンがタップされました: {0}", this.Target.LastSelectedIndex));
			};
			this.Target.OnYameruButtonTapped = () => {
				Debug.Log(string.Format("やめるボタンがタップされました: {0}", this.Target.LastSelectedIndex));
			};
		}

		public void TestOnOpen()
		{
			// Two-choice mode is set again before every open.
			this.Target.SetSelectionMode(ShikakuTenshokuChooseRoot.SelectionNumbers.Size2);
			this.Target.FireOpen();
		}

		public void TestOnClose()
		{
			this.Target.FireClose();
		}
	}
}
