// Stand-in for GameAnalytics (GameAnalyticsSDK), the analytics service, a plain stand-in: each event is
// written as one line to the output instead of being sent.
using System;

namespace GameAnalyticsSDK {
	public enum GAResourceFlowType { Source = 1, Sink = 2 }

	public static class GameAnalytics {
		public static void NewDesignEvent(string eventName, float eventValue) {
			Console.WriteLine("GameAnalytics design " + eventName + " " + eventValue);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) {
			Console.WriteLine("GameAnalytics resource " + flowType + " " + amount + " " + currency + " " + itemType + " " + itemId);
		}
	}
}
