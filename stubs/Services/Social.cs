// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a sign-in service that signs in at once and keeps what is reported.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}

	public class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100; } }
		public DateTime lastReportedDate { get; set; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; private set; } = new LocalUser();
		/// <summary>
		/// reportedScores and reportedAchievements exist only in this stub. Unity's Social class
		/// has no such lists.
		/// </summary>
		public static readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
		public static readonly Dictionary<string, Achievement> reportedAchievements = new Dictionary<string, Achievement>();

		static Social()
		{
			Engine.onReset.Add(() => {
				localUser = new LocalUser();
				reportedScores.Clear();
				reportedAchievements.Clear();
			});
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated) reportedScores.Add(new KeyValuePair<string, long>(board, score));
			if (callback != null) callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (localUser.authenticated) {
				Achievement a;
				if (!reportedAchievements.TryGetValue(achievementID, out a)) reportedAchievements[achievementID] = a = new Achievement { id = achievementID };
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
				a.lastReportedDate = DateTime.Now;
			}
			if (callback != null) callback(localUser.authenticated);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(new List<IAchievement>(reportedAchievements.Values).ToArray());
		}

		/// <summary>
		/// This only writes a log line, where Unity opens the active social platform's leaderboard
		/// screen.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: ShowLeaderboardUI");
		}

		/// <summary>
		/// Likewise this only logs, instead of showing the achievements screen.
		/// </summary>
		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: ShowAchievementsUI");
		}
	}
}
