using UnityEngine;

public class PowerUpshop : MonoBehaviour 
{
    MechController currentMech;

    /// <summary>
    /// Only the stored mech leaving clears it, not any other collider.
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
        if (currentMech != null && collider.GetComponent<MechController>() == currentMech)
        {
            currentMech.isInShop = false;
            currentMech = null;
        }
    }
}
