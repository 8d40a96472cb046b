// Helper for the ad and store stand-ins: runs an action on the next frame, as the real services answer later.
using System.Collections;
using UnityEngine;

class NextFrame : MonoBehaviour
{
	static NextFrame runner;

	public static void Run(System.Action action)
	{
		if (runner == null) {
			var go = new GameObject("NextFrame");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<NextFrame>();
		}
		runner.StartCoroutine(After(action));
	}

	static IEnumerator After(System.Action action)
	{
		yield return null;
		action();
	}
}
