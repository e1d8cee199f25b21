// Stand-in for Google Play Games' client configuration, written from how GPGSManager builds it.
namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }

	public class PlayGamesClientConfiguration
	{
		public readonly bool enableSavedGames;

		PlayGamesClientConfiguration (bool enableSavedGames) { this.enableSavedGames = enableSavedGames; }

		public class Builder
		{
			bool savedGames;

			public Builder EnableSavedGames () { savedGames = true; return this; }
			public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration (savedGames);
		}
	}
}
