// Stand-in for Google Play Games' platform and local user, written from how GPGSManager calls them: the local user signs in successfully.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform (new PlayGamesClientConfiguration.Builder ().Build ()));

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform (configuration); }

		public static PlayGamesPlatform Activate ()
		{
			Social.Active = Instance;
			return Instance;
		}

		internal bool signedIn;
		/// <summary>The platform screen last asked for ("achievements" or "leaderboard").</summary>
		public string shownUI;

		PlayGamesPlatform (PlayGamesClientConfiguration configuration) { }

		public ILocalUser localUser => new PlayGamesLocalUser (this);
		public ISavedGameClient SavedGame { get; } = new MemorySavedGameClient ();

		public void SignOut () { signedIn = false; }

		public void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			// Reports success without contacting any service, unlike the real platform.
			callback (true);
		}

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			callback (true);
		}

		/// <summary>
		/// Only records the request; no screen opens.
		/// </summary>
		public void ShowAchievementsUI () { shownUI = "achievements"; }
		public void ShowLeaderboardUI () { shownUI = "leaderboard"; }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform platform;

		public PlayGamesLocalUser (PlayGamesPlatform platform) { this.platform = platform; }

		public bool authenticated => platform.signedIn;

		public void Authenticate (Action<bool> callback)
		{
			// Sign-in always succeeds at once here, while the real plugin can report failure.
			platform.signedIn = true;
			callback (true);
		}
	}
}
