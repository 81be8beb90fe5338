/*
 * Every frame after startDelay, turns the canon toward the mech. It spawns a bullet aimed at the
 * mech whenever shotCooldown has passed.
 */
using UnityEngine;
using System.Collections;

public class ShoterEnemy : MechMonoBehaviour {
	public ShoterEnemyBullet bullet;
	public float shotCooldown = 2;
	public Transform canon;
	public float startDelay = 0;
	public Transform bulletPop;
	
	private float lastShot;
	
	public void Start()
	{
		StartEffect();
	}
	
	public void StartEffect()
	{
		StopAllCoroutines();
		// Set far in the past so the first shot fires right after the start delay.
		lastShot = -100;
		StartCoroutine(behaviour());
	}
	
	public void StopEffect()
	{
	}
	
	IEnumerator behaviour()
	{
		yield return new WaitForSeconds(startDelay);
		while(enabled)
		{
			Vector3 dir = (mechController.transform.position - canon.position).normalized;
			if(dir.x > 0)
			{
				canon.right = dir;
				canon.localEulerAngles = new Vector3(0,0,canon.localEulerAngles.z);
			}
			else
			{
				// When the target is to the left, the right axis is aimed away and then turned 180
				// degrees about z. This keeps a z-only rotation whose right axis points at the
				// target.
				canon.right = -dir;
				canon.localEulerAngles = new Vector3(0,0,(canon.localEulerAngles.z + 180) % 360);
			}
			
			if(lastShot + shotCooldown < Time.time)
			{
				Shot();
				lastShot = Time.time;
			}
			yield return null;
		}
	}
	
	public void Shot()
	{
		ShoterEnemyBullet b = Instantiate(bullet.gameObject).GetComponent<ShoterEnemyBullet>();
		b.dir = (mechController.transform.position - transform.position).normalized;
		b.transform.position = bulletPop.position;
	}
}
