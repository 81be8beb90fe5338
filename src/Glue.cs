/*
 * Slows mechs inside the trigger by adding speedMalus to their moveSpeedOffsetAbs, and removes it
 * when the tracked mech leaves. If the player mech dies while it is the tracked one, the malus is
 * also removed.
 */
using UnityEngine;

public class Glue : MechMonoBehaviour
{
    public Animator glueAnimator;
    public float speedMalus = 3;

    private MechController currentMechController;

    void Start()
    {
        // Without this, a mech that dies in glue would keep the malus after respawning.
        mechController.OnDeathEvent += () => 
        {
            if (currentMechController == mechController)
            {
                currentMechController = null;
                mechController.moveController.moveSpeedOffsetAbs -= speedMalus;
            }
        };
    }

    void OnTriggerEnter(Collider collider)
    {
        MechController collisionMechController = collider.GetComponent<MechController>();
        if (collisionMechController != null)
        {
            // Only the latest entering mech is tracked, although each entry adds the malus.
            currentMechController = collisionMechController;
            glueAnimator.SetTrigger("EnterGlue");
            collisionMechController.moveController.moveSpeedOffsetAbs += speedMalus;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        MechController collisionMechController = collider.GetComponent<MechController>();
        if (collisionMechController != null)
        {
            // The malus is removed only from the tracked mech, matching the one add that is
            // remembered.
            if (collisionMechController == currentMechController)
            {
                currentMechController = null;
                collisionMechController.moveController.moveSpeedOffsetAbs -= speedMalus;
            }
        }
    }
}
