/*
 * Swings fluxRotating back and forth around this object's forward axis, reversing near ±60
 * degrees, with the speed along each sweep shaped by speedCurve. Mechs inside the trigger get
 * their noise effect shown, and it is hidden again when they leave.
 */
using UnityEngine;
using System.Collections;

public class Brouilleur : MonoBehaviour
{
    public Transform fluxRotating;
    public AnimationCurve speedCurve;

    public float angleLimit = 15;
    public float speed = 5;
    public float startDelay;

    private float fluxDir = 1;

    void Start()
    {
        StartEffect();
    }

    public void StartEffect()
    {
        // Stopping first keeps repeated calls from running two swing loops at once.
        StopAllCoroutines();
        StartCoroutine(behaviour());
    }

    IEnumerator behaviour()
    {
        yield return new WaitForSeconds(startDelay);
        while (enabled)
        {
            // Euler angles read 0 to 360, so the upper band is 60–90 and the lower band 270–300,
            // which is -90 to -60.
            if ((fluxDir > 0 && (fluxRotating.localEulerAngles.z > 60 && fluxRotating.localEulerAngles.z < 90)) || (fluxDir < 0 && (fluxRotating.localEulerAngles.z > 270 && fluxRotating.localEulerAngles.z < 300)))
            {
                fluxDir = -fluxDir;
            }
            float eval;
            // eval measures progress from the +60 edge: z 0 gives 60, z 330 gives 90. When moving
            // toward +60 it is flipped, so eval/120 always runs 0 to 1 along the current sweep.
            if (fluxRotating.localEulerAngles.z > 270) eval = 60 - (fluxRotating.localEulerAngles.z - 360);
            else eval = 60 - fluxRotating.localEulerAngles.z;
            if (fluxDir > 0) eval = 120 - eval;

            float rotation = speed * Time.deltaTime * fluxDir * speedCurve.Evaluate(eval / 120);

            fluxRotating.RotateAround(transform.forward, rotation);
            yield return null;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        MechController mechController = collider.GetComponent<MechController>();
        if (mechController != null)
        {
            mechController.noiseEffect.Show();
        }
    }

    void OnTriggerExit(Collider collider)
    {
        MechController mechController = collider.GetComponent<MechController>();
        if (mechController != null)
        {
            mechController.noiseEffect.Hide();
        }
    }
}
