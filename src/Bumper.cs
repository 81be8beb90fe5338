/*
 * Launches a mech that enters the trigger straight up at bumpForce, at most once per reloadTime. A
 * coroutine lifts the bumper top along with the mech, then lowers it. Death of the player mech
 * stops the motion and resets the top.
 */
using UnityEngine;
using System.Collections;

public class Bumper : MechMonoBehaviour 
{
    public SpriteRenderer bumperTop;
    public Animator bumperAnimator;

    /// <summary>
    /// Starting at -100 lets the first bump happen at once.
    /// </summary>
    private float lastBump = -100;

    public float reloadTime = 1.0f;
    public float bumpForce = 50f;
    public float bumperHeight = 3f;

    void Start()
    {
        mechController.OnDeathEvent += OnMechDeath;
    }

    void OnDestroy()
    {
        if (mechController != null)
        {
            mechController.OnDeathEvent -= OnMechDeath;
        }
    }

    /// <summary>
    /// Returns the top to rest and stops the bump animation so the level resets cleanly.
    /// </summary>
    void OnMechDeath()
    {
        StopAllCoroutines();
        Vector3 pos = bumperTop.transform.localPosition;
        pos.y = 0;
        bumperTop.transform.localPosition = pos;
        bumperAnimator.SetBool("Bumping", false);
        
    }

    void OnTriggerEnter(Collider collider)
    {
        MechController mechController = collider.GetComponent<MechController>();

        if (mechController != null && lastBump < Time.time - reloadTime)
        {
            lastBump = Time.time;
            // Only one bump coroutine runs at a time.
            StopAllCoroutines();
            StartCoroutine(bump(mechController));
        }
    }

    IEnumerator bump(MechController mech)
    {
        //Up de bump
        Vector3 v = mech.moveController.GetComponent<Rigidbody>().velocity;
        // Only the vertical velocity is replaced; horizontal speed is kept.
        v.y = bumpForce;
        mech.moveController.GetComponent<Rigidbody>().velocity = v;
        // Marks the mech as jumped so its jump logic treats it as airborne.
        mech.jumpController.jumpPhase = JumpController.JumpPhase.Jumped;

        float currentTime = 0;
        // The lowering takes 0.2 s less than reload; with the default 1 s that is 0.8 s.
        float descentTime = reloadTime - 0.2f;
        // The top keeps its starting vertical offset from the mech while it rises.
        float yDif = bumperTop.transform.position.y - mech.transform.position.y;
        bumperAnimator.SetBool("Bumping", true);
        // Keeps the top at its starting offset from the mech until it passes bumperHeight, or
        // until the mech stops rising (a ceiling or an obstacle blocked it).
        while (bumperTop.transform.localPosition.y < bumperHeight && mech.moveController.GetComponent<Rigidbody>().velocity.y > 0)
        {
            Vector3 pos = bumperTop.transform.position;
            pos.y = mech.transform.position.y + yDif;
            bumperTop.transform.position = pos;
            yield return null;
            currentTime += Time.deltaTime;
        }

        //Down after delay
        currentTime = 0;
        while (currentTime < descentTime)
        {
            Vector3 pos = bumperTop.transform.localPosition;
            // With the default height 3 and 0.8 s, the top is at 1.5 after 0.4 s.
            pos.y = Mathf.Lerp(bumperHeight, 0, currentTime / descentTime);
            bumperTop.transform.localPosition = pos;
            yield return null;
            currentTime += Time.deltaTime;
        }

        //Waiting Bouncing anim
        bumperAnimator.SetBool("Bumping", false);
    }

   
}
