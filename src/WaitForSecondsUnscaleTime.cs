using UnityEngine;
using System.Collections;

/// <summary>
/// Time.timeScale に影響されない待機
/// Counts unscaled frame time, so the wait runs on while the game is paused (timeScale 0).
/// Start it with StartCoroutine; stopping that coroutine cancels the wait.
/// </summary>
public class WaitForSecondsUnscaleTime
{
	public static IEnumerator Wait( float time )
	{
		float elapsed = 0.0f;
		while( elapsed < time )
		{
			yield return null;
			elapsed += Time.unscaledDeltaTime;
		}
	}
}
