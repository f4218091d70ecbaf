/*
 * Measures the screen aspect (width over height) once in Start and keeps it in a static field that
 * GetDeviceAspect returns to other classes. On screens with an aspect below 0.6 it also enlarges
 * the orthographic size of camera c in proportion to the screen height.
 */
using UnityEngine;

public class AdjustCamera : MonoBehaviour
{
	public static readonly float DefaultOrthographicSize = 508f;
	public static readonly float DevelopCameraHeight = DefaultOrthographicSize * 2f;
	public static readonly float DevelopCameraWidth = 800f;

	public static float UIRate = 1f;

	public Camera c;

	public GameObject PositionAdjust;

	private static float deviceAspect;

	private void Awake()
	{
	}

	private void Start()
	{
		AdjustCamera.deviceAspect = (float)Screen.width / Screen.height;
		Debug.Log("deviceAspect = " + AdjustCamera.deviceAspect);

		// An aspect of 0.6 or above leaves the camera's size as it was set.
		if (AdjustCamera.deviceAspect >= 0.6)
			return;

		// Example for 1080x2160 (aspect 0.5): heightAtDevelopWidth = 800*2160/1080 = 1600,
		// viewHeight = 1600*640/800 = 1280, so orthographicSize = 640.
		float heightAtDevelopWidth = AdjustCamera.DevelopCameraWidth * Screen.height / Screen.width;
		float viewHeight = heightAtDevelopWidth * 640f / AdjustCamera.DevelopCameraWidth;
		this.c.orthographicSize = viewHeight / 2f;
	}

	/// <summary>
	/// Returns 0 until some AdjustCamera has run Start.
	/// </summary>
	public static float GetDeviceAspect()
	{
		return AdjustCamera.deviceAspect;
	}

	private void Update()
	{
	}
}
