// Stand-in for Google Play Games' client configuration, written from how GPGSManager builds it.
namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames () { return this; }
			public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration ();
		}
	}
}
