using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Persistent full-screen black sprite in front of the main camera. FadeIn covers the screen (alpha
/// 0 to 1 over fadeInDuration), FadeOut uncovers it (1 to 0 over fadeOutDuration); onEnd runs when
/// the fade is done.
/// </summary>
public class FadeInOutEffect : MonoBehaviour
{
    static FadeInOutEffect _instance = null;
    public static FadeInOutEffect Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(FadeInOutEffect)) as FadeInOutEffect;
                if (_instance == null)
                    _instance = new GameObject("FadeInOutEffect").AddComponent<FadeInOutEffect>();
            }
            return _instance;
        }
    }

    public float fadeInDuration = 0.5f;
    public float fadeOutDuration = 0.5f;
    public SpriteRenderer blackScreen;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
        blackScreen = gameObject.AddComponent<SpriteRenderer>();
        Texture2D white = new Texture2D(1, 1);
        white.SetPixel(0, 0, Color.white);
        white.Apply();
        blackScreen.sprite = Sprite.Create(white, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1f);
        blackScreen.sortingOrder = short.MaxValue;
        blackScreen.color = new Color(0, 0, 0, 0);
        blackScreen.enabled = false;
        // Far larger than any view, so only its position has to follow the camera.
        transform.localScale = new Vector3(1000f, 1000f, 1f);
    }

    void LateUpdate()
    {
        Camera cam = Camera.main;
        if (cam != null)
            transform.position = cam.transform.position + cam.transform.forward;
    }

    /// <summary>
    /// restart starts from a clear screen; otherwise the fade goes on from the current alpha.
    /// </summary>
    public static void FadeIn(Action onEnd = null, bool restart = false)
    {
        Instance.StartFade(restart ? 0f : Instance.blackScreen.color.a, 1f, Instance.fadeInDuration, onEnd);
    }

    /// <summary>
    /// restart starts from a black screen; otherwise the fade goes on from the current alpha.
    /// </summary>
    public static void FadeOut(Action onEnd = null, bool restart = false)
    {
        Instance.StartFade(restart ? 1f : Instance.blackScreen.color.a, 0f, Instance.fadeOutDuration, onEnd);
    }

    void StartFade(float from, float to, float duration, Action onEnd)
    {
        // A new fade replaces the running one.
        StopAllCoroutines();
        StartCoroutine(Fade(from, to, duration, onEnd));
    }

    IEnumerator Fade(float from, float to, float duration, Action onEnd)
    {
        blackScreen.enabled = true;
        float time = 0f;
        while (time < duration)
        {
            // Counted first, so the end value is reached within the duration.
            time += Time.deltaTime;
            blackScreen.color = new Color(0, 0, 0, Mathf.Lerp(from, to, time / duration));
            yield return null;
        }
        blackScreen.color = new Color(0, 0, 0, to);
        blackScreen.enabled = to > 0f;
        if (onEnd != null)
            onEnd();
    }
}
