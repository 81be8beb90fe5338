/*
 * Finds the CircuitElectrick in its parents. When a live hero mech enters the trigger, it passes
 * that circuit to the mech's OnCircuitEnter and sets entered. The entered flag is cleared when the
 * player mech dies.
 */
using UnityEngine;

public class CircuitEnter : MechMonoBehaviour
{
    public CircuitElectrick circuit;
    public bool entered;

    void Awake()
    {
        // Starts at the parent and stops at the nearest ancestor that has the component.
        for (Transform go = transform.parent; go != null && circuit == null; go = go.parent)
        {
            circuit = go.GetComponent<CircuitElectrick>();
        }
        if (circuit == null)
        {
            // The component is disabled and an exception is thrown, so an entrance placed outside
            // a circuit shows up at load.
            enabled = false;
            throw new System.ArgumentNullException("Circuit Enter: Circuit not found in parents");
        }
    }

    void Start()
    {
        mechController.OnDeathEvent += OnMechDeath;
    }

    void OnDestroy()
    {
        if(mechController!=null)
        {
            mechController.OnDeathEvent -= OnMechDeath;
        }
    }

    void OnMechDeath()
    {
        entered = false;
    }
    

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.tag == "Hero" )
        {
            MechController mechController = collider.GetComponent<MechController>();
            if (mechController != null && !mechController.dead)
            {
                mechController.OnCircuitEnter(circuit);
                entered = true;
            }
        }
    }
}
