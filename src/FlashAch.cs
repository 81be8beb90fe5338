using UnityEngine;

/// <summary>
/// Records the time of the last mech death and compares it with the end of the level.
/// </summary>
public class FlashAch : MechMonoBehaviour
{
	private float						time;

	private void Start()
	{
		mechController.OnEndLevel += OnEndLevel;
		mechController.OnDeathEvent += OnMechDeath;
	}

	private void OnDestroy()
	{
		if (mechController != null)
		{
			mechController.OnEndLevel -= OnEndLevel;
			mechController.OnDeathEvent -= OnMechDeath;
		}
	}
	/// <summary>
	/// Raises the mech death event.
	/// </summary>
	private void OnMechDeath()
	{
		time = Time.time;
	}
	/// <summary>
	/// Raises the end level event.
	/// </summary>
	private void OnEndLevel()
	{
		// True when more than 40 seconds passed since the last death, or since start if there was
		// none.
		if (time + 40 < Time.time)
		{

		}
	}
}
