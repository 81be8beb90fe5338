using UnityEngine;
using System.Collections;

public class ScalePop : MonoBehaviour {

	public AnimationCurve scaleCurve;
	public float effectDuration;

	private float orignScale;
	private bool popping;

	public void DoScalePop()
	{
		StopAllCoroutines ();
		// A pop cut short is put back to its own scale first, so the new one starts from it.
		if(popping)
			transform.localScale = new Vector3 (orignScale, orignScale, orignScale);
		StartCoroutine ("ScalePopCo");
	}

	IEnumerator ScalePopCo()
	{
		float currentTime = 0;
		// Only x is read, so uniform scale is assumed; all three axes are restored to it
		// afterwards.
		orignScale= transform.localScale.x;
		popping = true;
		// A duration of zero or less skips the loop entirely.
		while(currentTime < effectDuration)
		{
			float scale = scaleCurve.Evaluate (currentTime / effectDuration)*orignScale;
			transform.localScale = new Vector3 (scale, scale, scale);
			yield return null;
			currentTime += Time.deltaTime;
		}
		transform.localScale = new Vector3 (orignScale, orignScale, orignScale);
		popping = false;
	}

}
