// Stands in for the Unity Analytics SDK (namespace UnityEngine.Cloud.Analytics). Nothing is sent:
// the project id and every custom event are kept for a test or the host to read.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized
	}

	public static class UnityAnalytics
	{
		public class StandInEvent
		{
			public string Name;
			public Dictionary<string, object> Data;
		}

		// Stand-in only: the id StartSDK was called with (null: not started).
		public static string StandInProjectId;
		// Stand-in only: every custom event, in order (NotInitialized ones too).
		public static readonly List<StandInEvent> StandInEvents = new List<StandInEvent>();

		public static AnalyticsResult StartSDK(string appId)
		{
			StandInProjectId = appId;
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			StandInEvent e = new StandInEvent();
			e.Name = customEventName;
			e.Data = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
			StandInEvents.Add(e);
			return StandInProjectId != null ? AnalyticsResult.Ok : AnalyticsResult.NotInitialized;
		}
	}
}
