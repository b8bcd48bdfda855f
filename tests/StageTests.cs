// Stage play in the player's Stage202 (NormalStageManager): the stage played through and the rules it rests on.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
    // Views are 520 px squares of 10 cells (52 px a cell), their cameras at rest: the screen point of (x, y) in a view's grid.
    static string Cell(int world, float x, float y) => string.Format(CultureInfo.InvariantCulture, "{0} {1}",
        (world % 2 == 1 ? 20 : 540) + 52 * x, (world <= 2 ? 960 : 440) + 52 * y);
    static string Drop(string item, int world, int x, int y) => $"drag {item} Slot 100 300 {Cell(world, x + 0.5f, y + 0.5f)}";
    static string Tap(int world, float x, float y) => $"touch {Cell(world, x, y)} {Cell(world, x, y)}";
    static string Text(string name) => Play.Get<Text>(name).text;
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 0.01f); Assert.Equal(expected.y, actual.y, 0.01f); Assert.Equal(expected.z, actual.z, 0.01f);
    }

    // Stage202 with its script tapped through: touch is on. The named objects, optional ones that the
    // scripts look up, are left out of the scene.
    internal static void Begin(params string[] missing)
    {
        Play.Start("Stage202", build: scene => { Scenes.Build(scene); foreach (string n in missing) Object.DestroyImmediate(Player.Find(n)); });
        Play.Run(Enumerable.Repeat(new[] { "click Script Overlay Panel", "wait 0.1" }, 4).SelectMany(c => c).ToArray());
        Assert.True(Play.Get<ScreenTouch>("Game Manager").isTouchEnabled);
    }

    [Fact]
    public void Stage202PlaysFromScriptToGoalPanel()
    {
        Play.Start("Stage202");
        Play.Run("wait 0.5");
        Assert.StartsWith("> Another m", Text("Script Text"));
        Assert.True(Text("Script Text").Length < 20);
        Assert.False(Play.Get<ScreenTouch>("Game Manager").isTouchEnabled);
        // Drags while the script types are refused, the second as the first.
        Play.Run(Drop("Rectangle Overall", 2, 3, 3), Drop("Rectangle Overall", 2, 3, 3));
        Assert.Equal("x3", Text("Rectangle Overall Slot/Item Count Text"));
        Play.Run("click Script Overlay Panel", "wait 0.1", "click Script Overlay Panel", "wait 3");
        Assert.Equal("> The top, the left and the front each ask for one square.", Text("Script Text"));
        Play.Run("click Script Overlay Panel", "wait 2.5");
        Assert.Equal("「One square in each view is all it takes.」", Text("Script Text"));

        // The stage file wants one default rectangle per view: World2 (3,3), World3 (5,2), World4 (2,6).
        Play.Run(Drop("Rectangle Overall", 2, 3, 3), Drop("Rectangle Overall", 3, 5, 2));
        Assert.Equal(new Vector3(3, 3, 0), Player.Find("World2/Rectangle Overall").transform.localPosition);
        Assert.False(Player.Find("Goal Canvas").activeSelf);
        Play.Run(Drop("Rectangle Overall", 4, 2, 6), "wait 1");
        Assert.True(Player.Find("Goal Canvas").activeInHierarchy);
        Assert.Matches(@"^0m \d+s$", Text("Clear Time Value Text"));
        Assert.Equal("3/9", Text("Used Item Value Text"));
        Assert.True(Player.Find("NEW_RECORD_TEXT").activeInHierarchy);
        StageInfo saved = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY).Single(s => s.GetStageName() == "Stage202");
        Assert.True(saved.GetIsCleared());
        Assert.Equal(3, saved.GetUsedItemNum());
    }

    [Fact]
    public void ShelfPieceLandsOnWholeCellsOrReturns()
    {
        Begin();
        Play.Run(Drop("Circle Overall", 3, 4, 6));
        Assert.Equal("x0", Text("Circle Overall Slot/Item Count Text"));
        Assert.Equal(0.25f, Play.Get<Image>("Circle Overall Slot").color.a, 0.001f);
        GameObject piece = Player.Find("World3/Circle Overall");
        Assert.Equal(LayerMask.NameToLayer("World3"), piece.layer);
        Assert.Equal(new Vector3(4, 6, 0), piece.transform.localPosition);

        // The empty slot plays the error clip and gives nothing.
        Play.Run(Drop("Circle Overall", 2, 1, 1));
        Assert.Equal("ui_error_4", Play.Get<AudioSource>("Circle Overall Slot").lastPlayed.name);
        Assert.Single(StubHost.Objects(), g => g.name == "Circle Overall");

        // Dropped in the top-left view or off the views, the piece goes and the count comes back.
        Play.Run(Drop("Diamond Overall", 1, 5, 5));
        Assert.Equal("x1", Text("Diamond Overall Slot/Item Count Text"));
        Play.Run("drag Diamond Overall Slot 100 300 100 100");
        Assert.Equal("x1", Text("Diamond Overall Slot/Item Count Text"));
        Assert.DoesNotContain(StubHost.Objects(), g => g.name == "Diamond Overall");
    }

    // A shelf emptied and filled again after Start counts the slots it holds now.
    [Fact]
    public void RefilledShelfCountsItsNewSlots()
    {
        Begin();
        var shelf = Play.Get<ItemShelf>("Item Shelf");
        GameObject slot = StubHost.MakePrefab(Object.Instantiate(Player.Find("Circle Overall Slot")));
        (slot.name, slot.GetComponent<ItemOnShelf>().itemCount) = ("Circle Overall Slot", 0);
        shelf.EmptyShelf();
        Assert.Equal(0, shelf.GetTotalItemNum());
        shelf.AddItemOnList(slot, 2);
        shelf.PutItemsOnShelf(Color.white);
        Play.Run("wait 0.1", Drop("Circle Overall", 2, 3, 3));
        Assert.Equal(2, shelf.GetTotalItemNum());
        Assert.Equal(1, shelf.GetUsedItemNum());
    }

    [Fact]
    public void PieceSelectsMovesResizesAndDeletes()
    {
        Begin();
        Play.Run(Drop("Rectangle Overall", 2, 3, 3), Tap(2, 4, 4));
        var piece = Play.Get<Item>("World2/Rectangle Overall");
        Assert.True(piece.isSelected);
        Assert.Same(piece.transform, Play.Get<ScreenTouch>("Game Manager").curSelectedItem);
        // The corner pivots, move and delete handles show on the UI camera; the edge pivots do not.
        Assert.True(new[] { "Pivot LT", "Pivot LB", "Pivot RT", "Pivot RB", "Move Handle", "Delete Handle" }.All(n => Play.Get<Image>(n).enabled));
        Assert.False(Play.Get<Image>("Pivot T").enabled);
        Near(new Vector3(813, 1233, 0), Player.Find("Pivot RT").transform.position);
        Assert.Equal(Quaternion.identity, Player.Find("Move Handle").transform.localRotation);

        var rt = piece.GetComponent<RectTransform>();
        Play.Run($"drag Pivot RT {Cell(2, 5.25f, 5.25f)} {Cell(2, 10.75f, 10.75f)}");
        Assert.Equal(new Vector2(6, 6), rt.sizeDelta);
        Play.Run($"drag Pivot RT {Cell(2, 9.25f, 9.25f)} {Cell(2, 3.75f, 3.75f)}");
        Assert.Equal(new Vector2(2, 2), rt.sizeDelta);

        // The move handle sits under the piece's middle; a drag of two cells moves it two cells.
        Play.Run($"drag Move Handle {Cell(2, 4.05f, 2.85f)} {Cell(2, 6.05f, 2.85f)}");
        Assert.Equal(new Vector3(5, 3, 0), piece.transform.localPosition);
        Assert.Equal("x2", Text("Rectangle Overall Slot/Item Count Text"));
        Play.Run("click Delete Handle");
        Assert.Equal("x3", Text("Rectangle Overall Slot/Item Count Text"));
        Assert.False(piece);
        Assert.False(Play.Get<Image>("Pivot RT").enabled);
    }

    // A point of the piece's largest size (6x6 cells) outside its smallest (2x2).
    [Theory]
    [InlineData("Rectangle Overall", 5.5f, 5.5f)]
    [InlineData("Circle Overall", 3f, 5.5f)]
    [InlineData("Diamond Overall", 3f, 5.5f)]
    [InlineData("Parallelogram Narrow L Overall", 0.5f, 5.2f)]
    [InlineData("Isosceles Triangle Up Overall", 3f, 5.5f)]
    [InlineData("Right Triangle LB Overall", 0.5f, 5f)]
    [InlineData("Rectangular Corner LB Overall", 0.5f, 5.5f)]
    public void EachShapeGrowsThroughFiveSizesWithItsCollider(string shape, float x, float y)
    {
        Begin();
        Play.Run(Drop(shape, 2, 1, 1), Tap(2, 1.7f, 1.7f));
        var piece = Play.Get<Item>("World2/" + shape);
        Assert.True(piece.isSelected);
        Vector3 far = piece.transform.TransformPoint(new Vector3(x, y));
        Assert.DoesNotContain(piece.GetComponents<Collider2D>(), c => c.OverlapPoint(far));
        Play.Run($"drag Pivot RT {Cell(2, 3.25f, 3.25f)} {Cell(2, 8.75f, 8.75f)}");
        Assert.Equal(new Vector2(6, 6), piece.GetComponent<RectTransform>().sizeDelta);
        Assert.Contains(piece.GetComponents<Collider2D>(), c => c.OverlapPoint(far));
        int parts = piece.ICCArray[4].ICBPArray.Cast<ItemComponentByPosition>().Sum(c => c.ICList.Count);
        Assert.Equal(parts, piece.transform.Cast<Transform>().Count(t => t.tag == "IC"));
    }

    // Parts a stage may go without: the close sound (the delete handle still returns the piece), the goal manager (a piece still loads).
    [Fact]
    public void PiecesWorkWithoutOptionalParts()
    {
        Begin("UI Close ASRC");
        Play.Run(Drop("Rectangle Overall", 2, 3, 3), Tap(2, 4, 4), "click Delete Handle");
        Assert.Equal("x3", Text("Rectangle Overall Slot/Item Count Text"));
        Object.DestroyImmediate(Play.Get<GoalManager>("Game Manager"));
        Play.Run(Drop("Circle Overall", 2, 3, 3));
        Assert.Contains(Player.Find("World2/Circle Overall").transform.Cast<Transform>(), t => t.tag == "IC");
        Assert.DoesNotContain(StubHost.Log, l => l.StartsWith("Exception"));
    }

    // An in-game guide of a single page shows Done at once, and Done closes it.
    [Fact]
    public void OnePageGuideShowsDoneAndCloses()
    {
        Begin();
        var go = new GameObject("One Page Guide");
        go.SetActive(false);
        var guide = go.AddComponent<GuidePanel>();
        guide.panelList = new List<GameObject> { Scenes.Ui("Page", go.transform) };
        GameObject B(string name) => Scenes.Ui(name, go.transform, typeof(Button));
        (guide.prevButton, guide.nextButton, guide.doneButton) = (B("Prev"), B("Next"), B("Done"));
        guide.prevASRC = guide.nextASRC = guide.doneASRC = go.AddComponent<AudioSource>();
        go.SetActive(true);
        Assert.False(guide.nextButton.activeSelf);
        Assert.True(guide.doneButton.activeSelf);
        guide.OnDoneButtonClicked();
        Assert.False(go.activeSelf);
        Assert.False(Play.Get<ScreenTouch>("Game Manager").isGuideOpened);
    }

    [Fact]
    public void RepeatedTapsCycleThroughAStack()
    {
        Begin();
        Play.Run(Drop("Rectangle Overall", 2, 3, 3), Drop("Circle Overall", 2, 3, 3));
        var selected = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Play.Run(Tap(2, 3.7f, 3.7f));
            selected.Add(Play.Get<ScreenTouch>("Game Manager").curSelectedItem.name);
        }
        Assert.Equal(new[] { "Rectangle Overall", "Circle Overall", "Rectangle Overall" }, selected);
        Assert.False(Play.Get<Item>("World2/Circle Overall").isSelected);
    }

    [Fact]
    public void CamerasPanZoomAndTurn()
    {
        Begin();
        Camera cam2 = Play.Get<Camera>("World2/Camera");
        Play.Run("touch 800 1220 900 1320");
        Assert.InRange(cam2.transform.localPosition.x, 3f, 4f);
        Play.Run("touch 800 1220 1100 1520");
        Near(new Vector3(1.5f, 1.5f, -10f), cam2.transform.localPosition);
        Play.Run("touch 700 1100 650 1050 900 1300 950 1350");
        Assert.InRange(cam2.orthographicSize, 3f, 4f);
        Play.Run("touch 700 1100 400 800 900 1300 1200 1600");
        Assert.Equal(2f, cam2.orthographicSize);

        // A drag in the top-left view turns its camera around Focus; the grid fades, the guide grid turns with it.
        Transform cam1 = Player.Find("World1/Camera").transform;
        var grid = Play.Get<SpriteRenderer>("World1 Grid");
        Assert.Equal(315f, cam1.eulerAngles.y, 0.5f);
        Assert.Equal(1f, grid.color.a);
        Play.Run("touch 200 1200 700 1200");
        Assert.Equal(12f, cam1.eulerAngles.y, 1f);
        Assert.True(grid.color.a < 1f);
        Near((Player.Find("Focus").transform.position - cam1.position).normalized, cam1.forward);
        Quaternion guide = Player.Find("Guide Grid").transform.localRotation, expected = Quaternion.Euler(-90f, 180f + cam1.localEulerAngles.y, 0f);
        Near(new Vector3(expected.x, expected.y, expected.z), new Vector3(guide.x, guide.y, guide.z));
    }

    [Fact]
    public void GoalCheckColoursAndSoundsEachView()
    {
        Begin();
        var gm = Play.Get<GoalManager>("Game Manager");
        Assert.Equal(gm.idleGridColor, Play.Get<SpriteRenderer>("World2/Grid").color);
        Play.Run(Drop("Rectangle Overall", 2, 3, 3));
        Assert.Equal(new[] { true, false, false }, gm.GetResultArray());
        Assert.Equal(gm.achievedGridColor, Play.Get<SpriteRenderer>("World2/Grid").color);
        Assert.Equal(gm.achievedItemColor, Play.Get<SpriteRenderer>("World2/Rectangle Overall/REFU").color);
        Assert.Equal(gm.achievedDirectionColor, Play.Get<SpriteRenderer>("Direction Top").color);
        Assert.Equal(gm.idleDirectionColor, Play.Get<SpriteRenderer>("Direction Left").color);
        Assert.Equal("ui_accept_1", Play.Get<AudioSource>("Goal Manager ASRC").lastPlayed.name);

        Play.Run(Tap(2, 4, 4), $"drag Move Handle {Cell(2, 4.05f, 2.85f)} {Cell(2, 5.05f, 2.85f)}");
        Assert.Equal(new[] { false, false, false }, gm.GetResultArray());
        Assert.Equal(gm.idleGridColor, Play.Get<SpriteRenderer>("World2/Grid").color);
        Assert.Equal(gm.idleDirectionColor, Play.Get<SpriteRenderer>("Direction Top").color);
        Assert.Equal("ui_error_4", Play.Get<AudioSource>("Goal Manager ASRC").lastPlayed.name);
    }

    [Fact]
    public void HiddenViewsCountAsMatched()
    {
        Begin();
        var vp = Play.Get<Viewport>("Game Manager");
        vp.enableWorld3 = vp.enableWorld4 = false;
        Play.Run(Drop("Rectangle Overall", 2, 3, 3), "wait 1");
        Assert.True(Play.Get<ScreenTouch>("Game Manager").isGameOver);
        Assert.True(Player.Find("Goal Canvas").activeInHierarchy);
    }

    // Stage202's goal for World2: REFU at (3,3) (3,4) (4,3) (4,4). Parts are "XXYY NAME" of one ITEM at the view's origin.
    [Theory]
    [InlineData(true, "0303 REFU,0304 REFU,0403 REFU,0404 REFU")]
    [InlineData(true, "0303 REFU,0303 REFU,0304 REFU,0403 REFU,0404 REFU")] // a goal part twice still matches
    [InlineData(false, "0303 REFU,0304 REFU,0403 REFU")]                     // a goal cell left empty
    [InlineData(false, "0303 REFU,0304 REFU,0403 REFU,0404 CILB")]           // another part in a goal cell
    [InlineData(false, "0303 REFU,0304 REFU,0403 REFU,0404 REFU,0404 CILB")] // an extra part in a goal cell
    [InlineData(false, "0303 REFU,0304 REFU,0403 REFU,0404 REFU,0505 REFU")] // a part where the goal has none
    public void GoalCheckComparesEachCellsParts(bool matched, string parts)
    {
        Begin();
        var item = new GameObject("Piece") { tag = "ITEM" };
        item.transform.SetParent(Player.Find("World2").transform, false);
        foreach (string p in parts.Split(','))
        {
            var part = new GameObject(p.Substring(5)) { tag = "IC" };
            part.transform.SetParent(item.transform, false);
            part.transform.localPosition = new Vector3(int.Parse(p.Substring(0, 2)), int.Parse(p.Substring(2, 2)));
        }
        Assert.Equal(matched, Play.Get<GoalManager>("Game Manager").CheckGoalAchievedByWorld(2, true));
    }

    // Runs the action with Resources read from a copy of the game's, with one file written over.
    static void WithResourceFile(string path, string text, System.Action action)
    {
        string root = Resources.Root, copy = Directory.CreateTempSubdirectory("res").FullName;
        foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(copy, Path.GetRelativePath(root, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        File.WriteAllText(Path.Combine(copy, path), text);
        Resources.Root = copy;
        try { action(); }
        finally { Resources.Root = root; }
    }

    [Theory]
    [InlineData("QUAD 1\n0502 CIRT\n", true)]
    [InlineData("SIZE 1\n0502 CIRT\n", false)] // wrong header
    public void StageFileFormat(string text, bool good)
    {
        WithResourceFile("Stages/Stage202.txt", text, () => Play.Start("Stage202"));
        var goal = Play.Get<GoalManager>("Game Manager").GoalICCArray;
        Assert.Equal(good, goal[1].ICBPArray[5, 2].ICList.Any(ic => ic.ItemComponentName == "CIRT"));
        Assert.Equal(!good, StubHost.Log.Any(l => l.StartsWith("Exception in GoalManager.Start: System.FormatException: Wrong format")));
    }

    [Theory]
    [InlineData("SIZE 2\n0102 DIFU\n", true)]
    [InlineData("QUAD 2\n0102 DIFU\n", false)] // wrong header
    public void ItemFileFormat(string text, bool good)
    {
        Begin();
        Play.Run(Drop("Rectangle Overall", 2, 0, 0));
        var piece = Play.Get<Item>("World2/Rectangle Overall");
        piece.InitializeItem();
        WithResourceFile("Items/Test.txt", text, () =>
        {
            if (good) piece.LoadFileAsItem("Test");
            else Assert.Throws<System.FormatException>(() => piece.LoadFileAsItem("Test"));
        });
        Assert.Equal(good, piece.ICCArray[1].ICBPArray[1, 2].ICList.Any(ic => ic.ItemComponentName == "DIFU"));
    }

    [Theory]
    [InlineData("One.\n[EVENT_START]\nTwo.\n[EVENT_END]", "> Two.")] // a marker on the last line ends the script
    [InlineData("One.\r\nTwo.\r\n", "「Two.」")]                       // CRLF and a closing newline: the last line is the hint
    public void ScriptFileFormat(string text, string last)
    {
        WithResourceFile("Scripts/ENG/Stage202.txt", text, () => Play.Start("Stage202"));
        Play.Run("click Script Overlay Panel", "wait 0.1", "click Script Overlay Panel", "wait 1", "click Script Overlay Panel", "wait 1");
        Assert.Equal(last, Text("Script Text").TrimEnd('_'));
        Assert.False(Player.Find("Script Overlay Panel").activeSelf);
        Assert.False(Play.Get<NormalStageManager>("Game Manager").onEvent);
        Assert.True(Play.Get<ScreenTouch>("Game Manager").isTouchEnabled);
    }

    [Fact]
    public void UITextFileEndingInANewline()
    {
        string file = Path.Combine(Resources.Root, "UIText/ENG/Basic_UI_Text.txt");
        WithResourceFile("UIText/ENG/Basic_UI_Text.txt", File.ReadAllText(file) + "\n", () => Play.Start("Stage202"));
        Assert.Equal("Day 2 - Stage 2", Text("STAGE_202_TITLE"));
        file = Path.Combine(Resources.Root, "UIText/ENG/Cloud_Noti.txt");
        WithResourceFile("UIText/ENG/Cloud_Noti.txt", File.ReadAllText(file) + "\n", () => CloudNotification.GetInstance().ChangeLocalization("ENG"));
        Assert.Equal("Could not save to the cloud.", CloudNotification.GetInstance().GetNotiString("UPDATE_CLOUD_FAILED"));
    }

    // A 2x2 piece at (x, y) of a 10x10 board: may the pivot's edge move by (dx, dy)?
    [Theory]
    [InlineData(PivotType.LB, 1, 1, -1, -1, true)]
    [InlineData(PivotType.LB, 0, 1, -1, -1, false)] // left edge off the board
    [InlineData(PivotType.RT, 7, 7, 1, 1, true)]    // right and top edges reach 10
    [InlineData(PivotType.RT, 8, 7, 1, 1, false)]
    [InlineData(PivotType.RT, 0, 0, -1, -1, true)]  // shrinking keeps one cell
    [InlineData(PivotType.LT, 1, 8, -1, 1, false)]  // top edge off the board
    [InlineData(PivotType.RB, 7, 0, 1, -1, false)]  // bottom edge off the board
    [InlineData(PivotType.L, 9, 0, 1, 0, false)]    // left edge past the last column
    [InlineData(PivotType.T, 0, 7, 0, 1, true)]
    public void ResizeCheckKeepsEdgesOnTheBoard(PivotType type, int x, int y, int dx, int dy, bool allowed)
    {
        Begin();
        Play.Run(Drop("Rectangle Overall", 2, 0, 0));
        var piece = Play.Get<Item>("World2/Rectangle Overall");
        piece.transform.localPosition = new Vector3(x, y);
        Assert.Equal(allowed, piece.CheckResizeItemAvailable(dx, dy, type));
    }
}
