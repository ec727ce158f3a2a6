// Stands in for the Unity Ads asset (namespace UnityEngine.Advertisements). Plain: no ad is ready
// unless a test or the host sets Advertisement.StandInReadyResult, the result a shown ad gives.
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
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Stand-in only: the result of the ready ad (null: no ad is ready, in any zone).
		public static ShowResult? StandInReadyResult;
		// Stand-in only: the game id given to Initialize.
		public static string StandInGameId { get; private set; }

		// Show reports at once, so no ad stays on screen.
		public static bool isShowing
		{
			get { return false; }
		}

		public static void Initialize(string appId, bool testMode)
		{
			StandInGameId = appId;
		}

		public static bool isReady(string zoneId)
		{
			return StandInReadyResult.HasValue;
		}

		// Shows the ready ad and reports its result; with no ad ready it reports Failed.
		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = StandInReadyResult ?? ShowResult.Failed;
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}
	}
}
