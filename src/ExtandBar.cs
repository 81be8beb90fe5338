using System;
using UnityEngine;

/// <summary>
/// A bar that slides from where it is placed (its start) to endPos (local) over duration, and
/// back. DoBackExtand waits backExtandDelay before sliding back. The end delegate runs once the
/// slide is over.
/// </summary>
public class ExtandBar : MonoBehaviour
{
    public Vector3 endPos;
    public float duration = 0.3f;
    public float backExtandDelay = 0f;

    public bool isExtand = false;
    public bool extanding = false;
    // True from the DoBackExtand call, delay included, until the bar is back at its start.
    public bool extandingBack = false;

    private Vector3 startPos;
    private Vector3 fromPos;
    private float time;
    private float delay;
    private Action endDelegate;
    private bool init = false;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// The moves may be called before Start, so they take the start position too.
    /// </summary>
    void Init()
    {
        if (!init)
        {
            startPos = transform.localPosition;
            init = true;
        }
    }

    public void DoExtand()
    {
        DoExtand(null);
    }

    public void DoExtand(Action onEnd)
    {
        StartMove(onEnd, 0f);
        extanding = true;
    }

    public void DoBackExtand()
    {
        DoBackExtand(null);
    }

    public void DoBackExtand(Action onEnd)
    {
        StartMove(onEnd, backExtandDelay);
        extandingBack = true;
    }

    // A new move replaces the one running, and its end delegate.
    void StartMove(Action onEnd, float wait)
    {
        Init();
        extanding = false;
        extandingBack = false;
        endDelegate = onEnd;
        fromPos = transform.localPosition;
        time = 0f;
        delay = wait;
    }

    public void clearEndDelegate()
    {
        endDelegate = null;
    }

    public void goToStartPos()
    {
        Init();
        isExtand = false;
        extanding = false;
        extandingBack = false;
        transform.localPosition = startPos;
    }

    void Update()
    {
        if (!extanding && !extandingBack)
            return;

        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }

        time += Time.deltaTime;
        float k = Mathf.Clamp01(time / duration);
        transform.localPosition = Vector3.Lerp(fromPos, extanding ? endPos : startPos, k);

        if (k >= 1f)
        {
            isExtand = extanding;
            extanding = false;
            extandingBack = false;
            Action end = endDelegate;
            endDelegate = null;
            if (end != null)
                end();
        }
    }
}
