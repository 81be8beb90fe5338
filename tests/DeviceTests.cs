/*
 * Drives the level devices on level 1-2 (cannon, liana, magnet, treadmill, electric circuit,
 * bumper, glue and fireman's bar) by running the mech into them. Load resets and loads the level
 * before each test, Trigger builds each device's trigger box, and HoldJump gives a held jump
 * touch. The tests check how each device takes the mech over, what it does to gravity, velocity
 * and parenting, which saved counter it raises, and how control comes back.
 */
using UnityEngine;
using Xunit;

public class DeviceTests
{
    ExampleLevel level;
    MechController mech;
    Rigidbody body;

    void Load()
    {
        StubHost.Reset();
        level = ExampleLevel.Load(1, 2);
        mech = level.mech;
        body = mech.GetComponent<Rigidbody>();
    }

    // A device's trigger, on the item layer the feelers ignore, as the level prefabs hold it.
    static GameObject Trigger(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        var go = new GameObject(name);
        go.layer = ExampleLevel.itemLayer;
        go.transform.parent = parent;
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return go;
    }

    // A jump touch put down and held, as a finger does; the test releases it.
    void HoldJump()
    {
        // Touch 1 stays down after the 3 frames; the caller must call Input.ReleaseTouch(1) before
        // the next jump press, as the liana test does.
        Input.SetTouch(1, level.Screen(new Vector3(1005, -3, 0)));
        StubHost.Frames(3);
    }

