// Stand-in for Unity Ads (UnityEngine.Advertisements), the ad service, a plain stand-in: after Initialize
// an ad is always ready, and showing it plays it to the end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;
		// only a test sets this, to make no ad to be had
		public static bool noAdToBeHad;

		public static void Initialize(string gameId) {
			initialized = true;
		}

		public static bool IsReady() {
			return initialized && !noAdToBeHad;
		}

		public static void Show(ShowOptions options) {
			Console.WriteLine("Advertisement: a rewarded ad played to the end");
			options.resultCallback(ShowResult.Finished);
		}
	}
}
