/*
 * Runs the boss sequence on level 1-2: the pop trigger, its warning, the chase, the reset after a
 * death, the security zone, the depop portal, and the dodge and kill paths of the shock, missile
 * and laser powers. Build assembles the boss, its power and its pop trigger by hand, activating
 * each object only after its fields are set. RunIntoPop brings the mech into the trigger. Gap and
 * Dodges are the boss-to-mech distance and the saved dodge counter that the assertions read.
 */
using System;
using UnityEngine;
using Xunit;

public class BossTests
{
    ExampleLevel level;
    MechController mech;
    BossBehaviour boss;
    BossPop pop;

    static GameObject Obj(string name, Vector3 position, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The active state is set first, so an object made inactive stays inactive while it is
        // parented and placed.
        go.SetActive(active);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return box;
    }

    // Level 1-2 with a deadly boss waiting at x -40 (its power on a child) and its pop trigger at
    // x 4, which spawns it at x -20. slow: base speed and pop boost 0, so it closes in at 5 a second.
    T Build<T>(bool slow, Action<T> setup = null) where T : BossCapa
    {
        StubHost.Reset();
        level = ExampleLevel.Load(1, 2);
        mech = level.mech;
        var go = Obj("Boss", new Vector3(-40, 1, 0), null, false);
        // On the deadly layer, which is how contact with the boss kills the mech.
        go.layer = ExampleLevel.deathlyLayer;
        go.AddComponent<Rigidbody>().isKinematic = true;
        // The collider starts disabled, which is the state the death reset must bring back.
        Box(go, Vector3.one).enabled = false;
        boss = go.AddComponent<BossBehaviour>();
        if (slow)
            boss.moveSpeedBase = boss.popSpeedBoost = 0;
        boss.rayCastLayers = 1 << 12;
        boss.sprite = Obj("Sprite", go.transform.position, go.transform).AddComponent<SpriteRenderer>();
        boss.sprite.enabled = false;
        boss.bossAnimator = boss.sprite.gameObject.AddComponent<Animator>();
        boss.warningSprite = Obj("Warning", Vector3.zero).AddComponent<SpriteRenderer>();
        // The power is a disabled child of the boss; setup runs before the boss is activated, so
        // it can fill in the power's fields.
        var capa = Obj("Power", go.transform.position, go.transform).AddComponent<T>();
        capa.enabled = false;
        boss.capa = capa;
        setup?.Invoke(capa);
        go.SetActive(true);
        var popGO = Obj("BossPop", new Vector3(-20, 1, 0), null, false);
        // A centre offset of 24 moves the box from the object's x -20 to x 4, while the object's
        // own position stays the spawn point.
        Box(popGO, new Vector3(1, 4, 1)).center = new Vector3(24, 0, 0);
        pop = popGO.AddComponent<BossPop>();
        pop.boss = boss;
        popGO.SetActive(true);
        return capa;
    }

    void RunIntoPop()
    {
        level.HoldRun(1f);
        // currentMech is set when the mech enters; the run is then released, leaving the mech near
        // x 4.
        Assert.True(StubHost.RunUntil(() => pop.currentMech == mech, 200));
        level.ReleaseRun();
    }

    // A prefab the power instantiates.
    static GameObject Prefab(string name)
    {
        var go = Obj(name, Vector3.zero);
        go.AddComponent<SpriteRenderer>();
        // Registered under BossTests/ plus its name, and also returned so the test can put it in
        // the power's prefab field.
        Resources.Register("BossTests/" + name, go);
        return go;
    }

    float Gap => Vector3.Distance(boss.transform.position, mech.transform.position);
    int Dodges => SavesLoader.data.ach_DODGECOUNT;

    [Fact]
    public void BossPopsOnTheTriggerAfterItsWarningChasesTheMechToDeathAndADeathPutsItBack()
    {
        Build<BossCapa>(false);
        boss.popSpeedBoostDuration = 3;
        RunIntoPop();
        // Backing out clears currentMech and the second RunIntoPop enters again; the warning
        // timing is measured from this entry.
        level.HoldRun(-1f);
        Assert.True(StubHost.RunUntil(() => pop.currentMech == null, 100));
        RunIntoPop();
        float entered = Time.time;
        StubHost.Frame();
        Assert.True(boss.warningSprite.enabled);
        Assert.True(StubHost.RunUntil(() => boss.isSpawn, 300));
        // The warning lasts at least 2 seconds and is hidden once the boss has spawned.
        Assert.True(Time.time - entered >= 2f);
        Assert.False(boss.warningSprite.enabled);
        // The pop boost is added to moveSpeedBase: it reads 8 after the spawn and is back to 5
        // after the reset below.
        Assert.Equal(8f, boss.moveSpeedBase);
        Assert.True(StubHost.RunUntil(() => mech.dead, 300));
        // Killed by contact: the boss ends up within 1.5 of the mech.
        Assert.True(Gap < 1.5f);

        level.respawn.Respawn();
        Assert.True(StubHost.RunUntil(() => !mech.dead, 100));
        StubHost.RunFor(2f);
        Assert.False(boss.isSpawn);
        // Two seconds after the respawn, the boss is back at its start, not spawned, with its
        // collider off.
        Assert.Equal(new Vector3(-40, 1, 0), boss.transform.position);
        Assert.False(boss.GetComponent<Collider>().enabled);
        Assert.Equal(5f, boss.moveSpeedBase);
    }

