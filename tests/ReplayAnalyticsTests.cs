/*
 * Covers ReplayKit recording, analytics events, control recording and replay, the scripted
 * AutoController, screenshots and the terrain brush preview, each on a level or object built for
 * the test with the stub host stepping frames. LoadReplayKit adds the record buttons and manager
 * to a loaded level, and DieAndRespawn kills the mech and waits for it to return. InFolder and Run
 * serve the recorder test. InFolder points the working directory at a temporary folder with an
 * Assets subfolder, so relative-path files land there. Run samples the mech's position each frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ReplayAnalyticsTests
{
    /// <summary>
    /// Where the 16:9 record button sits on the HUD.
    /// </summary>
    static readonly Vector3 recordPos = new Vector3(1004, 2, 0);

    // The level with its two record buttons (16:9 on the HUD, 4:3 inactive) and the ReplayKit manager.
    static ReplayKitManager LoadReplayKit(ExampleLevel level)
    {
        var go = new GameObject("ReplayKit");
        // Inactive until both buttons and the mech are assigned.
        go.SetActive(false);
        var rk = go.AddComponent<ReplayKitManager>();
        rk.mechController = level.mech;
        rk.recordButton169 = new GameObject("Record169").AddComponent<BoxCollider>();
        rk.recordButton169.transform.position = recordPos;
        rk.recordButton169.gameObject.AddComponent<SpriteRenderer>();
        rk.recordButton43 = new GameObject("Record43").AddComponent<BoxCollider>();
        rk.recordButton43.gameObject.SetActive(false);
        // The pause and record buttons go into the mech's cancelingGameObjects.
        level.mech.multiTouchControl.cancelingGameObjects = new[] { level.pauseButton, rk.recordButton169.gameObject };
        go.SetActive(true);
        StubHost.Frame();
        return rk;
    }

    static void DieAndRespawn(ExampleLevel level)
    {
        // Respawn is called right after Kill; the wait allows 100 frames for dead to clear, then
        // one more frame runs.
        level.mech.Kill();
        level.respawn.Respawn();
        Assert.True(StubHost.RunUntil(() => !level.mech.dead, 100));
        StubHost.Frame();
    }

    [Fact]
    public void RecordButtonStartsARecordingAndADeathShowsThePreview()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(1, 2);
        // Availability is set before LoadReplayKit so the manager sees it when it wakes; the next
        // test leaves it unset.
        UnityReplayKit.Instance.IsReplayKitAvailable = true;
        int started = 0, previews = 0;
        UnityReplayKit.Instance.Started += () => started++;
        UnityReplayKit.Instance.PreviewCompleted += () => previews++;
        var rk = LoadReplayKit(level);
        var button = rk.recordButton169.GetComponent<Renderer>();
        Assert.True(button.enabled);
        // The tap starts exactly one recording and hides the button.
        level.Tap(recordPos);
        Assert.Equal(1, started);
        Assert.False(button.enabled);
        // A death while recording shows one preview and pauses; unpausing brings the button back,
        // and it hides again within 5.1 s.
        DieAndRespawn(level);
        Assert.Equal(1, previews);
        Assert.True(level.mech.pause);
        level.Tap(level.pauseButton.transform.position);
        Assert.False(level.mech.pause);
        Assert.True(button.enabled);
        StubHost.RunFor(5.1f);
        Assert.False(button.enabled);
    }

    [Fact]
    public void WithoutTheRecorderButtonsHideAndNothingIsSubscribed()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(1, 2);
        var rk = LoadReplayKit(level);
        Assert.False(rk.recordButton169.GetComponent<Renderer>().enabled);
        level.Tap(recordPos);
        DieAndRespawn(level);
        Assert.False(level.mech.pause);
        Assert.False(rk.recordButton169.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void LevelStartAndFinishAreLoggedWithTheLevelNumber()
    {
        StubHost.Reset();
        var ga = new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>();
        // Kept across the level load so its loggedEvents list survives.
        Object.DontDestroyOnLoad(ga);
        // Level 1-05 should log the label Start level 1-05 with value 105.
        var level = ExampleLevel.Load(1, 5);
        level.mech.gameObject.AddComponent<GoogleAnalyticsMech>();
        StubHost.Frame();
        Assert.Single(ga.loggedEvents);
        var e = ga.loggedEvents[0];
        Assert.Equal(("Level", "Start", "Start level 1-05", 105L), (e.GetEventCategory(), e.GetEventAction(), e.GetEventLabel(), e.GetEventValue()));
        int ends = 0;
        level.mech.OnEndLevel += () => ends++;
        level.HoldRun(1f);
        // Runs until OnEndLevel fires, up to 1000 frames; TriggerWin then adds one Finish event
        // with the same value 105.
        Assert.True(StubHost.RunUntil(() => ends > 0, 1000));
        level.ReleaseRun();
        level.mech.TriggerWin(level.exit.transform);
        Assert.Equal(2, ga.loggedEvents.Count);
        Assert.Equal(("Finish", 105L), (ga.loggedEvents[1].GetEventAction(), ga.loggedEvents[1].GetEventValue()));
    }

    // Runs body with the working directory in a fresh folder (the editor's project folder).
    static void InFolder(System.Action<string> body)
    {
        string old = Directory.GetCurrentDirectory();
        // A new temporary folder per call; the previous directory is restored in finally even if
        // body throws.
        string dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(dir, "Assets"));
        Directory.SetCurrentDirectory(dir);
        try { body(dir); }
        finally { Directory.SetCurrentDirectory(old); }
    }

    // The run's positions, each kept once (the replay holds a line until its delta has passed).
    static List<Vector3> Run(MechController mech, int frames)
    {
        var list = new List<Vector3>();
        for (int i = 0; i < frames; i++)
        {
            StubHost.Frame();
            // Consecutive equal positions collapse into one entry; a position reached again after
            // a change is added again.
            if (list.Count == 0 || list[list.Count - 1] != mech.transform.position)
                list.Add(mech.transform.position);
        }
        return list;
    }

    [Fact]
    public void RecordedRunReplaysTheSamePositions()
    {
        InFolder(dir =>
        {
            StubHost.Reset();
            var level = ExampleLevel.Load(1, 2);
            // In record mode the recorder writes Assets/RecordData.txt, relative to the folder
            // InFolder set up.
            var recorder = level.mech.gameObject.AddComponent<ControlRecorder>();
            recorder.mech = level.mech;
            level.HoldRun(1f);
            var recorded = Run(level.mech, 30);
            // The recorder is destroyed and a frame stepped before the file is read.
            Object.Destroy(recorder);
            StubHost.Frame();

            StubHost.Reset();
            level = ExampleLevel.Load(1, 2);
            var player = level.mech.gameObject.AddComponent<ControlRecorder>();
            player.mech = level.mech;
            player.recordMode = false;
            // The second load replays that file as a TextAsset with recordMode off.
            player.moves = new TextAsset(File.ReadAllText(Path.Combine(dir, "Assets/RecordData.txt")));
            // The replay runs past the recording's last line and stops there, reporting nothing.
            var error = System.Console.Error;
            var reported = new StringWriter();
            // Standard error is captured so the test can require nothing was written, and restored
            // in finally.
            System.Console.SetError(reported);
            List<Vector3> replayed;
            // 80 frames against 30 recorded runs the replay past its end.
            try { replayed = Run(level.mech, 80); }
            finally { System.Console.SetError(error); }
            Assert.Equal("", reported.ToString());
            Assert.False(level.mech.moveController.enabled);
            // Only the first recorded.Count positions are compared; afterwards the move controller
            // must be disabled.
            Assert.Equal(recorded, replayed.GetRange(0, recorded.Count));
        });
    }

    [Fact]
    public void AutoControllerDrivesTheMechThenLoadsItsNextScene()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(1, 2);
        bool built = false;
        // The builder only sets a flag, so the test sees when 1-03 is actually built.
        StubHost.sceneBuilders["1-03"] = () => built = true;
        var auto = new GameObject("Auto").AddComponent<AutoController>();
        auto.mech = level.mech;
        auto.blackScreen = new GameObject("Black").AddComponent<SpriteRenderer>();
        auto.sceneToLoad = "1-03";
        // Right for 1 s, then a step with duration -0.5 and no axis, then left for 0.5 s.
        auto.actionTab = new[]
        {
            new AutoController.mechanicAction { horizontalAxis = 1, duration = 1 },
            new AutoController.mechanicAction { duration = -0.5f },
            new AutoController.mechanicAction { horizontalAxis = -1, duration = 0.5f },
        };
        StubHost.RunFor(1f);
        float x = level.mech.transform.position.x;
        Assert.True(x > 5f);
        // After 1 s the mech is past x = 5; it must then come back more than one unit left before
        // 1-03 is built.
        Assert.True(StubHost.RunUntil(() => level.mech.transform.position.x < x - 1f, 100));
        Assert.False(built);
        Assert.True(StubHost.RunUntil(() => built, 500));
        Assert.Equal("1-03", Application.loadedLevelName);
    }

    [Fact]
    public void CheeseWritesAScreenshotPerVPress()
    {
        InFolder(dir =>
        {
            StubHost.Reset();
            var cheese = new GameObject("Cheese").AddComponent<Cheese>();
            cheese.levelName = "1-02";
            // Each press holds V for two frames and releases for one; two presses yield 1-02_0.png
            // and 1-02_1.png.
            for (int i = 0; i < 2; i++)
            {
                Input.SetKey(KeyCode.V, true);
                StubHost.Frames(2);
                Input.SetKey(KeyCode.V, false);
                StubHost.Frame();
            }
            Assert.Equal(new[] { "1-02_0.png", "1-02_1.png" }, Directory.GetFiles(dir).Select(Path.GetFileName).Order());
        });
    }

    [Fact]
    public void BrushPaintsOneTilePer25CellsWithItsMesh()
    {
        StubHost.Reset();
        var brush = new GameObject("Brush").AddComponent<BrushPaintingPreview>();
        var editor = brush.gameObject.AddComponent<MechanicInfantryTerrainEditor>();
        (editor.fullImageSizeH, editor.fullImageSizeV, brush.terrainEditor) = (100, 50, editor);
        brush.AddPoint(10, 10);
        // Points at x 10 and 60 fall in 25-cell tiles 0 and 2, hence two tiles.
        brush.AddPoint(60, 10);
        brush.RefreshMesh(new Material(Shader.Find("Sprites/Default")));
        var tiles = brush.GetComponentsInChildren<BrushPreviewMesh>();
        Assert.Equal(2, tiles.Length);
        var mesh = tiles[1].meshFilter.sharedMesh;
        // The second tile's first vertex is the point less half a cell, (59.5, 9.5); its uv is
        // 60/100 by 10/50, giving (0.6, 0.2).
        Assert.Equal((new Vector3(59.5f, 9.5f, 0), new Vector2(0.6f, 0.2f)), (mesh.vertices[0], mesh.uv[0]));
        var squares = new MechanicInfantryTerrainEditor.GenerateSquares();
        // A square from x 2 to 5 and y 0 to 1 gives a box 3 wide and 1 high.
        squares.squareList.Add(new MechanicInfantryTerrainEditor.mySquare { xmin = 2, xmax = 5, ymin = 0, ymax = 1 });
        brush.GenerateColliders(squares);
        // includeInactive is true, so the collider is found even on an inactive object.
        var box = brush.GetComponentInChildren<BoxCollider>(true);
        Assert.Equal((new Vector3(3, 0, 0), new Vector3(3, 1, 1)), (box.transform.position, box.size));
        // Removing the second point and refreshing leaves one tile.
        brush.RemovePoint(60, 10);
        brush.RefreshMesh(null);
        Assert.Single(brush.GetComponentsInChildren<BrushPreviewMesh>());
    }
}
