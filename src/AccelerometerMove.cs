/*
 * Each frame, eases the object's local position toward the device tilt scaled by ratio, with z
 * held at 0 and a blend of 5 × deltaTime.
 */
using UnityEngine;

public class AccelerometerMove : MonoBehaviour
{

	public Vector3 ratio = new Vector3 (0.5f, 0.5f, 0.5f);
	
	// Update is called once per frame
	private void Update ()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition,
		                                       new Vector3 (Input.acceleration.x * ratio.x,
		             Input.acceleration.y * ratio.y,
		             0f), Time.deltaTime*5);
	}
}