    [Fact]
    public void SecurityZoneCancelsThePopWhenTheMechComesBackOutsideThePopZone()
    {
        Build<BossCapa>(false);
        // The security box at x -2 lies left of the pop box at x 4, on the mech's way back.
        var go = Obj("BossPopSecurity", new Vector3(-2, 1, 0), null, false);
        Box(go, new Vector3(1, 4, 1));
        pop.security = go.AddComponent<BossPopSecurity>();
        pop.security.pop = pop;
        go.SetActive(true);
        RunIntoPop();
        level.HoldRun(-1f);
        Assert.True(StubHost.RunUntil(() => mech.transform.position.x < -2, 200));
        level.ReleaseRun();
        // Crossing it cancels the pending pop: the warning is off and no spawn follows within 3
        // seconds.
        Assert.False(boss.warningSprite.enabled);
        StubHost.RunFor(3f);
        Assert.False(boss.isSpawn);
    }

    [Fact]
    public void PortalOpensForTheMechSendsTheBossAwayAndClosesOnDeath()
    {
        // A shock power still in its speed boost when the boss leaves.
        Build<BossCapaShock>(false, c =>
        {
            c.bossBehaviour = boss;
            c.sprite = c.gameObject.AddComponent<SpriteRenderer>();
            c.speedBoost = 2;
            c.waitShockTime = 10;
        });
        // The depop box at x 2 lies between the boss coming from x -20 and the mech near x 4, so
        // the boss reaches it first.
        var go = Obj("BossDepop", new Vector3(2, 1, 0), null, false);
        Box(go, new Vector3(1, 4, 1));
        var depop = go.AddComponent<BossDepop>();
        depop.source1 = Obj("Source1", go.transform.position, go.transform).AddComponent<Animator>();
        depop.source2 = Obj("Source2", go.transform.position, go.transform).AddComponent<Animator>();
        depop.portal = Obj("Portal", go.transform.position, go.transform);
        depop.portals = Obj("Portals", go.transform.position, go.transform, false);
        depop.disapearSprite = Obj("Disapear", go.transform.position, go.transform, false);
        depop.disapearSprite.AddComponent<ParticleSystem>();
        go.SetActive(true);
        RunIntoPop();
        // Entering the pop trigger already opens the portals.
        Assert.True(depop.portals.activeSelf);

        Assert.True(StubHost.RunUntil(() => boss.isSpawn, 300));
        // This ends on whichever comes first; the next assertions require that the boss left and
        // the mech lived.
        Assert.True(StubHost.RunUntil(() => !boss.isSpawn || mech.dead, 300));
        StubHost.RunFor(1f);
        Assert.False(mech.dead);
        // The boss stops at the portal's x 2, hidden and with its collider off, while the
        // disappear particles play.
        Assert.Equal(2f, boss.transform.position.x, 3);
        Assert.False(boss.sprite.enabled || boss.GetComponent<Collider>().enabled);
        Assert.True(depop.disapearSprite.GetComponent<ParticleSystem>().isPlaying);
        StubHost.RunFor(2f);
        // The shock boost of 2 that was still running at the depop is taken back, leaving the base
        // speed at 5.
        Assert.Equal(5f, boss.moveSpeedBase);

        mech.Kill();
        level.respawn.Respawn();
        Assert.True(StubHost.RunUntil(() => !mech.dead, 100));
        // A respawn closes the portals and hides the disappear effect.
        Assert.False(depop.portals.activeSelf || depop.disapearSprite.activeSelf);
    }

