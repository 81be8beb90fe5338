/*
 * Exercises level hazards and effects one at a time inside level 1-02. Each test adds its objects
 * in the scene builder passed to Load, so they exist when the scene starts. It then advances
 * frames through StubHost and checks positions, colliders, sounds and the mech's dead flag. Die
 * kills and respawns the mech, which is how the tests check what each hazard resets on death. The
 * level field is set by Load and read through the mech property, so Load must run before either is
 * used. Positions are world units.
 */
using System;
using UnityEngine;
using Xunit;

public class HazardTests
{
    ExampleLevel level;
    MechController mech => level.mech;

    // Level 1-2 with the hazards of a test added to its scene, as the level's prefabs would be.
    void Load(Action add)
    {
        StubHost.Reset();
        // Scenes are registered before the 1-02 builder is replaced, so this test's builder is the
        // one used: it builds the normal level first, then adds the hazards.
        ExampleLevel.RegisterScenes();
        level = new ExampleLevel();
        StubHost.sceneBuilders["1-02"] = () => { level.Build(); add(); };
        Application.LoadLevel("1-02");
        // Two frames let the scene load and its objects start; ShowMech is then called, as after
        // every respawn in these tests.
        StubHost.Frames(2);
        mech.startEffect.ShowMech();
    }

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates whether or not there
    /// is a parent.
    /// </summary>
    static GameObject Obj(string name, float x, float y, GameObject parent = null, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.parent = parent?.transform;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Boxes are 2 deep in z; a height of 0, as the crusher's real collider uses, gives a flat box.
    /// </summary>
    static BoxCollider Box(GameObject go, float w, float h, bool trigger = true)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, 2);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// RunUntil waits up to 200 for the mech to be alive again before showing it; tests use this to
    /// see what each hazard puts back after a death.
    /// </summary>
    void Die()
    {
        mech.Kill();
        level.respawn.Respawn();
        Assert.True(StubHost.RunUntil(() => !mech.dead, 200));
        mech.startEffect.ShowMech();
    }

    /// <summary>
    /// y = 1 is ground height here; one frame lets triggers react to the new position.
    /// </summary>
    void MoveMech(float x) { mech.transform.position = new Vector3(x, 1, 0); StubHost.Frame(); }

    [Fact]
    public void CrusherKillsOnlyTheMechUnderItAndRisesBack()
    {
        Transform head = null;
        SpriteRenderer[] bars = null;
        Load(() =>
        {
            var go = Obj("Crusher", 0, 6);
            // Built inactive and activated only after every field is set, so its start code sees a
            // complete setup.
            go.SetActive(false);
            var c = go.AddComponent<Crusher>();
            c.effectCollider = Box(go, 1.5f, 3);
            // The crusher sits at y 6, so this 3-high kill zone centred 4.5 below spans world y 0
            // to 3, where the mech stands.
            c.effectCollider.center = new Vector3(0, -4.5f, 0);
            c.realCollider = Box(go, 1.5f, 0, false);
            c.crusherSprite = head = Obj("Head", 0, 6, go).transform;
            c.crusherBarSprites = bars = new[] { Obj("Bar0", 0, 6, go).AddComponent<SpriteRenderer>(), Obj("Bar1", 0, 6, go).AddComponent<SpriteRenderer>() };
            c.crushDelay = c.reloadDelay = 0.2f;
            c.CrushSpeed = c.BackSpeed = 10;
            c.enableShake = true;
            c.shakeOptions = new ShakeEffect.shakeOptions();
            go.SetActive(true);
        });
        // With the mech away at x 5, the head still drops below local -6 (world y 0) and rises
        // back without a kill.
        MoveMech(5);
        Assert.True(StubHost.RunUntil(() => head.localPosition.y < -6, 100));
        // Bar i shows only while the head is more than 2i above its origin: none down here.
        Assert.DoesNotContain(bars, b => b.enabled);
        Assert.True(StubHost.RunUntil(() => head.localPosition.y >= 0, 100));
        Assert.False(mech.dead);
        // With enableShake set, the landing is expected to leave a ShakeEffect on the mech camera.
        Assert.NotNull(mech.mechCamera.GetComponent<ShakeEffect>());
        // Under the crusher the mech dies, and the head still returns to its origin afterwards.
        MoveMech(0);
        Assert.True(StubHost.RunUntil(() => mech.dead, 100));
        Assert.True(StubHost.RunUntil(() => head.localPosition.y >= 0, 100));
    }

