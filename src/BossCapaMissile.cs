/*
 * Fires volleys of missiles at the mech through a state machine stepped in FixedUpdate. After
 * missileCD seconds of cooldown it becomes ready, and once the boss is in view and the mech is
 * farther than minimalRange it plays the attack animation while aiming the canon for launchTime
 * seconds. It then spawns nbMissiles missiles missleIntervalTime apart and returns to cooldown.
 * Boss pop and depop events play sounds, and a mech death or a pop resets it to cooldown.
 */
using System;
using UnityEngine;

public class BossCapaMissile : BossCapa
{
	public					BossBehaviour bossBehaviour;
	public					GameObject missile;
	public					GameObject canon;
	public					int nbMissiles;
	[Range(0f, 20f)]		public float launchTime;
	[Range(0f,30f)]			public float missileCD;
	/// <summary>
	/// Seconds spent in cooldown, reset on leaving cooldown, on finish and on mech death.
	/// </summary>
	[HideInInspector]		public float lastLaunch;
	public					float minimalRange = 5;
	public					float missleIntervalTime = 0.3f;
	private					float currentLaunchingTime;
	private					int nbMissilesLaunched;
	private					float lastMissileTime;
	/// <summary>
	/// Starts as cooldown, the enum's first member.
	/// </summary>
	private					missileState state;


	private MechSoundsManager.Sound	_walkSound;
	private MechSoundsManager.Sound _missileShotSound;
	private MechSoundsManager.Sound _popSound;
	private MechSoundsManager.Sound _depopSound;

	/// <summary>
	/// Attached to this transform and created on first use.
	/// </summary>
	private MechSoundsManager.Sound walkSound
	{
		get
		{
			if (_walkSound == null)
			{
				_walkSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss2_walk, transform, true);
			}
			return _walkSound;
		}
	}
	
	private MechSoundsManager.Sound missileShotSound
	{
		get
		{
			if (_missileShotSound == null)
			{
				_missileShotSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss2_missile_shot, transform, false);
			}
			return _missileShotSound;
		}
	}

	private MechSoundsManager.Sound popSound
	{
		get
		{
			if (_popSound == null)
			{
				_popSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss2_fade_out, transform, false);
			}
			return _popSound;
		}
	}
	
	private MechSoundsManager.Sound depopSound
	{
		get
		{
			if (_depopSound == null)
			{
				_depopSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss2_fade_in, transform, false);
			}
			return _depopSound;
		}
	}

	private void Awake()
	{
		// Awake subscribes once, apart from the handlers that Start re-adds.
		bossBehaviour.OnPop += OnBossPop;
		bossBehaviour.OnDepop += OnBossDepop;
	}

	private void Start()
	{
		// Removed first, so the calls from OnEnable leave each handler added once.
		bossBehaviour.mechController.OnDeathEvent -= OnMechDeath;
		bossBehaviour.mechController.OnDeathEvent += OnMechDeath;
		bossBehaviour.OnPop -= OnMechDeath;
		// A pop also runs OnMechDeath, so each pop restarts the cooldown with the attack animation
		// off.
		bossBehaviour.OnPop += OnMechDeath;
		lastLaunch = 0;
	}

	private void OnDestroy()
	{
		if (bossBehaviour != null && bossBehaviour.mechController != null)
		{
			bossBehaviour.mechController.OnDeathEvent -= OnMechDeath;
		}
	}

	/// <summary>
	/// Raises the boss pop event.
	/// </summary>
	private void OnBossPop()
	{
		popSound.Play(false);
		walkSound.Play(false);
	}
	/// <summary>
	/// Raises the boss depop event.
	/// </summary>
	private void OnBossDepop()
	{
		depopSound.Play(false);
		walkSound.Stop();
	}

	private void OnEnable()
	{
		// Runs Start again on each enable, which resets the launch timer.
		Start();
	}

	/// <summary>
	/// Raises the mech death event.
	/// </summary>
	private void OnMechDeath()
	{
		lastLaunch = 0;
		state = missileState.cooldown;
		bossBehaviour.bossAnimator.SetBool("Attack", false);
		walkSound.Stop();
	}

	private void FixedUpdate()
	{

		if (bossBehaviour.mechController.pause || bossBehaviour.mechController.tutoPause)
			return;
		switch (state)
		{
		case missileState.cooldown:
			lastLaunch += Time.fixedDeltaTime;

			walkSound.Play(false);
			if (lastLaunch > missileCD)
			{
				state = missileState.ready;
				lastLaunch = 0;
			}
			break;
		case missileState.ready:
			// Waits in ready while the boss is off screen.
			if (bossBehaviour.inFOV == false)
				break;
			if ((bossBehaviour.mechController.transform.position - transform.position).magnitude > minimalRange && canUsePower == true)
			{
				bossBehaviour.bossAnimator.SetBool("Attack", true);
				currentLaunchingTime = 0;
				state = missileState.launching;
			}
			break;
		case missileState.launching:
			currentLaunchingTime += Time.fixedDeltaTime;
			// Points the canon's right axis at the mech for the whole wind-up.
			canon.transform.right = bossBehaviour.mechController.transform.position - canon.transform.position;
			if (currentLaunchingTime > launchTime)
			{
				
				bossBehaviour.bossAnimator.SetBool("Attack", false);
				state = missileState.shooting;

				missileShotSound.Play(true);

				nbMissilesLaunched = 0;
				lastMissileTime = 0;
			}
			break;
		case missileState.shooting:
			// The countdown starts at 0, so the first missile leaves on the first shooting step
			// and later ones after missleIntervalTime each.
			if (lastMissileTime <= 0)
			{
				GameObject tempMissile = Instantiate(missile, canon.transform.position, this.missile.transform.rotation);
				MissileBehaviour behaviour = tempMissile.GetComponent<MissileBehaviour>();
				// A spawned object without MissileBehaviour is destroyed but still counts toward
				// the volley.
				if (behaviour == null)
				{
					Destroy(tempMissile);
				}
				else
				{
					// The missile takes the canon's z angle so it heads where the canon aims.
					behaviour.transform.localEulerAngles = new Vector3(0, 0, canon.transform.localEulerAngles.z);
					behaviour.Init(bossBehaviour.mechController);
				}
				lastMissileTime = missleIntervalTime;
				nbMissilesLaunched++;
				// nbMissiles at 0 or below ends the volley after one missile.
				if (nbMissilesLaunched >= nbMissiles)
				{
					state = missileState.finish;
				}
			}
			else
			{
				lastMissileTime -= Time.fixedDeltaTime;
			}
			break;
		case missileState.finish:
			// finish lasts one step before cooldown begins again from zero.
			state = missileState.cooldown;
			lastLaunch = 0;
			break;
		}
	}

	/// <summary>
	/// Expects a unit vector and gives its angle from the positive x axis, turning
	/// counterclockwise; e.g. (-0.6, -0.8) gives 180 + 53.13 = 233.13.
	/// </summary>
	private float getAngle(Vector3 vec)
	{
		if (vec.x > 0)
		{
			if (vec.y > 0)
			{
				// The result is in the range 0 to 360.
				return Mathf.Rad2Deg * Mathf.Acos(vec.x);
			}
			return 360 - Mathf.Rad2Deg * Mathf.Asin(-vec.y);
		}
		if (vec.y > 0)
		{
			return 180 - Mathf.Rad2Deg * Mathf.Acos(-vec.x);
		}
		return 180 + Mathf.Rad2Deg * Mathf.Asin(-vec.y);
	}

	private enum missileState
	{
		cooldown,
		ready,
		launching,
		launched,
		shooting,
		finish
	}
}
