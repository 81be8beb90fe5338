/*
 * Captures a hero mech that enters the trigger, holds it inside the barrel, and then launches it
 * along the barrel's right axis. OnTriggerEnter checks the mech and calls Begin. Begin parents and
 * hides the mech, sets global gravity to zero, and swaps the mech's input handler for
 * UpdateBarrelControls, which calls ShotUnit when a shot condition is met. ShotUnit restores
 * gravity and velocity, then sets the Recovery state. In that state, Update eases the mech's speed
 * back to normal, while the controlRecovery coroutine or a collision hands control back.
 * OnMechDeath undoes whichever of these states is active.
 */
using UnityEngine;
using System.Collections;

public class BarrelSimpleScript : MonoBehaviour
{
    /// <summary>
    /// Its "MechIn" bool is true only while a mech sits in the barrel.
    /// </summary>
    public Animator sprite;
    public float shotForce = 15;
    public float speedRecoveryTime = 2;
    public float controlRecoveryTime = 1;
    public float autoReleaseDelay = 0.2f;
    public bool autoRelease;
    /// <summary>
    /// Set to Time.time by Begin so the auto-release delay counts from entry.
    /// </summary>
    public float beginTime = -1;

    /// <summary>
    /// Seconds since the last shot, reset to zero by ShotUnit and advanced by Update during
    /// Recovery.
    /// </summary>
    private float recoveryTime = 999;

    /// <summary>
    /// Starts as Idle, the enum's first value.
    /// </summary>
    private shotState state;
    private MechController mechController;
    private MechController shotMech;

    // Keys for mech ejection
    private bool VkeyReleased = false;
    /// <summary>
    /// Each flag turns true only once its axis reads zero after entry, so a direction held while
    /// entering does not fire at once.
    /// </summary>
    private bool HkeyReleased = false;
    /// <summary>
    /// Time of the last shot; OnTriggerEnter rejects entries within 0.2 s of it, so the launched
    /// mech does not re-enter the same barrel.
    /// </summary>
    private float lastEnd;

