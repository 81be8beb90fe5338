/*
 * Moves a pincer sprite out along local y to finalDistance and back again in a repeating cycle.
 * StartEffect resets the sprite to zero and restarts the cycle.
 */
using System.Collections;
using UnityEngine;

public class PinceBehaviour : MonoBehaviour
{
	public Transform pinceSprite;
	public float startEffectDelay = 0.0f;
	public float cooldown = 2f;
	public float speed = 2f;
	public float backSpeed = 2f;
	public float finalDistance = 0;
	
	public void Start()
	{
		StartEffect();
	}
	
	public void StartEffect()
	{
		StopAllCoroutines();
		pinceSprite.localPosition = Vector3.zero;
		StartCoroutine(behaviour());
	}
	
	public void StopEffect()
	{
	}

	IEnumerator behaviour()
	{
		yield return new WaitForSeconds(startEffectDelay);
		float currentDistance = pinceSprite.localPosition.y;
		float currentTime = 0;
		// Checked once per cycle, since the coroutine keeps running while only the component is
		// disabled.
		while(enabled)
		{			
			currentTime = Time.time;
			while(currentDistance < finalDistance)
			{
				currentDistance +=	speed * Time.deltaTime;
				pinceSprite.localPosition = new Vector3(pinceSprite.localPosition.x,currentDistance,pinceSprite.localPosition.z);
				yield return null;
			}
			currentDistance = finalDistance;
			pinceSprite.localPosition = new Vector3(pinceSprite.localPosition.x,currentDistance,pinceSprite.localPosition.z);
			yield return new WaitForSeconds(0.5f);
			while(currentDistance > 0)
			{
				currentDistance -=	backSpeed * Time.deltaTime;
				pinceSprite.localPosition = new Vector3(pinceSprite.localPosition.x,currentDistance,pinceSprite.localPosition.z);
				yield return null;
			}
			// Example: speed and backSpeed 2, finalDistance 1 and cooldown 2 give 0.5 s out, 0.5 s
			// pause and 0.5 s back, then a 0.5 s wait.
			yield return new WaitForSeconds(cooldown - (Time.time - currentTime));
		}
	}
}
