// Stands in for the Unity Ads asset (namespace UnityEngine.Advertisements). Plain: no ad is ready
// unless a test or the host sets Advertisement.StandInReadyResult, the result a shown ad gives when
// the test or the host ends it (Advertisement.StandInEndAd).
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

		static ShowOptions shown;
		static ShowResult shownResult;

		// True from Show until the ad is ended (StandInEndAd).
		public static bool isShowing
		{
			get { return shown != null; }
		}

		public static void Initialize(string appId, bool testMode)
		{
			StandInGameId = appId;
		}

		public static bool isReady(string zoneId)
		{
			return StandInReadyResult.HasValue;
		}

		// Shows the ready ad, which stays on screen until StandInEndAd; with no ad ready it reports Failed at once.
		public static void Show(string zoneId, ShowOptions options)
		{
			shown = options ?? new ShowOptions();
			shownResult = StandInReadyResult ?? ShowResult.Failed;
			if (!StandInReadyResult.HasValue)
				StandInEndAd();
		}

		// Stand-in only: the ad on screen closes and reports its result.
		public static void StandInEndAd()
		{
			ShowOptions options = shown;
			shown = null;
			if (options != null && options.resultCallback != null)
				options.resultCallback(shownResult);
		}
	}
}
