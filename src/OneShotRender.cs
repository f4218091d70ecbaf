/*
 * SetBlur stores a layer choice and a callback and activates the one-shot camera. On the next
 * Update that camera is active, so Blur renders it once into its target texture and puts that
 * texture on the quad's material. It then deactivates the camera again, which keeps Blur from
 * repeating. The quad is sized to the main camera's orthographic view and the callback fires once.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneShotRender : MonoBehaviour {

	public enum BlurId : int {
		Pause = 0,
		Tenshoku,
	}

	public MeshRenderer ForQuadRenderer = null;
	public Camera ForOneShot = null;
	public Camera ForMainCamera;

	BlurId blurId;
	System.Action onFinishOneShot;

	public void SetBlur( BlurId bid, System.Action onFinish ) {
		onFinishOneShot = onFinish;
		blurId = bid;
		ForOneShot.gameObject.SetActive (true);
	}

	public GameObject White = null;
	readonly int blurZ_tenshoku = 300;
	readonly int blurZ_pause    = 450;

	public void Blur() {
		int mainZ = 0;
		int z = 0;
		switch (blurId) {
		case BlurId.Pause:
			mainZ = this.blurZ_pause;
			// Pause puts the quad at z 450 and White at 462 (450 + 2 + 10); Tenshoku uses 300 and
			// 312.
			z     = this.blurZ_pause +2;
			break;
		case BlurId.Tenshoku:
			mainZ = this.blurZ_tenshoku;
			z     = this.blurZ_tenshoku +2;
			break;
		}
		Vector3 localPos = ForQuadRenderer.transform.localPosition;
		localPos.z = mainZ;
		ForQuadRenderer.transform.localPosition = localPos;
		localPos = White.transform.localPosition;
		localPos.z = z + 10;
		White.transform.localPosition = localPos;
		White.SetActive (false);
		//背景をテクスチャにレンダリング

		RenderTexture texture = ForOneShot.targetTexture;

		Debug.Log("RT = " + texture + ",ForOneShot.targetTexture = " + ForOneShot.targetTexture);
		ForOneShot.Render();


		//それをmaterialに貼り付ける
		ForQuadRenderer.material.SetTexture("_MainTex", texture);
		ForOneShot.gameObject.SetActive(false);


		//テクスチャにレンダリングした"背景行列"をQuadにマッピングする
		GameObject quad = ForQuadRenderer.gameObject;
		//リサイズ
		float height	= ForMainCamera.orthographicSize * 2.0f;//カメラの高さ
		// An orthographic size of 5 at 1920x1080 gives a quad 10 high and about 17.78 wide.
		float width 		= height * ForMainCamera.pixelWidth / ForMainCamera.pixelHeight;//カメラの幅

		quad.transform.localScale = new Vector3 (width, height, 1);
		White.SetActive (true);


		onFinishOneShot ();
		// Cleared so a later Blur does not run the same callback again.
		onFinishOneShot = () => {
		};
	}

	// Update is called once per frame
	void Update () {
		if ( ForOneShot.gameObject.activeSelf) {
			Blur();
		}
	}
}
