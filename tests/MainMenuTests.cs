// The main menu through the player's "Main Scene", then the rules it rests on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Every test shares the static StubHost, PlayerPrefs and Application settings, so each one seeds a
/// fresh folder or resets, and a test that changes a static value restores it in finally.
/// </summary>
public class MainMenuTests
{
    static MainMenuTests() => _ = Scenes.Names; // registers the Cloud Canvas prefab
    /// <summary>
    /// These are the board keys of the Scores object in playgames.json; scores on Board1 are logged
    /// as FIRST_PLAY and scores on Board2 as BEST_PLAY, as the leaderboard test shows.
    /// </summary>
    const string Board1 = "YOUR_LEADERBOARD_ID_FIRST_LEADERBOARD", Board2 = "YOUR_LEADERBOARD_ID_BEST_LEADERBOARD";

    /// <summary>
    /// A negative firstTime (the default) copies time into the first clear time, and the first
    /// used-piece count is always copied from used.
    /// </summary>
    static StageInfo S(string name, bool cleared, float time = 0f, int used = 0, int total = 0, float firstTime = -1f)
    {
        var s = new StageInfo();
        s.SetStageName(name); s.SetIsCleared(cleared); s.SetClearTime(time); s.SetUsedItemNum(used); s.SetTotalItemNum(total);
        s.SetFirstClearTime(firstTime < 0f ? time : firstTime); s.SetFirstUsedItemNum(used);
        return s;
    }

    // Every stage of the eight days cleared: 10 of 12 pieces, 65 + 10 * day + n seconds.
    static List<StageInfo> AllStages() =>
        Enumerable.Range(1, 8).SelectMany(d => Enumerable.Range(1, d == 8 ? 7 : 6).Select(n => S("Stage" + d + "0" + n, true, 65 + d * 10 + n, 10, 12))).ToList();

    /// <summary>
    /// The package is serialized with BinaryFormatter and returned as base64; callers turn it back
    /// into bytes and pass those as the cloud's saved data.
    /// </summary>
    static string Package(List<StageInfo> list, string time)
    {
        var p = new StageInfoPackage();
        p.SetStageInfoList(list); p.SetLatestUpdateTime(time);
        var ms = new MemoryStream();
        new BinaryFormatter().Serialize(ms, p);
        return System.Convert.ToBase64String(ms.ToArray());
    }

    // A fresh data folder holding the saved list, some prefs and the Play Games file.
    static string Seed(List<StageInfo> local, Dictionary<string, object> prefs = null, string playGames = null)
    {
        // Each call makes a new temp folder, so no test sees another test's files. DataDir is set
        // before Reload, so prefs load from the empty folder, and before the saves below, so they
        // land there too.
        string dir = Directory.CreateTempSubdirectory("stubdata").FullName;
        StubHost.DataDir = dir;
        PlayerPrefs.Reload();
        if (local != null) SaveAndLoad.SaveSerialized(SaveAndLoad.STAGE_INFO_LIST_KEY, local);
        // Ints go to SetInt and every other value is cast to string, so a value of any other type
        // throws InvalidCastException.
        foreach (var p in prefs ?? new Dictionary<string, object>())
            if (p.Value is int i) PlayerPrefs.SetInt(p.Key, i); else PlayerPrefs.SetString(p.Key, (string)p.Value);
        if (playGames != null) File.WriteAllText(Path.Combine(dir, "playgames.json"), playGames);
        return dir;
    }

    /// <summary>
    /// RATE_POPPED_UP at 1 keeps the rate panel from coming up; the colours test sets it to 0 so
    /// that it can see the panel.
    /// </summary>
    static Dictionary<string, object> AllCleared(string latestPlayed = "StageM05") => new Dictionary<string, object> {
        { SaveAndLoad.IS_ALL_CLEARED, 1 }, { SaveAndLoad.RATE_POPPED_UP, 1 }, { SaveAndLoad.LATEST_PLAYED_STAGE, latestPlayed } };

