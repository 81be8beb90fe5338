/*
 * Runs a boss laser attack as a state machine stepped in FixedUpdate. It waits out a cooldown,
 * charges when the boss sees the hero mech, then fires a row of sprite segments along the aim, and
 * kills the mech if either of two parallel rays hits the target layer during a short window. The
 * charge ends only when ShotReady is called from outside (LaunchSpriteBehaviour forwards it), so
 * that caller sets the moment of firing. Boss pop and depop, mech pause and unpause, and mech
 * death or pre-death all come in through events; death and pop reset everything to cooldown. The
 * field lastLaser is reused, first as seconds counted during cooldown and then as the Time.time
 * stamp of the shot.
 */
using UnityEngine;

using System.Collections;

public class BossCapaLaser : BossCapa
{
    public BossBehaviour bossBehaviour;

    public GameObject laser;
    public GameObject laserSpritePrefab;

    public SpriteRenderer launchSprite;
    public Animator launchSpriteAnimator;

    public Transform laserParent;

    [Range(0f, 20f)]
    public float launchTime;

    [Range(0f, 30f)]
    public float laserCD;

    [Range(0f, 10f)]
    public float laserSize;

    [Range(0, 50)]
    public int laserRange;

    public LayerMask laserTargetLayer;

    /// <summary>
    /// Holds elapsed cooldown seconds in the cooldown state but a Time.time stamp from the shot
    /// onward, so any reader must know which state is current.
    /// </summary>
    [HideInInspector]
    public float lastLaser;
    private Vector3 laserDirection;
    private bool mechInCircuit;

    /// <summary>
    /// Offsets from the launch sprite to the two ray origins, set in PreShot as plus and minus
    /// transform.up * laserSize, with z cancelling the launch sprite's own z so both rays start in
    /// the z = 0 plane.
    /// </summary>
    private Vector3 laserTop;
    private Vector3 laserBot;

    private Animator[] laserAnimatorTab;

    private bool _initalized;

    private SpriteRenderer[] laserSpriteTab;

    [SerializeField]
    private laserState state;

    #region SFX

    MechSoundsManager.Sound _walkSound;
    MechSoundsManager.Sound _laserLaunchSound;
    MechSoundsManager.Sound _laserShotSound;
    MechSoundsManager.Sound _popSound;
    MechSoundsManager.Sound _depopSound;

