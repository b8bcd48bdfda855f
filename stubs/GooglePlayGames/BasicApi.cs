// Stand-in for GooglePlayGames.BasicApi: client configuration, leaderboard query enums and results.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }

        public class Builder
        {
            private bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames };
        }
    }

    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public, Social }
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

    public class LeaderboardScoreData
    {
        public bool Valid { get; set; }
        public IScore[] Scores { get; set; } = new IScore[0];
        public IScore PlayerScore { get; set; }
    }
}
