/*
 * Moves a bullet along dir at speed units per second. Touching a mech kills it, and touching
 * anything else destroys the bullet.
 */
using UnityEngine;

public class ShoterEnemyBullet : MonoBehaviour {
	public float speed = 2;
	public Vector3 dir = Vector3.zero;
	
	void Update()
	{
		transform.position = transform.position + dir * speed * Time.deltaTime;
	}
	
	void OnTriggerEnter(Collider collider) {
		MechController mech = collider.GetComponent<MechController>();
		if(mech != null)
		{
			mech.Kill();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
