// Stand-in for the Google Play Games plugin (namespace GooglePlayGames): written from the game's calls, not from the
// maker's sources. Nobody is signed in here: sign-in and every report answer false to their callback.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public static PlayGamesPlatform Activate() { return Instance; }

		public void Authenticate(Action<bool> callback) { Authenticate(callback, false); }
		public void Authenticate(Action<bool> callback, bool silent) { callback?.Invoke(false); }
		public bool IsAuthenticated() { return false; }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { callback?.Invoke(false); }
		public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		/// <summary>
		/// Opens nothing here; the plugin shows its achievements screen.
		/// </summary>
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI(string leaderboardId) { }
	}
}

// Namespaces the scripts import but take nothing from.
namespace GooglePlayGames.BasicApi { internal static class Imported { } }
namespace GooglePlayGames.OurUtils { internal static class Imported { } }
