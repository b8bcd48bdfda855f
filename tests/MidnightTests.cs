// The midnight interludes, their events and the ending, through the player's scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Every test but CheckAllCorrectMatchesAnyOneOrder starts a scene through Play.Start with a fresh
/// data folder, then drives time and input with Play.Run command strings. Times in the comments
/// below add up these waits from the scene start.
/// </summary>
public class MidnightTests
{
    /// <summary>
    /// Tests send it once for each caption a stage shows: twice for StageM02 and StageM03, three
    /// times for StageM01.
    /// </summary>
    const string Gone = "send Zoom_In_Text(Clone) DestroyIt"; // the zoom-in animation's last event

    /// <summary>
    /// Only the two tests that look for achievement lines in the log sign in first.
    /// </summary>
    static void SignIn()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.localUser.Authenticate(_ => { });
        // Lets 0.05 s of play pass after the sign-in, before the test's own waits begin.
        Play.Run("wait 0.05");
    }

    // Hangs the given panels (N-th active "Interactable Panel(Clone)") on a shelf's hangers, top first; hangers are 250 px apart.
    static string[] Hang(params int[] panels) => panels.Select((p, i) =>
        "drag Interactable Panel(Clone)#" + p + " 200 " + (960 + (panels.Length - 1) * 125 - i * 250) + " 540 " + (960 + (panels.Length - 1) * 125 - i * 250)).ToArray();

    // Throws the first line left up or down off the screen, then the fade-out's last event removes it.
    static string[] Wipe(int x, bool up) => new[]
        { up ? $"drag Wipeable Panel(Clone)#1 {x} 100 {x} 1820" : $"drag Wipeable Panel(Clone)#1 {x} 1820 {x} 100", "wait 0.5", "send Wipeable_Panel(Clone) DestoryIt" };

    static MidnightManager Manager => Play.Get<MidnightManager>("Midnight Manager");
    /// <summary>
    /// The name of the last trigger set on that object's Animator. Tests read null when none has
    /// been set yet.
    /// </summary>
    static string Trigger(string name) => Play.Get<Animator>(name).lastTrigger;
    /// <summary>
    /// Uses activeInHierarchy, so an object under an inactive parent reads as inactive.
    /// </summary>
    static bool Active(string name) => Player.Find(name).activeInHierarchy;

    [Fact]
    public void SortingNightShowsItsLinesSortsTwoGroupsAndUnlocksTheNextStage()
    {
        Play.Start("StageM02");
        SignIn();
        // Play.Run puts the game's log lines first and the command output after them, so Last() is
        // the line from the show command.
        Assert.Contains("text=\"Books left on the tables.\" fontSize=14 pos=(-216.0, 384.0)", Play.Run("wait 0.6", "show Zoom In Text(Clone)").Last());
        Play.Run("wait 1.5", Gone, Gone);
        // Read after both captions are gone, when the night has begun.
        Assert.Equal("Darken", Trigger("Midnight Camera"));
        Assert.Equal(1, Manager.midnightCanvas.sortingOrder);

        // At 6.3 s all three lines of the first group are on screen.
        Play.Run("wait 4.2");
        // With three panels, Hang puts them at y = 960 + 2·125 − i·250: panel 2 at 1210, panel 1
        // at 960 and panel 3 at 710.
        Play.Run(Hang(2, 1, 3)); // "I shelve", "the books", "at night"
        Play.Run("wait 4.3");
        // With two panels the hangers are at 1085 and 835.
        Play.Run(Hang(1, 2));
        // Keeps the log of these 1.7 s, because the achievement is reported while the second group
        // completes.
        List<string> log = Play.Run("wait 1.7");
        Assert.Equal("Brighten2", Trigger("Midnight Camera"));
        Assert.Contains("[PlayGames] Achievement YOUR_ACHIEVEMENT_ID_MIDNIGHT_LIBRARY_WEIRD_REARRANGEMENT: 100%", log);

        Assert.False(Active("Day Panel"));
        // The "prefs" dump shows Stage201 saved as uncleared, which is how the next stage counts
        // as unlocked.
        Assert.Contains("stage Stage201 cleared=False time=0 used=0/0", Play.Run("wait 3", "prefs"));
        Assert.True(Active("Day Panel"));
        Assert.False(Active("Midnight Button Canvas"));
        // DelayedLoadNextScene only schedules LoadNextScene on the manager, so the test checks the
        // pending Invoke rather than a scene change.
        Play.Run("send Day_Panel DelayedLoadNextScene");
        Assert.True(Manager.IsInvoking("LoadNextScene"));
    }

    [Fact]
    public void WipingNightEnragesAtTheFifthWipeEventAndCalmsAtTheSixteenth()
    {
        Play.Start("StageM08");
        SignIn();
        // 2.4 s, one step before the fifth line.
        Play.Run("wait 2.4");
        Assert.False(Active("Heartbeat"));
        Play.Run("wait 0.2"); // the fifth line shows
        Assert.Equal("Rage", Trigger("Midnight Camera"));
        Assert.True(Active("Heartbeat"));
        Play.Run("wait 1.5");
        var log = new List<string>();
        // The x values alternate between a left column (270, 324) and a right one (756, 810). The
        // first four wipes throw upward and the last four downward.
        int[] xs = { 270, 756, 324, 810, 270, 756, 324, 810 };
        for (int i = 0; i < xs.Length; i++) log.AddRange(Play.Run(Wipe(xs[i], i < 4)));
        Assert.Equal("Calm", Trigger("Midnight Camera"));
        Assert.Equal("Fade-out", Trigger("Heartbeat"));
        Assert.Equal(Color.white, Play.Get<ParticleSystem>("Midnight Mist").main.startColor.color);
        Assert.Contains("[PlayGames] Achievement YOUR_ACHIEVEMENT_ID_MIDNIGHT_LIBRARY_TOUR_GUIDE: 100%", log);
        Play.Run("wait 3");
        Assert.True(Active("Day Panel"));
    }

    [Fact]
    public void EndingRecordsItselfShowsCaptionsTypesTheEmailAndBlursTheTurningCamera()
    {
        Play.Start("Ending");
        // The language is saved before any command runs, so the English texts are the ones
        // checked.
        SaveAndLoad.SaveSerialized(SaveAndLoad.LOCALIZATION, "ENG");
        // Escape opens the home panel and a click on its overlay closes it, so both the
        // active=True and the active=False lines appear in the output.
        List<string> shown = Play.Run("prefs", "key Escape", "show Ending Home Panel", "wait 0.1", "click Ending Home Overlay Panel", "show Ending Home Panel");
        Assert.Contains("ENDING_PLAYED = 1", shown);
        Assert.Contains("stage Stage807 cleared=True time=0 used=0/0", shown);
        Assert.Contains("Ending Home Panel: active=True pos=(0.0, 0.0)", shown);
        Assert.Contains("Ending Home Panel: active=False pos=(0.0, 0.0)", shown);

        Assert.Contains("text=\"The last page turns.\" fontSize=90 pos=(-270.0, 576.0)",
            Play.Run("send Ending_Insertion_1 SetActive true", "wait 0.6", "show Zoom In Text(Clone)#1").Last());

        BloomOptimized bloom = Play.Get<BloomOptimized>("World1/Camera");
        // Bloom stays low until the email sequence is stopped.
        Assert.Equal(0.05f, bloom.intensity);
        Play.Run("send Email_Canvas SetActive true", "wait 2.5");
        // The email text is typed out over 2.5 s, so only its start is compared.
        Assert.StartsWith("To: the night librarian\nThe", Play.Get<UnityEngine.UI.Text>("Email Context Text").text);

        Play.Run("send Email_Event_Manager Stop");
        Assert.Equal(0.6f, bloom.intensity);
        Play.Run("wait 0.5");
        // Half a second after the stop, the input mode replaces the in-game canvas. The canvas
        // comes back 2 s later, with post-processing on.
        Assert.True(Active("Input Mode"));
        Assert.False(Active("In-Game Canvas"));
        Play.Run("wait 2");
        Assert.True(Active("In-Game Canvas"));
        Assert.True(Play.Get<PostProcessLayer>("World1/Camera").enabled);

        BlurOptimized blur = Play.Get<BlurOptimized>("World1/Camera");
        Assert.False(blur.enabled);
        Play.Run("touch 100 1200 500 1200"); // turns the 3D camera 46 degrees to the -X side, near its target -45
        Assert.True(blur.enabled);
        // The float overload takes 0.05 as an absolute tolerance.
        Assert.Equal(8f, blur.blurSize, 0.05f);

        Play.Run("key Escape", "click HOME_PANEL_OK_BTN");
        Assert.Equal("Main Scene", StubHost.ActiveScene);
    }

    // The data files write numbers with a '.' decimal point; a ',' culture reads them the same.
    [Fact]
    public void LinePositionsAndCaptionSizesReadTheSameUnderACommaCulture()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The culture is set before the scene starts, so every number parsed from the data files
        // goes through the comma culture. The finally block restores the old culture so that later
        // tests are not affected.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Play.Start("StageM02");
            Play.Run("wait 0.6");
            Assert.Equal(new Vector3(-216f, 384f, 0f), Player.Find("Zoom In Text(Clone)").transform.localPosition);
            Play.Run("wait 1.5", Gone, Gone, "wait 4.2");
            // The line first shown, 108 px left of the caption position used in the sorting test.
            Assert.Equal(new Vector3(-324f, 384f, 0f), Player.Find("Interactable Panel(Clone)#2").transform.localPosition);
            Play.Start("Ending");
            Play.Run("send Ending_Insertion_1 SetActive true", "wait 0.6");
            GameObject caption = Player.Find("Zoom In Text(Clone)#1");
            Assert.Equal(new Vector3(-270f, 576f, 0f), caption.transform.localPosition);
            Assert.Equal(90, caption.GetComponent<UnityEngine.UI.Text>().fontSize);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Theory]
    [InlineData(0, 1, 2, true)]  // the order written
    [InlineData(2, 0, 1, true)]  // the [alt] order below it
    [InlineData(1, 0, 2, false)]
    public void ASortingGroupTakesItsWrittenOrderOrAnAltOrder(int a, int b, int c, bool accepted)
    {
        Play.Start("StageM02");
        // 0.6 s plus 1.5 s gets the captions to their last event, and 4.2 s more shows the first
        // group.
        Play.Run("wait 2.1", Gone, Gone, "wait 4.2");
        // The line shown first is written index 1, so it is panel #1. Panel #2 is index 0 and
        // panel #3 is index 2. For example, (2, 0, 1) hangs panels 3, 2 and 1 from top to bottom.
        int[] panelOf = { 2, 1, 3 }; // lines show in the order of their written indices 1, 0, 2
        Play.Run(Hang(panelOf[a], panelOf[b], panelOf[c]));
        Assert.Equal(accepted, Play.Get<AudioSource>("Accepted ASRC").isPlaying);
        Assert.Equal(accepted, Manager.arrangingSuccess);
    }

    [Theory]
    [InlineData(new[] { 0, 1, 2 }, true)]
    [InlineData(new[] { 2, 0, 1 }, true)]
    [InlineData(new[] { 0, 2, 1 }, false)]
    [InlineData(new[] { 0, 1, 2, 7 }, true)] // only as many answers as the order holds are compared
    public void CheckAllCorrectMatchesAnyOneOrder(int[] answer, bool expected)
    {
        var group = new InteractableTextGroup();
        group.indexArrList.Add(new[] { 0, 1, 2 });
        group.indexArrList.Add(new[] { 2, 0, 1 });
        // {0, 2, 1} differs from both orders at its second place, so it is rejected.
        Assert.Equal(expected, group.CheckAllCorrect(answer));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheNextStageIsSavedOnceAndSkipOffersItOnlyWhenSaved(bool playedBefore)
    {
        string[] night = { "wait 3.6", Gone, Gone, Gone, "wait 3.1" };
        // The folder is kept so that the second start reads the prefs the first night saved.
        string dir = Play.Start("StageM01");
        if (playedBefore) { Play.Run(night); Play.Start("StageM01", dir); }
        Assert.Equal(playedBefore, Active("Skip Button"));
        Play.Run(night);
        // After two nights in the same folder, Stage101 is still saved only once.
        Assert.Single(SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY), s => s.GetStageName() == "Stage101");
    }

    [Fact]
    public void EscapeTogglesTheHomePanelUntilTheDayPanelComes()
    {
        Play.Start("StageM01");
        Play.Run("key Escape", "wait 0.1");
        Assert.True(Active("Midnight Home Panel"));
        Play.Run("click Midnight Home Overlay Panel");
        Assert.False(Active("Midnight Home Panel"));
        // By about 6.7 s the day panel has come, and after that Escape no longer opens the home
        // panel.
        Play.Run("wait 3.5", Gone, Gone, Gone, "wait 3.1", "key Escape");
        Assert.False(Active("Midnight Home Panel"));
    }

    [Fact]
    public void ASecondGrabOfAWipeableLineLosesTheCleanRun()
    {
        Play.Start("StageM06");
        // A short 30 px drag does not throw the line off the screen, so it stays and the run is
        // still clean.
        Play.Run("wait 0.6", "drag Wipeable Panel(Clone)#1 270 1536 300 1536", "wait 1");
        Assert.True(Manager.wipingSuccess);
        Play.Run("drag Wipeable Panel(Clone)#1 270 1536 300 1536");
        Assert.False(Manager.wipingSuccess);
    }

    [Fact]
    public void GuidePanelComesWithTheFirstSortableLineAndFadesWhenTheGroupIsDone()
    {
        Play.Start("StageM03");
        // 3.0 s: the first sortable line has not shown yet.
        Play.Run("wait 2.1", Gone, Gone, "wait 0.9");
        Assert.False(Active("Guide Panel"));
        Play.Run("wait 0.2");
        Assert.True(Active("Guide Panel"));
        Play.Run("wait 1.6");
        Play.Run(Hang(2, 1));
        // Hanging the last panel does not fade the guide at once. The fade comes 1.7 s later.
        Assert.Null(Trigger("Guide Panel"));
        Play.Run("wait 1.7");
        Assert.Equal("Fade-out", Trigger("Guide Panel"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)] // a line wiped before the panel shows leaves it be
    public void GuidePanelComesAtTheFourthWipeableLineAndFadesAtTheFirstWipeAfterIt(bool wipeEarly)
    {
        Play.Start("StageM06");
        if (wipeEarly) Play.Run(new[] { "wait 0.6" }.Concat(Wipe(270, true)).ToArray());
        // Counting only the waits, the early branch is at 3.1 s (0.6 + 0.5 + 2) and the other at
        // 3.4 s. Both reach 3.6 s after the next wait, when the panel shows.
        Play.Run(wipeEarly ? "wait 2" : "wait 3.4");
        Assert.False(Active("Guide Panel"));
        Assert.Null(Trigger("Guide Panel"));
        Play.Run(wipeEarly ? "wait 0.5" : "wait 0.2");
        Assert.True(Active("Guide Panel"));
        Play.Run(Wipe(270, true));
        Assert.Equal("Fade-out", Trigger("Guide Panel"));
    }

    [Fact]
    public void OnlyATriggerLineGlitchesIntoTheMemoryAndSwitchCameraComesBack()
    {
        Play.Start("StageM05");
        GlitchEffect glitch = Play.Get<GlitchEffect>("Midnight Camera");
        Camera cam = Play.Get<Camera>("Midnight Camera");
        // At 1 s the glitch is still off. The trigger line comes at 2.1 s.
        Play.Run("wait 1");
        Assert.False(glitch.enabled);
        Play.Run("wait 1.1"); // the [TRIGGER] line shows
        Assert.True(glitch.enabled);
        Play.Run("wait 0.5");
        Assert.True(Active("Memory"));
        // While the memory plays, the midnight camera is off.
        Assert.False(cam.enabled);
        Play.Run("send Memory SwitchCamera");
        Assert.False(Active("Memory"));
        // The glitch stays on briefly after SwitchCamera and goes off within 0.2 s.
        Assert.True(cam.enabled && glitch.enabled);
        Play.Run("wait 0.2");
        Assert.False(glitch.enabled);
    }

    [Fact]
    public void RageComesAtTheSixthLineAndTheHeartbeatStaysSingleAcrossAReload()
    {
        Play.Start("StageM04");
        Play.Run("wait 5");
        // At 5 s there is no rage yet. It comes at the sixth line, by 6 s.
        Assert.Null(Trigger("Midnight Camera"));
        Play.Run("wait 1");
        Assert.Equal("Rage", Trigger("Midnight Camera"));
        GameObject first = Player.Find("Heartbeat");
        Assert.True(first.activeSelf);

        SceneManager.LoadScene("StageM04");
        Play.Run("wait 6");
        Assert.Equal("Rage", Trigger("Midnight Camera"));
        // The reload finds the existing heartbeat instead of adding a second one.
        Assert.Equal(new[] { first }, StubHost.Objects().Where(g => g.name == "Heartbeat"));
        // The wait counts from the first load, so the reload does not restart the heartbeat's 30
        // s.
        Play.Run("wait 23.6"); // 30 s after it came on, at 5.5 s
        Assert.Equal("Fade-out", first.GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void MistStretchesWithTheScreen()
    {
        Play.Start("StageM01");
        (Screen.width, Screen.height) = (2160, 1920);
        // The scene is loaded again after the resize, and the mist is checked after 0.05 s of
        // play.
        SceneManager.LoadScene("StageM01");
        Play.Run("wait 0.05");
        Assert.Equal(new Vector3(2f, 1f, 1f), Play.Get<ParticleSystem>("Midnight Mist").shape.scale);
    }

    // The target is -45 degrees (the -X side), 22.5 wide; the camera circles the origin 10 units out.
    [Theory]
    [InlineData(LastDayEffectMode.Linear, false, -33.75f, 4f, 2)]       // 11.25 off: 1 - 0.5
    [InlineData(LastDayEffectMode.Square, false, -33.75f, 2f, 1)]       // 0.5 squared
    [InlineData(LastDayEffectMode.Cosine, false, -33.75f, 5.657f, 3)]   // cos(45 degrees)
    [InlineData(LastDayEffectMode.Linear, false, 0f, 0f, 0)]            // 45 off: no blur
    [InlineData(LastDayEffectMode.Linear, false, 146.25f, 0f, 0)]       // the opposite side, one side only
    [InlineData(LastDayEffectMode.Linear, true, 146.25f, 4f, 2)]        // 11.25 off the opposite 135
    public void LastDayBlurFollowsTheCameraAngle(LastDayEffectMode mode, bool bothSides, float angle, float size, int iterations)
    {
        Play.Start("Ending");
        LastDayCameraManager m = Play.Get<LastDayCameraManager>("World1/Camera");
        (m.effectMode, m.affectBothSides) = (mode, bothSides);
        // The camera is placed on a 10-unit circle at height 6. At 0 degrees it sits at (0, 6,
        // −10); at −33.75 degrees x is about −5.56 and z about −8.31.
        float r = angle * Mathf.Deg2Rad;
        m.transform.position = new Vector3(10f * Mathf.Sin(r), 6f, -10f * Mathf.Cos(r));
        // Gives the manager a short stretch of play to read the new angle.
        Play.Run("wait 0.02");
        Assert.Equal(size > 0f, m.blurOpt.enabled);
        // Size and iterations are checked only when the blur is on.
        if (size > 0f) Assert.Equal(size, m.blurOpt.blurSize, 0.01f);
        if (size > 0f) Assert.Equal(iterations, m.blurOpt.blurIterations);
    }
}
