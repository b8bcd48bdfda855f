// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: routes every call to the Play Games stand-in.
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Unity sends these calls to Social.Active, which is Play Games only after
    /// PlayGamesPlatform.Activate; this stub needs no such step.
    /// </summary>
    public static class Social
    {
        public static ILocalUser localUser => PlayGamesPlatform.Instance.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => PlayGamesPlatform.Instance.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, callback);
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => PlayGamesPlatform.Instance.LoadUsers(userIDs, callback);
        public static void ShowAchievementsUI() => PlayGamesPlatform.Instance.ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Present only so that `using UnityEngine.SocialPlatforms.GameCenter;` compiles; nothing calls it.
    public static class GameCenterPlatform { }
}
