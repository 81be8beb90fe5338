using UnityEngine;
using System.Collections;

public class ScalePop : MonoBehaviour {

	public AnimationCurve scaleCurve;
	public float effectDuration;

	public void DoScalePop()
	{
		StopAllCoroutines ();
		StartCoroutine ("ScalePopCo");
	}

	IEnumerator ScalePopCo()
	{
		float currentTime = 0;
		// Only x is read, so uniform scale is assumed; all three axes are restored to it
		// afterwards.
		float orignScale= transform.localScale.x;
		// A duration of zero or less skips the loop entirely.
		while(currentTime < effectDuration)
		{
			float scale = scaleCurve.Evaluate (currentTime / effectDuration)*orignScale;
			transform.localScale = new Vector3 (scale, scale, scale);
			yield return null;
			currentTime += Time.deltaTime;
		}
		transform.localScale = new Vector3 (orignScale, orignScale, orignScale);
	}

}
