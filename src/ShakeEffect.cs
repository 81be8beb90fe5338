using UnityEngine;

/// <summary>
/// Camera shake: for the options' time, the camera is moved each frame by a random offset of
/// the options' intensity (scaled by the curve when useCurve), then put back where it would be.
/// Lives on the main camera; it is added there by the first shake if the scene has none.
/// </summary>
public class ShakeEffect : MonoBehaviour
{
    [System.Serializable]
    public class shakeOptions
    {
        public float intensity = 0.3f;
        public float time = 0.5f;
        public bool useCurve = false;
        public AnimationCurve curve;
        /// <summary>
        /// Seconds the curve takes to run once; it repeats over a longer shake.
        /// </summary>
        public float curveFrequency = 1f;

        public shakeOptions()
        {
        }

        public shakeOptions(shakeOptions other)
        {
            intensity = other.intensity;
            time = other.time;
            useCurve = other.useCurve;
            curve = other.curve;
            curveFrequency = other.curveFrequency;
        }

        public shakeOptions setCurve(AnimationCurve _curve) { curve = _curve; return this; }
        public shakeOptions setUseCurve(bool _useCurve) { useCurve = _useCurve; return this; }
        public shakeOptions setCurveFrequency(float _curveFrequency) { curveFrequency = _curveFrequency; return this; }
        public shakeOptions setTime(float _time) { time = _time; return this; }
    }

    static ShakeEffect _instance = null;
    static ShakeEffect Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ShakeEffect)) as ShakeEffect;
                if (_instance == null)
                    _instance = Camera.main.gameObject.AddComponent<ShakeEffect>();
            }
            return _instance;
        }
    }

    private shakeOptions current = null;
    private float currentTime;
    private Vector3 offset = Vector3.zero;

    /// <summary>
    /// Starts a shake, replacing the one running.
    /// </summary>
    public static void StartShake(shakeOptions options)
    {
        Instance.current = options;
        Instance.currentTime = 0f;
    }

    public static void StopShake()
    {
        Instance.current = null;
    }

    void LateUpdate()
    {
        Vector3 newOffset = Vector3.zero;

        if (current != null)
        {
            currentTime += Time.deltaTime;
            if (currentTime >= current.time)
            {
                current = null;
            }
            else
            {
                float amplitude = current.intensity;
                if (current.useCurve)
                    amplitude *= current.curve.Evaluate((currentTime / current.curveFrequency) % 1f);
                newOffset = Random.insideUnitCircle * amplitude;
            }
        }

        // Only the change of offset is applied, so whatever else moves the camera is kept.
        transform.position += newOffset - offset;
        offset = newOffset;
    }
}
