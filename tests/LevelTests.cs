/*
 * Runs level 1-02 end to end. The mech runs right to collect the mini TV, then runs left to die,
 * respawns, and runs right into the exit while the win events are fired. The test then checks the
 * end-level menu, the save file text and SavesLoader.data. These must show the death count, the
 * mini TV and the next level unlocked.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The game's state is static, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    [Fact]
    public void ExampleLevelRunsFromStartToEndLevelMenuAndSavesTheRecord()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(1, 2);
        var mech = level.mech;

        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.miniTVCount == 1, 500));
        level.ReleaseRun();
        level.HoldRun(-1f);
        Assert.True(StubHost.RunUntil(() => mech.dead, 500));
        level.ReleaseRun();
        level.respawn.Respawn();
        Assert.True(StubHost.RunUntil(() => !mech.dead, 500));
        StubHost.RunFor(0.5f);
        mech.startEffect.ShowMech();
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech._pause, 1000));
        level.ReleaseRun();
        level.win.WinBeginAnim();
        StubHost.RunFor(1f);
        level.win.WinEndAnim();
        StubHost.Frame();

        Assert.True(level.endLevelMenu.gameObject.activeSelf);
        // The menu timer must match the HUD timer text as it stood when the level was won.
        Assert.Equal(level.hud.timerText.text, level.endLevelMenu.currentTimer.text);
        string save = File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.xml"));
        // The raw XML is read as well as the data, so the death count is known to be on disk.
        Assert.Contains("<deathCount>1</deathCount>", save);
        var world = SavesLoader.data.worldArray[0];
        Assert.True(world.levelArray[1].miniTVunlocked[0]);
        Assert.Equal(1, world.levelArray[1].deathCount);
        Assert.True(world.levelArray[2].unlocked);
    }
}
