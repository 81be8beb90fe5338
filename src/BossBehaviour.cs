/*
 * Moves a boss toward the mech along a chain of path segments, after a warning phase that keeps it
 * hidden until it is out of view and far enough away. PopBoss starts the pop coroutine, which
 * shows a warning marker and rebuilds the path through findDirection, then enables the collider,
 * sprite and power component, raises OnPop and starts a short speed boost. While spawned, Update
 * refreshes the path and UpdateMove walks its first segment, dropping it on arrival. DepopBoss and
 * a mech death both clear the path and hide the boss; death also returns it to its start position
 * and base speed.
 */
using UnityEngine;
using Bengine;
using System.Collections;
using System.Collections.Generic;

public class BossBehaviour : MechMonoBehaviour
{
	public delegate void	popDepop();

	/// <summary>
	/// A path segment from origin to dest; setting either end through its property recomputes dir,
	/// Length and halfRoundedDest, while persistent marks segments that path shortening stops at.
	/// </summary>
	public class			myRay
	{
		private Vector3		_origin;
		private Vector3		_dest;
		public Vector3		halfRoundedDest;
		public Vector3		dir;
		public Vector3		temoin;//temp for test
		public float		Length;
		public bool			persistent;

		public myRay(Vector3 _o, Vector3 _d)
		{
			_origin = _o;
			_dest = _d;
			RefreshValues();
		}
		public Vector3 origin
		{
			get{return _origin;}
			set
			{
				_origin = value;
				RefreshValues();
			}
		}

		public Vector3 dest
		{
			get{return _dest;}
			set
			{
				_dest = value;
				RefreshValues();
			}
		}

		private void RefreshValues()
		{
			Vector3 tempDir = _dest - _origin;
			dir = tempDir.normalized;
			Length = tempDir.magnitude;
			// UpdateMove compares this against the boss's half-rounded position to decide the
			// segment is finished.
			halfRoundedDest = MathfUtilities.GetHalfRoundedPosition(_dest);
		}

		/// <summary>
		/// When the origin is off screen and the end is on screen, returns the first point in view
		/// (margin -0.1), stepping from origin by 3 units along dir for at most 1000 steps; in
		/// every other case returns Vector3.zero.
		/// </summary>
		public Vector3 getViewPortIntersection()
		{
			Vector3 checkPoint = _origin + dir * Length;
			bool isOriginInFoV = MathUtilities.isInFoV(_origin, 0f);
			bool isDestInFoV = MathUtilities.isInFoV(checkPoint, 0f);
			if (isOriginInFoV == false && isDestInFoV == true)
			{
				int i = 1000;
				Vector3 checkPos = _origin;
				while (MathUtilities.isInFoV(checkPos, -0.1f) == false && i > 0)
				{
					checkPos += dir * 3;
					i--;
				}
				return checkPos;
			}
			return Vector3.zero;
		}
	}
	public event popDepop				OnPop;
	public event popDepop				OnDepop;
	/// <summary>
	/// Recomputed in Update from moveSpeedBase and the remaining path length, so a value set
	/// elsewhere lasts only until the next spawned Update.
	/// </summary>
	public float						moveSpeed = 1;//speed
	public float						moveSpeedBase = 5;//speed
	public float						popSpeedBoost = 3;
	public float						popSpeedBoostDuration = 2;
	public bool							isSpawn;
	public SpriteRenderer				sprite;
	public Animator						bossAnimator;
	public LayerMask					rayCastLayers;
	public SpriteRenderer				warningSprite;
	public BossCapa						capa;
	public BossDepop					depopPortal;

	private Camera						cam;
	private Vector3						startPosition;
	private float						popTime;
	/// <summary>
	/// Value of moveSpeedBase at Start, restored on mech death so an unfinished boost is not kept.
	/// </summary>
	private float						startMoveSpeed;
	/// <summary>
	/// Shared by pop and Update as the timer between path rebuilds.
	/// </summary>
	private float						raycastTime;
	private Transform					_transform;
	private MechSoundsManager.Sound		_bossWarningPop;
	private MechSoundsManager.Sound		_bossWarning;
	private bool						depopHorizontal;
	private Vector3						depopZone;
	private myRay						currentRay;
	/// <summary>
	/// Sum of the lengths of all segments in rayList; pop waits until it reaches 35 while the boss
	/// is off screen.
	/// </summary>
	private float						distToTarget;
	private Vector3						warningPos;
	/// <summary>
	/// Ordered path: UpdateMove walks the first element and the last ends at the mech or a forced
	/// point.
	/// </summary>
	private List<myRay>					rayList = new List<myRay>();


