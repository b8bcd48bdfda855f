// Stage results, script lines, hints, home and settings in the player's Stage202 and Stage806, and the rules they rest on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class StageResultTests
{
    static readonly string[] TapThroughScript = Enumerable.Repeat(new[] { "click Script Overlay Panel", "wait 0.1" }, 4).SelectMany(c => c).ToArray();
    // Stage806's goal: a rectangle in World2 (1,6), a circle in World3 (6,6), a rectangle in World4 (4,1).
    static readonly string[] Solve806 = { "drag Rectangle Overall Slot 100 300 618 1298", "drag Circle Overall Slot 100 300 358 778",
        "drag Rectangle Overall Slot 100 300 774 518", "wait 1" };

    static StageInfo Info(string name, bool cleared, int used = 0, float time = 0f, int firstUsed = 0, float firstTime = 0f)
    {
        var s = new StageInfo();
        s.SetStageName(name); s.SetIsCleared(cleared); s.SetUsedItemNum(used); s.SetClearTime(time);
        s.SetFirstUsedItemNum(firstUsed); s.SetFirstClearTime(firstTime);
        return s;
    }
    // Cleared stages Stage101, Stage102, ...: 10 pieces in 60 s at best, 12 pieces in 90 s on first play.
    static List<StageInfo> Cleared(int count, float time = 60f) =>
        Enumerable.Range(0, count).Select(i => Info("Stage" + (101 + i), true, 10, time, 12, time * 1.5f)).ToList();
    static List<StageInfo> Saved() => SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);

    // Starts the scene on a fresh data folder that holds the saved stage list and prefs.
    static string Start(string scene, List<StageInfo> saved, params (string key, int value)[] prefs)
    {
        string dir = Directory.CreateTempSubdirectory("stubdata").FullName;
        StubHost.DataDir = dir;
        PlayerPrefs.Reload();
        SaveAndLoad.SaveSerialized(SaveAndLoad.STAGE_INFO_LIST_KEY, saved);
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        return Play.Start(scene, dir);
    }

    static void Begin()
    {
        Play.Start("Stage202");
        Play.Run(TapThroughScript);
    }

    [Fact]
    public void Stage806FirstClearSavesPostsAndGoesOn()
    {
        string dir = Start("Stage806", Cleared(47));
        Play.Run(TapThroughScript);
        Play.Run(Solve806);
        Assert.Matches(@"^0m \d+s$", Play.Get<Text>("Clear Time Value Text").text);
        Assert.Equal("3/9", Play.Get<Text>("Used Item Value Text").text);
        Assert.True(Player.Find("NEW_RECORD_TEXT").activeInHierarchy);

        // All cleared, the next stage unlocked, both leaderboards posted (flags cleared again) with CalculateScore's scores.
        List<StageInfo> saved = Saved();
        Assert.Equal(1, PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED));
        Assert.Equal((3, 3), (saved.Single(s => s.GetStageName() == "Stage806").GetUsedItemNum(), saved.Single(s => s.GetStageName() == "Stage806").GetFirstUsedItemNum()));
        Assert.False(saved.Single(s => s.GetStageName() == "Stage807").GetIsCleared());
        Assert.Equal((0, 0), (PlayerPrefs.GetInt(SaveAndLoad.FIRST_LBOARD_TO_BE_UPDATED), PlayerPrefs.GetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED)));
        JsonElement file = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "playgames.json"))).RootElement;
        int[] score = GPGSManager.CalculateScore((int)LeaderboardType.BOTH, saved);
        Assert.Equal(score[0], file.GetProperty("Scores").GetProperty(GPGSIds.leaderboard_first_leaderboard).GetProperty("local-player").GetInt64());
        Assert.Equal(score[1], file.GetProperty("Scores").GetProperty(GPGSIds.leaderboard_best_leaderboard).GetProperty("local-player").GetInt64());

        // The saved game holds the same list.
        byte[] data = file.GetProperty("SavedGames").GetProperty(SaveAndLoad.STAGE_INFO_PACKAGE).GetProperty("Data").GetBytesFromBase64();
