/*
 * Checks death and respawn, TV pickups and their HUD counts, the TV generator, the grab mode,
 * shield charges and the pause menu on level 1-2. Level gives each test a reset level. Playing
 * looks up the AudioSource on the object named "Sound " plus the sound's name.
 * DieOnSpikesAndRespawn runs left until the mech dies, respawns it and fires ShowMech so the mech
 * is shown again.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DeathTvPauseTests
{
    static ExampleLevel Level()
    {
        StubHost.Reset();
        return ExampleLevel.Load(1, 2);
    }

    static bool Playing(string sound)
    {
        // GameObject.Find returns null when no such object exists, so a missing sound makes the
        // test fail with an exception.
        return GameObject.Find("Sound " + sound).GetComponent<AudioSource>().isPlaying;
    }

    static void DieOnSpikesAndRespawn(ExampleLevel level)
    {
        level.HoldRun(-1f);
        Assert.True(StubHost.RunUntil(() => level.mech.dead, 1000));
        level.ReleaseRun();
        level.respawn.Respawn();
        Assert.True(StubHost.RunUntil(() => !level.mech.dead, 500));
        level.mech.startEffect.ShowMech();
    }

    [Fact]
    public void DyingOnSpikesAndRespawningPutsTheMechBackAndSavesTheDeathCount()
    {
        var level = Level();
        var mech = level.mech;
        int preDeaths = 0, deaths = 0;
        // The pre-death event fires at the kill; the death event waits until the respawn has
        // brought the mech back.
        mech.OnPreDeathEvent += () => preDeaths++;
        mech.OnDeathEvent += () => deaths++;

        level.HoldRun(-1f);
        Assert.True(StubHost.RunUntil(() => mech.dead, 500));
        level.ReleaseRun();
        Assert.Equal(1, preDeaths);
        Assert.True(mech.mechAnimator.GetBool("Death"));
        Assert.True(Playing("mech_death"));
        Assert.NotNull(Object.FindObjectOfType<ShakeEffect>());
        // Dying while running left leaves the mech facing left; the respawn turns it right again.
        Assert.False(mech.moveController.isRight);

        level.respawn.Respawn();
        StubHost.Frames(3);
        // The respawn begins with the black screen, before the death event has fired.
        Assert.True(mech.blackScreen.enabled);
        Assert.Equal(0, deaths);
        Assert.True(StubHost.RunUntil(() => !mech.dead, 500));

        Assert.Equal(new Vector3(0, 1.2f, 0), mech.transform.position);
        mech.startEffect.ShowMech(); // the start effect's animation event
        Assert.True(StubHost.RunUntil(() => mech.isGrounded(), 100));
        Assert.Equal(JumpController.JumpPhase.ReadyJump, mech.jumpController.jumpPhase);
        Assert.True(mech.moveController.isRight);
        Assert.Equal(1, deaths);
        // The death count is already in the saved data and has been written to save.xml under
        // persistentDataPath.
        Assert.Equal(1, SavesLoader.data.level.deathCount);
        Assert.Contains("<deathCount>1</deathCount>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.xml")));
        StubHost.Frame();
        // The HUD shows the new count one frame later, with the counter visible.
        Assert.Equal("1", level.hud.deathCounterText.text);
        Assert.True(level.hud.deathCounterText.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void FreedMiniAndBigTVsAreCountedOnTheHudAndFollowersTrailTheMechInAChain()
    {
        var level = Level();
        var mech = level.mech;
        var big = ExampleLevel.MiniTV("Big", new Vector3(6, 1, 0), 3, 1);
        big.follow = true;
        var second = ExampleLevel.MiniTV("Big2", new Vector3(12, 1, 0), 3, 2);
        second.follow = true;

        level.HoldRun(1f);
        // Running right collects the level's own mini TV; by then both followed big TVs, at x 6
        // and x 12, have been freed.
        Assert.True(StubHost.RunUntil(() => mech.miniTVCount == 1, 500));
        StubHost.Frame();

        Assert.Equal(2, mech.bigTVCount);
        Assert.Equal("1", level.hud.miniTVScoreCount.textSprite.text);
        Assert.Equal("2", level.hud.bigTVScoreCount.textSprite.text);
        Assert.True(Playing("miniTV_free"));
        Assert.True(Playing("bigTV_free2"));
        var collect = level.tv.collectEffect;
        // The collect effect is detached from the collected TV and plays while that TV's sprite is
        // hidden.
        Assert.True(collect.enabled && collect.spriteR.enabled && collect.collectAnimator.GetBool("CollectEffect"));
        Assert.Null(collect.transform.parent);
        Assert.False(level.tv.anim.spriteR.enabled);
        Assert.True(big.anim.spriteR.enabled);
        // Followers form a chain: the first stays 1.5 from the mech's sprite, and the second stays
        // 1.5 from the first and further left.
        Assert.Equal(1.5f, Vector3.Distance(big.transform.position, mech.mechAnimator.transform.position), 2);
        Assert.Equal(1.5f, Vector3.Distance(second.transform.position, big.transform.position), 2);
        Assert.True(big.transform.position.x > 15 && second.transform.position.x < big.transform.position.x);
    }

    [Fact]
    public void AGeneratedTVFliesUpToItsPointThenRunsTheCallbackAndIsGone()
    {
        Level();
        var generator = new GameObject("Generator").AddComponent<MiniTVGenerator>();
        generator.source = generator.transform;
        generator.tvSprite = new GameObject("SentTV");
        generator.moveSpeed = 10;
        generator.spread = 0;
        int calls = 0;
        generator.SendTV(new Vector3(3, 4, 0), () => calls++);
        // The callback runs once, when the TV reaches (3, 4, 0); a frame later the clone no longer
        // exists.
        Assert.True(StubHost.RunUntil(() => calls == 1, 100));
        StubHost.Frame();
        Assert.Null(GameObject.Find("SentTV(Clone)"));
    }

    [Fact]
    public void DeathClearsTheTVCountsAndPutsTheTVsBackToFree()
    {
        var level = Level();
        var mech = level.mech;
        var big = ExampleLevel.MiniTV("Big", new Vector3(6, 1, 0), 3, 1);
        big.follow = true;
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.miniTVCount == 1, 500));
        level.ReleaseRun();

        DieOnSpikesAndRespawn(level);

        Assert.Equal(0, mech.miniTVCount);
        Assert.Equal(0, mech.bigTVCount);
        Assert.Empty(mech.miniTVIndexUnlockedList);
        Assert.Empty(mech.bigTVIndexUnlockedList);
        Assert.Equal("0", level.hud.miniTVScoreCount.textSprite.text);
        Assert.Equal("0", level.hud.bigTVScoreCount.textSprite.text);
        // The followed big TV is back at its spawn point and the level TV is visible again, so
        // both can be collected anew.
        Assert.Equal(new Vector3(6, 1, 0), big.transform.position);
        Assert.True(level.tv.anim.spriteR.enabled);
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.miniTVCount == 1 && mech.bigTVCount == 1, 500));
    }

    [Fact]
    public void GhostTVsCountOnTheHudButAreNeverSaved()
    {
        var level = Level();
        var mech = level.mech;
        ExampleLevel.MiniTV("GhostMini", new Vector3(8, 1, 0), 1, 1).ghostMode = true;
        ExampleLevel.MiniTV("GhostBig", new Vector3(14, 1, 0), 3, 2).ghostMode = true;

        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech._pause, 1000));
        level.ReleaseRun();
        // The HUD counts ghosts: 2 minis (the level's own and the ghost) and the ghost big TV.
        Assert.Equal("2", level.hud.miniTVScoreCount.textSprite.text);
        Assert.Equal("1", level.hud.bigTVScoreCount.textSprite.text);
        level.win.WinBeginAnim();
        // Both win animation events run, in order, before the save record is read.
        StubHost.RunFor(1f);
        level.win.WinEndAnim();
        StubHost.Frame();

        // World 0, level index 1 is level 1-2: only the first mini slot is saved, no big slot is,
        // and the counters hold only the one non-ghost TV.
        var record = SavesLoader.data.worldArray[0].levelArray[1];
        Assert.Equal(new[] { true, false, false }, record.miniTVunlocked);
        Assert.DoesNotContain(true, record.BIGTVunlocked);
        Assert.Equal(1, SavesLoader.data.ach_MINITVCOUNT);
        Assert.Equal(0, SavesLoader.data.ach_BIGTVCOUNT);
    }

    [Fact]
    public void TvGrabPullsTheTVsToTheMechOnlyWhileOn()
    {
        var level = Level();
        var mech = level.mech;
        var tv = ExampleLevel.MiniTV("Near", new Vector3(6, 1, 0));
        StubHost.Frames(5);
        // Without the grab mode, the TV stays put.
        Assert.Equal(6f, tv.transform.position.x);

        mech.AimantModeOn();
        StubHost.Frames(5);
        float pulled = tv.transform.position.x;
        Assert.True(pulled < 6f);
        mech.AimantModeOff();
        StubHost.Frames(5);
        // Turning the mode off stops the pull; the TV stays where it was pulled to.
        Assert.Equal(pulled, tv.transform.position.x);

        mech.AimantModeOn();
        Assert.True(StubHost.RunUntil(() => mech.miniTVCount == 1, 200));
    }

    [Fact]
    public void AShieldChargeTakesOneHitAndGivesTwoSecondsOfInvincibility()
    {
        var level = Level();
        var mech = level.mech;
        mech.killPreventCount = 2;
        // At x -6 the mech is on a hazard, so the first charge is spent at once and two seconds of
        // invincibility begin.
        mech.transform.position = new Vector3(-6, 1, 0);
        StubHost.Frames(3);
        Assert.Equal(1, mech.killPreventCount);
        Assert.True(mech.invincible);

        StubHost.RunFor(1.8f);
        Assert.Equal(1, mech.killPreventCount);
        Assert.False(mech.dead);
        // Just after 2 seconds the invincibility ends and the second charge is spent, which starts
        // another 2 seconds.
        Assert.True(StubHost.RunUntil(() => mech.killPreventCount == 0, 20));
        Assert.False(mech.dead);
        StubHost.RunFor(1.8f);
        Assert.False(mech.dead);
        // With no charge left, the next hit after that window kills.
        Assert.True(StubHost.RunUntil(() => mech.dead, 20));
    }

    [Fact]
    public void ReleasingThePauseButtonFreezesTheLevelAndResumeBringsBackTheVelocity()
    {
        var level = Level();
        var mech = level.mech;
        var body = mech.GetComponent<Rigidbody>();
        var deathText = level.hud.deathCounterText.GetComponent<Renderer>();
        // Waits for the death counter to hide, so that the pause showing it can be seen.
        Assert.True(StubHost.RunUntil(() => !deathText.enabled, 500));
        level.HoldRun(1f);
        StubHost.RunFor(0.5f);
        Vector3 velocity = body.velocity;
        Assert.True(velocity.x > 0 && Playing("mech_walk"));

        level.Tap(level.pauseButton.transform.position);
        Assert.True(mech.pause);
        Vector3 position = mech.transform.position;
        StubHost.RunFor(0.5f);
        Assert.Equal(position, mech.transform.position);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.False(body.useGravity);
        Assert.True(mech.pauseMenu.enabled && mech.pauseMenu.backgroundSprites[0].enabled && mech.pauseMenu.pauseFX.isPlaying);
        Assert.Equal(Vector3.zero, mech.pauseMenu.screen.transform.localPosition);
        Assert.False(Playing("mech_walk"));
        Assert.True(MechMusicManager.Instance.lowPass);
        Assert.True(SpriteAnimationManager.Instance.pause);
        Assert.Equal(0f, mech.mechAnimator.speed);
        // The pause also shows the death counter and extends its panel.
        Assert.True(deathText.enabled && level.hud.deathExtand.isExtand);

        level.Tap(level.resumeButton.transform.position);
        Assert.False(mech.pause);
        // The velocity was zeroed during the pause but kept: resume gives back the exact value
        // read before the tap.
        Assert.Equal(velocity, body.velocity);
        Assert.True(body.useGravity);
        Assert.False(mech.pauseMenu.enabled || mech.pauseMenu.backgroundSprites[0].enabled);
        Assert.True(Playing("mech_walk"));
        Assert.False(MechMusicManager.Instance.lowPass || SpriteAnimationManager.Instance.pause);
        Assert.Equal(1f, mech.mechAnimator.speed);
        StubHost.RunFor(0.5f);
        // After resume, the counter hides again and the mech moves on.
        Assert.False(deathText.enabled);
        Assert.True(mech.transform.position.x > position.x);
    }
}
