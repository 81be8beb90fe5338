/*
 * Shared base for boss powers, gated by the canUsePower flag.
 */
using UnityEngine;

public class BossCapa : MonoBehaviour
{
	public bool						canUsePower = true;


}
