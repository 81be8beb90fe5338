/*
 * Slides a sprite in from the source's position, holds it, then slides it back out at twice the
 * speed. This happens only in the first level of each block of twenty build indices. The object is
 * parented to the main camera so the display follows the view.
 */
using UnityEngine;
using System.Collections;

public class RescueFellowAnim : MonoBehaviour{

	public Transform source;
	public GameObject sprite;
	public SpriteRenderer[] sprites;
	public AnimationCurve moveCurve;
	public float AnimDuration;
	public float startDelay = 0.2f;
	public float showDuration;
	private Vector3 originPos;

	// Use this for initialization
	private IEnumerator Start () {
		// Build index 21 gives 20, reduced to 0, so it plays; index 22 gives 1 and stops here.
		// Index 0 gives -1 and also stops.
		var currentLevel = Application.loadedLevel - 1;
		var currentWorld = 0;
		while(currentLevel > 19)
		{
			currentLevel -=20;
			currentWorld ++;
		}
		if(currentLevel!=0) yield break;

		transform.parent = Camera.main.transform;
		yield return new WaitForSeconds(startDelay);
		transform.localPosition = new Vector3(8,4,1);
		float currentTime = 0;
		Vector3 basePos = sprite.transform.localPosition;
		Vector3 distance = source.position - sprite.transform.position;
		foreach (SpriteRenderer s in sprites) 
		{
			s.enabled = true;
		}
		while(currentTime < AnimDuration)
		{
			float percent = moveCurve.Evaluate(currentTime/AnimDuration);
			sprite.transform.localPosition = basePos+distance*(1-percent);
			yield return null;
			currentTime+=Time.deltaTime;
		}

		sprite.transform.localPosition = basePos;
		yield return new WaitForSeconds(showDuration);
		// Halving changes the field itself, so the exit takes half the entry time.
		AnimDuration /=2;
		currentTime = 0;
		while(currentTime < AnimDuration)
		{
			float percent = moveCurve.Evaluate(1-currentTime/AnimDuration);
			sprite.transform.localPosition = basePos+distance*(1-percent);
			yield return null;
			currentTime+=Time.deltaTime;
		}
		foreach (SpriteRenderer s in sprites) 
		{
			s.enabled = false;
		}
	}
}
