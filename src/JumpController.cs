using UnityEngine;

/// <summary>
/// Jumps of the mech: one from the ground, one more in the air, and wall jumps away from the wall
/// it clings to. UpdateJump runs after the move state is set, each physics step.
/// </summary>
public class JumpController : MechMonoBehaviour
{
    public float jumpSpeed = 13f;
    public float doubleJumpSpeed = 11f;
    public Vector2 wallJumpSpeed = new Vector2(10f, 12f);
    /// <summary>
    /// Factor applied to the rising speed each physics step by MoveController, e.g. 0.97.
    /// </summary>
    public float jumpDrag = 0.97f;
    /// <summary>
    /// Seconds after a wall jump during which input cannot turn the mech back to the wall.
    /// </summary>
    public float stopDirChangeTime = 0.25f;

    public bool jumpEnabled = true;
    public bool wallIsRight;
    public bool stopDirChange = false;
    public JumpPhase jumpPhase = JumpPhase.ReadyJump;

    public enum JumpPhase
    {
        ReadyJump,
        Jumped,
        DoubleJumped
    }

    private float lastV = 0f;
    private float wallJumpTime;

    public void UpdateJump(float v)
    {
        // Only a new press jumps: the axis stays at 1 while the jump touch or button is held.
        bool pressed = v > 0 && lastV <= 0;
        lastV = v;

        if (stopDirChange && Time.time > wallJumpTime + stopDirChangeTime)
            stopDirChange = false;

        if (!jumpEnabled)
            return;

        // Landed: the rising check keeps the frame of a take-off, still touching the ground,
        // from giving the jump back.
        if (mechController.isGrounded() && GetComponent<Rigidbody>().velocity.y <= 0)
            jumpPhase = JumpPhase.ReadyJump;

        if (!pressed)
            return;

        if (mechController.moveController.mechState == MoveController.State.wall)
            WallJump();
        else if (jumpPhase != JumpPhase.DoubleJumped)
            Jump();
    }

    /// <summary>
    /// Jumps from ReadyJump, else double jumps; the horizontal speed is kept.
    /// </summary>
    public void Jump()
    {
        Vector3 velocity = GetComponent<Rigidbody>().velocity;
        SavesLoader.data.ach_JUMPCOUNT++;
        lastV = mechController.vAxis; // the touch that jumped is no new press for UpdateJump

        if (jumpPhase == JumpPhase.ReadyJump)
        {
            jumpPhase = JumpPhase.Jumped;
            velocity.y = jumpSpeed;
        }
        else
        {
            jumpPhase = JumpPhase.DoubleJumped;
            velocity.y = doubleJumpSpeed;
            mechController.moveController.mechState = MoveController.State.jump2;
            mechController.mechAnimator.SetTrigger("DoubleJump");
            mechController.AnimatorDoubleJumpLast = true;
        }

        GetComponent<Rigidbody>().velocity = velocity;
    }

    /// <summary>
    /// Jumps away from the wall on the wallIsRight side and turns the mech that way; the air
    /// jump is given back.
    /// </summary>
    public void WallJump()
    {
        SavesLoader.data.ach_JUMPCOUNT++;
        lastV = mechController.vAxis;
        mechController.moveController.isRight = !wallIsRight;
        GetComponent<Rigidbody>().velocity = new Vector3((wallIsRight ? -1 : 1) * wallJumpSpeed.x, wallJumpSpeed.y, 0f);
        jumpPhase = JumpPhase.Jumped;
        stopDirChange = true;
        wallJumpTime = Time.time;
    }
}
