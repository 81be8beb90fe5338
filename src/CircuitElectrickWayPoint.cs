/*
 * An empty component with no fields or methods; its presence on a GameObject is all it adds.
 */
using UnityEngine;

public class CircuitElectrickWayPoint : MonoBehaviour 
{
}
