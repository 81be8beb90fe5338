/*
 * Swinging vine that carries the mech. A Hero-tagged mech entering the trigger goes through
 * BeginLiane, which parents it to the vine, turns gravity off and installs UpdateLianeControls as
 * its special input handler. While the mech rides, Update swings the vine and eases the mech to
 * the grab point. Release by up input or autoRelease launches a jump, and EndLiane restores the
 * mech, as trigger exit and mech death also do. Without a rider, Update lets the vine swing back
 * to rest.
 */
using UnityEngine;

public class LianeScript : MechMonoBehaviour {

    public GameObject lianeAnchorPrefab = null;
    public GameObject lianeRopePrefab = null;
    public GameObject lianeEndPrefab = null;

    public float size = 1;
    public float lenght = 3;
	public float speed = 1;
	public float jumpForce = 5;
	public float grabDistance = 0.3f;

    private MechController currentmechController = null; 
    private Vector3 grabPosition;

    private Transform _ropeFather = null;
    /// <summary>
    /// Finds or creates the Rope child at the local origin, and caches it.
    /// </summary>
    public Transform ropeFather
    {
        get
        {
            if (_ropeFather == null)
            {
                Transform ropeTransform = transform.FindChild("Rope");

                if (ropeTransform == null)
                {
                    GameObject go = new GameObject("Rope");

                    _ropeFather = go.transform;
					_ropeFather.parent = transform;
                    _ropeFather.localPosition = Vector3.zero;
                }
                else
                {
                    _ropeFather = ropeTransform;
                }
            }

            return _ropeFather;
        }
    }


    void Start ()
	{
		quatLeft.eulerAngles = new Vector3 (0, 0, -80);
		quatRight.eulerAngles = new Vector3 (0, 0, 80);
	
		// The grab point lies lenght minus one below the pivot: a lenght of 3 puts it at (0, -2,
		// 0).
		grabPosition = new Vector3(0, -(lenght - 1), 0);

		mechController.OnPause += OnPauseEvent;
		mechController.OnUnpause += OnUnpauseEvent;
    }

	void OnDestroy ()
	{
		if (mechController != null)
		{
			mechController.OnPause -= OnPauseEvent;
			mechController.OnUnpause -= OnUnpauseEvent;
		}
	}

	void OnPauseEvent ()
	{
	}

	void OnUnpauseEvent ()
	{
		if (currentmechController != null)
		{
			mechController.GetComponent<Rigidbody>().useGravity = false;
		}
	}

	void OnMechDeath ()
	{
		// Acts only while a mech rides; EndLiane drops the death subscription made in
		// OnTriggerEnter.
		if (currentmechController != null)
		{			
			EndLiane();
			currentmechController = null;			
		}
	}

	float lianeDir = 1;
	Quaternion quatLeft = Quaternion.identity;
	Quaternion quatRight = Quaternion.identity;

	bool isOriginRot = true;
	public AnimationCurve speedCurve;
	public bool autoRelease = false;

	void Update ()
	{		
		if (mechController.pause)
			return;

		if (currentmechController != null && !currentmechController.dead)
		{
			// Turns the swing back once it passes 60 degrees on the side it is moving toward, so
			// it stays within roughly plus or minus 60 degrees.
			if (
				(lianeDir > 0 && (transform.eulerAngles.z > 60 && transform.eulerAngles.z < 90)) ||
				(lianeDir < 0 && (transform.eulerAngles.z > 270 && transform.eulerAngles.z < 300)))
			{
				lianeDir = -lianeDir;
			}

			float newSpeedCurve;

			// Maps the angle to 0..120, measured from the end the swing started at. At z = 30,
			// moving negative gives 30, and moving positive gives 120 - 30 = 90, so the curve is
			// read at 0.25 or 0.75 of the swing.
			if (transform.eulerAngles.z > 270)
				newSpeedCurve = 60 - (transform.eulerAngles.z - 360);
			else
				newSpeedCurve = 60 - transform.eulerAngles.z;

			if (lianeDir > 0)
				newSpeedCurve = 120 - newSpeedCurve;

			float angle = speed * Time.deltaTime * lianeDir * speedCurve.Evaluate(newSpeedCurve/ 120);
			transform.RotateAround(transform.forward, angle);

			isOriginRot = false;

			// Eases the rider toward the grab point by a fraction of the gap each frame, instead
			// of snapping it there.
			if (currentmechController.transform.localPosition != grabPosition)
			{
				currentmechController.transform.localPosition = Vector3.Lerp (currentmechController.transform.localPosition, grabPosition, Time.deltaTime * 5);
			}
		}
		else if (!isOriginRot)
		{

			transform.RotateAround(transform.forward, originBackSpeed * Time.deltaTime);

			// The return to rest works like a damped spring: each frame, the angle from rest
			// pushes the speed toward the rest angle, and crossing to the other side halves the
			// speed.
			if (transform.localEulerAngles.z > 180)
			{
				if (!originBackLastLeft)
					originBackSpeed /= 2;

				float angleFromRest = Mathf.Abs(transform.localEulerAngles.z - 360);
				
				originBackSpeed += angleFromRest * Time.deltaTime;

				originBackLastLeft = true;
			}				
			else
			{
				if (originBackLastLeft)
					originBackSpeed /= 2;

				float angleFromRest = transform.localEulerAngles.z;

				originBackSpeed -= angleFromRest * Time.deltaTime;

				originBackLastLeft = false;
			}

			// The vine settles only when both the speed and the angle from rest are under 0.1.
			if (Mathf.Abs(originBackSpeed) < 0.1f)
			{				
				if (Mathf.Abs(Mathf.DeltaAngle(transform.localEulerAngles.z, 0)) < 0.1f)
				{
					isOriginRot = true;
				}
			}
		}
	}

