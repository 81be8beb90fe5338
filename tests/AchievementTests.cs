/*
 * Checks which achievement ids reach Social.reportedProgress after a level win, a run of deaths,
 * counter checks and outfit unlocks. Each test starts with StubHost.Reset and clears the report
 * list between phases, so each assertion sees only the reports of its own step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// Keys only, in the order they were reported; the ordered Assert.Equal checks below depend on
    /// that order.
    /// </summary>
    static List<string> Reported() => Social.reportedProgress.Select(p => p.Key).ToList();

    [Fact]
    public void FinishingALevelReportsTheTVAndLevelScriptAchievements()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(1, 2);
        ExampleLevel.MiniTV("BigTV", new Vector3(28, 1, 0), 2, 1);
        // An EndLevelUnlockAch in the scene joins the win path, so its unlock is reported
        // alongside the TV ones when WinEndAnim runs.
        new GameObject("LevelAch").AddComponent<EndLevelUnlockAch>().achID = 37;
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => level.mech._pause, 1000));
        level.ReleaseRun();
        level.win.WinEndAnim();

        var ids = Reported();
        Assert.Contains(AchievementGPID.achievement_immortal, ids);
        Assert.Contains(AchievementGPID.achievement_rescue_worker, ids);
        Assert.Contains(AchievementGPID.achievement_hero, ids);
        Assert.DoesNotContain(AchievementGPID.achievement_collector, ids);
        Assert.DoesNotContain(AchievementGPID.achievement_superhero, ids);
        // Every report here is a full unlock with progress 100.
        Assert.All(Social.reportedProgress, p => Assert.Equal(100, p.Value));
    }

    [Fact]
    public void TheTenthDeathInARowReportsAchievement27()
    {
        StubHost.Reset();
        var level = ExampleLevel.Load(1, 2);
        // Reports are cleared on each pass, so victim must be reported again on every death, while
        // tenacious shows up only on pass 10.
        for (int i = 1; i <= 10; i++)
        {
            Social.reportedProgress.Clear();
            level.mech.Kill();
            level.respawn.Respawn();
            Assert.True(StubHost.RunUntil(() => !level.mech.dead, 200));
            Assert.Contains(AchievementGPID.achievement_victim, Reported());
            Assert.Equal(i == 10, Reported().Contains(AchievementGPID.achievement_tenacious));
        }
        Assert.DoesNotContain(AchievementGPID.achievement_resistant, Reported());
    }

    [Fact]
    public void CountersUnlockEachThresholdTheyReach()
    {
        StubHost.Reset();
        var data = SavesLoader.data;
        // At 99, rescue_worker is already reached but collector is not; the second phase shows
        // that 100 is collector's threshold.
        data.ach_MINITVCOUNT = 99;
        data.ach_PLAYTIME = 3600f;
        AchievementsManager.Instance.CheckMiniTVAch();
        AchievementsManager.Instance.CheckPlayTimeAch();
        AchievementsManager.Instance.CheckAllLevelClear();
        Assert.Equal(new[] { AchievementGPID.achievement_rescue_worker, AchievementGPID.achievement_tireless }, Reported());

        Social.reportedProgress.Clear();
        data.ach_MINITVCOUNT = 100;
        foreach (var world in data.worldArray)
            foreach (var record in world.levelArray)
                record.unlocked = true;
        // A check reports every threshold already reached, not only new ones, so rescue_worker is
        // reported again.
        AchievementsManager.Instance.CheckMiniTVAch();
        AchievementsManager.Instance.CheckAllLevelClear();
        Assert.Equal(new[] { AchievementGPID.achievement_rescue_worker, AchievementGPID.achievement_collector, AchievementGPID.achievement_conquerant }, Reported());
    }

    [Fact]
    public void OutfitsReportTheirIdAndANumberWithNoIdReportsNothing()
    {
        StubHost.Reset();
        AchievementsManager.Instance.OutfitAchievement(3);
        Assert.Equal(new[] { AchievementGPID.achievement_datemechbayo }, Reported());

        Social.reportedProgress.Clear();
        // Neither 44 nor -1 leads to a report.
        AchievementsManager.Instance.UnLockAchievement(44, 100);
        AchievementsManager.Instance.UnLockAchievement(-1, 100);
        Assert.Empty(Social.reportedProgress);
    }
}
