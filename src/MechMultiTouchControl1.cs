/*
 * Maps touches to the mech's axes by screen zone. A touch first landing on the left half becomes
 * the joystick touch: its start point is recorded, the pivot is placed at a quarter of the screen
 * width at its height, and the joystick sprites stay visible until it lifts. A touch on the right
 * half is held as the jump touch. Update is skipped during pause or tutorial pause. It sets xAxis
 * from where the joystick touch is now and sets yAxis to 1 while the jump touch is held.
 */
using UnityEngine;

public class MechMultiTouchControl1 : MechMonoBehaviour
{
    //
    // Joystick & Runner Components
    //
	public float xAxis;
	public float yAxis;

    //
    // Joystick Components
    //
    public Transform joystickPivot;
    public SpriteRenderer joystickBG;
    public SpriteRenderer joystick;
    public float sensibility = 0.005f;

    public GameObject[] cancelingGameObjects;

    Vector2 originJoyTouch;
    [SerializeField]
    Vector2 currentDir;
    InputManager.imTouch currentJoyTouch;
    InputManager.imTouch currentJumpTouch;

    float deltaLimit
    {
        get
        {
            // Scales with screen width: at 1920 pixels and the default 0.005 the limit is 9.6
            // pixels.
            return Screen.width * sensibility;
        }
    }

    void Start()
    {
        InputManager.ClickDownEvent += new InputManager.OnClick(OnClickDown);
    }

    void OnDestroy()
    {
        InputManager.ClickDownEvent -= new InputManager.OnClick(OnClickDown);
    }

    void Update()
    {
        if (!mechController.pause && !mechController.tutoPause)
        {
            UpdateRunMode();
            UpdateJoystickSprites();
        }
    }

    void UpdateJoystickSprites()
    {
        if (currentJoyTouch != null)
        {
            if (joystickBG != null)
                joystickBG.enabled = true;

            if (joystick != null)
                joystick.enabled = true;
        }
        else
        {
            if (joystickBG != null)
                joystickBG.enabled = false;

            if (joystick != null)
                joystick.enabled = false;
        }
    }

    void UpdateRunMode()
    {
        // Check if touch is still toutched
        if (currentJoyTouch != null)
        {
            // Compute angle from origin touch to current touch
            currentDir = currentJoyTouch.position;
            // Drag offset from the first contact: a start of (100, 300) and a current point of
            // (160, 280) give (60, -20).
            currentDir -= originJoyTouch;

            // horizontal axis
            if (currentJoyTouch.position.x < Screen.width / 4)
            {
                xAxis = -1.0f;
            }
            else if (currentJoyTouch.position.x < Screen.width / 2)
            {
                xAxis = +1.0f;
            }
            else
            {
                xAxis = +0.0f;
            }

            // Vertical axis
            yAxis = 0.0f;
        }
        else
        {
            xAxis = 0;
            yAxis = 0;
        }

        // override y if touched
        if (currentJumpTouch != null)
        {
            yAxis = 1.0f;
        }
    }

    void OnClickDown(GameObject o, InputManager.imTouch touch)
    {
        // Only pause is checked here, so touches are still captured during a tutorial pause.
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
                if (currentJoyTouch == null)
                {
                    currentJoyTouch = touch;
                    originJoyTouch = touch.position;

                    Vector3 originJoy = touch.position;
                    // The pivot's x is fixed at a quarter of the screen width whatever the touch's
                    // x. The screen z is 0 because the point comes from a 2D position, and 5 world
                    // units of depth are added after the conversion.
                    originJoy.x = Screen.width / 4;
                    joystickPivot.position = InputManager.Instance.cam.ScreenToWorldPoint(originJoy) + new Vector3(0, 0, 5);

                    touch.onUp += delegate(GameObject go)
                    {
                        currentJoyTouch = null;
                    };

                    touch.onMove += delegate(float x, float y)
                    {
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
