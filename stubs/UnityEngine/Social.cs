// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms), written from how GPGSManager calls it: it forwards to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ReportScore (long score, string board, Action<bool> callback);
		void ShowAchievementsUI ();
		void ShowLeaderboardUI ();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>The platform the calls go to (PlayGamesPlatform.Activate sets it).</summary>
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) { Active.ReportProgress (achievementID, progress, callback); }
		public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore (score, board, callback); }
		public static void ShowAchievementsUI () { Active.ShowAchievementsUI (); }
		public static void ShowLeaderboardUI () { Active.ShowLeaderboardUI (); }
	}
}
