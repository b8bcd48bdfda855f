// The scripted stages played in the player's scenes, then the rules they rest on: the blink coroutines' end
// states, MidnightQAManager's parse and GetNextQA, ValidateQA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays whole stages through Play.Run commands and checks scene objects by name, then tests the
/// blink coroutines and the QA file rules directly; each test starts its own scene with Play.Start.
/// </summary>
public class ScriptedStageTests
{
    // Every scripted stage's goal: a default rectangle at World2 (4,4), World3 (2,5), World4 (6,3).
    static readonly Dictionary<int, string> Goal = new Dictionary<int, string> { [2] = "774 1194", [3] = "150 726", [4] = "878 622" };
    /// <summary>
    /// Builds one drag from the shelf slot at (100, 300) to the world's goal point; Drop(3) gives
    /// "drag Rectangle Overall Slot 100 300 150 726", and a world other than 2, 3 or 4 throws
    /// KeyNotFoundException from the Goal lookup.
    /// </summary>
    static string Drop(int world, string item = "Rectangle Overall") => $"drag {item} Slot 100 300 {Goal[world]}";
    /// <summary>
    /// Drops the default rectangle into World2, World3 and World4 in that order, then waits 1 s so
    /// the stage can react to the finished goal before the caller checks it.
    /// </summary>
    static void Solve() => Play.Run(Drop(2), Drop(3), Drop(4), "wait 1");
    /// <summary>
    /// Read fresh on each use, so every assert sees the flag as it is at that moment.
    /// </summary>
    static bool Touch => Play.Get<ScreenTouch>("Game Manager").isTouchEnabled;
    /// <summary>
    /// Uses activeInHierarchy, so an object that is active itself but under an inactive parent
    /// counts as hidden; any one object with the name is enough.
    /// </summary>
    static bool Shown(string name) => StubHost.Objects().Any(g => g.name == name && g.activeInHierarchy);
    static string Text(string name) => Play.Get<Text>(name).text;
    /// <summary>
    /// Reloads the saved stage list on every call, so it shows what the stage actually wrote to the
    /// save and not a copy held by the scene.
    /// </summary>
    static bool Cleared(string stage) =>
        SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY).Any(s => s.GetStageName() == stage && s.GetIsCleared());

    // Taps the script on until its last line starts (the overlay closes), then lets that line type out.
    static void TapThrough()
    {
        // Fails at once if no script is open, instead of letting the loop below run zero times and
        // pass.
        Assert.True(Shown("Script Overlay Panel"));
        // At most 40 taps, 0.1 s apart, so a script that never closes stops after about 4 s of
        // game time and the caller's later asserts report it.
        for (int i = 0; i < 40 && Shown("Script Overlay Panel"); i++) Play.Run("click Script Overlay Panel", "wait 0.1");
        // Closing the overlay only starts the last line; 2.5 s lets it finish typing before its
        // text is compared.
        Play.Run("wait 2.5");
    }

    // An open in-game guide: its pages, then Done gives touch and the buttons back.
    static void ReadGuide(string panel)
    {
        Assert.True(Shown(panel));
        Assert.False(Touch);
        // One Next and then Done; the 3 s wait gives Done's closing time to pass before touch and
        // the Home button are checked.
        Play.Run("click Guide Next Button", "click Guide Done Button", "wait 3");
        Assert.False(Shown(panel));
        Assert.True(Touch);
        Assert.True(Play.Get<Button>("Home Button").interactable);
    }

    [Fact]
    public void Stage101IntroBlinksTypesStatusThenScriptAndTwoGuides()
    {
        // The waits below add up: checks fall at 0.05 s, 1.55 s, 11.75 s, 14.05 s and 15.55 s
        // after the start.
        Play.Start("Stage101");
        // Just after start everything is still locked: no script panel, no World4 camera, no Home
        // button and no touch.
        Play.Run("wait 0.05");
        Assert.False(Play.Get<Image>("Script Panel").enabled);
        Assert.False(Play.Get<Camera>("World4/Camera").enabled);
        Assert.False(Play.Get<Button>("Home Button").interactable);
        Assert.False(Touch);
        Play.Run("wait 1.5");
        Assert.True(Play.Get<Image>("Script Panel").enabled);
        Assert.Equal(" INITIALIZING SYSTEM", Text("Script Text"));
        // The long status text types out before the World4 camera, the day text and the loading
        // canvas's "close" trigger come on.
        Play.Run("wait 10.2");
        Assert.True(Play.Get<Camera>("World4/Camera").enabled);
        Assert.True(Play.Get<Text>("Text Day").enabled);
        Assert.Equal("close", Play.Get<Animator>("Loading Canvas").lastTrigger);
        Play.Run("wait 2.3");
        // Both expected status lines begin with a space, so the comparison is exact.
        Assert.Equal(" ------------ NEW MESSAGE AVAILABLE ------------", Text("Script Text"));
        Play.Run("wait 1.5");
        TapThrough();
        Assert.Equal("> Let me show you how it works.", Text("Script Text"));
        // Touch stays off after the script ends, because the first guide opens next.
        Assert.False(Touch);
        Play.Run("wait 1");
        ReadGuide("First Guide Panel");
        // The first drop into World2 brings up the second guide 0.6 s later.
        Play.Run(Drop(2), "wait 0.6");
        ReadGuide("Second Guide Panel");
        // The other two drops finish the goal, which both shows the result and marks Stage101
        // cleared in the save.
        Play.Run(Drop(3), Drop(4), "wait 1");
        Assert.True(Shown("Goal Canvas"));
        Assert.True(Cleared("Stage101"));
    }

    // Stage102 opens its second guide on any first drop, Stage103 only on the first "Rectangle Overall" drop.
    // Stage102 also has a HintManager: each guide's Done shows its next hint line.
    [Theory]
    [InlineData("Stage102", true)]
    [InlineData("Stage103", false)]
    public void SecondGuideFollowsTheFirstDrop(string stage, bool anyPiece)
    {
        Play.Start(stage);
        Play.Run("wait 0.5");
        TapThrough();
        Play.Run("wait 1");
        ReadGuide("First Guide Panel");
        // Only Stage102's first Done writes its hint line to the script text.
        Assert.Equal(anyPiece, Text("Script Text") == "「Drag a piece from the shelf into a view.」");
        // A circle, not the goal piece, dropped in World2: Stage102 takes it as the first drop,
        // Stage103 ignores it.
        Play.Run(Drop(2, "Circle Overall"), "wait 0.6");
        Assert.Equal(anyPiece, Shown("Second Guide Panel"));
        if (anyPiece) ReadGuide("Second Guide Panel");
        Assert.Equal(anyPiece, Text("Script Text") == "「Tap a piece, then drag its corner to resize it.」");
        // The first rectangle drop now opens Stage103's second guide; in Stage102 that guide was
        // already read and stays closed.
        Play.Run(Drop(3), "wait 0.6");
        Assert.Equal(!anyPiece, Shown("Second Guide Panel"));
    }

    [Theory]
    [InlineData("Stage104")]
    [InlineData("Stage105")]
    public void ScriptTurnsInputOffThenGuideThenResult(string stage)
    {
        Play.Start(stage);
        Play.Run("wait 0.5");
        TapThrough();
        // The last line after the script is the bracketed 「」 line, while input is still off for
        // the guide that follows.
        Assert.StartsWith("「", Text("Script Text"));
        Assert.False(Touch);
        Assert.False(Play.Get<Button>("Home Button").interactable);
        Play.Run("wait 1");
        ReadGuide("Guide Panel");
        Solve();
        Assert.True(Shown("Goal Canvas"));
        Assert.True(Cleared(stage));
    }

    [Fact]
    public void Stage106SecondScriptThenOutroBlinkThenResult()
    {
        Play.Start("Stage106");
        Play.Run("wait 0.5");
        TapThrough();
        Play.Run("wait 1");
        ReadGuide("Guide Panel");
        Solve();
        // In Stage106 a solved goal brings a second script first and holds the result back.
        Assert.True(Shown("Script Overlay Panel"));
        Assert.False(Shown("Goal Canvas"));
        TapThrough();
        Assert.Equal("> See you tomorrow.", Text("Script Text"));
        // The game is over as soon as the last line is reached; the 1.5 s outro then hides the
        // shelf and script panel before the result shows.
        Assert.True(Play.Get<ScreenTouch>("Game Manager").isGameOver);
        Play.Run("wait 1.5");
        Assert.False(Play.Get<Image>("Item Shelf").enabled);
        Assert.False(Play.Get<Image>("Script Panel").enabled);
        Assert.True(Shown("Goal Canvas"));
        Assert.True(Cleared("Stage106"));
    }

    // Stage201's intro is the Game Manager's BlinkingManager, Stage301's a field; event 1 brings the script and input back.
    [Theory]
    [InlineData("Stage201", false)]
    [InlineData("Stage301", true)]
    public void IntroBlinkThenScriptWithInputBack(string stage, bool guide)
    {
        // Both stages share the same intro timing: locked at 0.05 s, the panel and blink sound by
        // 1.85 s, the Home button back by 2.85 s.
        Play.Start(stage);
        Play.Run("wait 0.05");
        Assert.False(Play.Get<Image>("Script Panel").enabled);
        Assert.False(Play.Get<Button>("Home Button").interactable);
        Assert.False(Touch);
        Play.Run("wait 1.8");
        Assert.True(Play.Get<Image>("Script Panel").enabled);
        Assert.Equal("close", Play.Get<Animator>("Loading Canvas").lastTrigger);
        Assert.Equal("blink_on", Play.Get<AudioSource>("Blinking ASRC").lastPlayed.name);
        // The script overlay is not up yet when the blink ends; the taps come after the Home
        // button returns.
        Assert.False(Shown("Script Overlay Panel"));
        Play.Run("wait 1");
        Assert.True(Play.Get<Button>("Home Button").interactable);
        TapThrough();
        Play.Run("wait 1");
        // After the script Stage201 hands touch back, while Stage301 opens its guide and keeps
        // touch off.
        Assert.Equal(!guide, Touch);
        Assert.Equal(guide, Shown("Guide Panel"));
    }

    [Fact]
    public void BlinkingStageIntroGuideSecondScriptAndOutro()
    {
        Play.Start("Stage401");
        Play.Run("wait 0.05");
        Assert.False(Play.Get<Image>("Script Panel").enabled);
        Assert.False(Touch);
        // Stage401's intro takes longer, so 2.8 s passes before the script is tapped through.
        Play.Run("wait 2.8");
        TapThrough();
        Play.Run("wait 1");
        ReadGuide("Guide Panel");
        Solve();
        TapThrough();
        Assert.Equal("> Good night.", Text("Script Text"));
        // The outro blink runs after the last line, so the result appears only after its 1.5 s and
        // the blink_off sound.
        Assert.False(Shown("Goal Canvas"));
        Play.Run("wait 1.5");
        Assert.False(Play.Get<Image>("Script Panel").enabled);
        Assert.Equal("blink_off", Play.Get<AudioSource>("Blinking ASRC").lastPlayed.name);
        Assert.True(Shown("Goal Canvas"));
        Assert.True(Cleared("Stage401"));
    }

    [Fact]
    public void Stage702EventSwitchesFontColoursAndSound()
    {
        Play.Start("Stage702");
        // 2 s, one tap and 2 s more land on the event line, where the bold lesson font, the edu
        // colours and the background sound switch on.
        Play.Run("wait 2", "click Script Overlay Panel", "wait 2");
        var text = Play.Get<Text>("Script Text");
        var sound = Play.Get<AudioSource>("Background ASRC");
        // Trailing underscores are trimmed before comparing, here and below.
        Assert.Equal("THIS IS A RECORDED LESSON.", text.text.TrimEnd('_'));
        Assert.Equal(FontStyle.Bold, text.fontStyle);
        Assert.True(Shown("Edu Color Manager"));
        Assert.False(Shown("Original Color Manager"));
        Assert.Equal(new Color(1f, 0.6f, 0.1f, 1f), Play.Get<Image>("Home Button").color);
        Assert.True(sound.isPlaying);
        Play.Run("click Script Overlay Panel", "wait 2.5", "click Script Overlay Panel", "wait 2.5");
        Assert.Equal("> The lesson is over. Back to work.", text.text.TrimEnd('_'));
        Assert.Equal(FontStyle.Normal, text.fontStyle);
        Assert.True(Shown("Original Color Manager"));
        // The event end stops the sound and clears lastPlayed, so the assert after the last line
        // shows edu_background was played again, not left over.
        Assert.False(sound.isPlaying);
        Assert.Null(sound.lastPlayed);
        TapThrough();
        Assert.True(sound.isPlaying);
        Assert.Equal("edu_background", sound.lastPlayed.name);
    }

    [Fact]
    public void Stage802MemoriesOnEventLinesThenSecondScriptAndOutro()
    {
        Play.Start("Stage802");
        // The four Memory objects are looked up once so their activeSelf can be read after each
        // line.
        var memories = Enumerable.Range(0, 4).Select(i => Player.Find("Memory " + i)).ToArray();
        var shown = new List<int>();
        // Five lines, 2.5 s each; each step records the first active memory's index, or -1 if
        // none, so { 0, 1, 2, 3, 3 } means one new memory per line and the fifth line keeps Memory
        // 3.
        for (int i = 0; i < 5; i++)
        {
            Play.Run("wait 2.5");
            shown.Add(Array.FindIndex(memories, m => m.activeSelf));
            Play.Run("click Script Overlay Panel");
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 3 }, shown);
        Assert.Equal("Memory On", Play.Get<Animator>("Stage802 Event").lastTrigger);
        // Calls the event object's SetTouchEnabled with 0 and then 1, checking it locks and frees
        // the Home button and the script text's raycast.
        Play.Run("send Stage802_Event SetTouchEnabled 0");
        Assert.False(Play.Get<Button>("Home Button").interactable);
        Assert.False(Play.Get<Text>("Script Text").raycastTarget);
        Play.Run("send Stage802_Event SetTouchEnabled 1");
        Assert.True(Play.Get<Button>("Home Button").interactable);
        TapThrough();
        // The event's Animator is switched off once the script closes.
        Assert.False(Play.Get<Animator>("Stage802 Event").enabled);
        Solve();
        TapThrough();
        Assert.Equal("> Only one day is left.", Text("Script Text"));
        Assert.False(Shown("Goal Canvas"));
        Play.Run("wait 1.5");
        Assert.True(Shown("Goal Canvas"));
        Assert.True(Cleared("Stage802"));
    }

    // The achievement only when the World1 camera never moved.
    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void Stage803AchievementWhenTheCameraNeverMoved(bool turn, bool unlocked)
    {
        Play.Start("Stage803");
        Play.Run("wait 0.5");
        TapThrough();
        // A horizontal swipe across the screen, which must set cameraMoved; without it the flag
        // stays false and the achievement line appears in the log.
        if (turn) Play.Run("touch 200 1200 700 1200");
        Assert.Equal(turn, Play.Get<Stage803Achievement>("Game Manager").cameraMoved);
        Solve();
        Assert.True(Shown("Goal Canvas"));
        Assert.Equal(unlocked, StubHost.Log.Contains("[PlayGames] Achievement YOUR_ACHIEVEMENT_ID_JUST_BROWSING: 100%"));
    }

    [Fact]
    public void Stage807CracksOnEventLinesThenBrighten()
    {
        Play.Start("Stage807");
        Play.Run("wait 2");
        Assert.False(Touch);
        Assert.False(Play.Get<Button>("Home Button").interactable);
        Assert.False(Shown("Crack 1"));
        Play.Run("click Script Overlay Panel", "wait 2.5");
        Assert.True(Shown("Crack 1"));
        Assert.False(Shown("Crack 2"));
        Assert.True(Play.Get<GlitchEffect>("UI Camera").enabled);
        // The first crack also turns the glitch effect on at intensity 3.
        Assert.Equal(3f, Play.Get<GlitchEffect>("UI Camera").intensity);
        Play.Run("click Script Overlay Panel", "wait 2.5");
        Assert.True(Shown("Crack 2"));
        Assert.False(Shown("Crack 3"));
        TapThrough();
        Assert.True(Shown("Crack 3"));
        Assert.Equal("Brighten", Play.Get<Animator>("UI Camera").lastTrigger);
        // After the last crack and the Brighten trigger, touch stays off and no result is shown.
        Assert.False(Touch);
        Assert.False(Shown("Goal Canvas"));
    }

    [Fact]
    public void QuestionStageAnswersByViewRelabelsAndEnds()
    {
        Play.Start("Stage501");
        Play.Run("wait 0.5");
        TapThrough();
        Assert.Equal("「Did you sleep well?」", Text("Script Text"));
        // Touch is on during the question, so a drop answers it.
        Assert.True(Touch);
        // A drop into World4 answers the first question, and the Top view's label changes to TOP.
        Play.Run(Drop(4), "wait 1");
        Assert.StartsWith("> I see.", Text("Script Text"));
        Assert.Equal("TOP", Text("Top Viewport Text"));
        // Five taps, 2 s apart, reach the line that numbers the views 1, 2 and 3 with the
        // ui_accept_1 sound.
        for (int i = 0; i < 5; i++) Play.Run("click Script Overlay Panel", "wait 2");
        Assert.Equal("> One, two, three.", Text("Script Text").TrimEnd('_'));
        Assert.Equal(new[] { "1", "2", "3" }, new[] { "Top", "Left", "Front" }.Select(v => Text(v + " Viewport Text")));
        Assert.Equal("ui_accept_1", Play.Get<AudioSource>("Blinking ASRC").lastPlayed.name);
        TapThrough();
        Assert.Equal("「Choose a number.」", Text("Script Text"));
        // A drop into World3 answers the second question; the stage then ends like the others
        // after the last line and 1.5 s.
        Play.Run(Drop(3), "wait 1");
        Assert.Equal("> That is enough.", Text("Script Text").TrimEnd('_'));
        TapThrough();
        Assert.True(Play.Get<ScreenTouch>("Game Manager").isGameOver);
        Play.Run("wait 1.5");
        Assert.True(Shown("Goal Canvas"));
        Assert.True(Cleared("Stage501"));
    }

    // ---- rules ----

    // A target with an Image and a child Text, both on at start, blinked with a delay of 0.5 s.
    [Theory]
    [InlineData(true, 3, true)]
    [InlineData(true, 0, false)]  // turned on with no blinks, it stays hidden
    [InlineData(false, 3, false)]
    [InlineData(false, 0, true)]  // turned off with no blinks, it stays as it was
    public void BlinkEndStates(bool turnOn, int count, bool visibleAtEnd)
    {
        // Any scene with a StageManager on Game Manager will do; the target is built here so its
        // starting state is known.
        Play.Start("Stage104");
        var sm = Play.Get<StageManager>("Game Manager");
        var target = new GameObject("Target", typeof(RectTransform), typeof(Image));
        var child = new GameObject("Label", typeof(RectTransform), typeof(Text));
        child.transform.SetParent(target.transform, false);
        bool Visible() => target.GetComponent<Image>().enabled && child.GetComponent<Text>().enabled;
        // Both coroutines get the same arguments; only the direction and the count change between
        // cases.
        sm.StartCoroutine(turnOn ? sm.BlinkObjectAndTurnOn(9, target, 0.5f, count, 0.1f, 0.1f, null, false)
                                 : sm.BlinkObjectAndTurnOff(9, target, 0.5f, count, 0.1f, 0.1f, null, false));
        Play.Run("wait 0.3");
        // At 0.3 s, still inside the 0.5 s delay, the target to be turned on is already hidden and
        // the one to be turned off is still shown.
        Assert.Equal(!turnOn, Visible());
        // The Image and its child Text must always agree.
        Assert.Equal(target.GetComponent<Image>().enabled, child.GetComponent<Text>().enabled);
        // By 1.3 s every case has ended and holds its final state.
        Play.Run("wait 1");
        Assert.Equal(visibleAtEnd, Visible());
    }

    // Runs the call with Resources holding only the test's QA file, Scripts/ENG/QATest.
    static T WithQA<T>(string text, Func<T> call)
    {
        // A running scene is started first; the root is swapped only while call runs and is
        // restored in finally even when call throws.
        Play.Start("Stage501");
        string root = Resources.Root, dir = Directory.CreateTempSubdirectory("qa").FullName;
        Directory.CreateDirectory(Path.Combine(dir, "Scripts", "ENG"));
        File.WriteAllText(Path.Combine(dir, "Scripts", "ENG", "QATest.txt"), text);
        Resources.Root = dir;
        try { return call(); }
        finally { Resources.Root = root; }
    }

    /// <summary>
    /// Block 001 has two lines and three next numbers; 002 and 003 end with END.
    /// </summary>
    const string Tree = "SCRIPT 001\nFirst line.\nSecond line.\nGOTO 002/0030/004\nSCRIPT 002\nYes.\nEND\nSCRIPT 003\nNo.\nEND";

    [Fact]
    public void QAParseTakesBlocksInOrder()
    {
        // The manager is built inside WithQA and used after the root is restored, so the file must
        // be read during construction.
        var qa = WithQA(Tree, () => new MidnightQAManager("QATest"));
        QA first = qa.GetCurQA();
        Assert.Equal("001", first.scriptNum);
        Assert.False(first.isFinal);
        Assert.Equal(new[] { "First line.", "Second line." }, first.script);
        Assert.Equal(new[] { "002", "0030", "004" }, first.nextScriptNum);
        // Answer 1 picks "002", an END block, and that block becomes the current one.
        QA next = qa.GetNextQA(1);
        Assert.True(next.isFinal);
        Assert.Equal(new[] { "Yes." }, next.script);
        Assert.Same(next, qa.GetCurQA());
    }

    // Answers 1-3 pick a next number, cut to three characters; others and missing numbers throw.
    [Theory]
    [InlineData(2, "003", null)]               // "0030" is read as 003
    [InlineData(3, null, typeof(KeyNotFoundException))]
    [InlineData(4, null, typeof(IndexOutOfRangeException))]
    public void QAGetNextQA(int answer, string next, Type error)
    {
        var qa = WithQA(Tree, () => new MidnightQAManager("QATest"));
        // Answer 3 picks "004", which has no block; answer 4 asks for a fourth entry of a
        // three-entry list.
        if (error != null) Assert.Throws(error, () => qa.GetNextQA(answer));
        else Assert.Equal(next, qa.GetNextQA(answer).scriptNum);
    }

    [Theory]
    [InlineData("SCRIPT 001\nQ?\nGOTO 002/003/002\nSCRIPT 002\nA.\nEND\nSCRIPT 003\nB?\nGOTO 002/002/002", "The QA file is valid.")]
    [InlineData("SCRIPT 001\nQ?\nGOTO 002/003/002\nSCRIPT 002\nA.\nEND\nSCRIPT 003\nB?\nGOTO 002/002/001", "The QA file is NOT valid.")] // loops back to 001
    [InlineData("SCRIPT 001\nQ?\nGOTO 002/002\nSCRIPT 002\nA.\nEND", "The QA file is NOT valid.")]                                     // no third answer
    public void ValidateQAFollowsEveryPath(string file, string verdict)
    {
        var log = WithQA(file, () =>
        {
            var sm = Play.Get<MidnightStageManager>("Game Manager");
            sm.QAFileName = "QATest";
            // Only the log lines written by this ValidateQA call are kept, and the verdict is the
            // last of them.
            int from = StubHost.Log.Count;
            sm.ValidateQA();
            return StubHost.Log.Skip(from).ToList();
        });
        Assert.Equal(verdict, log.Last());
    }
}