    [Fact]
    public void ShockOutOfReachCountsADodgeAndAShockInReachKills()
    {
        var shock = Build<BossCapaShock>(true, c =>
        {
            c.bossBehaviour = boss;
            c.sprite = c.gameObject.AddComponent<SpriteRenderer>();
            c.shockAnimator = c.gameObject.AddComponent<Animator>();
            c.targetLayer = 1 << ExampleLevel.mechLayer;
            c.shakePreshock = new ShakeEffect.shakeOptions();
            c.shakeShock = new ShakeEffect.shakeOptions();
            c.cooldown = 0.5f;
            // Short launch, wait and blink times and a 0.5 cooldown make the shocks repeat quickly
            // as the boss closes in.
            c.SB_LaunchTime = c.waitShockTime = c.shockBlinkingTime = 0.2f;
            c.speedBoost = 2;
        });
        RunIntoPop();
        // The shock animator's events, which the power ignores outside their state.
        Func<Func<bool>, bool> until = cond => StubHost.RunUntil(() => { shock.StartBlinking(); shock.EndShock(); return cond(); }, 500);
        // The first shock goes off while the boss is still beyond explosionRange: it counts as a
        // dodge, and the mech lives.
        Assert.True(until(() => Dodges == 1));
        Assert.False(mech.dead);
        Assert.True(Gap > shock.explosionRange);
        Assert.True(until(() => mech.dead));
        // A later shock, inside explosionRange but outside the contact range of 1.5, is what
        // kills.
        Assert.InRange(Gap, 1.5f, shock.explosionRange);
    }

    [Fact]
    public void MissileTheMechOutrunsExplodesAsADodgeAndOneThatReachesItKills()
    {
        Build<BossCapaMissile>(true, c =>
        {
            c.bossBehaviour = boss;
            c.canon = Obj("Canon", c.transform.position, c.transform);
            c.missile = Prefab("Missile");
            c.missile.layer = ExampleLevel.deathlyLayer;
            c.missile.AddComponent<Rigidbody>().isKinematic = true;
            // Deadly by its layer, with its collider off at first; the missile lives 1.5 seconds.
            Box(c.missile, new Vector3(0.4f, 0.4f, 1)).enabled = false;
            var m = c.missile.AddComponent<MissileBehaviour>();
            m.speed = 6;
            m.rotationSpeed = 180;
            m.lifeTime = 1.5f;
            m.explosion = c.missile.AddComponent<Animator>();
            c.nbMissiles = 1;
            c.missileCD = 0.5f;
            c.launchTime = 0.3f;
        });
        RunIntoPop();
        Assert.True(StubHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<MissileBehaviour>() != null, 500));
        // Running right outruns the missile until it explodes, which counts as the dodge.
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => Dodges == 1, 200));
        level.ReleaseRun();
        Assert.False(mech.dead);
        Assert.True(StubHost.RunUntil(() => mech.dead, 500));
        // Killed from farther than 3, so a missile, not the boss, reached the mech.
        Assert.True(Gap > 3f);
    }

    [Fact]
    public void LaserJumpedOverCountsADodgeAndAShotAtTheMechKills()
    {
        LaunchSpriteBehaviour launch = null;
        var laser = Build<BossCapaLaser>(true, c =>
        {
            c.bossBehaviour = boss;
            c.laser = Obj("Laser", c.transform.position, c.transform);
            c.laserParent = c.laser.transform;
            c.laserSpritePrefab = Prefab("LaserSprite");
            c.laserSpritePrefab.AddComponent<Animator>();
            var go = Obj("Launch", c.transform.position, c.transform);
            c.launchSprite = go.AddComponent<SpriteRenderer>();
            c.launchSprite.enabled = false;
            c.launchSpriteAnimator = go.AddComponent<Animator>();
            launch = go.AddComponent<LaunchSpriteBehaviour>();
            launch.laser = c;
            c.laserRange = 20;
            c.laserSize = 0.3f;
            c.laserCD = 1f;
            c.laserTargetLayer = 1 << ExampleLevel.mechLayer;
        });
        RunIntoPop();
        // Aimed at the mech standing; it jumps before the charge animation ends.
        Assert.True(StubHost.RunUntil(() => laser.launchSprite.enabled, 500));
        level.Jump();
        Assert.True(StubHost.RunUntil(() => mech.transform.position.y > 3, 100));
        // ShotReady is the launch animation's event, fired by hand while the mech is above y 3.
        launch.ShotReady();
        StubHost.RunFor(0.3f);
        // The shot aimed at the standing mech passed under it, which counts as a dodge.
        Assert.True(Dodges > 0);
        Assert.False(mech.dead);

        // The next charge starts with the mech back on the ground, below y 1.05, so this shot
        // hits.
        Assert.True(StubHost.RunUntil(() => laser.launchSprite.enabled && mech.transform.position.y < 1.05f, 200));
        launch.ShotReady();
        Assert.True(StubHost.RunUntil(() => mech.dead, 20));
        // Dead from outside contact range, so the laser did the killing.
        Assert.True(Gap > 1.5f);

        // Leaving the level reports nothing.
        var error = Console.Error;
        var reported = new System.IO.StringWriter();
        // Console.Error is captured while the scene changes, and it is restored in finally even if
        // loading throws.
        Console.SetError(reported);
        try
        {
            Application.LoadLevel("Menu");
            StubHost.Frames(2);
        }
        finally
        {
            Console.SetError(error);
        }
        // Nothing at all was written to the error stream during the load and the two frames after
        // it.
        Assert.Equal("", reported.ToString());
    }
}
