/*
 * Slides the object along its local X axis between 0 and outDistance. Each public call stops any
 * slide already running before it starts a new one, so only one coroutine moves the transform at a
 * time.
 */
using UnityEngine;
using System.Collections;

public class CannonBehaviour : MonoBehaviour
{
    public float outDistance;
    public float speed;
    private Transform _transform;

    private void Awake()
    {
        _transform = transform;
    }

    public void ShowCanon()
    {
        StopAllCoroutines();
        StartCoroutine("ShowCannonCoroutine");
    }

    public void HideCanonAnim()
    {
        StopAllCoroutines();
        StartCoroutine("HideCanonCoroutine");
    }

    public void HideCanon()
    {
        // Stops the current slide and leaves the object wherever it happens to be. It does not
        // reset the position.
        StopAllCoroutines();
    }

    private IEnumerator ShowCannonCoroutine()
    {
        var targetX = outDistance;
        // Each frame covers the fraction deltaTime*speed of the remaining gap, so the motion slows
        // near the target. For example, with a gap of 2 and a fraction of 0.1, the object moves
        // 0.2.
        while (_transform.localPosition.x < targetX)
        {
            var pos = _transform.localPosition;
            pos.x = Mathf.Lerp(pos.x, targetX, Time.deltaTime * speed);
            _transform.localPosition = pos;
            yield return null;
        }
    }

    private IEnumerator HideCanonCoroutine()
    {
        var targetX = 0f;
        while (_transform.localPosition.x > targetX)
        {
            var pos = _transform.localPosition;
            pos.x = Mathf.Lerp(pos.x, targetX, Time.deltaTime * speed);
            _transform.localPosition = pos;
            yield return null;
        }
   }
}