    /// <summary>
    /// Last link built by Chain, kept so a test can hide, show or inspect it.
    /// </summary>
    GameObject link;

    /// <summary>
    /// Source sits 2 below the chain and reception 2 above; the link between them is on the deathly
    /// layer and turned 90 degrees, so its 4-by-0.5 box stands upright from y -1 to 3.
    /// </summary>
    T Chain<T>(float x) where T : LightingChain
    {
        var go = Obj("Chain", x, 1);
        var chain = go.AddComponent<T>();
        chain.source = Obj("Source", x, -1, go);
        chain.reception = Obj("Reception", x, 3, go);
        chain.link = link = Obj("Link", x, 1, go, ExampleLevel.deathlyLayer);
        link.transform.localEulerAngles = new Vector3(0, 0, 90);
        Box(link, 4, 0.5f);
        return chain;
    }

    [Fact]
    public void LightningLinkKillsTheMechAndItsSoundFollowsAlongIt()
    {
        LightingChain chain = null;
        Load(() => chain = Chain<LightingChain>(3));
        var sound = chain.GetComponentInChildren<AudioSource>();
        Assert.True(sound.isPlaying);
        // For a chain at (3, 1), the sound is expected 0.25 short of it in x and at the mech's
        // start height 1.2, not at the chain's centre.
        Assert.Equal(new Vector3(2.75f, 1.2f, 0), sound.transform.position);
        level.HoldRun(1);
        Assert.True(StubHost.RunUntil(() => mech.dead, 200));
    }

    [Fact]
    public void AltLightningLinkKillsOnlyWhileItsSourcesAreActive()
    {
        Animator[] anims = null;
        Load(() =>
        {
            var chain = Chain<LightingChainAlt>(0);
            anims = new[] { chain.source.AddComponent<Animator>(), chain.reception.AddComponent<Animator>() };
            chain.SourceAnimators = anims;
            chain.blinkingObject = link;
            chain.altPulsationTime = 0.5f;
        });
        // For the first 0.3 s, under altPulsationTime 0.5, the link is hidden and the mech is
        // safe.
        StubHost.RunFor(0.3f);
        Assert.False(link.activeSelf || mech.dead);
        Assert.True(StubHost.RunUntil(() => anims[0].GetCurrentAnimatorStateInfo(0).IsName("Switch"), 50));
        // The sources' controller ends the switch in the state the Active parameter asks for.
        foreach (var a in anims) a.Play(a.GetBool("Active") ? "Base.Active" : "Base.Idle");
        // Once the sources are Active the link shows and kills within 5 frames; after a respawn it
        // is hidden again.
        Assert.True(StubHost.RunUntil(() => mech.dead, 5) && link.activeSelf);
        Die();
        Assert.False(link.activeSelf);
    }

    [Fact]
    public void FallingPlatformCarriesTheMechDownAndComesBackAfterRespawn()
    {
        FallingPlatform platform = null;
        Load(() =>
        {
            // The mech is placed above the plate, whose top is at y 5 (4.5 plus half of 1), so it
            // lands on it; the trigger spans y 5 to 5.5.
            mech.transform.position = new Vector3(0, 6, 0);
            var go = Obj("FallingPlatform", 0, 5.25f, null, ExampleLevel.itemLayer);
            var plate = Obj("Plate", 0, 4.5f, go);
            platform = go.AddComponent<FallingPlatform>();
            platform.triggerCollider = Box(go, 3, 0.5f);
            platform.realCollider = Box(plate, 3, 1, false);
            platform.sprite = plate.AddComponent<ChangeSprite>();
            platform.sprite.spriteRenderer = plate.AddComponent<SpriteRenderer>();
            platform.sprite.sprites = new Sprite[3];
        });
        var plateT = platform.realCollider.transform;
        Assert.True(StubHost.RunUntil(mech.isGrounded, 5));
        // First grounded on the plate, then grounded again near the floor once the plate has
        // fallen more than 2 below its start, with both colliders off.
        Assert.True(StubHost.RunUntil(() => mech.isGrounded() && mech.transform.position.y < 1.1f, 200));
        Assert.True(plateT.localPosition.y < -2);
        Assert.False(platform.triggerCollider.enabled || platform.realCollider.enabled);
        Die();
        // Respawn puts the plate back at local -0.75 (4.5 - 5.25) with both colliders on, and the
        // mech respawned at y 6 rests on it again.
        Assert.Equal(-0.75f, plateT.localPosition.y, 3);
        Assert.True(platform.triggerCollider.enabled && platform.realCollider.enabled);
        StubHost.RunFor(0.2f);
        Assert.Equal(6, mech.transform.position.y, 2);
    }

