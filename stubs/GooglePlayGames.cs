// Stand-in for Google Play Games (GooglePlayGames), the sign-in service, a plain stand-in kept in memory:
// a local user that signs in, the game's seventeen achievements (the eight incremental ones with a total
// of steps each, made up here since the service's own are not to be had) and the best score of each
// leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		public static PlayGamesPlatform Instance { get; private set; }
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly LocalUser user = new LocalUser();
		readonly Achievement[] achievements = {
			new Achievement("CgkIrtWPh9kVEAIQBA"), new Achievement("CgkIrtWPh9kVEAIQBQ"), new Achievement("CgkIrtWPh9kVEAIQAg"),
			new Achievement("CgkIrtWPh9kVEAIQBg", 1000), new Achievement("CgkIrtWPh9kVEAIQBw", 10000),
			new Achievement("CgkIrtWPh9kVEAIQEA", 10000), new Achievement("CgkIrtWPh9kVEAIQEQ", 10000),
			new Achievement("CgkIrtWPh9kVEAIQCQ"), new Achievement("CgkIrtWPh9kVEAIQCg"), new Achievement("CgkIrtWPh9kVEAIQCw"),
			new Achievement("CgkIrtWPh9kVEAIQDA", 500), new Achievement("CgkIrtWPh9kVEAIQDQ", 5000),
			new Achievement("CgkIrtWPh9kVEAIQEg", 5000), new Achievement("CgkIrtWPh9kVEAIQEw", 5000),
			new Achievement("CgkIrtWPh9kVEAIQDg"), new Achievement("CgkIrtWPh9kVEAIQDw"), new Achievement("CgkIrtWPh9kVEAIQFA")
		};

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			Instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return user; }
		}

		public void LoadAchievements(Action<IAchievement[]> callback) {
			callback(achievements.ToArray<IAchievement>());
		}

		/// <summary>
		/// Always reports success and keeps the higher of the two scores, whereas Play Games can
		/// report failure through the callback.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback) {
			scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Achievement achievement = achievements.First(a => a.id == achievementID);
			achievement.completed |= progress >= 100;
			callback(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
			Achievement achievement = achievements.First(a => a.id == achievementID);
			achievement.steps += steps;
			achievement.completed |= achievement.steps >= achievement.total;
			callback(true);
		}

		class LocalUser : ILocalUser {
			public bool authenticated { get; private set; }

			/// <summary>
			/// Signs in at once and always reports success, whereas Play Games runs its sign-in
			/// flow and can report failure.
			/// </summary>
			public void Authenticate(Action<bool> callback) {
				authenticated = true;
				callback(true);
			}
		}

		class Achievement : IAchievement {
			public string id { get; }
			public bool completed { get; set; }
			public readonly int total;
			public int steps;

			public Achievement(string id, int total = 0) {
				this.id = id;
				this.total = total;
			}
		}
	}
}
