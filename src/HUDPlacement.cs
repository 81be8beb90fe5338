/*
 * Holds references to a HUD counters object and a level text mesh, with no logic.
 */
using UnityEngine;

public class HUDPlacement : MonoBehaviour
{
    public GameObject counters;
    public TextMesh levelCurrent;
}
