/*
 * On the first mech entry, calls StartEffect on every MonoBehaviour of each target that has one,
 * then ignores further entries until the mech dies. Death re-arms the trigger and, with
 * triggerOnMechDeath set, fires the targets again at once. Null targets are dropped in Start and
 * before gizmos are drawn.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(BoxCollider))]
public class TriggerArea : MechMonoBehaviour
{
	public bool triggerOnMechDeath = false;
	public GameObject[] targets;
	bool triggered = false;

	void Start ()
	{
		VerifyList();

		mechController.OnDeathEvent += () =>
		                                {
			triggered = false;

			if (triggerOnMechDeath)
			{
				foreach (GameObject go in targets)
				{
					MonoBehaviour[] monos = go.GetComponents<MonoBehaviour>();

					foreach (MonoBehaviour m in monos)
					{
						// GetMethod by name finds only public methods, and Invoke with no
						// arguments suits only a parameterless one.
						var dynMethod = m.GetType().GetMethod("StartEffect");
						if (dynMethod != null)
						{
							dynMethod.Invoke(m, null);
						}
					}
				}
			}
		};
	}

	void OnTriggerEnter (Collider collider)
	{		
		MechController mech = collider.GetComponent<MechController>();
		if (mech != null)
		{
			if (!triggered)
			{
				foreach (GameObject go in targets)
				{
					MonoBehaviour[] monos = go.GetComponents<MonoBehaviour>();

					foreach (MonoBehaviour m in monos)
					{
						var dynMethod = m.GetType().GetMethod("StartEffect");
						if (dynMethod != null)
						{
							dynMethod.Invoke(m, null);
						}
					}
				}

				triggered = true;
			}
		}	
	}

	public void VerifyList ()
	{
		// Rebuilds the array without null entries, so the loops can read each target's components
		// and transform.
		targets = targets.Where(t => t != null).ToArray();
	}

	void OnDrawGizmos ()
	{
		Color oldCol = Gizmos.color;
		Color newCol = Color.yellow;
		newCol.a = 0.3f;
		Gizmos.color = newCol;

		BoxCollider trigger = GetComponent<BoxCollider>();
		Gizmos.DrawCube(transform.position + trigger.center, trigger.size);
		VerifyList();
		
		foreach (var trgt in targets)
		{
			Gizmos.DrawLine(transform.position, trgt.transform.position);
			Gizmos.DrawSphere(trgt.transform.position, 0.5f);
		}

		Gizmos.color = oldCol;
	}
}
