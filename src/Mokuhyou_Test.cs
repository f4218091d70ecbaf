/*
 * Inspector-callable hooks that set up dummy data on Target, then open or close it without a
 * completion callback.
 */
using UnityEngine;
using Game.MainScene;

public class Mokuhyou_Test : MonoBehaviour {
	public MokuhyouSceneRoot Target;

	public void TestOnInit() {
		this.Target.SetupDummy();
	}

	public void TestOnOpen() {
		this.Target.StartOpen (null);
	}

	public void TestOnClose() {
		this.Target.StartClose (null);
	}

}
