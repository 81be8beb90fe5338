using UnityEngine;

public class pulseEffect : MonoBehaviour
{
	public AnimationCurve curve; // Set through the inspector
	
	// Update is called once per frame
	private void Update ()
	{
		// Scale is overwritten every frame; a curve value of 2 gives (2,2,2).
		transform.localScale = (new Vector3 (1, 1, 1)) * (curve.Evaluate (Time.time));
	}
}