#pragma warning disable SYSLIB0011
        var package = (StageInfoPackage)new BinaryFormatter().Deserialize(new MemoryStream(data));
#pragma warning restore SYSLIB0011
        Assert.Equal(saved.Select(s => s.GetStageName()), package.GetStageInfoList().Select(s => s.GetStageName()));

        // Next locks the exit buttons and loads the next stage (here pointed back at Stage202, a scene the player has).
        var buttons = new[] { "Goal Panel/Home Button", "Next Scene Button" }.Select(n => Play.Get<Button>(n)).ToList();
        Play.Get<NormalStageManager>("Game Manager").nextStageName = "Stage202";
        Play.Run("click Next Scene Button");
        Assert.All(buttons, b => Assert.False(b.interactable));
        Assert.Equal("Stage202", StubHost.ActiveScene);
    }

    [Fact]
    public void AchievementReportsThroughPlayGames()
    {
        string dir = Play.Start("Stage202");
        Play.Run("wait 0.1");
        Play.Get<Achievement>("Game Manager").UnlockAchievement("Stage303");
        Play.Get<Achievement>("Game Manager").UnlockAchievement("Stage205", 7); // over six pieces: none
        List<string> log = Play.Run("wait 0.1");
        Assert.Contains("Achievement - ID: YOUR_ACHIEVEMENT_ID_FRIEND_REUNITED, result: True", log);
        JsonElement file = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "playgames.json"))).RootElement;
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_FRIEND_REUNITED" }, file.GetProperty("Achievements").EnumerateObject().Select(p => p.Name));
    }

    // Stage202 cleared with one piece in about half a second, over the record saved before (Stage203 already listed unless said).
    [Theory]
    [InlineData(false, false, 0, 0f, true, 0, true, true, -1)]  // first clear
    [InlineData(true, false, 0, 0f, true, 0, true, true, 0)]    // unlocked, now cleared the first time
    [InlineData(true, true, 2, 100f, true, 0, true, true, 0)]   // fewer pieces
    [InlineData(true, true, 2, 100f, true, 1, true, true, 1)]   // fewer pieces once all is cleared: the best leaderboard is due
    [InlineData(true, true, 1, 100f, true, 0, true, true, 0)]   // same pieces, faster
    [InlineData(true, true, 1, 0.01f, true, 0, false, false, -1)] // same pieces, slower: the record stays
    [InlineData(true, true, 0, 100f, true, 0, false, false, -1)]  // more pieces: the record stays
    [InlineData(true, true, 1, 0.01f, false, 0, true, false, -1)] // the record stays, but unlocking Stage203 counts as new
    public void SaveResultKeepsTheBestScore(bool hasRecord, bool cleared, int used, float time, bool nextListed, int allCleared,
        bool isNew, bool replaced, int bestFlag)
    {
        var list = new List<StageInfo>();
        if (hasRecord) list.Add(Info("Stage202", cleared, used, time, 7, 200f));
        if (nextListed) list.Add(Info("Stage203", false));
        Start("Stage202", list, (SaveAndLoad.IS_ALL_CLEARED, allCleared));
        Play.Run(TapThroughScript);
        Play.Run("drag Rectangle Overall Slot 100 300 566 986"); // World2 (0,0)

        Assert.Equal(isNew, Play.Get<NormalStageManager>("Game Manager").SaveResult());
        StageInfo s = Saved().Single(x => x.GetStageName() == "Stage202");
        Assert.True(s.GetIsCleared());
        Assert.Equal(replaced ? 1 : used, s.GetUsedItemNum());
        Assert.Equal(replaced, s.GetClearTime() != time);
        Assert.Equal(hasRecord && cleared ? 7 : 1, s.GetFirstUsedItemNum());
        Assert.Contains(Saved(), x => x.GetStageName() == "Stage203");
        Assert.Equal(bestFlag, PlayerPrefs.GetInt(SaveAndLoad.BEST_LBOARD_TO_BE_UPDATED, -1));
    }

    // Stages of 10 pieces at best and 12 on first play, each cleared in the given seconds (first play 1.5 times that),
    // beside one uncleared stage that does not count; fewer than 470 pieces gives the error code.
    [Theory]
    [InlineData(47, 60f, LeaderboardType.BOTH, 564004230, 470002820)]
    [InlineData(47, 60f, LeaderboardType.FIRST_PLAY, 564004230, -1)]
    [InlineData(47, 60f, LeaderboardType.BEST_PLAY, -1, 470002820)]
    [InlineData(46, 60f, LeaderboardType.BOTH, 552004140, -404)]
    [InlineData(39, 60f, LeaderboardType.BOTH, -404, -404)]
    [InlineData(47, 20000f, LeaderboardType.BOTH, 564999999, 470940000)] // time counts up to 999999 s
    public void CalculateScoreCountsPiecesThenSeconds(int stages, float time, LeaderboardType type, int first, int best)
    {
        List<StageInfo> list = Cleared(stages, time);
        list.Add(Info("Stage807", false, 100, 100f, 100, 100f));
        Assert.Equal(new[] { first, best }, GPGSManager.CalculateScore((int)type, list));
    }

    [Fact]
    public void ScriptTypesAdvancesAndTogglesTheEvent()
    {
        Play.Start("Stage202");
        var sm = Play.Get<NormalStageManager>("Game Manager");
        var text = Play.Get<Text>("Script Text");
        Play.Run("wait 0.3");
        Assert.StartsWith("> Ano", text.text);
        Assert.NotEqual("> Another morning, another pile of boxes.", text.text);
        Assert.True(Player.Find("Script Overlay Panel").activeSelf);
        // A tap while a line types completes it; the next one moves on, through [EVENT_START] to the line after it.
        Play.Run("click Script Overlay Panel", "wait 0.1");
        Assert.Equal("> Another morning, another pile of boxes.", text.text);
        Assert.False(sm.onEvent);
        Play.Run("click Script Overlay Panel", "wait 3");
        Assert.StartsWith("> The top, the left and the front each ask for one square.", text.text);
        Assert.True(sm.onEvent);
        Assert.False(Play.Get<ScreenTouch>("Game Manager").isTouchEnabled);
        // [EVENT_END], then the last line as the hint; the overlay goes and touch comes back.
        Play.Run("click Script Overlay Panel", "wait 3");
        Assert.False(sm.onEvent);
        Assert.Equal("「One square in each view is all it takes.」", text.text);
        Assert.Equal(Play.Get<ScriptManager>("Game Manager").lastLineColor, text.color);
        Assert.False(Player.Find("Script Overlay Panel").activeSelf);
        Assert.True(Play.Get<ScreenTouch>("Game Manager").isTouchEnabled);
    }

    static string HintText(string name) => Play.Get<Text>(name).text;

    [Fact]
    public void HintEarnedThenDrawsAViewsGoal()
    {
        Begin();
        Play.Run("click Hint Button");
        Assert.True(Player.Find("Hint Canvas").activeSelf && Player.Find("Hint Overlay Panel").activeSelf);
        Assert.Equal("Hints: 0", HintText("HINT_PANEL_NUM_TEXT"));
        Assert.Equal("Next hint in: 1m 59s", HintText("HINT_PANEL_TIME_TEXT"));
        Assert.False(Play.Get<Button>("HINT_PANEL_OK_BTN").interactable);
        Play.Run("click Hint Overlay Panel");
        Assert.False(Player.Find("Hint Canvas").activeSelf || Player.Find("Hint Overlay Panel").activeSelf);

        // World2 solved; two minutes on a hint is earned.
        Play.Run("drag Rectangle Overall Slot 100 300 722 1142", "wait 120");
        Assert.Equal("Updated", Play.Get<Animator>("Hint Button").lastTrigger);
        Play.Run("click Hint Button");
        Assert.Equal("Hints: 1", HintText("HINT_PANEL_NUM_TEXT"));
        Play.Run("click HINT_PANEL_OK_BTN");
        Assert.True(Player.Find("Hint Selection Panel").activeSelf);
        Assert.False(Play.Get<Button>("Hint Top Button").interactable);
        Play.Run("click Hint Left Button");
        Assert.False(Player.Find("Hint Canvas").activeSelf);
        Assert.True(Play.Get<ScreenTouch>("Game Manager").isTouchEnabled);
        // World3's goal (REFU at (5,2) (5,3) (6,2) (6,3)) drawn in the hint colour.
        Transform hints = Player.Find("World3/Hint Parent").transform;
        Assert.Equal(new[] { "REFU (5, 2)", "REFU (5, 3)", "REFU (6, 2)", "REFU (6, 3)" },
            hints.Cast<Transform>().Select(t => t.name + " (" + t.localPosition.x + ", " + t.localPosition.y + ")"));
        Assert.All(hints.Cast<Transform>(), t => Assert.Equal(Play.Get<HintButtonManager>("Game Manager").hintColor, t.GetComponent<SpriteRenderer>().color));

        // Escape and the cancel button close the canvas too.
        Play.Run("click Hint Button", "key Escape");
        Assert.False(Player.Find("Hint Canvas").activeSelf);
        Play.Run("click Hint Button", "click Hint Cancel Button");
        Assert.False(Player.Find("Hint Canvas").activeSelf);
    }

    [Fact]
    public void HintsStopAtThreeAndAreSpentOncePerView()
    {
        Begin();
        var hbm = Play.Get<HintButtonManager>("Game Manager");
        Play.Run("wait 500 0.5");
        Assert.Equal(3, hbm.GetLeftHintNum());
        Assert.False(hbm.GetIsTimerGoing());
        Play.Run("click Hint Button");
        Assert.Equal("Next hint in: -", HintText("HINT_PANEL_TIME_TEXT"));
        foreach (string view in new[] { "Top", "Left", "Front" })
        {
            Play.Run("click Hint Button", "click HINT_PANEL_OK_BTN");
            Assert.True(Play.Get<Button>("Hint " + view + " Button").interactable);
            Play.Run($"click Hint {view} Button");
        }
        Play.Run("click Hint Button", "click HINT_PANEL_OK_BTN");
        Assert.DoesNotContain(new[] { "Top", "Left", "Front" }, v => Play.Get<Button>("Hint " + v + " Button").interactable);
        Assert.False(Play.Get<Button>("HINT_PANEL_OK_BTN").interactable);
        Assert.False(hbm.isHintAvailable);
        Play.Run("wait 300 0.5");
        Assert.Equal(0, hbm.GetLeftHintNum());
    }

    // Without the hint button and the done sound, or without the hint canvas, hints are still earned; the canvas's buttons still spend one.
    [Theory]
    [InlineData("Hint Button", "UI Done ASRC")]
    [InlineData("Hint Canvas")]
    public void HintsGoOnWithoutOptionalParts(params string[] missing)
    {
        StageTests.Begin(missing);
        var hbm = Play.Get<HintButtonManager>("Game Manager");
        Assert.NotNull(hbm.hintOverlayPanel);
        Play.Run("wait 121");
        Assert.Equal(1, hbm.GetLeftHintNum());
        if (missing[0] == "Hint Button")
        {
            hbm.OnHintButtonClicked();
            Play.Run("click HINT_PANEL_OK_BTN", "click Hint Left Button");
            Assert.Equal(0, hbm.GetLeftHintNum());
            Assert.Equal(4, Player.Find("World3/Hint Parent").transform.childCount);
        }
        Assert.DoesNotContain(StubHost.Log, l => l.StartsWith("Exception in HintButtonManager"));
    }

    static bool Sfx() => SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX) == "true";

    [Fact]
    public void HomeSettingsSoundAndColours()
    {
        Begin();
        // ColorManager's colours on what it finds.
        var colors = Play.Get<ColorManager>("Game Manager");
        Assert.Equal(colors.mainColor, Play.Get<Image>("Home Button").color);
        Assert.Equal(colors.darkColor, Play.Get<Image>("Item Shelf").color);
        Assert.Equal(colors.mainColor, Play.Get<Text>("Rectangle Overall Slot/Item Count Text").color);
        Assert.Equal(colors.darkColor, Play.Get<HintButtonManager>("Game Manager").hintColor);
        Assert.Equal(new Color(colors.mainColor.r, colors.mainColor.g, colors.mainColor.b, 0.235294118f), Play.Get<GoalManager>("Game Manager").achievedGridColor);

        // Escape opens and closes the home panel; the home button opens it and its overlay closes it.
        Play.Run("key Escape");
        Assert.True(Player.Find("Home Canvas").activeSelf && Play.Get<Blur>("Blur Camera").enabled);
        Assert.False(Play.Get<ScreenTouch>("Game Manager").isTouchEnabled);
        Play.Run("key Escape");
        Assert.False(Player.Find("Home Canvas").activeSelf);
        Play.Run("click Home Button");
        Assert.True(Player.Find("Home Overlay Panel").activeSelf);
        Play.Run("click Home Overlay Panel");
        Assert.False(Player.Find("Home Canvas").activeSelf || Player.Find("Home Overlay Panel").activeSelf);

        // SFX off and on: the UI camera's effects go, then come back as they started (glitch off, bloom and noise on).
        Play.Run("click Setting Button");
        Assert.True(Player.Find("Setting Canvas").activeSelf);
        Assert.False(Play.Get<Button>("SFX On Button").interactable);
        Play.Run("click SFX Off Button");
        Assert.False(Sfx());
        Assert.False(Play.Get<BloomOptimized>("UI Camera").enabled || Play.Get<Noise>("UI Camera").enabled || Play.Get<Blur>("Blur Camera").enabled);
        Assert.True(Play.Get<Button>("SFX On Button").interactable);
        Assert.False(Play.Get<Button>("SFX Off Button").interactable);
        Play.Run("click SFX On Button");
        Assert.True(Sfx());
        Assert.True(Play.Get<BloomOptimized>("UI Camera").enabled && Play.Get<Noise>("UI Camera").enabled);
        Assert.False(Play.Get<GlitchEffect>("UI Camera").enabled);
        Play.Run("click Setting Overlay Panel");
        Assert.False(Player.Find("Setting Canvas").activeSelf);

        // A volume is set on the mixer and saved; the restarted stage sets it again from the save.
        var mixer = Resources.Load<UnityEngine.Audio.AudioMixer>("Audio Mixers/Main Audio Mixer");
        Play.Run("send Game_Manager SetBGMVolume 0.5", "send Game_Manager SetSoundEffectVolume 2");
        Assert.Equal(0.5f, SaveAndLoad.LoadDeserializedValue<float>(SaveAndLoad.BGM_VOLUME));
        mixer.SetFloat("BGMVolume", 0f);
        mixer.SetFloat("SoundEffectVolume", 0f);
        GameObject before = Player.Find("Game Manager");
        Play.Run("click Setting Button", "click SETTING_PANEL_RESTART_MISSION_BTN", "wait 0.1");
        Assert.False(before);
        Assert.Equal("Stage202", StubHost.ActiveScene);
        mixer.GetFloat("BGMVolume", out float bgm);
        mixer.GetFloat("SoundEffectVolume", out float se);
        Assert.Equal(10f * Mathf.Log((1f - 1f / 256f) * 0.5f + 1f / 256f), bgm, 0.001f);
        Assert.Equal(15f, se, 0.001f);

        // OK on the home panel goes to the main menu, telling it this is not its first opening.
        Play.Run(TapThroughScript);
        Play.Run("click Home Button");
        Play.Get<Button>("HOME_PANEL_OK_BTN").onClick.Invoke(); // the tap, read before the main menu resets the flag on load
        Assert.Equal(0, PlayerPrefs.GetInt(SaveAndLoad.FIRST_TIME_OPENING_MAIN_SCENE, 1));
        Play.Run("wait 0.1");
        Assert.Equal("Main Scene", StubHost.ActiveScene);
    }
}
