/*
 * Drives the mech's rigidbody velocity from a horizontal axis according to a movement state.
 * UpdateMoves dispatches through moveUpdates, a handler table indexed by State that is filled in
 * Start, so Start must run before the first call. Idle, run and slip share grounded acceleration
 * and drag; jump, jump2 and fall share reduced air control; wall and bar push along the facing
 * side. Every handler ends in clampVelocity. Changing mechState switches the looping move sound.
 */
using UnityEngine;
using System;

public class MoveController : MechMonoBehaviour
{
    public float accelerationSpeed = 0.2f;
    public float inAirControlReduction = 0.4f;
    public float moveSpeed = 10f;
    public float idleDrag = 0.78f;
    public float basefallMaxSpeed = 15f;
    public float fallControlBonus = 5f;
    public float fallControlAcceleration = 0.1f;

    public bool isRight = true;
    public State _mechState;

    public float fallMaxSpeed
    {
        // Holding down adds the bonus: with the defaults the cap is 15, or 20 while vAxis is
        // negative.
        get { return basefallMaxSpeed + ((mechController.vAxis < 0)? fallControlBonus : 0f); }
    }

    public State mechState
    {
        get { return _mechState; }
        set
        {
            // Only a real change runs, so reassigning the same state does not restart its sound;
            // entering wall first reads the wall side from the right collider.
            if (_mechState != value)
            {
                if (value == State.wall)
                {
                    mechController.jumpController.wallIsRight = mechController.rightCollider.isCollision();
                }

                // Sounds
                moveSounds.PlaySound(value);

                _mechState = value;
            }
        }
    }

    public float currentMoveSpeed;
    [HideInInspector]public float moveSpeedOffset;
    [HideInInspector]public float moveSpeedOffsetAbs;

    [HideInInspector]public float treadMillForce;

    [HideInInspector]
    public BarrelSimpleScript lastBarrel;

    private bool _moveEnabled = true;

    public bool moveEnabled
    {
        get { return _moveEnabled; }
        set
        {
            // Disabling stops the body and turns gravity off so it hangs in place; enabling
            // restores gravity but not the earlier velocity.
            if (!value)
                _rigidbody.velocity = Vector3.zero;

            _moveEnabled = value;
            _rigidbody.useGravity = value;
        }
    }

    [System.Serializable]
    private delegate void moveUpdate(float h);

    /// <summary>
    /// Sized by COUNT; COUNT itself only sizes arrays and gets no handler.
    /// </summary>
    private moveUpdate[] moveUpdates = new moveUpdate[(int)State.COUNT];

    // Sound
    private MoveSounds moveSounds;

    protected void Awake()
    {
        moveSounds = new MoveSounds();
    }

    void Start()
    {
        moveUpdates[(int)State.idle] = new moveUpdate(idleMoveUpdate);
        moveUpdates[(int)State.run] = new moveUpdate(runMoveUpdate);
        moveUpdates[(int)State.slip] = new moveUpdate(slipMoveUpdate);
        moveUpdates[(int)State.jump] = new moveUpdate(jumpMoveUpdate);
        moveUpdates[(int)State.fall] = new moveUpdate(fallMoveUpdate);
        moveUpdates[(int)State.jump2] = new moveUpdate(jumpMoveUpdate);
        moveUpdates[(int)State.wall] = new moveUpdate(wallMoveUpdate);
        moveUpdates[(int)State.bar] = new moveUpdate(barMoveUpdate);

        mechController.OnPreDeathEvent += OnDeath;

        currentMoveSpeed = moveSpeed;
    }

    void OnDeath()
    {
        // Setting idle through the setter stops every looping move sound, since idle has none;
        // Stop then silences them all regardless.
        mechState = State.idle;
        _rigidbody.velocity = Vector3.zero;
        moveSounds.Stop();
    }

