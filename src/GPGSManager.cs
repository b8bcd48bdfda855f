/*
 * A single persistent Unity component that connects the game to Google Play Games for sign-in,
 * cloud saved games, leaderboards and achievements. GetInstance creates it on first use and
 * activates the platform with saved games enabled, and Start then begins a sign-in attempt. Cloud
 * sync is a chain of callbacks from OpenSavedGame through OnSavedDataOpened, LoadGameData and
 * OnSavedGameDataRead to CompareAndUpdate. CompareAndUpdate merges the cloud StageInfoPackage with
 * the local stage list and writes the result to both PlayerPrefs and the cloud under one shared
 * update time. Sign-in outcomes are mirrored into the LOGGED_IN PlayerPrefs key.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSManager : MonoBehaviour
{
	/// <summary>
	/// Caps the clear-time part of a leaderboard score. At 999999 it stays below the 1000000
	/// multiplier, so a time can never spill into the item-count digits.
	/// </summary>
	public static int MAX_CLEAR_TIME = 999999;
	/// <summary>
	/// Number of top entries LoadLeaderboard asks for.
	/// </summary>
	public static int LBOARD_MAX_COUNT = 50;

	/// <summary>
	/// Sentinel that CalculateScore writes in place of a score that must not be posted. PostScore
	/// checks for it before reporting.
	/// </summary>
	public static int ERROR_CODE = -404;

	/// <summary>
	/// Set only by GetInstance, never by Start or by a component added another way.
	/// </summary>
	private static GPGSManager Instance { get; set; }

	/// <summary>
	/// Starts a sign-in attempt as soon as the component starts. The returned state is ignored.
	/// </summary>
	private void Start()
	{
		GetAuthenticated();
	}

	/// <summary>
	/// InitGPGS runs once, only when the object is first created. DontDestroyOnLoad keeps that
	/// object alive across scene loads.
	/// </summary>
	public static GPGSManager GetInstance()
	{
		if (Instance == null)
		{
			GameObject obj = new GameObject("GPGS Manager");
			obj.AddComponent<GPGSManager>();
			DontDestroyOnLoad(obj);

			Instance = obj.GetComponent<GPGSManager>();

			Instance.InitGPGS();
		}

		return Instance;
	}

	/// <summary>
	/// Must run before any Social call that relies on Play Games. Activate makes PlayGamesPlatform
	/// the active Social platform, and EnableSavedGames is what makes the SavedGame client usable.
	/// </summary>
	public void InitGPGS()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
			.Builder()
			.EnableSavedGames()
			.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
	}

	/// <summary>
	/// This goes through GetAuthenticated() with retry on. If the user is not signed in, a sign-in
	/// attempt is started here instead of a sign-out.
	/// </summary>
	private void OnApplicationQuit()
	{
		if(GetInstance().GetAuthenticated())
		{
			PlayGamesPlatform.Instance.SignOut();
		}
	}

	/// <summary>
	/// Returns the state from before any attempt, not the result of the Authenticate it starts. A
	/// caller that is not yet signed in therefore gets false and bails out, even if the sign-in
	/// later succeeds.
	/// </summary>
	public bool GetAuthenticated(bool shouldRetry = true)
	{
		bool isAuthenticated = Social.localUser.authenticated;

		if (!isAuthenticated && shouldRetry)
		{
			Social.localUser.Authenticate((bool result) =>
			{
				if (result)
				{
					PlayerPrefs.SetInt(SaveAndLoad.LOGGED_IN, 1);
				}
				else
				{
					PlayerPrefs.SetInt(SaveAndLoad.LOGGED_IN, 0);
				}
			});
		}

		return isAuthenticated;
	}

	/// <summary>
	/// Callback runs once: at once with true if already signed in, otherwise when Authenticate
	/// finishes. The return value is the state before the attempt.
	/// </summary>
	public bool GetAuthenticated(Action<bool> Callback)
	{
		bool isAuthenticated = Social.localUser.authenticated;

		if (!isAuthenticated) 
		{
			Social.localUser.Authenticate((bool result) => 
			{
				if (result)
				{
					PlayerPrefs.SetInt(SaveAndLoad.LOGGED_IN, 1);
				}
				else
				{
					PlayerPrefs.SetInt(SaveAndLoad.LOGGED_IN, 0);
				}

				Callback(result);
			});
		}
		else
		{
			Callback(isAuthenticated);
		}

		return isAuthenticated;
	}

	/// <summary>
	/// Callback receives (current, previous), so callers can tell a fresh sign-in (true, false)
	/// from one that already existed (true, true). The returned value equals prevAuthenticated
	/// unless Authenticate runs its callback before returning, because only the lambda writes the
	/// captured local.
	/// </summary>
	public bool GetAuthenticated(Action<bool, bool> Callback)
	{
		bool prevAuthenticated = Social.localUser.authenticated;
		bool curAuthenticated = prevAuthenticated;

		if (!prevAuthenticated)
		{
			Social.localUser.Authenticate((bool result) => 
			{
				curAuthenticated = result;

				if (result)
				{
					PlayerPrefs.SetInt(SaveAndLoad.LOGGED_IN, 1);
				}
				else
				{
					PlayerPrefs.SetInt(SaveAndLoad.LOGGED_IN, 0);
				}

				Callback(curAuthenticated, prevAuthenticated);
			});
		}
		else
		{
			Callback(curAuthenticated, prevAuthenticated);
		}

		return curAuthenticated;
	}

	/// <summary>
	/// Empty string when no user is signed in.
	/// </summary>
	public string GetSocialID()
	{
		if (Social.localUser.authenticated)
		{
			return Social.localUser.id;
		}

		return string.Empty;
	}

	/// <summary>
	/// If the user is not signed in, this only starts a sign-in and returns, so the whole chain is
	/// skipped. Callback is reached only after a merge that changed data.
	/// </summary>
	public void OpenSavedGame(string fileName, List<StageInfo> localStageInfoList, bool showCloudNoti = true, Action Callback = null)
	{
		if (!GetAuthenticated())
		{
			return;
		}

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		// ReadNetworkOnly reads the server copy rather than a device cache.
		savedGameClient.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseUnmerged, (SavedGameRequestStatus openStatus, ISavedGameMetadata metadata) =>
		{
			OnSavedDataOpened(openStatus, metadata, localStageInfoList, showCloudNoti, Callback);
		});

		Debug.Log("OpenSavedGame");
	}

	/// <summary>
	/// A failed open ends the chain silently; Callback is not called.
	/// </summary>
	public void OnSavedDataOpened(SavedGameRequestStatus openStatus, ISavedGameMetadata metadata, List<StageInfo> localStageInfoList, bool showCloudNoti, Action Callback)
	{
		Debug.Log("SavedGameRequestStatus - Open: " + openStatus.ToString());

		if (openStatus == SavedGameRequestStatus.Success)
		{
			LoadGameData(metadata, localStageInfoList, showCloudNoti, Callback);
		}
	}

	/// <summary>
	/// Reads the binary blob belonging to the opened metadata.
	/// </summary>
	public void LoadGameData(ISavedGameMetadata metadata, List<StageInfo> localStageInfoList, bool showCloudNoti, Action Callback)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(metadata, (SavedGameRequestStatus readStatus, byte[] cloudData) =>
		{
			OnSavedGameDataRead(readStatus, metadata, localStageInfoList, cloudData, showCloudNoti, Callback);
		});
	}

	/// <summary>
	/// A failed read ends the chain silently.
	/// </summary>
	public void OnSavedGameDataRead(SavedGameRequestStatus status, ISavedGameMetadata metadata, List<StageInfo> localStageInfoList, byte[] cloudData, bool showCloudNoti, Action Callback)
	{
		Debug.Log("SavedGameRequestStatus - Read: " + status.ToString());

		if (status == SavedGameRequestStatus.Success)
		{
			CompareAndUpdate(metadata, localStageInfoList, cloudData, showCloudNoti, Callback);
		}
	}

	/// <summary>
	/// Compares local and cloud copies by the LATEST_UPDATE_TIME string and, when they differ,
	/// merges them stage by stage. When the two strings are equal, nothing is written and Callback
	/// is not called.
	/// </summary>
	public void CompareAndUpdate(ISavedGameMetadata metadata, List<StageInfo> localStageInfoList, byte[] cloudData, bool showCloudNoti, Action Callback)
	{
		BinaryFormatter bf = new BinaryFormatter();
		// Restricts deserialization to the package types; see StageInfoPackageBinder.
		bf.Binder = new StageInfoPackageBinder();
		string localUpdateTime = PlayerPrefs.GetString(SaveAndLoad.LATEST_UPDATE_TIME);

		Debug.Log("CompareAndUpdate - cloudData len: " + cloudData.Length);

		// Empty cloud data means no save exists yet. The local list is uploaded with the local
		// time, local data is untouched, and Callback is not invoked.
		if (cloudData.Length == 0)
		{
			UpdateCloudStageInfoList(localStageInfoList, localUpdateTime, metadata, OnSavedGameWritten, showCloudNoti);
		}
		else
		{
			MemoryStream ms = new MemoryStream(cloudData);
			StageInfoPackage cloudStageInfoPkg = (StageInfoPackage)bf.Deserialize(ms);

			if (cloudStageInfoPkg.GetLatestUpdateTime().Equals(localUpdateTime))
			{
				Debug.Log("Same latest update time: " + localUpdateTime);

				return;
			}
			else
			{
				List<StageInfo> cloudStageInfoList = cloudStageInfoPkg.GetStageInfoList();
				// A working copy of the local list. Stages matched with the cloud are removed from
				// it, so whatever remains holds the local-only stages appended after the loop.
				List<StageInfo> tempStageInfoList = new List<StageInfo>(localStageInfoList);
				List<StageInfo> finalStageInfoList = new List<StageInfo>();
				bool isAllCleared = false;
				bool endingPlayed = false;

				foreach(StageInfo cloudStageInfo in cloudStageInfoList)
				{
					StageInfo finalStageInfo;

					// Matching uses StageInfo.Equals, both here and in the Find and Remove below.
					if (localStageInfoList.Exists(x => x.Equals(cloudStageInfo)))
					{
						StageInfo localStageInfo = localStageInfoList.Find(x => x.Equals(cloudStageInfo));
						bool lIsCleared = localStageInfo.GetIsCleared();
						bool cIsCleared = cloudStageInfo.GetIsCleared();

						// Both sides cleared: fewer used items wins, and an item tie goes to the
						// shorter clear time, with local kept on equal times. For example, local 2
						// items at 80s against cloud 2 items at 95s keeps local, while local 3
						// items against cloud 1 keeps cloud.
						if (lIsCleared && cIsCleared)
						{
							int lUsedItemNum = localStageInfo.GetUsedItemNum();
							int cUsedItemNum = cloudStageInfo.GetUsedItemNum();

							if (lUsedItemNum == cUsedItemNum)
							{
								finalStageInfo = localStageInfo.GetClearTime() <= cloudStageInfo.GetClearTime()
									? localStageInfo : cloudStageInfo;
							}
							else if (lUsedItemNum > cUsedItemNum)
							{
								finalStageInfo = cloudStageInfo;
							}
							else
							{
								finalStageInfo = localStageInfo;
							}

							// Whichever entry won, its first clear time is overwritten with the
							// cloud's.
							finalStageInfo.SetFirstClearTime(cloudStageInfo.GetFirstClearTime());
						}
						else if(lIsCleared)
						{
							finalStageInfo = localStageInfo;
						}
						else if(cIsCleared)
						{
							finalStageInfo = cloudStageInfo;
						}
						else
						{
							finalStageInfo = localStageInfo;
						}

						// Drops the local counterpart so it is not appended again as a local-only
						// stage.
						tempStageInfoList.Remove(cloudStageInfo);
					}
					else
					{
						// A stage present only in the cloud is kept as it is.
						finalStageInfo = cloudStageInfo;
					}

					finalStageInfoList.Add(finalStageInfo);

					// The flags follow the merged entry of these two named stages. If either stage
					// is absent from both lists, its flag stays false.
					if (finalStageInfo.GetStageName().Equals(StageManager.LAST_PLAYABLE_STAGE_NAME))
					{
						isAllCleared = finalStageInfo.GetIsCleared();
					}
					else if (finalStageInfo.GetStageName().Equals(StageManager.ENDING_STAGE_NAME))
					{
						endingPlayed = finalStageInfo.GetIsCleared();
					}
				}

				// Local-only stages go after all cloud-derived entries and update the same two
				// flags.
				foreach (StageInfo tempStageInfo in tempStageInfoList)
				{
					finalStageInfoList.Add(tempStageInfo);

					if (tempStageInfo.GetStageName().Equals(StageManager.LAST_PLAYABLE_STAGE_NAME))
					{
						isAllCleared = tempStageInfo.GetIsCleared();
					}
					else if (tempStageInfo.GetStageName().Equals(StageManager.ENDING_STAGE_NAME))
					{
						endingPlayed = tempStageInfo.GetIsCleared();
					}
				}

				// One fresh timestamp is written to both copies, so the next CompareAndUpdate
				// finds them equal and skips.
				string updateTime = SaveAndLoad.GetCurrentTime();

				// The local save and Callback happen before the cloud commit's result is known.
				UpdateLocalStageInfoList(finalStageInfoList, updateTime, isAllCleared, endingPlayed, showCloudNoti, Callback);
				UpdateCloudStageInfoList(finalStageInfoList, updateTime, metadata, OnSavedGameWritten, showCloudNoti);
			}
		}
	}

	/// <summary>
	/// Persists the merged list and its derived flags to PlayerPrefs, optionally shows a
	/// notification, then runs the caller's Callback if given.
	/// </summary>
	private void UpdateLocalStageInfoList
	(
		List<StageInfo> finalStageInfoList, 
		string updateTime, 
		bool isAllCleared, 
		bool endingPlayed, 
		bool showCloudNoti,
		Action Callback
	)
	{
		SaveAndLoad.SaveSerialized(SaveAndLoad.STAGE_INFO_LIST_KEY, finalStageInfoList);
		PlayerPrefs.SetString(SaveAndLoad.LATEST_UPDATE_TIME, updateTime);
		PlayerPrefs.SetInt(SaveAndLoad.IS_ALL_CLEARED, (isAllCleared) ? 1 : 0);
		PlayerPrefs.SetInt(SaveAndLoad.ENDING_PLAYED, (endingPlayed) ? 1 : 0);

		Debug.Log("UpdateLocalStageInfoList: " + updateTime);

		if (showCloudNoti)
		{
			CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE, CloudNotification.GetInstance().GetNotiString("UPDATE_LOCAL"), CloudNotificationLength.NORMAL);
		}

		if(Callback != null)
		{
			Callback();
		}
	}

	/// <summary>
	/// Packs the list and updateTime into a StageInfoPackage, serializes it and commits it over the
	/// opened save. Callback receives the commit status along with showCloudNoti.
	/// </summary>
	private void UpdateCloudStageInfoList
	(
		List<StageInfo> finalStageInfoList, 
		string updateTime, 
		ISavedGameMetadata metadata,
		Action<SavedGameRequestStatus, ISavedGameMetadata, bool> Callback,
		bool showCloudNoti
	)
	{
		// Played time is the sum of clear times of cleared stages only, in seconds. For example,
		// cleared times of 40.5, 60 and 20 give 120.5s.
		float totalPlayedTime = 0;

		foreach (StageInfo stageInfo in finalStageInfoList)
		{
			if (stageInfo.GetIsCleared())
			{
				totalPlayedTime += stageInfo.GetClearTime();
			}
		}

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		// The description uses the device clock at commit time. It is separate from updateTime,
		// which is the value used for comparison.
		builder = builder.WithUpdatedPlayedTime(TimeSpan.FromSeconds(totalPlayedTime))
			.WithUpdatedDescription("Saved game at " + DateTime.Now);

		MemoryStream ms = new MemoryStream();
		BinaryFormatter bf = new BinaryFormatter();
		StageInfoPackage cloudStageInfoPkg = new StageInfoPackage();

		cloudStageInfoPkg.SetStageInfoList(finalStageInfoList);
		cloudStageInfoPkg.SetLatestUpdateTime(updateTime);
		bf.Serialize(ms, cloudStageInfoPkg);

		SavedGameMetadataUpdate updatedMetadata = builder.Build();
		savedGameClient.CommitUpdate(metadata, updatedMetadata, ms.GetBuffer(), (SavedGameRequestStatus status, ISavedGameMetadata meta) =>
		{
			Callback(status, meta, showCloudNoti);
		});

		Debug.Log("UpdateCloudStageInfoList: " + updateTime);
	}

	/// <summary>
	/// Only logs and notifies the user. No retry or state change happens on failure.
	/// </summary>
	private void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata metadata, bool showCloudNoti)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			Debug.Log("OnSavedGameWritten: Success");

			if (showCloudNoti)
			{
				CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE, CloudNotification.GetInstance().GetNotiString("UPDATE_CLOUD_SUCCESS"), CloudNotificationLength.NORMAL);
			}
		}
		else
		{
			Debug.Log("OnSavedGameWritten: " + status.ToString());

			if (showCloudNoti)
			{
				CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE, CloudNotification.GetInstance().GetNotiString("UPDATE_CLOUD_FAILED"), CloudNotificationLength.NORMAL);
			}
		}
	}

	/// <summary>
	/// The start notice is shown whenever the user is signed in, regardless of any notification
	/// flag. Each requested board is reported independently, and a sentinel score counts as a
	/// failure without contacting the server.
	/// </summary>
	public void PostScore(int lboardType, List<StageInfo> stageInfoList)
	{
		if (!GetAuthenticated())
		{
			return;
		}

		CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.IDLE, CloudNotification.GetInstance().GetNotiString("UPDATE_LBOARD_START"), CloudNotificationLength.NORMAL);

		int[] score = CalculateScore(lboardType, stageInfoList);

		if(lboardType == (int)LeaderboardType.FIRST_PLAY || lboardType == (int)LeaderboardType.BOTH)
		{
			if (score[0] == ERROR_CODE)
			{
				OnScorePosted((int)LeaderboardType.FIRST_PLAY, false);
			}
			else
			{
				Social.ReportScore(score[0], GPGSIds.leaderboard_first_leaderboard, (bool success) =>
				{
					OnScorePosted((int)LeaderboardType.FIRST_PLAY, success);
				});
			}
		}

		if (lboardType == (int)LeaderboardType.BEST_PLAY || lboardType == (int)LeaderboardType.BOTH)
		{
			if (score[1] == ERROR_CODE)
			{
				OnScorePosted((int)LeaderboardType.BEST_PLAY, false);
			}
			else
			{
				Social.ReportScore(score[1], GPGSIds.leaderboard_best_leaderboard, (bool success) =>
				{
					OnScorePosted((int)LeaderboardType.BEST_PLAY, success);
				});
			}
		}
	}

	/// <summary>
	/// Only cleared stages count. Each requested score is items × 1000000 + min(truncated seconds,
	/// 999999); for example, 3 items and 125.7s give 3000125. Boards not requested stay -1. Item
	/// totals above 2147 overflow int.
	/// </summary>
	public static int[] CalculateScore(int lboardType, List<StageInfo> stageInfoList)
	{
		int[] result = { -1, -1 };
		int fpUsedItemNum = 0;
		int bpUsedItemNum = 0;
		float fpClearTime = 0f;
		float bpClearTime = 0f;

		foreach (StageInfo stageInfo in stageInfoList)
		{
			if (stageInfo.GetIsCleared())
			{
				fpUsedItemNum += stageInfo.GetFirstUsedItemNum();
				bpUsedItemNum += stageInfo.GetUsedItemNum();
				fpClearTime += stageInfo.GetFirstClearTime();
				bpClearTime += stageInfo.GetClearTime();
			}
		}

		if (lboardType == (int)LeaderboardType.FIRST_PLAY || lboardType == (int)LeaderboardType.BOTH)
		{
			int firstPlayScore = fpUsedItemNum * 1000000;
			firstPlayScore += Mathf.Min((int)fpClearTime, MAX_CLEAR_TIME);

			Debug.Log("fpUsedItemNum: " + fpUsedItemNum + " / fpClearTime: " + fpClearTime);
			Debug.Log("First Play Score: " + firstPlayScore);

			// Below the minimum item count the score is replaced by ERROR_CODE and is not posted.
			if (fpUsedItemNum < InnerLeaderboardPanel.MIN_USED_ITEM_NUM)
			{
				result[0] = ERROR_CODE;
			}
			else
			{
				result[0] = firstPlayScore;
			}
		}

		if (lboardType == (int)LeaderboardType.BEST_PLAY || lboardType == (int)LeaderboardType.BOTH)
		{
			int bestPlayScore = bpUsedItemNum * 1000000;
			bestPlayScore += Mathf.Min((int)bpClearTime, MAX_CLEAR_TIME);

			Debug.Log("bpUsedItemNum: " + bpUsedItemNum + " / bpClearTime: " + bpClearTime);
			Debug.Log("Best Play Score: " + bestPlayScore);

			if (bpUsedItemNum < InnerLeaderboardPanel.MIN_USED_ITEM_NUM)
			{
				result[1] = ERROR_CODE;
			}
			else
			{
				result[1] = bestPlayScore;
			}
		}

		return result;
	}

	/// <summary>
	/// On success, clears the matching "to be updated" PlayerPrefs flag and notifies the user.
	/// Failure only logs and leaves the flag as it was.
	/// </summary>
	public void OnScorePosted(int lboardType, bool success)
	{
		if (success)
		{
			if (lboardType == (int)LeaderboardType.FIRST_PLAY)
			{
				CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE, CloudNotification.GetInstance().GetNotiString("UPDATE_FP_LBOARD_SUCCESS"), CloudNotificationLength.NORMAL);

				Debug.Log("OnScorePosted - First Play: Success");
				
				PlayerPrefs.SetInt(SaveAndLoad.FIRST_LBOARD_TO_BE_UPDATED, 0);
				Debug.Log("SetInt - First_LBOARD_TO_BE_UPDATED: " + 0);
			}
			else if (lboardType == (int)LeaderboardType.BEST_PLAY)
			{
				CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE, CloudNotification.GetInstance().GetNotiString("UPDATE_BP_LBOARD_SUCCESS"), CloudNotificationLength.NORMAL);

				Debug.Log("OnScorePosted - Bset Play: Success");

				PlayerPrefs.SetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED, 0);
				Debug.Log("SetInt - BEST_LBOARD_TO_BE_UPDATED: " + 0);
			}
		}
		else
		{
			if (lboardType == (int)LeaderboardType.FIRST_PLAY)
			{
				Debug.Log("OnScorePosted - First Play: Failed");
			}
			else if (lboardType == (int)LeaderboardType.BEST_PLAY)
			{
				Debug.Log("OnScorePosted - Best Play: Failed");
			}
		}
	}

	public void LoadLeaderboard(LeaderboardType type, Action<LeaderboardType, LeaderboardScoreData> Callback)
	{
		string leaderboardID;

		// Every type other than FIRST_PLAY, including BOTH, maps to the best-play board.
		if (type == LeaderboardType.FIRST_PLAY)
		{
			leaderboardID = GPGSIds.leaderboard_first_leaderboard;
		}
		else
		{
			leaderboardID = GPGSIds.leaderboard_best_leaderboard;
		}

		// Loads the public, all-time top scores, up to LBOARD_MAX_COUNT entries.
		PlayGamesPlatform.Instance.LoadScores(leaderboardID, LeaderboardStart.TopScores, LBOARD_MAX_COUNT,
			LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
			{
				Callback(type, data);
			});
	}

	public void LoadUsers(LeaderboardType type, LeaderboardScoreData data, List<string> userIDs, Action<LeaderboardType, LeaderboardScoreData, IUserProfile[]> Callback)
	{
		// With no IDs, the callback runs at once with null profiles and no request is made.
		if (userIDs.Count == 0)
		{
			Debug.Log("Load Users - userIDs is empty");

			Callback(type, data, null);
		}
		else
		{
			Social.LoadUsers(userIDs.ToArray(), (IUserProfile[] profiles) =>
			{
				Callback(type, data, profiles);
			});
		}
	}

	/// <summary>
	/// Writes the given list over the cloud save without reading or merging it. Local PlayerPrefs
	/// are not changed, and nothing happens unless the user is already signed in.
	/// </summary>
	public void ForceUpdateCloud(string fileName, List<StageInfo> stageInfoList, string updateTime)
	{
		if (!GetAuthenticated())
		{
			return;
		}

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseUnmerged, (SavedGameRequestStatus openStatus, ISavedGameMetadata metadata) =>
		{
			OnForceSavedDataOpened(openStatus, metadata, stageInfoList, updateTime);
		});
	}
	public void OnForceSavedDataOpened(SavedGameRequestStatus openStatus, ISavedGameMetadata metadata, List<StageInfo> stageInfoList, string updateTime)
	{
		if (openStatus == SavedGameRequestStatus.Success)
		{
			// False is passed as showCloudNoti, but this inline callback ignores it and always
			// shows its own fixed messages.
			UpdateCloudStageInfoList(stageInfoList, updateTime, metadata, (SavedGameRequestStatus status, ISavedGameMetadata meta, bool showCloudNoti) =>
			{
				if(status == SavedGameRequestStatus.Success)
				{
					CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.POSITIVE, "Force cloud update succeed", CloudNotificationLength.NORMAL);
				}
				else
				{
					CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE, "Force cloud update failed", CloudNotificationLength.NORMAL);
				}
			}, false);
		}
		else
		{
			CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE, "Failed to open cloud data", CloudNotificationLength.NORMAL);
		}
	}

	/// <summary>
	/// Reports 100% progress, which unlocks the achievement. The result is only logged.
	/// </summary>
	public void ReportAchievement(string ID)
	{
		if (!GetAuthenticated())
		{
			return;
		}

		Social.ReportProgress(ID, 100d, (bool success) => 
		{
			Debug.Log("Achievement - ID: " + ID + ", result: " + success);
		});
	}

	/// <summary>
	/// Does nothing unless the user is already signed in.
	/// </summary>
	public void ShowAchievement()
	{
		if (!GetAuthenticated())
		{
			return;
		}

		Social.ShowAchievementsUI();
	}

	// The cloud copy comes from outside the game: only the types that UpdateCloudStageInfoList writes
	// may be read back from it.
	class StageInfoPackageBinder : SerializationBinder
	{
		/// <summary>
		/// Lookup is by full type name only; the assembly name is ignored. The array type is listed
		/// because List&lt;T&gt; serializes its backing array.
		/// </summary>
		static readonly Type[] types = { typeof(StageInfoPackage), typeof(List<StageInfo>), typeof(StageInfo), typeof(StageInfo[]) };

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Array.Find(types, t => t.FullName == typeName);
			// Any other type aborts deserialization. CompareAndUpdate does not catch the
			// exception, so no merge or write happens.
			if (type == null) throw new SerializationException("Unexpected type in the cloud save: " + typeName);
			return type;
		}
	}
}
