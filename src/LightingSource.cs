/*
 * Declares no members, so this component adds no behaviour of its own.
 */
using UnityEngine;

public class LightingSource : MonoBehaviour {


}
