// Stand-in for the Google Play Games sign-in and leaderboard service: Activate makes it
// Social.Active; sign-in succeeds; reported scores (best per board) and achievement steps are
// kept in memory; the Show...UI calls log what they hold.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; private set; }
		bool signedIn;
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly Dictionary<string, int> steps = new Dictionary<string, int>();

		public static PlayGamesPlatform Activate()
		{
			Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => this;
		public void Authenticate(Action<bool> callback) { signedIn = true; callback(true); }
		public bool IsAuthenticated() => signedIn;
		public void SignOut() => signedIn = false;

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = Math.Max(score, scores.TryGetValue(board, out long best) ? best : long.MinValue);
			callback(true);
		}

		public void IncrementAchievement(string id, int count, Action<bool> callback)
		{
			steps[id] = (steps.TryGetValue(id, out int s) ? s : 0) + count;
			callback(true);
		}

		public void ShowLeaderboardUI() => Debug.Log("Leaderboards: " + Join(scores));
		public void ShowLeaderboardUI(string board) => Debug.Log("Leaderboard " + board + ": " + (scores.TryGetValue(board, out long s) ? s.ToString() : "no score"));
		public void ShowAchievementsUI() => Debug.Log("Achievements: " + Join(steps));

		static string Join<T>(Dictionary<string, T> d) => d.Count == 0 ? "none" : string.Join(", ", d.Select(kv => kv.Key + "=" + kv.Value));
	}
}
