// Stand-in for the Vungle plugin (5.x): a test ad that is always watched to its end.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	static bool initialized;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	static Vungle()
	{
		Engine.onReset.Add(() => { initialized = false; onAdFinishedEvent = null; });
	}

	/// <summary>
	/// All three app ids are ignored here, and only the flag is set.
	/// </summary>
	public static void init(string androidAppId, string iosAppId, string winAppId)
	{
		initialized = true;
	}

	/// <summary>
	/// The options are ignored.
	/// </summary>
	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		if (!initialized) {
			Debug.LogError("Vungle: playAdWithOptions before init");
			return;
		}
		Debug.Log("Vungle: played test ad");
		NextFrame.Run(() => {
			if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
		});
	}
}