    static List<StageInfo> Local() => SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
    static string Text(string name) => Play.Get<Text>(name).text;
    static bool Active(string name) => Player.Find(name).activeInHierarchy;
    static bool Interactable(string name) => Play.Get<Button>(name).interactable;
    /// <summary>
    /// The click waits until 1.6 s, later than the test that clicks at 1 s while the opening is
    /// still showing buttons, and then the panel gets 3.5 s to open.
    /// </summary>
    static List<string> Open(string mainButton) => Play.Run("wait 1.6", "click " + mainButton, "wait 3.5");

    /// <summary>
    /// CompareAndUpdate gets metadata naming the game's own save file, STAGE_INFO_PACKAGE.
    /// </summary>
    class Meta : ISavedGameMetadata { public string Filename => SaveAndLoad.STAGE_INFO_PACKAGE; }

    // ---- one test per part of the menu ----

    [Fact]
    public void FirstStart_AddsFirstStage_SignsIn_AndSavesToTheCloud()
    {
        // No folder is seeded, so this counts as a first start: Stage101 alone is expected in the
        // saved list and the notice says welcome, not welcome back.
        string dir = Play.Start("Main Scene");
        Assert.Equal("Player, welcome!", Text("Notification Text"));
        List<string> log = Play.Run("wait 0.2");
        // This is checked against StubHost.Log, the whole log, because the sign-in line can be
        // written before this Run begins.
        Assert.Contains("New Social ID: local-player", StubHost.Log);
        Assert.Contains("OnSavedGameWritten: Success", log);
        Assert.Equal("Progress saved to the cloud.", Text("Notification Text"));
        Assert.Equal(new[] { "Stage101" }, Local().Select(s => s.GetStageName()));
        Assert.Equal("true", SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX));
        // The cloud write is expected to leave the game's package name in the Play Games file of
        // the returned folder.
        Assert.Contains(SaveAndLoad.STAGE_INFO_PACKAGE, File.ReadAllText(Path.Combine(dir, "playgames.json")));
    }

    [Fact]
    public void MainButtonsOpenPanels_BackAndEscapeReturn_ClosePanelQuits()
    {
        Play.Start("Main Scene");
        // Chosen before the opening has shown every button: the rest stay hidden while it closes.
        Play.Run("wait 1", "click Play Button", "wait 0.6");
        Assert.False(Active("Achievement Button"));
        // The extra three seconds let the Play Panel finish opening before its Back Button is
        // pressed.
        Play.Run("wait 3", "click Play Panel/Back Button", "wait 1.5");
        Open("Settings Button");
        Assert.True(Active("Settings Panel"));
        Assert.False(Active("Main Panel"));
        // Escape is expected to act as Back on an open panel; on the main panel, further down, it
        // opens the Close Panel instead.
        Play.Run("key Escape", "wait 1");
        Assert.False(Active("Settings Panel"));
        Assert.True(Active("Main Panel"));
        Open("How To Button");
        Play.Run("click How To Panel/Back Button", "wait 1");
        Assert.True(Active("Main Panel"));
        Play.Run("wait 1.6", "key Escape");
        Assert.True(Active("Close Panel"));
        Assert.True(Play.Get<Blur>("Blur Camera").enabled);
        Assert.Contains("[Application] Quit", Play.Run("wait 0.1", "click Quit Button"));
        Assert.Contains(Play.Run("click Achievement Button"), l => l.StartsWith("[PlayGames] ShowAchievementsUI"));
    }

    [Fact]
    public void PlayPanel_ShowsRows_ChangesDays_AndOpensAnUnlockedStage()
    {
        // Take(7) gives Stage101 to Stage106 and Stage201, so day 1 is fully cleared; Stage202 is
        // saved but not cleared, so it should be open and Stage203 locked.
        Play.Start("Main Scene", Seed(AllStages().Take(7).Append(S("Stage202", false)).ToList()));
        Open("Play Button");
        Play.Run("wait 1");
        // The content, starting at x 100, scrolls until day 2's button (at 200) sits where day 1's started.
        Assert.InRange(Play.Get<DayScrollView>("Day Scroll View").content.anchoredPosition.x, -100.2f, -99.8f);
        // The panel opens on day 2, the latest day with a saved stage, and the button of the day
        // being shown is expected to be off.
        Assert.False(Interactable("Day 2 Button"));
        // Stage201 takes 65 + 10 * 2 + 1 = 86 s, which shows as 1m 26s, with 10 of 12 pieces.
        Assert.Equal("└ 1m 26s, 10/12", Text("Row 201/Explanation"));
        Assert.True(Interactable("Row 202"));
        Assert.False(Interactable("Row 203"));
        // A stage that is not cleared is expected to show no explanation line.
        Assert.False(Play.Get<StageStatus>("Row 202").explanationText.gameObject.activeSelf);
        Play.Run("click Day 1 Button", "wait 1");
        Assert.True(Active("Day 1 Stages"));
        Assert.False(Active("Day 2 Stages"));
        // A drag of 500 pixels to the left while day 1 shows is expected to move on to day 2.
        Play.Run("drag Swipe Detecting Area 800 900 300 900", "wait 1");
        Assert.True(Active("Day 2 Stages"));
        // A locked row is expected to do nothing, so the scene stays Main Scene; the open row
        // loads its stage scene by name.
        Play.Run("click Row 203", "wait 0.1");
        Assert.Equal("Main Scene", StubHost.ActiveScene);
        Play.Run("click Row 202", "wait 0.1");
        Assert.Equal("Stage202", StubHost.ActiveScene);
    }

    [Fact]
    public void Scores_Total_AndTheInnerLeaderboardRows()
    {
        // playgames.json holds user names by ID and, for each board, a score per user ID. A score
        // reads as pieces * 1,000,000 + seconds, so 400000100 shows as 400 pieces and 1m 40s.
        string users = "\"Users\":{\"u1\":\"Alice\",\"u2\":\"Bob\"}";
        string scores = "\"Scores\":{\"" + Board1 + "\":{\"u1\":480003600,\"u2\":400000100,\"local-player\":490005000},\"" + Board2 + "\":{\"u1\":475003000}}";
        Play.Start("Main Scene", Seed(AllStages(), AllCleared(), "{" + users + "," + scores + "}"));
        Open("Leaderboard Button");
        // AllStages gives 49 stages (six a day, seven on day 8). That is 490 of 588 pieces, and
        // times summing to 4557 s for days 1 to 7 plus 1043 s for day 8, which is 5600 s or 1h 33m
        // 20s.
        Assert.Equal("Total Score: 1h 33m 20s, 490/588", Text("Total Score Text"));
        // Stage203 takes 65 + 20 + 3 = 88 s, which shows as 1m 28s.
        Play.Run("click Score Button 203");
        Assert.Equal("1m 28s, 10/12", Text("Score Button 203/Score Panel/Score Text"));
        // A touch far from the button, near a corner of the 1080 by 1920 screen, is expected to
        // close its score panel.
        Play.Run("touch 10 10 10 10");
        Assert.False(Play.Get<StageScoreButton>("Score Button 203").scorePanel.activeSelf);
        List<string> log = Play.Run("click Inner Leaderboard Button", "wait 0.2");
        // Lower scores rank higher, so the local player's 490005000 is third on Board1. Board2 has
        // no local-player entry, hence null.
        Assert.Contains("Local User Score (FIRST_PLAY): #3, 490005000", log);
        Assert.Contains("Local User Score (BEST_PLAY): null", log);
        var panel = Play.Get<InnerLeaderboardPanel>("Inner Leaderboard Panel");
        PlayerRankPanel[] rows = panel.fpContent.GetComponentsInChildren<PlayerRankPanel>();
        // Rows follow rank: Bob's 400000100 first, then Alice, then the player. Only Bob's row is
        // expected to carry the Unusual record line.
        Assert.Equal(new[] { "Bob", "Alice", "Player" }, rows.Select(r => r.userName.text));
        Assert.Equal(new[] { "1", "400 / 588", "0h 1m 40s", "Unusual record" }, new[] { rows[0].rank, rows[0].usedItemNum, rows[0].clearTime, rows[0].unusualDataText }.Select(t => t.text));
        Assert.False(rows[1].unusualDataText.gameObject.activeSelf);
        Assert.Equal("3", panel.fpMyRank.text);
        // With no local-player score on Board2, the player's own BEST_PLAY row is expected to stay
        // hidden.
        Assert.False(panel.bpMyInnerPanel.activeSelf);
        Assert.Equal("Leaderboard", Play.Get<Animator>("Leaderboard Panel").lastTrigger);
        Play.Run("click Scoreboard Button");
        Assert.Equal("Scoreboard", Play.Get<Animator>("Leaderboard Panel").lastTrigger);
    }

    [Fact]
    public void HowTo_SectionOpensGuide_PagesWalk_DoneReturns()
    {
        Play.Start("Main Scene");
        Open("How To Button");
        Play.Run("click Section 2 Button");
        // Guide 2 is expected to have two pages: Prev is hidden on the first page and Next on the
        // last.
        Assert.True(Active("Guide 2/Page 1"));
        Assert.False(Active("Prev Button"));
        Play.Run("click Next Button");
        Assert.True(Active("Guide 2/Page 2"));
        Assert.False(Active("Next Button"));
        Play.Run("click Prev Button");
        Assert.True(Active("Guide 2/Page 1"));
        // Done is expected to bring back section selection, making the section buttons interactive
        // again and itself not interactable.
        Play.Run("click Next Button", "click Done Button");
        Assert.Equal("Section Selection", Play.Get<Animator>("How To Panel").lastTrigger);
        Assert.True(Play.Get<SectionButton>("Section 1 Button").isInteractive);
        Assert.False(Interactable("Done Button"));
        // Escape from inside a guide is expected to go back to section selection, not to close the
        // How To Panel.
        Play.Run("click Section 1 Button", "key Escape");
        Assert.Equal("Section Selection", Play.Get<Animator>("How To Panel").lastTrigger);
        Assert.True(Active("How To Panel"));
    }

    [Fact]
    public void LanguageRetextsEverything_SFXAndVolumesAreSet()
    {
        Play.Start("Main Scene");
        Play.Run("wait 1.6", "click Language Button", "wait 0.1");
        // The current language's button is expected to be the one that cannot be pressed: first
        // ENG, then KOR once it is chosen.
        Assert.False(Interactable("ENG Button"));
        Play.Run("click KOR Button");
        // Choosing KOR is expected to retext the menu and the notification strings at once, and to
        // save "KOR".
        Assert.Equal(new[] { "플레이", "순위표", "1일차 - 1" }, new[] { Text("Play Label"), Text("MAIN_LBOARD_BTN"), Text("Title") });
        Assert.Equal("KOR", SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION));
        Assert.False(Play.Get<LanguageSelectionButton>("KOR Button").button.interactable);
        Assert.Equal("인터넷 연결 없음.", CloudNotification.GetInstance().GetNotiString("INTERNET_NOT_CONNECTED"));
        Open("Settings Button");
        Play.Run("click SFX Off Button");
        Assert.Equal("false", SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX));
        // SFX Off is also expected to turn off the UI Camera's bloom, and SFX On to turn it back
        // on.
        Assert.False(Play.Get<BloomOptimized>("UI Camera").enabled);
        Assert.True(Interactable("SFX On Button"));
        Play.Run("click SFX On Button", "send Main_Menu_Manager SetBGMVolume 0.5");
        Assert.True(Play.Get<BloomOptimized>("UI Camera").enabled);
        // The saved volume keeps 0.5 as it was given, while the mixer's BGMVolume holds a decibel
        // value, checked within 0.01 of -6.89.
        Assert.Equal(0.5f, SaveAndLoad.LoadDeserializedValue<float>(SaveAndLoad.BGM_VOLUME));
        Play.Get<AudioMixerManager>("Main Menu Manager").audioMixer.GetFloat("BGMVolume", out float db);
        Assert.InRange(db, -6.9f, -6.88f);
    }

    [Fact]
    public void DebugButtons_LogDumpsProgress_KillCloudForces_KillPrefClears()
    {
        Play.Start("Main Scene");
        Play.Run("click Log Button");
        // A first start's only stage, Stage101, is uncleared with every count at zero, and the
        // expected dump shows this.
        Assert.Contains("Stage101 / False / 0 <0> \n0 / 0 <0>", Text("Log Text"));
        Play.Run("click Kill Cloud Button", "wait 0.1");
        Assert.Equal("Force cloud update succeed", Text("Notification Text"));
        Play.Run("click Kill Pref Button");
        // Kill Pref is expected to empty PlayerPrefs entirely, not only the game's keys.
        Assert.Empty(PlayerPrefs.All);
    }

    // ---- the start's rules ----

    [Theory]
    [InlineData(SystemLanguage.English, null, "Play")]
    [InlineData(SystemLanguage.Korean, null, "플레이")]
    [InlineData(SystemLanguage.French, null, "Play")]
    [InlineData(SystemLanguage.English, "KOR", "플레이")]
    public void Start_TakesLanguageFromSaveElseSystem(SystemLanguage system, string saved, string playText)
    {
        // systemLanguage is static, so it is restored in finally; otherwise later tests would see
        // the changed language.
        SystemLanguage before = Application.systemLanguage;
        Application.systemLanguage = system;
        try
        {
            // French is expected to fall back to English, and a saved LOCALIZATION value wins over
            // the system language.
            string dir = Seed(null);
            // The language is saved after Seed, so it lands in the new folder before the game
            // reads it.
            if (saved != null) SaveAndLoad.SaveSerialized(SaveAndLoad.LOCALIZATION, saved);
            Play.Start("Main Scene", dir);
            Assert.Equal(playText, Text("Play Label"));
        }
        finally { Application.systemLanguage = before; }
    }

    [Fact]
    public void Start_WithoutNetwork_ShowsNoticeAndDoesNotSignIn()
    {
        // Reachability is static, so finally sets it back to ReachableViaLocalAreaNetwork, which
        // the other tests need in order to sign in.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            Play.Start("Main Scene");
            Assert.Equal("No internet connection.", Text("Notification Text"));
            Assert.False(Social.localUser.authenticated);
        }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    [Theory]
    [InlineData(null, "New Social ID: local-player", "Player, welcome!", 2)]
    [InlineData("local-player", "Same Social ID: local-player", "Player, welcome back!", 2)]
    [InlineData("someone-else", "Different Social ID: someone-else / local-player", "Player, welcome!", 1)]
    public void UpdateStageInfo_NewSameOrDifferentId(string savedId, string log, string notice, int stagesLeft)
    {
        // With no saved ID the sign-in counts as new; the same ID keeps progress; a different ID
        // is expected to replace progress with a single uncleared stage.
        var prefs = savedId == null ? null : new Dictionary<string, object> { { SaveAndLoad.SOCIAL_USER_ID, savedId } };
        Play.Start("Main Scene", Seed(new List<StageInfo> { S("Stage101", true, 30, 3, 4), S("Stage102", false) }, prefs));
        Assert.Contains(log, StubHost.Log);
        Assert.Equal(notice, Text("Notification Text"));
        Assert.Equal("local-player", PlayerPrefs.GetString(SaveAndLoad.SOCIAL_USER_ID));
        Assert.Equal(stagesLeft, Local().Count);
        // Two stages left means progress was kept, so Stage101 is still cleared; one stage left
        // means a fresh list whose first stage is not cleared.
        Assert.Equal(stagesLeft == 2, Local()[0].GetIsCleared());
    }

    [Fact]
    public void AllCleared_TakesItsColours_AndTheRatePanelComesOnce()
    {
        var prefs = AllCleared();
        // The rate panel has not popped up yet and the ending has been played, so the panel is
        // expected once, between 1.9 s and 2.1 s after the start.
        prefs[SaveAndLoad.RATE_POPPED_UP] = 0;
        prefs[SaveAndLoad.ENDING_PLAYED] = 1;
        string dir = Seed(AllStages(), prefs);
        Play.Start("Main Scene", dir);
        Assert.Equal(Play.Get<MainMenuManager>("Main Menu Manager").allClearColor.ToString(), Play.Get<SpriteRenderer>("Logo Cube").color.ToString());
        Play.Run("wait 1.9");
        Assert.False(Active("Rate Panel"));
        Play.Run("wait 0.2");
        Assert.True(Active("Rate Panel"));
        // Starting again with the same folder, the first run is expected to have saved that the
        // panel popped up, so it stays hidden.
        Play.Start("Main Scene", dir);
        Play.Run("wait 2.5");
        Assert.False(Active("Rate Panel"));
    }

    [Fact]
    public void BackFromAStage_SignedIn_PostsPendingLeaderboards()
    {
        var prefs = AllCleared();
        prefs[SaveAndLoad.FIRST_LBOARD_TO_BE_UPDATED] = 1;
        prefs[SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED] = 1;
        string dir = Seed(AllStages(), prefs);
        Play.Start("Main Scene", dir);
        // 490005600 reads as 490 pieces and 5600 s, the totals of AllStages. It is not expected to
        // be posted on this first opening, only after coming back from a stage.
        Assert.DoesNotContain("First Play Score: 490005600", StubHost.Log);
        Play.Run("wait 0.1");
        // As HomeManager leaves a stage.
        PlayerPrefs.SetInt(SaveAndLoad.FIRST_TIME_OPENING_MAIN_SCENE, 0);
        SceneLoadingCanvas.LoadScene("Main Scene");
        List<string> log = Play.Run("wait 0.2");
        Assert.Contains("OnScorePosted - First Play: Success", log);
        Assert.Contains("OnScorePosted - Bset Play: Success", log);
        Assert.Equal(0, PlayerPrefs.GetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED));
        Assert.Contains("\"local-player\": 490005600", File.ReadAllText(Path.Combine(dir, "playgames.json")));
    }

    // ---- GPGSManager.CompareAndUpdate ----

    static void FreshSignedIn()
    {
        // A known LATEST_UPDATE_TIME is seeded first. Reset then clears any scene and signs out
        // but keeps DataDir, so its reload still reads the seeded prefs. After that comes sign-in
        // and one frame, whose first step runs the actions queued with StubHost.Later.
        Seed(null, new Dictionary<string, object> { { SaveAndLoad.LATEST_UPDATE_TIME, "local time" } });
        StubHost.Reset();
        GPGSManager.GetInstance().GetAuthenticated();
        StubHost.Frame();
    }

    [Theory]
    [InlineData(true, 3, 100f, true, 4, 50f, 3, 100f, 500f)]   // both cleared: fewer pieces wins, first time from the cloud
    [InlineData(true, 4, 50f, true, 3, 100f, 3, 100f, 500f)]
    [InlineData(true, 3, 80f, true, 3, 90f, 3, 80f, 500f)]     // same pieces: shorter time wins
    [InlineData(true, 3, 90f, true, 3, 80f, 3, 80f, 500f)]
    [InlineData(true, 3, 90f, false, 0, 0f, 3, 90f, 111f)]     // only one side cleared: that side
    [InlineData(false, 0, 0f, true, 3, 90f, 3, 90f, 500f)]
    public void CompareAndUpdate_MergesAStageOnBothSides(bool lCleared, int lUsed, float lTime, bool cCleared, int cUsed, float cTime,
        int used, float time, float firstTime)
    {
        FreshSignedIn();
        // The first clear times 111 (local) and 500 (cloud) show which side the merged first clear
        // time came from.
        var local = new List<StageInfo> { S("Stage101", lCleared, lTime, lUsed, 5, 111f) };
        var cloud = new List<StageInfo> { S("Stage101", cCleared, cTime, cUsed, 5, 500f) };
        // The cloud package carries "cloud time", which differs from the seeded "local time", so
        // the merge runs; with an equal time it is skipped, as a later test shows.
        GPGSManager.GetInstance().CompareAndUpdate(new Meta(), local, System.Convert.FromBase64String(Package(cloud, "cloud time")), false, null);
        StageInfo merged = Local().Single();
        // Every row expects the merged stage to be cleared, since at least one side is cleared in
        // each row.
        Assert.Equal((true, used, time, firstTime), (merged.GetIsCleared(), merged.GetUsedItemNum(), merged.GetClearTime(), merged.GetFirstClearTime()));
    }

    [Fact]
    public void CompareAndUpdate_AddsStagesOfEitherSide_SetsFlags_AndWritesBoth()
    {
        FreshSignedIn();
        bool called = false;
        // Stage807, the last stage AllStages makes, is cleared in the local list, and the merge is
        // expected to set both all-clear flags.
        var local = new List<StageInfo> { S("Stage101", true, 10, 2, 3), S("Stage807", true) };
        var cloud = new List<StageInfo> { S("Stage806", true, 20, 4, 4) };
        GPGSManager.GetInstance().CompareAndUpdate(new Meta(), local, System.Convert.FromBase64String(Package(cloud, "cloud time")), true, () => called = true);
        // One frame lets the actions queued with StubHost.Later run before the callback and the
        // cloud write are checked.
        StubHost.Frame();
        Assert.True(called);
        Assert.Equal(new[] { "Stage806", "Stage101", "Stage807" }, Local().Select(s => s.GetStageName()));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED), PlayerPrefs.GetInt(SaveAndLoad.ENDING_PLAYED)));
        Assert.Contains("OnSavedGameWritten: Success", StubHost.Log);
        Assert.Equal("Progress saved to the cloud.", CloudCanvas.GetInstance().notificationText.text);
        // A merge followed by a write is expected to stamp a new LATEST_UPDATE_TIME in place of
        // the seeded one.
        Assert.NotEqual("local time", PlayerPrefs.GetString(SaveAndLoad.LATEST_UPDATE_TIME));
    }

    [Fact]
    public void CompareAndUpdate_RefusesACloudCopyOfAnotherType()
    {
        FreshSignedIn();
        var ms = new MemoryStream();
        // A BinaryFormatter payload of another type, here a List<string>, is expected to make the
        // merge throw SerializationException with nothing saved locally.
        new BinaryFormatter().Serialize(ms, new List<string> { "Stage101" });
        Assert.Throws<SerializationException>(() => GPGSManager.GetInstance().CompareAndUpdate(new Meta(), new List<StageInfo>(), ms.ToArray(), false, null));
        Assert.Empty(Local());
    }

    [Fact]
    public void CompareAndUpdate_SameUpdateTime_ChangesNothing()
    {
        FreshSignedIn();
        bool called = false;
        var local = new List<StageInfo> { S("Stage101", false) };
        // The cloud side is cleared, but its time equals the seeded "local time", so nothing is
        // expected to merge, be saved or call back.
        byte[] cloud = System.Convert.FromBase64String(Package(new List<StageInfo> { S("Stage101", true, 10, 2, 3) }, "local time"));
        GPGSManager.GetInstance().CompareAndUpdate(new Meta(), local, cloud, false, () => called = true);
        Assert.Contains("Same latest update time: local time", StubHost.Log);
        Assert.False(called);
        Assert.Empty(Local());
    }

    // ---- PlayPanel ----

    [Theory]
    [InlineData(true, 3)]
    [InlineData(false, 2)]
    public void PlayPanel_DaysFirstStageUnlocksWithItsMidnight_AndOpensOnTheLatestDay(bool midnightSaved, int openDay)
    {
        // Take(12) is all of days 1 and 2. A saved StageM03 is expected to unlock Row 301 and make
        // day 3 the opening day; without it the panel opens on day 2.
        var saved = AllStages().Take(12).ToList();
        if (midnightSaved) saved.Add(S("StageM03", true));
        Play.Start("Main Scene", Seed(saved));
        Open("Play Button");
        Assert.Equal(midnightSaved, Play.Get<Button>("Row 301").interactable);
        Assert.False(Play.Get<Button>("Row 302").interactable);
        // curDay counts from 0, hence openDay - 1.
        Assert.Equal(openDay - 1, Play.Get<PlayPanel>("Play Panel").curDay);
    }

    [Theory]
    [InlineData("StageM05", 5)]
    [InlineData("Stage302", 3)]
    [InlineData("Stage302Instant", 8)]
    [InlineData("", 8)]
    public void PlayPanel_AfterAllClear_OpensOnTheLatestPlayedDay(string latestPlayed, int openDay)
    {
        // A stage name gives its day (StageM05 gives 5, Stage302 gives 3); a longer name such as
        // Stage302Instant, or an empty one, is expected to open on day 8.
        Play.Start("Main Scene", Seed(AllStages(), AllCleared(latestPlayed)));
        Open("Play Button");
        Assert.Equal(openDay - 1, Play.Get<PlayPanel>("Play Panel").curDay);
        // Row 807, the last stage, is expected to read Ending once everything is cleared.
        Assert.Equal("└ Ending", Play.Get<StageStatus>("Row 807").explanationText.text);
    }

    // ---- Leaderboard and UI texts ----

    [Fact]
    public void InnerLeaderboard_NotAllCleared_WarnsAndLoadsNothing()
    {
        // Take(40) is days 1 to 6 (36 stages) plus Stage701 to Stage704, so not everything is
        // cleared and Stage705 has no score.
        Play.Start("Main Scene", Seed(AllStages().Take(40).ToList()));
        Open("Leaderboard Button");
        List<string> log = Play.Run("click Inner Leaderboard Button", "wait 0.2");
        Assert.True(Active("Lboard Warning Panel"));
        Assert.DoesNotContain("Leaderboard Update - Start", log);
        Play.Run("click Score Button 705");
        Assert.Equal("Not Completed", Text("Score Button 705/Score Panel/Score Text"));
    }

    [Fact]
    public void InnerLeaderboard_TiedScoresShareARank_AndEveryRowShows()
    {
        // Alice and Bob tie on 480003600, so both are expected at rank 1, and the player comes
        // next at rank 3, not 2.
        string scores = "\"Scores\":{\"" + Board1 + "\":{\"u1\":480003600,\"u2\":480003600,\"local-player\":490005000}}";
        Play.Start("Main Scene", Seed(AllStages(), AllCleared(), "{\"Users\":{\"u1\":\"Alice\",\"u2\":\"Bob\"}," + scores + "}"));
        Open("Leaderboard Button");
        Play.Run("click Inner Leaderboard Button", "wait 0.2");
        PlayerRankPanel[] rows = Play.Get<InnerLeaderboardPanel>("Inner Leaderboard Panel").fpContent.GetComponentsInChildren<PlayerRankPanel>();
        Assert.Equal(new[] { "1 Alice", "1 Bob", "3 Player" }, rows.Select(r => r.rank.text + " " + r.userName.text));
    }

    [Fact]
    public void UITextManager_TakesStaticNamedKeys_AndLeavesMissingKeysEmpty()
    {
        // No scene is started: Seed picks a clean folder and Reset empties the host, so the only
        // objects are the two made below.
        Seed(null);
        StubHost.Reset();
        Text named = new GameObject("Any Name").AddComponent<Text>();
        // With the STATIC NAMED tag the key is expected to come from StaticNamedObject.key, not
        // from the object's name; the untagged text is looked up by its name.
        named.tag = "STATIC NAMED";
        named.gameObject.AddComponent<StaticNamedObject>().key = "MAIN_PLAY_BTN";
        Text missing = new GameObject("NO_SUCH_KEY").AddComponent<Text>();
        missing.text = "old";
        UITextManager.ChangeUIText(new List<TextWrapper> { new TextWrapper { target = named }, new TextWrapper { target = missing } }, "Basic_UI_Text");
        // A missing key is expected to blank the text rather than keep "old", and to log a
        // KeyNotFoundException line.
        Assert.Equal(("Play", ""), (named.text, missing.text));
        Assert.Contains("KeyNotFoundException: Cannot find NO_SUCH_KEY", StubHost.Log);
    }
}