    void UpdateLianeControls()
    {
        if (currentmechController != null && !currentmechController.dead)
        {
            float right = mechController.hAxis;
            float vAxis = mechController.vAxis;

			if (right > 0)
			{
				currentmechController.moveController.isRight = true;
			}
			else if (right < 0)
			{
				currentmechController.moveController.isRight = false;
			}

			if (vAxis > 0 || autoRelease)
			{
				// Release is refused for 0.35 s after the grab, so neither an up input nor
				// autoRelease can drop the mech the moment it grabs.
				if (beginTime + 0.35f < Time.time)
				{
					// Launch speed follows the vine's tilt: a z above 180 sends the mech left at
					// its move speed, and any other z sends it right.
					currentmechController.GetComponent<Rigidbody>().velocity = new Vector3((transform.localEulerAngles.z > 180 ? -1 : 1) * currentmechController.moveController.moveSpeed, 0, 0);
				
					currentmechController.jumpController.jumpPhase = JumpController.JumpPhase.ReadyJump;
					currentmechController.jumpController.Jump();
					
					// EndLiane still reads the rider, so the rider is cleared only afterwards, and
					// the return skips the grip positioning below.
					EndLiane();
					currentmechController.UpdateSprite();
					currentmechController = null;
					return;
				}
			}
			
			Vector3 tmpScale = currentmechController.mechAnimator.transform.localScale;
			Vector3 tmpPosition = currentmechController.transform.localPosition;

			// Turns the sprite toward the input and hangs the mech grabDistance away on the
			// opposite side of the rope.
			if (currentmechController.moveController.isRight)
			{
				tmpScale.x = Mathf.Abs(tmpScale.x);
				tmpPosition = new Vector3(-grabDistance, tmpPosition.y, 0);			
			}
			else
			{
				tmpScale.x = -Mathf.Abs(tmpScale.x);
				tmpPosition = new Vector3(grabDistance, tmpPosition.y, 0);			
			}
					
			currentmechController.mechAnimator.transform.localScale = tmpScale;
			currentmechController.transform.localPosition = tmpPosition;
        }
    }	

	float originBackSpeed = 0;
	bool originBackLastLeft = false;
	float beginTime = 0;

    void BeginLiane()
    {
        // A mech already driven by another special input handler is refused, which undoes the
        // death subscription made in OnTriggerEnter.
        if (currentmechController.specialInputControls != null && currentmechController.specialInputControls != currentmechController.UpdateControlsNoInput)
        {
            currentmechController.OnDeathEvent -= OnMechDeath;
            currentmechController = null;
            return;
        }

		SavesLoader.data.ach_LIANECOUNT++;

        currentmechController.transform.parent = transform;
		// The swing starts in the direction the mech was moving; a zero x velocity counts as
		// negative.
		lianeDir = currentmechController.GetComponent<Rigidbody>().velocity.x > 0 ? 1 : -1;
		currentmechController.GetComponent<Rigidbody>().useGravity = false;
		currentmechController.GetComponent<Rigidbody>().velocity = Vector3.zero;

		currentmechController.transform.rotation = transform.rotation;

        currentmechController.specialInputControls = UpdateLianeControls;
        currentmechController.mechAnimator.SetBool("OnLiane", true);

        if (currentmechController.transform.localPosition.x != 0)
            currentmechController.transform.localPosition = new Vector3(0, currentmechController.transform.localPosition.y, 0);

		currentmechController.hAxis = 0;

		// Starts the 0.35 s release lockout.
		beginTime = Time.time;
    }

	void EndLiane ()
	{
		currentmechController.transform.rotation = Quaternion.identity;

		currentmechController.transform.parent = null;
		currentmechController.GetComponent<Rigidbody>().useGravity = true;
		currentmechController.specialInputControls = null;
		currentmechController.mechAnimator.SetBool("OnLiane", false);
		currentmechController.OnDeathEvent -= OnMechDeath;

		// Seeds the return-to-rest speed with one frame of push from the current side, and records
		// that side so the first Update does not halve the speed.
		originBackSpeed = 0;

		if (transform.localEulerAngles.z > 180) {
			float angleFromRest = Mathf.Abs (transform.localEulerAngles.z - 360);
		
			originBackSpeed += angleFromRest * Time.deltaTime;
		
			originBackLastLeft = true;
		} else {
			float angleFromRest = transform.localEulerAngles.z;
		
			originBackSpeed -= angleFromRest * Time.deltaTime;


			originBackLastLeft = false;
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if (collider.transform.tag == "Hero")
		{
			if (collider.GetComponent<MechController>() != null)
			{
				currentmechController = collider.GetComponent<MechController>();
				// Subscribed before BeginLiane, which undoes this if the mech is refused.
				currentmechController.OnDeathEvent += OnMechDeath;
				BeginLiane();
			}
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (collider.transform.tag == "Hero")
		{
			if (collider.GetComponent<MechController>() == currentmechController)
			{
				EndLiane();
				currentmechController = null;
			}
		}
	}
}
