/*
 * A mech entering the trigger starts its win, leaving through outExit.
 */
using UnityEngine;

public class EndLevel : MonoBehaviour
{
	public Transform outExit;

	void OnTriggerEnter (Collider collider)
	{
		MechController mechTmp = collider.transform.gameObject.GetComponent<MechController>();
		
		if (mechTmp != null)
		{
			mechTmp.TriggerWin(outExit);
		}
	}
}
