// Stand-in for the Play Games plug-in, a sign-in service: a plain stand-in. The local user signs in
// at once; reported scores and achievement progress are kept, and its screens print them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class GPGSocial : ISocialPlatform
{
	class User : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in always succeeds at once here, while the real plug-in can fail or leave the
			// user signed out.
			authenticated = true;
			callback(true);
		}
	}

	class Achievement : IAchievement
	{
		public string id;
		public double percentCompleted;
	}

	readonly SortedDictionary<string, long> scores = new SortedDictionary<string, long>();
	readonly SortedDictionary<string, double> achievements = new SortedDictionary<string, double>();

	public ILocalUser localUser { get; } = new User();

	public void ReportScore(long score, string board, Action<bool> callback)
	{
		scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
		Console.WriteLine("[play games] score " + score + " to " + board);
		callback(true);
	}

	public void ReportProgress(string achievementID, double progress, Action<bool> callback)
	{
		achievements[achievementID] = Math.Max(progress, achievements.GetValueOrDefault(achievementID));
		Console.WriteLine("[play games] achievement " + achievementID + " " + progress + "%");
		callback(true);
	}

	public void LoadAchievements(Action<IAchievement[]> callback)
	{
		var loaded = new List<IAchievement>();
		foreach (var pair in achievements)
			loaded.Add(new Achievement { id = pair.Key, percentCompleted = pair.Value });
		callback(loaded.ToArray());
	}

	/// <summary>
	/// This stub gives no descriptions at all, where the real platform returns one for each defined
	/// achievement.
	/// </summary>
	public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback(new IAchievementDescription[0]);

	public void ShowAchievementsUI()
	{
		Console.WriteLine("[play games] achievements:" + (achievements.Count == 0 ? " none" : ""));
		foreach (var pair in achievements)
			Console.WriteLine("[play games]   " + pair.Key + " " + pair.Value + "%");
	}

	public void ShowLeaderboardUI()
	{
		Console.WriteLine("[play games] leaderboards:" + (scores.Count == 0 ? " none" : ""));
		foreach (var pair in scores)
			Console.WriteLine("[play games]   " + pair.Key + " " + pair.Value);
	}

	public void ShowLeaderboardUI(string board)
	{
		Console.WriteLine("[play games] leaderboard " + board + ": " + (scores.TryGetValue(board, out long best) ? best.ToString() : "no score"));
	}
}
