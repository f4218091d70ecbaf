using UnityEngine;
using UnityEngine.Rendering;


[ExecuteInEditMode]
public class ImageEffect : MonoBehaviour {
	public Camera TargetCamera = null;
	CommandBuffer simple_blur = null;
	bool isBlured;
	public bool Bluring;
	public Material mat;
	void Start () {
		// Without a camera or material no buffer is built, and Update then does nothing.
		if( TargetCamera == null ) {
			return;
		} 
		if( mat == null ) {
			return;
		}

		simple_blur = new CommandBuffer();
		int id_temp = Shader.PropertyToID ("_temp");
		// Width and height of -1 make the temporary texture the same size as the camera's pixels.
		simple_blur.GetTemporaryRT (id_temp, -1, -1, 0, FilterMode.Bilinear);//"レンダリング対象"を格納する一時テクスチャを作成
		simple_blur.Blit (BuiltinRenderTextureType.CurrentActive, id_temp);//"レンダリング対象"を一時テクスチャに移す
		simple_blur.Blit (id_temp, BuiltinRenderTextureType.CurrentActive, mat);//一時テクスチャで俺様画面エフェクトをかけて、結果をレンダリング対象に映す
		simple_blur.ReleaseTemporaryRT (id_temp);//用済みの一時テクスチャを片づける

		// Start attaches the buffer and sets both flags to true, so the blur is on at startup.
		// Update then adds or removes it whenever Bluring no longer matches isBlured.
		TargetCamera.AddCommandBuffer (CameraEvent.AfterEverything, simple_blur);
		isBlured = true;
		Bluring = true;
	}
	void Update () {
		if( simple_blur == null ) return;
		if( Bluring && !isBlured ) {
			TargetCamera.AddCommandBuffer( CameraEvent.AfterEverything, simple_blur );
			isBlured = true;
		} else if( !Bluring && isBlured ) {
			TargetCamera.RemoveCommandBuffer( CameraEvent.AfterEverything, simple_blur );
			isBlured = false;
		}
	}
	// Disabling or destroying takes the buffer off the camera; Update puts it back once enabled.
	void OnDisable () {
		if( isBlured ) {
			TargetCamera.RemoveCommandBuffer( CameraEvent.AfterEverything, simple_blur );
			isBlured = false;
		}
	}
}