    public enum State
    {
        idle,
        run,
        slip,
        jump,
        fall,
        jump2,
        wall,
        bar,
        COUNT
    }

    public void UpdateMoves(float hAxis)
    {
        if (!_moveEnabled)
            return;

        moveUpdates[(int)mechState](hAxis);
    }

    void clampVelocity()
    {
        // With S = currentMoveSpeed, horizontal bounds are -S + offset + tread + abs and S +
        // offset + tread - abs. At S 10 with no offsets that is -10..10; a treadMillForce of 2
        // makes it -8..12; a moveSpeedOffsetAbs of -4 widens it to -14..14. Rising y is multiplied
        // by jumpDrag on every call. Falling y is limited to fallMaxSpeed plus any excess of
        // currentMoveSpeed over moveSpeed, e.g. 15 + (12 - 10) = 17. z is forced to 0, keeping
        // motion in the XY plane.
        _rigidbody.velocity = new Vector3(
            Mathf.Clamp(_rigidbody.velocity.x, -currentMoveSpeed + moveSpeedOffset + treadMillForce + moveSpeedOffsetAbs, currentMoveSpeed + moveSpeedOffset  + treadMillForce - moveSpeedOffsetAbs),
            (_rigidbody.velocity.y > 0) ? _rigidbody.velocity.y * mechController.jumpController.jumpDrag : Mathf.Clamp(_rigidbody.velocity.y, -(fallMaxSpeed  + (currentMoveSpeed - moveSpeed)), 0),
            0f);
    }

