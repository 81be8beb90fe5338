/*
 * Animates a gauge made of a bar scaled along x and a cursor moved along x to match a fill value.
 * Setting currentFill works out a target bar length and cursor offset and starts updateFill.
 * updateFill eases both toward those targets, with cursor particles emitting while they move.
 * Start places the gauge at startFill without animation and saves the base scale used by
 * FillEffect.
 */
using System.Collections;
using UnityEngine;

public class ScoreBar : MonoBehaviour
{

    public SpriteRenderer bg;
    public SpriteRenderer cursor;
    public SpriteRenderer fullBar;


    private float _currentFill = 0.0f;

    public float currentFill
    {
        get
        {
            return _currentFill;
        }
        set 
        {
            // Setting the same value again is ignored, so it neither restarts the particles nor
            // the easing.
            if (_currentFill != value)
            {
                _currentFill = value;
                UpdateDisplay();
            }
        }
    }
    public float Lenght = 5.0f;

    public float startFill = 0.5f;
    
    private float targetLenght;

    public float cursorMaxDistance;
    private float targetCursorDistance;

    public float fillSpeed = 2;

    public ParticleEmitter[] particleCursor;

    private bool updatingFill = false;

    public AnimationCurve selectionScaleCurve;
    public float selectionEffectDuration = 0.5f;

    private float originScale;


    void Start()
    {
        _currentFill = startFill;
        fullBar.transform.localScale = new Vector3(Lenght*_currentFill,1.0f,1.0f);
        cursor.transform.localPosition = new Vector3(cursorMaxDistance * _currentFill, 0.0f);

        originScale = this.transform.localScale.x;
    }

    void OnEnable()
    {
        // A fill cut short by deactivation goes on easing when the gauge is back.
        if(updatingFill)
            StartCoroutine("updateFill");
    }

    void UpdateDisplay()
    {
        targetLenght = Lenght * currentFill;
        targetCursorDistance = cursorMaxDistance * currentFill;
        // A running updateFill reads the new targets on its next frame, so a second one is not
        // started.
        if(!updatingFill)
            StartCoroutine("updateFill");
    }

    /// <summary>
    /// Pulses the whole gauge: its scale follows selectionScaleCurve times the scale saved in
    /// Start, then returns to that scale.
    /// </summary>
    IEnumerator FillEffect()
    {
        float currentTime = 0.0f;
        while (currentTime < selectionEffectDuration)
        {
            float scale = selectionScaleCurve.Evaluate(currentTime / selectionEffectDuration)*originScale;
            transform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForFixedUpdate();
            currentTime += Time.deltaTime;
        }
        transform.localScale = new Vector3(originScale, originScale, originScale);
    }

    IEnumerator updateFill()
    {
        updatingFill = true;
        for (int i = 0; i < particleCursor.Length; i++)
        {
            particleCursor[i].emit = true;
        };

        // Each frame closes a fixed fraction (fixedDeltaTime times fillSpeed) of the bar's gap and
        // stops within 0.05 of the target. Example: Lenght 5 and fill 0.5 give a target of 2.5;
        // with a fraction of 0.04, the first step from 0 reaches 0.1.
        while (fullBar.transform.localScale.x < targetLenght-0.05f || fullBar.transform.localScale.x > targetLenght+0.05f)
        {
            fullBar.transform.localScale = new Vector3(Mathf.Lerp(fullBar.transform.localScale.x, targetLenght, Time.fixedDeltaTime * fillSpeed), 1.0f, 1.0f);
            cursor.transform.localPosition = new Vector3(Mathf.Lerp(cursor.transform.localPosition.x, targetCursorDistance, Time.fixedDeltaTime * fillSpeed), 0.0f,0.0f);
            yield return null;
        }
        // Snaps both values to their exact targets, including the cursor, which the loop never
        // checks.
        fullBar.transform.localScale = new Vector3(targetLenght, 1.0f, 1.0f);
        cursor.transform.localPosition = new Vector3(targetCursorDistance, 0.0f);
        updatingFill = false;
        for (int i = 0; i < particleCursor.Length; i++)
        {
            particleCursor[i].emit = false;
        };
    }
}
