/*
 * Drives a mech logo animation. A coroutine moves the mech along a direction at speed for a given
 * time while each eye turns toward it, and trigger contacts move it through three stages. The
 * first contact plays Wall. The second shakes the view, turns the motion to the right and plays
 * Walk. Each later contact plays Slide and starts braking the speed down to 0, then Idle.
 */
using System.Collections;
using UnityEngine;

public class MechAnimTorsalixLogo : MonoBehaviour {
    
    public GameObject[] eyes;    
    public Animator mechSprite;
    public ShakeEffect.shakeOptions shakeOptions;

    public float speed;

    private Vector3 dir;
    private int currentAnim;

    public void StartAnimMechLogo(float duration)
    {
        StartCoroutine(mechAnim(duration));
    }

    private IEnumerator mechAnim(float duration)
    {
        this.dir = -transform.up;
        while (duration > 0)
        {
            transform.position += this.dir*Time.fixedDeltaTime*speed;
            for (int i = 0; i < eyes.Length;i++ )
            {
                // This local dir hides the field, hence this.dir above. The eye's z angle is set
                // so it points from the eye toward the body.
                Vector3 dir = transform.position - eyes[i].transform.position;
                Vector3 angle = -eyes[i].transform.localEulerAngles;
                angle.z = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                eyes[i].transform.localEulerAngles = angle;
            }
            yield return new WaitForFixedUpdate();
            duration -= Time.fixedDeltaTime;
        }
        yield return 0;
    }

    void OnTriggerEnter()
    {
        if (currentAnim == 0)
        {
            mechSprite.SetTrigger("Wall");
            currentAnim = 1;
        }
        else if (currentAnim == 1)
        {
            ShakeEffect.StartShake(shakeOptions);
            dir = transform.right;
            mechSprite.SetTrigger("Walk");
            currentAnim = 2;
        }
        else if (currentAnim == 2)
        {
            mechSprite.SetTrigger("Slide");
            StartCoroutine(slowDownSpeed());
        }
    }

    private IEnumerator slowDownSpeed()
    {
        while (speed > 0.1)
        {
            speed-=7*Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        mechSprite.SetTrigger("Idle");
        speed = 0;

    }
}
