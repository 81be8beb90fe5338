/*
 * Plays a treadmill sound and, every 0.4 seconds, moves it to the point of the link's collider
 * rectangle nearest the mech. Start builds that rectangle from the link's collider rotated by its
 * z angle, in the same way as MagnetPlatScript. With no mech controller, Start and FixedUpdate
 * both return at once, so no sound is created.
 */
using UnityEngine;
using Bengine;

public class TreadMill : MechMonoBehaviour {
	public GameObject source;
	public GameObject reception;
	public GameObject link;
	
	public GameObject linkSpritePrefab;
	public GameObject sourceSpritePrefab;
	
	private MechSoundsManager.Sound _fluxSound;
	private MechSoundsManager.Sound fluxSound
	{
		get
		{
			if (_fluxSound == null)
			{
				_fluxSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.light_chain, transform, true);
			}
			return _fluxSound;
		}
	}
	
	[SerializeField]private Rect rectBoxCollider;
	
	private float lastUpdateSoundPos = -1;
	
	protected virtual void Start()
	{
		if(mechController == null)
		{
			return ;
		}
		GenerateCenterPointsForSound();
		fluxSound.Play(false);
	}
	
	void FixedUpdate()
	{
		if(mechController == null)
		{
			return ;
		}
		
		if(lastUpdateSoundPos + 0.4f < Time.time)
		{
			Vector3 position = Vector3.zero;
			Vector3 pos = mechController.transform.position;
			
			// Clamps each axis into the rectangle: with y spanning 2 to 3, a mech at y 5 puts the
			// sound at y 3.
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
	
	public void GenerateCenterPointsForSound()
	{
		BoxCollider box = link.GetComponent<BoxCollider>();
		// Uses the link object's transform and collider, not this object's.
		Vector3 position = link.transform.position + Bengine.MathUtilities.RotateAround2D(box.center, Vector3.zero, link.transform.localEulerAngles.z);
		Vector3 newSize = Bengine.MathUtilities.RotateAround2D(box.size, Vector3.zero, link.transform.localEulerAngles.z);
		rectBoxCollider = new Rect();
		newSize.x = Mathf.Abs(newSize.x);
		newSize.y = Mathf.Abs(newSize.y);
		rectBoxCollider.xMin = position.x - newSize.x / 2;
		rectBoxCollider.yMin = position.y - newSize.y / 2;
		rectBoxCollider.width = newSize.x;
		rectBoxCollider.height = newSize.y;
	}
}
