/*
 * Turns a trigger into a treadmill. A mech entering gets its move controller's treadMillForce and
 * onTreadMill set, and leaving or dying clears them. UpdateAnimationSpeed derives the belt sprite
 * flips and wheel speeds from treadMillForce.
 */
using UnityEngine;

public class TreadMillEffect : MechMonoBehaviour {
	public MechController currentMechController;
	public AnimRotateSelf sourceRotate;
	public AnimRotateSelf receptionRotate;
	public Transform[] beltTop;
	public Transform[] beltBot;
	public float treadMillForce = 5f;
	
	void Start()
	{
		// Falls back to the parent TreadMill's source and reception wheels when these are not
		// assigned.
		if(sourceRotate == null)
		{
			sourceRotate = transform.parent.GetComponent<TreadMill>().source.GetComponent<AnimRotateSelf>();
		}
		if(receptionRotate == null)
		{
			receptionRotate = transform.parent.GetComponent<TreadMill>().reception.GetComponent<AnimRotateSelf>();
		}
		UpdateAnimationSpeed();
		
		if(mechController == null)
		{
			return ;
		}
		
		// This anonymous handler is never removed. It clears the stored mech only when that mech
		// is this controller's own.
		mechController.OnDeathEvent += delegate{
			if(mechController == currentMechController)
			{
				currentMechController.moveController.treadMillForce = 0;
				currentMechController.onTreadMill = false;
				currentMechController = null;
			}
		};
	}
	
	public void UpdateAnimationSpeed()
	{
		// Example: force 5 gives beltSpeed of about -1.67, so the top belt stays at 0 degrees and
		// the bottom one is flipped 180. Both wheels turn at about -0.83. A negative force flips
		// both belts the other way.
		float beltSpeed = treadMillForce / -3f;
		if(beltSpeed > 0)
		{
			foreach(Transform t in beltTop)
				t.localEulerAngles = new Vector3(0,0,180);	
			foreach(Transform t in beltBot)
				t.localEulerAngles = new Vector3(0,0,0);
		}
		else
		{
			foreach(Transform t in beltTop)
				t.localEulerAngles = new Vector3(0,0,0);	
			foreach(Transform t in beltBot)
				t.localEulerAngles = new Vector3(0,0,180);
		}
		
		sourceRotate.SetAnimationSpeed(beltSpeed/2);
		receptionRotate.SetAnimationSpeed(beltSpeed/2);
	}

	void OnTriggerEnter(Collider collider) {
		MechController mech = collider.GetComponent<MechController>();
		if(mech != null)
		{
			currentMechController = mech;
			currentMechController.onTreadMill = true;
			currentMechController.moveController.treadMillForce = treadMillForce;
		}
	}
	
	void OnTriggerExit(Collider collider) {
		MechController mech = collider.GetComponent<MechController>();
		if(mech != null)
		{
			// Clears the exiting hero, which a death may already have cleared as the stored one.
			mech.moveController.treadMillForce = 0;
			mech.onTreadMill = false;
			currentMechController = null;
		}
	}
}
