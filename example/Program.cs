/*
 * Plays one level with no screen. It resets the engine and game statics, gives the save folder a
 * fixed empty location and builds the level through ExampleLevel. It then alternates scripted
 * input with StubHost runs that advance frames, printing the mech's position, state and counters
 * after each step. Each wait is either RunFor, which runs for a span of game time, or RunUntil,
 * which stops at a frame cap if its condition never comes true. The events the death and win
 * animations would send are called directly, and the last lines read back what SavesLoader holds.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: runs level 2 of world 1 (the first level blocks jumps until its tutorial zone)
/// with scripted touches, from its start to the end-level menu,
/// and prints what happened.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Reset must come first because it also clears persistentDataPath. Setting the path before
        // it would be undone.
        StubHost.Reset();
        // Deleting and recreating a fixed folder means every run starts with no save.xml left from
        // an earlier one.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "mech-example");
        if (Directory.Exists(Application.persistentDataPath))
            Directory.Delete(Application.persistentDataPath, true);
        Directory.CreateDirectory(Application.persistentDataPath);

        var level = ExampleLevel.Load(1, 2);
        var mech = level.mech;
        Console.WriteLine("Level " + Application.loadedLevelName + ", mech at " + mech.transform.position);

        level.HoldRun(1f);
        StubHost.RunFor(0.3f);
        Console.WriteLine("Run:   at " + mech.transform.position + ", state " + mech.moveController.mechState);
        level.Jump();
        StubHost.RunFor(0.1f);
        Console.WriteLine("Jump:  at " + mech.transform.position + ", state " + mech.moveController.mechState + ", " + mech.jumpController.jumpPhase);
        // At the host's default 0.02 s per frame, a cap of 500 frames is 10 s of game time. The
        // return value is not checked, so the next line prints whatever count was reached.
        StubHost.RunUntil(() => mech.miniTVCount > 0, 500);
        Console.WriteLine("TVs freed: " + mech.miniTVCount + " (HUD " + level.hud.miniTVScoreCount.textSprite.text + ")");
        level.ReleaseRun();
        StubHost.RunFor(0.2f);
        Console.WriteLine("Release: state " + mech.moveController.mechState);
        level.HoldRun(-1f);
        StubHost.RunUntil(() => mech.dead, 500);
        level.ReleaseRun();
        Console.WriteLine("Died on the spikes at " + mech.transform.position);

        level.respawn.Respawn(); // the death animation's event
        StubHost.RunUntil(() => !mech.dead, 500);
        StubHost.RunFor(0.5f);
        mech.startEffect.ShowMech();
        StubHost.RunUntil(() => mech.isGrounded(), 50); // it drops onto the floor
        Console.WriteLine("Respawned at " + mech.transform.position + ", landed " + mech.jumpController.jumpPhase + ", deaths " + SavesLoader.data.level.deathCount + " (HUD " + level.hud.deathCounterText.text + ")");

        level.HoldRun(1f);
        StubHost.RunUntil(() => mech._pause, 1000);
        level.ReleaseRun();
        Console.WriteLine("Exit reached: TVs freed " + mech.miniTVCount + ", deaths " + SavesLoader.data.level.deathCount);

        level.win.WinBeginAnim(); // the win animation's events
        StubHost.RunFor(1f);
        level.win.WinEndAnim();
        StubHost.Frame();
        Console.WriteLine("End-level menu shown: " + level.endLevelMenu.gameObject.activeSelf + ", time " + level.endLevelMenu.currentTimer.text);

        // The arrays are zero-based: worldArray[0] is world 1, levelArray[1] is the level just
        // played and levelArray[2] is the next one.
        var record = SavesLoader.data.worldArray[0];
        Console.WriteLine("Saved record of level 2: TVs " + string.Join(",", record.levelArray[1].miniTVunlocked) +
            ", stars " + record.levelArray[1].GetStarCount() + ", deaths " + record.levelArray[1].deathCount +
            "; level 3 unlocked: " + record.levelArray[2].unlocked);
        Console.WriteLine("Save file: " + Path.Combine(Application.persistentDataPath, "save.xml"));
    }
}
