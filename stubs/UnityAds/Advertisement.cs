// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is played; each shown ad reports it was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static string gameId;
		private static bool testMode;

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			Advertisement.gameId = gameId;
			Advertisement.testMode = testMode;
			isInitialized = true;
			Debug.Log("[Advertisement] initialized for game " + gameId + (testMode ? " in test mode" : string.Empty));
		}

		/// <summary>
		/// Any placement reads as ready once initialized in this stub, while Unity Ads reports
		/// readiness per placement once an ad has loaded.
		/// </summary>
		public static bool IsReady(string placementId)
		{
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (!IsReady(placementId))
			{
				if (showOptions != null && showOptions.resultCallback != null)
				{
					showOptions.resultCallback(ShowResult.Failed);
				}
				return;
			}
			Debug.Log("[Advertisement] " + placementId + " of game " + gameId + (testMode ? " (test)" : string.Empty) + ": no ad is played, reported finished");
			if (showOptions != null && showOptions.resultCallback != null)
			{
				showOptions.resultCallback(ShowResult.Finished);
			}
		}
	}
}
