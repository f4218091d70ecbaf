/*
 * Reports whether the running player is a development build, through Debug.isDebugBuild.
 */
using UnityEngine;

public class DebugFlgChecker
{
	private static bool isEditorDebug = true;

	public DebugFlgChecker()
	{

	}

	public static bool IsDebugMode
	{
		get
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}
}