	/// <summary>
	/// True within a quarter screen beyond each edge of the viewport; e.g. x of -0.2 counts as in
	/// view, -0.3 does not.
	/// </summary>
	public bool							inFOV
	{
		get
		{
			Vector3 p = cam.WorldToViewportPoint(transform.position);
			return (p.x > -0.25f && p.x < 1.25f && p.y > -0.25f && p.y < 1.25f);
		}
		set
		{}
	}

	/// <summary>
	/// A fresh segment from the boss straight to the mech, used to seed an empty path.
	/// </summary>
	private myRay						defaultRay{get{return new myRay(_transform.position, mechController.transform.position);}}
	/// <summary>
	/// Created on first use and kept for later plays.
	/// </summary>
	private MechSoundsManager.Sound		bossWarningPop
	{
		get
		{
			if (_bossWarningPop == null)
			{
				_bossWarningPop = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss_warning_pop, false);
			}
			return _bossWarningPop;
		}
	}

	private MechSoundsManager.Sound		bossWarning
	{
		get
		{
			if (_bossWarning == null)
			{
				_bossWarning = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss_warning, true);
			}
			return _bossWarning;
		}
	}


	private void Start()
	{
		_transform = transform;
		startPosition = _transform.position;
		startMoveSpeed = moveSpeedBase;
		mechController.OnDeathEvent += onMechDeath;
		mechController.OnPause += OnPauseEvent;
		mechController.OnUnpause += OnUnpauseEvent;
		warningSprite.enabled = false;
		cam = mechController.mechCamera;
	}

	private void OnDestroy()
	{
		if (mechController != null)
		{
			mechController.OnPause -= OnPauseEvent;
			mechController.OnUnpause -= OnUnpauseEvent;
			mechController.OnDeathEvent -= onMechDeath;
		}
	}

	private void OnPauseEvent()
	{
	}

	private void OnUnpauseEvent()
	{
	}

	/// <summary>
	/// Raises the boss death event.
	/// </summary>
	private void onMechDeath()
	{
		// The coroutines were started by name, so they are stopped by the same strings.
		StopCoroutine("depop");
		StopCoroutine("pop");
		StopCoroutine("speedBoost");
		_transform.position = startPosition;
		rayList.Clear();
		currentRay = null;
		GetComponent<Collider>().enabled = false;
		isSpawn = false;
		moveSpeedBase = startMoveSpeed;
		sprite.enabled = false;
		capa.enabled = false;
		warningSprite.enabled = false;
		bossWarning.Stop();
	}
	/// <summary>
	/// Pops the boss at specified position and run pop coroutine
	/// </summary>
	/// <param name="spawn">Spawn.</param>
	public void PopBoss(Vector3 spawn)
	{
		_transform.position = spawn;
		// A mech re-entering the trigger during the warning restarts the pop rather than doubling it.
		StopCoroutine("pop");
		StartCoroutine("pop");
	}

	/// <summary>
	/// Resets exactly as a mech death does, which also halts a pop still in its warning phase.
	/// </summary>
	public void CancelPopBoss()
	{
		onMechDeath();
	}
	/// <summary>
	/// Boss the pop effect.
	/// spawn the boss out of the player sight
	/// </summary>
	/// <returns>The pop.</returns>
	private IEnumerator pop()
	{
		capa.enabled = false;
		mechController.forceBossNewRay = false;
		popTime = 0;
		bool firstLoop = true;
		bossWarning.Play(false);
		// Continues while the boss is on screen or has under 35 units of path to the mech, or
		// until popTime passes 2.
		while (inFOV || distToTarget < 35)
		{
			// While paused neither popTime nor raycastTime advances.
			while (mechController.pause || mechController.tutoPause)
			{
				yield return null;
			}
			warningPos = Vector3.zero;
			if (inFOV == false)
			{
				// Places the marker 8 units from the mech toward the boss; e.g. mech at (0,0) and
				// boss at (20,0) give (8,0).
				warningPos = mechController.transform.position + (mechController.transform.position - transform.position).normalized * -8;
			}
			if (warningSprite.enabled == false)
			{
				warningSprite.enabled = true;
			}
			if (warningPos != Vector3.zero)
			{
				if (firstLoop == true)
				{
					bossWarningPop.Play(false);
					warningSprite.transform.position = warningPos;
					firstLoop = false;
				}
				else
				{
					// After its first placement the marker eases toward its target instead of
					// jumping.
					warningSprite.transform.position = Vector3.Lerp(warningSprite.transform.position, warningPos, Time.deltaTime * 5f);
				}
				popTime += Time.deltaTime;
			}
			else
			{
				// On screen the marker is parked at the origin and popTime restarts, so the boss
				// needs over 2 seconds in a row out of view.
				warningSprite.transform.position = warningPos;
				popTime = 0;
			}
			// Rebuilt every 0.2 seconds during the warning, so the path keeps growing as the mech
			// moves.
			if (raycastTime > 0.2f)
			{
				findDirection();
				raycastTime = 0f;
			}

			raycastTime += Time.deltaTime;
			distToTarget = 0;
			if (currentRay != null)
			{
				// distToTarget stays 0 until findDirection has set currentRay.
				rayList.ForEach(r => distToTarget += r.Length);
			}
			yield return null;
			if (popTime > 2)//spawn duration
			{
				break;
			}
		}
		bossWarning.Stop();
		warningSprite.enabled = false;
		warningSprite.transform.position = Vector3.zero;
		capa.enabled = true;
		GetComponent<Collider>().enabled = true;
		sprite.enabled = true;
		if (OnPop != null)
		{
			OnPop();
		}
		isSpawn = true;
		// Started by name so onMechDeath can stop it; the boost left in moveSpeedBase is then
		// reset from startMoveSpeed.
		StartCoroutine("speedBoost");
	}

	private IEnumerator speedBoost()
	{
		moveSpeedBase += popSpeedBoost;
		yield return new WaitForSeconds(popSpeedBoostDuration);
		moveSpeedBase -= popSpeedBoost;
	}
	/// <summary>
	/// Depops the boss.
	/// set depopHorizontal to false to depop the boss in X axe, to true tp depop the boss in Y axe
	/// </summary>
	/// <param name="depopObject">Depop object.</param>
	/// <param name="horizontal">If set to <c>true</c> horizontal.</param>
	public void DepopBoss(BossDepop depopObject, bool horizontal)
	{
		depopPortal = depopObject;
		depopZone = depopObject.transform.position;
		depopHorizontal = horizontal;
		StartCoroutine("depop");
	}

	private bool				inDepopZone
	{
		get
		{
			return (_transform.position.x > depopZone.x - 0.1f && _transform.position.x < depopZone.x + 0.1f && _transform.position.y > depopZone.y - 0.1f && _transform.position.y < depopZone.y + 0.1f);
		}
		set
		{}
	}
	/// <summary>
	/// Boss the depop effect
	/// </summary>
	/// <returns>The depop.</returns>
	private IEnumerator depop()
	{
		// Only one axis is snapped to the portal, leaving the other coordinate where the boss
		// stands.
		if (depopHorizontal == false)
		{
			Vector3 pos = _transform.position;
			pos.x = depopPortal.transform.position.x;
			_transform.position = pos;
		}
		else
		{
			Vector3 pos = _transform.position;
			pos.y = depopPortal.transform.position.y;
			_transform.position = pos;
		}
		if (OnDepop != null)
		{
			OnDepop();
		}
		rayList.Clear();
		currentRay = null;
		isSpawn = false;
		depopPortal.DisapearAnimation(transform.position);
		sprite.enabled = false;
		capa.enabled = false;
		GetComponent<Collider>().enabled = false;
		yield return 0;
	}
	/// <summary>
	/// Finds the direction where to go next and add destination to ray list
	/// </summary>
	private void findDirection()
	{
		// Shortening runs before extension so merges only involve segments already on the path.
		TryToShortPath();
		myRay tempRay = getLastRay();
		if (currentRay == null)
		{
			// The first segment walked is aimed straight at the mech.
			currentRay = tempRay;
			currentRay.dest = mechController.transform.position;//set current ray dest to player position
		}
		// Inside a circuit only a forced point extends the path; outside, each call appends a
		// segment to the forced point or, without one, to the mech.
		if (mechController.inCircuit)
		{
			if (mechController.forceBossNewRay)
			{
				tempRay = new myRay(tempRay.dest, mechController.forceBossNewRayPos);
				tempRay.persistent = true;
				// Clearing the flag consumes the request so the point is added once.
				mechController.forceBossNewRay = false;
				rayList.Add(tempRay);
			}
		}
		else
		{
			if (mechController.forceBossNewRay)
			{
				tempRay = new myRay(tempRay.dest, mechController.forceBossNewRayPos);
				tempRay.persistent = true;
				mechController.forceBossNewRay = false;
			}
			else
			{
				tempRay = new myRay(tempRay.dest, mechController.transform.position);
			}
			rayList.Add(tempRay);
		}
	}

	/// <summary>
	/// Reads rayList[0], so the path must hold at least one segment.
	/// </summary>
	public bool inCircuit
	{
		get
		{
			return rayList[0].persistent;
		}
	}
	/// <summary>
	/// Tries to short path.
	/// </summary>
	private void TryToShortPath()
	{
		// Merges segments i and i+1 into one when a raycast from the start of i to the end of i+1
		// hits nothing on rayCastLayers; e.g. A to B and B to C become A to C. It stops at the
		// first persistent segment so forced points are kept.
		for (int i = 0; i < rayList.Count - 1; i++)
		{
			if (rayList[i].persistent)
				break;
			myRay tempRay = new myRay(rayList[i].origin, rayList[i + 1].dest);
			RaycastHit hit;
			if (Physics.Raycast(new Ray(tempRay.origin, tempRay.dir), out hit, tempRay.Length, rayCastLayers) == false)
			{
				rayList[i].dest = tempRay.dest;
				rayList.Remove(rayList[i + 1]);
			}
		}
	}
	/// <summary>
	/// Gets the last ray of the list
	/// </summary>
	/// <returns>The last ray.</returns>
	private myRay getLastRay()
	{
		if (rayList.Count > 0)
		{
			return rayList[rayList.Count - 1];
		}
		// An empty path is seeded with a direct segment so there is always an end to extend.
		rayList.Add(defaultRay);
		return rayList[0];
	}

	/// <summary>
	/// Updates the move.
	/// </summary>
	private void UpdateMove()
	{
		if (currentRay == null)
		{
			return;
		}
		Vector3 _transformPos = _transform.position;
		// Moving the origin to the boss keeps dir aimed at the destination and Length equal to
		// what remains.
		currentRay.origin = _transformPos;
		// The step is capped at Length so the boss cannot overshoot; e.g. 20 units per second over
		// 0.05 s is 1 unit, but with 0.4 left it moves 0.4.
		_transformPos += currentRay.dir * Mathf.Clamp(moveSpeed * Time.deltaTime, 0, currentRay.Length);
		_transform.position = _transformPos;
		// Arrival is judged by half-rounded position, not by exact equality.
		if (currentRay.halfRoundedDest == MathfUtilities.GetHalfRoundedPosition(_transformPos))
		{
			rayList.Remove(currentRay);
			if (rayList.Count > 0)
			{
				currentRay = rayList[0];
			}
			else
			{
				currentRay = null;
			}
		}
	}

	private void Update()
	{
		if (!isSpawn || mechController.pause || mechController.tutoPause)//if boss not spawn or pause, no update
			return;


		// While spawned the path is rebuilt every 0.1 seconds, or at once when a forced point is
		// waiting.
		if (raycastTime > 0.1f || mechController.forceBossNewRay)
		{
			raycastTime = 0f;
			findDirection();
		}
		UpdateMove();
		raycastTime += Time.deltaTime;

		if (currentRay == null)
		{
			return;
		}
		Vector3 scaleTemp = sprite.transform.localScale;
		// Flips the sprite to face the horizontal direction of travel.
		scaleTemp.x = currentRay.dir.x > 0 ?  Mathf.Abs(scaleTemp.x) : -Mathf.Abs(scaleTemp.x);
		sprite.transform.localScale = scaleTemp;

		distToTarget = 0;
		rayList.ForEach(r => distToTarget += r.Length);
		// Speed grows with path length; e.g. moveSpeedBase 5 and 20 units of path give 5 * 2 + 5 =
		// 15.
		moveSpeed = moveSpeedBase * (distToTarget / 10f) + 5;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		rayList.ForEach(r =>
			{
				// Persistent segments are drawn red, the rest white.
				if (r.persistent)
					Gizmos.color = Color.red;
				else
					Gizmos.color = Color.white;
				Gizmos.DrawLine(r.origin, r.dest);
				Gizmos.DrawSphere(r.dest, 0.5f);
			});
	}
}