    void UpdateGroundedMovement(float h)
    {
        // With no input, x decays by idleDrag and the treadmill is added, e.g. 10 * 0.78 + 0 = 7.8
        // per call.
        if (h == 0f)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x * idleDrag + treadMillForce,
                GetComponent<Rigidbody>().velocity.y,
                0f);
        }
        else
        {
            // Only the sign of h counts: each call adds 2 toward it with the defaults (10 * 0.2),
            // so from rest the cap of 10 is reached after five calls.
            GetComponent<Rigidbody>().velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x + ((h > 0f) ? 1 : -1) * ((currentMoveSpeed + moveSpeedOffset) * accelerationSpeed),
                GetComponent<Rigidbody>().velocity.y,
                0f);
        }
        clampVelocity();
    }

    void UpdateAirMovement(float h, float v)
    {
        if (h != 0f)
        {
            // With stopDirChange set, input only adds speed in the direction already travelled;
            // opposing input, or any input while x is zero, is ignored.
            if (!mechController.jumpController.stopDirChange ||
                (
                    mechController.jumpController.stopDirChange
                    && (
                    (GetComponent<Rigidbody>().velocity.x > 0f && h > 0f) ||
                    (GetComponent<Rigidbody>().velocity.x < 0f && h < 0f)
                    )
                )
            )
            {
                // Air acceleration is reduced by inAirControlReduction: 10 * 0.2 * 0.4 = 0.8 per
                // call with the defaults.
                GetComponent<Rigidbody>().velocity = new Vector3(
                    GetComponent<Rigidbody>().velocity.x + ((h > 0f) ? 1 : -1) * ((currentMoveSpeed + moveSpeedOffset) * accelerationSpeed * inAirControlReduction),
                    GetComponent<Rigidbody>().velocity.y,
                    0f);
            }
        }
        // Pressing down speeds the fall by fallMaxSpeed * fallControlAcceleration. That is 20 *
        // 0.1 = 2 per call with the defaults, because the bonus cap applies while vAxis is
        // negative.
        if (v < 0)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x,
                GetComponent<Rigidbody>().velocity.y - fallMaxSpeed * fallControlAcceleration,
                0f
            );
        }
        clampVelocity();
    }

    void idleMoveUpdate(float h)
    {
        UpdateGroundedMovement(h);
    }

    void runMoveUpdate(float h)
    {
        UpdateGroundedMovement(h);
    }

    void slipMoveUpdate(float h)
    {
        UpdateGroundedMovement(h);
    }

    void jumpMoveUpdate(float h)
    {
        UpdateAirMovement(h, mechController.vAxis);
    }

    void fallMoveUpdate(float h)
    {
        UpdateAirMovement(h, mechController.vAxis);
    }

    void wallMoveUpdate(float h)
    {
        // With no input the push is toward the facing side: at the defaults x grows by 0.8 when
        // isRight is true and shrinks by 0.8 otherwise.
        if (h == 0f)
        {
            _rigidbody.velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x - ((isRight ? -1 : 1) * ((currentMoveSpeed + moveSpeedOffset) * accelerationSpeed * inAirControlReduction)),
                GetComponent<Rigidbody>().velocity.y,
                0f);
        }
        else
        {
            // With input the push follows h, as in the air but without the stopDirChange check.
            _rigidbody.velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x - ((h > 0f) ? -1 : 1) * ((currentMoveSpeed + moveSpeedOffset) * accelerationSpeed * inAirControlReduction),
                GetComponent<Rigidbody>().velocity.y,
                0f);
        }

        if (mechController.vAxis < 0)
        {
            _rigidbody.velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x,
                GetComponent<Rigidbody>().velocity.y - fallMaxSpeed * fallControlAcceleration,
                0f
            );
        }

        clampVelocity();
    }

    void barMoveUpdate(float h)
    {
        if (h == 0f)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x - ((isRight ? -1 : 1) * ((currentMoveSpeed + moveSpeedOffset) * accelerationSpeed * inAirControlReduction)),
                GetComponent<Rigidbody>().velocity.y,
                0f);
        }
        else
        {
            GetComponent<Rigidbody>().velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x - ((h > 0f) ? -1 : 1) * ((currentMoveSpeed + moveSpeedOffset) * accelerationSpeed * inAirControlReduction),
                GetComponent<Rigidbody>().velocity.y,
                0f);
        }

        if (mechController.vAxis < 0)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(
                GetComponent<Rigidbody>().velocity.x,
                GetComponent<Rigidbody>().velocity.y - fallMaxSpeed * fallControlAcceleration,
                0f
            );
        }

        clampVelocity();
    }

    class MoveSounds
    {
        /// <summary>
        /// Indexed by State; states with a null entry have no looping sound, so entering them stops
        /// all the others.
        /// </summary>
        public MechSoundsManager.Sound[] soundTab = new MechSoundsManager.Sound[(int)State.COUNT];

        public MoveSounds()
        {
            soundTab[(int)State.idle] = null;
            soundTab[(int)State.run] = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.mech_walk, true);
            soundTab[(int)State.slip] = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.mech_slide, true);
            soundTab[(int)State.jump] = null;
            soundTab[(int)State.fall] = null;
            soundTab[(int)State.jump2] = null;
            soundTab[(int)State.wall] = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.mech_slide_wall, true);
            soundTab[(int)State.bar] = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.mech_slide_bar, true);
        }

        public void PlaySound(State state)
        {
            // Plays the entry for the given state and stops every other non-null entry, so only
            // the new state's sound is left started.
            for (int i = 0; i < soundTab.Length; i++)
            {
                if (soundTab[i] != null)
                {
                    if (i == (int)state)
                    {
                        soundTab[i].Play(false);
                    }
                    else
                    {
                        soundTab[i].Stop();
                    }
                }
            }
        }
        
        public void Stop()
        {
            for (int i = 0; i < soundTab.Length; i++)
            {
                if (soundTab[i] != null)
                {
                    soundTab[i].Stop();
                }
            }
        }
    }

    Rigidbody __rigidbody = null;
    Rigidbody _rigidbody
    {
        get
        {
            if (__rigidbody == null)
            {
                __rigidbody = GetComponent<Rigidbody>();
            }
            return __rigidbody;
        }
    }
}
