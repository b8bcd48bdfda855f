/// <summary>
/// The Play Games plugin's per-game id file; the ids are placeholders.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_first_leaderboard = "YOUR_LEADERBOARD_ID_FIRST_LEADERBOARD";
    public const string leaderboard_best_leaderboard = "YOUR_LEADERBOARD_ID_BEST_LEADERBOARD";
}
