/*
 * Moves one object once at start so that it keeps its place against the screen edges when the live
 * camera's aspect differs from the design camera's. Start reads the live orthographic size through
 * the SystemScene object and the design size from AdjustCamera. For each axis it then keeps either
 * the distance to the chosen edge or the proportional position; None leaves that axis unchanged.
 */
using UnityEngine;

public class LayoutManager : MonoBehaviour
{
	SystemScene SysScene;
	public GameObject Obj;
	public LayoutVertical LytVertical;
	public LayoutHorizonal LytHorizonal;

    public static bool GetIsIPhoneX(float w, float h)
    {
        // Uses exact float equality, so only the portrait size 1125 x 2436 matches.
        if (w == 1125.0f && h == 2436.0f)
        {
            return true;
        }
        return false;
    }

	// Use this for initialization
	void Start ()
	{
		if (this.SysScene == null)
		{
			// Looked up by object name only when the field is unset; the lookup throws if no such
			// object exists.
			this.SysScene = GameObject.Find ("SystemScene").GetComponent<SystemScene>();
		}
		
		// カメラの望遠値
		float orthoSize = this.SysScene.MainCamera.orthographicSize;

		Vector3 lp = this.Obj.transform.localPosition;

		// カメラのサイズ
		float camH = AdjustCamera.DefaultOrthographicSize * 2.0f;
		float camW = (AdjustCamera.DefaultOrthographicSize * 2.0f) * (AdjustCamera.DevelopCameraWidth / AdjustCamera.DevelopCameraHeight);

		// 実機やエディタのサイズ
		float screenW = Screen.width;
		float screenH = Screen.height;
		
		// 実機やエディタのサイズを 9:16 に直した数値
		float screenW16_9 = orthoSize * 2.0f * screenW / screenH;

		// Both adjustments are zero, so the edge distances come only from the design layout.
		float safeAreaAdjustUp = 0;
		float safeAreaAdjustDown = 0f;

		Debug.Log("safeAreaAdjustUp = "+safeAreaAdjustUp + " safeAreaAdjustDown = " + safeAreaAdjustDown);

		float top = 0;

		if(this.LytVertical == LayoutVertical.Up)
		{
			// Keeps the distance from the design camera's top edge and reapplies it against the
			// live camera's top (orthoSize).
			top = (camH / 2.0f - lp.y);
			top += safeAreaAdjustUp;
			lp.y = orthoSize - top;
		}
		else if(this.LytVertical == LayoutVertical.Down)
		{
            // Distance above the design bottom edge: with camH 10 and lp.y -4 this gives 1, so
            // lp.y becomes -orthoSize + 1.
            top = -(-(camH / 2.0f) - lp.y);
		    top += safeAreaAdjustDown;

            lp.y = -orthoSize + top;

			Debug.Log("down "+ this.Obj.name + " lp.y = " + lp.y);
			Debug.Log("down upDist = " + top + " name = " + this.Obj.name + " lp.y = " + lp.y);
		}
		else if(this.LytVertical == LayoutVertical.Rate)
		{
			float max = camH / 2.0f; 
			// Keeps the proportional position, e.g. y=2 on a half height of 4 stays at half of
			// orthoSize.
			float rate = lp.y / max;
			lp.y =orthoSize *  rate;
		}
	
		float left  = 0;
		if(this.LytHorizonal == LayoutHorizonal.Right)
		{
		    left = camW / 2.0f - lp.x;
		    // Example: camW 5.625 and lp.x 2 give a right margin of 0.8125, so a live width of 6.5
		    // moves lp.x to 2.4375.
		    lp.x = screenW16_9 / 2.0f - left;
		}
		else if(this.LytHorizonal == LayoutHorizonal.Left)
		{
			left = -(-(camW / 2.0f) - lp.x);
			lp.x = -(screenW16_9 / 2.0f) + left;
		}
		else if(this.LytHorizonal == LayoutHorizonal.Rate)
		{
			float max = camW / 2.0f; 
			float rate = lp.x / max;
			lp.x = screenW16_9 / 2.0f * rate;
		}
		
		// Applied only once, so later screen size changes are not followed.
		this.Obj.transform.localPosition = lp;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public enum LayoutHorizonal
	{
		Right,
		Left,
		Rate,
		None
	}
	
	public enum LayoutVertical
	{
		Up,
		Down,
		Rate,
		None
	}
}
