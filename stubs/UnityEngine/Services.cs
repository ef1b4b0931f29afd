// Stand-ins for Unity's service APIs: Social (UnityEngine.SocialPlatforms, delegating to
// Social.Active), Analytics.CustomEvent (logs the event), Advertisements (always ready; a shown
// video reports showResult, Finished unless a test sets it) and SceneManagement (the namespace).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string eventName, IDictionary<string, object> data) =>
			Debug.Log("Analytics " + eventName + ": " + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)));
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement
	{
		public static ShowResult showResult = ShowResult.Finished;
		/// <summary>
		/// Always true here, and Show calls back at once with showResult; Unity Ads reports real
		/// readiness and calls back when the video ends.
		/// </summary>
		public static bool IsReady() => true;
		public static void Show(ShowOptions options)
		{
			Debug.Log("Advertisement: video shown, " + showResult);
			options.resultCallback?.Invoke(showResult);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	internal static class SceneManager { }
}
