/*
 * Forwards a warning message to Unity's Debug.LogWarning.
 */
using UnityEngine;

public class CPDebug
{
	public static void LogWarning (object message)
	{
		Debug.LogWarning (message);
	}
}
