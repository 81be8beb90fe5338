using UnityEngine;

public class PowerUpshop : MonoBehaviour 
{
    MechController currentMech;

    /// <summary>
    /// Any collider leaving clears the stored mech, not only the one that entered.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        MechController mech = collider.GetComponent<MechController>();
        if (mech != null)
        {
            currentMech = mech;
            currentMech.isInShop = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (currentMech != null)
        {
            currentMech.isInShop = false;
            currentMech = null;
        }
    }
}
