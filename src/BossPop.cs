/*
 * A mech entering the trigger is recorded as currentMech and flags a pop, and the next Update pops
 * the boss at this object's position unless the boss is already spawned. Leaving clears
 * currentMech, which BossPopSecurity reads.
 */
using UnityEngine;

public class BossPop : MonoBehaviour
{
	public BossBehaviour boss;
	public MechController currentMech;
	public BossPopSecurity security;
	bool PopBoss = false;

	

	// Update is called once per frame
	void Update ()
	{
		if (PopBoss)
		{
			PopBoss = false;
			if (!boss.isSpawn)
				boss.PopBoss(transform.position);
		}
	}

	void OnTriggerEnter (Collider collider)
	{
		MechController mech = collider.GetComponent<MechController>();
		if (mech != null)
		{
			currentMech = mech;
			PopBoss = true;
		}
	}

	void OnTriggerExit (Collider collider)
	{
		if (currentMech == collider.GetComponent<MechController>())
			currentMech = null;
	}

	void OnDrawGizmos ()
	{
		Color oldCol = Gizmos.color;
		Color newCol = Color.green;
		newCol.a = 0.3f;
		Gizmos.color = newCol;

		BoxCollider trigger = GetComponent<BoxCollider>();
		Gizmos.DrawCube(transform.position + trigger.center, trigger.size);
		
		Gizmos.color = oldCol;
	}
}
