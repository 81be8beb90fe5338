/*
 * Drives the player mech during a level. Each frame it reads touch and gamepad axes, picks a
 * movement state, hands moves and jumps to the move and jump controllers, and feeds animator
 * parameters. It also owns normal and tutorial pause (both freeze the rigidbody and halt sounds
 * and sprite animations), level end, counting of mini and big TV pickups, rides along circuit
 * waypoints, and the death and respawn cycle. Death runs from a deadly trigger through Death();
 * Respawn() then fades the overlay in, _DeathResetValues() restores the start state and the
 * overlay fades out. Public events let other components react to pause, death, collisions, shop
 * and level end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class MechController : MonoBehaviour
{
    //-----------------Variables-------------------
    public static Vector3 gravity = new Vector3(0, -15, 0);
    public JumpController jumpController;
    public MoveController moveController;
    public GameObject pauseButton;
    /// <summary>
    /// Layer numbers. Entering a trigger whose object sits on one of these layers calls Death.
    /// </summary>
    public int[] deathlyLayers;
    /// <summary>
    /// Deadly objects touched while Death refused to run (invincible or a kill-prevent charge
    /// spent). FixedUpdate retries Death while any entry remains, and OnTriggerExit removes them.
    /// </summary>
    private List<GameObject> deathCollisionList = new List<GameObject>();
    /// <summary>
    /// Set to the mech position, together with forceBossNewRay = true, when a circuit ride starts
    /// and each time a waypoint is reached. The respawn reset clears only the flag.
    /// </summary>
    public Vector3 forceBossNewRayPos = Vector3.zero;
    /// <summary>
    /// When non-null, runs each physics step instead of UpdateMech. The respawn reset sets it back
    /// to null.
    /// </summary>
    public System.Action specialInputControls;
    /// <summary>
    /// Assigned UpdateMech in Start. Invoking it before Start runs throws, because the delegate is
    /// still null.
    /// </summary>
    private System.Action defaultInputControls;
    /// <summary>
    /// Captured in Start after z is flattened to 0, and restored on every respawn together with
    /// isRightStart.
    /// </summary>
    private Vector3 startPosition;
    private bool isRightStart = false;
    public Animator mechAnimator;
    public PauseAnimOnMechPause pauseScript;
    public mechStartEffect startEffect;
    public bool pauseReleased = true; //est vrai quand le bouton pause a ete relacher lors d'une pause d'u niveau (evite un unpause automatique)

    //colliders
    public BodyColliderScript headCollider;
    public BodyColliderScript footCollider;
    public BodyColliderScript leftCollider;
    public BodyColliderScript rightCollider;

    public bool doStartEffect = true;

    public Camera mechCamera;
    public Camera hudCamera;

    public MechCameraBehaviour mechCameraBehaviour;
    public AnimationCurve shakeDeathCurve;
    public SpriteRenderer blackScreen;
    /// <summary>
    /// Chain of TVs that follow the mech, big or mini. Each newly added follower trails the last
    /// one in the list, and the first one trails the animator object.
    /// </summary>
    private List<miniTVBehaviour> bigTVFollowList = new List<miniTVBehaviour>();
    public float overlayFadeInSpeed;
    public float overlayFadeOutSpeed;

    [HideInInspector]
    public bool forceBossNewRay = false;
    /// <summary>
    /// Both axes are rewritten every Update by UpdateAxis unless specialMoveCircuit is set. Touch
    /// input is read first, and the gamepad only fills an axis that is still zero.
    /// </summary>
    public float vAxis;
    public float hAxis;
    /// <summary>
    /// When true, Start skips the timer reset and the music and gives the body an x velocity of 10.
    /// Update skips axis reading and the pause gate, the timer never advances, and circuit rides
    /// use MoveTowards for the whole distance.
    /// </summary>
    public bool specialMoveCircuit = false;
    private float lastLeftTime;
    private float lastRightTime;

    private bool meshUpsideDown = false;

    /// <summary>
    /// Per-life pickup counts. bigTVCount selects which of the five big TV sounds plays, and both
    /// counts are zeroed on respawn.
    /// </summary>
    public int bigTVCount = 0;
    public int miniTVCount = 0;

    /// <summary>
    /// Level indices of non-ghost TVs picked up in the current life. They are written into the save
    /// only in EndLevel and cleared on respawn.
    /// </summary>
    public List<int> miniTVIndexUnlockedList = new List<int>();
    public List<int> bigTVIndexUnlockedList = new List<int>();

    public HUDBehaviour hud;
    public MechMultiTouchControl multiTouchControl;
    public TutoOverlay tutoOverlay;

    /// <summary>
    /// Seconds of play since the last reset. It is only changed through currentTimer, so the HUD
    /// text stays in sync.
    /// </summary>
    private float _currentTimer = 0f;

    private float currentTimer
    {
        get
        {
            return _currentTimer;
        }
        set
        {
            // The timer stops updating once it passes 3000 seconds, so the HUD text freezes there
            // until a reset to zero. Setting the same value does not redraw the HUD text or the
            // end-level menu text.
            if (_currentTimer != value && (_currentTimer < 3000f || value == 0f))
            {
                // The check uses the old value, so one step can cross the limit. From 2999.99,
                // adding 0.02 stores 3000.01, and after that only a reset to 0 gets through.
                _currentTimer = value;
                hud.timerText.text = HUDBehaviour.GetTimerFormat(_currentTimer);
                // The end-level menu text copies the HUD text, so both always show the same
                // formatted time.
                endlevelmenu.currentTimer.text = hud.timerText.text;
            }
        }
    }

    /// <summary>
    /// Returns the stored value, which can end slightly above 3000 as explained in the setter.
    /// </summary>
    public float GetTimer()
    {
        return currentTimer;
    }

    /// <summary>
    /// Set by Death and cleared by the respawn reset. While true, UpdateState does nothing.
    /// </summary>
    public bool dead = false;
    public NoiseScript noiseEffect;
    public EndLevelMenu endlevelmenu;
    public UnlockScreen unlockScreen;
    public SphereCollider deathCollider;
    public CapsuleCollider bodyCollider;
    public PauseMenu pauseMenu;

    [SerializeField]
    private bool m_isInShop = false;

    public bool _pause = false;
    public bool _onTreadMill = false;

    public int deathInRow;
    public int killPreventCount;
    public bool invincible;
    private float overlayIntensityBase;

    public bool isInShop
    {
        get
        {
            return m_isInShop;
        }
        set
        {
            if (m_isInShop != value)
            {
                m_isInShop = value;
                // A change to true raises OnShopEnter. Any change to false raises OnShopExit.
                if (value && OnShopEnter != null)
                    OnShopEnter();
                else if (!value && OnShopExit != null)
                    OnShopExit();
            }
        }
    }

    /// <summary>
    /// The setter pushes the animator bool even when the value is unchanged. While true, a grounded
    /// mech that is still sliding with no input gets the idle state instead of slip.
    /// </summary>
    public bool onTreadMill
    {
        get { return _onTreadMill; }
        set
        {
            mechAnimator.SetBool("OnTrendMill", value);

            _onTreadMill = value;
        }
    }

    /// <summary>
    /// True from OnCircuitEnter until the ride's end callback clears currentCircuit.
    /// </summary>
    public bool inCircuit
    {
        get 
        {
            return !(currentCircuit == null);
        }
    }

    /// <summary>
    /// Acts only on a real change. True runs OnPauseEvent and then raises OnPause; false runs
    /// OnUnpauseEvent and then raises OnUnpause. TriggerWin writes _pause directly, which skips
    /// this setter.
    /// </summary>
    public bool pause
    {
        get { return _pause; }
        set
        {
            if (_pause != value)
            {
                _pause = value;
                if (value)
                {
                    OnPauseEvent();
                    if (OnPause != null)
                        OnPause();
                }
                else
                {
                    OnUnpauseEvent();
                    if (OnUnpause != null)
                        OnUnpause();
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as pause and the same OnPause/OnUnpause events, but it freezes play without
    /// opening the pause menu. Both pauses share oldVelocity.
    /// </summary>
    public bool tutoPause
    {
        get { return m_tutoPause; }
        set
        {
            if (m_tutoPause != value)
            {
                m_tutoPause = value;
                if (value)
                {
                    OnTutoPauseEvent();
                    if (OnPause != null)
                        OnPause();
                }
                else
                {
                    OnTutoUnPauseEvent();
                    if (OnUnpause != null)
                        OnUnpause();
                }
            }
        }
    }

    public event System.Action OnDeathEvent;
    public event System.Action OnPreDeathEvent;
    public event System.Action OnPause;
    public event System.Action OnUnpause;
    public event System.Action OnEndLevel;
    public event System.Action OnMechCollision;
    public event System.Action OnMagnetEvent;
    public event System.Action OnShopEnter;
    public event System.Action OnShopExit;
    public event System.Action OnEndLevelDelayed;

    public event System.Action OnAimantModeOn;
    public event System.Action OnAimantModeOff;

    /// <summary>
    /// alternativeUpdateEvent is invoked from Update only when play is not paused. A circuit ride
    /// adds InCircuitUpdate to it and removes it when the ride ends.
    /// </summary>
    private delegate void AlternativeUpdate();

    private AlternativeUpdate alternativeUpdateEvent;

    private bool m_tutoPause = false; 

    #region MechSound
    /// <summary>
    /// Each sound property below adds its sound to MechSoundsManager on first access and returns
    /// the cached instance afterwards.
    /// </summary>
    private MechSoundsManager.Sound _miniTVFreeSound = null;
    private MechSoundsManager.Sound miniTVFreeSound
    {
        get
        {
            if (_miniTVFreeSound == null)
                _miniTVFreeSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.miniTV_free, false);

            return _miniTVFreeSound;
        }
    }

    private MechSoundsManager.Sound _bigTVFree1Sound = null;
    private MechSoundsManager.Sound bigTVFree1Sound
    {
        get
        {
            if (_bigTVFree1Sound == null)
                _bigTVFree1Sound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.bigTV_free1, false);

            return _bigTVFree1Sound;
        }
    }

    private MechSoundsManager.Sound _bigTVFree2Sound = null;
    private MechSoundsManager.Sound bigTVFree2Sound
    {
        get
        {
            if (_bigTVFree2Sound == null)
                _bigTVFree2Sound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.bigTV_free2, false);

            return _bigTVFree2Sound;
        }
    }

    private MechSoundsManager.Sound _bigTVFree3Sound = null;
    private MechSoundsManager.Sound bigTVFree3Sound
    {
        get
        {
            if (_bigTVFree3Sound == null)
                _bigTVFree3Sound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.bigTV_free3, false);

            return _bigTVFree3Sound;
        }
    }

    private MechSoundsManager.Sound _bigTVFree4Sound = null;
    private MechSoundsManager.Sound bigTVFree4Sound
    {
        get
        {
            if (_bigTVFree4Sound == null)
                _bigTVFree4Sound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.bigTV_free4, false);

            return _bigTVFree4Sound;
        }
    }

    private MechSoundsManager.Sound _bigTVFree5Sound = null;
    private MechSoundsManager.Sound bigTVFree5Sound
    {
        get
        {
            if (_bigTVFree5Sound == null)
                _bigTVFree5Sound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.bigTV_free5, false);

            return _bigTVFree5Sound;
        }
    }

    private MechSoundsManager.Sound _deathSound = null;
    private MechSoundsManager.Sound deathSound
    {
        get
        {
            if (_deathSound == null)
                _deathSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.mech_death, false);

            return _deathSound;
        }
    }

    private MechSoundsManager.Sound _fallSound = null;
    private MechSoundsManager.Sound fallSound
    {
        get
        {
            if (_fallSound == null)
                _fallSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.mech_fall, false);

            return _fallSound;
        }
    }

    private MechSoundsManager.Sound _circuitIn = null;
    private MechSoundsManager.Sound circuitIn
    {
        get
        {
            if (_circuitIn == null)
                _circuitIn = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.circuit_in, false);

            return _circuitIn;
        }
    }

    private MechSoundsManager.Sound _circuitOut = null;
    private MechSoundsManager.Sound circuitOut
    {
        get
        {
            if (_circuitOut == null)
                _circuitOut = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.circuit_out, false);

            return _circuitOut;
        }
    }

    private MechSoundsManager.Sound _circuitWhile = null;
    private MechSoundsManager.Sound circuitWhile
    {
        get
        {
            // The only sound here created with true as the second argument.
            if (_circuitWhile == null)
                _circuitWhile = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.circuit_while, true);

            return _circuitWhile;
        }
    }
    #endregion


    //-------------------Functions-----------------

    private int currentWorld = 0;
    /// <summary>
    /// Derived in Start from the scene index minus one, split into tens. Scene 24 gives 23, which
    /// is world 2, level 3.
    /// </summary>
    private int currentLevel = 0;

    //----INGAME-----
    void Start()
    {
        // Scenes 0 and 1 both map to level 0 because of the clamp below.
        SavesLoader.data.currentLevel = Application.loadedLevel - 1;
        
        if (SavesLoader.data.currentLevel < 0)
            SavesLoader.data.currentLevel = 0;

        footCollider.validFramesCount = 2;
        Physics.gravity = gravity;
        // z is flattened before startPosition is captured, so respawns also land on z = 0.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        startPosition = this.transform.position;
        isRightStart = moveController.isRight;
        // Must be assigned before the first FixedUpdate, which calls it whenever
        // specialInputControls is null.
        defaultInputControls = UpdateMech;
        hud.miniTVScoreCount.ResetCounter();
        hud.bigTVScoreCount.ResetCounter();

        currentLevel = Application.loadedLevel - 1;
        currentWorld = 0;
        // Splits the index into tens. For example, 15 loops once: level 5, world 1.
        while (currentLevel > 9)
        {
            currentLevel -= 10;
            currentWorld++;
        }

        // A special-circuit scene keeps whatever value the timer already holds.
        if (!specialMoveCircuit)
            currentTimer = 0;

        // Gives the special-circuit scene its initial push of 10 units per second along x.
        if (specialMoveCircuit)
            GetComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);


        if (doStartEffect)
            startEffect.DoStartEffect(1);

        if (!specialMoveCircuit)
            MechMusicManager.Instance.PlayInGameMusic(currentWorld);

        miniTVIndexUnlockedList.Clear();
        bigTVIndexUnlockedList.Clear();
        // Subscribes to a static event. OnDestroy unsubscribes, otherwise the event would keep
        // calling into this destroyed object.
        InputManager.ClickDownEvent += OnClickDown;
        InputManager.Instance.cam = hudCamera;

        FrontMenu.Instance.ShowBackButton(false, false);
        FrontMenu.Instance.ShowOutfitButton(false, false);
        FrontMenu.Instance.ShowOptionButton(false, false);

        FrontMenu.Instance.mechCamera = hudCamera;
        FrontMenu.Instance.menuMode = false;

        // Applied only on the first level of world 0, and reapplied after every respawn.
        if (currentLevel == 0 && currentWorld == 0)
            multiTouchControl.yAxisOverride = -1;
    }

    private void OnDestroy()
    {
        InputManager.ClickDownEvent -= OnClickDown;
    }

    /// <summary>
    /// Hooks the release of every touch. The pause toggles only if the finger lifts on pauseButton
    /// while the level has not ended and play is not paused, so this path can only pause.
    /// </summary>
    private void OnClickDown(GameObject go, InputManager.imTouch touch)
    {
        touch.onUp += delegate(GameObject goUp)
        {
            if (!end && goUp == pauseButton && !pause)
            {
                OnPauseClick();
            }
        };
    }

    /// <summary>
    /// Flips the pause flag; the pause setter then does the actual work.
    /// </summary>
    public void OnPauseClick()
    {
        pause = !pause;
    }

    /// <summary>
    /// Stores the velocity for the unpause, then zeroes it and turns gravity off so the body does
    /// not drift while Update and FixedUpdate are gated off.
    /// </summary>
    private void OnPauseEvent()
    {
        oldVelocity = GetComponent<Rigidbody>().velocity;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().useGravity = false;
        pauseReleased = false;

        pauseMenu.enabled = true;
        pauseMenu.HideBackgroundSprites(false);
        pauseMenu.screen.DoExtand(null);
        MechMusicManager.Instance.LowPass(true);
        MechSoundsManager.Instance.PauseAllSounds();
        SpriteAnimationManager.Instance.pause = true;

        pauseMenu.pauseFX.Play(true);

        var buttonAnim = pauseButton.GetComponent<PressedEffect>();
        if (buttonAnim != null)
            buttonAnim.activated = false;
    }

    /// <summary>
    /// Always closes the pause menu. If a tutorial pause is still active, it leaves the body frozen
    /// and the sounds paused, so OnTutoUnPauseEvent does the restore later.
    /// </summary>
    private void OnUnpauseEvent()
    {
        pauseMenu.enabled = false;
        pauseMenu.HideBackgroundSprites(true);


        if (!tutoPause)
        {
            GetComponent<Rigidbody>().velocity = oldVelocity;
            GetComponent<Rigidbody>().useGravity = true;
            MechMusicManager.Instance.LowPass(false);
            MechSoundsManager.Instance.UnPauseAllSounds();
            SpriteAnimationManager.Instance.pause = false;
        }

        var buttonAnim = pauseButton.GetComponent<PressedEffect>();
        if (buttonAnim != null)
            buttonAnim.activated = true;
    }

    /// <summary>
    /// Same freeze as OnPauseEvent, but without the menu, the pause effect or the button state.
    /// </summary>
    private void OnTutoPauseEvent()
    {
        oldVelocity = GetComponent<Rigidbody>().velocity;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().useGravity = false;

        MechMusicManager.Instance.LowPass(true);
        MechSoundsManager.Instance.PauseAllSounds();
        SpriteAnimationManager.Instance.pause = true;
    }

    /// <summary>
    /// Restores the velocity saved by whichever pause last wrote oldVelocity.
    /// </summary>
    private void OnTutoUnPauseEvent()
    {
        GetComponent<Rigidbody>().velocity = oldVelocity;
        GetComponent<Rigidbody>().useGravity = true;
        MechSoundsManager.Instance.UnPauseAllSounds();
        MechMusicManager.Instance.LowPass(false);
        SpriteAnimationManager.Instance.pause = false;
    }

    /// <summary>
    /// Shared by both pause kinds, so the last pause to start decides what velocity comes back.
    /// </summary>
    private Vector3 oldVelocity;
    /// <summary>
    /// Reads axes first so they are current even while paused, then runs any alternative update
    /// (the circuit ride), the animator and the timer.
    /// </summary>
    void Update()
    {
        if (!specialMoveCircuit)
            UpdateAxis();


        // In the special-circuit mode, pausing does not stop Update, so the ride keeps moving.
        if (!specialMoveCircuit && (pause || tutoPause))
            return;

        if (alternativeUpdateEvent != null)
            alternativeUpdateEvent();

        UpdateAnimator();
        // Once end is set, the timer freezes at the level's final time.
        if (!specialMoveCircuit && !end)
            currentTimer += Time.deltaTime;
    }

    private int lastState = 0;
    public bool AnimatorDoubleJumpLast = false;
    public bool AnimatorCircuitEnterLast = false;
    /// <summary>
    /// Set only by TriggerWin. It stops the timer and blocks the pause button.
    /// </summary>
    bool end = false;

    /// <summary>
    /// Pushes velocity components and the axis, ground and wall flags to the animator each frame.
    /// This runs even while dead.
    /// </summary>
    void UpdateAnimator()
    {
        Vector3 v = GetComponent<Rigidbody>().velocity;
        int newState = mechAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

        if (newState != lastState)
        {
            lastState = newState;
        }
        mechAnimator.SetFloat("vSpeed", v.y);
        mechAnimator.SetFloat("hSpeed", v.x);
        mechAnimator.SetBool("HAxis", hAxis != 0);
        mechAnimator.SetBool("VAxis", vAxis != 0);
        mechAnimator.SetBool("Grounded", isGrounded());
        mechAnimator.SetBool("TouchingWall", isLeftBlocked() || isRightBlocked());
    }



    /// <summary>
    /// Order per physics step: play-time stat, input handling, magnet event, retry of any pending
    /// death, then waking the rigidbody.
    /// </summary>
    void FixedUpdate()
    {
        if (pause || tutoPause)
            return;

        // Inside FixedUpdate, Unity returns the fixed timestep from Time.deltaTime, so this adds
        // real play time per step.
        SavesLoader.data.ach_PLAYTIME += Time.deltaTime;

        UpdateInputsControls();

        if(OnMagnetEvent != null)
            OnMagnetEvent();

        // check list element not null in case of destroyed gameobject
        if (deathCollisionList.Count > 0)
        {
            deathCollisionList.RemoveAll(o => o == null);

            // Retried each step while a deadly object still overlaps. With killPreventCount 2,
            // staying inside spends one charge at once, the next when the 2 s invincibility ends,
            // and kills 2 s later.
            if (deathCollisionList.Count > 0)
                Death();
        }

        //Move will not work if velocity is zero and rigidbody sleeping apparently
        if (GetComponent<Rigidbody>().velocity == Vector3.zero)
            GetComponent<Rigidbody>().WakeUp();
    }

    /// <summary>
    /// A special handler fully replaces UpdateMech; it can call ForceUpdateDefaultControls to run
    /// the normal path too.
    /// </summary>
    void UpdateInputsControls()
    {
        if (specialInputControls != null)
            specialInputControls();
        else
            defaultInputControls();
    }

    /// <summary>
    /// Runs UpdateMech regardless of specialInputControls.
    /// </summary>
    public void ForceUpdateDefaultControls()
    {
        defaultInputControls();
    }

    /// <summary>
    /// State is decided first so the move and jump controllers act on it, and the sprite flip comes
    /// last so it reflects the final facing.
    /// </summary>
    void UpdateMech()
    {
        UpdateState(hAxis, vAxis);
        moveController.UpdateMoves(hAxis);
        jumpController.UpdateJump(vAxis); // jump in the end because the state is more important
        UpdateSprite();
    }

    /// <summary>
    /// Same as UpdateMech with zero input. Facing is kept, and the state follows only contacts and
    /// velocity.
    /// </summary>
    public void UpdateControlsNoInput()
    {
        UpdateState(0, 0);
        moveController.UpdateMoves(0);
        jumpController.UpdateJump(0);
        UpdateSprite();
    }

    /// <summary>
    /// Only the sign of scale.x changes; its magnitude is kept.
    /// </summary>
    public void UpdateSprite()
    {
        Vector3 scale = mechAnimator.transform.localScale;
        scale.x = moveController.isRight ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x) ;
        mechAnimator.transform.localScale = scale;
    }

    /// <summary>
    /// Priority is ground, then left wall, then right wall, then falling, then jumping. Any
    /// horizontal input sets facing first unless stopDirChange is set.
    /// </summary>
    public void UpdateState(float h, float v)
    {
        //no update in death
        if (dead)
            return;

        if (h != 0 && !jumpController.stopDirChange)
        {
            moveController.isRight = h > 0;
        }

        if (isGrounded())
        {
            // Landing from fall, jump or wall plays the fall sound once, on the step where the
            // state switches to a ground state.
            if (moveController._mechState != MoveController.State.run && moveController._mechState != MoveController.State.slip && moveController._mechState != MoveController.State.idle)
            {
                fallSound.Play(true);
            }
            if (h != 0)
                moveController.mechState = MoveController.State.run; //xaxis
            else if (Mathf.Abs(GetComponent<Rigidbody>().velocity.x) > 0.2f)
            {
                moveController.isRight = GetComponent<Rigidbody>().velocity.x > 0;
                if (onTreadMill)
                    moveController.mechState = MoveController.State.idle;
                else
                    moveController.mechState = MoveController.State.slip;
            }
            else
                moveController.mechState = MoveController.State.idle;
        }
        else if (isLeftBlocked())
        {
            // Facing and state are set only on the step the wall state begins.
            if (moveController.mechState != MoveController.State.wall)
            {
                moveController.isRight = false;
                moveController.mechState = MoveController.State.wall;
            }
        }
        else if (isRightBlocked())
        {
            if (moveController.mechState != MoveController.State.wall)
            {
                moveController.isRight = true;
                moveController.mechState = MoveController.State.wall;
            }
        }
        else if (GetComponent<Rigidbody>().velocity.y < 0)
        {
            moveController.mechState = MoveController.State.fall;
        }
        else
        {
            moveController.mechState = MoveController.State.jump;
        }
    }
        
    /// <summary>
    /// With no gamepad connected, returns the raw touch axis; otherwise returns the combined hAxis.
    /// GetCompleteYAxis follows the same rule.
    /// </summary>
    public float GetCompleteXAxis()
    {
        if (Input.GetJoystickNames().Length == 0)
        {
            return multiTouchControl.xAxis;
        }
        else
        {
            return hAxis;
        }
    }

    public float GetCompleteYAxis()
    {
        if (Input.GetJoystickNames().Length == 0)
        {
            return multiTouchControl.yAxis;
        }
        else
        {
            return vAxis;
        }
    }

    /// <summary>
    /// Touch input wins, because the gamepad only fills axes the touch left at zero.
    /// </summary>
    public void UpdateAxis()
    {
        _UpdateKeyBoardAxis();
        _UpdateJoystickAxis();
    }

    void _UpdateKeyBoardAxis()
    {
        hAxis = multiTouchControl.xAxis;
        vAxis = multiTouchControl.yAxis;
    }

    /// <summary>
    /// Sources are tried in order: stick, D-pad axis, then D-pad buttons. With stick and D-pad axis
    /// both at 0 and D-pad left held, hAxis becomes -1.
    /// </summary>
    void _UpdateJoystickAxis()
    {
        if (Input.GetJoystickNames().Length > 0)
        {
            if (hAxis == 0)
            {
                //left|right direction controle
                hAxis = GamepadManager.Instance.GetAxis(GamepadManager.Control.XJoys);

                if (hAxis == 0)
                    hAxis = GamepadManager.Instance.GetAxis(GamepadManager.Control.DPadHorizontal);

                if (hAxis == 0 && GamepadManager.Instance.GetButton(GamepadManager.Control.DPadLeft))
                    hAxis = -1.0f;

                if (hAxis == 0 && GamepadManager.Instance.GetButton(GamepadManager.Control.DPadRight))
                    hAxis = 1.0f;
            }
            // The A button gives a full jump input of 1; any other case leaves 0.
            if (vAxis == 0)
            {
                //jump action
                if (GamepadManager.Instance.GetAxis(GamepadManager.Control.A) > 0)
                {
                    vAxis = 1;
                }
                else
                {
                    vAxis = 0;
                }
            }
        }
    }

    // end level
    public void TriggerWin(Transform exit) // exit est la position de sortie dependante du prefab level
    {
        // Ends play without the pause setter. The mech is frozen with its death collider off,
        // OnPause and OnEndLevel are raised, OnEndLevelDelayed follows 1.5 s later, and the Win
        // animation plays.
        end = true;
        deathCollider.enabled = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().useGravity = false;
        // Writing the field skips OnPauseEvent, so no menu opens and sounds keep playing. Update
        // and FixedUpdate still stop because they read pause.
        _pause = true;
        moveController.mechState = MoveController.State.idle;
        pauseScript.ignorePause = true;

        if (OnPause != null)
            OnPause();
        if (OnEndLevel != null)
            OnEndLevel();

        StartCoroutine(EndLevelDelayEvent());
        // Lancement de l'animation de win
        mechAnimator.SetTrigger("Win");
        // Parenting to the exit makes the mech move with that transform from here on.
        transform.parent = exit;
    }

    /// <summary>
    /// Waits in scaled time, so a zero time scale delays the event.
    /// </summary>
    IEnumerator EndLevelDelayEvent()
    {
        yield return new WaitForSeconds(1.5f);

        if(OnEndLevelDelayed != null)
            OnEndLevelDelayed();
    }

    /// <summary>
    /// All saving happens inside the CheckUnlocks callback, after the unlock screen finishes. It
    /// writes the TV flags, unlocks the next level, updates stats, checks achievements, saves and
    /// pauses the sounds.
    /// </summary>
    public void EndLevel()
    {
        unlockScreen.CheckUnlocks(SavesLoader.data.currentWorldIndex, SavesLoader.data.currentLevelIndex, () =>
        {
            endlevelmenu.gameObject.SetActive(true);

            miniTVIndexUnlockedList.ForEach((int miniTVIndex) =>
            {
                // An index of -1 writes no flag, but the achievement totals below still add the
                // full list counts.
                if (miniTVIndex > -1)
                    SavesLoader.data.level.miniTVunlocked[miniTVIndex] = true;
            });

            bigTVIndexUnlockedList.ForEach((int bigTVIndex) =>
            {
                if (bigTVIndex > -1)
                    SavesLoader.data.level.BIGTVunlocked[bigTVIndex] = true;
            });
            SavesLoader.data.UnlockNextLevel();
            SavesLoader.data.ach_MINITVCOUNT += miniTVIndexUnlockedList.Count;
            SavesLoader.data.ach_BIGTVCOUNT += bigTVIndexUnlockedList.Count;
            AchievementsManager.Instance.CheckMiniTVAch();
            AchievementsManager.Instance.CheckBigTVAch();
            AchievementsManager.Instance.CheckCanonCountAch();
            AchievementsManager.Instance.CheckAllLevelClear();
            AchievementsManager.Instance.CheckDodgeCountAch();
            AchievementsManager.Instance.CheckPlayTimeAch();
            AchievementsManager.Instance.CheckJumpCountAch();
            AchievementsManager.Instance.CheckLianaCountAch();
            AchievementsManager.Instance.CheckSlideCountAch();
            AchievementsManager.Instance.CheckCircuitCountAch();
            SavesLoader.Save();
            MechSoundsManager.Instance.PauseAllSounds();
        });
    }

    IEnumerator goToExitPos(Vector3 exitPos, float time)
    {
        yield return null;
    }


    //---COLLISIONS-----
    public bool isGrounded()
    {
        // Ground and wall checks come from the body colliders' contact counts, which the respawn
        // reset sets to zero.
        return footCollider.isCollision();
    }

    public bool isLeftBlocked()
    {
        return leftCollider.isCollision();
    }


    public bool isRightBlocked()
    {
        return rightCollider.isCollision();
    }

    //---GAMEPLAY----
    public void MovementEnabled(bool e)
    {
        moveController.moveEnabled = e;
        jumpController.jumpEnabled = e;
    }

    /// <summary>
    /// Returns the object the TV should trail, or null when it does not follow. A TV with points
    /// above 1 is big, and ghost-mode TVs count and score but are not recorded for unlocking.
    /// </summary>
    public GameObject addMiniTV(miniTVBehaviour tv)
    {
        GameObject followObject = null;

        // The first follower trails the animator object, and the second trails the first. The list
        // grows on each call until respawn.
        if (tv.follow)
        {
            if (bigTVFollowList.Count == 0)
                followObject = mechAnimator.gameObject;
            else
                followObject = bigTVFollowList[bigTVFollowList.Count - 1].gameObject;

            bigTVFollowList.Add(tv);
            tv.anim.indexAnim = 1;
        }

        if (tv.points > 1)
        {
            bigTVCount++;
            if (!tv.ghostMode)
                bigTVIndexUnlockedList.Add(tv.miniTVLevelIndex);
            hud.bigTVScoreCount.AddTV(tv);
          

            // Only the first five big TVs of a life play a sound; a sixth plays none.
            switch (bigTVCount)
            {
                case 1:
                    bigTVFree1Sound.Play(true);
                    break;
                case 2:
                    bigTVFree2Sound.Play(true);
                    break;
                case 3:
                    bigTVFree3Sound.Play(true);
                    break;
                case 4:
                    bigTVFree4Sound.Play(true);
                    break;
                case 5:
                    bigTVFree5Sound.Play(true);
                    break;
            }
        }
        else
        {
            miniTVCount++;
            miniTVFreeSound.Play(true);
            if (!tv.ghostMode)
                miniTVIndexUnlockedList.Add(tv.miniTVLevelIndex);
            hud.miniTVScoreCount.AddTV(tv);
        }


        return followObject;
    }

    public void AimantModeOn()
    {
        if(OnAimantModeOn != null)
            OnAimantModeOn();
    }

    public void AimantModeOff()
    {
        if(OnAimantModeOff != null)
            OnAimantModeOff();
    }

    /// <summary>
    /// Disables both colliders and movement, speeds the camera to 8, starts the ride update and
    /// plays the enter animation. The old camera speeds are captured in the end callback below.
    /// </summary>
    public void OnCircuitEnter(CircuitElectrick circuit)
    {
        float oldCameraVSpeed;
        float oldCameraHSpeed;

        bodyCollider.enabled = false;
        deathCollider.enabled = false;
        oldCameraVSpeed = mechCameraBehaviour.VmoveSpeed;
        oldCameraHSpeed = mechCameraBehaviour.HmoveSpeed;
        mechCameraBehaviour.VmoveSpeed = 8f;
        mechCameraBehaviour.HmoveSpeed = 8f;

        MovementEnabled(false);
        alternativeUpdateEvent += InCircuitUpdate;
        // Assigning null inside the class drops every magnet subscriber, and the end callback does
        // not restore them.
        OnMagnetEvent = null;

        mechAnimator.SetBool("InCircuit", true);
        mechAnimator.SetTrigger("CircuitEnter");
        AnimatorCircuitEnterLast = true;

        SavesLoader.data.ach_CIRCUITCOUNT++;

        // The end callback undoes the setup and flattens z. It runs when the last point is
        // reached, or from the respawn reset if the mech dies during the ride.
        currentCircuit = new CircuitParkourHandler(circuit, this.gameObject, delegate()
        {
            currentCircuit = null;
            alternativeUpdateEvent -= InCircuitUpdate;
            MovementEnabled(true);
            bodyCollider.enabled = true;
            deathCollider.enabled = true;
            mechCameraBehaviour.VmoveSpeed = oldCameraVSpeed;
            mechCameraBehaviour.HmoveSpeed = oldCameraHSpeed;
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            circuitOut.Play(false);
            circuitWhile.Stop();
            mechAnimator.SetBool("InCircuit", false);
            startEffect.DoStartEffect(4);
        });
    }

    /// <summary>
    /// Non-null exactly while a ride is active; inCircuit reads it.
    /// </summary>
    CircuitParkourHandler currentCircuit = null;
    /// <summary>
    /// Moves the mech through the circuit's enter point, its waypoints and its exit, one target at
    /// a time, from the host's Update.
    /// </summary>
    private class CircuitParkourHandler
    {
        public Vector3[] points;
        public int targetWayPoint;
        public GameObject movedObj;
        public EndParkour endParkourCB;
        public float currentTime;
        public float parkourSpeed = 10f;
        private MechController mech;

        public delegate void EndParkour();

        public CircuitParkourHandler(CircuitElectrick _circuit , GameObject _movedObj, EndParkour endCB)
        {
            // Two extra slots hold enter and exit. With 3 waypoints there are 5 points: 0 is
            // enter, 1 to 3 are waypoints, 4 is exit.
            points = new Vector3[_circuit.wayPointTab.Length + 2];

            points[0] = _circuit.enter.transform.position;

            int i = 1;

            // The loop leaves i at Length + 1, which is exactly the last slot, where the exit is
            // stored.
            for (; i < _circuit.wayPointTab.Length + 1; i++)
            {
                points[i] = _circuit.wayPointTab[i - 1].transform.position;
            }
            points[i] = _circuit.exit.transform.position;
            movedObj = _movedObj;
            targetWayPoint = 0;
            endParkourCB = endCB;
            mech = movedObj.GetComponent<MechController>();
            mech.forceBossNewRay = true;
            mech.forceBossNewRayPos = mech.transform.position;
            AjustSprite();
            mech.circuitIn.Play(true);
        }

        /// <summary>
        /// When the next target lies within 0.4 of the mech's height, the animator's local y drops
        /// to 0; otherwise the offset is left as is.
        /// </summary>
        private void AjustSprite()
        {
            if (MathfUtilities.Approximately(points[targetWayPoint].y, movedObj.transform.position.y, 0.4f))
            {
                Vector3 newpos = mech.mechAnimator.transform.localPosition;
                newpos.y = 0f;
                mech.mechAnimator.transform.localPosition = newpos;
            }
            else
            {
                Vector3 newpos = mech.mechAnimator.transform.localPosition;
                mech.mechAnimator.transform.localPosition = newpos;
            }
        }

        /// <summary>
        /// Each frame keeps the loop sound going, pins the velocity at zero and forces the idle
        /// state, so physics and input cannot pull the mech off the path.
        /// </summary>
        public void Update()
        {
            mech.circuitWhile.Play(false);
            mech.GetComponent<Rigidbody>().velocity = Vector3.zero;
            mech.moveController.mechState = MoveController.State.idle;

            // Reaching a point is judged on x and y only, within 0.05; z is ignored.
            if (MathfUtilities.Approximately(points[targetWayPoint].x, movedObj.transform.position.x, 0.05f) &&
                MathfUtilities.Approximately(points[targetWayPoint].y, movedObj.transform.position.y, 0.05f))
            {
                targetWayPoint++;

                mech.forceBossNewRay = true;
                mech.forceBossNewRayPos = mech.transform.position;

                // Past the exit, the animator offset returns to 1 and the mech is pushed one unit
                // along the last segment before the end callback runs.
                if (targetWayPoint == points.Length)
                {
                    Vector3 newpos = mech.mechAnimator.transform.localPosition;
                    newpos.y = 1f;
                    mech.mechAnimator.transform.localPosition = newpos;
                    // Normalizing the exit minus the previous point gives a step of exactly length
                    // 1 in the exit direction.
                    mech.transform.position += (points[points.Length - 1] - points[points.Length - 2]).normalized;
                    endParkourCB();
                }
                else
                    AjustSprite();
            }
            else if (mech.specialMoveCircuit || (MathfUtilities.Approximately(points[targetWayPoint].x, movedObj.transform.position.x, 0.4f) &&
                MathfUtilities.Approximately(points[targetWayPoint].y, movedObj.transform.position.y, 0.4f)))
            {
                // Close to the target (within 0.4) the mech moves at a constant 30 units per
                // second so it actually arrives. Lerp alone only slows down as it approaches.
                movedObj.transform.position = Vector3.MoveTowards(movedObj.transform.position, points[targetWayPoint], Time.deltaTime * parkourSpeed * 3);
            }
            else
            {
                // Far from the target it covers a share of the remaining gap each frame. At 60 fps
                // that share is about 10/60, roughly 17 percent.
                movedObj.transform.position = Vector3.Lerp(movedObj.transform.position, points[targetWayPoint], Time.deltaTime * parkourSpeed);
            }
        }
    }

    /// <summary>
    /// Does nothing once the ride has ended, even if this method is still subscribed.
    /// </summary>
    private void InCircuitUpdate()
    {
        if (currentCircuit != null)
        {
            currentCircuit.Update();
        }
    }

    /// <summary>
    /// A Death call during these seconds is refused and neither kills nor spends a charge.
    /// </summary>
    private IEnumerator InvincibleForSeconds(float seconds)
    {
        invincible = true;
        yield return new WaitForSeconds(seconds);
        invincible = false;
    }

    /// <summary>
    /// Public entry point to Death that discards its result.
    /// </summary>
    public void Kill()
    {
        Death();
    }
    
    /// <summary>
    /// Returns true only when the mech actually dies. On refusal, OnTriggerEnter keeps the deadly
    /// object for a retry.
    /// </summary>
    bool Death()
    {
        if (dead || invincible || killPreventCount > 0)
        {
            // A charge is spent only while no invincibility is running; it buys two seconds of
            // invincibility.
            if(killPreventCount > 0 && !invincible)
            {
                StartCoroutine(InvincibleForSeconds(2));
                killPreventCount--;
            }
            
            return false;
        }

        // Plays the death sound, counts the death, checks the death achievement and shakes the
        // screen along the curve.
        deathSound.Play(true);
        SavesLoader.data.ach_DEATHCOUNT++;
        AchievementsManager.Instance.CheckDeathCountAch();
        ShakeEffect.StartShake(
            new ShakeEffect.shakeOptions()
            .setCurve(shakeDeathCurve)
            .setUseCurve(true)
            .setCurveFrequency(0.3f)
            .setTime(0.3f)
            );

        // Raised at the moment of death. OnDeathEvent is raised only after the respawn reset.
        if (OnPreDeathEvent != null)
            OnPreDeathEvent();

        GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Disabling the collider stops further triggers until the reset turns it back on.
        GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
        MovementEnabled(false);
        // Detached so it stops following any parent, such as the exit transform, while dead.
        GetComponent<Transform>().parent = null;
        dead = true;
        mechAnimator.SetTrigger("Death");
        return true;
    }


    /// <summary>
    /// Opacity climbs 0.01 × overlayFadeInSpeed per frame; a speed of 5 takes 20 frames. A speed of
    /// 0 or below never reaches 1, so the reset never runs.
    /// </summary>
    private IEnumerator overlayFadeIn()
    {
        blackScreen.enabled = true;
        float opacity = 0;
        blackScreen.material.SetFloat("_Opacity", opacity);

        while (opacity < 1f)
        {
            opacity += 0.01f * overlayFadeInSpeed;
            blackScreen.material.SetFloat("_Opacity", opacity);
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        // The reset runs while the screen is fully covered, so the teleport is hidden.
        _DeathResetValues();
    }

    /// <summary>
    /// Mirrors the fade-in, but ends by hiding the overlay.
    /// </summary>
    private IEnumerator overlayFadeOut()
    {
        blackScreen.enabled = true;
        float opacity = 1f;
        blackScreen.material.SetFloat("_Opacity", opacity);

        while (opacity > 0f)
        {
            opacity -= 0.01f * overlayFadeOutSpeed;
            blackScreen.material.SetFloat("_Opacity", opacity);
            yield return null;
        }

        blackScreen.enabled = false;
    }

    /// <summary>
    /// The ride is ended first so its callback restores colliders, movement and camera speeds
    /// before the mech is moved back to startPosition.
    /// </summary>
    private void _DeathResetValues()
    {

        // endParkourCB also clears currentCircuit and removes InCircuitUpdate.
        if(currentCircuit != null)
        {
            currentCircuit.endParkourCB();
        }

        invincible = false;

        miniTVIndexUnlockedList.Clear();
        bigTVIndexUnlockedList.Clear();
        transform.parent = null;
        transform.rotation = Quaternion.identity;

        // The camera snaps to the start x and y and keeps its own z, so it does not pan across the
        // level.
        transform.position = startPosition;
        mechCamera.transform.position = new Vector3(transform.position.x, transform.position.y, mechCamera.transform.position.z);
        moveController.isRight = isRightStart;

        forceBossNewRay = false;
        deathCollisionList.Clear();
        // Zeroed so contacts counted before the teleport do not make the respawned mech read as
        // grounded or blocked.
        footCollider.collisions = 0;
        leftCollider.collisions = 0;
        rightCollider.collisions = 0;
        headCollider.collisions = 0;

        // Drops any special control handler, so the new life starts on UpdateMech.
        specialInputControls = null;
        GetComponent<Collider>().enabled = true;
        miniTVCount = 0;
        bigTVCount = 0;
        if (currentLevel == 0 && currentWorld == 0)
            multiTouchControl.yAxisOverride = -1;
        hud.miniTVScoreCount.ResetCounter();
        hud.bigTVScoreCount.ResetCounter();
        bigTVFollowList.Clear();
        // Counts respawns; this class never lowers it. Reaching 10, 15 and 20 unlocks three
        // achievements, and the unlock calls repeat on later deaths.
        deathInRow += 1;

        if (deathInRow >= 10)
            AchievementsManager.Instance.UnLockAchievement(27,100);

        if (deathInRow >= 15)
            AchievementsManager.Instance.UnLockAchievement(28,100);

        if (deathInRow >= 20)
            AchievementsManager.Instance.UnLockAchievement(29,100);

        Vector3 vec = mechAnimator.transform.localPosition;
        vec.y = 1.0f;
        mechAnimator.transform.localPosition = vec;

        SavesLoader.data.world.level.deathCount++;
        SavesLoader.Save();
        // Reapplied in case something changed Physics.gravity during the last life.
        Physics.gravity = gravity;
        MovementEnabled(true);
        dead = false;

        // Raised after the state is reset but before the respawn animation and the timer reset.
        if (OnDeathEvent != null)
            OnDeathEvent();

        moveController.moveSpeedOffset = 0;
        mechAnimator.SetTrigger("Respawn");
        startEffect.DoStartEffect(1);
        // The reset to 0 passes the timer setter even after the 3000 limit.
        currentTimer = 0f;

        StartCoroutine(overlayFadeOut());
    }

    /// <summary>
    /// Only starts the fade-in; the actual reset happens when the fade-in ends.
    /// </summary>
    public void Respawn()
    {
        StartCoroutine(overlayFadeIn());
    }

    /// <summary>
    /// Any solid collision is forwarded as OnMechCollision.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (OnMechCollision != null)
            OnMechCollision();
    }

    // death in collision with deadly land
    private void OnTriggerEnter(Collider collider)
    {
        // Triggers with any of the listed components (pickups, bosses, magnet platforms, trigger
        // areas) do not count as collisions.
        if (OnMechCollision != null && collider.GetComponent<BossPop>() == null && collider.GetComponent<miniTVBehaviour>() == null && collider.GetComponent<MagnetPlatScript>() == null && collider.GetComponent<BossPopSecurity>() == null && collider.GetComponent<TriggerArea>() == null)
            OnMechCollision();

        // A refused death stores the object so FixedUpdate can retry while it overlaps. A layer
        // listed twice in deathlyLayers is checked twice.
        for (int i = 0; i < deathlyLayers.Length; i++)
        {
            if (collider.transform.gameObject.layer == deathlyLayers[i] && !Death())
            {
                deathCollisionList.Add(collider.transform.gameObject);
            }
        }
    }

    /// <summary>
    /// Removes every entry for the object being left, so pending retries stop once the mech is out
    /// of it.
    /// </summary>
    private void OnTriggerExit(Collider collider)
    {
        if (deathCollisionList.Count > 0)
            deathCollisionList.RemoveAll(c => c == collider.transform.gameObject);
    }
}
