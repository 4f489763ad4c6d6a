// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms), a plain stand-in:
// every call goes to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		/// <summary>
		/// Starts null here, so every call below throws until a platform is activated, whereas
		/// Unity starts with a default local platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}

		public static void LoadAchievements(Action<IAchievement[]> callback) {
			Active.LoadAchievements(callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress(achievementID, progress, callback);
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement {
		string id { get; }
		bool completed { get; }
	}
}
