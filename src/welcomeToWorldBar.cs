/*
 * Shows a bar that slides in from the source's position, pauses for showDuration, then slides back
 * out in half the time. This happens only in the first level of each block of twenty build
 * indices. It attaches itself to the main camera and moves to local (-16, -8, 1) after a 0.2 s
 * delay.
 */
using UnityEngine;
using System.Collections;

public class welcomeToWorldBar : MonoBehaviour{

	public Transform source;
	public GameObject sprite;
	public SpriteRenderer[] sprites;
	public AnimationCurve moveCurve;
	public float AnimDuration;
	public float showDuration;
	private Vector3 originPos;

	// Use this for initialization
	private IEnumerator Start () {
		var currentLevel = Application.loadedLevel - 1;
		var currentWorld = 0;
		while(currentLevel > 19)
		{
			currentLevel -=20;
			currentWorld ++;
		}
		if(currentLevel!=0) yield break;
		
		transform.parent = Camera.main.transform;
		yield return new WaitForSeconds(0.2f);
		transform.localPosition = new Vector3(-16,-8,1);
		float currentTime = 0;
		Vector3 basePos = sprite.transform.localPosition;
		// The gap is in world space but is added to the local position. At curve value 0 the
		// sprite sits one gap away, and at 1 on its base position.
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
		// The exit reads the curve from 1 down to 0.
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
