/*
 * Turns screen touches into xAxis and yAxis for the mech. Touches arrive through
 * InputManager.ClickDownEvent, which is subscribed in Start and removed in OnDestroy. A touch
 * starting on the left half slides the joystick sprite to the touch's world x on the HUD camera
 * and is held as the joystick touch until it lifts. A touch starting on the right half is held as
 * the jump touch. Each unpaused Update reads the joystick's local x and the jump touch into the
 * axes, adds the overrides and mirrors the axes on the three button animators.
 */
using UnityEngine;

public class MechMultiTouchControl : MechMonoBehaviour
{
    //
    // Joystick & Runner Components
    //
	public float xAxis;
	public float yAxis;
    /// <summary>
    /// Added to the joystick value each frame, or used alone while no joystick touch is held;
    /// yAxisOverride is likewise added to the jump value.
    /// </summary>
    public float xAxisOverride;
    public float yAxisOverride;

    //
    // Joystick Components
    //
    public Transform joystickPivot;
    public float sensibility = 0.005f;
    public Renderer[] sprites;
    public SpriteRenderer joystick;
    public Animator leftButton;
    public Animator rightButton;
    public Animator jumpButton;

    private float touchWorldX;

    public GameObject[] cancelingGameObjects;
    MechController mechController;

    [SerializeField]
    Vector2 currentDir;
    Vector2 currentDirNormalized;
    InputManager.imTouch currentJoyTouch;
    InputManager.imTouch currentJumpTouch;

    void Start()
    {
        InputManager.ClickDownEvent += new InputManager.OnClick(OnClickDown);
        mechController = GetComponent<MechController>();
    }

    void OnDestroy()
    {
        InputManager.ClickDownEvent -= new InputManager.OnClick(OnClickDown);
    }

    void Update()
    {
        if (!mechController.pause)
        {
            UpdateRunMode();
            UpdateJoystickSprites();
        }
    }

    void UpdateJoystickSprites()
    {
        // If any of the three animators is missing, neither branch runs; during a tutorial pause
        // every button shows released whatever the axes are.
        if (leftButton != null && rightButton != null && jumpButton != null && mechController.tutoPause == false)
            {
                leftButton.SetBool("Pressed", xAxis < 0);
                rightButton.SetBool("Pressed", xAxis > 0);
                jumpButton.SetBool("Pressed", yAxis > 0);
            }

        if (leftButton != null && rightButton != null && jumpButton != null && mechController.tutoPause)
        {
            leftButton.SetBool("Pressed", false);
            rightButton.SetBool("Pressed", false);
            jumpButton.SetBool("Pressed", false);
        }
    }

    void UpdateRunMode()
    {
        // Check if touch is still toutched
        if (currentJoyTouch != null)
        {
            if (ScreenAspectMng.Instance.GetScreenAspect() == ScreenAspectMng.Aspect.SEIZE_NEUF)
            {
                // Under SEIZE_NEUF the joystick's local x is used directly within -1..1, so 1.4
                // gives 1.0 and -0.6 stays -0.6.
                xAxis = Mathf.Clamp(joystick.transform.localPosition.x, -1.0f, 1.0f);
            }
            else
            {
                // Otherwise only 0..1 is kept and its lower half snaps to full left: local x 0.3
                // or -0.2 gives -1, while 0.7 stays 0.7.
                xAxis = Mathf.Clamp(joystick.transform.localPosition.x, 0.0f, 1.0f);
                if (xAxis < 0.5f) xAxis = -1.0f;
            }
            // The override is added after clamping and the sum is not clamped again, so 0.9 plus
            // 0.5 gives 1.4.
            xAxis += xAxisOverride;
            yAxis = yAxisOverride;
        }
        else
        {
            xAxis = xAxisOverride;
            yAxis = yAxisOverride;
        }

        // override y if touched
        if (currentJumpTouch != null)
        {
            yAxis = 1.0f + yAxisOverride;
        }

        // Negative vertical input never survives: with yAxisOverride at -1.5, a held jump gives
        // -0.5, which is clamped here to 0.
        if (yAxis < 0)
            yAxis = 0;
    }

    void OnClickDown(GameObject o, InputManager.imTouch touch)
    {
        if (!mechController.pause)
        {
            for (int i = 0; i < cancelingGameObjects.Length; i++)
            {
                if (cancelingGameObjects[i] == o)
                {
                    return;
                }
            }

            // Left click
            if (touch.position.x < Screen.width / 2)
            {
                // get world pos from screen pos
                touchWorldX = mechController.hudCamera.ScreenToWorldPoint(touch.position).x;

                // The joystick jumps to this touch's x even when another joystick touch is already
                // held, but only the first held touch follows moves and clears the slot on
                // release.
                var pos = joystick.transform.position;
                joystick.transform.position = new Vector3(
                    touchWorldX,
                    pos.y,
                    pos.z
                );
                
                if (currentJoyTouch == null)
                {
                    currentJoyTouch = touch;
                    touch.onUp += delegate(GameObject go)
                    {
                        currentJoyTouch = null;
                    };

                    touch.onMove += delegate(float x, float y)
                    {
                        touchWorldX = mechController.hudCamera.ScreenToWorldPoint(touch.position).x;
                        
                        pos = joystick.transform.position;
                        joystick.transform.position = new Vector3(
                            touchWorldX,
                            pos.y,
                            pos.z
                        );
                    };
                }
            }
            // Right click
            else
            {
                if (currentJumpTouch == null)
                {
                    currentJumpTouch = touch;
                    touch.onUp += delegate(GameObject go)
                    {
                        currentJumpTouch = null;
                    };
                }
            }
        }
    }
}