    [Fact]
    public void CannonHoldsTheMechAndFiresItAlongItsRightAxisOnANewInput()
    {
        Load();
        var go = Trigger("Barrel", new Vector3(5, 1, 0), Vector3.one);
        // A 60 degree turn points the barrel's right axis up and to the right; the launch must be
        // within 3 degrees of it.
        go.transform.rotation = Quaternion.Euler(0, 0, 60);
        var barrel = go.AddComponent<BarrelSimpleScript>();
        barrel.sprite = go.AddComponent<Animator>();
        barrel.controlRecoveryTime = 5; // so only the landing gives control back

        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.transform.parent == go.transform, 100));
        StubHost.Frames(20);
        // While loaded, the mech is parented to the barrel and held at its centre, and global
        // gravity is zero.
        Assert.Equal(Vector3.zero, Physics.gravity);
        Assert.True(Vector3.Distance(go.transform.position, mech.transform.position) < 0.01f);
        level.ReleaseRun();
        // Releasing the run is not a fire input, so the mech stays in.
        Assert.Equal(go.transform, mech.transform.parent);

        level.Jump();
        Assert.Null(mech.transform.parent);
        Assert.True(Vector3.Angle(body.velocity, go.transform.right) < 3);
        // Firing unparents the mech, restores gravity and raises the cannon counter.
        Assert.Equal(MechController.gravity, Physics.gravity);
        Assert.Equal(1, SavesLoader.data.ach_CANNONCOUNT);
        Assert.NotNull(mech.specialInputControls);
        // specialInputControls stays set through the flight and is cleared on landing, past x 8,
        // with full move speed back.
        Assert.True(StubHost.RunUntil(() => mech.specialInputControls == null, 150));
        Assert.True(mech.transform.position.x > 8 && body.velocity.y == 0);
        Assert.Equal(mech.moveController.moveSpeed, mech.moveController.currentMoveSpeed);

        // Back into it: a gamepad's A press fires it too.
        level.HoldRun(-1f);
        Assert.True(StubHost.RunUntil(() => mech.transform.parent == go.transform, 100));
        level.ReleaseRun();
        Input.SetJoystickNames("pad");
        // With a pad named, a few frames pass with the mech still loaded; then the A button fires
        // it and the counter reaches 2.
        StubHost.Frames(5);
        Assert.Equal(go.transform, mech.transform.parent);
        Input.SetButton("A", true);
        StubHost.Frames(2);
        Assert.Null(mech.transform.parent);
        Assert.Equal(2, SavesLoader.data.ach_CANNONCOUNT);
    }

    [Fact]
    public void LianaCarriesTheMechAndAJumpLeavesItThenItSwingsBackToRest()
    {
        Load();
        var go = Trigger("Liane", new Vector3(5, 4, 0), new Vector3(1, 2, 1));
        // The centre offset hangs the box below the pivot at y 4: centred at y 2, it spans y 1 to
        // 3, where the mech runs.
        go.GetComponent<BoxCollider>().center = new Vector3(0, -2, 0);
        go.AddComponent<LianeScript>().speedCurve = AnimationCurve.Linear(0, 1, 1, 1);

        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.transform.parent == go.transform, 100));
        level.ReleaseRun();
        StubHost.Frames(30);
        Assert.False(body.useGravity);
        // While the mech is carried, gravity is off; 30 frames in, the liana has swung to between
        // 20 and 60 degrees and lifted the mech above y 2.
        Assert.InRange(go.transform.eulerAngles.z, 20f, 60f);
        Assert.True(mech.transform.position.y > 2);
        Assert.Equal(1, SavesLoader.data.ach_LIANECOUNT);

        HoldJump();
        Assert.Null(mech.transform.parent);
        // The jump leaves the liana with gravity back and a velocity to the right and upward,
        // faster than 10.
        Assert.True(body.useGravity && body.velocity.x > 0 && body.velocity.y > 10);
        StubHost.RunFor(0.1f);
        Assert.Equal(JumpController.JumpPhase.Jumped, mech.jumpController.jumpPhase);
        // Releasing touch 1 makes the next jump a new press, which becomes the double jump.
        Input.ReleaseTouch(1);
        StubHost.Frames(2);
        level.Jump();
        StubHost.Frame();
        Assert.Equal(JumpController.JumpPhase.DoubleJumped, mech.jumpController.jumpPhase);
        StubHost.RunFor(4f);
        float rest = go.transform.eulerAngles.z;
        StubHost.Frames(10);
        Assert.Equal(rest, go.transform.eulerAngles.z);
        // After 4 seconds the liana has stopped swinging and rests within 0.1 degree of upright.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(rest, 0)) < 0.1f);
    }

    [Fact]
    public void MagnetPushesTheMechAlongItsUpAxisWithItsSoundOnTheMechWhileInside()
    {
        Load();
        var go = Trigger("Magnet", new Vector3(8, 1, 0), new Vector3(2, 6, 1));
        // Turned by -90 degrees, the magnet's up axis points along +x, so it pushes the mech
        // right; its 6-tall box then spans x 5 to 11.
        go.transform.rotation = Quaternion.Euler(0, 0, -90);
        var magnet = go.AddComponent<MagnetPlatScript>();
        magnet.power = 100;
        go.AddComponent<MagnetEffect>();
        Assert.Equal(8, go.transform.Find("Magnet Effect Mesh").GetComponent<MeshFilter>().mesh.vertices.Length);

        level.HoldRun(1f);
        var sound = go.transform.Find("Sound magnet_up");
        Assert.True(StubHost.RunUntil(() => mech.transform.position.x > 7, 100));
        // While the mech is inside, the magnet's sound object is reparented to it, and its
        // velocity exceeds moveSpeed by more than 5.
        Assert.Equal(mech.transform, sound.parent);
        Assert.True(body.velocity.x > mech.moveController.moveSpeed + 5);
        level.ReleaseRun();
        Assert.True(StubHost.RunUntil(() => mech.transform.position.x > 12, 100));
        Assert.Equal(0, mech.moveController.moveSpeedOffset);
        Assert.Equal(go.transform, sound.parent);
        // Once the mech is out, the speed offset is back to 0 and the sound returns to the magnet,
        // left at x 11, the box's far edge.
        Assert.True(Vector3.Distance(new Vector3(11, 1, 0), sound.position) < 0.01f);
    }

    [Fact]
    public void TreadmillCarriesTheMechSpinsItsWheelsScrollsAndFlagsARunAgainstIt()
    {
        Load();
        var root = new GameObject("TreadMill");
        var treadMill = root.AddComponent<TreadMill>();
        var clip = new AnimationClip { name = "Rotate" };
        AnimRotateSelf Wheel(string name, float x)
        {
            var wheel = new GameObject(name);
            wheel.SetActive(false);
            wheel.transform.parent = root.transform;
            wheel.transform.position = new Vector3(x, 0, 0);
            wheel.AddComponent<Animation>();
            var rotate = wheel.AddComponent<AnimRotateSelf>();
            rotate.animRotation = clip;
            wheel.SetActive(true);
            return rotate;
        }
        // The link box, 8 wide and centred at x 1, spans x -3 to 5, between the source wheel at x
        // -3 and the reception wheel at x 5.
        var link = treadMill.link = Trigger("Link", new Vector3(1, 0.5f, 0), new Vector3(8, 1, 1), root.transform);
        var effect = link.AddComponent<TreadMillEffect>(); // takes its wheels from the treadmill
        treadMill.source = Wheel("Source", -3).gameObject;
        treadMill.reception = Wheel("Reception", 5).gameObject;
        // Both belt arrays are empty, so the effect has no belt pieces to move.
        effect.beltTop = effect.beltBot = new Transform[0];
        var dumb = link.AddComponent<DumbAchTrendmill>();
        var beltGO = new GameObject("Belt");
        beltGO.transform.parent = link.transform;
        beltGO.AddComponent<MeshRenderer>();
        var belt = beltGO.AddComponent<TrendMillSprite>();
        belt.filter = beltGO.AddComponent<MeshFilter>();
        belt.mat = new Material(Shader.Find("Sprites/Default"));

        StubHost.Frames(10);
        Assert.True(mech.onTreadMill);
        // With no input, the mech, which starts at x 0, is on the belt and carried faster than its
        // own move speed.
        Assert.True(body.velocity.x > mech.moveController.moveSpeed);
        Assert.Equal(-5f / 6f, effect.sourceRotate.GetComponent<Animation>()["Rotate"].speed, 4);
        Assert.Equal(4, belt.filter.mesh.vertices.Length);
        Assert.Equal(Time.time, belt.mat.mainTextureOffset.x, 4);
        Assert.True(StubHost.RunUntil(() => !mech.onTreadMill, 100));
        StubHost.RunFor(1f);
        // Carried off the belt, the chain sound plays at (5, 1, 0), above the reception wheel.
        Assert.Equal(new Vector3(5, 1, 0), GameObject.Find("Sound light_chain").transform.position);
        // Being carried is not the dumb case; running against the belt is.
        Assert.False(dumb.isDumb);

        level.HoldRun(-1f);
        Assert.True(StubHost.RunUntil(() => mech.onTreadMill && dumb.isDumb, 100));
        StubHost.Frame();
        // Running left on the belt gives -moveSpeed + 5, so the belt adds 5 to the right.
        Assert.Equal(-mech.moveController.moveSpeed + 5, body.velocity.x, 3);

        // The next level's belt scrolls too.
        ExampleLevel.Load(1, 3);
        var next = new GameObject("Belt").AddComponent<TrendMillSprite>();
        next.mat = belt.mat;
        next.filter = next.gameObject.AddComponent<MeshFilter>();
        StubHost.Frames(10);
        // After level 1-3 is loaded, the shared material still scrolls with Time.time.
        Assert.Equal(Time.time, belt.mat.mainTextureOffset.x, 4);
    }

    [Fact]
    public void CircuitTakesTheMechAlongItsWaypointsAndLetsItOutPastTheExit()
    {
        Load();
        var circuit = new GameObject("Circuit").AddComponent<CircuitElectrick>();
        GameObject Point(string name, float x, float y)
        {
            var point = new GameObject(name);
            point.transform.parent = circuit.transform;
            point.transform.position = new Vector3(x, y, 0);
            return point;
        }
        circuit.enter = Trigger("Enter", new Vector3(4, 1, 0), Vector3.one, circuit.transform);
        var enter = circuit.enter.AddComponent<CircuitEnter>();
        circuit.wayPointTab = new[] { Point("W1", 4, 4), Point("W2", 12, 4) };
        // The mech enters at x 4, goes up to (4, 4), then across to (12, 4), and leaves toward the
        // exit at (12, 6).
        circuit.exit = Point("Exit", 12, 6);

        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.inCircuit, 100));
        Assert.True(enter.entered && !mech.bodyCollider.enabled && !mech.deathCollider.enabled);
        Assert.True(StubHost.RunUntil(() => Vector3.Distance(mech.transform.position, new Vector3(12, 4, 0)) < 0.05f, 200));
        Assert.True(StubHost.RunUntil(() => !mech.inCircuit, 200));
        // It leaves at (12, 7, 0), one unit above the exit point, with both colliders back on.
        Assert.Equal(new Vector3(12, 7, 0), mech.transform.position);
        Assert.True(mech.bodyCollider.enabled && mech.deathCollider.enabled);
        Assert.Equal(1, SavesLoader.data.ach_CIRCUITCOUNT);

        mech.startEffect.ShowMech();
        Assert.True(StubHost.RunUntil(() => mech.isGrounded(), 200));
        Assert.True(mech.transform.position.x > 14);
    }

    [Fact]
    public void BumperThrowsTheMechUpAndItsTopFollowsThenSinksBack()
    {
        Load();
        var go = Trigger("Bumper", new Vector3(5, 0.5f, 0), Vector3.one);
        var bumper = go.AddComponent<Bumper>();
        var top = new GameObject("Top");
        top.transform.parent = go.transform;
        top.transform.localPosition = Vector3.zero;
        bumper.bumperTop = top.AddComponent<SpriteRenderer>();
        bumper.bumperAnimator = go.AddComponent<Animator>();

        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => bumper.bumperAnimator.GetBool("Bumping"), 100));
        // Thrown up faster than 40, in the Jumped phase.
        Assert.True(body.velocity.y > 40);
        Assert.Equal(JumpController.JumpPhase.Jumped, mech.jumpController.jumpPhase);
        Assert.True(StubHost.RunUntil(() => top.transform.localPosition.y >= bumper.bumperHeight - 0.5f, 50));
        Assert.True(StubHost.RunUntil(() => !bumper.bumperAnimator.GetBool("Bumping"), 100));
        // The top rises to within 0.5 of bumperHeight and is back at 0 once Bumping clears.
        Assert.Equal(0, top.transform.localPosition.y, 3);
        Assert.True(mech.transform.position.y > 10);
    }

    [Fact]
    public void GlueSlowsTheMechWhileItIsInside()
    {
        Load();
        var go = Trigger("Glue", new Vector3(8, 1, 0), new Vector3(6, 2, 1));
        go.AddComponent<Glue>().glueAnimator = go.AddComponent<Animator>();

        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.transform.position.x > 7, 100));
        // Inside the glue, the speed is moveSpeed minus 3; past the glue's right edge at x 11,
        // full speed returns.
        Assert.Equal(mech.moveController.moveSpeed - 3, body.velocity.x, 3);
        Assert.True(StubHost.RunUntil(() => mech.transform.position.x > 13, 100));
        Assert.Equal(mech.moveController.moveSpeed, body.velocity.x, 3);
    }

    [Fact]
    public void FireFighterBarSlidesTheMechDownWithGravityOffAndAJumpLeavesIt()
    {
        Load();
        // An 8-tall bar centred at y 5 spans y 1 to 9; running and jumping reaches it at x 2.
        var go = Trigger("Bar", new Vector3(2, 5, 0), new Vector3(1, 8, 1));
        go.AddComponent<FireFighterBar>();

        level.HoldRun(1f);
        level.Jump();
        Assert.True(StubHost.RunUntil(() => mech.transform.parent == go.transform, 50));
        Assert.Equal(Vector3.zero, Physics.gravity);
        Assert.Equal(1, SavesLoader.data.ach_SLIDECOUNT);
        Assert.True(StubHost.RunUntil(() => body.velocity.y < -1, 100));
        Assert.Equal(MoveController.State.bar, mech.moveController.mechState);
        // On the bar, gravity is zero, the slide counter is 1, and the mech slides down held at x
        // 2.5.
        Assert.Equal(2.5f, mech.transform.position.x, 3);

        HoldJump();
        Assert.Null(mech.transform.parent);
        Assert.Equal(MechController.gravity, Physics.gravity);
        // A held jump leaves the bar with gravity restored and a velocity to the right and upward,
        // both above 5.
        Assert.True(body.velocity.x > 5 && body.velocity.y > 5);
        StubHost.RunFor(0.1f);
        Assert.Equal(JumpController.JumpPhase.Jumped, mech.jumpController.jumpPhase);
    }
}