    //Canon line
    private MechSoundsManager.Sound _canonIdleSound, _canonActiveSound, _canonShotSound;
    /// <summary>
    /// Each sound is created through MechSoundsManager on first access and reused after that; only
    /// the idle sound passes true as the last argument.
    /// </summary>
    private MechSoundsManager.Sound canonIdleSound
    {
        get
        {
            if (_canonIdleSound == null) _canonIdleSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.canon_idle, transform, true);
            return _canonIdleSound;
        }
    }
    private MechSoundsManager.Sound canonActiveSound
    {
        get
        {
            if (_canonActiveSound == null) _canonActiveSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.canon_active, transform, false);
            return _canonActiveSound;
        }
    }
    private MechSoundsManager.Sound canonShotSound
    {
        get
        {
            if (_canonShotSound == null) _canonShotSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.canon_shot, transform, false);
            return _canonShotSound;
        }
    }
    //end

    void Start()
    {
        //Unpause canonIdleSound
        canonIdleSound.pause = false;
    }

    void Update()
    {
        // shotMech can already be null here if a collision, the control coroutine, death or
        // another barrel ended recovery first.
        if (state == shotState.Recovery && shotMech != null)
        {
            // Past speedRecoveryTime the normal speed is set exactly, so the blend does not stop
            // short of it.
            if (recoveryTime > speedRecoveryTime)
            {
                shotMech.moveController.currentMoveSpeed = shotMech.moveController.moveSpeed;
                shotMech = null;
                state = shotState.Idle;
            }
            else
            {
                // The blend runs over speedRecoveryTime; with shotForce 15, moveSpeed 5 and 2 s,
                // at 1 s it is 10.
                shotMech.moveController.currentMoveSpeed = Mathf.Lerp(shotForce, shotMech.moveController.moveSpeed, recoveryTime / speedRecoveryTime);
                recoveryTime += Time.deltaTime;
            }
        }
    }

    void ShotUnit()
    {
        // A dead mech is not launched, and the barrel stays Loaded; OnMechDeath handles the
        // cleanup.
        if (mechController.dead)
        {
            return;
        }
        Vector3 direction = transform.right;
        // Zeroing z keeps the launch in the 2D play plane.
        direction.z = 0;
        mechController.GetComponent<Rigidbody>().velocity = direction * shotForce;
        // The speed starts at shotForce and Update eases it back to moveSpeed.
        mechController.moveController.currentMoveSpeed = shotForce;
        recoveryTime = 0;
        // Marks the shot time that OnTriggerEnter uses to refuse an instant re-entry.
        lastEnd = Time.time;

        shotMech = mechController;
        // Undoes Begin hiding the mech's renderer.
        shotMech.mechAnimator.GetComponent<Renderer>().enabled = true;
        sprite.SetBool("MechIn", false);
        shotMech.transform.parent = null;
        shotMech.transform.rotation = Quaternion.identity;

        // Begin set gravity to zero for the whole scene, so it must be restored here.
        Physics.gravity = MechController.gravity;

        //Set barrel sounds
        //------------------------------------------

        // Stop canonIdleSound
        canonIdleSound.pause = true;
        // Play canonShotSound
        canonShotSound.Play(true);
        //------------------------------------------

        shotMech.specialInputControls = mechController.UpdateControlsNoInput;
        // The collision handler and the controlRecovery coroutine both hand control back,
        // whichever comes first; each removes this subscription.
        shotMech.OnMechCollision += RecoverControlsEvent;

        state = shotState.Recovery;
        // Started by name so RecoverControlsEvent can stop it by the same name.
        StartCoroutine("controlRecovery");

        SavesLoader.data.ach_CANNONCOUNT++;
    }

    void OnMechDeath()
    {
        // The mech died inside the barrel, so Begin's changes are undone without launching it.
        if (state == shotState.Loaded)
        {
            //Set Barrel specific stuff
            //------------------------------------------
            mechController.transform.parent = null;
            mechController.transform.rotation = Quaternion.identity;
            Physics.gravity = MechController.gravity;
            sprite.SetBool("MechIn", false);
            mechController.mechAnimator.GetComponent<Renderer>().enabled = true;
            mechController.specialInputControls = null;
            state = shotState.Idle;

            //Stop sounds
            canonIdleSound.Play(false);

            canonActiveSound.Stop();

            canonShotSound.Stop();
            //------------------------------------------
        }
        else if (state == shotState.Recovery)
        {
            // A mech that dies in flight gets its speed and input handler back at once.
            RecoverControlsEvent();
        }
    }

    void Begin()
    {
        // The mech is snapped to the barrel's centre, stopped and parented, so it follows the
        // barrel's position and rotation.
        mechController.transform.position = transform.position;
        mechController.GetComponent<Rigidbody>().velocity = Vector3.zero;
        mechController.transform.parent = transform;

        // This changes gravity for the whole scene until ShotUnit or OnMechDeath restores it.
        Physics.gravity = Vector3.zero;

        sprite.SetBool("MechIn", true);

        // The mech's own renderer is hidden while the barrel animator shows it inside.
        mechController.mechAnimator.GetComponent<Renderer>().enabled = false;

        // Removed first, so repeated entries do not stack handlers on the death event.
        mechController.OnDeathEvent -= OnMechDeath;
        mechController.OnDeathEvent += OnMechDeath;

        //Set barrel sounds
        //------------------------------------------

        // Stop canonIdleSound
        canonIdleSound.pause = true;
        // Play canonActiveSound
        canonActiveSound.Play(false);
        //------------------------------------------

        mechController.hAxis = 0;
        // Zeroed axes and cleared release flags mean input must return to neutral before a
        // direction can fire.
        mechController.vAxis = 0;
        VkeyReleased = false;
        HkeyReleased = false;
        xboxShotButtonTriggeredReleased = false;
        // From now on the mech's input update runs UpdateBarrelControls instead of normal control.
        mechController.specialInputControls = UpdateBarrelControls;

        beginTime = Time.time;

        state = shotState.Loaded;
    }

    /// <summary>
    /// Ends recovery early, on a mech collision or on death during flight.
    /// </summary>
    void RecoverControlsEvent()
    {
        // Stopped by name, as ShotUnit starts it; the coroutine also checks the state before
        // acting.
        StopCoroutine("controlRecovery");
        mechController.OnMechCollision -= RecoverControlsEvent;
        // The handler is cleared only if it is still the no-input one, so a handler installed
        // since, such as another barrel's, is kept.
        if (mechController.specialInputControls == mechController.UpdateControlsNoInput)
        {
            mechController.specialInputControls = null;
        }

        // shotMech is null if Update already finished the speed blend or another barrel took the
        // mech.
        if (shotMech != null)
        {
            shotMech.moveController.currentMoveSpeed = shotMech.moveController.moveSpeed;
            shotMech = null;
            state = shotState.Idle;
        }
    }

    IEnumerator controlRecovery()
    {
        float time = Time.time;
        // Waits controlRecoveryTime seconds, checked once per fixed update; with 1 s that is about
        // 50 steps at the default 0.02 s physics step.
        while (time + controlRecoveryTime > Time.time)
        {
            yield return new WaitForFixedUpdate();
        }
        // If a collision, death or a new entry already changed the state, nothing is undone a
        // second time.
        if (state == shotState.Recovery)
        {
            mechController.OnMechCollision -= RecoverControlsEvent;
            if (mechController.specialInputControls == mechController.UpdateControlsNoInput)
            {
                mechController.specialInputControls = null;
            }

            if (shotMech != null)
            {
                shotMech.moveController.currentMoveSpeed = shotMech.moveController.moveSpeed;
                shotMech = null;
            }
            state = shotState.Idle;
        }
    }

    /// <summary>
    /// True only for the frame in which a fresh A press is read.
    /// </summary>
    bool xboxShotButtonTriggered = false;
    bool xboxShotButtonTriggeredReleased = false;

    void UpdateBarrelControls()
    {
        if (mechController != null)
        {
            float hvalue = mechController.hAxis;
            float vvalue = mechController.GetCompleteYAxis();

            // The mech is held in its idle move state while inside the barrel.
            mechController.moveController.mechState = MoveController.State.idle;

            xboxShotButtonTriggered = false;
            // The A button counts as released once it reads up, so only a new press after entry
            // fires.
            if (Input.GetJoystickNames().Length > 0 && !Input.GetButton("A"))
            {
                xboxShotButtonTriggeredReleased = true;
            }
            else if (xboxShotButtonTriggeredReleased && Input.GetJoystickNames().Length > 0 && Input.GetButtonDown("A"))
            {
                xboxShotButtonTriggered = true;
            }

            // Entering while holding right leaves HkeyReleased false until right is let go; the
            // next right press then fires.
            if (vvalue == 0) VkeyReleased = true;
            if (hvalue == 0) HkeyReleased = true;

            // A shot fires after the auto-release delay, on a fresh vertical or horizontal input,
            // or on a fresh A press.
            if ((autoRelease && Time.time - beginTime > autoReleaseDelay)
                 || (vvalue != 0 && VkeyReleased)
                 || (hvalue != 0 && HkeyReleased) || xboxShotButtonTriggered)
            {
                ShotUnit();
            }
        }
    }  

    void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.tag == "Hero")
        {
            MechController mech = collider.GetComponent<MechController>();
            // Accepts a live mech that has no special handler, or only the no-input handler left
            // by a launch, so barrels can chain; entry is refused within 0.2 s after this barrel's
            // last shot.
            if (mech != null && !mech.dead && (mech.specialInputControls == null
                || mech.specialInputControls == mech.UpdateControlsNoInput)
                && (lastEnd + 0.2f < Time.time))
            {
                mechController = mech;
                if (mechController.moveController.lastBarrel != null 
                    && mechController.moveController.lastBarrel != this)
                {
                    // The previous barrel drops its reference, so only this barrel drives the
                    // mech's speed from now on.
                    mechController.moveController.lastBarrel.shotMech = null;
                }
                mechController.moveController.lastBarrel = this;
                Begin();
            }
        }
    }

    /// <summary>
    /// Entry moves Idle to Loaded, a shot moves Loaded to Recovery, and the speed blend, the
    /// coroutine, a collision or death return it to Idle.
    /// </summary>
    private enum shotState
    {
        Idle,
        Loaded,
        Recovery
    }
}
