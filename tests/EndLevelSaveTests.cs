/*
 * Checks what finishing a level does to the save and to the screens that follow. Each test loads a
 * level through ExampleLevel and runs the mech into the exit, or fires the win events directly. It
 * then reads the end-level menu, the unlock screen and SavesLoader.data. NewStart resets StubHost
 * but keeps the persistent data path. Reading SavesLoader.data after it therefore shows what was
 * written to save.xml, not what was left in memory. Every test begins with StubHost.Reset, so each
 * starts from a fresh host.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EndLevelSaveTests
{
    /// <summary>
    /// Evaluated on each use, so it follows whatever persistent data path the host holds at that
    /// moment.
    /// </summary>
    static string SaveFile => Path.Combine(Application.persistentDataPath, "save.xml");

    // Runs right into the exit, then plays the win animation's events as the host does.
    static void RunToExitAndWin(ExampleLevel level)
    {
        level.HoldRun(1f);
        // The mech's _pause flag is the sign that the exit was reached; 1000 is the limit passed
        // to RunUntil, and the assert fails if it runs out first.
        Assert.True(StubHost.RunUntil(() => level.mech._pause, 1000));
        level.ReleaseRun();
        // WinBeginAnim and WinEndAnim are called by hand as animation events, half a second apart;
        // the last Frame lets the menu or unlock screen they trigger appear.
        level.win.WinBeginAnim();
        StubHost.RunFor(0.5f);
        level.win.WinEndAnim();
        StubHost.Frame();
    }

    // The game starts again on the same device: the save file stays.
    static void NewStart()
    {
        // Reset is expected to replace the persistent data path, so it is read first and put back;
        // otherwise the next SavesLoader.data would not find save.xml.
        string path = Application.persistentDataPath;
        StubHost.Reset();
        Application.persistentDataPath = path;
    }

    [Fact]
    public void FinishingTheFirstLevelByRunningOpensTheMenuAndSavesItsRecord()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(1, 1);
        RunToExitAndWin(level);

        Assert.True(level.endLevelMenu.gameObject.activeSelf);
        // The menu timer must equal the mech's formatted timer and must differ from the zero time,
        // so a menu showing an unset timer fails.
        Assert.Equal(HUDBehaviour.GetTimerFormat(level.mech.GetTimer()), level.endLevelMenu.currentTimer.text);
        Assert.NotEqual(HUDBehaviour.GetTimerFormat(0), level.endLevelMenu.currentTimer.text);
        Assert.True(File.Exists(SaveFile));
        // After a new start, the checks below read what was written to disk, not the live data of
        // the run.
        NewStart();
        var world = SavesLoader.data.worldArray[0];
        // Running straight to the exit collects the level's first mini TV, so the star count is 1;
        // only the next level is unlocked, not the one after.
        Assert.True(world.levelArray[0].miniTVunlocked[0]);
        Assert.Equal(1, world.levelArray[0].GetStarCount());
        Assert.True(world.levelArray[1].unlocked);
        Assert.False(world.levelArray[2].unlocked);
    }

    [Fact]
    public void ANewStartReadsTheSavedProgressAndWithoutASaveStartsFresh()
    {
        StubHost.Reset();
        // With no save file the data starts fresh: first world and its first level unlocked, the
        // first two outfits owned, and no power-up selected (-1 in both slots).
        var fresh = SavesLoader.data;
        Assert.True(fresh.worldArray[0].unlocked && fresh.worldArray[0].levelArray[0].unlocked);
        Assert.False(fresh.worldArray[1].unlocked || fresh.worldArray[0].levelArray[1].unlocked);
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 0 }, fresh.outfitUnlocked);
        Assert.Equal(new[] { -1, -1 }, fresh.powerUpSelected);

        // Level 23 is read back at worldArray[2].levelArray[3], so currentLevel holds world * 10 +
        // level with both zero-based; fresh.level is that level's record, and UnlockNextLevel
        // opens levelArray[4].
        fresh.currentLevel = 23;
        fresh.level.deathCount = 4;
        fresh.level.BIGTVunlocked[2] = true;
        fresh.outfit = 1;
        fresh.powerUpSelected[0] = 3;
        fresh.musicEnabled = false;
        fresh.ach_PLAYTIME = 12.5f;
        fresh.UnlockNextLevel();
        SavesLoader.Save();

        NewStart();
        var read = SavesLoader.data;
        // NotSame proves the data was rebuilt from the file rather than kept across the reset.
        Assert.NotSame(fresh, read);
        Assert.Equal(4, read.worldArray[2].levelArray[3].deathCount);
        Assert.True(read.worldArray[2].levelArray[3].BIGTVunlocked[2]);
        Assert.True(read.worldArray[2].levelArray[4].unlocked);
        Assert.Equal(1, read.outfit);
        Assert.Equal(new[] { 3, -1 }, read.powerUpSelected);
        Assert.False(read.musicEnabled);
        Assert.Equal(12.5f, read.ach_PLAYTIME);
    }

    [Fact]
    public void LastLevelOfAWorldShowsItsOutfitsOneTapAtATimeThenUnlocksTheNextWorld()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(7, 10);
        // Each description is its own index as text, so the text shown reveals which entry the
        // unlock screen picked.
        level.unlockScreen.unlockDescriptions = new[] { "0", "1", "2", "3", "4", "5", "6", "7" };
        RunToExitAndWin(level);

        // While outfits are shown, the menu and HUD stay hidden, yet outfits 6 and 7 are already
        // saved as unlocked and outfitNotif is set.
        Assert.False(level.endLevelMenu.gameObject.activeSelf);
        Assert.False(level.unlockScreen.hudGO.activeSelf);
        Assert.Equal("4", level.unlockScreen.unlockDescriptionText.text);
        Assert.Equal(1, SavesLoader.data.outfitUnlocked[6]);
        Assert.Equal(1, SavesLoader.data.outfitUnlocked[7]);
        Assert.True(SavesLoader.data.outfitNotif);

        // Each tap on the unlock button moves to the next outfit; the next world stays locked
        // until the last one has been tapped through.
        level.Tap(level.unlockButton.transform.position);
        Assert.Equal("5", level.unlockScreen.unlockDescriptionText.text);
        Assert.False(level.endLevelMenu.gameObject.activeSelf);
        Assert.False(SavesLoader.data.worldArray[7].unlocked);

        level.Tap(level.unlockButton.transform.position);
        // The tap after the last outfit opens the menu, restores the HUD, unlocks the next world
        // and its first level, and disables the button's collider so no further tap is taken.
        Assert.True(level.endLevelMenu.gameObject.activeSelf);
        Assert.True(level.unlockScreen.hudGO.activeSelf);
        Assert.True(SavesLoader.data.worldArray[7].unlocked);
        Assert.True(SavesLoader.data.worldArray[7].levelArray[0].unlocked);
        Assert.False(level.unlockButton.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void LastLevelOfAWorldWithNoOutfitOpensTheMenuAtOnce()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(3, 10);
        // WinEndAnim alone, without running the level, is enough: world 3's last level has no
        // outfit, so the menu opens at once and outfitUnlocked keeps its fresh values.
        level.win.WinEndAnim();

        Assert.True(level.endLevelMenu.gameObject.activeSelf);
        Assert.True(level.unlockScreen.hudGO.activeSelf);
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 0 }, SavesLoader.data.outfitUnlocked);
        Assert.True(SavesLoader.data.worldArray[3].unlocked);
        Assert.True(SavesLoader.data.worldArray[3].levelArray[0].unlocked);
    }
}
