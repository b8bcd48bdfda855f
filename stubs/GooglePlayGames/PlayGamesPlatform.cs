// Stand-in for GooglePlayGames.PlayGamesPlatform: one local player, scores, achievements and saved games kept in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }
        public PlayGamesClientConfiguration Configuration { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration config) => Instance.Configuration = config;
        public static void Activate() => _ = Instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        public ILocalUser localUser => user;
        public ISavedGameClient SavedGame { get; }

        private PlayGamesPlatform() { SavedGame = new SavedGameClient(this); }

        public void SignOut() => user.SignOut();

        // Keeps the player's best score; lower is better here (used pieces * 1000000 + seconds, see GPGSManager.CalculateScore).
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            StubHost.Later(() =>
            {
                if (!user.authenticated) { callback(false); return; }
                var file = PlayGamesData.Load();
                if (!file.Scores.TryGetValue(board, out var scores)) file.Scores[board] = scores = new Dictionary<string, long>();
                if (!scores.TryGetValue(user.id, out long old) || score < old) scores[user.id] = score;
                file.Save();
                callback(true);
            });
        }

        // Ranks the board's scores on load: ascending value, rank 1 = best (fewest pieces, then shortest time); tied scores share a rank.
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // Here start, collection and timeSpan are ignored and every call reads the whole board
            // from its best score, with rowCount only trimming it, where the real client filters
            // and pages by them.
            StubHost.Later(() =>
            {
                var data = new LeaderboardScoreData { Valid = user.authenticated };
                if (data.Valid && PlayGamesData.Load().Scores.TryGetValue(leaderboardId, out var scores))
                {
                    var ranked = scores.OrderBy(s => s.Value).ThenBy(s => s.Key, StringComparer.Ordinal)
                        .Select(s => new PlayGamesScore(s.Key, s.Value, 1 + scores.Values.Count(v => v < s.Value))).ToArray();
                    data.Scores = ranked.Take(rowCount).ToArray<IScore>();
                    data.PlayerScore = ranked.FirstOrDefault(s => s.userID == user.id);
                }
                callback(data);
            });
        }

        // Profiles for the ids known: the signed-in player, and any user listed in the file.
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            StubHost.Later(() =>
            {
                var users = PlayGamesData.Load().Users;
                var found = new List<IUserProfile>();
                foreach (string id in userIDs)
                {
                    if (user.authenticated && id == user.id) found.Add(user);
                    else if (users.TryGetValue(id, out string name)) found.Add(new PlayGamesUserProfile(id, name));
                }
                callback(found.ToArray());
            });
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            StubHost.Later(() =>
            {
                if (!user.authenticated) { callback(false); return; }
                var file = PlayGamesData.Load();
                file.Achievements.TryGetValue(achievementID, out double old);
                // Here the highest value reported is only stored, where the real client reveals,
                // unlocks or adds incremental steps according to the value.
                file.Achievements[achievementID] = Math.Max(old, progress);
                file.Save();
                Debug.Log("[PlayGames] Achievement " + achievementID + ": " + progress + "%");
                callback(true);
            });
        }

        /// <summary>
        /// Here the stored achievements are only logged, where the real client opens the platform's
        /// achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            var list = PlayGamesData.Load().Achievements.Select(a => a.Key + " " + a.Value + "%");
            Debug.Log("[PlayGames] ShowAchievementsUI: " + string.Join(", ", list));
        }
    }

    public class PlayGamesUserProfile : IUserProfile
    {
        public PlayGamesUserProfile(string id, string userName) { this.id = id; this.userName = userName; }
        public string id { get; protected set; }
        public string userName { get; protected set; }
    }

    // Signs in on a later frame as UNITY_STUB_PLAYER_ID / UNITY_STUB_PLAYER_NAME; UNITY_STUB_SIGNIN=refuse makes it fail.
    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        public PlayGamesLocalUser() : base(string.Empty, string.Empty) { }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            StubHost.Later(() =>
            {
                if (!authenticated && Environment.GetEnvironmentVariable("UNITY_STUB_SIGNIN") != "refuse")
                {
                    id = Environment.GetEnvironmentVariable("UNITY_STUB_PLAYER_ID") ?? "local-player";
                    userName = Environment.GetEnvironmentVariable("UNITY_STUB_PLAYER_NAME") ?? "Player";
                    authenticated = true;
                }
                callback(authenticated);
            });
        }

        internal void SignOut() { authenticated = false; id = userName = string.Empty; }
    }

    public class PlayGamesScore : IScore
    {
        public PlayGamesScore(string userID, long value, int rank) { this.userID = userID; this.value = value; this.rank = rank; }
        public string userID { get; }
        public long value { get; }
        public int rank { get; }
    }

    internal class SavedGameEntry
    {
        public byte[] Data { get; set; }
        public string Description { get; set; }
        public double PlayedSeconds { get; set; }
    }

    // The file playgames.json under StubHost.DataDir; read on every call so that a test may edit it between calls.
    internal class PlayGamesData
    {
        public Dictionary<string, string> Users { get; set; } = new();
        public Dictionary<string, Dictionary<string, long>> Scores { get; set; } = new();
        public Dictionary<string, double> Achievements { get; set; } = new();
        public Dictionary<string, SavedGameEntry> SavedGames { get; set; } = new();

        private static string FilePath => Path.Combine(StubHost.DataDir, "playgames.json");

        public static PlayGamesData Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<PlayGamesData>(File.ReadAllText(FilePath)) : new PlayGamesData();

        public void Save()
        {
            Directory.CreateDirectory(StubHost.DataDir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
