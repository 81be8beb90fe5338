/*
 * Repeatedly fires a flame after startDelay: it triggers the animation and turns the damage box on
 * for duration seconds, then off for cooldown seconds. StartEffect restarts this cycle from the
 * beginning.
 */
using UnityEngine;
using System.Collections;

public class Feu : MonoBehaviour 
{
    public Animator flame;
    public BoxCollider box;

    public float startDelay;

    public float duration = 1;
    public float cooldown = 2;

    void Start()
    {
        StartEffect();
    }

    public void StartEffect()
    {
        // Stopping first keeps two cycles from overlapping when StartEffect is called again.
        StopAllCoroutines();
        StartCoroutine(behaviour());
    }

    IEnumerator behaviour()
    {
        yield return new WaitForSeconds(startDelay);
        while (enabled)
        {
            flame.SetTrigger("Fire");
            box.enabled = true;

            yield return new WaitForSeconds(duration);

            // The box is active only during the flame, so contact is harmless during cooldown.
            box.enabled = false;

            yield return new WaitForSeconds(cooldown);
        }
    }
}
