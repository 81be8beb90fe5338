using UnityEngine;

/// <summary>
/// Shrinks a button while a touch holds it, while activated. viewportCancelPressed is how far
/// (viewport units) a touch on it may move and still count as a click (see imButtonClickUp).
/// </summary>
public class PressedEffect : MonoBehaviour
{
    public bool activated = true;
    public float viewportCancelPressed = 0.05f;
    public float pressedScale = 0.9f;

    private Vector3 baseScale;

    void Awake()
    {
        baseScale = transform.localScale;
    }

    void OnEnable()
    {
        InputManager.ClickDownEvent += OnClickDown;
    }

    void OnDisable()
    {
        InputManager.ClickDownEvent -= OnClickDown;
    }

    void OnClickDown(GameObject go, InputManager.imTouch touch)
    {
        if (!activated || go != gameObject)
            return;

        transform.localScale = baseScale * pressedScale;
        touch.onUp += delegate(GameObject goUp)
        {
            transform.localScale = baseScale;
        };
    }
}
