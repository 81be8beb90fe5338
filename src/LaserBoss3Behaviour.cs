/*
 * Raises OnAnimEnd when AnimEndEvent is called, if anything has subscribed.
 */
using UnityEngine;

public class LaserBoss3Behaviour : MonoBehaviour {

    public delegate void onAnimEnd();
    public event onAnimEnd OnAnimEnd;

    public void AnimEndEvent()
    {
        if (OnAnimEnd != null)
        {
            OnAnimEnd();
        }
    }
}
