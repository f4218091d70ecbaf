/*
 * Builds, once in Start, a command buffer that runs after everything the camera draws. It copies
 * the current frame into a full-size temporary texture, runs the material on it into a texture at
 * one sixteenth of the camera's size, runs it again into a second small texture, and a third time
 * onto the camera target. Update attaches or detaches the buffer whenever the public Bluring flag
 * differs from isBlured, which records whether the buffer is on the camera. OnDisable detaches it.
 */
using UnityEngine;
using UnityEngine.Rendering;


[ExecuteInEditMode]
public class ImageEffectNext : MonoBehaviour
{
	public Camera TargetCamera = null;
	CommandBuffer simple_blur = null;
	bool isBlured;
	public bool Bluring;
	public Material mat;
	void Start()
	{
		if (TargetCamera == null)
		{
			return;
		}
		if (mat == null)
		{
			return;
		}

		simple_blur = new CommandBuffer();
		int id_temp = Shader.PropertyToID("_temp");  // 暗くする
		int id_temp2 = Shader.PropertyToID("_temp2");// ぼかし1回目
		int id_temp3 = Shader.PropertyToID("_temp3");// ぼかし2回目

		const int RATIO = 16;
		// Integer division, taken once from the camera size at Start: a 1920x1080 camera gives
		// 120x67 textures.
		int WIDTH = TargetCamera.pixelWidth / RATIO;
		int HEIGHT = TargetCamera.pixelHeight / RATIO;

		simple_blur.GetTemporaryRT(id_temp, -1, -1, 0, FilterMode.Point);//"レンダリング対象"を格納する一時テクスチャを作成
		simple_blur.GetTemporaryRT(id_temp2, WIDTH, HEIGHT, 0, FilterMode.Trilinear);//"暗くした画面"を格納する一時テクスチャを作成
		simple_blur.GetTemporaryRT(id_temp3, WIDTH, HEIGHT, 0, FilterMode.Trilinear);//"ボケした画面"を格納する一時テクスチャを作成

		simple_blur.Blit(BuiltinRenderTextureType.CurrentActive, id_temp);//"レンダリング対象"を一時テクスチャに移す
		simple_blur.Blit(id_temp, id_temp2, mat);//一時テクスチャで暗くして、結果を別の一時テクスチャに移す
		simple_blur.Blit(id_temp2, id_temp3, mat);//一時テクスチャでぼかして、結果を別の一時テクスチャに移す
		simple_blur.Blit(id_temp3, BuiltinRenderTextureType.CameraTarget, mat);//一時テクスチャで俺様画面エフェクトをかけて、結果をカメラの描画先に映す

		simple_blur.ReleaseTemporaryRT(id_temp);//用済みの一時テクスチャを片づける

		TargetCamera.AddCommandBuffer(CameraEvent.AfterEverything, simple_blur);
		isBlured = true;
		Bluring = true;
	}
	void Update()
	{
		if (simple_blur == null) return;
		if (Bluring && !isBlured)
		{
			TargetCamera.AddCommandBuffer(CameraEvent.AfterEverything, simple_blur);
			isBlured = true;
		}
		else if (!Bluring && isBlured)
		{
			TargetCamera.RemoveCommandBuffer(CameraEvent.AfterEverything, simple_blur);
			isBlured = false;
		}
	}

	// Disabling or destroying takes the buffer off the camera; Update puts it back once enabled.
	void OnDisable()
	{
		if (isBlured)
		{
			TargetCamera.RemoveCommandBuffer(CameraEvent.AfterEverything, simple_blur);
			isBlured = false;
		}
	}
}