    /// <summary>
    /// Each sound is created on first access through MechSoundsManager and then cached; the walk
    /// and launch sounds are attached to this transform, the others are added without one.
    /// </summary>
    MechSoundsManager.Sound walkSound
    {
        get
        {
            if (_walkSound == null)
            {
                _walkSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss3_walk, transform, true);
            }
            return _walkSound;
        }
    }
    MechSoundsManager.Sound laserLaunchSound
    {
        get
        {
            if (_laserLaunchSound == null)
            {
                _laserLaunchSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss3_laser_launch, transform, true);
            }
            return _laserLaunchSound;
        }
    }
    MechSoundsManager.Sound laserShotSound
    {
        get
        {
            if (_laserShotSound == null)
            {
                _laserShotSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss3_laser_shot);
            }
            return _laserShotSound;
        }
    }

    MechSoundsManager.Sound popSound
    {
        get
        {
            if (_popSound == null)
            {
                _popSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss3_fade_out);
            }
            return _popSound;
        }
    }

    MechSoundsManager.Sound depopSound
    {
        get
        {
            if (_depopSound == null)
            {
                _depopSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss3_fade_in);
            }
            return _depopSound;
        }
    }

    #endregion


    /// <summary>
    /// Cycle is cooldown, ready, loading, loaded, shotReady, shotting, finish, then cooldown again;
    /// loaded is left only through ShotReady, and FixedUpdate has no case for it.
    /// </summary>
    enum laserState
    {
        cooldown,
        ready,
        loading,
        loaded,
        shotReady,
        shotting,
        finish
    }


    void Awake()
    {
        bossBehaviour.OnPop += OnBossPop;
        bossBehaviour.OnDepop += OnBossDepop;
    }



    // Use this for initialization
    void Start()
    {
        InitLaser();
        bossBehaviour.mechController.OnPause += OnPauseEvent;
        bossBehaviour.mechController.OnUnpause += OnUnpauseEvent;
        bossBehaviour.mechController.OnDeathEvent += OnMechDeath;
        bossBehaviour.mechController.OnPreDeathEvent += OnMechDeath;
    }

    void OnDestroy()
    {
        if (bossBehaviour != null && bossBehaviour.mechController != null)
        {
            bossBehaviour.mechController.OnPause -= OnPauseEvent;
            bossBehaviour.mechController.OnUnpause -= OnUnpauseEvent;
            bossBehaviour.mechController.OnDeathEvent -= OnMechDeath;
            bossBehaviour.mechController.OnPreDeathEvent -= OnMechDeath;
        }
    }

    /// <summary>
    /// Resets the attack on pop: InitLaser builds the segments if Start has not yet, and
    /// OnMechDeath stops coroutines, zeroes lastLaser, returns to cooldown and hides the segments.
    /// </summary>
    void OnBossPop()
    {
        popSound.Play();
        InitLaser();
        OnMechDeath();
        if (bossBehaviour != null)
        {
            bossBehaviour.bossAnimator.SetBool("Attack", false);
        }
    }

    /// <summary>
    /// Only hides the visuals and stops sounds; the state is left as it is until the next pop
    /// resets it.
    /// </summary>
    void OnBossDepop()
    {
        depopSound.Play();
        laserShotSound.Stop();
        laserLaunchSound.Stop();
        walkSound.Stop();
        for (int i = 0; i < laserSpriteTab.Length; i++)
        {
            laserSpriteTab[i].enabled = false;
        }
        launchSprite.enabled = false;
    }

    /// <summary>
    /// Freezes only the animators in use for the current state; FixedUpdate itself stops advancing
    /// while paused because it returns early.
    /// </summary>
    void OnPauseEvent()
    {
        if (state == laserState.loaded)
        {
            launchSpriteAnimator.speed = 0f;
        }
        else if (state == laserState.shotting)
        {
            for (int i = 0; i < laserAnimatorTab.Length; i++)
            {
                laserAnimatorTab[i].speed = 0f;
            }
        }
    }

    void OnUnpauseEvent()
    {
        if (state == laserState.loaded)
        {
            launchSpriteAnimator.speed = 1f;
        }
        else if (state == laserState.shotting)
        {
            for (int i = 0; i < laserAnimatorTab.Length; i++)
            {
                laserAnimatorTab[i].speed = 1f;
            }
        }
    }

    /// <summary>
    /// Builds laserRange segments under laserParent at local x = 0, 1, 2 and so on, so with
    /// laserRange 20 the beam spans 20 units, the same length the raycasts use. Later calls return
    /// at the _initalized check.
    /// </summary>
    void InitLaser()
    {

        if (_initalized)
        {
            return;
        }

        laserAnimatorTab = new Animator[laserRange];
        laserSpriteTab = new SpriteRenderer[laserRange];

        for (int i = 0; i < laserRange; i++)
        {
            GameObject go = Instantiate(laserSpritePrefab);
            go.transform.parent = laserParent;
            go.transform.localPosition = new Vector3(i, 0f, 0f);
            laserAnimatorTab[i] = go.GetComponent<Animator>();
            laserSpriteTab[i] = go.GetComponent<SpriteRenderer>();
        }


        _initalized = true;
    }

    /// <summary>
    /// Subscribed to both death and pre-death, so it can run twice for one death; each run repeats
    /// the same reset.
    /// </summary>
    void OnMechDeath()
    {
        StopAllCoroutines();
        lastLaser = 0f;
        state = laserState.cooldown;
        if (laserShotSound != null) { laserShotSound.Stop(); }
        laserLaunchSound.Stop();
        for (int i = 0; i < laserSpriteTab.Length; i++)
        {
            laserSpriteTab[i].enabled = false;
        }

    }

    void FixedUpdate()
    {
        if (bossBehaviour.mechController.pause || bossBehaviour.mechController.tutoPause)
        {
            return;
        }
        switch (state)
        {
            case laserState.cooldown:
                // Inside FixedUpdate Time.deltaTime is the fixed step, so with laserCD 5 the boss
                // becomes ready after 5 seconds of unpaused steps.
                lastLaser += Time.deltaTime;
                walkSound.Play();
                if (lastLaser > laserCD)
                {
                    state = laserState.ready;
                    lastLaser = 0f;
                }
                break;

            case laserState.ready:
                // Waits here until the boss sees the mech, neither the mech nor the boss is in a
                // circuit, and canUsePower holds.
                if (bossBehaviour.inFOV && !bossBehaviour.mechController.inCircuit && !bossBehaviour.inCircuit && canUsePower)
                {
                    walkSound.Stop();
                    laserLaunchSound.Play(true);
                    state = laserState.loading;
                }
                break;

            case laserState.loading:
                // PreShot sets state to loaded before its first yield, so this case runs once and
                // starts a single coroutine.
                StartCoroutine(PreShot());
                break;

            case laserState.shotReady:
                walkSound.Play();
                laserLaunchSound.Stop();
                laserShotSound.Play(true);
                Shot();
                state = laserState.shotting;
                // From here lastLaser marks the shot time: hits are tested for 0.2 s, and segments
                // are hidden 0.25 s after the shot.
                lastLaser = Time.time;
                break;

            // Every fixed step of the window is tested; a shot that has not hit when the window
            // ends counts one dodge.
            case laserState.shotting:
                // Switching to finish does not end this step; the ray test below still runs once
                // more, and a miss there counts the dodge.
                if (lastLaser + 0.2f < Time.time)
                {
                    state = laserState.finish;
                }
                Transform launchSprTransform = launchSprite.transform;
                Ray laserTopRay = new Ray(launchSprTransform.position + laserTop, laserDirection);
                Ray laserBotRay = new Ray(launchSprTransform.position + laserBot, laserDirection);
                // A hit by either ray kills the mech. The rays run above and below the beam centre
                // by laserSize, each laserRange long.
                if (Physics.Raycast(laserTopRay, laserRange, laserTargetLayer) || Physics.Raycast(laserBotRay, laserRange, laserTargetLayer))
                {
                    bossBehaviour.mechController.Kill();
                    state = laserState.finish;
                }
                else if (state == laserState.finish)
                {
                    SavesLoader.data.ach_DODGECOUNT++;
                }
                break;

            case laserState.finish:
                if (lastLaser + 0.25f < Time.time)
                {
                    for (int i = 0; i < laserSpriteTab.Length; i++)
                    {
                        laserSpriteTab[i].enabled = false;
                    }
                    lastLaser = 0f;
                    bossBehaviour.bossAnimator.SetBool("Attack", false);
                    state = laserState.cooldown;
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Ignored unless charging, so calls in any other state do nothing.
    /// </summary>
    public void ShotReady()
    {
        if (state == laserState.loaded)
        {
            launchSprite.enabled = false;
            state = laserState.shotReady;
        }
    }

    IEnumerator PreShot()
    {
        // Aims from the boss with its z removed to the mech; for example, boss at (0,0,3) and mech
        // at (3,4,0) give direction (0.6,0.8,0).
        laserDirection = (bossBehaviour.mechController.transform.position - (transform.position - new Vector3(0, 0, transform.position.z))).normalized;
        // Both branches leave the laser pointing toward the mech with rotation only about z: a
        // leftward aim is first set as minus the direction, then turned 180 degrees.
        if (laserDirection.x > 0)
        {
            laser.transform.right = laserDirection;
            laser.transform.localEulerAngles = new Vector3(0, 0, laser.transform.localEulerAngles.z);
        }
        else
        {
            laser.transform.right = -laserDirection;
            laser.transform.localEulerAngles = new Vector3(0, 0, (laser.transform.localEulerAngles.z + 180) % 360);
        }
        laserTop = transform.up * laserSize;
        laserBot = -(transform.up * laserSize);
        // Example: a launch sprite at z = 2 gives an offset z of -2, so the ray origin lands at z
        // = 0.
        laserTop.z = -(launchSprite.transform.position.z);
        laserBot.z = -(launchSprite.transform.position.z);
        bossBehaviour.bossAnimator.SetBool("Attack", true);
        launchSprite.enabled = true;
        launchSpriteAnimator.SetTrigger("StartFocus");
        state = laserState.loaded;
        for (int i = 0; i < laserSpriteTab.Length; i++)
        {
            laserSpriteTab[i].enabled = true;
        }
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Segments were already enabled in PreShot; this restarts each one's Laser animation at once.
    /// </summary>
    void Shot()
    {
        for (int i = 0; i < laserAnimatorTab.Length; i++)
        {
            laserSpriteTab[i].enabled = true;
            laserAnimatorTab[i].SetTrigger("Laser");
        }
    }
}
