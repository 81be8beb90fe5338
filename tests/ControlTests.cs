/*
 * Checks the mech's controls on level 1-2: the run touch, the slip into idle, jumps and the one
 * extra air jump, wall jumps, a touch on the joystick pivot, and the gamepad. xUnit builds a new
 * instance for each test, so the constructor gives every test a reset level with 10 frames run
 * before any input. State is the MoveController state that the assertions compare.
 */
using UnityEngine;
using Xunit;

public class ControlTests
{
    ExampleLevel level;
    MechController mech;
    Rigidbody body;

    public ControlTests()
    {
        StubHost.Reset();
        level = ExampleLevel.Load(1, 2);
        mech = level.mech;
        body = mech.GetComponent<Rigidbody>();
        StubHost.Frames(10);
    }

    MoveController.State State => mech.moveController.mechState;

    /// <summary>
    /// A solid box 1 wide and 10 tall, centred at y 5, so it spans y 0 to 10 and half a unit on
    /// each side of the given x.
    /// </summary>
    static void Wall(float x)
    {
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(x, 5, 0);
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 10, 2);
    }

    [Fact]
    public void TouchesRunJumpAndReleaseTheMech()
    {
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(() => mech.transform.position.x > 2f, 100));
        Assert.Equal(MoveController.State.run, State);
        // The camera has followed the mech to the right.
        Assert.True(mech.mechCameraBehaviour.transform.position.x > 0.5f);

        level.ReleaseRun();
        // Releasing the run goes through slip within 5 before settling in idle.
        Assert.True(StubHost.RunUntil(() => State == MoveController.State.slip, 5));
        Assert.True(StubHost.RunUntil(() => State == MoveController.State.idle, 100));

        level.Jump();
        Assert.True(StubHost.RunUntil(() => mech.transform.position.y > 2f, 50));
        Assert.Equal(JumpController.JumpPhase.Jumped, mech.jumpController.jumpPhase);
    }

    [Fact]
    public void OnlyOneMoreJumpInTheAirUntilLanding()
    {
        var jumps = mech.jumpController;
        level.Jump();
        Assert.True(StubHost.RunUntil(() => jumps.jumpPhase == JumpController.JumpPhase.Jumped, 5));
        StubHost.Frames(10);
        float risingBefore = body.velocity.y;
        level.Jump();
        Assert.True(StubHost.RunUntil(() => jumps.jumpPhase == JumpController.JumpPhase.DoubleJumped, 5));
        // The air jump lifts the upward speed above what it was 10 frames after the first jump.
        Assert.True(body.velocity.y > risingBefore);

        StubHost.Frames(10);
        float rising = body.velocity.y;
        level.Jump();
        StubHost.Frame();
        // A third press in the air adds nothing: the upward speed keeps falling.
        Assert.True(body.velocity.y < rising);

        Assert.True(StubHost.RunUntil(() => jumps.jumpPhase == JumpController.JumpPhase.ReadyJump, 300));
        Assert.True(mech.isGrounded());
    }

    [Fact]
    public void WallJumpsGoAwayFromTheWallTheMechClingsTo()
    {
        Wall(4f);
        // The mech starts at x 0 between walls at x -1.5 and x 4, and runs into the right one.
        Wall(-1.5f);
        level.HoldRun(1f);
        Assert.True(StubHost.RunUntil(mech.isRightBlocked, 100));
        level.Jump();
        Assert.True(StubHost.RunUntil(() => State == MoveController.State.wall, 20));
        level.ReleaseRun();

        level.Jump();
        // A jump off the right wall sends the mech left faster than 9 and turns it left, until it
        // clings to the left wall.
        Assert.True(StubHost.RunUntil(() => body.velocity.x < -9f, 5));
        Assert.False(mech.moveController.isRight);
        Assert.True(StubHost.RunUntil(() => mech.isLeftBlocked() && State == MoveController.State.wall, 50));
        Assert.False(mech.jumpController.wallIsRight);

        level.Jump();
        Assert.True(StubHost.RunUntil(() => body.velocity.x > 9f, 5));
        Assert.True(mech.moveController.isRight);
    }

    [Fact]
    public void TouchAtTheJoystickPivotWithoutDragStartsNoRun()
    {
        level.HoldRun(0f);
        StubHost.Frames(20);
        // A touch exactly on the pivot gives an hAxis of 0, so the mech neither runs nor moves.
        Assert.Equal(0f, mech.hAxis);
        Assert.Equal(MoveController.State.idle, State);
        Assert.Equal(0f, mech.transform.position.x, 2);
    }

    [Fact]
    public void GamepadStickAndARunAndJumpOnceAPadIsNamed()
    {
        Input.SetAxis("Horizontal", 1f);
        StubHost.Frames(10);
        // The stick is ignored until a joystick name is reported.
        Assert.Equal(MoveController.State.idle, State);

        Input.SetJoystickNames("pad");
        Assert.True(StubHost.RunUntil(() => mech.transform.position.x > 1f, 50));
        Assert.Equal(MoveController.State.run, State);
        Input.SetButton("Joystick A", true);
        Assert.True(StubHost.RunUntil(() => mech.transform.position.y > 2f, 50));
        Assert.Equal(JumpController.JumpPhase.Jumped, mech.jumpController.jumpPhase);
    }
}
