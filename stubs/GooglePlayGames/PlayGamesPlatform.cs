// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): a sign-in and achievement service, plain: it accepts every report.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform s_instance = new PlayGamesPlatform();

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return s_instance; } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		public static PlayGamesPlatform Activate() { return s_instance; }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			// Calls back true at once, even when signed out; Play Games waits on its service.
			if (callback != null) callback(true);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}
