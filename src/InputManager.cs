using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns each new touch, or a mouse press when there is no touch, into an imTouch and raises
/// ClickDownEvent with the object under it as seen through cam (null over nothing). The touch
/// then raises onMove while it moves and onUp, with the object under the finger, on release.
/// </summary>
public class InputManager : MonoBehaviour
{
    public delegate void OnClick(GameObject go, imTouch touch);
    public static event OnClick ClickDownEvent;

    public Camera cam;

    static InputManager _instance = null;
    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(InputManager)) as InputManager;
            return _instance;
        }
    }

    public class imTouch
    {
        public delegate void touchUp(GameObject goUp);
        public delegate void touchMove(float x, float y);

        public event touchUp onUp;
        /// <summary>
        /// Gets the move in screen pixels; position is already the new one.
        /// </summary>
        public event touchMove onMove;

        public Vector3 position;
        /// <summary>
        /// The object the touch began on.
        /// </summary>
        public GameObject goDown;

        public imTouch(Vector3 _position, GameObject _goDown)
        {
            position = _position;
            goDown = _goDown;
        }

        public void Move(Vector3 newPosition)
        {
            Vector3 delta = newPosition - position;
            position = newPosition;
            if (onMove != null)
                onMove(delta.x, delta.y);
        }

        public void Up(Vector3 newPosition, GameObject goUp)
        {
            position = newPosition;
            if (onUp != null)
                onUp(goUp);
        }
    }

    /// <summary>
    /// Calls back on the release of touch over the object it began on, unless it moved farther
    /// than cancel (in viewport units, 1 = the screen size) from where it began.
    /// </summary>
    public class imButtonClickUp
    {
        private imTouch touch;
        private imTouch.touchUp callback;
        private float cancel;
        private Vector3 startPosition;
        private bool canceled = false;

        public imButtonClickUp(imTouch _touch, imTouch.touchUp _callback, float _cancel)
        {
            touch = _touch;
            callback = _callback;
            cancel = _cancel;
            startPosition = touch.position;
            touch.onMove += OnMove;
            touch.onUp += OnUp;
        }

        void OnMove(float x, float y)
        {
            Vector3 delta = touch.position - startPosition;
            if (new Vector2(delta.x / Screen.width, delta.y / Screen.height).magnitude > cancel)
                canceled = true;
        }

        void OnUp(GameObject goUp)
        {
            OnMove(0f, 0f);
            if (!canceled && goUp == touch.goDown)
                callback(goUp);
        }
    }

    // Touches in progress by finger id; the mouse is -1.
    private Dictionary<int, imTouch> touches = new Dictionary<int, imTouch>();

    void Awake()
    {
        if (cam == null)
            cam = Camera.main;
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                    Down(t.fingerId, t.position);
                else if (t.phase == TouchPhase.Moved)
                    Move(t.fingerId, t.position);
                else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                    Up(t.fingerId, t.position);
            }
        }
        else if (Input.GetMouseButtonDown(0))
            Down(-1, Input.mousePosition);
        else if (Input.GetMouseButton(0))
            Move(-1, Input.mousePosition);
        else if (Input.GetMouseButtonUp(0))
            Up(-1, Input.mousePosition);
    }

    void Down(int id, Vector3 position)
    {
        imTouch touch = new imTouch(position, ObjectAt(position));
        touches[id] = touch;
        if (ClickDownEvent != null)
            ClickDownEvent(touch.goDown, touch);
    }

    void Move(int id, Vector3 position)
    {
        imTouch touch;
        if (touches.TryGetValue(id, out touch) && touch.position != position)
            touch.Move(position);
    }

    void Up(int id, Vector3 position)
    {
        imTouch touch;
        if (touches.TryGetValue(id, out touch))
        {
            touches.Remove(id);
            touch.Up(position, ObjectAt(position));
        }
    }

    /// <summary>
    /// Nearest collider under a screen point, among the layers cam shows.
    /// </summary>
    GameObject ObjectAt(Vector3 screenPosition)
    {
        RaycastHit hit;
        if (Physics.Raycast(cam.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity, cam.cullingMask))
            return hit.collider.gameObject;
        return null;
    }
}
