// Stand-in for the Unity engine's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms):
// it hands every call to the active platform, which the game sets.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement { }

	public interface IAchievementDescription { }

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportScore(long score, string board, Action<bool> callback);

		void ReportProgress(string achievementID, double progress, Action<bool> callback);

		void LoadAchievements(Action<IAchievement[]> callback);

		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);

		void ShowAchievementsUI();

		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// Null until set, so calls then throw; Unity's Active falls back to a default platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser => Active.localUser;

		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
			Active.ReportProgress(achievementID, progress, callback);

		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
			Active.LoadAchievementDescriptions(callback);

		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
