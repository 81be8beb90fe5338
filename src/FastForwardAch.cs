/*
 * Declares an empty component that only inherits MechMonoBehaviour.
 */
using UnityEngine;

public class FastForwardAch : MechMonoBehaviour
{
}
