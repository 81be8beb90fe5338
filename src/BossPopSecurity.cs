/*
 * A mech entering this trigger while the linked pop area holds no mech cancels the boss's pop.
 */
using UnityEngine;

public class BossPopSecurity : MonoBehaviour
{
	public BossPop pop;
	public BoxCollider box;

	void OnTriggerEnter (Collider collider)
	{
		MechController mech = collider.GetComponent<MechController>();
		if (mech != null && pop.currentMech == null)
		{
			pop.boss.CancelPopBoss();
		}
	}

	void OnDrawGizmos ()
	{
	}
}
