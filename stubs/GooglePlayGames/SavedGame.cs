// Stand-in for GooglePlayGames.BasicApi.SavedGame: saved games kept in the Play Games stand-in's file.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The real enum also has timeout and internal error values, so those failures never come back
    /// here.
    /// </summary>
    public enum SavedGameRequestStatus { Success, AuthenticationError, BadInputError }
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public string Description { get; private set; }
        public TimeSpan? PlayedTime { get; private set; }

        public class Builder
        {
            private string description;
            private TimeSpan? playedTime;
            public Builder WithUpdatedDescription(string d) { description = d; return this; }
            public Builder WithUpdatedPlayedTime(TimeSpan t) { playedTime = t; return this; }
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate { Description = description, PlayedTime = playedTime };
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public string Filename { get; set; }
    }

    internal class SavedGameClient : ISavedGameClient
    {
        private readonly PlayGamesPlatform platform;
        public SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        /// <summary>
        /// Here only sign-in and a filename are checked, where the real client also rejects
        /// metadata that is not open.
        /// </summary>
        private SavedGameRequestStatus Check(ISavedGameMetadata metadata)
        {
            if (!platform.localUser.authenticated) return SavedGameRequestStatus.AuthenticationError;
            return metadata == null || string.IsNullOrEmpty(metadata.Filename) ? SavedGameRequestStatus.BadInputError : SavedGameRequestStatus.Success;
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // Here source and strategy are ignored and each filename has a single copy, so no
            // conflict ever arises.
            var meta = new SavedGameMetadata { Filename = filename };
            UnityEngine.StubHost.Later(() =>
            {
                var status = Check(meta);
                callback(status, status == SavedGameRequestStatus.Success ? meta : null);
            });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
        {
            UnityEngine.StubHost.Later(() =>
            {
                var status = Check(metadata);
                if (status != SavedGameRequestStatus.Success) { callback(status, null); return; }
                PlayGamesData.Load().SavedGames.TryGetValue(metadata.Filename, out var entry);
                callback(status, entry?.Data ?? new byte[0]);
            });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            byte[] copy = (byte[])data?.Clone() ?? new byte[0];
            UnityEngine.StubHost.Later(() =>
            {
                var status = Check(metadata);
                if (status != SavedGameRequestStatus.Success) { callback(status, null); return; }
                var file = PlayGamesData.Load();
                if (!file.SavedGames.TryGetValue(metadata.Filename, out var entry))
                    file.SavedGames[metadata.Filename] = entry = new SavedGameEntry();
                entry.Data = copy;
                if (update.Description != null) entry.Description = update.Description;
                if (update.PlayedTime.HasValue) entry.PlayedSeconds = update.PlayedTime.Value.TotalSeconds;
                file.Save();
                callback(status, new SavedGameMetadata { Filename = metadata.Filename });
            });
        }
    }
}
