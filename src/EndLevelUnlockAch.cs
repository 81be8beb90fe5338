/*
 * Unlocks the achievement achID, passing 100, when the mech's level ends; it subscribes in Start
 * and unsubscribes on destroy.
 */
using UnityEngine;

public class EndLevelUnlockAch : MechMonoBehaviour
{
	public int							achID;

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
		AchievementsManager.Instance.UnLockAchievement(achID, 100);
	}	
}
