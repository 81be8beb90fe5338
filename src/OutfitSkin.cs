/*
 * Shows one outfit figure in the state given by its saved status. A status of -1 applies the
 * locked material and shows the lock sprite and unlock condition; 0 or any other value applies the
 * normal material and hides both.
 */
using UnityEngine;

public class OutfitSkin : MonoBehaviour
{
	public SpriteRenderer sprite;
	public Animator animator;
	public Material normalMat;
	public Material lockedMat;
	public SpriteRenderer lockedSprite;
	public Renderer unlockCondition;
	
	public void SetStatus(int status)
	{
		if (status == -1) // Locked
		{
			sprite.material = lockedMat;
			lockedSprite.enabled = true;
			unlockCondition.enabled = true;
		}
		else if (status == 0) // Unlock
		{
			sprite.material = normalMat;
			lockedSprite.enabled = false;
			unlockCondition.enabled = false;
		}
		else // Unlocked
		{
			sprite.material = normalMat;
			lockedSprite.enabled = false;
			unlockCondition.enabled = false;
		}
	}
}
