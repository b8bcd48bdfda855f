/// <summary>
/// Which leaderboard a score or load is for; GPGSManager and StageManager pass these as ints.
/// </summary>
public enum LeaderboardType
{
    FIRST_PLAY = 0,
    BEST_PLAY = 1,
    BOTH = 2
}
