/*
 * Logs the on/off states from Target's right window as one line, each value followed by a comma,
 * so the line ends with a comma.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.ShikakuScene;

public class ShikakuTest : MonoBehaviour {
    public ShikakuScene Target;
	public ShikakuScene SkkScene;
	public void GetResults() {
		var results = Target.RightWindow.GetCurrentOnOffStates();

		var sb = new System.Text.StringBuilder();
		foreach(var result in results) {
			sb.Append(string.Format("{0},", result));
		}
		Debug.Log(sb.ToString());
	}
}
