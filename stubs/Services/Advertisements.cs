// Stand-in for UnityEngine.Advertisements (Unity Ads 2.x): a test ad that always plays to its end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		static Advertisement()
		{
			Engine.onReset.Add(() => isInitialized = false);
		}

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		/// <summary>
		/// Any placement counts as ready once Initialize is called, whereas Unity Ads checks each
		/// placement.
		/// </summary>
		public static bool IsReady(string placementId)
		{
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Advertisement: " + (result == ShowResult.Finished ? "played test ad " : "not ready: ") + placementId);
			if (options != null && options.resultCallback != null) NextFrame.Run(() => options.resultCallback(result));
		}
	}
}
