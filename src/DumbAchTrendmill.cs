/*
 * Flags the mech as dumb when, while it is inside this trigger, its horizontal input pushes
 * against the treadmill force, e.g. input right while the force is negative. Entering sets
 * checking, leaving with the same mech clears it, and a mech death clears isDumb.
 */
using UnityEngine;

public class DumbAchTrendmill : MechMonoBehaviour
{
	/// <summary>
	/// Stays set after the mech leaves, until a mech death.
	/// </summary>
	public bool							isDumb;

	private MechController				currentMechController;
	private bool						checking;

	private void Start()
	{
		mechController.OnDeathEvent += OnMechDeath;
	}

	private void OnDestroy()
	{
		if (mechController != null)
		{
			mechController.OnDeathEvent -= OnMechDeath;
		}
	}
	/// <summary>
	/// Raises the mech death event.
	/// </summary>
	private void OnMechDeath()
	{
		isDumb = false;
	}

	private void Update()
	{
		if (checking == false)
			return;
		// Zero input or zero force never counts.
		if ((mechController.multiTouchControl.xAxis > 0 && mechController.moveController.treadMillForce < 0) || (mechController.multiTouchControl.xAxis < 0 && mechController.moveController.treadMillForce > 0))
			isDumb = true;
	}

	private void OnTriggerEnter(Collider collider)
	{
		MechController colliderMechController = collider.GetComponent<MechController>();
		if (colliderMechController != null)
		{
			currentMechController = colliderMechController;
			checking = true;
		}
	}

	/// <summary>
	/// Only the mech that entered stops checking when it leaves, not any other collider.
	/// </summary>
	private void OnTriggerExit(Collider collider)
	{
		if (currentMechController != null && collider.GetComponent<MechController>() == currentMechController)
		{
			currentMechController = null;
			checking = false;
		}
	}
}
