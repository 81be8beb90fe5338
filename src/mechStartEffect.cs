/*
 * DoStartEffect detaches the effect holder, places it at the mech sprite, hides the mech's
 * renderer, triggers the effect animation at the given speed and disables movement. ShowMech shows
 * the renderer and enables movement again, so the two calls form a pair.
 */
using UnityEngine;

public class mechStartEffect : MonoBehaviour 
{
    public MechController mechController;
    public Transform effectHolder;
    public Animator effectAnimator;

    public void DoStartEffect( float speed = 1 )
    {
        effectHolder.parent = null;
        effectHolder.position = mechController.mechAnimator.transform.position;
        mechController.mechAnimator.GetComponent<Renderer>().enabled = false;
        effectAnimator.speed = speed;
        effectAnimator.SetTrigger("StartEffect");

        // Movement needs to be diseabled, there's still some updates running result in mech falling.
        mechController.MovementEnabled( false );
    }

    public void ShowMech()
    {
        mechController.mechAnimator.GetComponent<Renderer>().enabled = true;
        mechController.MovementEnabled(true);
    }
}
