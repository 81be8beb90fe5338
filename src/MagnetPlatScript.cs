/*
 * Makes a platform a magnetic trigger. While the hero's mech is inside, each magnet event pushes
 * its rigidbody along transform.up scaled by power, a move-speed offset applies, and the flux
 * sound rides on the mech. While the mech is outside, the sound moves every 0.4 seconds to the
 * nearest point of the collider's world rectangle. OnTriggerEnter sets up the pull, and
 * OnMechDeath undoes it, whether reached by death or by OnTriggerExit. mechInFlux records which
 * state holds.
 */
using UnityEngine;
using Bengine;

public class MagnetPlatScript : MechMonoBehaviour {
	[Range(-250, 500)] public float power = 0;
	public GameObject middle;
	public GameObject left;
	public GameObject right;
	public GameObject middleSpritePrefab;
	public GameObject leftSpritePrefab;
	public GameObject rightSpritePrefab;
	[Range(1, 50)] public float range = 3;
	[Range(1, 100)] public int size = 1;
	
	private bool mechInFlux = false;
	
	private float lastUpdateSoundPos = -1;
	private MechSoundsManager.Sound _fluxSound;
	private MechSoundsManager.Sound fluxSound
	{
		get
		{
			if (_fluxSound == null)
			{
				// Created on first access, so power's sign at that moment picks the up or down
				// sound.
				_fluxSound = MechSoundsManager.Instance.AddSoundAt(power > 0 ? MechSoundsManager.mechSounds.magnet_up : MechSoundsManager.mechSounds.magnet_down, transform, true);
			}
			return _fluxSound;
		}
	}
	
	[SerializeField]private Rect rectBoxCollider;
	
	public void GenerateCenterPointsForSound()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		// Rotates the collider's center and size by the z angle and takes absolute sizes, giving
		// an axis-aligned rectangle. For example, a 4 by 1 box turned 90 degrees gives a rectangle
		// 1 wide and 4 tall.
		Vector3 position = transform.position + Bengine.MathUtilities.RotateAround2D(box.center, Vector3.zero, transform.localEulerAngles.z);
		Vector3 newSize = Bengine.MathUtilities.RotateAround2D(box.size, Vector3.zero, transform.localEulerAngles.z);
		rectBoxCollider = new Rect();
		newSize.x = Mathf.Abs(newSize.x);
		newSize.y = Mathf.Abs(newSize.y);
		rectBoxCollider.xMin = position.x - newSize.x / 2;
		rectBoxCollider.yMin = position.y - newSize.y / 2;
		rectBoxCollider.width = newSize.x;
		rectBoxCollider.height = newSize.y;
	}
	
	void Start()
	{
		GenerateCenterPointsForSound();
		if(fluxSound != null)
		{
			fluxSound.Play(false);
		}
	}
	
	void FixedUpdate()
	{
		if(mechController == null)
		{
			return ;
		}
		// Clamps per axis: with the rectangle spanning x 0 to 4, a mech at x 6 puts the sound at x
		// 4.
		if(!mechInFlux && lastUpdateSoundPos + 0.4f < Time.time)
		{
			Vector3 position = Vector3.zero;
			Vector3 pos = mechController.transform.position;
			
			if(pos.x < rectBoxCollider.xMin)
			{
				position.x = rectBoxCollider.xMin;
			}
			else if(pos.x > rectBoxCollider.xMax)
			{
				position.x = rectBoxCollider.xMax;
			}
			else
			{
				position.x = pos.x;
			}
			
			if(pos.y < rectBoxCollider.yMin)
			{
				position.y = rectBoxCollider.yMin;
			}
			else if(pos.y > rectBoxCollider.yMax)
			{
				position.y = rectBoxCollider.yMax;
			}
			else
			{
				position.y = pos.y;
			}
			fluxSound.audioSource.transform.position = position;
			
			lastUpdateSoundPos = Time.time;	
		}
	}
	
	void MagnetUpdate()
	{
		if(mechInFlux && mechController != null && !mechController.dead)
		{
			Vector3 dir = transform.up * power;
			mechController.transform.GetComponent<Rigidbody>().AddForce(dir);
		}
	}
	
	void OnMechDeath()
	{
		mechController.OnMagnetEvent -= MagnetUpdate;
		// Subtracts exactly what OnTriggerEnter added. With up along negative x and power 300 the
		// offset is -20; with up along world y it is 0.
		mechController.moveController.moveSpeedOffset -= ((transform.up * power)/15).x;
		mechController.OnDeathEvent -= OnMechDeath;
		mechInFlux = false;
	}
	
	void OnTriggerEnter(Collider collider) {
		if(collider.transform.tag == "Hero")
		{
			MechController mech = collider.GetComponent<MechController>();
			if(mech != null)
			{
				mechController.OnDeathEvent += OnMechDeath;
				mechController.OnMagnetEvent += MagnetUpdate;
				mechController.moveController.moveSpeedOffset += ((transform.up * power)/15).x;
				fluxSound.audioSource.transform.parent = mechController.transform;
				fluxSound.audioSource.transform.localPosition = Vector3.zero;
				mechInFlux = true;
			}
		}
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.transform.tag == "Hero")
		{
			MechController mech = collider.GetComponent<MechController>();
			// The mechInFlux check stops a repeated exit, or an exit after death already undid the
			// pull, from removing the offset twice.
			if(mech != null && mechController == mech && mechInFlux)
			{
				fluxSound.audioSource.transform.parent = transform;
				OnMechDeath();
			}
		}
	}
}
