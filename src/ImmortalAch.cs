using UnityEngine;

/// <summary>
/// Subscribes to the end of the level but takes no action on it.
/// </summary>
public class ImmortalAch : MechMonoBehaviour
{
	private void Start()
	{
		mechController.OnEndLevel += OnEndLevel;
	}
	
	private void OnDestroy()
	{
		if (mechController != null)
		{
			mechController.OnEndLevel -= OnEndLevel;
		}
	}

	/// <summary>
	/// Raises the end level event.
	/// </summary>
	private void OnEndLevel()
	{

	}
}