    [Fact]
    public void ShooterFiresOncePerCooldownAndItsBulletKills()
    {
        Transform canon = null;
        Load(() =>
        {
            // The bullet object is the prefab registered in Resources; being kinematic, it is not
            // moved by physics.
            var bullet = Obj("Bullet", 0, 0, null, ExampleLevel.itemLayer);
            Box(bullet, 0.3f, 0.3f);
            bullet.AddComponent<Rigidbody>().isKinematic = true;
            var go = Obj("Shooter", 6, 1.2f); // at the mech's start height
            var shooter = go.AddComponent<ShoterEnemy>();
            shooter.bullet = bullet.AddComponent<ShoterEnemyBullet>();
            Resources.Register("HazardTests/Bullet", bullet);
            shooter.shotCooldown = 1;
            shooter.canon = canon = Obj("Canon", 6, 1.2f, go).transform;
            shooter.bulletPop = Obj("Pop", 5.5f, 1.2f, go).transform;
        });
        // The canon at x 6 faces the mech on its left, so its right vector is Vector3.left.
        Assert.True((canon.right - Vector3.left).magnitude < 0.01f);
        // With a 1 s cooldown there is one bullet object at 0.9 s and two at 1.1 s; a bullet then
        // reaches and kills the mech.
        StubHost.RunFor(0.9f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ShoterEnemyBullet>());
        StubHost.RunFor(0.2f);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ShoterEnemyBullet>().Length);
        Assert.False(mech.dead);
        Assert.True(StubHost.RunUntil(() => mech.dead, 200));
    }

    [Fact]
    public void MoversFollowThePauseAndRestartOnDeath()
    {
        GameObject mover = null, wheel = null;
        Load(() =>
        {
            // The mover starts at world (5, 3) under a rail; AnimTranslate moves it by deltaPos, 4
            // along x.
            mover = Obj("Mover", 5, 3, Obj("Rail", 1, 2));
            mover.AddComponent<Animation>();
            var translate = mover.AddComponent<AnimTranslate>();
            translate.deltaPos = new Vector3(4, 0, 0);
            translate.animationSpeed = 2;
            wheel = Obj("Wheel", 8, 3);
            wheel.SetActive(false);
            var spin = new AnimationClip { name = "Spin", legacy = true, wrapMode = WrapMode.Loop };
            spin.SetCurve("", typeof(Transform), "localEulerAngles.z", AnimationCurve.Linear(0, 0, 1, 360));
            wheel.AddComponent<AnimRotateSelf>().animRotation = spin;
            wheel.SetActive(true);
        });
        StubHost.RunFor(0.5f);
        // After 0.5 s the mover is past x 6 and the wheel past 90 degrees, since the spin clip
        // turns 360 degrees per second; the mover's y never changes.
        Assert.True(mover.transform.position.x > 6 && wheel.transform.eulerAngles.z > 90);
        Assert.Equal(3, mover.transform.position.y);
        var pauseButton = level.pauseButton.transform.position;
        // A tap on the pause button sets mech.pause and the mover must hold still; a second tap
        // resumes it.
        level.Tap(pauseButton);
        Assert.True(mech.pause);
        float x = mover.transform.position.x;
        StubHost.RunFor(0.5f);
        Assert.Equal(x, mover.transform.position.x);
        level.Tap(pauseButton);
        Assert.False(mech.pause);
        StubHost.RunFor(0.2f);
        Assert.NotEqual(x, mover.transform.position.x);
        Die();
        // Death restarts both: the mover back at x 5 and the wheel near 0 degrees.
        Assert.Equal(5, mover.transform.position.x, 1);
        Assert.True(wheel.transform.eulerAngles.z < 10);
    }

    [Fact]
    public void TriggerAreaStartsItsTargetsOnceALife()
    {
        Transform claw = null;
        Load(() =>
        {
            var pince = Obj("Pince", 8, 5);
            var p = pince.AddComponent<PinceBehaviour>();
            p.pinceSprite = claw = Obj("Claw", 8, 5, pince).transform;
            p.finalDistance = 5;
            p.speed = 1;
            var area = Obj("Area", 3, 1, null, ExampleLevel.itemLayer).AddComponent<TriggerArea>();
            // The area's BoxCollider is not added here but read from the object, then made a
            // trigger.
            area.GetComponent<BoxCollider>().isTrigger = true;
            area.targets = new[] { pince };
        });
        // Before the mech enters the claw stays at 0; entering at x 3 starts it, and leaving and
        // re-entering does not reset it, so it is past 0.4 half a second later.
        StubHost.RunFor(0.5f);
        MoveMech(3);
        Assert.True(claw.localPosition.y < 0.1f);
        StubHost.RunFor(0.5f);
        MoveMech(0);
        MoveMech(3);
        Assert.True(claw.localPosition.y > 0.4f);
        // After a death the area works again, so a new entry starts the claw from the top.
        Die();
        StubHost.RunFor(0.5f);
        MoveMech(3);
        Assert.True(claw.localPosition.y < 0.1f);
    }

    [Fact]
    public void FlameAndClampRunTheirCycles()
    {
        Feu feu = null;
        Transform claw = null;
        Load(() =>
        {
            var go = Obj("Feu", 0, 1, null, ExampleLevel.deathlyLayer);
            feu = go.AddComponent<Feu>();
            feu.flame = go.AddComponent<Animator>();
            (feu.box = Box(go, 1, 2)).enabled = false;
            feu.startDelay = 0.5f;
            var p = Obj("Pince", 8, 5).AddComponent<PinceBehaviour>();
            p.pinceSprite = claw = Obj("Claw", 8, 5, p.gameObject).transform;
            p.finalDistance = 2;
            p.speed = p.backSpeed = 10;
        });
        StubHost.RunFor(0.3f);
        // Nothing fires in the first 0.3 s, before startDelay 0.5.
        Assert.False(feu.box.enabled || mech.dead);
        // This clamp has no trigger area and moves at once; at speed 10 it has reached its final
        // distance 2 by 0.3 s.
        Assert.Equal(2, claw.localPosition.y);
        Assert.True(StubHost.RunUntil(() => mech.dead, 20));
        Assert.True(feu.box.enabled && feu.flame.GetBool("Fire"));
        // A second later the flame is off and the clamp back at or below 0; 0.6 s more and it is
        // moving down again.
        StubHost.RunFor(1);
        Assert.False(feu.box.enabled);
        Assert.True(claw.localPosition.y <= 0);
        StubHost.RunFor(0.6f);
        Assert.True(claw.localPosition.y > 0);
    }

    [Fact]
    public void JammerSwingsItsBeamAndShowsNoiseOnTheMechInside()
    {
        Transform flux = null;
        NoiseScript noise = null;
        Load(() =>
        {
            // The noise effect is a child of the mech camera and is handed to the mech, so the
            // jammer's beam can switch it on.
            noise = Obj("Noise", 0, 0, mech.mechCamera.gameObject).AddComponent<NoiseScript>();
            mech.noiseEffect = noise;
            var go = Obj("Brouilleur", 3, 1);
            go.AddComponent<Rigidbody>().isKinematic = true;
            var jammer = go.AddComponent<Brouilleur>();
            jammer.speedCurve = AnimationCurve.Constant(0, 1, 1);
            jammer.fluxRotating = flux = Obj("Flux", 3, 1, go, ExampleLevel.itemLayer).transform;
            // The box is offset 3 along the flux's local x, so turning the flux sweeps a 6-long
            // beam out from the jammer.
            Box(flux.gameObject, 6, 0.5f).center = new Vector3(3, 0, 0);
        });
        // Over 60 frames the highest angle under 180 and the lowest above it are kept: the swing
        // must reach 60 to 90 up and 270 to 300 down.
        float up = 0, down = 360;
        for (int i = 0; i < 60; i++)
        {
            StubHost.Frame();
            float z = flux.localEulerAngles.z;
            if (z < 180) up = Math.Max(up, z); else down = Math.Min(down, z);
        }
        Assert.InRange(up, 60, 90);
        Assert.InRange(down, 270, 300);
        var render = noise.GetComponent<MeshRenderer>();
        MoveMech(5);
        StubHost.RunFor(0.5f);
        // Inside the beam at x 5 the noise renders with _Opacity above 0.3.
        Assert.True(render.enabled && render.material.GetFloat("_Opacity") > 0.3f);
        // Each refresh replaces the noise mesh and frees the one before.
        Mesh mesh = noise.GetComponent<MeshFilter>().sharedMesh;
        StubHost.RunFor(0.1f);
        Assert.True(mesh == null && noise.GetComponent<MeshFilter>().sharedMesh != null);
        MoveMech(0);
        StubHost.RunFor(1.1f);
        // After leaving the beam and 1.1 s, both the renderer and the noise script are off.
        Assert.False(render.enabled || noise.enabled);
    }

    [Fact]
    public void ScalePopRestartedMidwayEndsAtItsOwnScale()
    {
        StubHost.Reset();
        var pop = new GameObject("Pop").AddComponent<ScalePop>();
        pop.transform.localScale = new Vector3(2, 2, 2);
        // Scale 2 with a flat curve of 1.5 gives 3 while popping; restarting at 0.2 s must still
        // settle back to 2, not to the mid-pop scale.
        pop.scaleCurve = AnimationCurve.Linear(0, 1.5f, 1, 1.5f);
        pop.effectDuration = 0.5f;
        pop.DoScalePop();
        StubHost.RunFor(0.2f);
        pop.DoScalePop();
        Assert.Equal(3, pop.transform.localScale.x);
        StubHost.RunFor(1);
        Assert.Equal(new Vector3(2, 2, 2), pop.transform.localScale);
    }

    [Fact]
    public void ParallaxScrollsWithTheCamera()
    {
        GameObject bg = null;
        Load(() =>
        {
            bg = Obj("Parallax", 0, 0);
            bg.AddComponent<MeshFilter>();
            bg.AddComponent<MeshRenderer>();
            bg.AddComponent<Parallax>().parallaxMat = new Material();
        });
        var cam = mech.mechCamera.transform;
        // Run right for 1 s, then coast for 1 s; the offset is expected to be minus the camera x,
        // past -2, with the layer following the camera at z 20.
        level.HoldRun(1);
        StubHost.RunFor(1);
        level.ReleaseRun();
        StubHost.RunFor(1);
        float offset = bg.GetComponent<MeshRenderer>().sharedMaterial.GetVector("_offSet").x;
        Assert.True(offset < -2);
        Assert.Equal(-cam.position.x, offset, 1);
        Assert.Equal(new Vector3(cam.position.x, cam.position.y, 20), bg.transform.position);

        // Leaving the level destroys the layer's runtime mesh.
        Mesh mesh = bg.GetComponent<MeshFilter>().mesh;
        Application.LoadLevel("Menu");
        StubHost.Frames(2);
        Assert.True(mesh == null);
    }

    [Fact]
    public void PhaseShiftLastsItsDurationAfterItsCooldown()
    {
        PhaseShift phase = null;
        int ends = 0;
        Load(() =>
        {
            phase = Obj("Phase", 0, 0).AddComponent<PhaseShift>();
            phase.debugDisplay = Obj("Display", 0, 0);
            phase.phaseDuration = 1;
            phase.OnPhaseEnd += () => ends++;
        });
        // The first call, right after load, does nothing; after 2 s a second call starts a 1 s
        // phase.
        phase.ActivePhase();
        StubHost.Frame();
        Assert.False(phase.phaseActive || phase.debugDisplay.activeSelf);
        StubHost.RunFor(2);
        phase.ActivePhase();
        StubHost.RunFor(0.9f);
        Assert.True(phase.phaseActive && phase.debugDisplay.activeSelf);
        StubHost.RunFor(0.2f);
        // Just after the phase ends, OnPhaseEnd has fired exactly once and getRemainingTime
        // reports 0.9 to one decimal.
        Assert.False(phase.phaseActive || ends != 1);
        Assert.Equal(0.9f, phase.getRemainingTime(), 1);
    }
}
