/*
 * Shows one level button as locked or open and sets its stars. SelectLevelMenu.LoadLevel checks
 * the locked flag set by EnableLockMode. SetStarCount shows the first cnt stars, so 2 of 3 lights
 * stars 0 and 1.
 */
using UnityEngine;

public class SelectionLevelButton : MonoBehaviour
{
	public BoxCollider boxCollider;
	public SpriteRenderer[] stars;
	public ChangeSprite buttonSprite;
	public SpriteRenderer levelNumber;
	public BlobEffect blobEffect;

	public bool locked = false;
	
	public void EnableLockMode(bool e)
	{
		if (e)
		{
			buttonSprite.SetSprite(1);
			
			for (int i = 0; i < stars.Length; i++)
				stars[i].enabled = false;
		}
		else
		{
			buttonSprite.SetSprite(0);
			
			for (int i = 0; i < stars.Length; i++)
				stars[i].enabled = true;
		}
		levelNumber.enabled = !e;
		locked = e;
	}
	
	public void SetStarCount(int cnt)
	{
		for (int i = 0; i < stars.Length; i++)
			stars[i].enabled = i < cnt;
	}
}
